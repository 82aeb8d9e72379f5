/*
 * Fades the credits canvas in over 0.2 seconds, and fades it out before turning the canvas off;
 * the components are fetched in Start.
 */
using DG.Tweening;
using UnityEngine;

public class Credits : MonoBehaviour, ICanvas
{
    CanvasGroup _canvasGroup;
    Canvas _canvas;
    void Start()
    {
        _canvas = GetComponent<Canvas>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
        _canvasGroup.DOFade(1, 0.2f);
    }

    public void DisableCanvas()
    {
        _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            _canvas.enabled = false;
        });
    }
}
