/*
 * A notepad canvas that plays a typing sound on each change to its input field and blocks the
 * local player's emotes while it is open.
 */
using TMPro;
using UnityEngine;

public class NotePadUI : MonoBehaviour, ICanvas
{
    private Canvas notePadCanvas;
    [SerializeField] private TMP_InputField notePadInputField;

    private void Awake()
    {
        notePadCanvas = GetComponent<Canvas>();
        notePadInputField.onValueChanged.AddListener(Typing);
    }

    private void Typing(string arg0)
    {
        AudioManager.instance.PlayTyping();
    }

    public void EnableCanvas()
    {
        // Emotes are blocked here and allowed again in DisableCanvas, so the two calls must stay
        // paired.
        Player.LocalPlayer.Controls.DisableEmote(true);
        notePadCanvas.enabled = true;
    }
    public void DisableCanvas()
    {
        Player.LocalPlayer.Controls.DisableEmote(false);
        notePadCanvas.enabled = false;
    }

    public string GetNotePadText() { return notePadInputField.text; }
}
