/*
 * Represents one player's lobby row, replicating Steam ID, role slot, host status, readiness and
 * role-selection flag as SyncVars whose hooks redraw the row on each client. The owner requests
 * host status in OnStartClient, and the server derives it from whether the command arrived over
 * its own local connection. SelectRole sets the slot, whose hook notifies LobbyUI.instance and
 * picks the background and ready sprites for that role; SetPlayerReady then shows that ready
 * sprite. Kick buttons appear only on the server and only on non-host rows. Steam avatars are
 * copied as RGBA bytes into a Texture2D.
 */
using Mirror;
using Steamworks;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class PlayerLobbyUI : NetworkBehaviour
{
    private LayoutElement _layoutElement;
    private CSteamID _csteamId;

    #region Network
    [SyncVar(hook = nameof(UpdatedSteamId))]
    private ulong _steamID;
    [SyncVar(hook = nameof(UpdatedEmplacement))]
    private EmplacementStruct _emplacement;
    [SyncVar(hook = nameof(UpdatedHostStatus))]
    private int _isHostInt = -1;
    [SyncVar(hook = nameof(UpdatedRoleStatus))]
    private bool _isReadyToSelectRole;
    #endregion
    private Sprite currentReadySprite;
    private bool _isHost;

    #region Profil Region
    [Header("Profil")]
    [SerializeField]
    private Image bgImage;
    [SerializeField]
    private TMP_Text nameTxt;
    [SerializeField]
    private List<RawImage> profilImg;
    [SerializeField]
    private Image rdyImg;

    [Header("Lobby")]
    [SerializeField]
    private List<Image> hostImgList;
    [SerializeField]
    private Button kickButtonInRole;
    [SerializeField]
    private Button kickButtonNoRole;
    [SerializeField]
    private GameObject roleGameObject;
    [SerializeField]
    private GameObject NoRoleGameObject;
    #endregion

    #region Network Ready
    [SyncVar(hook = nameof(UpdatedReady))]
    [ReadOnly]
    public bool isReady;
    #endregion

    #region Background Sprite
    [Header("Background Sprites")]
    [SerializeField]
    private Sprite prosecutorBgSprite;
    [SerializeField]
    private Sprite defenseBgSprite;
    [SerializeField]
    private Sprite judgeBgSprite;
    [SerializeField]
    private Sprite secondaryBgSprite;
    #endregion
    #region Ready Sprite
    [Header("Ready Sprites")]
    [SerializeField]
    private Sprite prosecutorReadySprite;
    [SerializeField]
    private Sprite defenseReadySprite;
    [SerializeField]
    private Sprite judgeReadySprite;
    [SerializeField]
    private Sprite secondaryReadySprite;
    [SerializeField]
    private Sprite notReadySprite;
    #endregion
    private void Awake()
    {
        _layoutElement = GetComponent<LayoutElement>();
    }
    public override void OnStartClient()
    {
        // Only the owning client asks the server to set host status, so each row sends the request
        // once.
        if (!isOwned) return;

        if (NetworkServer.active)
            CmdSetHostStatus((int)Host.IsHost);
        else
            CmdSetHostStatus((int)Host.IsNotHost);
    }
    public override void OnStartAuthority()
    {
        base.OnStartAuthority();

        if (isOwned)
        {
            LobbyUI.instance.SetUpLobby();
        }
    }
    [Command]
    private void CmdSetHostStatus(int host)
    {
        // On a server the local connection is the host's own client, so only the host's row
        // receives IsHost.
        bool isHostConnection = connectionToClient != null && connectionToClient == NetworkServer.localConnection;
        _isHostInt = isHostConnection ? (int)Host.IsHost : (int)Host.IsNotHost;
    }
    /// <summary>
    /// An UNDEFINED role clears _isReadyToSelectRole, which shows NoRoleGameObject and hides
    /// roleGameObject in UpdatedRoleStatus.
    /// </summary>
    public void SelectRole(ERole role, int index)
    {
        _isReadyToSelectRole = role != ERole.UNDEFINED;
        _emplacement = new EmplacementStruct(role, index);
    }
    void UpdatedEmplacement(EmplacementStruct oldEmpl, EmplacementStruct newEmpl)
    {
        // The SyncVar holds a class, so the old value can be null; it is replaced by an UNDEFINED
        // slot at index -1 before being passed to LobbyUI.
        if (oldEmpl == null) oldEmpl = new EmplacementStruct(ERole.UNDEFINED, -1);
        LobbyUI.instance.RoleSelected(newEmpl._role, oldEmpl._role, gameObject, newEmpl._index, oldEmpl._index);

        switch (newEmpl._role)
        {
            case ERole.JUDGE:
                bgImage.sprite = judgeBgSprite;
                currentReadySprite = judgeReadySprite;
                break;
            case ERole.DEFENSE:
                bgImage.sprite = defenseBgSprite;
                currentReadySprite = defenseReadySprite;
                break;
            case ERole.PROSECUTOR:
                bgImage.sprite = prosecutorBgSprite;
                currentReadySprite = prosecutorReadySprite;
                break;
            case ERole.WITNESS:
            case ERole.JOURNALIST:
            case ERole.BAILIFF:
            case ERole.JURORS:
                bgImage.sprite = secondaryBgSprite;
                currentReadySprite = secondaryReadySprite;
                break;
            // For any other role, including UNDEFINED, the previous background and ready sprites
            // stay as they were.
            default:
                break;
        }
    }
    void UpdatedReady(bool old, bool newValue)
    {
        // The ready image uses the sprite chosen by the latest role; before any role is set,
        // currentReadySprite is still null.
        SetPlayerReady(newValue);
    }
    public void SetSteamId(ulong steamId)
    {
        _steamID = steamId;
    }
    void UpdatedSteamId(ulong oldSteamId, ulong newSteamId)
    {
        _csteamId = new CSteamID(newSteamId);
        string name = SteamFriends.GetFriendPersonaName(_csteamId);
        // This returns an image handle that GetSteamImageAsTexture decodes into a texture.
        int picture = SteamFriends.GetSmallFriendAvatar(_csteamId);
        Texture2D texture = GetSteamImageAsTexture(picture);
        profilImg.ForEach(x => x.texture = texture);
        nameTxt.text = name;
    }

    public void KickLobbyMember()
    {
        // Passes the owning connection of this row, which Mirror fills in on the server.
        LobbyManager.instance.SetPlayerToBeKicked(this.connectionToClient);
    }
    void UpdatedHostStatus(int old, int newValue)
    {
        bool isHost = newValue == (int)Host.IsHost;
        _isHost = isHost;
        // Host rows are laid out taller: 70 instead of 45.
        _layoutElement.minHeight = isHost ? 70 : 45;
        hostImgList.ForEach(x => x.gameObject.SetActive(isHost));
        // Kick controls are managed only on the server, and the host's own row never gets one.
        if (!NetworkServer.active) return;
        if (!isHost)
            kickButtonInRole.gameObject.SetActive(true);
    }
    public void ShowKickButton(bool show)
    {
        if (!NetworkServer.active) return;
        // _isHost is set by UpdatedHostStatus, so this call depends on that hook having run first.
        if (!_isHost)
            kickButtonNoRole.gameObject.SetActive(show);
    }
    void UpdatedRoleStatus(bool old, bool newValue)
    {
        roleGameObject.SetActive(newValue);
        NoRoleGameObject.SetActive(!newValue);
    }
    /// <summary>
    /// Returns null if either the size lookup or the pixel copy fails.
    /// </summary>
    private Texture2D GetSteamImageAsTexture(int iImage)
    {
        Texture2D texture = null;

        if (SteamUtils.GetImageSize(iImage, out uint width, out uint height))
        {
            // RGBA needs four bytes per pixel, so a 32×32 avatar needs 4096 bytes.
            byte[] image = new byte[(int)(width * height * 4)];

            if (SteamUtils.GetImageRGBA(iImage, image, (int)(width * height * 4)))
            {
                // The texture has no mipmaps and is marked linear, and the raw bytes are loaded in
                // the order Steam returns them.
                texture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
                texture.LoadRawTextureData(image);
                texture.Apply();
            }
        }
        return texture;
    }
    public void SetPlayerReady(bool newValue)
    {
        rdyImg.sprite = newValue ? currentReadySprite : notReadySprite;
    }
}
/// <summary>
/// Pairs a role with a slot index; the parameterless constructor yields UNDEFINED at index -1, the
/// same values used when the old value is null.
/// </summary>
[System.Serializable]
public class EmplacementStruct
{
    public ERole _role;
    public int _index = -1;

    public EmplacementStruct()
    {
        _index = -1;
        _role = ERole.UNDEFINED;
    }
    public EmplacementStruct(ERole role, int index)
    {
        _role = role;
        _index = index;
    }
}
