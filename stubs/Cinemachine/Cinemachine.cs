// Stands in for Cinemachine: virtual cameras with priorities, lens, noise and axes; the input axis controller turns the axes with the Look action; the brain puts the Unity camera where the live one is.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView, NearClipPlane, FarClipPlane, Dutch;
        public static LensSettings Default => new LensSettings { FieldOfView = 60, NearClipPlane = 0.1f, FarClipPlane = 5000 };
    }

    public struct CameraTarget
    {
        public Transform TrackingTarget, LookAtTarget;
        public bool CustomLookAtTarget;
    }

    public struct InputAxis
    {
        public float Value, Center;
        public Vector2 Range;
        public bool Wrap;
        public static InputAxis DefaultMomentary => new InputAxis { Range = new Vector2(-1, 1) };
    }

    public class NoiseSettings : ScriptableObject { }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int Priority;
        public virtual Transform Follow { get; set; }
        public virtual Transform LookAt { get; set; }
    }

    public class CinemachineCamera : CinemachineVirtualCameraBase
    {
        public LensSettings Lens = LensSettings.Default;
        public CameraTarget Target;
        public override Transform Follow { get => Target.TrackingTarget; set => Target.TrackingTarget = value; }
        public override Transform LookAt { get => Target.CustomLookAtTarget ? Target.LookAtTarget : Target.TrackingTarget; set => (Target.CustomLookAtTarget, Target.LookAtTarget) = (true, value); }

        /// <summary>
        /// Pose ignores RadialAxis, so the orbit distance is always Radius. In Cinemachine the
        /// radial axis value scales the orbit radius.
        /// </summary>
        internal void Pose()
        {
            var pt = GetComponent<CinemachinePanTilt>();
            if (pt) transform.rotation = Quaternion.Euler(pt.TiltAxis.Value, pt.PanAxis.Value, 0);
            var orbit = GetComponent<CinemachineOrbitalFollow>();
            if (orbit && Follow)
            {
                var rot = Quaternion.Euler(orbit.VerticalAxis.Value, orbit.HorizontalAxis.Value, 0);
                transform.position = Follow.position + Follow.rotation * orbit.TargetOffset - rot * Vector3.forward * orbit.Radius;
                transform.rotation = rot;
            }
            else if (Follow) transform.position = Follow.position;
            if (LookAt && LookAt != Follow) transform.LookAt(LookAt);
        }
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public NoiseSettings NoiseProfile;
        public Vector3 PivotOffset;
        public float AmplitudeGain = 1, FrequencyGain = 1;
    }

    public class CinemachinePanTilt : MonoBehaviour
    {
        public InputAxis PanAxis = new InputAxis { Range = new Vector2(-180, 180), Wrap = true };
        public InputAxis TiltAxis = new InputAxis { Range = new Vector2(-70, 70) };
    }

    public class CinemachineOrbitalFollow : MonoBehaviour
    {
        public Vector3 TargetOffset;
        public float Radius = 10;
        public InputAxis HorizontalAxis = new InputAxis { Range = new Vector2(-180, 180), Wrap = true };
        public InputAxis VerticalAxis = new InputAxis { Value = 17.5f, Range = new Vector2(-10, 45), Center = 17.5f };
        public InputAxis RadialAxis = new InputAxis { Value = 1, Range = new Vector2(1, 1), Center = 1 };
    }

    public class CinemachineInputAxisController : MonoBehaviour
    {
        public class Reader
        {
            public float Gain = 1;
        }

        public class Controller
        {
            public string Name;
            public bool Enabled = true;
            public Reader Input = new Reader();
        }

        public List<Controller> Controllers = new List<Controller>
        {
            new Controller { Name = "Look X (Pan)" },
            new Controller { Name = "Look Y (Tilt)", Input = new Reader { Gain = -1 } },
        };

        // The player's Look input turns the axes of this camera's rig: x the first (pan, orbit), y the second (tilt, height).
        void Update()
        {
            var look = UnityEngine.InputSystem.InputAction.Find("Look");
            if (look == null) return;
            var d = look.ReadValue<Vector2>();
            var pt = GetComponent<CinemachinePanTilt>();
            var orbit = GetComponent<CinemachineOrbitalFollow>();
            if (pt) (pt.PanAxis, pt.TiltAxis) = (Drive(pt.PanAxis, 0, d.x), Drive(pt.TiltAxis, 1, d.y));
            if (orbit) (orbit.HorizontalAxis, orbit.VerticalAxis) = (Drive(orbit.HorizontalAxis, 0, d.x), Drive(orbit.VerticalAxis, 1, d.y));
        }

        InputAxis Drive(InputAxis axis, int i, float input)
        {
            if (!Controllers[i].Enabled || input == 0) return axis;
            float v = axis.Value + input * Controllers[i].Input.Gain, span = axis.Range.y - axis.Range.x;
            axis.Value = axis.Wrap ? Mathf.Repeat(v - axis.Range.x, span) + axis.Range.x : Mathf.Clamp(v, axis.Range.x, axis.Range.y);
            return axis;
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineVirtualCameraBase ActiveVirtualCamera { get; private set; }

        /// <summary>
        /// The highest-priority active camera takes over in the same frame with no blend.
        /// Cinemachine's brain blends between cameras with its default blend unless a cut is set.
        /// </summary>
        void LateUpdate()
        {
            CinemachineVirtualCameraBase best = null;
            foreach (var v in FindObjectsByType<CinemachineVirtualCameraBase>(FindObjectsSortMode.None))
                if (v.isActiveAndEnabled && (!best || v.Priority > best.Priority || v.Priority == best.Priority && v == ActiveVirtualCamera)) best = v;
            ActiveVirtualCamera = best;
            if (best is not CinemachineCamera cam) return;
            cam.Pose();
            transform.SetPositionAndRotation(cam.transform.position, cam.transform.rotation);
            var c = GetComponent<Camera>();
            if (c) (c.fieldOfView, c.nearClipPlane, c.farClipPlane) = (cam.Lens.FieldOfView, cam.Lens.NearClipPlane, cam.Lens.FarClipPlane);
        }
    }
}
