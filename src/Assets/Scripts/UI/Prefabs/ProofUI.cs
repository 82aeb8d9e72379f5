/*
 * Abstract base for proof cards. RevealProof fills the title, tagline and type label, and picks
 * the card sprite from eight serialized sprites, one per card type and side. The side is set by
 * the player's role: PROSECUTOR uses the proc color and proc sprites, and every other role uses
 * the defense ones. Subclasses decide when to call it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class ProofUI : MonoBehaviour
{
    [Header("Text")]
    [SerializeField] private TMP_Text proofTitle;
    [SerializeField] protected TMP_Text proofTagline;
    [SerializeField] protected TMP_Text typeTxt;

    [Header("Image")]
    [SerializeField] protected Image proofCardImg;
    [SerializeField] protected Sprite baseSprite;

    [Header("Proc Sprite")]
    [SerializeField] protected Sprite revealedSpriteObjProc;
    [SerializeField] protected Sprite revealedSpriteSituationProc;
    [SerializeField] protected Sprite revealedSpriteWitnessProc;
    [SerializeField] protected Sprite revealedSpriteCustomProc;

    [Header("Defense Sprite")]
    [SerializeField] protected Sprite revealedSpriteObjDefense;
    [SerializeField] protected Sprite revealedSpriteSituationDefense;
    [SerializeField] protected Sprite revealedSpriteWitnessDefense;
    [SerializeField] protected Sprite revealedSpriteCustomDefense;

    [Header("Color")]
    [SerializeField] protected Color procColor;
    [SerializeField] protected Color defenseColor;

    protected void RevealProof(string title, string tagline, ECardType cardType, ERole playerRole)
    {
        proofTitle.text = title;
        proofTagline.text = tagline;
        // The tagline and type label share one color, picked by role.
        proofTagline.color = playerRole == ERole.PROSECUTOR ? procColor : defenseColor;
        typeTxt.color = playerRole == ERole.PROSECUTOR ? procColor : defenseColor;

        // Temoin is shown as "Witness". A card type with no case keeps the previous label and
        // sprite, though the texts and colors above are still updated.
        switch (cardType)
        {
            case ECardType.Object:
                typeTxt.text = "Object";
                proofCardImg.sprite = playerRole == ERole.PROSECUTOR ? revealedSpriteObjProc : revealedSpriteObjDefense;
                break;
            case ECardType.Situation:
                typeTxt.text = "Situation";
                proofCardImg.sprite = playerRole == ERole.PROSECUTOR ? revealedSpriteSituationProc : revealedSpriteSituationDefense;
                break;
            case ECardType.Temoin:
                typeTxt.text = "Witness";
                proofCardImg.sprite = playerRole == ERole.PROSECUTOR ? revealedSpriteWitnessProc : revealedSpriteWitnessDefense;
                break;
            case ECardType.Custom:
                typeTxt.text = "Custom";
                proofCardImg.sprite = playerRole == ERole.PROSECUTOR ? revealedSpriteCustomProc : revealedSpriteCustomDefense;
                break;

            default:
                break;
        }
    }

}
