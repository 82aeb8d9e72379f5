/*
 * Plays random emotes on this object's Animator for puppet_Role, but only when no player in the
 * game holds that role. Start waits for Player.LocalPlayer to exist and then subscribes to its
 * OnInitPlayer event. When that event fires, the object either deactivates itself because the role
 * is taken, or it starts a loop. Each pass of the loop waits 3 to 8 seconds, cross-fades an emote,
 * runs the emote's particle system for the emote's playingTime, and then stops it. OnDisable
 * removes the subscription, so the deactivation above also unsubscribes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Puppet_Trailer : MonoBehaviour
{
    [SerializeField] private ERole puppet_Role;
    /// <summary>
    /// A negative value picks a random emote each time. A value from 0 to 10 is clamped into the
    /// list; for example, 7 with four emotes plays index 3. A value above 10 plays nothing.
    /// </summary>
    [SerializeField] private int forcedAnimationIndex = -1;
    private Animator animator;
    private bool isEnabled;
    [SerializeField] private List<CustomisationAnimation> emotesCustomisationAnimations;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        StartCoroutine(SubscribeToPlayer());
    }

    private void OnDisable()
    {
        if (Player.LocalPlayer != null)
        {
            Player.LocalPlayer.OnInitPlayer -= OnPlayerInit;
        }
    }

    IEnumerator SubscribeToPlayer()
    {
        // Player.LocalPlayer can still be null at Start, so the subscription is delayed until it
        // is set.
        yield return new WaitUntil(() => { return Player.LocalPlayer != null; });
        Player.LocalPlayer.OnInitPlayer += OnPlayerInit;
    }

    private void OnPlayerInit()
    {
        // The loop runs only for a role no player has. isEnabled keeps it going, and this class
        // never sets it back to false.
        if (IsTherePlayer() == false)
        {
            isEnabled = true;
            StartCoroutine(StatAnimationCo());
        }
    }

    private bool IsTherePlayer()
    {
        var players = GameManager.instance.players;
        for (int i = 0; i < players.Count; i++)
        {
            // Deactivating the object here also runs OnDisable, which unsubscribes from
            // OnInitPlayer.
            if (players.ElementAt(i).Value == puppet_Role)
            {
                gameObject.SetActive(false);
                return true;
            }
        }

        return false;
    }

    IEnumerator StatAnimationCo()
    {
        while (isEnabled)
        {
            var delay = Random.Range(3f, 8f);
            yield return new WaitForSeconds(delay);

            int emoteIndex = -1;

            if (forcedAnimationIndex < 0)
            {
                emoteIndex = Random.Range(0, emotesCustomisationAnimations.Count);
            }
            else
            {
                // The delay for this pass has already elapsed, so with an index above 10 the loop
                // just waits again and never plays an emote.
                if (forcedAnimationIndex > 10)
                    continue;

                emoteIndex = Mathf.Clamp(forcedAnimationIndex, 0, emotesCustomisationAnimations.Count - 1);
            }

            var emote = emotesCustomisationAnimations[emoteIndex];

            animator.CrossFadeInFixedTime(emote.emoteSettings);
            ManageParticuleSystem(emote.ps, true);
            yield return new WaitForSeconds(emote.playingTime);
            ManageParticuleSystem(emote.ps, false);

            // A looping emote does not end by itself, so IsDone is triggered once playingTime has
            // passed.
            if (emote.isLoop)
            {
                animator.SetTrigger("IsDone");
            }
        }
    }


    /// <summary>
    /// A null particle system is ignored. Stopping also clears the particles already emitted, so
    /// none linger after the emote.
    /// </summary>
    public void ManageParticuleSystem(ParticleSystem ps, bool play)
    {
        if (ps == null)
            return;

        if (play)
        {
            ps.Play();
        }
        else
        {
            ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }
}
