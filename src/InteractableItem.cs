/*
 * Replaces the inspector messages with the speeches of the prop matching id. If no prop matches,
 * it logs a warning tied to this object and keeps the inspector messages.
 */
using UnityEngine;

public class InteractableItem : MonoBehaviour
{
    public string id;
    [TextArea(1, 5)]
    public string[] messages;
    public Transform movePoint;
    public AnimationClip animationClip;

    // Start is called before the first frame update
    void Start()
    {
        var prop = DB_InteractableProp.Instance.GetProp(id);
        if (prop != null)
            messages = prop.speeches;
        else
        {
            Debug.LogWarning("No prop found, id : " + id, gameObject);
        }
    }
}
