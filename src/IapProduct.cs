/*
 * Button-facing component that buys one configured product id through a Purchaser, and plays a
 * purchase sound first when an AudioAssistant instance exists.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IapProduct : MonoBehaviour
{
    [SerializeField] private Purchaser purchaser;
    [SerializeField] private string productId;
    
    public void BuyProduct()
    {
        // With no Inspector reference, the scene is searched and the result is cached in the field
        // for later clicks; if no Purchaser is found, nothing happens.
        if (purchaser == null)
        {
            Debug.LogWarning("Purchaser reference is not dragged in this iap product. " +
                             "Setting up in code. " +
                             "<color=red><b>Warning</b></color> : This function uses " +
                             "FindObjectOfType<Purchaser>. " +
                             "<color=green><b>Suggestion</b></color> : Drag the reference of" +
                             " purchaser to this iap product.");
            purchaser = FindObjectOfType<Purchaser>();
        }

        if (purchaser != null)
        {
            if (AudioAssistant.Instance)
            {
                AudioAssistant.Instance.PlayPurchase();
            }
            
            purchaser.BuyProductID(productId);
        }
    }
}
