/*
 * Runs the bailiff role's networked behaviour. The local player's camera pitch drives a dog's
 * look-at weight on the server. Tool visibility is switched on every client by scaling the cuff,
 * baton and wand objects, with requests going client to server through Commands and out again
 * through a ClientRpc. A petting sequence locks movement and changes spine IK. InitPlayerBailiff
 * must run before ForceCancelInteraction or CuffsAnimator is used, because it looks up the scene's
 * tool scripts.
 */
using System.Collections;
using Mirror;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class PlayerBailiff : NetworkBehaviour
{
    [SerializeField] private GameObject cuffs;
    [SerializeField] private GameObject baton;
    [SerializeField] private GameObject wand;

    private Handcuff cuffsSc;
    private Baton batonSc;
    private Wand wandSc;

    private Dog _dog;
    /// <summary>
    /// Remembers the last state sent to the server, so Update only issues a command when the look
    /// state flips rather than every frame.
    /// </summary>
    private bool isDogLooking = false;
    public NetworkAnimator CuffsAnimator { get; set; }
    [SerializeField] private float lookAtThreshold;

    public void InitPlayerBailiff()
    {
        _dog = FindAnyObjectByType<Dog>();
        cuffsSc = FindAnyObjectByType<Handcuff>();
        batonSc = FindAnyObjectByType<Baton>();
        wandSc = FindAnyObjectByType<Wand>();
        CuffsAnimator = cuffs.GetComponent<NetworkAnimator>();
    }

    public void OnDisable()
    {
        _dog = null;
        isDogLooking = false;
    }

    private void Update()
    {
        if (!isLocalPlayer) return;
        _dog = null;
        
        // The dot of the camera forward with world up is the sine of its pitch, so a threshold of
        // 0.5 counts as looking when the camera points more than 30 degrees below the horizon.
        var looking = Vector3.Dot(Player.LocalPlayer.CustomPlayerCameraFPS.transform.forward, Vector3.up) < -lookAtThreshold;
        if (looking && !isDogLooking)
        {
            isDogLooking = true;
            CmdUpdateDogLookAt(1.0f);
        }
        else if (!looking && isDogLooking)
        {
            isDogLooking = false;
            CmdUpdateDogLookAt(0.0f);
        }
    }

    [Command]
    void CmdUpdateDogLookAt(float v)
    {
        // Runs on the server, which looks the dog up again whenever its cached reference is empty.
        if (_dog == null)
        {
            _dog = FindAnyObjectByType<Dog>();
        }

        _dog.SetTargetWeight(v);
    }

    #region Status Change
    public void ChangeToolStatus(bool start, BAILIFF_TOOL tool)
    {
        CmdStartTool(start, tool);
    }

    [Command]
    private void CmdStartTool(bool start, BAILIFF_TOOL tool)
    {
        RpcChangeToolStatus(start, tool);
    }

    [ClientRpc]
    private void RpcChangeToolStatus(bool start, BAILIFF_TOOL tool)
    {
        // Scaling to zero hides a tool without deactivating its object; a tool value outside the
        // three cases changes nothing.
        Vector3 scale;
        if (start)
            scale = Vector3.one;
        else
            scale = Vector3.zero;

        switch (tool)
        {
            case BAILIFF_TOOL.BATON:
                baton.transform.localScale = scale;
                break;

            case BAILIFF_TOOL.HANDCUFF:
                cuffs.transform.localScale = scale;
                break;

            case BAILIFF_TOOL.WAND:
                wand.transform.localScale = scale;
                break;
        }
    }
    #endregion

    // ======== PET DOG ======== // 
    public void StartPetting()
    {
        Player.LocalPlayer.NetworkAnimator.SetTrigger("Pet_Dog_Trigger");
        Player.LocalPlayer.Controls.DisableControlsExceptCamera();
        StartCoroutine(PettingCoroutine());
    }

    private IEnumerator PettingCoroutine()
    {
        // Waits 0.35 seconds after the trigger before the local player drops spine IK weight and
        // shows the head objects.
        yield return new WaitForSeconds(.35f);

        if (isLocalPlayer)
        {
            Player.LocalPlayer.PlayerLookIk.SetSpineTargetWeight(0);
            Player.LocalPlayer.SetHeadObjectsActive(true);
        }
    }

    public void StopPetting()
    {
        if (!isLocalPlayer) return;
        Player.LocalPlayer.Controls.EnablePlayerControls();
        Player.LocalPlayer.PlayerLookIk.ResetSpineTargetWeight();
        Player.LocalPlayer.PlayerInteraction.CancelInteraction();
        Player.LocalPlayer.SetHeadObjectsActive(false);
    }

    /// <summary>
    /// Uses the scripts found in InitPlayerBailiff; before that call they are null.
    /// </summary>
    internal void ForceCancelInteraction()
    {
        batonSc.ForceCancelInteraction();
        cuffsSc.ForceCancelInteraction();
        wandSc.ForceCancelInteraction();
    }
}
