// Stand-in for the Unity engine's UI Text: a graphic whose text, when it changes, shows as a `[text] <path>: <value>` line.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = "";

        public virtual string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text != value)
                {
                    m_Text = value;
                    Show(this, value);
                    SetVerticesDirty();
                }
            }
        }

        // Prints a text's new value with its rich-text tags stripped (also used by TextMeshProUGUI).
        internal static void Show(Component _text, string _value)
        {
            Runtime.Print("[text] " + Runtime.PathOf(_text.transform) + ": " + Runtime.StripTags(_value));
        }
    }
}
