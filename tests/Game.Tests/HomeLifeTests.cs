/*
 * Drives game scenes through the Game test harness. The harness takes saved PlayerPrefs as
 * key-value pairs and text commands such as click, wait, drag, tap and type, and returns printed
 * output that the asserts search. The first region plays features end to end and checks named
 * objects found in the runtime, PlayerPrefs and Runtime.Errors. The second region builds single
 * components by hand over saved progress, and each case checks one decision. Objects a component
 * needs must exist before the data it reacts to loads: LoadTasks enforces this by running its
 * build callback before DB_Task is added and the runtime steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeLifeTests
{
    /// <summary>
    /// Puts the pair INTRO_WATCHED, 1 ahead of the caller's key-value pairs, so every game built
    /// through Home starts with that flag saved.
    /// </summary>
    static Game Home(params object[] prefs) => Game.AtHome(new object[] { "INTRO_WATCHED", 1 }.Concat(prefs).ToArray());

    /// <summary>
    /// First throws when no object has the name, so a renamed scene object fails the test here
    /// rather than at an assert; when names repeat, the first object in AllObjects order is used.
    /// </summary>
    static GameObject Obj(string name) => Runtime.AllObjects().First(o => o.name == name);

    // The task database loads the saved S1 and S3 progress after the caller's objects have woken.
    static void LoadTasks(int s1, int s3, Action build = null)
    {
        // The Game is built only for the progress it saves. CURRENT_RESCUE_INDEX 1 is saved
        // alongside, and the cat listing theory relies on it.
        new Game("TaskCompleted_S1_SweepThePorch", s1, "TaskCompleted_S3_PlantFlowers", s3, "CURRENT_RESCUE_INDEX", 1);
        build?.Invoke();
        new GameObject("DB_Task").AddComponent<DB_Task>();
        // Stepping lets the load and the components' reactions to it run before the caller reads
        // any state.
        Runtime.Step();
    }

    #region Jobs through the example
    [Fact]
    public void FacebookLogsInAndOutSharesAndInvites()
    {
        Game g = new Game("INTRO_WATCHED", 1);
        // Logging in is checked by the Facebook button leaving the show listing, and logging out
        // by its return.
        g.Run("wait 1", "click Facebook");
        Assert.DoesNotContain("[button] Facebook", g.Run("show"));
        Assert.Contains("[button] Facebook", g.Run("click LogOut", "show"));
        Assert.Contains("[facebook] share https://", g.Run("click Share"));
        Assert.Contains("[facebook] app request", g.Run("click Invite"));
    }

    [Fact]
    public void HomeLifeIdlesRoamsAndHidesTheRoof()
    {
        Game g = Home("TaskCompleted_S2_OpenTheDoor", 1);
        // A fixed seed makes the idle choices repeat from run to run, so the 40 one-second waits
        // below reliably include a speech line, a phone pose and a cat move.
        UnityEngine.Random.InitState(3);
        g.Run("type DebugInput S3_PlantFlowers_1", "click DebugCutSceneId", "wait 10");
        Assert.False(Obj("WelcomeBanner").activeSelf);
        Vector3 cat = Obj("Cat1").transform.position;
        string lines = "";
        bool phone = false;
        for (int i = 0; i < 40; i++)
        {
            lines += g.Run("wait 1");
            // Either phone may be shown only for a moment, so it is polled every second, and |=
            // keeps any sighting.
            phone |= Obj("CellPhone").activeSelf || Obj("SelfieCellPhone").activeSelf;
        }
        Assert.Matches("Speech: (Bobby|No new|Say|This one|So sleepy|I could)", lines);
        Assert.True(phone);
        Assert.NotEqual(cat, Obj("Cat1").transform.position);
        // Each tap gets 3 seconds before the roof is checked: the bench hides it and the mailbox
        // shows it again.
        g.Run("tap Bench", "wait 3");
        Assert.False(Obj("Roof").activeSelf);
        g.Run("tap Mailbox", "wait 3");
        Assert.True(Obj("Roof").activeSelf);
        Assert.True(Obj("Letter").activeSelf); // she reads at the mailbox

        // Standby stops the cats.
        C_HomeState.ChangeHomeState(C_HomeState.HomeState.Standby);
        cat = Obj("Cat1").transform.position;
        // Thirty seconds of standby must leave Cat1 at exactly the same position.
        g.Run("wait 30");
        Assert.Equal(cat, Obj("Cat1").transform.position);
        Assert.Empty(Runtime.Errors);
    }

    // Back home from a panel or the pre-level view, the camera snaps to Betty at its offset, and only once.
    [Fact]
    public void TheCameraSnapsBackToBettyOnReturningHome()
    {
        Game g = Home();
        // The drag first moves the camera off Betty's offset to x 5.5, so the later checks show
        // that returning home snapped it back to x 0.
        Assert.Contains("[camera] (5.5, 20.0, -20.0)", g.Run("drag 60 -60", "show"));
        Assert.Contains("[camera] (0.0, 20.0, -20.0)", g.Run("click Lives", "wait 1", "click CloseLifeShop", "wait 1", "show"));
        Assert.Contains("[camera] (0.0, 20.0, -20.0)", g.Run("click Play", "wait 1", "click CloseLevel", "wait 1", "show"));
        // A drag mostly downwards, released over the mailbox, is no tap: Betty stays.
        g.Run("drag 20 -40", "wait 3");
        Assert.Equal(Vector3.zero, Obj("Betty").transform.position);
    }

    [Fact]
    public void TheSaveChangesTheHome()
    {
        Game g = Home("TaskCompleted_S1_SweepThePorch", 1, "TaskCompleted_S2_OpenTheDoor", 1, "ItemAppearanceIndex_LivingRoom_Chair_0", 1,
            "CURRENT_RESCUE_INDEX", 1, "CURRENT_PAINTING_INDEX", 1);
        // Each where line reports the object as hidden or with its position, so one Run builds the
        // text that all the asserts below search.
        string home = g.Run(new[] { "OldDoor", "Cat1", "Cat2", "RescuedCat1", "Broom", "OldChairModel", "BlueChairModel", "CatPortrait1" }
            .Select(o => "where " + o).ToArray());
        // The old door, Cat2 and the old chair must be hidden, while Cat1, the rescued cat, the
        // blue chair and the first portrait must be shown somewhere.
        foreach (string hidden in new[] { "OldDoor", "Cat2", "OldChairModel" }) Assert.Contains(hidden + ": hidden", home);
        foreach (string shown in new[] { "Cat1", "RescuedCat1", "BlueChairModel", "CatPortrait1" }) Assert.Matches(shown + @": \(", home);
        Assert.Contains("Broom: (-1.0, 0.0, -2.0)", home);
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void NoCatsBeforeTheDoorThenACatIsRenamed()
    {
        // Without S2 saved, the Cats button only brings up an info panel; the second game saves
        // S2, a name for Cat1 and rescue index 1.
        Assert.Contains("InfoTitle: No Cats!", Home().Run("click Cats"));
        Game g = Home("TaskCompleted_S2_OpenTheDoor", 1, "[CAT1NAME]", "Mittens", "CURRENT_RESCUE_INDEX", 1);
        g.Run("click Cats", "wait 1");
        // With this save, the listing for Cat2 must stay inactive.
        Assert.False(Obj("Cat2Listing").activeSelf);
        Assert.Contains("PromptTitle: Rename Mittens", g.Run("click RenameCat1"));
        Assert.Contains("Cat1Listing/Name: Whiskers", g.Run("type CatName Whiskers", "click ConfirmName"));
        Assert.Equal("Whiskers", PlayerPrefs.GetString("[CAT1NAME]"));
        // Opened for the rescued cat, then for Cat1: the name goes to Cat1 alone.
        g.Run("click RenameRescueCat1", "click RenameCat1", "type CatName Tom", "click ConfirmName");
        // The rescued cat's key reads as empty, the PlayerPrefs default, so the second rename
        // wrote nothing for it.
        Assert.Equal(("Tom", ""), (PlayerPrefs.GetString("[CAT1NAME]"), PlayerPrefs.GetString("[CATRESCUE1NAME]")));
        Assert.Empty(Runtime.Errors);
    }

    // Back to the title and Play again: the first Game scene's objects leave the registries and the static events.
    [Fact]
    public void AGameSceneLoadedAgainKeepsNoneOfTheFirstOnesObjects()
    {
        Game g = Home();
        // Reads the delegate behind a private static event by reflection; when the event has no
        // handlers, the cast gives null and GetInvocationList throws.
        Func<Type, string, Delegate[]> handlers = (t, e) => ((Delegate)t.GetField(e,
            System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).GetInvocationList();
        // This count is the baseline: after Title and Play, an equal count means the first scene's
        // handlers left rather than piling up.
        int taskHandlers = handlers(typeof(DB_Task), "OnTaskDataLoaded").Length;
        Runtime.LoadScene("Title");
        Assert.DoesNotContain("duplicated id", g.Run("wait 1", "click Play", "wait 2"));
        Assert.Equal(taskHandlers, handlers(typeof(DB_Task), "OnTaskDataLoaded").Length);
        // UnityEngine.Object's == reports a destroyed object as null even though the reference is
        // set, so a handler left on a destroyed component is caught here.
        Assert.DoesNotContain(handlers(typeof(C_CutScene), "OnCutSceneEnded").Concat(handlers(typeof(C_HomeState), "OnHomeStateChanged")),
            h => h.Target is UnityEngine.Object o && o == null);
        Assert.True(UiFollowTarget.GetTarget("Betty"));
        // Unity objects test false once destroyed, so a leftover item from the first scene fails
        // this check.
        Assert.All(NewItem.newItemsByCutSceneId["S1_SweepThePorch"], item => Assert.True(item));
    }

    [Fact]
    public void SavedSettingsMuteAndFillSlidersAndMusicFades()
    {
        Game g = new Game("INTRO_WATCHED", 1, "SOUND_MUTE", 1);
        g.Run("wait 2", "click Play", "wait 2");
        // With sound effects muted, home music must still be announced exactly once and the title
        // appear clip never.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(g.Output, @"\[sound\] home music"));
        Assert.DoesNotContain("titleAppearClip", g.Output);
        // The volume is saved after start-up, so the slider must read it when Settings opens; the
        // Settings click itself must play no button sound.
        PlayerPrefs.SetFloat("MUSIC_VOLUME", 0.3f);
        Assert.DoesNotContain("[sound] UIButton", g.Run("click Settings"));
        Assert.Equal(0.3f, Obj("MusicSlider").GetComponent<Slider>().value);
        AudioSource music = AudioService.Instance.GetComponent<AudioSource>();
        // MusicOff fades the volume rather than cutting it: after 0.5 s it lies between 0.1 and
        // 0.9, and after 1.1 s in all it is 0.
        g.Run("click MusicOff", "wait 0.5");
        Assert.InRange(music.volume, 0.1f, 0.9f);
        g.Run("wait 0.6");
        Assert.Equal(0f, music.volume);
    }

    [Fact]
    public void TheLanguageSwitchesBothWaysAndWrapsAround()
    {
        Game g = Home();
        Assert.Contains("[sound] UIButton", g.Run("click Settings", "click LanguageNext"));
        Assert.Equal("Spanish", PlayerPrefs.GetString("LANGUAGE"));
        // From English, the second Previous steps to French and the final Next steps from French
        // back to English, so the list wraps at both ends.
        g.Run("click LanguagePrevious", "click LanguagePrevious");
        Assert.Equal("French", LocalizationAssistant.main.current_language);
        g.Run("click LanguageNext");
        Assert.Equal("English", LocalizationAssistant.main.current_language);
    }

    [Fact]
    public void UiEffectsRebuildWhileAPanelAppearsAndALevelTints()
    {
        Game g = Home();
        g.Run("click Settings");
        Image bg = Obj("SettingsBg").GetComponent<Image>();
        // Resized while the panel is appearing, the mesh is rebuilt: the top vertex sits at 20,
        // half of the new height 40.
        bg.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 40);
        g.Run("wait 0.1");
        Assert.Equal(20, bg.lastMesh.Max(v => v.position.y));
        Assert.Equal((Color32)new Color(1f, 0.9f, 0.5f), bg.lastMesh.First(v => v.position.y > 0).color);
        // Thirty vertices, six per quad drawn five times.
        Assert.Equal(6 * 5, Obj("SettingsTitle").GetComponent<Text>().lastMesh.Count);
        g.Run("wait 0.5");
        bg.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        g.Run("wait 0.1");
        // Once the panel has appeared, resizing no longer rebuilds the mesh: the top stays at 20
        // rather than 50.
        Assert.Equal(20, bg.lastMesh.Max(v => v.position.y));
        Image field = Obj("ColoredBackground").GetComponent<Image>();
        // Lerp at 0.5 takes each channel halfway between the empty background colour and level 1's
        // colour.
        Color empty = new Color(0.2f, 0.3f, 0.5f), tint = Color.Lerp(empty, new LevelDesign(1).color, 0.5f);
        g.Run("click Play", "wait 1", "click StartLevel", "wait 0.1");
        // Colours are compared as Color32 so that float noise below one byte step cannot fail the
        // test: 0.1 s after the start the tint is still changing, and by 0.4 s it has arrived.
        Assert.NotEqual((Color32)tint, (Color32)field.color);
        g.Run("wait 0.3");
        Assert.Equal((Color32)tint, (Color32)field.color);
        g.Run("lose", "wait 0.4");
        // After 0.4 s from losing, the background is back to the empty colour.
        Assert.Equal((Color32)empty, (Color32)field.color);
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void DebugToolsCompleteATaskAnimateAndHide()
    {
        Game g = Home();
        Assert.False(Obj("DebugBuildLabel").activeSelf);
        Assert.True(Obj("AnimationTest").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Dance"));
        Assert.Equal("Pattern", Obj("Body").GetComponent<SkinnedMeshRenderer>().material.mainTexture.name);
        // Debug input 1 with DebugTask must save S2_OpenTheDoor as completed once.
        g.Run("type DebugInput 1", "click DebugTask");
        Assert.Equal(1, PlayerPrefs.GetInt("TaskCompleted_S2_OpenTheDoor"));
        Assert.True(Obj("Toolbox").activeSelf); // shown by the door task's cut scene
        Assert.Empty(Runtime.Errors);
    }
    #endregion

    #region Rules
    // Conditions S1 >= 1 then S3 >= 2 show the object; the first failure decides for good.
    [Theory]
    [InlineData(1, 2, true)]
    [InlineData(1, 1, false)]
    [InlineData(0, 3, false)]
    public void UnlockByTaskFirstFailureDecides(int s1, int s3, bool shown)
    {
        GameObject item = null, hidden = null;
        // Both objects are made inside the build callback, so they exist before the tasks load. In
        // case (0, 3), S3 would pass, but the failed S1 check shows that the first failure settles
        // it. The second object hides once S3 reaches 2, so it is shown exactly when s3 < 2.
        LoadTasks(s1, s3, () => (item, hidden) = (Unlock(("S1_SweepThePorch", 1, true), ("S3_PlantFlowers", 2, true)), Unlock(("S3_PlantFlowers", 2, false))));
        Assert.Equal((shown, s3 < 2), (item.activeSelf, hidden.activeSelf));
    }

    static GameObject Unlock(params (string id, int count, bool show)[] conditions)
    {
        GameObject go = new GameObject("Item");
        // Each tuple becomes one condition in the given order, which is the order the component
        // checks them.
        go.AddComponent<UnlockByTask>().unlockConditions = conditions
            .Select(c => new UnlockByTask.D_UnlockByTask { taskId = c.id, taskCompletedCount = c.count, toggleState = c.show }).ToArray();
        return go;
    }

    // At x 1 after S1 >= 1, at x 2 after S3 >= 2; the first unmet count freezes it.
    [Theory]
    [InlineData(1, 2, 2)]
    [InlineData(1, 1, 1)]
    [InlineData(0, 2, 0)]
    public void PositionByTaskFreezesOnAFailure(int s1, int s3, int x)
    {
        GameObject item = null;
        // The item is built inactive and gets its positions before SetActive(true), so the
        // component sees them when it wakes. In case (0, 2), x stays 0 even though S3 alone would
        // reach the place at x 2.
        LoadTasks(s1, s3, () =>
        {
            item = new GameObject("Item");
            item.SetActive(false);
            Kit.Add<PositionByTask>(item, "positions", new[] { Place("S1_SweepThePorch", 1, 1), Place("S3_PlantFlowers", 2, 2) });
            item.SetActive(true);
        });
        Assert.Equal(x, item.transform.position.x);
    }

    static PositionByTask.Positions Place(string taskId, int count, float x)
    {
        Transform at = new GameObject("Place").transform;
        at.position = new Vector3(x, 0, 0);
        // Each place is the transform of a new object at (x, 0, 0), so the item's final x names
        // the place it reached.
        return new PositionByTask.Positions { taskId = taskId, completedCount = count, positionTransform = at };
    }

    // The saved look of set 0: none keeps the default; one past the looks warns and keeps it.
    [Theory]
    [InlineData(-1, "Default")]
    [InlineData(1, "Look1")]
    [InlineData(2, "Default")]
    public void UnlockableItemShowsItsSavedAppearance(int index, string shown)
    {
        Game g = new Game("ItemAppearanceIndex_Sofa_0", index);
        new GameObject("C_SaveData").AddComponent<C_SaveData>();
        GameObject item = new GameObject("Sofa");
        item.SetActive(false);
        Kit.Add<UnlockableItem>(item, "id", "Sofa", "sets", new List<UnlockableItem.Set> { new UnlockableItem.Set
            { defaultModelHolder = Holder("Default"), unlockableModelHolders = new List<UnlockableItemModelHolder> { Holder("Look0"), Holder("Look1") } } });
        item.SetActive(true);
        Runtime.Step();
        // Exactly one of the three models may be active: Where keeps the active names, and the
        // result must equal the single expected one.
        Assert.Equal(new[] { shown }, new[] { "Default", "Look0", "Look1" }.Where(m => Obj(m + "Model").activeSelf));
        // Looks 0 and 1 exist, so only the saved index 2 must print the warning.
        Assert.Equal(index == 2, g.Output.Contains("unlockableModels do not have model 2"));
    }

    static UnlockableItemModelHolder Holder(string name)
    {
        // The holder object carries the look's name and owns one model named after it plus Model,
        // which Obj finds by that name.
        return Kit.Add<UnlockableItemModelHolder>(new GameObject(name), "models", new[] { new GameObject(name + "Model") });
    }

    // Index 2: the painting shows above a saved 2, the rescue from a saved 2.
    [Theory]
    [InlineData(2, false, true)]
    [InlineData(3, true, true)]
    public void EventUnlocksShowFromTheirSavedIndex(int saved, bool painting, bool rescue)
    {
        new Game("CURRENT_PAINTING_INDEX", saved, "CURRENT_RESCUE_INDEX", saved);
        GameObject p = new GameObject("Painting"), r = new GameObject("Rescue");
        p.AddComponent<UnlockByPaintingEvent>().paintingIndex = 2;
        // A saved 2 separates the two checks: the painting needs a saved index above 2, while the
        // rescue is met at 2.
        r.AddComponent<UnlockByRescueEvent>().rescueIndex = 2;
        Runtime.Step();
        Assert.Equal((painting, rescue), (p.activeSelf, r.activeSelf));
    }

    // With S1 progress 1 and rescue index 1 saved: the task check wins; a rescue needs an index above the cat's.
    [Theory]
    [InlineData(true, 1, true, 5, true)]
    [InlineData(true, 2, true, 0, false)]
    [InlineData(false, 0, true, 0, true)]
    [InlineData(false, 0, true, 1, false)]
    [InlineData(false, 0, false, 0, false)]
    public void CatRenameListingUnlocksByTaskOrRescue(bool task, int progress, bool rescue, int rescueIndex, bool unlocked)
    {
        // Saves S1 progress 1 and rescue index 1. Row two fails on progress 2 although a rescue at
        // 0 would pass, and row four fails because 1 is not above 1.
        LoadTasks(1, 0);
        CatRenameListing listing = new GameObject("Listing").AddComponent<CatRenameListing>();
        (listing.checkForTask, listing.taskId, listing.taskRequiredProgress) = (task, "S1_SweepThePorch", progress);
        (listing.checkForRescueEvent, listing.rescueIndex) = (rescue, rescueIndex);
        Assert.Equal(unlocked, listing.CatUnlocked);
    }

    [Fact]
    public void SAudioMutesOnlyOnASavedOne()
    {
        Game g = new Game("MUSIC_MUTE", 1, "SOUND_MUTE", 2, "INTRO_WATCHED", 1);
        // A saved MUSIC_MUTE of 1 mutes Music, while a saved SOUND_MUTE of 2, not being 1, leaves
        // Sfx unmuted; muted title music must not be announced.
        Assert.Equal((true, false), (Obj("Music").GetComponent<AudioSource>().mute, Obj("Sfx").GetComponent<AudioSource>().mute));
        Assert.DoesNotContain("[sound] title music", g.Run("wait 2"));
    }

    // Red to black over a 100 x 100 quad: vertical is red at the top (the offset lowers it), horizontal red on the left.
    [Theory]
    [InlineData(UIGradient.Type.Vertical, 0.5f, 0, 128)]
    [InlineData(UIGradient.Type.Horizontal, 0f, 255, 0)]
    public void UIGradientColoursVerticesByPosition(UIGradient.Type type, float offset, int bottomLeftRed, int topRightRed)
    {
        Image image = Graphic();
        UIGradient gradient = image.gameObject.AddComponent<UIGradient>();
        (gradient.GradientType, gradient.Offset, gradient.StartColor, gradient.EndColor) = (type, offset, Color.red, Color.black);
        image.SetVerticesDirty();
        // Corners are found by sign: negative x and y is the bottom-left of the 100 x 100 quad,
        // whose corners sit at plus or minus 50.
        Assert.Equal(bottomLeftRed, image.lastMesh.First(v => v.position.x < 0 && v.position.y < 0).color.r);
        // One below the expected red is accepted, since turning the float colour into a byte may
        // round either way.
        Assert.InRange(image.lastMesh.First(v => v.position.x > 0 && v.position.y > 0).color.r, topRightRed - 1, topRightRed);
    }

    [Fact]
    public void UIOutline2AddsOneShiftedRingPerSideUnderTheOriginal()
    {
        Image image = Graphic();
        UIOutline2 outline = image.gameObject.AddComponent<UIOutline2>();
        (outline.sides, outline.outlineSize, outline.effectDistance, outline.effectColor) = (4, 2f, Vector2.zero, Color.blue);
        List<UIVertex> mesh = image.lastMesh;
        Assert.Equal(6 * 5, mesh.Count);
        // Index 0 opens the first ring, shifted right from -50 to -48, and index 18 (3 x 6) opens
        // the last, shifted down to -52. Index 24 (4 x 6) opens the original, which keeps red 255
        // instead of the outline's blue.
        Assert.Equal((new Vector3(-48, -50, 0), (byte)255), (mesh[0].position, mesh[0].color.b));   // the first ring, to the right
        Assert.Equal(new Vector3(-50, -52, 0), mesh[18].position);                                   // the last, below
        Assert.Equal((new Vector3(-50, -50, 0), (byte)255), (mesh[24].position, mesh[24].color.r)); // the original, last
    }

    static Image Graphic()
    {
        // A Game with no saved pairs is created first; its result is discarded, so only its side
        // effects are used.
        new Game();
        return new GameObject("Graphic").AddComponent<Image>();
    }
    #endregion
}
