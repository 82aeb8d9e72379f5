/*
 * Handles one proof slot on the board for a fixed side (playerRole). BoardUI fills it through
 * RevealBoardProof and applies the judge's decision through SetRejected. Both raise
 * onStatusChange, and while the slot is enabled that starts the board's notification pulse. Only
 * the local judge can hover or toggle rejection, and only on a revealed slot. The toggle sends a
 * request and does not change the slot locally.
 */
using Mirror;
using UnityEngine;

public class ProofBoardUI : ProofUI
{

    [SerializeField] private ERole playerRole;
    [Header("Board")]
    [SerializeField, ReadOnly] bool _revealed;
    [SerializeField] GameObject proofContent;

    BoardUI boardUI;

    private int _boardIndex;



    [Header("Hover")]
    [SerializeField] GameObject _hover;
    [Header("Rejected")]
    [SerializeField] GameObject _rejected;
    [SerializeField, ReadOnly] bool _isRejected;
    public bool IsRejected => _isRejected;
    private bool prevIsRejected;
    public event System.Action onStatusChange;

    public bool Revealed => _revealed;

    private void Awake()
    {
        boardUI = GetComponentInParent<BoardUI>();
    }

    private void OnEnable()
    {
        onStatusChange += StartNotifyBoard;
    }

    private void OnDisable()
    {
        onStatusChange -= StartNotifyBoard;
    }


    public void RevealBoardProof(string title, string tagline, ECardType cardType, int boardIndex, ERole playerRole)
    {
        // Raised before the fields change, so listeners still see the unrevealed state.
        onStatusChange?.Invoke();
        _revealed = true;
        proofContent.SetActive(true);
        // Kept so the judge's toggle can name this slot by its position in BoardUI's list.
        _boardIndex = boardIndex;
        RevealProof(title, tagline, cardType, playerRole);
    }

    public void ToggleRejected()
    {
        if (Player.LocalPlayer.playerRole != ERole.JUDGE) return;
        if (!_revealed) return;
        // Asks for the opposite of the current state, using the serialized side. The flag and
        // overlay only change when SetRejected is called back.
        Player.LocalPlayer.PlayerJudge.ToggleRejectProof(!_isRejected, _boardIndex, playerRole);
    }

    public void ToggleHover(bool enter)
    {
        if (Player.LocalPlayer.playerRole != ERole.JUDGE) return;
        if (!_revealed) return;
        _hover.SetActive(enter);
    }

    void StartNotifyBoard()
    {
        boardUI.StartNotification();
    }

    public void SetRejected(bool rejected)
    {
        _isRejected = rejected;
        _rejected.SetActive(rejected);
        onStatusChange?.Invoke();
    }
}
