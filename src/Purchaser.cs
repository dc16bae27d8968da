/*
 * Connects the game to Unity IAP: it registers the product id lists with a configuration builder,
 * starts purchasing, and keeps the returned controller and extension provider in static fields
 * shared by every instance. Other scripts read product metadata through GetProduct and start
 * purchases through BuyProductID. The store answers through ProcessPurchase, which passes the id
 * to ProcessSuccessfulPurchase. That method adds the rewards to CurrentUser.main, plays sounds and
 * a fly effect, saves the profile and closes both store panels. A test flag skips the store and
 * grants rewards at once.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Each id here is registered as Consumable, so it can be bought again and again; an id added
    /// here also needs a matching case in ProcessSuccessfulPurchase, or its purchase only logs an
    /// unrecognized-product message.
    /// </summary>
    public static string[] kProductIDConsumables =
    {
        "neko3_1000coin",
        "neko3_110000coin",
        "neko3_12000coin",
        "neko3_53000coin",
        "neko3_5500coin",
        "neko3_catbagpack",
        "neko3_kittenpack",
        "neko3_starterpack",
        "neko3_treasurechest",
        "neko3_vaultnormal",
        "neko3_vaultoffer",
    };

    /// <summary>
    /// Empty arrays make the matching registration loops in InitializePurchasing run zero times.
    /// </summary>
    public static string[] kProductIDNonConsumables = new string[0];

    public static string[] kProductIDSubscriptions = new string[0];

    /// <summary>
    /// Parallel by index to kProductIDSubscriptions: this array and the Google Play one must be at
    /// least as long as that array, or building the IDs for a subscription throws
    /// IndexOutOfRangeException.
    /// </summary>
    private static string[] kProductNameAppleSubscriptions = new string[0];

    // Google Play Store identifiers
    private static string[] kProductNameGooglePlaySubscriptions = new string[0];

    /// <summary>
    /// When set, Start skips initialization and BuyProductID grants the rewards at once without
    /// contacting any store.
    /// </summary>
    [SerializeField] private bool testFunction;
    /// <summary>
    /// fieldStore and store are checked with activeInHierarchy to choose which panel plays the
    /// reward fly effect.
    /// </summary>
    [SerializeField] private GameObject fieldStore;
    [SerializeField] private GameObject store;
    /// <summary>
    /// Static, so the controller is shared by every Purchaser; a later instance's Start finds it
    /// set and does not initialize again.
    /// </summary>
    private static IStoreController m_StoreController;

    // The store-specific Purchasing subsystems.
    private static IExtensionProvider m_StoreExtensionProvider;

    private void Start()
    {
        if (m_StoreController == null && !testFunction)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // If already initialized, don't need to init again.
        if (IsInitialized())
        {
            return;
        }

        // StandardPurchasingModule picks the store for the running platform; the builder collects
        // every product definition before Initialize is called.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add products from lists
        for (int i = 0; i < kProductIDConsumables.Length; i++)
        {
            builder.AddProduct(kProductIDConsumables[i], ProductType.Consumable);
        }

        for (int i = 0; i < kProductIDNonConsumables.Length; i++)
        {
            builder.AddProduct(kProductIDNonConsumables[i], ProductType.NonConsumable);
        }

        for (int i = 0; i < kProductIDSubscriptions.Length; i++)
        {
            // each subscription is registered with its store-specific name.
            builder.AddProduct(kProductIDSubscriptions[i], ProductType.Subscription, new IDs
            {
                {kProductNameAppleSubscriptions[i], AppleAppStore.Name},
                {kProductNameGooglePlaySubscriptions[i], GooglePlay.Name},
            });
        }

        // Initialization is asynchronous: until OnInitialized runs, IsInitialized is false, so
        // BuyProductID and RestorePurchases only log and GetProduct returns null.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        // Setting both references here is what makes IsInitialized true for every later call.
        m_StoreExtensionProvider = extensions;
    }
    
    // Cross-platform Restore function.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ...
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result +
                          ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Rewards are granted synchronously before returning Complete, which tells the store the
    /// transaction is finished so it is not delivered to this callback again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        ProcessSuccessfulPurchase(args.purchasedProduct.definition.id);

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Only logs the store-specific id and the reason; no reward code runs and no panel is closed.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // After a failure the controller stays null, so later calls report not initialized;
        // InitializePurchasing is public and can be called again.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }
    
    /// <summary>
    /// Returns null in three cases: purchasing not ready, an unknown id, or a product the store
    /// marks unavailable. Callers such as LocalizedPrice must handle null.
    /// </summary>
    public Product GetProduct(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase) return product;
            else
                return null;
        }
        else return null;
    }

    /// <summary>
    /// The store reports the result of InitiatePurchase later, through either ProcessPurchase or
    /// OnPurchaseFailed, not through this method.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (testFunction)
        {
            // Test mode goes through the same reward path as a real purchase, so the saving and
            // the store closing can be tried without a store.
            ProcessSuccessfulPurchase(productId);
            return;
        }

        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                m_StoreController
                    .InitiatePurchase(product); // asynchronously
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log(
                    "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }
    
    private bool IsInitialized()
    {
        // Both references are assigned together in OnInitialized, so checking both guards the
        // Apple extension lookup in RestorePurchases too.
        return (m_StoreController != null) && (m_StoreExtensionProvider != null);
    }

    /// <summary>
    /// Order on every path: cheer clip, then the case's grants and effects, then saving the
    /// profile, then scheduling both stores to close. An unrecognized id skips only the grants.
    /// </summary>
    private void ProcessSuccessfulPurchase(string _productId)
    {
        if (AudioAssistant.Instance)
        {
            AudioAssistant.Instance.PlayCheerClip();
        }

        // Example: the kitten pack adds 5500 coins and 2 each of firework, tornado, extramoves,
        // glove, pearl and paint, then saves. Coin-only packs add coins alone, with a smaller fly
        // size.
        switch (_productId)
        {
            case "neko3_starterpack":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }

                CurrentUser.main[ItemID.coin] += 1500;
                CurrentUser.main[ItemID.firework]++;
                CurrentUser.main[ItemID.tornado]++;
                CurrentUser.main[ItemID.extramoves]++;
                CurrentUser.main[ItemID.glove]++;
                CurrentUser.main[ItemID.pearl]++;
                CurrentUser.main[ItemID.paint]++;

                // The field store is checked first, so when both panels are active only the field
                // store plays the effect; when neither is active, no effect plays.
                if (fieldStore.activeInHierarchy)
                {
                    FieldIapStore.Instance.Fly(0, 20, new Vector2(150, 150));
                }
                else if (store.activeInHierarchy)
                {
                    IapStore.Instance.Fly(0, 20, new Vector2(150, 150));
                }

                break;
            case "neko3_kittenpack":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }


                CurrentUser.main[ItemID.coin] += 5500;
                CurrentUser.main[ItemID.firework] += 2;
                CurrentUser.main[ItemID.tornado] += 2;
                CurrentUser.main[ItemID.extramoves] += 2;
                CurrentUser.main[ItemID.glove] += 2;
                CurrentUser.main[ItemID.pearl] += 2;
                CurrentUser.main[ItemID.paint] += 2;


                if (fieldStore.activeInHierarchy)
                {
                    FieldIapStore.Instance.Fly(1, 20, new Vector2(150, 150));
                }
                else if (store.activeInHierarchy)
                {
                    IapStore.Instance.Fly(1, 20, new Vector2(150, 150));
                }

                break;
            case "neko3_catbagpack":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }

                CurrentUser.main[ItemID.coin] += 53000;
                CurrentUser.main[ItemID.firework] += 10;
                CurrentUser.main[ItemID.tornado] += 10;
                CurrentUser.main[ItemID.extramoves] += 10;
                CurrentUser.main[ItemID.glove] += 10;
                CurrentUser.main[ItemID.pearl] += 10;
                CurrentUser.main[ItemID.paint] += 10;


                if (fieldStore.activeInHierarchy)
                {
                    FieldIapStore.Instance.Fly(5, 15, new Vector2(150, 150));
                }
                else if (store.activeInHierarchy)
                {
                    IapStore.Instance.Fly(5, 15, new Vector2(150, 150));
                }

                break;
            case "neko3_treasurechest":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }

                CurrentUser.main[ItemID.coin] += 110000;
                CurrentUser.main[ItemID.firework] += 18;
                CurrentUser.main[ItemID.tornado] += 18;
                CurrentUser.main[ItemID.extramoves] += 18;
                // The six item types get the same count in every pack case that grants items, so a
                // new item type must be added to each such case.
                CurrentUser.main[ItemID.glove] += 18;
                CurrentUser.main[ItemID.pearl] += 18;
                CurrentUser.main[ItemID.paint] += 18;


                if (fieldStore.activeInHierarchy)
                {
                    FieldIapStore.Instance.Fly(6, 15, new Vector2(150, 150));
                }
                else if (store.activeInHierarchy)
                {
                    IapStore.Instance.Fly(6, 15, new Vector2(150, 150));
                }

                break;
            case "neko3_1000coin":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }

                CurrentUser.main[ItemID.coin] += 1000;
                if (fieldStore.activeInHierarchy)
                {
                    FieldIapStore.Instance.Fly(2, 5, new Vector2(120, 120));
                }
                else if (store.activeInHierarchy)
                {
                    IapStore.Instance.Fly(2, 5, new Vector2(120, 120));
                }

                break;
            case "neko3_5500coin":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }

                CurrentUser.main[ItemID.coin] += 5500;
                if (fieldStore.activeInHierarchy)
                {
                    FieldIapStore.Instance.Fly(3, 8, new Vector2(120, 120));
                }
                else if (store.activeInHierarchy)
                {
                    IapStore.Instance.Fly(3, 8, new Vector2(120, 120));
                }

                break;
            case "neko3_12000coin":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }

                CurrentUser.main[ItemID.coin] += 12000;
                if (fieldStore.activeInHierarchy)
                {
                    FieldIapStore.Instance.Fly(4, 10, new Vector2(120, 120));
                }
                else if (store.activeInHierarchy)
                {
                    IapStore.Instance.Fly(4, 10, new Vector2(120, 120));
                }

                break;
            case "neko3_53000coin":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }

                CurrentUser.main[ItemID.coin] += 53000;
                if (fieldStore.activeInHierarchy)
                {
                    FieldIapStore.Instance.Fly(9, 12, new Vector2(120, 120));
                }
                else if (store.activeInHierarchy)
                {
                    IapStore.Instance.Fly(9, 12, new Vector2(120, 120));
                }

                break;
            case "neko3_110000coin":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }

                CurrentUser.main[ItemID.coin] += 110000;
                if (fieldStore.activeInHierarchy)
                {
                    FieldIapStore.Instance.Fly(10, 15, new Vector2(120, 120));
                }
                else if (store.activeInHierarchy)
                {
                    IapStore.Instance.Fly(10, 15, new Vector2(120, 120));
                }

                break;
            // Both vault ids give the same result: the bank vault fly effect on IapStore, 12000
            // coins, and the vault marked unlocked through BankVaultInfo.
            case "neko3_vaultoffer":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }

                IapStore.Instance.BankVaultFly(10, 15, new Vector2(120, 120));
                CurrentUser.main[ItemID.coin] += 12000;
                BankVaultInfo.Instance.DoneUnlockVault();
                break;
            case "neko3_vaultnormal":
                if (AudioAssistant.Instance)
                {
                    AudioAssistant.Instance.PlayCoinCountingShot(0.5f, .1f);
                }

                IapStore.Instance.BankVaultFly(10, 15, new Vector2(120, 120));
                CurrentUser.main[ItemID.coin] += 12000;
                BankVaultInfo.Instance.DoneUnlockVault();
                break;
            default:
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", _productId));
                break;
        }

        // Saving after the switch writes the updated counts to the device; this also runs for
        // unrecognized ids, with nothing changed.
        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        // Both panels are told to close after 1.5 regardless of which one was open, so the fly
        // effect has time to play.
        IapStore.Instance.CloseStore(1.5f);
        FieldIapStore.Instance.CloseFieldStore(1.5f);
    }

    private void GiveMainCurrency(int _amount)
    {

    }

    private void RemoveAds()
    {

    }

    /// <summary>
    /// The getter always returns true; the setter stores nothing and only logs when it is given
    /// false.
    /// </summary>
    public static bool RemoveAdBought
    {
        get
        {
            return true;
        }

        set
        {
            if (value) { }
            else
            {
                Debug.Log("Unwanted Situation : AdRemoved set to false.");
            }

        }
    }
}
