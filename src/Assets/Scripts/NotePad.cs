/*
 * A notepad that only the local player with a matching role and emplacement index can use.
 * Interact puts that player into writing mode and opens the on-screen notepad. CancelInteraction
 * closes it, takes back the typed text, shows it on the world-space text and reports the new
 * character count. Hover and UnHover show or hide the tooltip and outline, and Hover does nothing
 * while another interaction is in progress.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotePad : MonoBehaviour, Interactable, IHoverable
{
    [SerializeField] private ERole _role;
    [SerializeField] private int emplacementIndex;
    [SerializeField] private TMP_Text wsNotePadText;
    private Outline _outline;

    /// <summary>
    /// Last character count sent to the player, so a count is only sent when it changes; starting
    /// at 0 means an empty note is never reported.
    /// </summary>
    private int length = 0;

    public Outline Outline => _outline;
    public float InteractionDelay { get; set; }

    public void Start()
    {
        _outline = GetComponent<Outline>();
    }

    public Interactable Interact()
    {
        // Returns this only for the matching role and emplacement; any other player gets null, and
        // nothing is opened.
        if (Player.LocalPlayer.playerRole == _role && Player.LocalPlayer.emplacementIndex == emplacementIndex) {
            Player.LocalPlayer.StartWritting(true);
            GameUI.instance.ShowNotePad();
            return this;
        }
        return null;
    }

    public void Hover()
    {
        if (Player.LocalPlayer.PlayerInteraction.currentInteraction != null)
        {
            return;
        }

        if (Player.LocalPlayer.playerRole != _role || Player.LocalPlayer.emplacementIndex != emplacementIndex)
        {
            return;
        }

        ContextTutorial.Instance.ShowToolTip("NOTEPAD");
        Outline.OutlineWidth = 5f;
    }

    public void UnHover()
    {
        if (Player.LocalPlayer.playerRole != _role || Player.LocalPlayer.emplacementIndex != emplacementIndex)
        {
            return;
        }
        ContextTutorial.Instance.HideToolTip();
        Outline.OutlineWidth = 0f;
    }

    public bool CancelInteraction()
	{
        // HideNotePad gives back the typed text; writing mode ends before that text is copied onto
        // the pad.
        string notePadText = GameUI.instance.HideNotePad();
        Player.LocalPlayer.StartWritting(false);
        UpdateText(notePadText);
		return true;
	}

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    void UpdateText(string text)
	{
        UpdateNoteCharacterCount(text);
        wsNotePadText.text = text;
	}

    void UpdateNoteCharacterCount(string text)
    {
        // Example: if a note stays at 120 characters, nothing is sent; if it goes to 401, the
        // count is sent and the unlock is requested. The unlock is asked for again on every change
        // while the note stays at 400 or more.
        if (length == text.Length) return;

        length = text.Length;
        Player.LocalPlayer.UpdatedNoteCharacterCount(length);
        if (length >= 400)
        {
            SteamAchievement.instance.FindAndUnlockAchievement("achievement_03");
        }
    }

	public void Select(float f)
	{
       
	}
}
