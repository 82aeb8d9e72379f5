/*
 * Plays a timed breaking-news pop-up. StartPopUp fills the article title and drawing, then starts
 * a coroutine that waits, plays a sound, shows the canvas and triggers the logo animation. It then
 * tweens the article into its on-screen pose, holds it there, and tweens it to an exit pose. When
 * the exit move finishes, DisableCanvas hides everything and puts the article back at its rest
 * transform. Awake must have run first, because it caches the Canvas and the logo's Animator.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ArticlePopUpCanvas : MonoBehaviour, ICanvas
{
    [SerializeField] private float delayBeforPopUp = 2f;
    [SerializeField] private float delayForLogoAnimation = 2.5f;

    [SerializeField] private float startDuration = .5f;
    [Header("Standby")]
    [SerializeField] private float standByDuration = 4f;    
    [SerializeField] private float endDuration = .5f;

    private Canvas _canvas;
    private Animator breakingNewsLogoAnimator;

    [SerializeField] private Transform article;
    [SerializeField] private RawImage drawing;
    [SerializeField] private TMP_Text articleTitleTxt;

    [Header("Start")]
    [SerializeField] Image breakingNewsLogo;
    [SerializeField] private Transform articleStartTransform;

    [Header("End")]
    [SerializeField] private Transform articleEndTransform;

    [SerializeField] private Transform startTr;

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        breakingNewsLogoAnimator = breakingNewsLogo.GetComponent<Animator>();
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
    }
    public void DisableCanvas()
    {
        _canvas.enabled = false;
        breakingNewsLogo.gameObject.SetActive(false);
        // Returns the article to startTr, a rest pose separate from articleStartTransform (the
        // on-screen pose), so each pop-up tweens in from the same place.
        article.position = startTr.position;
        article.rotation = startTr.rotation;
        articleTitleTxt.text = string.Empty;
        drawing.texture = null;
    }

    public void StartPopUp(string articleTitle, Texture2D drawing)
    {
        articleTitleTxt.text = articleTitle;
        // The parameter shadows the field of the same name, so the field has to be reached through
        // this.
        this.drawing.texture = drawing;
        StartCoroutine(ArticlePopUpCo());
    }

    IEnumerator ArticlePopUpCo()
    {
        // With the default values the article hides about 9 s after the call: 2 s delay, 2.5 s
        // logo, 4 s standby, then a 0.5 s exit. The 0.5 s entry tween runs inside the standby
        // wait, because starting a tween does not block the coroutine.
        yield return new WaitForSeconds(delayBeforPopUp);
        AudioManager.instance.PlayOneShot(FMODEvent.instance.breakingNews);
        EnableCanvas();
        breakingNewsLogo.gameObject.SetActive(true);
        breakingNewsLogoAnimator.SetTrigger("Start_Breaking_News");
        yield return new WaitForSeconds(delayForLogoAnimation);
        article.DOMove(articleStartTransform.position, startDuration);
        article.DORotate(articleStartTransform.rotation.eulerAngles, startDuration);
        AudioManager.instance.PlayOneShot(FMODEvent.instance.displayNews);
        yield return new WaitForSeconds(standByDuration);
        article.DORotate(articleEndTransform.rotation.eulerAngles, endDuration);
        // Only the move tween gets the completion callback; the rotation uses the same
        // endDuration, so both end together before the reset.
        article.DOMove(articleEndTransform.position, endDuration).OnComplete(() => 
        {
            DisableCanvas();
        });

    }
}
