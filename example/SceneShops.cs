/*
 * Builds the economy of the Game scene: the engine's sounds, the main UI counters, the coin and
 * star bars with a pool of flying icons, the daily reward, the item and life shops, both coin
 * stores, the bank vault offer and the rewarded ad button. A component whose own method must go on
 * a button is added twice: first bare, so the button can take the method, then again with its
 * fields. Store slots are made by Product, which wires each button and price text to the one
 * Purchaser. DailyRewardPanel's nested serialized values are built by name through Plain and
 * Rewards.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Product slots of the coin store, at the numbers Purchaser flies them from (7 and 8 are not sold there).
    static readonly string[] storeProducts = { "neko3_starterpack", "neko3_kittenpack", "neko3_1000coin", "neko3_5500coin", "neko3_12000coin",
        "neko3_catbagpack", "neko3_treasurechest", null, null, "neko3_53000coin", "neko3_110000coin" };

    /// <summary>
    /// Game runs this before Levels, which relies on the FieldIapStore created here.
    /// </summary>
    static void Shops()
    {
        // The match-3 engine's sounds, by name.
        Kit.Add<AudioAssistant>(Kit.Obj("AudioAssistant"), "sounds", Array.ConvertAll(new[] { "Cheer", "Click", "CoinCounting", "LevelBonus", "MenuClose",
            "MenuOpen", "PlayButton", "Purchase", "RewardOpen", "RewardReveal", "StarBarBust", "StarIn", "UIButton", "YouWin" }, Kit.Asset<AudioClip>));
        // MainUI holds the counters for six items, the lives button, the coin store button and the
        // ad button.
        GameObject mainUI = Kit.Obj("MainUI", canvas);
        // coin and present are loaded once and reused by the daily reward, the store sprites and
        // the ad button.
        Sprite coin = Kit.Asset<Sprite>("coin"), present = Kit.Asset<Sprite>("present");
        GameObject counters = Kit.Obj("Items", mainUI);
        foreach (ItemID id in new[] { ItemID.firework, ItemID.tornado, ItemID.extramoves, ItemID.glove, ItemID.pearl, ItemID.paint })
            Kit.Add<ItemCounter>(Kit.Obj(id.ToString(), counters), "itemID", id);

        #region Bars and flying icons
        // coinBarRect is kept because DailyRewardPanel receives it as its coin bar target.
        GameObject coinBar = Kit.Obj("CoinBar", canvas);
        RectTransform coinBarRect = Kit.Add<RectTransform>(coinBar);
        Kit.Add<CoinBar>(coinBar, "coinBarRectTransform", coinBarRect);
        Kit.Make<StarBar>(canvas);
        GameObject pool = Kit.Obj("FlyingObjects", canvas);
        // Twenty icons in this pool, each with rotateSpeed 180.
        FlyingObject[] icons = new FlyingObject[20];
        for (int i = 0; i < icons.Length; i++)
        {
            GameObject icon = Kit.Obj("FlyingObject", pool, false);
            icons[i] = Kit.Add<FlyingObject>(icon, "icon", Kit.Add<Image>(icon), "rectTransform", icon.GetComponent<RectTransform>(), "rotateSpeed", 180f);
        }
        Kit.Add<FlyingObjectPool>(pool, "flyingObjects", icons);
        #endregion

        #region Daily reward
        GameObject daily = Kit.Obj("DailyReward", canvas);
        GameObject dailyPanel = Kit.Obj("Panel", daily, false);
        // Added bare so the Claim button can take ClaimButtonOnClick; the second Add below sets
        // all of its fields.
        DailyRewardPanel reward = Kit.Add<DailyRewardPanel>(daily);
        Button claim = Kit.Button("Claim", dailyPanel.transform, reward.ClaimButtonOnClick, false);
        // Seven days indexed 0 to 6: the slot, cover, glow and sprite set for day i + 1 all share
        // index i.
        GameObject[] covers = new GameObject[7], glows = new GameObject[7];
        RectTransform[] slots = new RectTransform[7];
        // Typed object because DailyRewardSprite is a non-public nested type that only Plain can
        // create, by name.
        object[] sprites = new object[7];
        for (int i = 0; i < 7; i++)
        {
            GameObject slot = Kit.Obj("Day" + (i + 1), dailyPanel);
            slots[i] = Kit.Add<RectTransform>(slot);
            covers[i] = Kit.Obj("Cover", slot);
            // Each day's cover starts shown and its glow starts hidden.
            glows[i] = Kit.Obj("Glow", slot, false);
            // Each day gets its own DailyRewardSprite holding coin and then present.
            sprites[i] = Plain("DailyRewardSprite", "sprites", new[] { coin, present });
        }
        // Claim is passed as both claimButtonObj and claimButton; day 1 gives 100 coins and a
        // firework, and day 7 gives 1000 coins and one extra move.
        Kit.Add<DailyRewardPanel>(daily, "dailyRewardSprites", sprites, "requiredLevel", 2, "dailyRewardPanelObj", dailyPanel,
            "blocker", Kit.Obj("Blocker", dailyPanel), "claimButtonObj", claim, "claimButton", claim, "claimButtonAnim", Kit.Add<Animator>(claim.gameObject),
            "rewardCoverObj", covers, "rewardStarGlows", glows, "coinBarRectTransform", coinBarRect, "rewardFlyingRectTransforms", slots,
            "day1Reward", Rewards(ItemID.coin, 100, ItemID.firework, 1), "day2Reward", Rewards(ItemID.coin, 200),
            "day3Reward", Rewards(ItemID.coin, 300, ItemID.tornado, 1), "day4Reward", Rewards(ItemID.coin, 400),
            "day5Reward", Rewards(ItemID.coin, 500, ItemID.glove, 1), "day6Reward", Rewards(ItemID.coin, 600),
            "day7Reward", Rewards(ItemID.coin, 1000, ItemID.extramoves, 1));
        #endregion

        #region Item shop
        GameObject shop = Kit.Obj("ShopPanel", canvas);
        GameObject shopPanel = Kit.Obj("Panel", shop, false);
        // The shop's title, amount and price texts and its image are all made inside the inactive
        // Panel.
        ShopPanel items = Kit.Add<ShopPanel>(shop, "mainUI", mainUI, "shopPanelObj", shopPanel, "blocker", Kit.Obj("Blocker", shopPanel),
            "itemTitle", Kit.Text("ItemTitle", shopPanel.transform), "itemImage", Kit.Add<Image>(Kit.Obj("ItemImage", shopPanel)),
            "itemAmount", Kit.Text("ItemAmount", shopPanel.transform), "itemPrice", Kit.Text("ItemPrice", shopPanel.transform));
        Kit.Button("Buy", shopPanel.transform, items.BuyButtonOnClick);
        Kit.Button("CloseShop", shopPanel.transform, items.HideShopPanel);
        #endregion

        #region Life shop
        Button lifeBar = Kit.Button("Lives", mainUI.transform);
        Kit.Add<ItemCounter>(Kit.Obj("LifeCount", lifeBar.transform), "itemID", ItemID.life);
        // Five hearts numbered 0 to 4, each an Image with its own Heart component.
        for (int i = 0; i < 5; i++)
        {
            GameObject heart = Kit.Obj("Heart" + (i + 1), lifeBar.transform);
            Kit.Add<Image>(heart);
            Kit.Add<Heart>(heart, "number", i);
        }
        GameObject lifeShop = Kit.Obj("LifeShopPanel", canvas);
        GameObject lifePanel = Kit.Obj("Panel", lifeShop, false);
        // Added bare so the lives button and the BuyLife button can take its methods before its
        // fields are set.
        LifeShopPanel lives = Kit.Add<LifeShopPanel>(lifeShop);
        lifeBar.onClick.AddPersistentListener(lives.BuyLife);
        // A second Add on the same object, with the lives button's RectTransform as
        // lifeBarIconRectTransform.
        Kit.Add<LifeShopPanel>(lifeShop, "mainUI", mainUI, "shopPanelObj", lifePanel, "blocker", Kit.Obj("Blocker", lifePanel),
            "itemTitle", Kit.Text("ItemTitle", lifePanel.transform), "itemAmount", Kit.Text("ItemAmount", lifePanel.transform),
            "itemPrice", Kit.Text("ItemPrice", lifePanel.transform), "buyButton", Kit.Button("BuyLife", lifePanel.transform, lives.BuyButtonOnClick),
            "lifeBarIconRectTransform", lifeBar.GetComponent<RectTransform>(), "lifeImageRectTransform", Kit.Add<RectTransform>(Kit.Obj("LifeImage", lifePanel)),
            "lifeSprite", Kit.Asset<Sprite>("life"));
        Kit.Button("CloseLifeShop", lifePanel.transform, lives.HideShopPanel);
        #endregion

        #region Coin stores, vault and ads
        GameObject purchaserObj = Kit.Obj("Purchaser");
        // Added bare so the Product slots and the Restore button can reference it before store and
        // fieldStore are set.
        Purchaser purchaser = Kit.Add<Purchaser>(purchaserObj);
        // Both stores start inactive.
        GameObject store = Kit.Obj("CoinStore", canvas, false), fieldStore = Kit.Obj("FieldCoinStore", canvas, false);
        Kit.Add<Purchaser>(purchaserObj, "store", store, "fieldStore", fieldStore);
        // All three arrays share storeProducts' length, so index i refers to the same product in
        // both stores.
        IapSprites[] productSprites = new IapSprites[storeProducts.Length];
        RectTransform[] storeRects = new RectTransform[storeProducts.Length], fieldRects = new RectTransform[storeProducts.Length];
        for (int i = 0; i < storeProducts.Length; i++)
        {
            // Slots 0, 1, 5 and 6 get the coin and present sprites; every other slot, including
            // the empty ones, gets only the coin.
            productSprites[i] = new IapSprites { sprites = i < 2 || i == 5 || i == 6 ? new[] { coin, present } : new[] { coin } };
            // The null ids at 7 and 8 still produce a RectTransform, so later products keep their
            // index.
            storeRects[i] = Product(store.transform, purchaser, storeProducts[i]);
            fieldRects[i] = Product(fieldStore.transform, purchaser, storeProducts[i]);
        }
        Kit.Button("Restore", store.transform, purchaser.RestorePurchases);

        GameObject vault = Kit.Obj("BankVaultInfo", canvas);
        GameObject vaultPanel = Kit.Obj("Panel", vault, false);
        BankVaultInfo vaultInfo = Kit.Add<BankVaultInfo>(vault, "panel", vaultPanel);
        // The two vault products are made under the vault panel, and their slots are not kept.
        Product(vaultPanel.transform, purchaser, "neko3_vaultnormal");
        Product(vaultPanel.transform, purchaser, "neko3_vaultoffer");
        Kit.Button("CloseVault", vaultPanel.transform, vaultInfo.Close);

        // bankVaultRect is a RectTransform added to the vault panel itself.
        IapStore iapStore = Kit.Add<IapStore>(Kit.Obj("IapStore", canvas), "store", store, "productRects", storeRects, "productSprites", productSprites,
            "bankVaultRect", Kit.Add<RectTransform>(vaultPanel));
        Kit.Button("CoinStore", mainUI.transform, iapStore.OpenStore);
        // The close listener always calls CloseStore with 0.
        Kit.Button("CloseStore", store.transform).onClick.AddListener(() => iapStore.CloseStore(0));
        FieldIapStore fieldIapStore = Kit.Add<FieldIapStore>(Kit.Obj("FieldIapStore", canvas), "fieldStore", fieldStore, "productRects", fieldRects,
            "productSprites", productSprites);
        Kit.Button("CloseFieldStore", fieldStore.transform).onClick.AddListener(() => fieldIapStore.CloseFieldStore(0));

        GameObject adMob = Kit.Obj("AdMobService");
        Kit.Add<AdMobService>(adMob, "adLoadingCanvas", Kit.Obj("AdLoading", adMob, false));
        Button watch = Kit.Button("WatchAd", mainUI.transform);
        // GoldRewardAds sits on the WatchAd button itself, and its ShowRewardedAds becomes that
        // button's persistent handler.
        watch.onClick.AddPersistentListener(Kit.Add<GoldRewardAds>(watch.gameObject, "buttonRect", watch.GetComponent<RectTransform>(), "coinSprite", coin).ShowRewardedAds);
        #endregion
    }

    /// <summary>A store slot: its button buys the product, its text shows the store's price. A slot with no product is an empty place.</summary>
    static RectTransform Product(Transform parent, Purchaser purchaser, string id)
    {
        // An Empty object with a RectTransform and no button or price.
        if (id == null) return Kit.Add<RectTransform>(Kit.Obj("Empty", parent));
        Button slot = Kit.Button(id, parent);
        // The IapProduct on the slot carries the purchaser and id, and its BuyProduct is the
        // slot's click handler.
        slot.onClick.AddPersistentListener(Kit.Add<IapProduct>(slot.gameObject, "purchaser", purchaser, "productId", id).BuyProduct);
        Text price = Kit.Text("Price", slot.transform);
        // LocalizedPrice receives the same purchaser and id, with the Price text to fill.
        Kit.Add<LocalizedPrice>(price.gameObject, "purchaser", purchaser, "productId", id, "priceText", price);
        return slot.GetComponent<RectTransform>();
    }

    /// <summary>One day's grants, as item and amount pairs.</summary>
    static object[] Rewards(params object[] pairs)
    {
        // The count rounds down: Rewards(coin, 100, firework, 1) gives two values, and an unpaired
        // last argument is dropped.
        object[] rewards = new object[pairs.Length / 2];
        for (int i = 0; i < rewards.Length; i++) rewards[i] = Plain("DailyReward", "reward", pairs[2 * i], "amount", pairs[2 * i + 1]);
        return rewards;
    }

    /// <summary>A value of one of DailyRewardPanel's own serialized classes, fields set by name.</summary>
    static object Plain(string type, params object[] fields)
    {
        // GetNestedType with NonPublic finds only non-public nested types of DailyRewardPanel;
        // Activator then uses the type's parameterless constructor.
        object value = Activator.CreateInstance(typeof(DailyRewardPanel).GetNestedType(type, BindingFlags.NonPublic));
        // The loop stops at the last full name and value pair, so a trailing unpaired name is
        // skipped.
        for (int i = 0; i + 1 < fields.Length; i += 2) Kit.Set(value, (string)fields[i], fields[i + 1]);
        return value;
    }
}
