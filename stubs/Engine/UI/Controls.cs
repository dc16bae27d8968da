// Stand-in for the Unity engine's UI controls: Selectable, Button, InputField (with the text component it fills), Slider, and LayoutGroup (which lays nothing out here).
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        public Text textComponent;

        // What is typed shows in the text component.
        public string text
        {
            get => m_Text;
            set { m_Text = value ?? ""; if (textComponent) textComponent.text = m_Text; }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp01(value);
        }
    }

    public class LayoutGroup : UIBehaviour
    {
    }
}
