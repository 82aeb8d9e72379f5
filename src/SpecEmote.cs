/*
 * Plays a shared ask reaction for a spectator. Ask sends CmdAsk, and the server broadcasts RpcAsk
 * so every client stops the ask particles, plays the sound and bounces both the spectator
 * transform and this object twice. Init must run first to supply that transform.
 */
using DG.Tweening;
using FMODUnity;
using Mirror;
using UnityEngine;

public class SpecEmote : NetworkBehaviour
{
    [SerializeField] private ParticleSystem askFx;
    [SerializeField] private EventReference askSFx;

    private bool hasAuthority;
    
    bool isInit;
    private Transform _specTr;

    bool hasAsked;

    public void Init(Transform specTr)
    {
        _specTr = specTr;
        isInit = true;
    }

    #region Command & CLientRpc

    public void Ask()
    {
        // hasAsked is set by RpcAsk and cleared after the second bounce, so asks during the
        // animation are dropped.
        if (isInit && !hasAsked)
        {
            CmdAsk();
        }
    }
    [Command]
    void CmdAsk()
    {
        RpcAsk();
    }

    [ClientRpc]
    void RpcAsk()
    {
        hasAsked = true;
        askFx.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        AudioManager.instance.PlayOneShot(this.askSFx, transform.position);
        
        _specTr.DOPunchPosition(new Vector3(0, 0.2f, 0), 0.15f).OnComplete(() =>
        {
            _specTr.DOPunchPosition(new Vector3(0, 0.2f, 0), 0.15f).OnComplete(() =>
            {
                hasAsked = false;
                askFx.Play();
            });
        });
        
        transform.DOPunchPosition(new Vector3(0, 0.2f, 0), 0.15f).OnComplete(() =>
        {
            transform.DOPunchPosition(new Vector3(0, 0.2f, 0), 0.15f);
        });
    }

    #endregion Command & CLientRpc
}
