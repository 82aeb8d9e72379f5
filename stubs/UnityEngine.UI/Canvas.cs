// Stands in for Unity UI: Canvas and CanvasGroup, which hold their sorting, alpha and interaction flags.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }

        /// <summary>
        /// Walks every ancestor, because this stub has no ignoreParentGroups, which in Unity stops
        /// the walk.
        /// </summary>
        internal static bool Allows(Transform t, System.Func<CanvasGroup, bool> flag)
        {
            for (; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !flag(g)) return false;
                }
            }
            return true;
        }
    }
}
