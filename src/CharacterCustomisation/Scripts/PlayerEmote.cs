/*
 * Plays emotes for the local player: an animation trigger, an optional looping state, a spine look
 * weight, and particle and sound effects that are relayed to all clients. CastEmote checks stun
 * and interaction, interrupts any emote already running, and starts a coroutine that holds the
 * emote for its hold time before StopEmote restores the player. Effects go from a Command to a
 * ClientRpc, so every client plays them from its own emote list by index. Each cast also counts
 * toward a per-emote achievement.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public class PlayerEmote : NetworkBehaviour
{
    [SerializeField] private List<EmoteStruct> emoteNameList;
    [SerializeField, ReadOnly] private EmoteStruct currentEmote;
    [SerializeField, ReadOnly] private int currentEmoteIndex;

    [SerializeField] private Animator _animator;
    [SerializeField] private NetworkAnimator _networkAnimator;
    Dictionary<int, EmoteStruct> emoteDictionary = new Dictionary<int, EmoteStruct>();
    Dictionary<string, int> emoteCountDic = new Dictionary<string, int>();
    Coroutine EmoteCo;
    bool inEmote;
    float initialSpineWeight;
    Coroutine playFxEmoteCo;

    public bool InEmote => inEmote; 
    /// <summary>
    /// The list position becomes the emote's key. Emote names must be unique, because
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < emoteNameList.Count; i++)
        {
            emoteCountDic.Add(emoteNameList[i].name, 0);
            emoteDictionary.Add(i, emoteNameList[i]);
        }
    }
    public void CastEmote(int emoteIndex)
    {
        if (Player.LocalPlayer.IsStunned)
            return;

        // If the current interaction cannot be cancelled, the emote is not cast.
        if (!Player.LocalPlayer.PlayerInteraction.CancelInteraction())
            return;   


        if (!emoteDictionary.ContainsKey(emoteIndex))
            return;
        // Interrupting does not go through StopEmote. This keeps the emote canvas open and FPS
        // mode off while one emote replaces another, but the previous spine weight, loop flag and
        // effects are still undone here.
        if (EmoteCo != null)
        {
            StopCoroutine(EmoteCo);
            EmoteCo = null;
            Player.LocalPlayer.PlayerLookIk.SetSpineTargetWeight(initialSpineWeight);
            if (currentEmote.hasLoop)
            {
                _animator.SetBool(currentEmote.name + "_Bool", false);
            }
            CmdManageEmoteFx(currentEmoteIndex, false);
        }
        EmoteStruct emote = emoteDictionary[emoteIndex];
        EmoteCo = StartCoroutine(CastEmoteCo(emote, emoteIndex));
        currentEmoteIndex = emoteIndex;
        currentEmote = emote;
        CmdEmoteCasted(Player.LocalPlayer.playerRole);
    }
    [Command]
    void CmdEmoteCasted(ERole role)
    {
        GameManager.instance?.Stat_EmoteCasted(role);
    }
    /// <summary>
    /// The spine weight is 1 for directional emotes and 0 otherwise, and the value saved beforehand
    /// is restored on stop. Animator parameters are built from the emote's name, so "Wave" would
    /// use "Wave_Trigger" and "Wave_Bool".
    /// </summary>
    IEnumerator CastEmoteCo(EmoteStruct emote, int emoteIndex)
    {
        inEmote = true;
        GameUI.instance.ShowUsableCanvas(EUSABLE.EMOTE);
        Player.LocalPlayer.PlayerLookIk.ResetHeadTargetWeight();
        initialSpineWeight = Player.LocalPlayer.PlayerLookIk.BaseWeight;
        if (emote.directional)
            Player.LocalPlayer.PlayerLookIk.SetSpineTargetWeight(1);
        else
            Player.LocalPlayer.PlayerLookIk.SetSpineTargetWeight(0);
        CmdManageEmoteFx(emoteIndex, true);
        Player.LocalPlayer.SetFPSMode(false, true);
        _networkAnimator.SetTrigger(emote.name + "_Trigger");
        UpdateEmoteCount(emote.name, emote.achievementID);
        if (emote.hasLoop)
        {
            _animator.SetBool(emote.name + "_Bool", true);
        }
        yield return new WaitForSeconds(emote.holdTime);
        StopEmote(emote, emoteIndex, initialSpineWeight);
    }

    /// <summary>
    /// The inEmote guard makes repeated calls harmless, for example a CancelEmote after the hold
    /// time has already ended.
    /// </summary>
    public void StopEmote(EmoteStruct emote, int emoteIndex, float initialSpineWeight)
    {
        if (!inEmote)
            return;
        if (EmoteCo != null)
            StopCoroutine(EmoteCo);
        Player.LocalPlayer.PlayerLookIk.SetSpineTargetWeight(initialSpineWeight);
        if (GameUI.instance != null)
        {
            GameUI.instance.ShowUsableCanvas(EUSABLE.NONE);
        }
        if (emote.hasLoop)
        {
            _animator.SetBool(emote.name + "_Bool", false);
        }
        CmdManageEmoteFx(emoteIndex, false);
        Player.LocalPlayer.SetFPSMode(true, true);
        EmoteCo = null;
        inEmote = false;
    }

    public void CancelEmote()
    {
        StopEmote(currentEmote, currentEmoteIndex, initialSpineWeight);
    }

    [Command]
    void CmdManageEmoteFx(int emoteIndex, bool play)
    {
        RpcManageEmoteFx(emoteIndex, play);
    }
    [ClientRpc]
    void RpcManageEmoteFx(int emoteIndex, bool play)
    {
        if (!emoteDictionary.TryGetValue(emoteIndex, out EmoteStruct emote))
            return;
        ParticleSystem fx = emote.fx;
        float delay = emote.fxDelay;
        EventReference sfx = emote.sfx;
        if (!fx)
            return;
        if (play)
        {
            // Only the latest delayed play is kept. Stops are not tracked and wait for the same
            // fxDelay.
            if (playFxEmoteCo != null)
                StopCoroutine(playFxEmoteCo);
            playFxEmoteCo = StartCoroutine(PlayFXEmoteCo(fx, sfx, delay));
        }
        else
        {
            StartCoroutine(StopFXEmoteCo(fx, delay));
        }
    }
    IEnumerator PlayFXEmoteCo (ParticleSystem fx, EventReference eventReference, float delay)
    {
        yield return new WaitForSeconds(delay);
        AudioManager.instance.PlayOneShot(eventReference, transform.position);
        fx.Play();
    }
    IEnumerator StopFXEmoteCo(ParticleSystem fx, float delay)
    {
        yield return new WaitForSeconds(delay);
        fx.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

    }

    /// <summary>
    /// Counts are held in memory from Start onward. Every cast from the 250th onward asks for the
    /// emote's achievement to be unlocked.
    /// </summary>
    void UpdateEmoteCount(string emoteName, string achievementID)
    {
        int count = emoteCountDic[emoteName];
        count += 1;
        emoteCountDic[emoteName] = count;
        if (count < 250)
            return;
        SteamAchievement.instance.FindAndUnlockAchievement(achievementID);
    }
}
