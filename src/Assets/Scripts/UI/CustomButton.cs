/*
 * A hand-rolled clickable UI element: pointer clicks raise OnClick only while it is interactable,
 * and toggling interactability tints its own image, a list of extra images and a list of texts by
 * disabledColor. Awake marks the component initialised and applies startInteractableStatus; setter
 * calls made before Awake are ignored and not stored.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;


public class CustomButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerClickHandler
{
    [Serializable] public class CustomUIEvent : UnityEngine.Events.UnityEvent{}
    public CustomUIEvent OnClick;

    public Image Image => _image;
    
    [SerializeField] private Image _image;
    [SerializeField] private List<Image> affectedImages;
    [SerializeField] private List<TMP_Text> affectedText;

    [SerializeField] private Color disabledColor; 
    [SerializeField] private bool startInteractableStatus = true;

    /// <summary>
    /// Starts true, so when startInteractableStatus is also true, Awake changes nothing and no tint
    /// is applied.
    /// </summary>
    [SerializeField, ReadOnly] private bool interactable = true;

    private bool isInit = false;

    public bool Interactable 
    { 
        get => interactable; 
        set => SetInteractable(value);
    }

    private void Awake()
    {
        isInit = true;
        
        SetInteractable(startInteractableStatus);
    }

    /// <summary>
    /// The early return on an unchanged value stops the multiplicative tint from compounding.
    /// Example with disabledColor (0.5, 0.5, 0.5, 0.5): disabling turns white (1, 1, 1, 1) into
    /// (0.5, 0.5, 0.5, 0.5), and enabling multiplies by (2, 2, 2, 2) to get back to white; a second
    /// disable in a row would otherwise give 0.25.
    /// </summary>
    private void SetInteractable(bool value)
    {
        if(!isInit)
            return;
        
        if(interactable == value)
            return;
        
        interactable = value;

        if (_image != null)
        {
            _image.color *= value ? new Color(1.0f / disabledColor.r, 1.0f / disabledColor.g, 1.0f / disabledColor.b, 1.0f / disabledColor.a) : new Color(disabledColor.r, disabledColor.g, disabledColor.b, disabledColor.a);
        }

        affectedImages.ForEach(x =>
        {
            x.color *= value ? new Color(1.0f / disabledColor.r, 1.0f / disabledColor.g, 1.0f / disabledColor.b, 1.0f / disabledColor.a) : new Color(disabledColor.r, disabledColor.g, disabledColor.b, disabledColor.a);
        });
        
        // Texts keep their RGB and only alpha is written: it is set to disabledColor.a when
        // disabling and to its reciprocal when enabling.
        affectedText.ForEach(x =>
        {
            x.color = value ? new Color(x.color.r, x.color.g, x.color.b, 1.0f/disabledColor.a) : new Color(x.color.r, x.color.g, x.color.b, disabledColor.a);
        });
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(!interactable)
            return;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(!interactable)
            return;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(!interactable)
            return;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(!interactable)
            return;
        
        OnClick?.Invoke();
    }
}
