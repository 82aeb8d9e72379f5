// Stands in for Unity: Mathf, Random, AnimationCurve and Keyframe.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only part of Unity's Mathf is here; members such as Log10 and PerlinNoise are absent.
    /// </summary>
    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Tan(float f) => MathF.Tan(f);
        public static float Asin(float f) => MathF.Asin(f);
        public static float Acos(float f) => MathF.Acos(f);
        public static float Atan(float f) => MathF.Atan(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Abs(float f) => MathF.Abs(f);
        public static int Abs(int i) => Math.Abs(i);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Exp(float p) => MathF.Exp(p);
        public static float Log(float f) => MathF.Log(f);
        public static float Log(float f, float p) => MathF.Log(f, p);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Min(params float[] v) { var m = v.Length > 0 ? v[0] : 0; foreach (var f in v) m = Min(m, f); return m; }
        public static int Min(params int[] v) { var m = v.Length > 0 ? v[0] : 0; foreach (var f in v) m = Min(m, f); return m; }
        public static float Max(params float[] v) { var m = v.Length > 0 ? v[0] : 0; foreach (var f in v) m = Max(m, f); return m; }
        public static int Max(params int[] v) { var m = v.Length > 0 ? v[0] : 0; foreach (var f in v) m = Max(m, f); return m; }
        public static float Floor(float f) => MathF.Floor(f);
        public static float Ceil(float f) => MathF.Ceiling(f);
        public static float Round(float f) => MathF.Round(f);
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static float Sign(float f) => f >= 0 ? 1f : -1f;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
        public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;
        public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = t * t * (3f - 2f * t); return from + (to - from) * t; }
        public static bool Approximately(float a, float b) => Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8);
        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
        public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Abs(t - length); }
        public static float MoveTowards(float current, float target, float maxDelta) => Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;

        public static float DeltaAngle(float current, float target)
        {
            var d = Repeat(target - current, 360f);
            return d > 180f ? d - 360f : d;
        }

        public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);

        /// <summary>
        /// maxSpeed and deltaTime must always be passed here, unlike Unity, whose SmoothDamp
        /// overloads let them default to Mathf.Infinity and Time.deltaTime.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = Max(1e-4f, smoothTime);
            var w = 2f / smoothTime;
            var k = w * deltaTime;
            var decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            var maxOffset = maxSpeed * smoothTime;
            var offset = Clamp(current - target, -maxOffset, maxOffset);
            var goal = target;
            target = current - offset;
            var temp = (velocity + w * offset) * deltaTime;
            velocity = (velocity - w * temp) * decay;
            var result = target + (offset + temp) * decay;
            if (goal - current > 0 == result > goal)
            {
                result = goal;
                velocity = 0;
            }
            return result;
        }
    }

    public static class Random
    {
        /// <summary>
        /// The numbers come from System.Random, so a sequence seeded through InitState does not
        /// match the one Unity gives for the same seed, since Unity uses its own xorshift
        /// generator.
        /// </summary>
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        public static int Range(int min, int max) => min < max ? min + rng.Next(max - min) : min > max ? min - rng.Next(min - max) : min;
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 v;
                do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do v = insideUnitSphere; while (v.sqrMagnitude < 1e-4f);
                return v.normalized;
            }
        }

        public static Quaternion rotation
        {
            get
            {
                float u = value, v = value * 2f * Mathf.PI, w = value * 2f * Mathf.PI, a = MathF.Sqrt(1f - u), b = MathF.Sqrt(u);
                return new Quaternion(a * MathF.Sin(v), a * MathF.Cos(v), b * MathF.Sin(w), b * MathF.Cos(w));
            }
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> list = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public Keyframe[] keys
        {
            get => list.ToArray();
            set
            {
                list.Clear();
                list.AddRange(value ?? Array.Empty<Keyframe>());
                list.Sort((p, q) => p.time.CompareTo(q.time));
            }
        }

        public int length => list.Count;
        public Keyframe this[int i] => list[i];

        public int AddKey(Keyframe k)
        {
            var i = list.FindIndex(p => p.time >= k.time);
            if (i >= 0 && list[i].time == k.time)
                return -1;
            if (i < 0)
                i = list.Count;
            list.Insert(i, k);
            return i;
        }

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        public float Evaluate(float t)
        {
            if (list.Count == 0)
                return 0;
            if (t <= list[0].time)
                return list[0].value;
            var last = list[list.Count - 1];
            if (t >= last.time)
                return last.value;
            var i = list.FindIndex(p => p.time > t);
            Keyframe a = list[i - 1], b = list[i];
            var dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
                return a.value;
            var s = (t - a.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (3 * s2 - 2 * s3) * b.value + (s3 - s2) * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            var k = t1 == t0 ? 0 : (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, 0, k), new Keyframe(t1, v1, k, 0));
        }

        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
        public static AnimationCurve Constant(float t0, float t1, float v) => new AnimationCurve(new Keyframe(t0, v), new Keyframe(t1, v));
    }
}
