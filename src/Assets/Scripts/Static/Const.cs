/*
 * Central table of string constants that other code uses in place of literals. The groups are
 * object names ending in _TR, TIP_ identifiers, paired _TRIGGER and _BOOL names, lobby keys,
 * option and customisation keys, and achievement and stat IDs. Every member is a const string, so
 * its text is copied into calling code at compile time, and a change needs every dependent
 * assembly rebuilt. Editing a value changes the text every user receives, while renaming an
 * identifier changes no value.
 */
using UnityEngine;

public static class Const
{
    /// <summary>
    /// The two hammer names differ in casing (TR_ versus Tr_); exact casing is part of each value.
    /// </summary>
    public const string HAMMER_SPAWN_TR = "TR_Hammer";
    public const string HAMMER_DESK_TR = "Tr_Hammer_Desk_Hit";

    /// <summary>
    /// Prosecutor and Defense pairs for beacon, bell and file differ only in prefix; keep both
    /// sides in step when editing one.
    /// </summary>
    public const string PROSECUTOR_SIRENE = "Prosecutor_Beacon";
    public const string DEFENSE_SIRENE = "Defense_Beacon";

    public const string DEFENSE_BELL = "Defense_Bell";
    public const string PROSECUTOR_BELL = "Prosecutor_Bell";

    public const string PROSECUTOR_FILE = "Prosecutor_File";
    public const string DEFENSE_FILE = "Defense_File";

    public const string PLAYED_BALL_TR = "PaperBallBin";

    /// <summary>
    /// Rig names for judge, prosecutor, defense, bailiff, jurors, witness and journalist share the
    /// Puppet_Rig_ prefix; bird names share Bird_.
    /// </summary>
    public const string JUDGE_TR = "Puppet_Rig_Judge";
    public const string PROSECUTOR_TR = "Puppet_Rig_Prosecutor";
    public const string BIRD_PROC_TR = "Bird_Prosecutor";

    public const string BIRD_DEFENSE_TR = "Bird_Defense";
    public const string BIRD_WITNESS_CHAIR_TR = "Bird_Witness_Chair";
    public const string BIRD_JOURNALIST_TR = "Bird_Journalist";
    public const string BIRD_JURORS_LEFT_TR = "Bird_Juror_Left";
    public const string BIRD_JURORS_MIDDLE_TR = "Bird_Juror_Middle";
    public const string BIRD_JURORS_RIGHT_TR = "Bird_Juror_Right";

    public const string DEFENSE_TR = "Puppet_Rig_Defense";
    public const string BAILIFF_TR = "Puppet_Rig_Bailiff";

    /// <summary>
    /// Juror chairs and juror rigs are both numbered 1 to 3, with chair 1 Left, 2 Middle and 3
    /// Right, the same order as the three BIRD_JURORS names.
    /// </summary>
    public const string JUROR_1_CHAIR = "CR_02_JuryChair_Left";
    public const string JUROR_2_CHAIR = "CR_02_JuryChair_Middle";
    public const string JUROR_3_CHAIR = "CR_02_JuryChair_Right";

    public const string JUROR_TR_1 = "Puppet_Rig_Jury_1";
    public const string JUROR_TR_2 = "Puppet_Rig_Jury_2";
    public const string JUROR_TR_3 = "Puppet_Rig_Jury_3";

    /// <summary>
    /// The witness has two rig names, chair and stand; SMOKE_HIDE_TR sits beside them without the
    /// Puppet_Rig_ prefix.
    /// </summary>
    public const string WITNESS_CHAIR_TR = "Puppet_Rig_Witness_Chair";
    public const string WITNESS_STAND_TR = "Puppet_Rig_Witness_Stand";
    public const string SMOKE_HIDE_TR = "SmokeHide";
    public const string JOURNALIST_TR = "Puppet_Rig_Journalist";

    /// <summary>
    /// Short capitalised values, unlike the longer _TR names above.
    /// </summary>
    public const string WAITING_SCREEN_TRANSITION = "Transition";
    public const string WAITING_SCREEN_LOOP = "Loop";

    /// <summary>
    /// Tip identifiers are upper-case with underscores and all distinct; BOARD_CARD sits in this
    /// list without the TIP_ prefix, and TIP_CARD's value is EVIDENCES_FOLDER, not CARD.
    /// </summary>
    public const string TIP_SILENCE = "SILENCE";
    public const string TIP_BELL = "BELL";
    public const string TIP_NOTEPAD = "NOTEPAD";
    public const string TIP_CARD = "EVIDENCES_FOLDER";
    public const string TIP_HAMMER = "HAMMER";
    public const string TIP_BALLS = "BALLS";
    public const string TIP_HAMMER_SPEECH = "HAMMER_SPEECH";
    public const string TIP_HAMMER_DECIDE = "HAMMER_DECIDE";
    public const string TIP_STUN_PLAYERS = "STUN_PLAYERS";
    public const string TIP_HAMMER_WITNESS = "HAMMER_WITNESS";
    public const string TIP_SPEECH = "SPEECH";
    public const string BOARD_CARD = "BOARD_CARD";
    public const string TIP_WITNESS_PICTURE = "WITNESS_PICTURE";

    public const string TIP_TWITCH_BALANCE = "TWITCH_BALANCE";
    public const string TIP_WITNESS_CALLED = "WITNESS_CALLED";
    public const string TIP_WITNESS_REVOKED = "WITNESS_REVOKED";


    public const string TIP_BAILIFF_HANDCUFFS = "BAILIFF_HANDCUFFS";
    public const string TIP_BAILIFF_BATON = "BAILIFF_BATON";
    public const string TIP_BAILIFF_WAND = "BAILIFF_WAND";

    public const string TIP_JOURNALIST_TYPEWRITER = "JOURNALIST_TYPEWRITER";

    public const string TIP_JUROR_BOARD = "JUROR_BOARD";
    public const string TIP_JUROR_VOTE = "JUROR_VOTE";

    public const string PENCIL = "Props_Pencil";

    public const string BIRD_START_TRIGGER = "Bird_Start_Trigger";
    public const string BIRD_STOP_TRIGGER = "Bird_Stop_Trigger";

    public const string DOG_BARK_TIGGER = "Dog_Bark_Trigger";

    public const string PET_DOG_TRIGGER = "Pet_Dog_Trigger";

    /// <summary>
    /// From here most tool and pose names come as X_Trigger and X_Bool pairs; the two are different
    /// strings, so using one where the other is expected names something else.
    /// </summary>
    public const string WAND_INTERACTION_TRIGGER = "Wand_Interaction_Trigger";
    public const string WAND_PICKUP_TRIGGER = "Wand_PickUp_Trigger";
    public const string WAND_PICKUP_BOOL = "Wand_PickUp_Bool";

    public const string BAT_PICKUP_TRIGGER = "Bat_PickUp_Trigger";
    public const string BAT_INTERACTION_TRIGGER = "Bat_Interaction_Trigger";
    public const string BAT_PICKUP_BOOL = "Bat_PickUp_Bool";

    /// <summary>
    /// HANDCUFF_ names cover the tool itself; HANDCUFFED_ names below are a separate pair.
    /// </summary>
    public const string HANDCUFF_INTERACTION_TIGGER = "Handcuff_Interaction_Trigger";
    public const string HANDCUFF_PICKUP_TIGGER = "Handcuff_PickUp_Trigger";
    public const string HANDCUFF_PICKUP_BOOL = "Handcuff_PickUp_Bool";

    public const string HANDCUFFED_TRIGGER = "Handcuffed_Trigger";
    public const string HANDCUFFED_BOOL = "Handcuffed_Bool";

    public const string STUN_TIGGER = "Stun_Trigger";
    public const string STUN_BOOL = "Stun_Bool";

    public const string WRITTING_BOOL = "Writting_Bool";
    public const string WRITTING_TRIGGER = "Writting_Trigger";

    public const string DRAWING_BOOL = "Drawing_Bool";
    public const string DRAWING_TRIGGER = "Drawing_Trigger";

    public const string TYPING_TRIGGER = "Typing_Trigger";
    public const string TYPING_BOOL = "Typing_Bool";
    /// <summary>
    /// PUBLISH_TRIGGER has no Bool partner, as with the Guilty, Not_Guilty and Play_Evidence
    /// triggers.
    /// </summary>
    public const string PUBLISH_TRIGGER = "Publishing_Trigger";

    public const string SHOW_WHITEBOARD_TRIGGER = "Show_WhiteBoard_Trigger";
    public const string SHOW_WHITEBOARD_BOOL = "Show_WhiteBoard_Bool";

    public const string PLEADING_TRIGGER = "Pleading_Trigger";
    public const string PLEADING_BOOL = "Pleading_Bool";
    public const string ACCUSED_GUILTY_TRIGGER = "Guilty_Trigger";
    public const string ACCUSED_NOT_GUILTY_TRIGGER = "Not_Guilty_Trigger";

    /// <summary>
    /// Two desk states, Verdict and Base, as bare words.
    /// </summary>
    public const string DESK_TO_VERDICT = "Verdict";
    public const string DESK_TO_BASE = "Base";

    public const string DECK_TIGGER = "Deck_Trigger";
    public const string DECK_BOOL = "Deck_Bool";
    public const string PLAY_EVIDENCE_TRIGGER = "Play_Evidence_Trigger";

    /// <summary>
    /// Breaking news has only a start name; morphing evidence has both start and stop.
    /// </summary>
    public const string START_BREAKING_NEWS = "Start_Breaking_News";
    public const string START_MORPHING_EVIDENCE = "Start_Morphing_Evidence";
    public const string STOP_MORPHING_EVIDENCE = "Stop_Morphing_Evidence";

    public const string BUZZER_BLUE_START = "BlueOn";
    public const string BUZZER_RED_START = "RedOn";

    /// <summary>
    /// Lobby keys use short camelCase values; CUSTOM_ID is just ID and HOST_NAME is name.
    /// </summary>
    public const string CUSTOM_ID = "ID";
    public const string LOBBY_ID = "lobbyID";
    public const string SHOW_LOBBY = "showLobby";
    public const string ACCESS = "access";
    public const string IN_GAME = "inGame";
    public const string HOST_NAME = "name";
    public const string PLAYER_COUNT = "playerCount";

    //Options
    public const string MIC_VOLUME = "MIC_VOLUME";
    /// <summary>
    /// Option keys do not always match their identifiers: LOCALS holds LOCAL, SCREEN_TYPE holds
    /// SCREEN, TIPS_ON holds TIPS. Inside Const the simple name SCREEN_TYPE means this string, so
    /// the enum of that name needs global::SCREEN_TYPE here.
    /// </summary>
    public const string MIC = "MIC";
    public const string ACTIVATION_MODE = "ACTIVATION_MODE";
    public const string LOCALS = "LOCAL";
    public const string SCREEN_TYPE = "SCREEN";
    public const string GFX_QUALITY = "GFX_QUALITY";
    public const string SENSITIVITY = "SENSITIVITY";
    public const string TIPS_ON = "TIPS";
    public const string TWITCH_ON = "TWITCH_ON";

    //Character Customisation
    public const string SKIN_COLOR_INDEX = "SKIN_COLOR_INDEX";
    /// <summary>
    /// Customisation index keys echo ECATEGORIE members but are independent strings; adding a
    /// category does not add a key.
    /// </summary>
    public const string SUIT_INDEX = "SUIT_INDEX";
    public const string SUIT_COLOR_INDEX = "SUIT_COLOR_INDEX";
    public const string HAT_INDEX = "HAT_INDEX";
    public const string ACCESSORY_INDEX = "ACCESSORY_INDEX";
    public const string EYE_INDEX = "EYE_INDEX";

    public const string IS_BODY = "IS_BODY";

    public const string JUGES_CLOTH = "JUGES_CLOTH";
    public const string DEFENSE_WIN = "DEFENSE_WIN";
    public const string PROSECUTION_WIN = "PROSECUTION_WIN";

    public const string JUDGE_VERDICT = "JUDGE_VERDICT";
    public const string JOURNALIST_ARTICLE = "JOURNALIST_ARTICLE";
    public const string JOURNALIST_NO_ARTICLE = "JOURNALIST_NO_ARTICLE";

    #region achievements
    /// <summary>
    /// Achievement IDs have the form achievement_NN; numbering skips 02, 20, 22 and 32, so find an
    /// ID by value, not by assumed sequence.
    /// </summary>
    public const string ACHIEVEMENT_THROWN_PAPERBALLS = "achievement_01";
    public const string ACHIEVEMENT_NOTEPAD = "achievement_03";
    public const string ACHIEVEMENT_RULEBOOK = "achievement_04";
    public const string ACHIEVEMENT_EMOTE_MIDDLEFINGER = "achievement_05";
    public const string ACHIEVEMENT_EMOTE_FART = "achievement_06";
    public const string ACHIEVEMENT_EMOTE_HITDESK = "achievement_07";
    public const string ACHIEVEMENT_EMOTE_POINTING = "achievement_08";
    public const string ACHIEVEMENT_EMOTE_CHOCKBAR = "achievement_09";
    public const string ACHIEVEMENT_EMOTE_NOPE = "achievement_10";
    public const string ACHIEVEMENT_EMOTE_TAUNT = "achievement_11";
    public const string ACHIEVEMENT_EMOTE_RAISEHAND = "achievement_12";
    public const string ACHIEVEMENT_EMOTE_SLEEP = "achievement_13";

    public const string ACHIEVEMENT_DEFENSE = "achievement_14";
    public const string ACHIEVEMENT_PROSECUTOR = "achievement_15";
    public const string ACHIEVEMENT_JUDGE = "achievement_16";
    public const string ACHIEVEMENT_REJECTEDPROOF = "achievement_17";
    public const string ACHIEVEMENT_DEFENSE_PROOFCOUNT = "achievement_18";
    public const string ACHIEVEMENT_PROSECUTOR_PROOFCOUNT = "achievement_19";
    public const string ACHIEVEMENT_JUDGE_STUNNED = "achievement_21";

    /// <summary>
    /// JURORS_VOTE and JURORS_VOTE_2 are 23 and 27, and the journalist article pair is 25 and 29;
    /// related variants are not adjacent numbers.
    /// </summary>
    public const string ACHIEVEMENT_JURORS_VOTE = "achievement_23";
    public const string ACHIEVEMENT_ALL_BAILIFF_STUNNEDALL = "achievement_24";
    public const string ACHIEVEMENT_JOURNALIST_ARTICLE = "achievement_25";
    public const string ACHIEVEMENT_JUDGE_STUNNEDLOADED = "achievement_26";
    public const string ACHIEVEMENT_JURORS_VOTE_2 = "achievement_27";
    public const string ACHIEVEMENT_BAILIFF_JURORSTUNNED = "achievement_28";
    public const string ACHIEVEMENT_JOURNALIST_ARTICLE_2 = "achievement_29";
    public const string ACHIEVEMENT_JURORS_ONEVOTE = "achievement_30";
    public const string ACHIEVEMENT_BAILIFF_ATTONEYSTUNNED = "achievement_31";

    //Other achievements
    public const string ACHIEVEMENT_EMOTE_PANIC = "achievement_33";

    public const string ACHIEVEMENT_JOURNALIST_NO_ARTICLE = "achievement_34";

    /// <summary>
    /// The two petted-dog variants take consecutive IDs 35 and 36.
    /// </summary>
    public const string ACHIEVEMENT_BAILIFF_PETTEDDOG_1 = "achievement_35";
    public const string ACHIEVEMENT_BAILIFF_PETTEDDOG_2 = "achievement_36";

    #region stats
    /// <summary>
    /// The stats region is nested inside the achievements region, so the closing #endregion lines
    /// shut stats first, then achievements. Stat IDs are not in declaration order: EMOTECOUNT is
    /// stat_18, stat_03 is skipped, and STAT_PUBLISHED_TIME uses the sub-ID stat_07_01 under
    /// stat_07.
    /// </summary>
    public const string STAT_ATTORNEY_SPEAKINGTIME = "stat_00";
    public const string STAT_STUNNEDCOUNT = "stat_01";
    public const string STAT_STUNCOUNT = "stat_02";
    public const string STAT_EMOTECOUNT = "stat_18";

    public const string STAT_PROJECTILCOUNT = "stat_04";
    public const string STAT_WITNESSASKED = "stat_05";
    public const string STAT_WITNESS_TO_STAND = "stat_06";
    public const string STAT_PUBLISHED_ARTICLE = "stat_07";
    public const string STAT_PUBLISHED_TIME = "stat_07_01";
    /// <summary>
    /// stat_09 is declared before stat_08, and stat_13 before stat_10, so declaration order does
    /// not follow the numbers.
    /// </summary>
    public const string STAT_STUNCOUNT_JOURNALIST = "stat_09";
    public const string STAT_VOTECOUNT = "stat_08";
    public const string STAT_STUNCOUNT_BAILIFF = "stat_13";

    public const string STAT_STUNNEDCOUNT_BAILIFF = "stat_10";
    public const string STAT_WANDSTUNCOUNT_BAILIFF = "stat_11";
    public const string STAT_MATTRAQUESTUN_BAILIFF = "stat_12";
    public const string STAT_MENOTTESTUN_BAILIFF = "stat_14";
    public const string STAT_EVIDENCEPLAYED = "stat_15";
    public const string STAT_NOTELENGHT = "stat_16";
    public const string STAT_BOARDOPENCOUNT = "stat_17";

    #endregion
    #endregion
}
