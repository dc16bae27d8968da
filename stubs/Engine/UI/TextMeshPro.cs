// Stand-in for the TextMesh Pro UI text (TMPro): a graphic whose text, when it changes, shows as a `[text] <path>: <value>` line.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] protected string m_text = "";

        public string text
        {
            get => m_text;
            set
            {
                value = value ?? "";
                if (m_text != value)
                {
                    m_text = value;
                    Text.Show(this, value);
                    SetVerticesDirty();
                }
            }
        }
    }
}
