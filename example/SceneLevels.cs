/*
 * Builds the levels side of the Game scene in two calls. LevelsFirst makes the LevelProgress
 * object and the home view before the other parts run. Levels runs last and fills in the match-3
 * engine, SessionAssistant's three views, the winning panels and the timed home events. Several
 * components are added early with a few fields and added again later, once the views and labels
 * they point at exist. The helpers at the bottom (View, Label, Slots, Sprites, WinPanel, Reward)
 * reduce each repeated object shape to a single call.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The levels part of the Game scene: the match-3 engine's assistants and content, the home, pre-level and level views,
/// the winning panels and the timed events (cat rescue, cat painting, bank vault).
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Kept in a field so Levels can wire the Play button to it and add LevelProgress's remaining
    /// fields to this same object.
    /// </summary>
    static LevelProgress levelProgress;
    /// <summary>
    /// Kept so Levels can pass it to SessionAssistant as homeView and use it as the parent of the
    /// Play, test and event objects.
    /// </summary>
    static CPanel home;

    // Made before the other parts: their scripts read LevelProgress.Instance when they wake, and the town UI is in the home view.
    static void LevelsFirst()
    {
        // Only maxLevel (30) is set here; the next-level text and the test input are added in
        // Levels, once those objects exist.
        levelProgress = Kit.Add<LevelProgress>(Kit.Obj("LevelProgress"), "maxLevel", 30);
        // The only view made active, unlike the pre-level and level views that Levels creates
        // inactive.
        home = View("HomeView", true);
    }

    /// <summary>
    /// Game calls this last, so the canvas, the town and the objects made by Shops already exist
    /// when it runs.
    /// </summary>
    static void Levels()
    {
        Kit.Add<S_Firebase>(Kit.Obj("S_Firebase"));
        Kit.Add<DB_LevelReward>(Kit.Obj("DB_LevelReward"));

        #region Match-3 engine
        // The content library: prefabs are its inactive children.
        Transform content = Kit.Add<Content>(Kit.Obj("Content")).transform;
        // A single NodeEffect, made inactive like every prefab in the content library, and passed
        // to the extra-moves booster as its effect.
        NodeEffect moveEffect = Kit.Add<NodeEffect>(Kit.Obj("MoveEffect", content, false));
        // ExtraMovesBooster is internal to the game's assembly.
        Kit.Add(Kit.Obj("ExtraMoves", content, false), typeof(IBooster).Assembly.GetType("ExtraMovesBooster"), "itemID", ItemID.extramoves, "effect", moveEffect,
            "icon", Kit.Asset<Sprite>("extra moves"));
        // The hammer booster uses ItemID.glove, the same item that one of the main UI counters in
        // Shops displays.
        Kit.Add<TapBooster>(Kit.Obj("Hammer", content, false), "itemID", ItemID.glove, "icon", Kit.Asset<Sprite>("hammer"));
        GameObject boosterButton = Kit.Obj("BoosterButton", content, false);
        // The Picked label starts hidden and becomes the button's highlighted object; the button
        // also gets its own Animator.
        Kit.Add<BoosterButton>(boosterButton, "highlighted", Label("Picked", boosterButton, "picked", false), "animator", Kit.Add<Animator>(boosterButton));
        GameObject counter = Kit.Obj("Counter", content, false);
        // The counter prefab pairs a Count label with a Chip image; TargetCounterColor receives
        // the chip's object through the SetSpriteColor component added to it.
        Kit.Add<TargetCounterColor>(counter, "label", Label("Count", counter), "icon", Kit.Add<SetSpriteColor>(Kit.Add<Image>(Kit.Obj("Chip", counter)).gameObject).gameObject);
        // The collect goal prefab references the counter prefab, which is why the counter is built
        // first.
        Kit.Add<ILevelGoal>(Kit.Obj("CollectGoal", content, false), "counter", counter);

        // The board's assistants and camera are made at the scene root, outside the inactive
        // content library.
        Kit.Add<BoosterAssistant>(Kit.Obj("BoosterAssistant"));
        Kit.Add<FieldAssistant>(Kit.Obj("Field"));
        Kit.Add<GameCamera>(Kit.Obj("FieldCamera"));
        #endregion

        #region Home view
        // Only homeView is set for now; preLevelView, levelView and moveCounter are added to this
        // same object in the level view region.
        SessionAssistant session = Kit.Add<SessionAssistant>(Kit.Obj("SessionAssistant"), "homeView", home);
        // The home Play button opens the next level and shows its number.
        playButton.onClick.AddPersistentListener(levelProgress.NextLevelButtonOnClick);
        // A second Add on the object from LevelsFirst: the Play button's Level label becomes the
        // next-level text, and a test input is placed in the home view.
        Kit.Add<LevelProgress>(levelProgress.gameObject, "nextLevelButtonText", Label("Level", playButton.gameObject),
            "testInput", Kit.Add<InputField>(Kit.Obj("TestLevelInput", home.transform)));
        // Its handler is TestLevelButtonOnClick on the same LevelProgress that holds the test
        // input.
        Kit.Button("TestLevel", home.transform, levelProgress.TestLevelButtonOnClick);

        // Each timed event gets a holder under home with its button; its behaviour component is
        // added at the end of Levels, once the boards and labels it drives exist.
        GameObject rescueEvent = Kit.Obj("CatRescueEvent", home.transform);
        Button rescueButton = Kit.Button("CatRescue", rescueEvent.transform);
        GameObject paintingEvent = Kit.Obj("CatPaintingEvent", home.transform);
        // The painting event's button is a plain object, not a Button, and CatPainting receives it
        // as such.
        GameObject paintingButton = Kit.Obj("PaintingEvent", paintingEvent);
        GameObject vaultEvent = Kit.Obj("BankVaultEvent", home.transform);
        Button vaultButton = Kit.Button("BankVault", vaultEvent.transform);
        // BankVaultInfo.Instance is read when the button is clicked, not while the scene is being
        // built.
        vaultButton.onClick.AddListener(() => BankVaultInfo.Instance.Open());
        // The deal label is inside the full holder: BankVault shows it only in its full branch.
        GameObject vaultFull = Label("VaultFull", vaultButton.gameObject, "Full!");
        // Starts hidden; BankVault's Timer label is made under it at the end, so the timer is
        // nested inside the deal holder.
        GameObject vaultDeal = Label("VaultDeal", vaultFull, "Deal!", false);
        #endregion

        #region Pre-level view
        // Starts inactive; it is passed to SessionAssistant as preLevelView in the next region.
        CPanel pre = View("PreLevelView", false);
        Kit.Add<CurrentLevel>(Label("LevelNumber", pre.gameObject));
        Kit.Make<TargetPanelPreview>(pre.transform, "type", PreviewType.Selected);
        // Three stars, Star1 to Star3; casting i to StarType gives the values 0, 1 and 2 in order.
        for (int i = 0; i < 3; i++)
            Kit.Add<StarImageActivator>(Kit.Add<Image>(Kit.Obj("Star" + (i + 1), pre.transform), "sprite", Kit.Asset<Sprite>("star")).gameObject,
                "starType", (StarType)i, "fromCurrentScore", false);
        Kit.Add<ItemCounter>(Kit.Obj("ExtraMovesCount", pre.transform), "itemID", ItemID.extramoves);

        // The rescue board: a tick per rescue level won, its level labels, a cross per loss.
        GameObject board = Kit.Obj("RescueBoard", pre.transform, false);
        // Ten ticks and ten labels, one per rescue level; because Slots passes i from 0, the
        // labels read 1 to 10.
        GameObject[] boardTicks = Slots("Tick", board, 10, i => "tick");
        GameObject[] boardLabels = Slots("Label", board, 10, i => (i + 1).ToString());
        // Three crosses; CatRescue receives this same array as both milkCrosses and
        // milkCrossesAnim.
        GameObject[] crosses = Slots("Cross", board, 3, i => "cross");

        GameObject menu = Kit.Obj("BoosterMenu", pre.transform);
        // BoosterMenu and CatRescue receive the same board object; the close button calls
        // session.Quit.
        Kit.Add<BoosterMenu>(menu, "boosterCatRescueHolder", board, "boosterMenuCloseButton", Kit.Button("CloseLevel", pre.transform, session.Quit));
        Kit.Add<BoosterPanel>(Kit.Obj("Boosters", menu), "button", boosterButton, "type", BoosterPanel.Type.SingleUse);
        // This button has two handlers: BoosterMenu.StartLevel, passed when the button is made,
        // and StartLevelButton.OnClick, added as a persistent listener.
        Button start = Kit.Button("StartLevel", pre.transform, menu.GetComponent<BoosterMenu>().StartLevel);
        start.onClick.AddPersistentListener(Kit.Add<StartLevelButton>(start.gameObject).OnClick);
        #endregion

        #region Level view
        CPanel level = View("LevelView", false);
        // A third Add on the SessionAssistant object, now that both views exist, with the level's
        // Moves label as the move counter.
        Kit.Add<SessionAssistant>(session.gameObject, "preLevelView", pre, "levelView", level, "moveCounter", Label("Moves", level.gameObject));
        Kit.Make<TargetPanel>(level.transform);
        // The same boosterButton prefab as the pre-level panel, but with type MultipleUse here and
        // SingleUse there.
        Kit.Add<BoosterPanel>(Kit.Obj("Boosters", level.transform), "button", boosterButton, "type", BoosterPanel.Type.MultipleUse);
        GameObject boosterUI = Kit.Obj("BoosterUI", level.transform);
        Label("InUse", boosterUI, "booster in use");
        Kit.Add<Animator>(boosterUI);
        // BoosterUI has an Animator and a cancel button, and shows the "booster in use" label made
        // above.
        Kit.Add<BoosterUI>(boosterUI, "cancelButton", Kit.Button("CancelBooster", boosterUI.transform));
        Kit.Make<FieldArea>(level.transform);
        // FindObjectOfType runs immediately, so a FieldIapStore must already exist; Shops creates
        // one, and Game calls Shops before Levels.
        Kit.Button("FieldStore", level.transform, Object.FindObjectOfType<FieldIapStore>().OpenFieldStore);
        #endregion

        #region Field bars and flying icons
        // The bars and the flying pool are direct children of the canvas rather than of the level
        // view, so switching the view on or off doesn't affect them.
        GameObject coinBar = Kit.Obj("FieldCoinBar", canvas);
        Kit.Add<ItemCounter>(Kit.Obj("FieldCoins", coinBar), "itemID", ItemID.coin);
        // CatRescueWinningPanel later takes this RectTransform back through
        // GetCoinBarRectTransform as its coin bar.
        FieldCoinBar fieldCoinBar = Kit.Add<FieldCoinBar>(coinBar, "coinBarRectTransform", coinBar.AddComponent<RectTransform>());
        GameObject starBar = Kit.Obj("FieldStarBar", canvas);
        Kit.Add<FieldStarBar>(starBar);
        Transform flying = Kit.Obj("FieldFlyingObjects", canvas).transform;
        // Builds a pool of 25 inactive flying icons up front, each with an Image and its
        // RectTransform.
        Kit.Add<FieldFlyingObjectPool>(flying.gameObject, "flyingObjects", Enumerable.Range(0, 25).Select(i =>
        {
            GameObject icon = Kit.Obj("Flying", flying, false);
            return Kit.Add<FieldFlyingObject>(icon, "icon", Kit.Add<Image>(icon), "rectTransform", icon.GetComponent<RectTransform>());
        }).ToArray());
        #endregion

        #region Winning panels
        GameObject win = Kit.Obj("WinningPanel", canvas);
        // WinPanel sets the shared fields on the WinningPanel component; the Add below gives the
        // same component its own fields.
        GameObject panel = WinPanel<WinningPanel>(win, "WinContinue");
        GameObject easel = Kit.Obj("PaintingEasel", panel, false);
        GameObject vaultStrip = Kit.Obj("BankVaultStrip", panel, false);
        GameObject bonus = Kit.Obj("LevelBonusRewards", panel, false);
        // Each tick is passed as both the tick object and its animator, since Slots puts an
        // Animator on every mark.
        GameObject[] easelTicks = Slots("Tick", easel, 3, i => "tick");
        // Also builds three bonus slots, Reward1 to Reward3, each with an image and two labels,
        // and adds a RectTransform to the field star bar as the star bar target.
        Kit.Add<WinningPanel>(win, "winningCoinAmount", 50, "winningPanelObj", panel,
            "bankVaultStrip", vaultStrip, "bankVaultDescription", Label("Description", vaultStrip), "bankVaultAmount", Label("Amount", vaultStrip),
            "paintingEaselObj", easel, "questCompleteTickObj", easelTicks, "questCompleteTickAnim", easelTicks, "paintingBrush", Kit.Obj("Brush", easel, false),
            "levelBonusText", Label("LevelBonus", panel, "Level Bonus!", false), "levelBonusRewardsHolder", bonus,
            "levelBonusRewards", Enumerable.Range(1, 3).Select(i =>
            {
                GameObject slot = Kit.Obj("Reward" + i, bonus, false);
                return Kit.Add<LevelBonusReward>(slot, "rewardImage", Kit.Add<Image>(slot), "coinAmount", Label("Coins", slot), "amount", Label("Amount", slot));
            }).ToArray(),
            "winningHolder", Label("Congratulations", panel, "Well done!", false), "starBarRectTransform", starBar.AddComponent<RectTransform>());

        GameObject rescueWin = Kit.Obj("RescueWinningPanel", canvas);
        // The panel variable is reused for the rescue panel's own Panel child.
        panel = WinPanel<CatRescueWinningPanel>(rescueWin, "RescueContinue");
        GameObject tree = Kit.Obj("Tree", panel, false);
        // Ten ticks here, and ten labels reading 1 to 10 built inline below, matching the layout
        // of the pre-level rescue board.
        GameObject[] treeTicks = Slots("Tick", tree, 10, i => "tick");
        // Sprites loads "cat on tree 1" to "cat on tree 3"; the coin bar target is taken from the
        // field coin bar built above.
        Kit.Add<CatRescueWinningPanel>(rescueWin, "winningCoinAmount", 50, "winningPanelObj", panel, "treeObj", tree,
            "catOnTreeImage", Kit.Add<Image>(tree), "catOnTreeSprites", Sprites("cat on tree", 3),
            "questCompleteTickObj", treeTicks, "questCompleteTickAnim", treeTicks, "levelLabel", Slots("Label", tree, 10, i => (i + 1).ToString()),
            "coinBarRectTransform", fieldCoinBar.GetCoinBarRectTransform());
        #endregion

        #region Timed events
        // CatRescue receives the board, ticks, labels and crosses from the pre-level view, so one
        // set of objects serves both places.
        Kit.Add<CatRescue>(rescueEvent, "levelKey", 1000, "requiredLevel", 10, "eventDuration", 2f, "cooldownDuration", 5f,
            "catRescueButtonObj", rescueButton, "catRescueButtonImage", rescueButton.GetComponent<Image>(), "catRescueButtonSprites", Sprites("rescue cat", 3),
            "boosterCatRescueHolder", board, "questCompleteTickObj", boardTicks, "questCompleteTickAnim", boardTicks, "levelLabel", boardLabels,
            "milkCrosses", crosses, "milkCrossesAnim", crosses,
            "timerText", Label("Timer", rescueButton.gameObject), "progressionText", Label("Progress", rescueButton.gameObject));
        // Wired only after CatRescue has been added, because GetComponent must find it.
        rescueButton.onClick.AddPersistentListener(rescueEvent.GetComponent<CatRescue>().CatRescueButtonOnClick);
        // The house easel is placed under the town, not the canvas.
        Kit.Add<CatPainting>(paintingEvent, "requiredLevel", 5, "eventDuration", 7, "housePaintingEasel", Kit.Obj("HousePaintingEasel", town),
            "catPaintingButtonObj", paintingButton, "catPotraits", Sprites("portrait", 2), "timerText", Label("Timer", paintingButton));
        // maxAmount 1500 and perAmount 300; the full and deal holders are the ones made on the
        // vault button in the home view.
        Kit.Add<BankVault>(vaultEvent, "requiredLevel", 3, "eventDuration", 2, "maxAmount", 1500, "perAmount", 300,
            "bankVaultButtonObj", vaultButton, "fullHolder", vaultFull, "dealHolder", vaultDeal,
            "timerText", Label("Timer", vaultDeal));
        #endregion
    }

    // A view of SessionAssistant: the home, the pre-level view or the level in play.
    static CPanel View(string name, bool active)
    {
        // A direct child of the canvas, active as requested.
        GameObject go = Kit.Obj(name, canvas, active);
        go.AddComponent<RectTransform>();
        return Kit.Add<CPanel>(go);
    }

    // A text as the scene holds it (set without the change line a running game prints).
    static GameObject Label(string name, GameObject parent, string text = "", bool active = true)
    {
        GameObject go = Kit.Obj(name, parent, active);
        // The text is written through the serialized m_Text field by name.
        Kit.Add<Text>(go, "m_Text", text);
        return go;
    }

    // Numbered inactive marks (ticks, crosses, labels), each with a text and an animator.
    static GameObject[] Slots(string name, GameObject parent, int count, System.Func<int, string> text)
    {
        // For example, Slots("Tick", parent, 3, f) gives Tick1 to Tick3 with texts f(0) to f(2),
        // each inactive and with its own Animator.
        return Enumerable.Range(0, count).Select(i =>
        {
            GameObject go = Label(name + (i + 1), parent, text(i), false);
            Kit.Add<Animator>(go);
            return go;
        }).ToArray();
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Numbering starts at 1: Sprites("portrait", 2) loads "portrait 1" and "portrait 2".
        return Enumerable.Range(1, count).Select(i => Kit.Asset<Sprite>(name + " " + i)).ToArray();
    }

    // The parts both winning panels share: the level strip with its coins, the continue button, the presents at the
    // three milestones with the icons that fly out of each.
    static GameObject WinPanel<T>(GameObject owner, string continueName) where T : Component
    {
        // The panel, its strip, the continue button and the present are all made inactive here.
        GameObject panel = Kit.Obj("Panel", owner, false);
        GameObject strip = Kit.Obj("LevelComplete", panel, false);
        GameObject coins = Label("Coins", strip, "0");
        // The continue button gets no handler here; its ContinueText label is passed as both
        // continueTextObj and continueText.
        Button button = Kit.Button(continueName, panel.transform, null, false);
        GameObject text = Label("ContinueText", button.gameObject, "", false);
        GameObject present = Kit.Obj("Present", panel, false);
        present.AddComponent<RectTransform>();
        // T is the panel type the caller adds; the three present tiers are 100 coins, then 200
        // coins and 2 extra moves, then 500 coins and 5 lives.
        Kit.Add<T>(owner, "backgroundAnim", Kit.Add<Animator>(panel), "levelCompleteStrip", strip, "levelCompleteText", Label("Title", strip),
            "levelCompleteStripAnim", Kit.Add<Animator>(strip), "levelCompleteCoinText", coins, "levelCompleteCoinTextAnim", Kit.Add<Animator>(coins),
            "continueButton", button, "continueTextObj", text, "continueText", text, "present", present, "presentAnim", Kit.Add<Animator>(present),
            "presentRewardText", Label("PresentRewardText", panel, "You got a present!", false),
            "presentRewards", Slots("PresentReward", panel, 3, i => new[] { "100 coins", "200 coins, 2 extra moves", "500 coins, full lives" }[i]),
            "presentBoxSprites", Sprites("present box", 3), "presentCoverSprites", Sprites("present cover", 3),
            "smallPresentContent", new[] { Reward(ItemID.coin, 100) },
            "mediumPresentContent", new[] { Reward(ItemID.coin, 200), Reward(ItemID.extramoves, 2) },
            "largePresentContent", new[] { Reward(ItemID.coin, 500), Reward(ItemID.life, 5) },
            "pawtraitSprites", Enumerable.Range(0, 3).Select(i => new RewardContentSprite { sprites = Sprites("present reward", 2) }).ToArray());
        // Returned so the caller can attach its own parts to the same panel.
        return panel;
    }

    static RewardContent Reward(ItemID item, int amount)
    {
        return new RewardContent { reward = item, amount = amount };
    }
}
