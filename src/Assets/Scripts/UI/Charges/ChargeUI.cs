/*
 * Runs the charges-writing screen. The player types a defendant and a charge, can pick an image
 * file for the accused's face, and stamps to submit. Update keeps the validate button interactable
 * only while both fields hold text, and SendAccusation checks the same rule again. Submitting
 * builds the image message, plays the stamp, slides the paper away, then runs the game's
 * transition. Inside that transition the local player's attorney component sends the accusation.
 * loadedTexture decides whether the message carries a custom image; LoadTexture sets it and
 * CancelCustomAccused clears it.
 */
using System.Collections;
using System.IO;
using DG.Tweening;
using Mirror;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChargeUI : MonoBehaviour, ICanvas
{
    private Canvas chargesCanvas;

    [Header("Charges Creation")]
    [SerializeField] private Transform chargesPaper;
    [SerializeField] private TMP_InputField chargeInput;
    [SerializeField] private TMP_InputField defandInput;

    [SerializeField] private Button validateChages;
    [SerializeField] TMP_Text rdyText;

    [SerializeField] GameObject stamp;

    [Header("Accused Texture")]
    [SerializeField] private Button cancelCustomAccused;
    [SerializeField] private Texture baseAccusedTexture;

    [SerializeField] private RawImage accusedRawImage;

    [ReadOnly, SerializeField] Texture loadedTexture;

    private void Start()
    {
        chargesCanvas = GetComponent<Canvas>();
        cancelCustomAccused.onClick.AddListener(CancelCustomAccused);
    }

    public void EnableCanvas()
    {
        chargesCanvas.enabled = true;
        // Slides the paper to local (0, 296) with pixel snapping and straightens it over 1 s.
        chargesPaper.DOLocalMove(new Vector3(0, 296, 0), 1.0f, true);
        chargesPaper.DOLocalRotate(new Vector3(0, 0, 0), 1.0f);
    }
    public void DisableCanvas()
    {
        chargesCanvas.enabled = false;
    }

    private void Update()
    {
        // The first check enables the button once both fields are filled, the second disables it
        // once either is empty; the interactable tests skip reassigning it every frame.
        if (defandInput.text != string.Empty && chargeInput.text != string.Empty && !validateChages.interactable)
        {
            validateChages.interactable = true;
        }

        if (defandInput.text == string.Empty || chargeInput.text == string.Empty)
        {
            if (validateChages.interactable)
            {
                validateChages.interactable = false;
            }
        }
    }

    public void SendAccusation()
    {
        if (defandInput.text == string.Empty || chargeInput.text == string.Empty) return;

        VoiceManager.instance.MuteLocalPlayer(false);
        AudioManager.instance.PlayTamponValidation();

        // The message is built now, before the delays, so cancelling the custom image afterwards
        // does not change what is sent.
        AccusedTexture sendTexMsg = CreateAccusedTextureMessage();
        StartCoroutine(SendChargesCo(defandInput.text, chargeInput.text, sendTexMsg));
    }

    public void HoverValidationChargeButton()
    {

        if (defandInput.text == string.Empty || chargeInput.text == string.Empty) return;
        AudioManager.instance.PlayTamponHover();
    }

    IEnumerator SendChargesCo(string defendant, string charges, AccusedTexture msg)
    {
        stamp.SetActive(true);
        rdyText.enabled = false;
        validateChages.interactable = false;
        yield return new WaitForSeconds(.5f);
        // Order: the stamp shows for 0.5 s, the paper leaves over 0.7 s, and only in that tween's
        // callback do the transition and the send run.
        chargesPaper.DOLocalMove(new Vector3(0, 1500, 0), .7f, true).OnComplete(() =>
        {
            StartCoroutine(GameUI.instance.TransitionToGameCo(() =>
            {
                Player.LocalPlayer.PlayerAttorney.SendAccusation(defendant, charges, msg);
            }));
        });

    }

    public void LoadTexture()
    {
        var extensions = new[] { new ExtensionFilter("Image Files", "png", "jpg", "jpeg") };
        // Single selection only; a cancelled dialog gives an empty array.
        string[] paths = StandaloneFileBrowser.OpenFilePanel("Open File", "", extensions, false);

        // Check if the user selected a file
        if (paths.Length == 0)
        {
            return;
        }

        // LoadPNG runs twice, giving two separate textures from the same file: the first is kept
        // for sending, the second is displayed.
        loadedTexture = LoadPNG(paths[0]);
        accusedRawImage.texture = LoadPNG(paths[0]);
        cancelCustomAccused.gameObject.SetActive(true);


    }

    // Method to load PNG from a file and create a Texture2D
    public static Texture2D LoadPNG(string filePath)
    {
        // Returns null when the file does not exist. LoadImage replaces the 256x256 starting size
        // with the image's real dimensions.
        Texture2D texture = null;

        // Check if the file exists
        if (File.Exists(filePath))
        {
            // Read the PNG file as bytes
            byte[] fileData = File.ReadAllBytes(filePath);

            // Create a new Texture2D
            texture = new Texture2D(256, 256, TextureFormat.RGBA32, false, false);

            // Load the PNG data into the texture
            texture.LoadImage(fileData);
        }

        return texture;
    }

    public AccusedTexture CreateAccusedTextureMessage()
    {
        // With no custom image, a message with no fields set is sent.
        if (loadedTexture == null) return new AccusedTexture();

        // Every image is stretched to 256x256 before PNG encoding, so a 1024x768 photo ends up
        // 256x256 and the message size stays bounded.
        byte[] resizedTexBytes = Resize(loadedTexture, 256, 256).EncodeToPNG();

        return new AccusedTexture
        {
            height = 256,
            width = 256,
            pngTex = resizedTexBytes
        };
    }

    private Texture2D Resize(Texture source, int targetX, int targetY)
    {
        // Blit scales the source into the active render texture, and ReadPixels then copies from
        // that active target into the new Texture2D; Apply uploads the pixels.
        RenderTexture rt = new RenderTexture(targetX, targetY, 24);
        RenderTexture.active = rt;
        Graphics.Blit(source, rt);
        Texture2D result = new Texture2D(targetX, targetY);
        result.ReadPixels(new Rect(0, 0, targetX, targetY), 0, 0);
        result.Apply();
        return result;
    }

    private void CancelCustomAccused()
    {
        // Clearing this makes the next CreateAccusedTextureMessage return the empty message.
        loadedTexture = null;
        accusedRawImage.texture = baseAccusedTexture;
        cancelCustomAccused.gameObject.SetActive(false);
    }

}
