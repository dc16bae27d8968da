/*
 * Each time the object is enabled, it shows a product's store-localized price string in a Text, or
 * a dash when the Purchaser returns no product.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class LocalizedPrice : MonoBehaviour
{
    [SerializeField] private Purchaser purchaser;
    [SerializeField] private string productId;
    [SerializeField] private string usdPrice;
    [SerializeField] private Text priceText;

    void OnEnable()
    {
        // Until purchasing finishes initializing, GetProduct returns null, so an early enable
        // shows the dash until the object is enabled again.
        Product product = purchaser.GetProduct(productId);
        if (product != null)
        {
            var metadata = product.metadata;
            priceText.text = metadata.localizedPriceString;
        }
        else
        {
            priceText.text = "-";
        }
    }
}
