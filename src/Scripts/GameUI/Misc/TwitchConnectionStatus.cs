/*
 * Shows whether the Twitch client is connected by switching between a connected and a
 * not-connected text object and recolouring an indicator image. It listens to TwitchManager's
 * joined-chat and failed-to-connect events only while enabled. TwitchConnection also calls
 * SetTwitchConnected and SetTwitchDisconnected directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwitchConnectionStatus : MonoBehaviour
{
    [SerializeField] private Image connectionStatusImg;
    [SerializeField] private GameObject connectedText;
    [SerializeField] private GameObject notconnectedText;

    [SerializeField] private Color notConnectedColor;
    [SerializeField] private Color connectedColor;

    private void OnEnable()
    {
        TwitchIntegration.TwitchManager.OnTwitchClientJoinedChat += OnTwitchClientConnected;
        TwitchIntegration.TwitchManager.OnTwitchClientFailedToConnect += OnTwitchClientFailedToConnected;
    }

    private void OnDisable()
    {
        // The events are static members of TwitchManager, so unsubscribing here stops them from
        // holding a reference to this component after it is disabled.
        TwitchIntegration.TwitchManager.OnTwitchClientJoinedChat -= OnTwitchClientConnected;
        TwitchIntegration.TwitchManager.OnTwitchClientFailedToConnect -= OnTwitchClientFailedToConnected;
    }

    private void OnTwitchClientConnected()
    {
        SetTwitchConnected();
    }

    /// <summary>
    /// A failed connection shows the same state as SetTwitchDisconnected.
    /// </summary>
    private void OnTwitchClientFailedToConnected()
    {
        connectedText.SetActive(false);
        notconnectedText.SetActive(true);
        connectionStatusImg.color = notConnectedColor;
    }

    public void SetTwitchDisconnected()
    {        
        connectedText.SetActive(false);
        notconnectedText.SetActive(true);
        connectionStatusImg.color = notConnectedColor;
    }

    public void SetTwitchConnected()
    {
        notconnectedText.SetActive(false);
        connectedText.SetActive(true);
        connectionStatusImg.color = connectedColor;
    }
}
