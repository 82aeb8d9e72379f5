/*
 * Keeps this RectTransform's width and its LayoutElement minWidth equal to the width of a separate
 * text RectTransform, so a layout group sizes the holder around the text. The width is copied once
 * in Start. When realTime is set, it is rechecked once a second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TextHolder : MonoBehaviour
{
    [SerializeField] private RectTransform textRectTransform;
    [SerializeField] private bool realTime;

    private LayoutElement _element;
    private float _width;

    private RectTransform rectTransform;

    private void Start()
    {
        _element = GetComponent<LayoutElement>();
        _width = textRectTransform.rect.width;
        _element.minWidth = _width;

        rectTransform = (RectTransform)transform;
        rectTransform.sizeDelta = new Vector2(_width, rectTransform.rect.height);

        InvokeRepeating(nameof(SetTextHolder), 0, 1);
    }

    private void SetTextHolder()
    {
        if (!realTime) return;
        // Differences of 1 unit or less are ignored: a text width of 120.4 against a stored 120
        // causes no resize.
        if (Math.Abs(textRectTransform.rect.width - _width) > 1f)
        {
            _width = textRectTransform.rect.width;
            _element.minWidth = _width;
            rectTransform.sizeDelta = new Vector2(_width, rectTransform.rect.height);
        }
    }
}
