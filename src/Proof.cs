/*
 * Base for networked evidence cards. The server fills the synced title, tagline and type through
 * SetProof, and Mirror hook methods on each client copy those values into the card's texts, shader
 * and colours. index is synced separately and only renames the GameObject. The outline is fetched
 * and switched off when the client starts, and subclasses get a stored start pose through
 * SetPositionAndRotation.
 */
using System;
using Mirror;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public abstract class Proof : NetworkBehaviour
{
    protected Vector3 initialPos;
    protected Quaternion initialRotation;
    
    [Header("Mesh")]
    [SerializeField] protected GameObject mesh;
    [SerializeField, ReadOnly] protected Outline _outline;
    
    [Header("Type")]
    [SerializeField] protected TMP_Text typeTxt;

    [Header("Title")]
    [SerializeField] TMP_Text titleTxt;
    
    [Header("Tagline")]
    [SerializeField] TMP_Text taglineTxt;
    [SerializeField] Color objectTaglineColor;
    [SerializeField] Color situationTaglineColor;
    [SerializeField] Color witnessTaglineColor;
    
    /// <summary>
    /// Each change of these SyncVars calls the named hook on clients with the old and new values;
    /// the hooks only update visuals.
    /// </summary>
    [SyncVar(hook = nameof(UpdatedTitle))] protected string title = string.Empty;
    [SyncVar(hook = nameof(UpdatedTagLine))] protected string tagline = string.Empty;
    [SyncVar(hook = nameof(UpdatedType))] protected ECardType type = ECardType.None;
    [SyncVar(hook = nameof(UpdatedIndex))] protected int index;

    #region PUBLIC
    public string Title => title;
    public string Tagline => tagline;
    public ECardType Type => type;
    public Outline Outline => _outline;
    public int Index => index;
    #endregion
    
    #region UNITY CALLBACK
    public override void OnStartClient()
    {
        base.OnStartClient();
        _outline = GetComponent<Outline>();
        Outline.OutlineWidth = 0;
    }
    #endregion

    #region SERVER
    /// <summary>
    /// Runs on the server, where assigning the SyncVars is what sends the values to clients; index
    /// is not set here.
    /// </summary>
    [Server]
    public void SetProof(ProofStruct proofStruct)
    {
        type = proofStruct.cardType;
        title = proofStruct.content;
        tagline = proofStruct.tagline;
    }
    void UpdatedTitle(string old, string newValue)
    {
        titleTxt.text = newValue;
    }

    void UpdatedTagLine(string old, string newValue)
    {
        taglineTxt.text = newValue;
    }

    public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
    {
        initialPos = position;
        initialRotation = rotation;
    }
    #endregion

    #region HOOKS
    /// <summary>
    /// Shader property ID looked up once and shared by all cards.
    /// </summary>
    static readonly int CardType = Shader.PropertyToID("_CardType");
    void UpdatedType(ECardType old, ECardType newValue)
    {
        Material targetMaterial = null;
        // The first mesh material whose name contains CARD_01 is the one that receives the type.
        foreach (var mat in mesh.GetComponent<MeshRenderer>().materials)
        {
            if (mat.name.Contains("CARD_01"))
            {
                targetMaterial = mat;
                break;
            }
        }

        // The shader gets the enum's numeric value as a float.
        targetMaterial.SetFloat(CardType, (float) newValue);
        // Types with no case here, such as None, leave the label text and colours unchanged.
        switch (newValue)
        {
            case ECardType.Object:
                typeTxt.text = "Object";
                typeTxt.color = objectTaglineColor;
                taglineTxt.color = objectTaglineColor;
                break;
            case ECardType.Situation:
                typeTxt.text = "Situation";
                typeTxt.color = situationTaglineColor;
                taglineTxt.color = situationTaglineColor;
                break;
            case ECardType.Temoin:
                typeTxt.text = "Witness";
                typeTxt.color = witnessTaglineColor;
                taglineTxt.color = witnessTaglineColor;
                break;
        }
    }

    void UpdatedIndex(int old, int newValue)
    {
        // An index of 3 names the object PlayerProof3.
        gameObject.name = $"PlayerProof{newValue}";
    }
    #endregion
}
