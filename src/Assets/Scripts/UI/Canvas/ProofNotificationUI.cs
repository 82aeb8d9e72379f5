/*
 * Animated proof reveal built on ProofUI. It fills the card text and sprite, flies the evidence
 * image from startTr to endTr while shrinking it from scale to 1, holds, then swaps it for a morph
 * animation before hiding everything. Only one reveal runs at a time: _notifCoroutine holds the
 * running one and is cleared when it ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProofNotificationUI : ProofUI
{
    private Coroutine _notifCoroutine;
    private Animator morphAnimator;
    [SerializeField] private CanvasGroup proofCanvasGroup;
    [SerializeField] private Image evidenceImage;
    [SerializeField] private float holdTime;
    [SerializeField] private Transform startTr;
    [SerializeField] private Transform endTr;
    [SerializeField] private float moveDelay;
    [SerializeField] private float scale;
    [SerializeField] private Image morphImage;

    private void Awake()
    {
        morphAnimator = morphImage.GetComponent<Animator>();
    }
    public void RevealProofNotif(string title, string tagline, ECardType cardType, ERole playerRole)
    {
        // A new reveal interrupts the current one. The morph is stopped and hidden so the
        // restarted sequence begins from a clean state.
        if (_notifCoroutine != null)
        {
            StopCoroutine(_notifCoroutine);
            morphAnimator.SetTrigger("Stop_Morphing_Evidence");
            morphImage.gameObject.SetActive(false);
        }
        _notifCoroutine = StartCoroutine(RevealProofNotifCo(title, tagline, cardType, playerRole));


    }

    public IEnumerator RevealProofNotifCo(string title, string tagline, ECardType cardType, ERole playerRole)
    {
        evidenceImage.gameObject.SetActive(true);
        evidenceImage.transform.localScale = new Vector3(scale, scale, scale);
        evidenceImage.transform.position = startTr.position;
        evidenceImage.transform.rotation = startTr.rotation;

        RevealProof(title, tagline, cardType, playerRole);


        // Rotation ends 0.1 s before the move. For example, with moveDelay 0.5 it finishes at 0.4
        // s. The tweens run on their own while the coroutine waits.
        evidenceImage.transform.DORotate(endTr.rotation.eulerAngles, moveDelay - 0.1f).SetEase(Ease.InSine);
        evidenceImage.transform.DOMove(endTr.position, moveDelay).SetEase(Ease.InSine);
        evidenceImage.transform.DOScale(1, moveDelay);


        // holdTime counts from the start of the tweens, so a holdTime shorter than moveDelay
        // starts the morph while the card is still moving. A full run lasts holdTime + 2.2 s.
        yield return new WaitForSeconds(holdTime);


        morphImage.gameObject.SetActive(true);
        morphAnimator.SetTrigger("Start_Morphing_Evidence");
        yield return new WaitForSeconds(0.2f);


        evidenceImage.gameObject.SetActive(false);



        yield return new WaitForSeconds(2f);

        morphImage.gameObject.SetActive(false);
        _notifCoroutine = null;

    }



}
