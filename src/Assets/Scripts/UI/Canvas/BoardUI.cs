/*
 * Runs the networked board panel, which shows revealed proofs for the prosecution and the defense,
 * the running game time and a fixed number of news slots, split across two tabs. Proof slot
 * children call StartNotification when their status changes, which resumes a looping pulse on a
 * notification icon. Opening or closing the board, or calling StopNotification, pauses the pulse
 * again. Rejections from the judge arrive through ToggleRejectProof, which updates the slot and
 * then checks whether every slot is rejected. The pulse tween is built once and only played or
 * paused after that; ResetBoard kills it.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoardUI : NetworkBehaviour
{
    /// <summary>
    /// Index of the next empty news slot. It only increases, so articles beyond news.Length are
    /// dropped.
    /// </summary>
    private int nextNewsIndex;
    public event System.Action<bool> onActivationStatusChanged;

    [SerializeField] Canvas boardCanvas;
    [SerializeField] GameObject boardIndication;

    [SerializeField] Image notifImage;

    [SerializeField, ReadOnly] bool notifStarted;

    Tween notifTween;

    [Header("Proofs")]
    [SerializeField] List<ProofBoardUI> prosecutorProofs;
    [SerializeField] List<ProofBoardUI> defenseProofs;
    [SerializeField] TMP_Text gameDurationTxt;

    [Header("Breaking News")]
    [SerializeField] BoardNewsUI[] news;

    [Header("Tabs")]
    [SerializeField] Transform evidenceTab;
    [SerializeField] Transform newsTab;
    [SerializeField] Button toEvidenceButton;
    [SerializeField] Button toNewsButton;

    private void Awake()
    {
        // Scales the icon from 1 to 1.5 over 0.25 s and back, with infinite Yoyo loops. It is
        // paused at once so that StartNotification only has to resume it.
        notifTween = notifImage.transform.DOScale(1.5f, 0.25f).SetLoops(-1, LoopType.Yoyo);
        notifTween.Pause();
        transform.localScale = Vector3.one;
        notifImage.enabled = false;
        toEvidenceButton.onClick.AddListener(ToEvidenceTab);
        toNewsButton.onClick.AddListener(ToNewsTab);
    }

    public void EnableBoard(bool enable)
    {
        // Players without a role get no board.
        if (Player.LocalPlayer.playerRole == ERole.NONE)
            return;

        if (Player.LocalPlayer.playerRole == ERole.JUDGE) // Call the event only for Judge
            onActivationStatusChanged?.Invoke(enable);

        notifImage.enabled = false;
        boardCanvas.enabled = enable;
        notifStarted = false;
        notifTween.Pause();
        transform.localScale = Vector3.one;
        if (enable)
        {
            Player.LocalPlayer.OpenBoard();
        }
    }

    public void Update()
    {
        // We verif de null de game manager au où on utilise chaque update pour éviter un erreur. 
        if (GameManager.instance)
        {
            gameDurationTxt.text = Extentions.GetTimeWithFormat(GameManager.instance.GameDuration);
        }
    }

    public void RevealProof(string title, string tagline, ECardType cardType, ERole playerRole)
    {
        // The proof goes into the first unrevealed slot of the matching list. For example, with
        // prosecutor slots [revealed, revealed, empty] the index is 2, and that index is stored on
        // the slot so later rejection toggles can find it. If no slot is free, FirstOrDefault
        // gives null, IndexOf gives -1 and nothing is revealed. Roles other than the two listed
        // are ignored.
        int boardIndex = -1;
        switch (playerRole)
        {
            case ERole.PROSECUTOR:
                ProofBoardUI prosecutorSlot = prosecutorProofs.Where(x => x.Revealed == false).FirstOrDefault();
                boardIndex = prosecutorProofs.IndexOf(prosecutorSlot);
                if (prosecutorSlot != null)
                    prosecutorSlot.RevealBoardProof(title, tagline, cardType, boardIndex, ERole.PROSECUTOR);
                break;
            case ERole.DEFENSE:
                ProofBoardUI defenseSlot = defenseProofs.Where(x => x.Revealed == false).FirstOrDefault();
                boardIndex = defenseProofs.IndexOf(defenseSlot);
                if (defenseSlot != null)
                    defenseSlot.RevealBoardProof(title, tagline, cardType, boardIndex, ERole.DEFENSE);
                break;
        }
    }

    public void InitBoardClient()
    {
        boardIndication.SetActive(true);
    }

    public void StartNotification()
    {
        // Repeated status changes while the pulse is already running do nothing.
        if (notifStarted)
            return;

        notifTween.Play();
        notifImage.enabled = true;
        notifStarted = true;
    }

    public void StopNotification()
    {
        notifImage.enabled = false;
        notifStarted = false;
        notifTween.Pause();
        transform.localScale = Vector3.one;
    }

    public void ToggleRejectProof(bool rejected, int boardIndex, ERole playerRole)
    {
        switch (playerRole)
        {
            case ERole.PROSECUTOR:
                // boardIndex must be one that RevealProof assigned earlier, since it indexes the
                // list directly.
                prosecutorProofs[boardIndex].SetRejected(rejected);
                break;
            case ERole.DEFENSE:
                defenseProofs[boardIndex].SetRejected(rejected);
                break;
        }
        CheckAllProofRejected();
    }

    public void CheckAllProofRejected()
    {
        // The achievement unlocks only when no slot in either list is unrejected. Unrevealed slots
        // count too, so every slot on both sides must have been rejected.
        var defenseProof = defenseProofs.Where(x => !x.IsRejected).FirstOrDefault();
        var prosecutorProof = prosecutorProofs.Where(x => !x.IsRejected).FirstOrDefault();

        if (defenseProof == null && prosecutorProof == null)
        {
            SteamAchievement.instance.FindAndUnlockAchievement("achievement_17");
        }
    }

    private void ToEvidenceTab()
    {
        // The tabs are siblings, and moving one to the end draws it on top of the other.
        evidenceTab.SetAsLastSibling();
    }

    private void ToNewsTab()
    {
        newsTab.SetAsLastSibling();
    }

    public void ResetBoard()
    {
        // Kills the tween without completing it; a killed tween cannot be resumed by
        // StartNotification afterwards.
        notifTween.Kill(false);
    }

    public void UpdateNews(string articleTitle, Texture2D texture)
    {
        // Once every slot is filled, further news is ignored.
        if (nextNewsIndex >= news.Length) return;
        news[nextNewsIndex].gameObject.SetActive(true);
        news[nextNewsIndex].ShowNews(articleTitle, texture);
        nextNewsIndex++;
    }


}
