/*
 * Fades the lobby background canvas in and out through its CanvasGroup. After fading out, the
 * canvas is disabled and the animator jumps to "Loop" on layer 0 at time 0, so the next show
 * starts that state from its beginning. Both methods use components fetched in Start.
 */
using DG.Tweening;
using UnityEngine;

public class LobbyBackgroundUI : MonoBehaviour, ICanvas
{
    private Canvas _canvas;
    private CanvasGroup _canvasGroup;

    private Animator _animator;
    public Animator Animator => _animator;

    void Start()
    {
        _animator = GetComponent<Animator>();
        _canvas = GetComponent<Canvas>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void DisableCanvas()
    {
        _canvasGroup.DOFade(0, 0.2f).OnComplete(() =>
        {
            _canvas.enabled = false;
            _animator.CrossFade("Loop", 0, 0);
        });

    }

    public void EnableCanvas()
    {
        // Alpha is set to 0 first so the 0.1-second fade always starts from transparent.
        _canvasGroup.alpha = 0;
        _canvas.enabled = true;
        _canvasGroup.DOFade(1, 0.1f);
    }
}
