/*
 * Shows one of three indicator objects (muted, speaking or idle) with a matching sound. The
 * setters only record the new state and raise a dirty flag, and Update applies it at most once per
 * frame.
 */
using Mirror;
using UnityEngine;

public class Sirene : NetworkBehaviour
{
    [SerializeField] private GameObject notTurnGo;
    [SerializeField] private GameObject turnGo;
    [SerializeField] private GameObject muteGo;
    public ERole role;

    bool needUpdate;
    bool muted;
    bool isTurn;

    public void UpdateMuteStatus(bool muted)
    {
        // Unchanged values are ignored, so repeated calls do not replay the sound.
        if (muted == this.muted) return;
        needUpdate = true;
        this.muted = muted;
    }

    public void UpdateTurnStatus(bool turn)
    {
        if (isTurn == turn) return;
        needUpdate = true;
        isTurn = turn;
    }

    public void Update()
    {
        UpdatedStatus();
    }

    void UpdatedStatus()
    {
        // If both setters change state in the same frame, only one refresh and one sound happen.
        if (needUpdate == false) return;
        needUpdate = false;
        // Mute takes priority: a muted player on their turn still shows the mute object.
        if (muted)
        {
            muteGo.SetActive(true);
            notTurnGo.SetActive(false);
            turnGo.SetActive(false);
			AudioManager.instance.PlayOneShot(FMODEvent.instance.gyroMute, transform.position);
        }
        else if(isTurn)
        {
            muteGo.SetActive(false);
            notTurnGo.SetActive(false);
            turnGo.SetActive(true);
            AudioManager.instance.PlayOneShot(FMODEvent.instance.gyroSpeech, transform.position);
        }
        else
        {
            muteGo.SetActive(false);
            notTurnGo.SetActive(true);
            turnGo.SetActive(false);
            AudioManager.instance.PlayOneShot(FMODEvent.instance.gyroRemoveSpeech, transform.position);
        }
    }
}
