/*
 * Networked drawing board owned by the player whose role and emplacement match this slate. The
 * owning client draws into a generated texture. When it leaves drawing mode or shows the board, it
 * encodes that texture to PNG and sends it through a Command, and the server and every client
 * check it with IsValidSlateTexture before it is applied to drawRenderer. Showing and hiding move
 * the board between deskTr and showTr: the owner starts its own coroutines at once, while the
 * server records the target in a SyncVar and sends the scale to the other clients.
 */
using System.Collections;
using FMODUnity;
using Mirror;
using UnityEngine;

public class Slate : NetworkBehaviour, Interactable, IHoverable, IShowable, IOwnable
{
    [SerializeField] private ERole _role;
    [SerializeField] private int emplacementIndex;
    [SerializeField] private Renderer drawRenderer;
    [SerializeField] private Transform deskTr;
    [SerializeField] private float showingSpeed;
    private Transform showTr;
    private Coroutine showSlateCo;
    private Outline _outline;
    
    [SerializeField, ReadOnly] private Texture generatedTex;
    /// <summary>
    /// Synced target pose whose hook moves the slate on clients that do not own it.
    /// </summary>
    [SerializeField, ReadOnly, SyncVar(hook = nameof(UpdatedTransformTarget))] private TargetTransformStruct targetTransform;
    
    private static readonly int BaseMap = Shader.PropertyToID("_BaseMap");
    /// <summary>
    /// Both the declared width and height and the PNG's own size must fit within this.
    /// </summary>
    private const int SlateTextureSize = 256;
    private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
    private Coroutine scaleCo;

    #region PUBLIC

    public int EmplacementIndex => emplacementIndex;
    public Outline Outline => _outline;

    #endregion

    #region UNITY CALLBACK

    public void Start()
    {
        _outline = GetComponentInChildren<Outline>();
    }


    #endregion

    #region SERVER
    /// <summary>
    /// CmdSetTransform reads showTr on the server, so this needs to have run there before a show
    /// request arrives.
    /// </summary>
    public void InitSlate(Transform showTr)
    {
        this.showTr = showTr;
    }
    #endregion


    #region AUTHORITY

    public override void OnStartClient()
    {
        // Only the owning client takes authority and creates the drawing texture; the other
        // clients skip both steps.
        if (!IsLocalPlayerOwner())
            return;

        // Having authority is what allows this client to call the slate's Commands later.
        Player.LocalPlayer.AssignAuthority(netIdentity);
        GameUI.instance.InitSlate(out Texture2D newTex);

        generatedTex = newTex;
    }

    public override void OnStartAuthority()
    {
        base.OnStartAuthority();

        
    }
    
    #endregion


    #region INTERACTIONS

    public float InteractionDelay { get; set; } = 0.2f;
    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public Interactable Interact()
    {
        if (IsLocalPlayerOwner() == false)
            return null;

        Player.LocalPlayer.Controls.DisableEmote(true);
        Player.LocalPlayer.StartDrawing(true);
        GameUI.instance.ShowSlateUI();
        return this;
    }

    public bool IsLocalPlayerOwner()
    {
        return Player.LocalPlayer.playerRole == _role && Player.LocalPlayer.emplacementIndex == emplacementIndex;
    }

    public bool CanBeOwnedBy(Player player) => player.playerRole == _role && player.emplacementIndex == emplacementIndex;

    public bool CancelInteraction()
    {
        // Returning false while the board is being shown keeps the drawing interaction open.
        if (Player.LocalPlayer.PlayerJuror.IsShowing)
            return false;

        Player.LocalPlayer.Controls.DisableEmote(false);
        GameUI.instance.HideSlateUI();

        // The current drawing is uploaded every time drawing mode ends.
        TextureStruct texturMessage = CreateSlateTextureMessage();
        CmdSendSlateTextureMessage(texturMessage);

        Player.LocalPlayer.StartDrawing(false);
        return true;
    }

    [Command]
    void CmdSendSlateTextureMessage(TextureStruct slateTextureClient)
    {
        // An invalid payload is dropped on the server, so it is never broadcast.
        if (!IsValidSlateTexture(slateTextureClient))
            return;

        RpcSlateTextureReceived(slateTextureClient);
    }

    [ClientRpc]
    void RpcSlateTextureReceived(TextureStruct msg)
    {
        // The payload is checked again on each client before it is decoded.
        if (!IsValidSlateTexture(msg))
            return;

        Texture2D receivedTexture = new Texture2D(msg.width, msg.height, TextureFormat.RGBA32, false);
        // LoadImage resizes the texture to the PNG's own dimensions.
        receivedTexture.LoadImage(msg.pngTex);
        receivedTexture.Apply();
        drawRenderer.materials[0].SetTexture(BaseMap, receivedTexture);
    }

    public void Select(float f)
    {
    }
    

    #endregion


    #region HOVER
    public void Hover()
    {
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null)
            return;

        if (IsLocalPlayerOwner() == false)
            return;

        ContextTutorial.Instance.ShowToolTip("JUROR_BOARD");
        Outline.OutlineWidth = 5;
    }

    public void UnHover()
    {
        if (Player.LocalPlayer.playerRole != _role)
            return;

        ContextTutorial.Instance.HideToolTip();
        Outline.OutlineWidth = 0;
    }

    #endregion

    #region SHOW

    public void Show()
    {
        GameUI.instance.HideSlateUI();
        Player.LocalPlayer.ManagePenActivation(false);
        Player.LocalPlayer.PlayerJuror.ShowWhiteBoard(true);
        TextureStruct texturMessage = CreateSlateTextureMessage();
        CmdSendSlateTextureMessage(texturMessage);
        // The drawing is uploaded before the board moves to showTr and scales to showTr's local
        // scale.
        ShowSlate(ETargetTransformType.SHOWING, showTr.localScale);
    }

    public void Hide()
    {
        GameUI.instance.ShowSlateUI();
        Player.LocalPlayer.ManagePenActivation(true);
        Player.LocalPlayer.PlayerJuror.ShowWhiteBoard(false);
        ShowSlate(ETargetTransformType.HIDDEN, deskTr.localScale);
    }

    /// <summary>
    /// Returns the board to the desk without changing the UI, the pen or the juror state, unlike
    /// Hide.
    /// </summary>
    public void ForceHideSlate()
    {
        ShowSlate(ETargetTransformType.HIDDEN, deskTr.localScale);
    }

    void ShowSlate(ETargetTransformType eTarget, Vector3 endTrLocalScale)
    {
        Transform endTr = eTarget == ETargetTransformType.SHOWING ? showTr : deskTr;
        // The running coroutine is stopped first, so a show and a hide never drive the transform
        // at the same time.
        if (showSlateCo != null)
            StopCoroutine(showSlateCo);

        showSlateCo = StartCoroutine(MovementCO(endTr));
        
        if(scaleCo != null)
            StopCoroutine(scaleCo);
        scaleCo = StartCoroutine(SetScaleCo(endTrLocalScale));

        // The owner animates locally first; the Command then lets the server update the other
        // clients.
        CmdSetTransform(eTarget, endTrLocalScale);
    }

    [Command]
    void CmdSetTransform(ETargetTransformType eTarget, Vector3 scale)
    {
        // The target pose comes from the server's own showTr or deskTr; the client sends only the
        // type and the scale.
        switch (eTarget)
        {
            case ETargetTransformType.SHOWING:
                targetTransform = new TargetTransformStruct
                {
                    targetPos = showTr.position,
                    targetRot = showTr.rotation,
                    type = eTarget
                };
                break;
            case ETargetTransformType.HIDDEN:
                targetTransform = new TargetTransformStruct
                {
                    targetPos = deskTr.position,
                    targetRot = deskTr.rotation,
                    type = eTarget
                };
                break;
        }
        
        RpcSetScale(scale);
    }

    /// <summary>
    /// The owner is excluded because ShowSlate has already started its scale coroutine there.
    /// </summary>
    [ClientRpc(includeOwner = false)]
    void RpcSetScale(Vector3 scale)
    {
        if(scaleCo != null)
            StopCoroutine(scaleCo);
        scaleCo = StartCoroutine(SetScaleCo(scale));
    }

    void UpdatedTransformTarget(TargetTransformStruct oldValue, TargetTransformStruct newValue)
    {
        // The owning client has already started this movement in ShowSlate.
        if (isOwned)
            return;

        Transform endTr = newValue.type == ETargetTransformType.SHOWING ? showTr : deskTr;
        if (showSlateCo != null)
            StopCoroutine(showSlateCo);

        showSlateCo = StartCoroutine(MovementCO(endTr));
    }

    IEnumerator MovementCO(Transform endTr)
    {
        float elapsedTime = 0;
        yield return new WaitForSeconds(0.15f);
        // After a 0.15 s pause the slate is reparented under the target, and its world pose is
        // then blended from where it was to the target's.
        transform.SetParent(endTr);

        Vector3 startPos = transform.position;
        Quaternion startRotation = transform.rotation;

        // elapsedTime grows by showingSpeed per second, so a showingSpeed of 2 finishes in about
        // half a second; Lerp clamps the final overshoot to the target.
        while (elapsedTime < 1)
        {
            yield return null;
            elapsedTime += showingSpeed * Time.deltaTime;

            transform.position = Vector3.Lerp(startPos, endTr.position, elapsedTime);
            transform.rotation = Quaternion.Lerp(startRotation, endTr.rotation, elapsedTime);
        }
        
        AudioManager.instance.PlayOneShot(FMODEvent.instance.jurorDropWhiteBoard, default);
    }
    
    IEnumerator SetScaleCo(Vector3 scale)
    {
        float elapsedTime = 0;
        Vector3 startScale = transform.localScale;

        while (elapsedTime < 1)
        {
            yield return null;
            elapsedTime += showingSpeed * Time.deltaTime;

            transform.localScale = Vector3.Lerp(startScale, scale, elapsedTime);
        }

        scaleCo = null;
    }

    #endregion


    #region TEXTURE

    TextureStruct CreateSlateTextureMessage()
    {
        // An empty message has width 0, which fails IsValidSlateTexture, so nothing is applied
        // anywhere.
        if (generatedTex == null)
        {
            return new TextureStruct();
        }

        var pngBytes = ((Texture2D) generatedTex).EncodeToPNG();

        return new TextureStruct
        {
            height = SlateTextureSize,
            width = SlateTextureSize,
            pngTex = pngBytes,
        };
    }

    public static bool IsValidSlateTexture(TextureStruct msg)
    {
        if (msg.width != SlateTextureSize || msg.height != SlateTextureSize)
            return false;

        byte[] png = msg.pngTex;
        // At least 24 bytes are needed to read the signature, the IHDR type and both dimensions.
        if (png == null || png.Length < 24)
            return false;

        for (int i = 0; i < PngSignature.Length; i++)
        {
            if (png[i] != PngSignature[i])
                return false;
        }

        // Bytes 12 to 15 must spell IHDR, the PNG header chunk, and its width and height follow as
        // big-endian 32-bit integers.
        if (png[12] != 'I' || png[13] != 'H' || png[14] != 'D' || png[15] != 'R')
            return false;

        int pngWidth = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
        int pngHeight = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
        // For example, a header of 128 by 256 passes, while 300 by 256 or 0 by 256 fails.
        return pngWidth > 0 && pngHeight > 0 && pngWidth <= msg.width && pngHeight <= msg.height;
    }
    #endregion
}
