// The start: builds the lobby scene (seats, map, deck, pause, voice) and the networked prefabs that the network manager spawns.
using System;
using System.Collections.Generic;
using System.Linq;
using Dissonance;
using Dissonance.Integrations.MirrorIgnorance;
using FMODUnity;
using Mirror;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the lobby scene from code. It makes the lobby manager, the role and seat canvas with its
/// buttons and deck menu, and one selector per map. It also adds the pause and customisation
/// screens, then audio, voice, cameras and the event system. Prefabs supplies the player object and
/// its lobby UI that the lobby uses.
/// </summary>
public static class LobbyScene
{
    public static void Build(Scene scene)
    {
        // The lobby manager has its own identity and is given the GameManager prefab.
        Obj("LobbyManager", null, typeof(NetworkIdentity), typeof(LobbyManager)).GetComponent<LobbyManager>().Set("gameManagerPrefab", Prefabs.GameManager);
        var ui = Add<LobbyUI>("LobbyUI");
        ui.Set("directionalLight", Add<Light>("Directional Light"));
        ui.Set("voicePlayerUiHolder", Obj("VoicePlayers", ui).transform);

        // The role canvas gets a NetworkIdentity as an extra component.
        var roles = Canvas<SelectRoleUI>("SelectRoleUI", ui, typeof(NetworkIdentity));
        ui.Set("roleCanvas", roles);
        // Ten seat buttons, "Seat 0" to "Seat 9", whose transforms become the player emplacements.
        var seats = Enumerable.Range(0, 10).Select(i => Add<CustomButton>("Seat " + i, roles)).ToList();
        roles.Set("playerEmplacements", seats.Select(s => s.transform).ToList());
        foreach (var name in new[] { "readyButton", "startButton", "cancelButton", "jurorsCustom" }) roles.Set(name, Add<CustomButton>(name, roles));
        // This runs after the seats and the four named buttons exist, so all of them get the
        // half-grey disabled colour; Lock is a plain Button and is added later.
        foreach (var button in roles.GetComponentsInChildren<CustomButton>(true)) button.Set("disabledColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
        // The start button is read back by field name, since the loop above set it only by name.
        var start = (CustomButton)Get(roles, "startButton");
        (start.OnClick = new CustomButton.CustomUIEvent()).AddListener(roles.StartGame);
        // Start is hidden when the lobby opens.
        start.gameObject.SetActive(false);
        var lockButton = Add<Button>("Lock", roles);
        // LockLobby sits on the lock button's own object.
        lockButton.onClick.AddListener(lockButton.gameObject.Add<LockLobby>().ChangeLockStatus);
        roles.Set("lockButton", lockButton);
        var deck = Add<TMP_Dropdown>("Deck", roles);
        // The deck menu offers one option, "Base deck".
        deck.options.Add(new TMP_Dropdown.OptionData("Base deck"));
        deck.gameObject.Add<RoundedDropdown>();
        roles.Set("customCardDropdown", deck);

        var maps = Canvas<MapSelectionUI>("MapSelectionUI", ui);
        // One selector per EMAP_TYPE value, named after the value.
        maps.Set("mapSelectors", Enum.GetValues<EMAP_TYPE>().Select(m => Obj(m.ToString(), maps, typeof(Button), typeof(MapSelector)).GetComponent<MapSelector>().Set("mapType", m)).ToList());
        ui.Set("mapSelectionUI", maps);

        var pause = Canvas<PauseUI>("PauseUI", ui);
        pause.Set("settingsCanvas", MenuScene.SettingsScreen(MenuScene.Screen("Settings", pause), true));
        ui.Set("pauseUi", pause);
        ui.Set("customisation", MenuScene.CustomisationScreen(MenuScene.Screen("CustomisationMenu", ui), true).GetComponent<CustomisationMenu>());

        Obj("AudioManager", null, typeof(AudioManager), typeof(FMODEvent));
        // Commands and RemoteGame look up this DissonanceComms by type.
        Obj("Voice", null, typeof(DissonanceComms), typeof(VoiceBroadcastTrigger), typeof(VoiceManager));
        Add<CameraManager>("CameraManager");
        Obj("Main Camera", null, typeof(Camera), typeof(CinemachineBrain)).tag = "MainCamera";
        // The event system Call's pointer events are built from.
        Obj("EventSystem", null, typeof(EventSystem), typeof(InputSystemUIInputModule));
        Complete(scene);
    }
}

public static partial class Prefabs
{
    /// <summary>
    /// These eight names feed the GameManager's witness references, the sign's witness names and
    /// the witness picture sprites.
    /// </summary>
    public static readonly string[] WitnessRefs = { "Bertha", "Janitor", "Clown", "Pigeon", "Mime", "Lifeguard", "Astronaut", "Ghost" };

    public static GameObject Player => Get("Player", go =>
    {
        go.tag = "Player";
        // Every component type is added to the root in one pass.
        foreach (var t in new[] { typeof(NetworkIdentity), typeof(Player), typeof(PlayerControls), typeof(PlayerInteraction), typeof(PlayerAttorney), typeof(PlayerJudge), typeof(PlayerJuror), typeof(PlayerJournalist), typeof(PlayerWitness), typeof(PlayerBailiff), typeof(Stunner), typeof(StunHandler), typeof(PlayerStunInteractable), typeof(PlayerCollision), typeof(PlayerLookIk), typeof(PlayerArmIK), typeof(PlayerCustomisation), typeof(PlayerLipsync), typeof(PlayerEmote), typeof(SpecEmote), typeof(MirrorIgnorancePlayer), typeof(StudioListener), typeof(CapsuleCollider) })
            go.AddComponent(t);
        // Role components, Stunner and StudioListener start disabled.
        foreach (var b in go.GetComponents<MonoBehaviour>().Where(b => b is PlayerAttorney or PlayerJudge or PlayerJuror or PlayerJournalist or PlayerWitness or PlayerBailiff or Stunner or StudioListener)) b.enabled = false;
        var player = go.GetComponent<Player>();
        var networkAnimator = Animated(Obj("Puppet", go));
        var puppet = networkAnimator.gameObject;
        puppet.Add<PlayerAnimationEvent>().Set("fileNetworkAnimator", Animated(Obj("File", puppet))).Set("witnessPancarteNetworkAnimator", Animated(Obj("Pancarte", puppet)));
        player.Set("_networkAnimator", networkAnimator);
        // Both events fire on Pet_Dog_Trigger: PlayDogPetted at 0.5 and DogPettedInteractionDone
        // at 1.5.
        networkAnimator.animator.runtimeAnimatorController = new RuntimeAnimatorController { events = { ("Pet_Dog_Trigger", 0.5f, "PlayDogPetted"), ("Pet_Dog_Trigger", 1.5f, "DogPettedInteractionDone") } };
        go.GetComponent<PlayerEmote>().Set("_animator", networkAnimator.animator).Set("_networkAnimator", networkAnimator)
            .Set("emoteNameList", new (string name, string achievement)[] { ("RaiseHand", Const.ACHIEVEMENT_EMOTE_RAISEHAND), ("Pointing", Const.ACHIEVEMENT_EMOTE_POINTING), ("Nope", Const.ACHIEVEMENT_EMOTE_NOPE), ("Taunt", Const.ACHIEVEMENT_EMOTE_TAUNT), ("HitDesk", Const.ACHIEVEMENT_EMOTE_HITDESK), ("Sleep", Const.ACHIEVEMENT_EMOTE_SLEEP), ("Panic", Const.ACHIEVEMENT_EMOTE_PANIC), ("Chockbar", Const.ACHIEVEMENT_EMOTE_CHOCKBAR), ("Fart", Const.ACHIEVEMENT_EMOTE_FART), ("MiddleFinger", Const.ACHIEVEMENT_EMOTE_MIDDLEFINGER) }
                .Select(e => new EmoteStruct { name = e.name, holdTime = 2, fx = Add<ParticleSystem>(e.name + " FX", puppet), fxDelay = 0.2f, sfx = EventReference.Find("event:/SFX/Emotes/" + e.name), achievementID = e.achievement }).ToList());
        // The FPS camera carries the pan and tilt rig that Look turns.
        player.Set("customPlayerCameraFPS", Cam("FPS Camera", go, typeof(CinemachinePanTilt)).Set("isFPS", true).Set("zoomSpeed", 4f).Set("zoomedFov", 30f));
        player.Set("customPlayerCameraTPS", Cam("TPS Camera", go, typeof(CinemachineOrbitalFollow)));
        player.Set("playerUiPrefab", PlayerLobbyUI).Set("voicePlayerUiPrefab", VoicePlayerUI);
        var spine = Obj("Spine", puppet);
        player.Set("spineTr", spine.transform);
        player.headObjects.Add(Obj("Head", spine));
        go.GetComponent<PlayerLookIk>().Set("bodyTr", spine.transform);
        Obj("Body", puppet, typeof(MeshRenderer), typeof(Outline));
        MenuScene.Puppet(puppet, go.GetComponent<PlayerCustomisation>());
        var lips = go.GetComponent<PlayerLipsync>();
        foreach (var side in new[] { "rLipTarget", "lLipTarget" })
        {
            var lip = Add<LipTarget>(side, spine);
            lip.start = Obj(side + " Start", spine).transform;
            lip.end = Obj(side + " End", spine).transform;
            // Each lip end sits 0.05 below in spine space.
            lip.end.localPosition = Vector3.down * 0.05f;
            lips.Set(side, lip);
        }
        go.GetComponent<StunHandler>().Set("bird", Obj("Bird", go, typeof(BoxCollider), typeof(Animator))).Set("sock", Obj("Sock", go, typeof(BoxCollider)));
        var tools = new[] { Animated(Obj("Cuffs", puppet)).gameObject, Obj("Baton", puppet), Obj("Wand", puppet) };
        // Scale zero keeps the bailiff's tools invisible on the puppet.
        foreach (var tool in tools) tool.transform.localScale = Vector3.zero;
        go.GetComponent<PlayerBailiff>().Set("cuffs", tools[0]).Set("baton", tools[1]).Set("wand", tools[2]);
        go.GetComponent<PlayerJudge>().Set("hammerPrefab", JudgeHammer);
        go.GetComponent<PlayerWitness>().Set("witnessSign", Sign(puppet));
        Obj("PlayerCanvas", go, typeof(Canvas), typeof(PlayerCanvas));
        Complete(go);
    });

    public static GameObject PlayerLobbyUI => Get("PlayerLobbyUI", go =>
    {
        var ui = go.Add<NetworkIdentity>().gameObject.Add<LayoutElement>().gameObject.Add<PlayerLobbyUI>();
        foreach (var name in new[] { "kickButtonInRole", "kickButtonNoRole" })
        {
            var kick = Add<Button>(name, go);
            // Both kick buttons call KickLobbyMember and start hidden.
            kick.onClick.AddListener(ui.KickLobbyMember);
            kick.gameObject.SetActive(false);
            ui.Set(name, kick);
        }
    });

    public static GameObject VoicePlayerUI => Get("VoicePlayerUI", go => Networked<VoicePlayerUI>(go));

    public static GameObject GameManager => Get("GameManager", go => Networked<GameManager>(go).Set("witnessReferences", WitnessRefs.ToList()));

    private static CustomPlayerCamera Cam(string name, GameObject parent, Type rig) =>
        Obj(name, parent, typeof(CinemachineCamera), rig, typeof(CinemachineInputAxisController), typeof(CinemachineBasicMultiChannelPerlin), typeof(CustomPlayerCamera)).GetComponent<CustomPlayerCamera>();
}
