using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises onClick on pointer down, not on release, and mirrors hover and selection onto
/// affectedTools.
/// </summary>
public abstract class DrawUIButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    /// <summary>
    /// Connects the button with the logic. IE: size, pen, color..
    /// </summary>
    [SerializeField] private FullCustomButton toolButton;

    /// <summary>
    /// Populates the list with the related buttons that need extra logic when the current selected tool interacts
    /// </summary>
    [SerializeField] private List<FullCustomButton> affectedTools;

    /// <summary>
    /// Component which handles the drawing on the slates
    /// </summary>
    protected Draw draw;

    /// <summary>
    /// Responsible to send the click of the button to our logic
    /// </summary>
    public event Action<DrawUIButton> onClick = null;

    /// <summary>
    /// Subclasses that use draw need a Draw component above them in the hierarchy, or draw stays
    /// null.
    /// </summary>
    private void Awake() => draw = GetComponentInParent<Draw>();

    /// <summary>
    /// Detects the <b>click</b> on the button
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // Subscribers run before the sound, so they see the selection state from before the click.
        onClick?.Invoke(this); // onClick is not null if someone is subscribed, so we ask if there is a subscriber and we invoke
        // Empty by default; subclasses override it to play a sound.
        PlayInteractionSFX();
    }

    /// <summary>
    /// Detects the <b>cursor enter</b> on the button
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        toolButton.OnPointerEnter();
        affectedTools.ForEach(x => x.OnPointerEnter());
    }

    /// <summary>
    /// Detects the <b>cursor exit</b> on the button
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
        toolButton.OnPointerExit();
        affectedTools.ForEach(x => x.OnPointerExit());
    }

    /// <summary>
    /// Set default design to the <b>current</b> button and the <b>other</b> buttons related to it
    /// </summary>
    public virtual void UnSelect()
    {
        // The affected tools change only when toolButton's own state changes, which makes repeated
        // calls harmless.
        if (!toolButton.Selected) return;

        toolButton.SetSelected(false);
        affectedTools.ForEach(x => x.SetSelected(false));
    }

    /// <summary>
    /// Set <b>selected</b> design to the <b>current</b> button and the <b>other</b> buttons related to it
    /// </summary>
    public virtual void Select()
    {
        // Same guard as UnSelect: a button that is already selected is left as it is.
        if (toolButton.Selected) return;

        toolButton.SetSelected(true);
        affectedTools.ForEach(x => x.SetSelected(true));
    }

    /// <summary>
    /// This way its easier to redefine in another layer the SFX when clicking a button
    /// </summary>
    public virtual void PlayInteractionSFX()
    {
    }
}
