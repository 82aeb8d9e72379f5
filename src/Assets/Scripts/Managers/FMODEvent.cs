using FMODUnity;
using UnityEngine;

/// <summary>
/// Holds the FMOD event references used across the game, grouped by header.
/// </summary>
public class FMODEvent : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check. It is null until an Awake has run, and if two exist,
    /// the later Awake wins.
    /// </summary>
    public static FMODEvent instance;

    /// <summary>
    /// These are field initializers, so values serialized on instances already saved in scenes or
    /// prefabs take precedence over them. Each string must match an event path in the FMOD project
    /// for the lookup to resolve.
    /// </summary>
    [Header("Music")]
    public EventReference main_Menu_Music = EventReference.Find("event:/Music/Main_Menu");
    public EventReference lobby_Music = EventReference.Find("event:/Music/Lobby");
    public EventReference accusationTheme = EventReference.Find("event:/Music/Accusation_Theme");
    public EventReference baseStartTrialMusic = EventReference.Find("event:/Music/Trial/Base_Start");
    public EventReference baseMiddleTrialMusic = EventReference.Find("event:/Music/Trial/Base_Middle");
    public EventReference medievalStartTrialMusic = EventReference.Find("event:/Music/Trial/Medieval_Start");
    public EventReference medievalMiddleTrialMusic = EventReference.Find("event:/Music/Trial/Medieval_Middle");
    public EventReference spaceStartTrialMusic = EventReference.Find("event:/Music/Trial/Space_Start");
    public EventReference spaceMiddleTrialMusic = EventReference.Find("event:/Music/Trial/Space_Middle");
    public EventReference guiltyJingle = EventReference.Find("event:/Music/Jingles/Guilty");
    public EventReference notGuiltyJingle = EventReference.Find("event:/Music/Jingles/Not_Guilty");

    [Header("UI")]
    public EventReference buttonConfirm = EventReference.Find("event:/UI/Button_Confirm");
    public EventReference buttonCancel = EventReference.Find("event:/UI/Button_Cancel");
    public EventReference tamponHover = EventReference.Find("event:/UI/Tampon_Hover");
    public EventReference tamponActivation = EventReference.Find("event:/UI/Tampon_Activation");
    public EventReference typing = EventReference.Find("event:/UI/Typing");
    public EventReference breakingNews = EventReference.Find("event:/UI/Breaking_News");
    public EventReference displayNews = EventReference.Find("event:/UI/Display_News");
    public EventReference twitchStartPoll = EventReference.Find("event:/UI/Twitch_Start_Poll");
    public EventReference verdict = EventReference.Find("event:/UI/Verdict");

    [Header("Judge")]
    public EventReference giveSpeech = EventReference.Find("event:/SFX/Judge/Give_Speech");
    public EventReference toggleProof = EventReference.Find("event:/SFX/Judge/Toggle_Proof");
    public EventReference hammerHitDesk = EventReference.Find("event:/SFX/Judge/Hammer_Hit_Desk");
    public EventReference hammerToggle = EventReference.Find("event:/SFX/Judge/Hammer_Toggle");
    public EventReference loadHammer = EventReference.Find("event:/SFX/Judge/Load_Hammer");
    public EventReference loadFinishHammer = EventReference.Find("event:/SFX/Judge/Load_Finish_Hammer");
    public EventReference putDownHammer = EventReference.Find("event:/SFX/Judge/Put_Down_Hammer");
    public EventReference transformDesk = EventReference.Find("event:/SFX/Judge/Transform_Desk");
    public EventReference stun = EventReference.Find("event:/SFX/Judge/Stun");

    [Header("Attorneys")]
    public EventReference giveBackSpeech = EventReference.Find("event:/SFX/Attorney/Give_Back_Speech");
    public EventReference gyroMute = EventReference.Find("event:/SFX/Attorney/Gyro_Mute");
    public EventReference gyroSpeech = EventReference.Find("event:/SFX/Attorney/Gyro_Speech");
    public EventReference gyroRemoveSpeech = EventReference.Find("event:/SFX/Attorney/Gyro_Remove_Speech");

    [Header("Bailiff")]
    public EventReference matraqueDrop = EventReference.Find("event:/SFX/Bailiff/Matraque_Drop");
    public EventReference menotteDrop = EventReference.Find("event:/SFX/Bailiff/Menotte_Drop");
    public EventReference menottePickUp = EventReference.Find("event:/SFX/Bailiff/Menotte_Pick_Up");
    public EventReference menotteStun = EventReference.Find("event:/SFX/Bailiff/Menotte_Stun");
    public EventReference menotteStunCanceled = EventReference.Find("event:/SFX/Bailiff/Menotte_Stun_Canceled");
    public EventReference wandDrop = EventReference.Find("event:/SFX/Bailiff/Wand_Drop");
    public EventReference wandStun = EventReference.Find("event:/SFX/Bailiff/Wand_Stun");
    public EventReference wandStunCanceled = EventReference.Find("event:/SFX/Bailiff/Wand_Stun_Canceled");
    public EventReference dogPetted = EventReference.Find("event:/SFX/Bailiff/Dog_Petted");

    [Header("Jurors")]
    public EventReference jurorVote = EventReference.Find("event:/SFX/Juror/Vote");
    public EventReference jurorDropWhiteBoard = EventReference.Find("event:/SFX/Juror/Drop_White_Board");

    [Header("Witness")]
    public EventReference witnessDrawPanneau = EventReference.Find("event:/SFX/Witness/Draw_Panneau");
    public EventReference witnessDropPanneau = EventReference.Find("event:/SFX/Witness/Drop_Panneau");
    public EventReference witnessToChair = EventReference.Find("event:/SFX/Witness/To_Chair");
    public EventReference witnessToStand = EventReference.Find("event:/SFX/Witness/To_Stand");

    [Header("Paper Ball")]
    public EventReference takePaperBall = EventReference.Find("event:/SFX/Paper_Ball/Take");
    public EventReference throwPaperBall = EventReference.Find("event:/SFX/Paper_Ball/Throw");
    public EventReference paperBallHit = EventReference.Find("event:/SFX/Paper_Ball/Hit");

    /// <summary>
    /// Assigned in Awake so other scripts can use instance from their Start onward.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }
}
