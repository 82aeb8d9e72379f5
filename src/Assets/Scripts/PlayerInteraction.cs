/*
 * Drives the local player's interactions with scene objects by raycasting from the screen centre.
 * Interact picks the Interactable under the crosshair and starts a cooldown that sets
 * HasInteracted. It then stores whatever Interactable.Interact returns as currentInteraction, and
 * further Interact calls return early until CancelInteraction or a single-use Play clears it.
 * HoverInteractable keeps at most one IHoverable highlighted, calling UnHover on the old one
 * before Hover on the new. Select, ShowObject, UseObject and UseCanceled forward to
 * currentInteraction, and beingUsed records whether a repeatable playable object has been started.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
public class PlayerInteraction : NetworkBehaviour
{
    [ReadOnly]
    public Interactable currentInteraction;


    [ReadOnly]
    public bool InSecondaryInteraction = false;


    [ReadOnly]
    [SerializeField]
    private bool beingUsed = false;

    Coroutine SelectCo;

    [SerializeField]
    [ReadOnly]
    private IHoverable currentHover;

    public bool HasInteracted { get; set; } = false;

    public void Interact()
    {
        // HasInteracted stays true while InteractCooldown runs, so a second press inside the delay
        // is ignored.
        if (HasInteracted) return;
        PlayerEmote emote = Player.LocalPlayer.PlayerEmote;
        if (emote != null)
            if (emote.InEmote)
                return;

        // Only one interaction is held at a time; CancelInteraction must clear currentInteraction
        // before a new one can start.
        if (currentInteraction != null)
            return;

        RaycastHit hit = new RaycastHit();
        Ray ray = Player.LocalPlayer.Controls.GetRayFromScreenCenterPosition(false);
        if (Physics.Raycast(ray.origin, ray.direction * 100, out hit))
        {
            Interactable interactable = hit.collider.gameObject.GetComponentInParent<Interactable>();
            if (interactable == null) return;
            // The cooldown starts before Interact runs, and CancelInteraction and ToolInteraction
            // also refuse while it is active.
            StartCoroutine(InteractCooldown(interactable.InteractionDelay));
            // The value Interact returns, not the object hit, becomes the current interaction; a
            // null return leaves nothing held.
            currentInteraction = interactable.Interact();
            if (currentHover != null)
                currentHover.UnHover();
        }
    }

    /// <summary>
    /// With a delay of 0 or less the flag stays set for one frame; with 0.5 it stays set for half a
    /// second.
    /// </summary>
    public IEnumerator InteractCooldown(float delay = 0)
    {
        HasInteracted = true;
        if (delay <= 0)
            yield return null;
        else
            yield return new WaitForSeconds(delay);
        HasInteracted = false;
    }

    public void HoverInteractable()
    {
        RaycastHit hit = new RaycastHit();
        // Unlike Interact, which always passes false, this passes Cursor.visible to the ray
        // helper.
        Ray ray = Player.LocalPlayer.Controls.GetRayFromScreenCenterPosition(Cursor.visible);
        if (Physics.Raycast(ray.origin, ray.direction * 100, out hit))
        {
            IHoverable hoverable = hit.collider.gameObject.GetComponentInParent<IHoverable>();
            if (hoverable != default)
            {
                // Hover and UnHover fire only when the hovered object changes, not on every call
                // that hits the same one.
                if (hoverable != currentHover)
                {
                    if (currentHover != null)
                        currentHover.UnHover();
                    currentHover = hoverable;
                    hoverable.Hover();
                }
            }
            else
            {
                if (currentHover != null)
                {
                    currentHover.UnHover();
                    currentHover = null;
                }
            }
        }
        else
        {
            if (currentHover != null)
            {
                currentHover.UnHover();
                currentHover = null;
            }
        }
    }
    /// <summary>
    /// Returns true when nothing is held or the interactable accepts cancellation. Returns false
    /// during the cooldown or on refusal; on refusal the hover and flags have already been reset,
    /// but currentInteraction is kept.
    /// </summary>
    public bool CancelInteraction()
    {
        if (HasInteracted) return false;
        if (currentInteraction != null)
        {
            Player.LocalPlayer.PlayerInteraction.InSecondaryInteraction = false;
            beingUsed = false;
            if (currentHover != null)
            {
                currentHover.UnHover();
                currentHover = null;
            }
            if (currentInteraction.CancelInteraction())
            {
                currentInteraction = null;
                return true;
            }
            return false;
        }
        else
            return true;
    }

    public void Select(float v)
    {
        if (InSecondaryInteraction) return;

        // Only one Select is pending at a time; calls made during the 0.1 s wait are dropped
        // together with their value.
        if (SelectCo != null) return;
        SelectCo = StartCoroutine(SelectCoroutine(v));
    }

    public void ShowObject(bool show)
    {
        if (currentInteraction != null)
            if (currentInteraction.GetGameObject().TryGetComponent(out IShowable showable))
            {
                if (show)
                    showable.Show();
                else
                    showable.Hide();
            }
    }

    IEnumerator SelectCoroutine(float v)
    {
        yield return new WaitForSeconds(0.1f);
        // The interaction may have been cleared during the wait, hence the null-conditional call.
        currentInteraction?.Select(v);
        SelectCo = null;
    }

    /// <summary>
    /// Succeeds only while an interaction is held and the cooldown is over. It reports the
    /// IToolInteractble on the exact transform hit, using GetComponent rather than a parent search,
    /// and excludes this object's own transform.
    /// </summary>
    public bool ToolInteraction(out IToolInteractble toolInteractable)
    {
        toolInteractable = null;
        if (HasInteracted) return false;
        if (currentInteraction == null) return false;
        Ray ray = Player.LocalPlayer.Controls.GetRayFromScreenCenterPosition(Cursor.visible);
        if (Physics.Raycast(ray.origin, ray.direction * 100, out RaycastHit hit))
        {
            var hitObject = hit.transform;
            if (transform == hitObject) return false;
            IToolInteractble interaction = hitObject.GetComponent<IToolInteractble>();
            if (interaction == null) return false;
            toolInteractable = interaction;
            return true;
        }
        return false;
    }

    public void UseObject()
    {
        if (currentInteraction is IPlayableObject playable)
        {
            // After a successful Play, a single-use object releases the interaction and hover; any
            // other object sets beingUsed so UseCanceled can call Cancel later.
            if (playable.Play())
            {
                if (playable.UsableOnce)
                {
                    currentInteraction = null;
                    InSecondaryInteraction = false;
                    if (currentHover != null)
                    {
                        currentHover.UnHover();
                        currentHover = null;
                    }
                }
                else beingUsed = true;
            }
        }
    }
    public void UseCanceled()
    {
        if (currentInteraction is IPlayableObject playable)
        {
            // Cancel is forwarded only after a successful Play of an object that is not
            // single-use.
            if (!beingUsed) return;
            beingUsed = false;
            playable.Cancel();
        }
    }
}
