using UnityEngine;

public class UnlockByPaintingEvent : MonoBehaviour
{
    public int paintingIndex;

    // Start is called before the first frame update
    void Start()
    {
        // Hidden until the saved index passes paintingIndex, so at index 2 a saved 2 still hides
        // it.
        if(PlayerPrefs.GetInt("CURRENT_PAINTING_INDEX",0) <= paintingIndex)
        {
            gameObject.SetActive(false);
        }
    }
}
