/*
 * Runs one card in the local player's hand: it shows the card's proof, reacts to hover and handles
 * a click that plays the card. SetProofData stores the proof's text and type, picks the prosecutor
 * or defense sprite and color set for the role, reveals the card and then leaves it disabled.
 * While hovered, the card slides up along its own tilt and draws above its neighbours; on exit it
 * slides back and restores its draw order. Hover sprites and colors change only when the card is
 * not disabled, but the card still lifts. A left click asks the local player's attorney to use the
 * proof, only during that player's turn, and raises onCardUsed when the attorney accepts it.
 * SetInitPosition must run before any hover, because both move tweens aim at the rest position it
 * records.
 */
using DG.Tweening;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HandCardUI : ProofUI, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    /// <summary>
    /// Distance the card rises on hover. It is applied along transform.up, so a card tilted on the
    /// hand's arc rises along its own tilt rather than straight up.
    /// </summary>
    [SerializeField] float _yOffset = 80;

    /// <summary>
    /// Rest position, recorded by SetInitPosition; hover moves between this point and this point
    /// plus the offset.
    /// </summary>
    Vector3 _initialPos;
    /// <summary>
    /// The tween now moving the card. Enter and exit kill it first, so two move tweens never pull
    /// the card toward different targets at once.
    /// </summary>
    Tween moveTween;
    private int _sortingOrder;

    public event System.Action<HandCardUI> onCardUsed;
    //Proces sprites
    Sprite enableObjSprite;
    Sprite enableSituationSprite;
    Sprite enableWitnessSprite;
    Sprite enableCustomSprite;

    Sprite hoverObjSprite;
    Sprite hoverSituationSprite;
    Sprite hoverWitnessSprite;
    Sprite hoverCustomSprite;

    /// <summary>
    /// Text colors for the hovered and resting card, also picked by role in SetCardSprites.
    /// </summary>
    Color hoverColor;
    Color unHoverColor;

    [Header("Hover")]
    [SerializeField] Image hover;
    [Header("Hover Proc")]
    [SerializeField] Sprite hoverObjBGProc;
    [SerializeField] Sprite hoverSituationBGProc;
    [SerializeField] Sprite hoverWitnessBGProc;
    [SerializeField] Sprite hoverCustomBGProc;

    [Header("Hover Def")]
    [SerializeField] Sprite hoverObjBGDef;
    [SerializeField] Sprite hoverSituationBGDef;
    [SerializeField] Sprite hoverWitnessBGDef;
    [SerializeField] Sprite hoverCustomBGDef;

    [Header("Disabled")]
    [SerializeField] Color disabledColor;
    [SerializeField] Sprite disabledObj;
    [SerializeField] Sprite disabledSituation;
    [SerializeField] Sprite disabledWitness;
    [SerializeField] Sprite disabledCustom;

    [Header("Datas")]
    [SerializeField, ReadOnly] string title;
    [SerializeField, ReadOnly] string tagline;
    [SerializeField, ReadOnly] int index;
    [SerializeField, ReadOnly] ECardType cardType;

    [Header("Proc Colors")]
    [SerializeField] Color procColorHover;

    [Header("Def Colors")]
    [SerializeField] Color defenseColorHover;

    /// <summary>
    /// Set by DisableProof. While true, hover and exit still move the card but leave the disabled
    /// sprite and colors alone. OnPointerDown does not check this flag.
    /// </summary>
    bool disabled;

    /// <summary>
    /// HandUI calls this when a layout tween finishes, passing the card's position in the hand. For
    /// example, the third card gets sibling index 2, and PointerExit returns it to index 2 after
    /// hover moved it to the end.
    /// </summary>
    public void SetInitPosition(int sortingOrder)
    {
        _initialPos = transform.localPosition;
        _sortingOrder = sortingOrder;
        transform.SetSiblingIndex(_sortingOrder);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Stop any exit tween so the lift starts from wherever the card is now.
        if (moveTween != null)
        {
            moveTween.Kill();
            moveTween = null;
        }

        if (!disabled)
        {
            hover.enabled = true;
            proofTagline.color = hoverColor;
            typeTxt.color = hoverColor;
            switch (cardType)
            {
                case ECardType.Object:
                    proofCardImg.sprite = hoverObjSprite;
                    break;
                case ECardType.Situation:
                    proofCardImg.sprite = hoverSituationSprite;
                    break;
                case ECardType.Temoin:
                    proofCardImg.sprite = hoverWitnessSprite;
                    break;
                case ECardType.Custom:
                    proofCardImg.sprite = hoverCustomSprite;
                    break;
                default:
                    break;
            }
        }

        // Drawn last so the raised card sits on top of its neighbours; PointerExit undoes this.
        transform.SetAsLastSibling();
        // Example: with a rest position of (0,0,0) and an up vector of (0.2, 0.98), the target is
        // (16, 78.4) over 0.2 seconds.
        moveTween = transform.DOLocalMove(_initialPos + _yOffset * transform.up.normalized, 0.2f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        PointerExit();
    }

    private void PointerExit()
    {
        if (moveTween != null)
        {
            moveTween.Kill();
            moveTween = null;
        }
        // Skipped when disabled, so a disabled card keeps its disabled look after the pointer
        // leaves.
        if (!disabled)
        {
            hover.enabled = false;
            proofTagline.color = unHoverColor;
            typeTxt.color = unHoverColor;
            switch (cardType)
            {
                case ECardType.Object:
                    proofCardImg.sprite = enableObjSprite;
                    break;
                case ECardType.Situation:
                    proofCardImg.sprite = enableSituationSprite;
                    break;
                case ECardType.Temoin:
                    proofCardImg.sprite = enableWitnessSprite;
                    break;
                case ECardType.Custom:
                    proofCardImg.sprite = enableCustomSprite;
                    break;
                default:
                    break;
            }
        }

        // Restore the draw order taken from the hand layout before sliding back to rest.
        transform.SetSiblingIndex(_sortingOrder);
        moveTween = transform.DOLocalMove(_initialPos, 0.2f);
    }

    /// <summary>
    /// The order matters: the sprite set must be chosen before RevealProof and DisableProof read
    /// it. The card ends up disabled until someone calls DisableProof(false), such as
    /// HandUI.ShowAsDisabled.
    /// </summary>
    public void SetProofData(ProofStruct proofData, ERole playerRole)
    {
        title = proofData.content;
        tagline = proofData.tagline;
        cardType = proofData.cardType;

        SetCardSprites(playerRole);
        RevealProof(title, tagline, cardType, playerRole);
        DisableProof(true);
    }

    /// <summary>
    /// Each choice here has two branches: PROSECUTOR gets the Proc set, and every other role gets
    /// the defense set.
    /// </summary>
    private void SetCardSprites(ERole playerRole)
    {
        enableObjSprite = playerRole == ERole.PROSECUTOR ? revealedSpriteObjProc : revealedSpriteObjDefense;
        enableSituationSprite = playerRole == ERole.PROSECUTOR ? revealedSpriteSituationProc : revealedSpriteSituationDefense;
        enableWitnessSprite = playerRole == ERole.PROSECUTOR ? revealedSpriteWitnessProc : revealedSpriteWitnessDefense;
        enableCustomSprite = playerRole == ERole.PROSECUTOR ? revealedSpriteCustomProc : revealedSpriteCustomDefense;

        hoverObjSprite = playerRole == ERole.PROSECUTOR ? hoverObjBGProc : hoverObjBGDef;
        hoverSituationSprite = playerRole == ERole.PROSECUTOR ? hoverSituationBGProc : hoverSituationBGDef;
        hoverWitnessSprite = playerRole == ERole.PROSECUTOR ? hoverWitnessBGProc : hoverWitnessBGDef;
        hoverCustomSprite = playerRole == ERole.PROSECUTOR ? hoverCustomBGProc : hoverCustomBGDef;

        unHoverColor = playerRole == ERole.PROSECUTOR ? procColor : defenseColor;
        hoverColor = playerRole == ERole.PROSECUTOR ? procColorHover : defenseColorHover;
    }

    /// <summary>
    /// The text colors change for any card type, but for a type not matched by the switch the
    /// sprite is left as it was.
    /// </summary>
    public void DisableProof(bool disable)
    {
        disabled = disable;

        if (disabled)
        {
            proofTagline.color = disabledColor;
            typeTxt.color = disabledColor;
            switch (cardType)
            {
                case ECardType.Object:
                    proofCardImg.sprite = disabledObj;
                    break;
                case ECardType.Situation:
                    proofCardImg.sprite = disabledSituation;
                    break;
                case ECardType.Temoin:
                    proofCardImg.sprite = disabledWitness;
                    break;
                case ECardType.Custom:
                    proofCardImg.sprite = disabledCustom;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Uses the role's rest color, so it needs SetCardSprites to have run; before that the
            // color is the default value.
            proofTagline.color = unHoverColor;
            typeTxt.color = unHoverColor;
            switch (cardType)
            {
                case ECardType.Object:
                    proofCardImg.sprite = enableObjSprite;
                    break;
                case ECardType.Situation:
                    proofCardImg.sprite = enableSituationSprite;
                    break;
                case ECardType.Temoin:
                    proofCardImg.sprite = enableWitnessSprite;
                    break;
                case ECardType.Custom:
                    proofCardImg.sprite = enableCustomSprite;
                    break;
                default:
                    break;
            }
        }
    }

    private void UseProof()
    {
        // Clicks outside the local player's turn do nothing.
        if (!Player.LocalPlayer.PlayerAttorney.myTurn)
            return;

        // If the attorney refuses the proof, the card stays in the hand. If it accepts, listeners
        // such as HandUI remove and hide the card.
        if (Player.LocalPlayer.PlayerAttorney.UseProof(title, tagline, cardType))
        {
            onCardUsed?.Invoke(this);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only the left button plays a card; other buttons are ignored.
        if (eventData.button == PointerEventData.InputButton.Left)
            UseProof();
    }
}
