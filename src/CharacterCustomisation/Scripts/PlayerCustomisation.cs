/*
 * Applies a player's saved look (skin tone, suit, hat, eyes, accessory and whether role outfits
 * are used) to the avatar and keeps it in step across the network. The owning client reads its
 * saved values and sends them once to the server, which writes them into synced fields. Changes to
 * those fields reach each client's hook, which switches the matching child objects or sets a
 * material's "_Index" value. JudgeClothingSetUp is called separately with a role and relies on the
 * synced judge flag and the body state last set by the suit hook.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mirror;
using Newtonsoft.Json;


public class PlayerCustomisation : NetworkBehaviour
{
    [SerializeField] private Renderer head;
    [SerializeField] private Renderer neck;
    [SerializeField] private Renderer hide;
    [SerializeField] private Renderer hands;
    [SerializeField] private Renderer body;

    [SerializeField] private CustomisationCategorie eyeR;
    [SerializeField] private CustomisationCategorie eyeL;
    [SerializeField] private CustomisationCategorie suit;
    [SerializeField] private CustomisationCategorie hat;
    [SerializeField] private CustomisationCategorie accessory;
    [SerializeField] private List<GameObject> judgeClothingList;
    [SerializeField] private List<GameObject> attorneyClothingList;
    [SerializeField] private List<GameObject> bailiffClothingList;
    [SerializeField] private List<GameObject> journalistClothingList;

    private static readonly int Index = Shader.PropertyToID("_Index");

    [SyncVar(hook = nameof(UpdatedSkinIndex))]
    float _skinIndex = -1;
    [SyncVar(hook = nameof(UpdatedSuit))]
    CustomElementStruct _suitCustomElement;
    [SyncVar(hook = nameof(UpdatedHatIndex))]
    float _hatIndex = -1;
    [SyncVar(hook = nameof(UpdatedEyeIndex))]
    float _eyeIndex = -1;
    [SyncVar(hook = nameof(UpdatedAccesoryIndex))]
    float _accessoryIndex = -1;
    [SyncVar]
    float _judgeCloth = 0;
    bool bodyActive;


    /// <summary>
    /// Only the owning client loads its save, so each player sends only its own look and everyone
    /// else's arrives through the synced fields.
    /// </summary>
    public override void OnStartClient()
    {
        if (isLocalPlayer)
        {
            LoadCustomisation();
        }
    }

    /// <summary>
    /// Each key is awaited in turn before the next is read, and nothing reaches the server until
    /// all eight values are loaded. Being async void, a failed load is not reported to any caller.
    /// </summary>
    public async void LoadCustomisation()
    {
        float skinIndex = await SaveService.Client.Load<float>("SKIN_COLOR_INDEX", "2");
        float suitIndex = await SaveService.Client.Load<float>("SUIT_INDEX", "1");
        float suitColorIndex = await SaveService.Client.Load<float>("SUIT_COLOR_INDEX", "3");
        float isBody = await SaveService.Client.Load<float>("IS_BODY", "0");
        CustomElementStruct suitCustomElement = new CustomElementStruct(suitIndex, suitColorIndex, isBody == 1f);

        float hatIndex = await SaveService.Client.Load<float>("HAT_INDEX", "0");
        float eyeIndex = await SaveService.Client.Load<float>("EYE_INDEX", "1");
        float accessoryIndex = await SaveService.Client.Load<float>("ACCESSORY_INDEX", "0");
        // A loaded value of 1 or more later turns on role outfits in JudgeClothingSetUp.
        float judgeCloth = await SaveService.Client.Load<float>("JUGES_CLOTH", "1");
        CmdLoadCustomisation(skinIndex, suitCustomElement, hatIndex, eyeIndex, accessoryIndex, judgeCloth);
    }

    /// <summary>
    /// Runs on the server. Writing the synced fields is what sends the values to clients and fires
    /// their hooks, so the look changes nowhere until this call arrives.
    /// </summary>
    [Command]
    void CmdLoadCustomisation(float skinIndex, CustomElementStruct suitCustomElement, float hatIndex, float eyeIndex, float accessoryIndex, float judgeCloth)
    {
        _skinIndex = skinIndex;
        _suitCustomElement = suitCustomElement;
        _hatIndex = hatIndex;
        _eyeIndex = eyeIndex;
        _accessoryIndex = accessoryIndex;
        _judgeCloth = judgeCloth;
    }

    /// <summary>
    /// A copy of the head's first material gets the new "_Index" value, and the same array goes to
    /// all five renderers, so they share one tinted material. For example, a skin index of 2 sets
    /// "_Index" to 2 on that copy.
    /// </summary>
    void UpdatedSkinIndex(float oldValue, float newValue)
    {
        List<Material> headMats = head.sharedMaterials.ToList();
        Material mat = Instantiate(head.materials[0]);
        headMats[0] = mat;
        headMats[0].SetFloat(Index, newValue);
        head.materials = headMats.ToArray();
        neck.materials = headMats.ToArray();
        hide.materials = headMats.ToArray();
        hands.materials = headMats.ToArray();
        body.materials = headMats.ToArray();
    }

    /// <summary>
    /// The index is a float, so a value such as 2.5 passes when there are 3 elements and is then
    /// truncated to element 2. The initial value of -1 always fails, so a hook that receives it
    /// changes nothing.
    /// </summary>
    private static bool IsValidIndex(float index, CustomisationCategorie categorie)
    {
        return index >= 0 && index < categorie.customisationElements.Count;
    }

    /// <summary>
    /// Shows only the chosen suit and gives a copy of its first material the suit's texture index.
    /// It also records isBody so that JudgeClothingSetUp can restore the body's visibility later.
    /// </summary>
    void UpdatedSuit(CustomElementStruct oldValue, CustomElementStruct newValue)
    {
        if (!IsValidIndex(newValue.index, suit))
            return;
        suit.customisationElements.ForEach(x => x.gameObject.SetActive(false));
        GameObject suitGameObject = suit.customisationElements[(int)newValue.index].gameObject;
        suitGameObject.SetActive(true);
        Renderer suitRenderer = suitGameObject.GetComponent<Renderer>();
        List<Material> suitMats = suitRenderer.sharedMaterials.ToList();
        Material mat = Instantiate(suitRenderer.materials[0]);
        suitMats[0] = mat;
        mat.SetFloat(Index, newValue.textIndex);
        suitRenderer.materials = suitMats.ToArray();
        bodyActive = newValue.isBody;
        body.gameObject.SetActive(bodyActive);
    }

    /// <summary>
    /// The right-eye and left-eye lists share one index. If it is out of range in either list,
    /// neither eye changes.
    /// </summary>
    void UpdatedEyeIndex(float oldValue, float newValue)
    {
        if (!IsValidIndex(newValue, eyeR) || !IsValidIndex(newValue, eyeL))
            return;
        eyeR.customisationElements.ForEach(x => x.gameObject.SetActive(false));
        eyeL.customisationElements.ForEach(x => x.gameObject.SetActive(false));
        eyeR.customisationElements[(int)newValue].gameObject.SetActive(true);
        eyeL.customisationElements[(int)newValue].gameObject.SetActive(true);
    }

    void UpdatedHatIndex(float oldValue, float newValue)
    {
        if (!IsValidIndex(newValue, hat))
            return;
        hat.customisationElements.ForEach(x => x.gameObject.SetActive(false));
        hat.customisationElements[(int)newValue].gameObject.SetActive(true);
    }

    void UpdatedAccesoryIndex(float oldValue, float newValue)
    {
        if (!IsValidIndex(newValue, accessory))
            return;
        accessory.customisationElements.ForEach(x => x.gameObject.SetActive(false));
        accessory.customisationElements[(int)newValue].gameObject.SetActive(true);
    }

    /// <summary>
    /// The body's visibility is first reset to the value from the last suit update and all four
    /// outfit lists are hidden. Then exactly one outfit set is shown, and some roles override the
    /// body.
    /// </summary>
    public void JudgeClothingSetUp (ERole playerRole)
    {
        // _judgeCloth has no hook, so this reads its last synced value at call time.
        bool judgeClothing = _judgeCloth >= 1;
        body.gameObject.SetActive(bodyActive);
        attorneyClothingList.ForEach(x => x.gameObject.SetActive(false));
        judgeClothingList.ForEach(x => x.gameObject.SetActive(false));
        bailiffClothingList.ForEach(x => x.gameObject.SetActive(false));
        journalistClothingList.ForEach(x => x.gameObject.SetActive(false));
        if (judgeClothing)
            switch(playerRole)
            {
                // WITNESS and any role not listed below fall through to the attorney outfit.
                case (ERole.WITNESS):
                default:
                    attorneyClothingList.ForEach(x => x.gameObject.SetActive(true));
                    break;
                case (ERole.JOURNALIST):
                    // The journalist and judge outfits hide the body. The bailiff outfit forces it
                    // visible whatever the suit says.
                    body.gameObject.SetActive(false);
                    journalistClothingList.ForEach(x => x.gameObject.SetActive(true));
                    break;
                case (ERole.BAILIFF):
                    body.gameObject.SetActive(true);
                    bailiffClothingList.ForEach(x => x.gameObject.SetActive(true));
                    break;
                case (ERole.JUDGE):
                    body.gameObject.SetActive(false);
                    judgeClothingList.ForEach(x => x.gameObject.SetActive(true));
                    break;
            }
        else
        {
            // With role outfits turned off, every role wears the attorney clothing.
            attorneyClothingList.ForEach(x => x.gameObject.SetActive(true));
        }
    }
}
