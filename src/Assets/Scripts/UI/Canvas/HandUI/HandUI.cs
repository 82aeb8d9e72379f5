/*
 * Lays out the hand's cards along a spline and tracks how many of them have been played. Cards sit
 * around the spline's midpoint, each a fixed fraction of the spline apart. A played card leaves
 * the list and is hidden, and the rest slide into their new places. Each play moves a counter
 * sprite forward; at five the hand switches to its unusable controls and every card is disabled.
 * The canvas is shown and hidden by sliding the card holder between two target transforms. Start
 * must subscribe to the cards before any card is played, and SetProofs gives the remaining cards
 * their data.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Splines;
using UnityEngine.UI;

public class HandUI : MonoBehaviour, ICanvas
{
    private Canvas _canvas;

    /// <summary>
    /// Sets only the spacing between cards (1 / maxHandSize of the spline); nothing here caps the
    /// number of cards.
    /// </summary>
    [SerializeField] private int maxHandSize = 10;

    [SerializeField] SplineContainer splineContainer;

    [SerializeField] List<HandCardUI> cards = new List<HandCardUI>();
    /// <summary>
    /// Cards still in the hand. Played cards are removed, so layout and SetProofs see only the
    /// remaining cards.
    /// </summary>
    List<HandCardUI> gameCards = new List<HandCardUI>();

    [Header("Holder")]
    [SerializeField] GameObject cardHolder;
    Vector3 initialHolderPos;

    [Header("Hide")]
    [SerializeField] Transform hideTransform;
    [SerializeField] Transform showTransform;
    [SerializeField] float yEnableOffset;
    /// <summary>
    /// Number of cards played, kept between 0 and 5. It indexes cardCounterSprites, so that list
    /// needs at least six sprites.
    /// </summary>
    int cardCounter = 0;

    [Header("Card counter")]
    [SerializeField] Image cardCounterImage;
    [SerializeField] List<Sprite> cardCounterSprites;

    [Header("Controls")]
    [SerializeField] GameObject usable;
    [SerializeField] GameObject notUsable;

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        // The hand starts hidden until EnableCanvas.
        _canvas.enabled = false;
    }

    void Start()
    {
        gameCards.AddRange(cards);
        gameCards.ForEach(x => x.onCardUsed += OnCardUsed);
        UpdateCardPosition();
    }

    private void OnCardUsed(HandCardUI obj)
    {
        cardCounter++;
        // The clamp keeps the sprite index at most 5 even if more cards are played.
        cardCounter = Mathf.Clamp(cardCounter, 0, 5);
        cardCounterImage.sprite = cardCounterSprites[cardCounter];

        if (cardCounter >= 5)
        {
            ShowAsDisabled(true);
        }

        gameCards.Remove(obj);
        obj.gameObject.SetActive(false);
        UpdateCardPosition();
    }

    private void UpdateCardPosition(bool forced = false)
    {
        if (gameCards.Count is 0)
            return;

        // Example: with maxHandSize 10 and 4 cards, the spacing is 0.1 and the first card is at
        // 0.5 - 3 * 0.1 / 2 = 0.35, giving 0.35, 0.45, 0.55 and 0.65, centered on 0.5.
        float cardSpacing = 1f / maxHandSize;
        float firstCardPosition = 0.5f - (gameCards.Count - 1) * cardSpacing / 2;
        Spline spline = splineContainer.Spline;
        for (int i = 0; i < gameCards.Count; i++)
        {
            float p = firstCardPosition + i * cardSpacing;
            Vector3 splinePosition = spline.EvaluatePosition(p);
            Vector3 forward = spline.EvaluateTangent(p);
            Vector3 upVector = spline.EvaluateUpVector(p);
            // Faces the card along the cross product of the tangent and the up vector, so each
            // card tilts to follow the curve.
            Quaternion rotation = Quaternion.LookRotation(Vector3.Cross(forward, upVector), upVector);

            var card = gameCards[i];
            // A copy for the closure, so each tween reports its own card's index.
            int index = i;
            if (forced)
            {
                card.transform.localPosition = splinePosition;
                card.transform.localRotation = rotation;
                return;
            }
            else
            {
                // The rest position and draw order are recorded only after the 0.1-second move
                // ends, so hover lifts from the final spot.
                card.transform.DOLocalMove(splinePosition, 0.1f).OnComplete(() => card.SetInitPosition(index));
                card.transform.DOLocalRotateQuaternion(rotation, 0.1f);
            }
        }
    }

    /// <summary>
    /// proofDatas is read by hand position and needs at least as many entries as there are cards
    /// left.
    /// </summary>
    public void SetProofs(List<ProofStruct> proofDatas, ERole playerRole)
    {
        for (int i = 0; i < gameCards.Count; i++)
        {
            gameCards[i].SetProofData(proofDatas[i], playerRole);
        }
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
        cardHolder.transform.DOMove(showTransform.position, 0.3f);
    }
    public void DisableCanvas()
    {
        // The canvas is turned off only after the 0.3-second slide-out, so the hand stays visible
        // while it leaves.
        cardHolder.transform.DOMove(hideTransform.position, 0.3f).OnComplete(() =>
        {
            _canvas.enabled = false;
        });
    }

    public void ShowAsDisabled(bool disable)
    {
        // Once five cards are played, a request to re-enable the hand is turned into disable.
        if (cardCounter >= 5)
            disable = true;

        usable.SetActive(!disable);
        notUsable.SetActive(disable);
        gameCards.ForEach(x => x.DisableProof(disable));
    }
}
