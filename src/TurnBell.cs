/*
 * A bell the local player can ring on their turn. The object is active only while UpdatTurn is
 * given true, and hovering outlines it for the matching role. Ringing moves the arm toward
 * ikTarget for delay seconds before speech is handed back.
 */
using System.Collections;
using Mirror;
using UnityEngine;

public class TurnBell : NetworkBehaviour, Interactable, IHoverable
{
    [SerializeField] private float delay = 5;
    [SerializeField] private Transform ikTarget;
    public ERole role;
    private Outline _outline;
    public Outline Outline => _outline;

    public float InteractionDelay { get; set; }
    
    void Start()
    {
        _outline = GetComponent<Outline>();
    }
    
    public void UpdatTurn(bool isTurn)
    {
        gameObject.SetActive(isTurn);
    }

    public void Hover()
    {
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null)
            return;

        if (Player.LocalPlayer.playerRole != role)
            return;

        ContextTutorial.Instance.ShowToolTip("BELL");
        Outline.OutlineWidth = 5;
    }

    public void UnHover()
    {
        if (Player.LocalPlayer.playerRole != role)
            return;
        Outline.OutlineWidth = 0;
        ContextTutorial.Instance.HideToolTip();
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public Interactable Interact()
    {
        // Null is returned either way, so the bell never becomes the current interaction and needs
        // no cancel step.
        if (Player.LocalPlayer.PlayerAttorney.myTurn)
        {
            StartCoroutine(StartIKCo());
            return null;
        }

        return null;
    }

    IEnumerator StartIKCo()
    {
        Player.LocalPlayer.PlayerArmIK.StartArmTarget(ikTarget, 0, delay);
        // GiveBackSpeech runs only after the arm has had delay seconds to move, which is 5 by
        // default.
        yield return new WaitForSeconds(delay);
        Player.LocalPlayer.PlayerAttorney.GiveBackSpeech(transform.position);
    }

    public bool CancelInteraction()
    {
        return true;
    }

    public void Select(float f)
    {
    }
}
