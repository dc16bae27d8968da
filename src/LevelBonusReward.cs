/*
 * Shows one reward entry: an item sprite plus either a coin text or an "x"-prefixed amount, chosen
 * by which argument is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBonusReward : MonoBehaviour
{
    [SerializeField]
    Image rewardImage = default;
    
    [SerializeField]
    Text coinAmount = default;
    
    [SerializeField]
    Text amount = default;
    
    
    public void Refresh()
    {
        gameObject.SetActive(false);
    }

    public void SetUp(Sprite _itemSprite ,string _amount, string _coinAmount)
    {
        rewardImage.sprite = _itemSprite;

        // If both strings are empty, the coin branch wins. If neither is empty, both texts keep
        // their earlier content and visibility.
        if (_amount == string.Empty)
        {
            amount.gameObject.SetActive(false);
            coinAmount.text = _coinAmount;
            coinAmount.gameObject.SetActive(true);
        }
        else if (_coinAmount == string.Empty)
        { 
            coinAmount.gameObject.SetActive(false);
            amount.text = "x" + _amount;
            amount.gameObject.SetActive(true); 
        }
        gameObject.SetActive(true);
    }

}
