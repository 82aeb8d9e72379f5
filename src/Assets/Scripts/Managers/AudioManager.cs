/*
 * Wraps the FMOD RuntimeManager behind a singleton set in Awake. One-shots play and are forgotten.
 * Instances made through CreateEventInstance and emitters registered here are tracked, so CleanUp
 * can stop them when this object is destroyed. One music instance is kept at a time. At Start,
 * volumes for every VCAController are loaded from SaveService with a default of "0.5".
 */
using UnityEngine;
using FMODUnity;
using FMOD;
using Debug = UnityEngine.Debug;
using FMOD.Studio;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Sounds Manager that handle FMOD SFX playing with parameters for enable to pitch and vary the sound effects
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so the most recent AudioManager to wake is the one callers
    /// reach.
    /// </summary>
    public static AudioManager instance;

    /// <summary>
    /// Holds instances from CreateEventInstance, which CleanUp stops immediately and releases.
    /// </summary>
    private List<EventInstance> _eventInstances;
    /// <summary>
    /// Holds emitters from all three emitter methods, which CleanUp stops so they do not keep
    /// playing.
    /// </summary>
    private List<StudioEventEmitter> _eventEmitters;

    private VCAController[] _vcaControllers;

    /// <summary>
    /// PlayMusic replaces this. The previous track fades out and is released, so only one music
    /// instance is owned here.
    /// </summary>
    private EventInstance currentEventInstance;

    protected void Awake()
    {
        instance = this;

        _eventInstances = new List<EventInstance>();
        _eventEmitters = new List<StudioEventEmitter>();
    }

    private void Start()
    {
        // Includes inactive objects, so volume controllers in hidden menus are found and set too.
        _vcaControllers = FindObjectsByType<VCAController>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        SetVCAS();
    }


    private void InitEnv()
    {
        CleanUp();
    }

    #region SOUNDS    
    /// <summary>
    /// Play a sound FMOD One Shot
    /// </summary>
    /// <param name="sound"></param>
    /// <param name="wPos"></param>
    public void PlayOneShot(EventReference sound, Vector3 wPos = new Vector3())
    {
        RuntimeManager.PlayOneShot(sound,wPos);
    }

    public void PlayeOneShotWithParam(EventReference sound, string paramName, float paramValue, Vector3 wPos = new Vector3())
    {
        RuntimeManager.PlayOneShot(sound, paramName, paramValue, wPos);
    }



    /// <summary>
    /// Registers the instance for CleanUp. The list is null only if this runs before Awake, and
    /// then the instance is returned without being tracked.
    /// </summary>
    public EventInstance CreateEventInstance(EventReference eventReference)
    {
        EventInstance eventInstance = RuntimeManager.CreateInstance(eventReference);

        if (_eventInstances != null) { _eventInstances.Add(eventInstance); };

        return eventInstance;
    }


    private EventInstance InitializeEventInstance(EventReference eventReference)
    {
        EventInstance eventInstance = CreateEventInstance(eventReference);
        eventInstance.start();
        return eventInstance;
    }
    #endregion

    #region MUSIC
    /// <summary>
    /// Play a music FMOD
    /// </summary>
    /// <param name="reference"></param>
    public EventInstance PlayMusic(EventReference reference)
    {
        // ALLOWFADEOUT lets the old track fade out. Release lets FMOD free it once it has stopped.
        currentEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
        currentEventInstance.release();

        currentEventInstance = InitializeEventInstance(reference);

        return currentEventInstance;
    }

    public void StopMusic()
    {
        // Only stops the track. The instance is released when PlayMusic next replaces it.
        currentEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public void SetParameter(EventInstance eventInstance, string parameterName, float parameterValue)
    {
        eventInstance.setParameterByName(parameterName, parameterValue);

    }

    #endregion

    #region EMITTERS

    /// <summary>
    /// Expects emitterObject to already have a StudioEventEmitter. CreateEventEmitter adds one
    /// instead.
    /// </summary>
    public StudioEventEmitter InitializeEventEmitter(EventReference eventReference, GameObject emitterObject)
    {
        StudioEventEmitter emitter = emitterObject.GetComponent<StudioEventEmitter>();
        emitter.EventReference = eventReference;

        _eventEmitters.Add(emitter);

        return emitter;
    }

    public StudioEventEmitter CreateEventEmitter(EventReference eventReference, GameObject emitterObject)
    {
        StudioEventEmitter emitter = emitterObject.AddComponent<StudioEventEmitter>();
        emitter.EventReference = eventReference;

        _eventEmitters.Add(emitter);

        return emitter;
    }

    public StudioEventEmitter InitializeEventEmitter(EventReference eventReference, StudioEventEmitter emitter)
    {
        emitter.EventReference = eventReference;

        _eventEmitters.Add(emitter);

        return emitter;
    }
    #endregion

    /// <summary>
    /// Stops and releases tracked instances, stops emitters, then empties both lists so nothing is
    /// handled twice.
    /// </summary>
    private void CleanUp()
    {
        // stop and release any created instances
        foreach (EventInstance eventInstance in _eventInstances)
        {
            eventInstance.stop(STOP_MODE.IMMEDIATE);
            eventInstance.release();
        }

        // stop all of the event emitters, because if we don't they may hang around in other scenes
        foreach (StudioEventEmitter emitter in _eventEmitters)
        {
            emitter.Stop();
        }

        _eventInstances.Clear();
        _eventEmitters.Clear();
    }

    private void OnDestroy()
    {
        CleanUp();
    }


    #region UI SOUNDS

    public void PlayButtonConfirm()
    {
        PlayOneShot(FMODEvent.instance.buttonConfirm);
    }

    public void PlayButtonCancel()
    {
        PlayOneShot(FMODEvent.instance.buttonCancel);
    }

    public void PlayTamponHover()
    {
        PlayOneShot(FMODEvent.instance.tamponHover);
    }

    public void PlayTamponValidation()
    {
        PlayOneShot(FMODEvent.instance.tamponActivation);
    }

    public void PlayTyping()
    {
        PlayOneShot(FMODEvent.instance.typing);
    }

    #endregion

    public void SaveAudioSettings()
    {
        for (int i = 0; i < _vcaControllers.Length; i++)
        {
            _vcaControllers[i].SaveVolume();
        }
    }

    /// <summary>
    /// Loads each controller's saved volume in turn, awaiting each load before the next. Being
    /// async void, it returns to Start before the values arrive, and the caller cannot observe
    /// errors.
    /// </summary>
    public async void SetVCAS()
    {
        for (int i = 0; i < _vcaControllers.Length; i++)
        {
            float value = await SaveService.Client.Load<float>(_vcaControllers[i].GetName(), "0.5");
            _vcaControllers[i].SetVCA(value);
        }
    }

    /// <summary>
    /// Runs the same loads as SetVCAS but moves each controller's sliders to the saved value
    /// instead of setting its volume.
    /// </summary>
    public async void SetSliderToVCA()
    {
        for (int i = 0; i < _vcaControllers.Length; i++)
        {
            float value = await SaveService.Client.Load<float>(_vcaControllers[i].GetName(), "0.5");
            _vcaControllers[i].SetSliders(value);
        }
    }
}
