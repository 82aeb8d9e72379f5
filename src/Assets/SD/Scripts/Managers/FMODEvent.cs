using FMODUnity;
using UnityEngine;

public class FMODEvent : MonoBehaviour
{
    public static FMODEvent instance;

    [Header("Music")]
    public EventReference main_Menu_Music = E("event:/Music/Main_Menu");
    public EventReference lobby_Music = E("event:/Music/Lobby");
    public EventReference accusationTheme = E("event:/Music/Accusation_Theme");
    public EventReference baseStartTrialMusic = E("event:/Music/Trial/Base_Start");
    public EventReference baseMiddleTrialMusic = E("event:/Music/Trial/Base_Middle");
    public EventReference medievalStartTrialMusic = E("event:/Music/Trial/Medieval_Start");
    public EventReference medievalMiddleTrialMusic = E("event:/Music/Trial/Medieval_Middle");
    public EventReference spaceStartTrialMusic = E("event:/Music/Trial/Space_Start");
    public EventReference spaceMiddleTrialMusic = E("event:/Music/Trial/Space_Middle");
    public EventReference guiltyJingle = E("event:/Music/Jingles/Guilty");
    public EventReference notGuiltyJingle = E("event:/Music/Jingles/Not_Guilty");

    [Header("UI")]
    public EventReference buttonConfirm = E("event:/UI/Button_Confirm");
    public EventReference buttonCancel = E("event:/UI/Button_Cancel");
    public EventReference tamponHover = E("event:/UI/Tampon_Hover");
    public EventReference tamponActivation = E("event:/UI/Tampon_Activation");
    public EventReference typing = E("event:/UI/Typing");
    public EventReference breakingNews = E("event:/UI/Breaking_News");
    public EventReference displayNews = E("event:/UI/Display_News");
    public EventReference twitchStartPoll = E("event:/UI/Twitch_Start_Poll");
    public EventReference verdict = E("event:/UI/Verdict");

    [Header("Judge")]
    public EventReference giveSpeech = E("event:/SFX/Judge/Give_Speech");
    public EventReference toggleProof = E("event:/SFX/Judge/Toggle_Proof");
    public EventReference hammerHitDesk = E("event:/SFX/Judge/Hammer_Hit_Desk");
    public EventReference hammerToggle = E("event:/SFX/Judge/Hammer_Toggle");
    public EventReference loadHammer = E("event:/SFX/Judge/Load_Hammer");
    public EventReference loadFinishHammer = E("event:/SFX/Judge/Load_Finish_Hammer");
    public EventReference putDownHammer = E("event:/SFX/Judge/Put_Down_Hammer");
    public EventReference transformDesk = E("event:/SFX/Judge/Transform_Desk");
    public EventReference stun = E("event:/SFX/Judge/Stun");

    [Header("Attorneys")]
    public EventReference giveBackSpeech = E("event:/SFX/Attorney/Give_Back_Speech");
    public EventReference gyroMute = E("event:/SFX/Attorney/Gyro_Mute");
    public EventReference gyroSpeech = E("event:/SFX/Attorney/Gyro_Speech");
    public EventReference gyroRemoveSpeech = E("event:/SFX/Attorney/Gyro_Remove_Speech");

    [Header("Bailiff")]
    public EventReference matraqueDrop = E("event:/SFX/Bailiff/Matraque_Drop");
    public EventReference menotteDrop = E("event:/SFX/Bailiff/Menotte_Drop");
    public EventReference menottePickUp = E("event:/SFX/Bailiff/Menotte_Pick_Up");
    public EventReference menotteStun = E("event:/SFX/Bailiff/Menotte_Stun");
    public EventReference menotteStunCanceled = E("event:/SFX/Bailiff/Menotte_Stun_Canceled");
    public EventReference wandDrop = E("event:/SFX/Bailiff/Wand_Drop");
    public EventReference wandStun = E("event:/SFX/Bailiff/Wand_Stun");
    public EventReference wandStunCanceled = E("event:/SFX/Bailiff/Wand_Stun_Canceled");
    public EventReference dogPetted = E("event:/SFX/Bailiff/Dog_Petted");

    [Header("Jurors")]
    public EventReference jurorVote = E("event:/SFX/Juror/Vote");
    public EventReference jurorDropWhiteBoard = E("event:/SFX/Juror/Drop_White_Board");

    [Header("Witness")]
    public EventReference witnessDrawPanneau = E("event:/SFX/Witness/Draw_Panneau");
    public EventReference witnessDropPanneau = E("event:/SFX/Witness/Drop_Panneau");
    public EventReference witnessToChair = E("event:/SFX/Witness/To_Chair");
    public EventReference witnessToStand = E("event:/SFX/Witness/To_Stand");

    [Header("Paper Ball")]
    public EventReference takePaperBall = E("event:/SFX/Paper_Ball/Take");
    public EventReference throwPaperBall = E("event:/SFX/Paper_Ball/Throw");
    public EventReference paperBallHit = E("event:/SFX/Paper_Ball/Hit");

    private void Awake()
    {
        instance = this;
    }

    private static EventReference E(string path)
    {
        return new EventReference { Path = path };
    }
}
