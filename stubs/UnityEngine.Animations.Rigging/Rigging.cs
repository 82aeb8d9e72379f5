// Stands in for Unity's Animation Rigging: rigs and constraints holding their weights and data. Nothing is posed.
using System.Collections.Generic;

namespace UnityEngine.Animations.Rigging
{
    public class Rig : MonoBehaviour
    {
        float w = 1;
        public float weight { get => w; set => w = Mathf.Clamp01(value); }
    }

    public class RigLayer
    {
        public Rig rig;
        public bool active = true;
        public RigLayer(Rig rig, bool active = true) => (this.rig, this.active) = (rig, active);
    }

    public class RigBuilder : MonoBehaviour
    {
        public List<RigLayer> layers = new List<RigLayer>();
        /// <summary>
        /// Always true and builds nothing, where the real RigBuilder builds the rig's animation
        /// graph.
        /// </summary>
        public bool Build() => true;
    }

    public struct WeightedTransform
    {
        public Transform transform;
        public float weight;
        public WeightedTransform(Transform transform, float weight) => (this.transform, this.weight) = (transform, weight);
    }

    /// <summary>
    /// A List-based class here, so edits show through shared references; the real one is a struct
    /// capped at eight entries.
    /// </summary>
    public class WeightedTransformArray : List<WeightedTransform>
    {
        public WeightedTransformArray() { }
        public WeightedTransformArray(int size) : base(new WeightedTransform[size]) { }
        public float GetWeight(int i) => this[i].weight;
        public void SetWeight(int i, float w) => this[i] = new WeightedTransform(this[i].transform, w);
    }

    public abstract class RigConstraint<TData> : MonoBehaviour where TData : new()
    {
        float w = 1;
        public TData data = new TData();
        public float weight { get => w; set => w = Mathf.Clamp01(value); }
    }

    public class MultiAimConstraintData
    {
        public Transform constrainedObject;
        public WeightedTransformArray sourceObjects = new WeightedTransformArray();
        public Vector3 offset;
        public Vector2 limits = new Vector2(-180, 180);
    }

    public class TwoBoneIKConstraintData
    {
        public Transform root, mid, tip, target, hint;
        public float targetPositionWeight = 1, targetRotationWeight = 1, hintWeight = 1;
    }

    public class MultiParentConstraintData
    {
        public Transform constrainedObject;
        public WeightedTransformArray sourceObjects = new WeightedTransformArray();
    }

    public class MultiAimConstraint : RigConstraint<MultiAimConstraintData> { }
    public class TwoBoneIKConstraint : RigConstraint<TwoBoneIKConstraintData> { }
    public class MultiParentConstraint : RigConstraint<MultiParentConstraintData> { }
}
