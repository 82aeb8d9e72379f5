/*
 * Drives a networked player's Cinemachine camera. It gives the local first-person camera priority,
 * switches mouse-look input on and off and scales its gain, eases the lens field of view toward a
 * zoom target each frame, and animates Perlin noise for shakes and stuns. The shake, stun and
 * reset routines share the single shakeCo slot, so starting one stops the one running, and
 * finished routines chain onward (shake into reset, stun shake into stun into reset). Awake caches
 * the camera, noise component and base FOV, and Update does nothing until Init has been called.
 */
using System;
using Unity.Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;
using Mirror;

public class CustomPlayerCamera : NetworkBehaviour
{
    [SerializeField] bool isFPS;

    CinemachineCamera vCam;
    CinemachineInputAxisController _controller;
    /// <summary>
    /// After Init, a false value stops ManageCameraControls from enabling input; disabling still
    /// goes through.
    /// </summary>
    public bool IsMouvementEnabled { get; set; } = true;
    /// <summary>
    /// Set by Init; gates Update and turns on the IsMouvementEnabled check.
    /// </summary>
    bool isInit;

    public CinemachineCamera Vcam
    {
        get { return vCam; }
    }

    /// <summary>
    /// Subscribed in OnEnable, unsubscribed in OnDisable, raised by SetCameraMouvementStatus.
    /// </summary>
    private event Action<bool> onCameraStatusChanged;

    [Header("Fov")]
    [SerializeField] float zoomSpeed;
    [SerializeField] float zoomedFov;

    [SerializeField][ReadOnly] private bool zoomed;

    [SerializeField][ReadOnly] float elapsedTimeFov;
    [SerializeField][ReadOnly] float baseFov;
    [SerializeField][ReadOnly] float currentFov;
    /// <summary>
    /// A value of -1 means no FOV transition is running; Zoom only works while this is above -1.
    /// </summary>
    [SerializeField][ReadOnly] float targetFov = -1;
    public bool Zoomed => zoomed;

    [Header("ScreenShake"), FormerlySerializedAs("startingIntensity")] 
    [SerializeField][ReadOnly] float targetIntensity;
    [SerializeField][ReadOnly] float totalTime;
    [SerializeField][ReadOnly] float currentTime;
    [SerializeField][ReadOnly] float targetFrequencyGain;
    /// <summary>
    /// Gains read at the start of a shake; only the infinite ramp starts from them.
    /// </summary>
    float startingIntensity;
    float startingFrequencyGain;
    bool isInfinit;

    [FormerlySerializedAs("stunStartingIntensity")] [Header("Stun")]
    [SerializeField][ReadOnly] float stunTargetIntensity;
    [SerializeField][ReadOnly] float stunTotalTime;
    [SerializeField][ReadOnly] float stunCurrentTime;
    [SerializeField][ReadOnly] float stunFrequencyGain;

    [Header("Reset Shake")]
    float resetTotalTime = 0.6f;

    public NoiseSettings shakeProfile;
    public NoiseSettings stunProfile;
    CinemachineBasicMultiChannelPerlin cinemachineBasicMultiChannelPerlin;
    Coroutine resetCameraNoiseCo, shakeCo;
    float resetElapsedTime;

    private void Awake()
    {
        _controller = GetComponent<CinemachineInputAxisController>();

        vCam = GetComponent<CinemachineCamera>();
        baseFov = vCam.Lens.FieldOfView;
        cinemachineBasicMultiChannelPerlin = vCam.GetComponent<CinemachineBasicMultiChannelPerlin>();
        
        // The stun profile also serves as the resting profile that ResetCameraNoise switches back
        // to.
        shakeProfile = Resources.Load<NoiseSettings>("6DShakeCamera");
        stunProfile = Resources.Load<NoiseSettings>("HandheldNormalMild");
        cinemachineBasicMultiChannelPerlin.NoiseProfile = stunProfile;
        // Input stays off until Init enables it.
        ManageCameraControls(false);
    }

    void Start()
    {   
        if (isLocalPlayer)
        {
            LoadSensitivity();
        }
    }

    public async void LoadSensitivity()
    {
        if (!_controller) return;
        SetSensitivity(await SaveService.Client.Load<float>("SENSITIVITY"));
    }

    public void SetSensitivity(float t)
    {
        // Turns the saved 0–1 setting into a gain between 0.1 and 5.
        var val = t.Remap(0, 1, 0.1f, 5);
        _controller.Controllers[0].Input.Gain = val;
        // The second axis gets the negated gain, so it turns the opposite way from the first at
        // the same strength.
        _controller.Controllers[1].Input.Gain = -val;
    }

    void OnCameraStatusChanged(bool active)
    {
        ManageCameraControls(active);

        if (!active)
        {
            // When movement is switched off, the local player is also put into FPS mode.
            Player.LocalPlayer.SetFPSMode(true,true);
        }
    }

    public void ManageCameraControls(bool active)
    {
        // Before Init any request applies; after Init an enable request is dropped while
        // IsMouvementEnabled is false.
        if (isInit && active)
        {
            if (!IsMouvementEnabled) return;
        }
        _controller.Controllers.ForEach(x =>
        {
            x.Enabled = active;
        });
    }


    private void OnDisable()
    {
        onCameraStatusChanged -= OnCameraStatusChanged;
    }
    private void OnEnable()
    {
        onCameraStatusChanged += OnCameraStatusChanged;
    }

    public override void OnStartClient()
    {
        base.OnStartClient();

        // Only the local player's FPS camera gets priority 10, so Cinemachine prefers it over
        // cameras left at 0.
        if (isLocalPlayer && isFPS)
        {
            vCam.Priority = 10;
        }
        else
        {
            vCam.Priority = 0;
        }
    }

    public void Init()
    {
        // Controls are enabled before isInit is set, so this first enable skips the
        // IsMouvementEnabled check.
        ManageCameraControls(true);
        isInit = true;
    }

    void Update()
    {
        if (!isInit) return;
        Zoom();

    }

    public void StartZoom()
    {
        elapsedTimeFov = 0.0f;
        // Starting from the current FOV lets a zoom reversed midway continue from where it is.
        currentFov = vCam.Lens.FieldOfView;
        targetFov = zoomedFov;
        zoomed = true;
    }

    public void StopZoom()
    {
        elapsedTimeFov = 0.0f;
        currentFov = vCam.Lens.FieldOfView;
        targetFov = baseFov;
        zoomed = false;
    }

    public void Zoom()
    {
        // Mathf.Lerp clamps t, so with zoomSpeed 4 the FOV lands exactly on the target after 0.25
        // s; targetFov then returns to -1 and updates stop.
        if (targetFov > -1)
        {
            elapsedTimeFov += Time.deltaTime;
            var t = elapsedTimeFov * zoomSpeed;
            var fov = Mathf.Lerp(currentFov, targetFov, t);
            vCam.Lens.FieldOfView = fov;
            if (t >= 1)
            {
                targetFov = -1;
                elapsedTimeFov = 0;
            }
        }

    }

    public void SetCameraMouvementStatus(bool enabled)
    {
        onCameraStatusChanged?.Invoke(enabled);
    }

    /// <summary>
    /// The local isInfinit shadows the field. A plain shake fades the given gains to zero and then
    /// resets. A stun shake fades and then starts a stun of amplitude 5 and frequency 0.5, lasting
    /// 2.5 s if isloaded and 4.5 s otherwise. An infinite shake ramps from the current gains up to
    /// the targets and holds them until StopCameraShake.
    /// </summary>
    public void StartShakeCamera(float amplitudeGain,float frequencyGain, float time, bool isStun, bool isloaded, bool isInfinit = false)
    {
        targetIntensity = amplitudeGain;
        totalTime = time;
        currentTime = 0;
        targetFrequencyGain = frequencyGain;
        cinemachineBasicMultiChannelPerlin.NoiseProfile = shakeProfile;
        // Read after the profile swap but before any gain changes, as the start point for the
        // infinite ramp.
        startingIntensity = cinemachineBasicMultiChannelPerlin.AmplitudeGain;
        startingFrequencyGain = cinemachineBasicMultiChannelPerlin.FrequencyGain;

        if (shakeCo != null)
        {
            StopCoroutine(shakeCo);
        }

        if (!isInfinit && !isStun)
        {
            // The callback runs after ShakeCoroutine has cleared shakeCo, so storing the reset
            // coroutine here keeps it stoppable.
            shakeCo = StartCoroutine(ShakeCoroutine(()=>
            {
                shakeCo = StartCoroutine(ResetCameraNoise());
            }));
        }
        else if (isStun && !isInfinit)
        {
            shakeCo = StartCoroutine(ShakeCoroutine(()=>
            {
                StartStunCamera(5,0.5f, isloaded ? 2.5f : 4.5f);
            }));
        }
        else
        {
            shakeCo = StartCoroutine(InfiniteShakeCoroutine(() =>
            {
            }));
        }
       
    }

    public void StopCameraShake()
    {
        // Zeroing the targets and restarting from time 0 hands the noise to ResetCameraNoise,
        // which eases it back to rest.
        isInfinit = false;
        targetIntensity = 0;
        totalTime = 0;
        currentTime = 0;
        targetFrequencyGain = 0;
        if (shakeCo != null)
        {
            StopCoroutine(shakeCo);
        }
        shakeCo = StartCoroutine(ResetCameraNoise());
    }

    System.Collections.IEnumerator ShakeCoroutine(Action callBack)
    {
        // If totalTime is 0 the loop is skipped and the callback runs at once.
        while (currentTime < totalTime)
        {
            currentTime += Time.deltaTime;
            // With targetIntensity 2 and totalTime 0.5, the amplitude is 1 after 0.25 s and 0 at
            // the end.
            cinemachineBasicMultiChannelPerlin.AmplitudeGain = Mathf.Lerp(targetIntensity, 0, (currentTime / totalTime));
            cinemachineBasicMultiChannelPerlin.FrequencyGain = Mathf.Lerp(targetFrequencyGain, 0, (currentTime / totalTime));

            yield return null;
        }

        shakeCo = null;
        callBack();
    }

    System.Collections.IEnumerator InfiniteShakeCoroutine(Action callback)
    {
        while (currentTime < totalTime)
        {
            currentTime += Time.deltaTime;
            cinemachineBasicMultiChannelPerlin.AmplitudeGain = Mathf.Lerp(startingIntensity, targetIntensity, (currentTime / totalTime));
            cinemachineBasicMultiChannelPerlin.FrequencyGain = Mathf.Lerp(startingFrequencyGain, targetFrequencyGain, (currentTime / totalTime));

            yield return null;
        }
        shakeCo = null;
        callback();
    }

    System.Collections.IEnumerator StunShakeCamera(Action callback)
    {
        // The stun uses its own profile and a fixed frequency; only the amplitude is animated.
        cinemachineBasicMultiChannelPerlin.NoiseProfile = stunProfile;
        cinemachineBasicMultiChannelPerlin.FrequencyGain = stunFrequencyGain;

        while (stunCurrentTime < stunTotalTime)
        {
            // The first half ramps amplitude from 0 up to the target. The second half goes from
            // twice the target down to 0 over the whole duration. At the midpoint Lerp(2A, 0, 0.5)
            // gives A, so the curve is continuous there.
            var middle = stunTotalTime / 2;
            if(stunCurrentTime < middle)
            {
                stunCurrentTime += Time.deltaTime;
                cinemachineBasicMultiChannelPerlin.AmplitudeGain = Mathf.Lerp(0, stunTargetIntensity, (stunCurrentTime / middle));
            }
            else if(stunCurrentTime < stunTotalTime)
            {
                stunCurrentTime += Time.deltaTime;
                cinemachineBasicMultiChannelPerlin.AmplitudeGain = Mathf.Lerp(stunTargetIntensity * 2, 0, stunCurrentTime / stunTotalTime);
            }
            yield return null;
        }

        shakeCo = null;
        callback();
    }

    public void StartStunCamera(float amplitudeGain, float frequencyGain, float time)
    {
        stunTargetIntensity = amplitudeGain;
        stunTotalTime = time;
        stunCurrentTime = 0;
        stunFrequencyGain = frequencyGain;
        if (shakeCo != null)
        {
            StopCoroutine(shakeCo);
        }

        shakeCo = StartCoroutine(StunShakeCamera(()=>
        {
            shakeCo = StartCoroutine(ResetCameraNoise());
        }));
    }

    System.Collections.IEnumerator ResetCameraNoise()
    {
        resetElapsedTime = 0;

        cinemachineBasicMultiChannelPerlin.NoiseProfile = stunProfile;

        while (resetElapsedTime < resetTotalTime)
        {
            resetElapsedTime += Time.deltaTime;
            // Each frame lerps from the value it set the frame before, so gains close on frequency
            // 1 and amplitude 0.5 faster than linearly, and reach them once the fraction hits 1
            // after 0.6 s.
            cinemachineBasicMultiChannelPerlin.FrequencyGain = Mathf.Lerp(cinemachineBasicMultiChannelPerlin.FrequencyGain, 1,(resetElapsedTime / resetTotalTime));
            cinemachineBasicMultiChannelPerlin.AmplitudeGain = Mathf.Lerp(cinemachineBasicMultiChannelPerlin.AmplitudeGain, 0.5f,(resetElapsedTime / resetTotalTime));
            yield return null;
        }
        shakeCo = null;
    }

    public void SetPan(float value)
    {
        // Sets the pan axis value directly, looking up the component on every call.
        GetComponent<CinemachinePanTilt>().PanAxis.Value = value;
    }
    
    public void SetTilt(float value)
    {
        GetComponent<CinemachinePanTilt>().TiltAxis.Value = value;
    }
}
