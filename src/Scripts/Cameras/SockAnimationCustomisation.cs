/*
 * Plays a random emote from a serialized list on this object's Animator every 6 to 12 seconds
 * while enabled, together with that emote's particle system if it has one. OnEnable caches the
 * Animator and starts the loop coroutine. OnDisable stops the loop, clears the particles of the
 * last emote played and resets the IsDone trigger so it isn't still pending on the next enable.
 */
using UnityEngine;

public class SockAnimationCustomisation : MonoBehaviour
{
    private static readonly int IsDone = Animator.StringToHash("IsDone");

    private Animator _animator;
    
    [SerializeField]
    private System.Collections.Generic.List<CustomisationAnimation> emotesCustomisationAnimations;

    private Coroutine _emoteCoroutine;

    private bool isEnabled;

    private CustomisationAnimation currentEmote;

    private void OnEnable()
    {
        _animator = GetComponent<Animator>();
        isEnabled = true;
        _emoteCoroutine = StartCoroutine(StatAnimationCo());
    }

    private System.Collections.IEnumerator StatAnimationCo()
    {
        while (isEnabled)
        {
            // The float overload of Random.Range can return either bound, so each wait lasts from
            // 6 to 12 seconds.
            float rnd = UnityEngine.Random.Range(6f, 12f);
            yield return new WaitForSeconds(rnd);
            // The integer overload excludes the maximum, so with 4 emotes the index is 0, 1, 2 or
            // 3.
            var emoteIndex = UnityEngine.Random.Range(0, emotesCustomisationAnimations.Count);
            CustomisationAnimation emote = emotesCustomisationAnimations[emoteIndex];
            currentEmote = emote;
            _animator.CrossFadeInFixedTime(emote.emoteSettings);
            ManageParticuleSystem(emote.ps, true);
            yield return new WaitForSeconds(emote.playingTime);
            ManageParticuleSystem(emote.ps, false);
            // After playingTime, looping emotes get the IsDone trigger for the Animator's
            // transitions to act on; non-looping emotes get no trigger.
            if (emote.isLoop)
            {
                _animator.SetTrigger(IsDone);
            }
        }
    }

    public void ManageParticuleSystem(ParticleSystem ps, bool play)
    {
        if (ps == null) { return; }

        if (play) 
        { 
            ps.Play();
        }
        else{
            ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    private void OnDisable()
    {
        isEnabled = false;
        // currentEmote holds the emote picked last, so its particles are cleared even when
        // disabling cuts its playing time short.
        ManageParticuleSystem(currentEmote.ps, false);
        currentEmote = default; 
        StopCoroutine(_emoteCoroutine);
        _animator.ResetTrigger(IsDone);
    }

}
