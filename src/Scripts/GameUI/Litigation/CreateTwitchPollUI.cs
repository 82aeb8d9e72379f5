/*
 * Panel where the player types a poll question and starts the poll. The start button is
 * interactable only while the input is non-empty, and an image shows a sprite for the valid or
 * invalid state. StartPoll passes the text to the local player's judge component, clears the field
 * and cancels the current interaction. Showing and hiding toggle the Canvas component, not the
 * GameObject.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreateTwitchPollUI : MonoBehaviour, ICanvas
{
    private Canvas _canvas;

    [SerializeField] private Button startPollButton;
    [SerializeField] private TMP_InputField pollInput;
    
    [SerializeField] private Image validImage;
    [SerializeField] private Sprite validSprite;
    [SerializeField] private Sprite notValidSprite;
    private bool isValid = false;
    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        startPollButton.onClick.AddListener(StartPoll);
        pollInput.onValueChanged.AddListener(OnPollInputValueChanged);
    }

    private void OnPollInputValueChanged(string pollText)
    {
        AudioManager.instance.PlayTyping();
        // A sound plays on every change, including the clear that StartPoll performs.
        isValid = !string.IsNullOrEmpty(pollText);
        validImage.sprite = isValid ? validSprite : notValidSprite;
        startPollButton.interactable = isValid;
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
    }

    public void DisableCanvas()
    {
        _canvas.enabled = false;
    }

    private void StartPoll()
    {
        // Guards against calls made while the field is empty, in addition to the button being
        // non-interactable.
        if (!isValid) return;
        Player.LocalPlayer.PlayerJudge.StartTwitchPoll(pollInput.text);
        pollInput.text = string.Empty;
        Player.LocalPlayer.PlayerInteraction.CancelInteraction();
    }
}
