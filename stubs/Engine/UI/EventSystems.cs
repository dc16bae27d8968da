// Stand-in for the Unity engine's UI event system (UnityEngine.EventSystems): UIBehaviour and EventSystem.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        // No touch lands on the UI here: taps reach the world, and buttons are pressed by the example's click.
        public bool IsPointerOverGameObject() => false;
    }
}
