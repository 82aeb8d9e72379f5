// Stands in for Unity Splines: Bezier splines through knots, evaluated by length (zero tangents give straight segments).
using System.Collections.Generic;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    public struct BezierKnot
    {
        public float3 Position, TangentIn, TangentOut;
        public Quaternion Rotation;
        public BezierKnot(float3 position) : this(position, default, default, Quaternion.identity) { }
        public BezierKnot(float3 position, float3 tangentIn, float3 tangentOut, Quaternion rotation) => (Position, TangentIn, TangentOut, Rotation) = (position, tangentIn, tangentOut, rotation);
    }

    public class Spline
    {
        public List<BezierKnot> Knots = new List<BezierKnot>();
        public bool Closed;
        public int Count => Knots.Count;
        public BezierKnot this[int i] { get => Knots[i]; set => Knots[i] = value; }
        public void Add(BezierKnot knot) => Knots.Add(knot);
        public void Clear() => Knots.Clear();

        static Quaternion Rot(Quaternion q) => q.x == 0 && q.y == 0 && q.z == 0 && q.w == 0 ? Quaternion.identity : q;
        int Curves => Closed ? Count : Count - 1;
        (Vector3, Vector3, Vector3, Vector3) Curve(int i)
        {
            BezierKnot a = Knots[i], b = Knots[(i + 1) % Count];
            return (a.Position, a.Position + Rot(a.Rotation) * a.TangentOut, b.Position + Rot(b.Rotation) * b.TangentIn, b.Position);
        }
        static Vector3 Point((Vector3 a, Vector3 b, Vector3 c, Vector3 d) k, float u)
        {
            float s = 1 - u;
            return s * s * s * k.a + 3 * s * s * u * k.b + 3 * s * u * u * k.c + u * u * u * k.d;
        }
        float CurveLength(int i)
        {
            float l = 0;
            for (int j = 0; j < 16; j++) l += Vector3.Distance(Point(Curve(i), j / 16f), Point(Curve(i), (j + 1) / 16f));
            return l;
        }
        public float GetLength()
        {
            float l = 0;
            for (int i = 0; i < Curves; i++) l += CurveLength(i);
            return l;
        }
        float Locate(float t, out int i)
        {
            float d = Mathf.Clamp01(t) * GetLength(), l = 0;
            for (i = 0; i < Curves - 1 && d > (l = CurveLength(i)); i++) d -= l;
            l = CurveLength(i);
            return l > 0 ? Mathf.Clamp01(d / l) : 0;
        }

        public float3 EvaluatePosition(float t)
        {
            if (Count < 2) return Count == 0 ? default : Knots[0].Position;
            float u = Locate(t, out int i);
            return Point(Curve(i), u);
        }
        public float3 EvaluateTangent(float t)
        {
            if (Count < 2) return default;
            float u = Locate(t, out int i), s = 1 - u;
            var (a, b, c, d) = Curve(i);
            Vector3 v = 3 * s * s * (b - a) + 6 * s * u * (c - b) + 3 * u * u * (d - c);
            return v.sqrMagnitude > 1e-10f ? v : d - a;
        }
        public float3 EvaluateUpVector(float t)
        {
            if (Count < 2) return Count == 0 ? Vector3.up : Rot(Knots[0].Rotation) * Vector3.up;
            float u = Locate(t, out int i);
            return Vector3.Slerp(Rot(Knots[i].Rotation) * Vector3.up, Rot(Knots[(i + 1) % Count].Rotation) * Vector3.up, u);
        }
    }

    public class SplineContainer : MonoBehaviour
    {
        public List<Spline> Splines = new List<Spline> { new Spline() };
        public Spline Spline { get => Splines[0]; set => Splines[0] = value; }
        public float3 EvaluatePosition(float t) => transform.TransformPoint(Spline.EvaluatePosition(t));
    }
}
