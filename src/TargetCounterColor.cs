/*
 * Goal counter that pictures its target colour with a chip sprite. Setting color stores the value
 * and swaps the icon to one of six serialized sprites. The new keyword hides the base
 * TargetCounter member, so this setter runs only through a TargetCounterColor reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetCounterColor : TargetCounter
{
    [SerializeField]
    private Sprite blueChipSprite;
    [SerializeField]
    private Sprite redChipSprite;
    [SerializeField]
    private Sprite yellowChipSprite;
    [SerializeField]
    private Sprite greenChipSprite;
    [SerializeField]
    private Sprite orangeChipSprite;
    [SerializeField]
    private Sprite purpleChipSprite;

    private ItemColor _color;
    [SerializeField]
    private Image icon;
    
    public new ItemColor color
    {
        get
        {
            return _color;
        }

        set
        {
            _color = value;
            // The switch runs once per SetSpriteColor child, inactive ones included, and sets the
            // same sprite each time. With no such child, the icon is not changed at all.
            foreach (SetSpriteColor setSpriteColor in GetComponentsInChildren<SetSpriteColor>(true))
            {
                // A colour outside these six cases leaves the icon as it was.
                switch (_color)
                {
                    case ItemColor.Blue:
                        icon.sprite = blueChipSprite;
                        break;
                    case ItemColor.Red:
                        icon.sprite = redChipSprite;
                        break;
                    case ItemColor.Yellow:
                        icon.sprite = yellowChipSprite;
                        break;
                    case ItemColor.Green:
                        icon.sprite = greenChipSprite;
                        break;
                    case ItemColor.Orange:
                        icon.sprite = orangeChipSprite;
                        break;
                    case ItemColor.Purple:
                        icon.sprite = purpleChipSprite;
                        break;
                }
            }
        }
    }
}
