// Stands in for Unity's UnityEngine.Rendering: post-processing volumes holding their values. Nothing is drawn.
namespace UnityEngine.Rendering
{
    public class VolumeProfile : ScriptableObject { }

    public class Volume : MonoBehaviour
    {
        public bool isGlobal = true;
        public float weight = 1, priority;
        public VolumeProfile profile, sharedProfile;
    }
}
