/*
 * Tracks one juror's vote over the network. A local click calls Vote, which sends CmdVote to the
 * server; the server records a stat, increments the change counter, sets the synced vote, then
 * answers the owning client with TargetVoted. On every client the vote hook repaints both buzzers
 * of the juror's seat, while the counter hook unlocks achievements only on the owning client.
 * InitPlayerJuror must run before votes arrive so the buzzers and slate are bound to the seat.
 */
using UnityEngine;
using Mirror;
using System.Linq;
using FMODUnity;

public class PlayerJuror : NetworkBehaviour
{
    /// <summary>
    /// Synced from server to clients; UNDEFINED means no vote is cast, and each change runs
    /// UpdatedVote.
    /// </summary>
    [SerializeField, ReadOnly, SyncVar(hook = nameof(UpdatedVote))] private ERole currentVote = ERole.UNDEFINED;

    private Buzzer guiltyBuzzer;
    private Buzzer notGuiltyBuzzer;
    private Slate slate;

    [SerializeField] private Transform showTr;

    /// <summary>
    /// Counts every vote command the server handled, withdrawals included, not the number of
    /// distinct votes.
    /// </summary>
    [SerializeField, ReadOnly, SyncVar(hook = nameof(UpdatedChangeVoteCount))] private int changeVoteCount;

    private bool isShowing;

    #region Getter

    public ERole CurrentVote => currentVote;
    public Transform ShowTr => showTr;
    public int ChangeVoteCount => changeVoteCount;
    public bool IsShowing => isShowing;

    #endregion Getter

    public void Vote(ERole role)
    {
        // Pressing the buzzer that matches the current vote withdraws it: PROSECUTOR pressed twice
        // sends UNDEFINED.
        if (currentVote == role)
            role = ERole.UNDEFINED;

        CmdVote(role, Player.LocalPlayer.emplacementIndex);
    }

    public void InitPlayerJuror(int emplacementIndex)
    {
        // FirstOrDefault leaves a buzzer null when the seat has no match, which UpdatedVote
        // tolerates.
        guiltyBuzzer = FindObjectsByType<Buzzer>(FindObjectsSortMode.None).FirstOrDefault(x => x.EmplacementIndex == emplacementIndex && x.vote == ERole.PROSECUTOR);
        notGuiltyBuzzer = FindObjectsByType<Buzzer>(FindObjectsSortMode.None).FirstOrDefault(x => x.EmplacementIndex == emplacementIndex && x.vote == ERole.DEFENSE);

        slate = FindObjectsByType<Slate>(FindObjectsSortMode.None).FirstOrDefault(x => x.EmplacementIndex == emplacementIndex);
        slate.InitSlate(showTr);

        if (isLocalPlayer)
        {
            string chairName = string.Empty;

            // Only seats 7, 8 and 9 map to a chair name; any other index leaves chairName empty.
            switch (emplacementIndex)
            {
                case 7:
                    chairName = "CR_02_JuryChair_Left";
                    break;
                case 8:
                    chairName = "CR_02_JuryChair_Middle";
                    break;
                case 9:
                    chairName = "CR_02_JuryChair_Right";
                    break;
                default:
                    break;
            }

            Player.LocalPlayer.JurorChair = GameObject.Find(chairName);
        }
    }

    #region Command & ClientRpc

    [Command]
    void CmdVote(ERole role, int emplacementIndex)
    {
        // Runs on the server, so the stat, the counter and the synced vote are all updated in one
        // command.
        GameManager.instance.Stat_JurorVoteCount(emplacementIndex);
        UpdateChangeVoteCount();
        currentVote = role;

        // Reaches only the connection owning this object, returning the voter's arm IK over 0.2
        // seconds.
        TargetVoted();
    }
    
    [TargetRpc]
    void TargetVoted()
    {
        Player.LocalPlayer.PlayerArmIK.ResetArmTarget(0.2f);
    }

    #endregion Command & ClientRpc

    #region SyncVar

    void UpdateChangeVoteCount()
    {
        changeVoteCount++;
    }

    #endregion SyncVar

    #region Hook
    void UpdatedVote(ERole oldVote, ERole newVote)
    {
        // Added to avoid setting Vote color for a disconnected juror
        if (guiltyBuzzer != null)
            guiltyBuzzer.SetVote(newVote);
        if (notGuiltyBuzzer != null)
            notGuiltyBuzzer.SetVote(newVote);
    }
    
    void UpdatedChangeVoteCount(int oldVoteCount, int newVoteCount)
    {
        // Both thresholds are checked on each change, so from 100 upward both unlocks are
        // requested every time.
        if (!isLocalPlayer) return;

        if (newVoteCount >= 50)
        {
            SteamAchievement.instance.FindAndUnlockAchievement("achievement_23");
        }

        if (newVoteCount >= 100)
        {
            SteamAchievement.instance.FindAndUnlockAchievement("achievement_27");
        }
    }
    #endregion Hook

    /// <summary>
    /// isShowing stays local; the trigger fires only when showing, while the bool follows both
    /// directions.
    /// </summary>
    public void ShowWhiteBoard(bool show)
    {
        isShowing = show;

        if (show)
        {
            Player.LocalPlayer.NetworkAnimator.SetTrigger("Show_WhiteBoard_Trigger");
        }

        Player.LocalPlayer.NetworkAnimator.animator.SetBool("Show_WhiteBoard_Bool", show);
    }

    /// <summary>
    /// Unlike ShowWhiteBoard(false), this also hides the slate at once.
    /// </summary>
    internal void ForceCancelShowing()
    {
        isShowing = false;
        slate.ForceHideSlate();
        Player.LocalPlayer.NetworkAnimator.animator.SetBool("Show_WhiteBoard_Bool", false);
    }
}
