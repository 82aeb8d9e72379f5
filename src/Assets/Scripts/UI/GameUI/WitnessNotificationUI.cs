using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WitnessNotificationUI : MonoBehaviour
{
    private Canvas _canvas;

    [SerializeField] private TMP_Text askingText;
    [SerializeField] private TMP_Text witnessNameText;
    [SerializeField] private Image witnessImage;
    [SerializeField] private List<Sprite> witnessPictures;
    [SerializeField] private Color prosecutorColor;
    [SerializeField] private Color defenseColor;
    [SerializeField] private float showTime = 4f;

    /// <summary>
    /// One witness per role; a second Init for the same role replaces the first.
    /// </summary>
    private readonly Dictionary<ERole, WitnessGameData> witnesses = new Dictionary<ERole, WitnessGameData>();
    private Coroutine notificationCo;

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
    }

    public void Init(ERole role, string witnessName, string witnessRef)
    {
        witnesses[role] = new WitnessGameData(witnessName, witnessRef);
    }

    public void StartNotification(ERole role)
    {
        // A role never passed to Init shows nothing and leaves any running notification alone.
        if (!witnesses.TryGetValue(role, out WitnessGameData witness))
            return;

        // The previous run is stopped first, or its timer would hide this newer notification
        // early.
        Cancel();
        notificationCo = StartCoroutine(NotificationCo(role, witness));
    }

    private IEnumerator NotificationCo(ERole role, WitnessGameData witness)
    {
        bool prosecutor = role == ERole.PROSECUTOR;
        askingText.text = prosecutor ? "The prosecution asks for its witness" : "The defense asks for its witness";
        askingText.color = prosecutor ? prosecutorColor : defenseColor;
        witnessNameText.text = witness.witnessName;
        witnessImage.sprite = witnessPictures.Find(x => x.name == witness.witness_ref);
        _canvas.enabled = true;

        // WaitForSeconds uses scaled time, so a time scale of 0 keeps the notification up.
        yield return new WaitForSeconds(showTime);

        _canvas.enabled = false;
        // Cleared so a later Cancel does not try to stop a finished coroutine.
        notificationCo = null;
    }

    public void Cancel()
    {
        if (notificationCo != null)
            StopCoroutine(notificationCo);

        notificationCo = null;
        _canvas.enabled = false;
    }
}
