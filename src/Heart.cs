/*
 * Sets the opacity of one life icon each frame from the current user's life count and refill
 * progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class Heart : MonoBehaviour
{
    //=====================================================
    private Image image;
    public int number;
    private Color color;
    //=====================================================
    void Awake()
    {
        image = GetComponent<Image>();
        color = image.color;
        color.a = 1f;
        image.color = color;
    }
    void Update()
    {
        color = image.color;
        // When the life system is full, every icon is opaque whatever its number.
        if (CurrentUser.main.lifeSystem.IsFull())
        {
            color.a = 1f;
        }
        else if (number < CurrentUser.main[ItemID.life])
        {
            color.a = 1f;
        }
        else if (number > CurrentUser.main[ItemID.life])
        {
            color.a = 0f;
        }
        else
        {
            // This is the icon whose number equals the life count. With 3 lives, icons 0 to 2 are
            // opaque, icon 3 fades in with refill progress, and icon 4 is transparent.
            color.a = CurrentUser.main.lifeSystem.GetLifeProgression();
        }
        image.color = color;
    }
}
