// Stands in for TextMesh Pro: text components that hold their text and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";

        public virtual string text { get => m_text; set => m_text = value ?? ""; }    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
