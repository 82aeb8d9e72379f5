/*
 * Presents the accusation pop-up. AccusationSent enables the canvas, fills the defendant and
 * charges, populates the role roster and slides the group in over 0.5 s. After 1.5 s it starts the
 * witness sequence. After 6 s more it slides the group out and hides the canvas when that tween
 * ends. SetUpAccusedFaceUI decodes the sent PNG bytes into the pop-up's face image.
 * UpdateChargesUI splits one combined sentence into the in-game defendant and charge labels.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChargePopUp : MonoBehaviour
{
    private Canvas chargesPopUpCanvas;

    [Header("Charges Pop Up Mouvement")]
    [SerializeField] private Transform popUpGroup;
    [SerializeField] private Transform startPopUpTr;
    [SerializeField] private Transform endPopUpTr;

    [Header("Charges Pop Up Accusation")]
    [SerializeField] private TMP_Text defendantsName;
    [SerializeField] private TMP_Text chargesTxt;
    [SerializeField] private RawImage accusedImagePopUp;

    [Header("Charges Pop Up Roles")]
    [SerializeField] RoleChargesUI roleChargesUI;

    [Header("Charges Pop Up Witness")]
    [SerializeField] WitnessChargesUI witnessChargesUI;

    [Header("Charges In Game")]
    [SerializeField] private TMP_Text accusedTextInGame;
    [SerializeField] private TMP_Text accusationTextInGame;

    private void Start()
    {
        chargesPopUpCanvas = GetComponent<Canvas>();
        popUpGroup.position = startPopUpTr.position;
    }

    public void AccusationSent(string defendant, string charges)
    {
        StartCoroutine(AccusationSentCo(defendant, charges));
    }

    IEnumerator AccusationSentCo(string defendant, string charges)
    {
        chargesPopUpCanvas.enabled = true;
        this.defendantsName.text = defendant;
        this.chargesTxt.text = charges;
        roleChargesUI.SetRoles();
        popUpGroup.DOMove(endPopUpTr.position, .5f);
        yield return new WaitForSeconds(1.5f);
        witnessChargesUI.StartWitnessCharges();
        yield return new WaitForSeconds(6.0f);
        popUpGroup.DOMove(startPopUpTr.position, .5f).OnComplete(() =>
        {
            chargesPopUpCanvas.enabled = false;
        });
        // Runs as soon as the slide-out starts, not when it finishes.
        GameUI.instance.EnableTwitchUIs(defendant, charges);

    }

    public void SetUpAccusedFaceUI(AccusedTexture msg)
    {
        // Convert PNG bytes to Texture2D directly
        Texture2D texture = new Texture2D(msg.width, msg.height, TextureFormat.RGBA32, false, false);
        // LoadImage resizes the texture to the PNG's own size, so the width and height from the
        // message only set the starting size.
        texture.LoadImage(msg.pngTex);
        texture.Apply();

        // Set the texture to your RawImage
        accusedImagePopUp.texture = texture;

    }

    public void UpdateChargesUI(string newValue)
    {
        // Splits on the literal phrase, so "Bob is accused of theft" gives "Bob " and " theft",
        // keeping the spaces. The phrase must be present for a second part to exist.
        string[] valueTable = newValue.Split("is accused of");
        this.accusedTextInGame.text = valueTable[0];
        this.accusationTextInGame.text = valueTable[1];
    }



}
