/*
 * Fills the Game scene with the home's everyday behaviour. This covers the character's idle
 * actions and phone props, the house with its roof and save-driven objects, three cats with their
 * walking spots, the cat renaming and settings panels, and debug controls. It relies on the story
 * part having already built the Betty object, the SmoothFollow on the town camera, TownUi under
 * home and the C_CutScene object, all of which it looks up. Everything is placed under the shared
 * town, canvas and home roots. Small builders at the end make unlock rules, spots, model holders,
 * cats, rename listings and button sounds.
 */
using System.Collections.Generic;
using MeowCats_ralledor;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The home life part of the Game scene: Betty's idle actions and props, the cats and their spots, the house and its roof,
/// the objects the save shows, hides, moves or dresses, the cat renaming panel, the settings panel (music, sliders, language)
/// with its effects, and the debug tools.
/// </summary>
public static partial class Scenes
{
    static void HomeLife()
    {
        #region Betty and the camera
        // Betty is built by the home story part, which runs first.
        GameObject betty = GameObject.Find("Betty");
        // The character builder already added this Animator, so it is fetched rather than added.
        Animator bettyAnim = betty.GetComponent<Animator>();
        // Idle actions are given as an array, which Convert turns into a list when the field is
        // one. The chair is a new empty object in the town, separate from the living-room chair
        // below.
        Kit.Add<BettyIdleController>(betty, "betty", bettyAnim, "idleActionInterval", 8f, "chair", Kit.Obj("Chair", town), "idleActions", new[]
        {
            Idle(BettyIdleController.IdleAction.ActionType.CheckPhone, "Bobby sent me a photo of his garden!", "No new messages..."),
            Idle(BettyIdleController.IdleAction.ActionType.SitOnChair, "Time for a little rest."),
            Idle(BettyIdleController.IdleAction.ActionType.TakeSelfie, "Say cheese!", "This one is going on my wall."),
            Idle(BettyIdleController.IdleAction.ActionType.Yawn, "So sleepy...", "I could use a nap."),
            Idle(BettyIdleController.IdleAction.ActionType.TalksOnPhone, "[BEFORE]Hello? Oh, hi Bobby!"),
        });
        // The phone, selfie phone and letter props start inactive as children of the character.
        Kit.Add<ActivateCellPhone>(betty, "anim", bettyAnim, "cellPhone", Kit.Obj("CellPhone", betty, false),
            "selfieCellPhone", Kit.Obj("SelfieCellPhone", betty, false), "letter", Kit.Obj("Letter", betty, false));
        Kit.Add<CapsuleCollider>(betty);
        // GetComponent finds the SmoothFollow that the story part put on the town camera.
        Kit.Add<OnStateChangeCameraSnap>(Kit.Obj("CameraSnap", town), "smoothFollow", townCamera.GetComponent<SmoothFollow>());
        #endregion

        #region House and the save
        GameObject house = Kit.Obj("House", town);
        house.transform.position = new Vector3(-3, 1, 2);
        // A trigger volume 3 units on each side, centred on the house at (-3, 1, 2).
        Kit.Add<BoxCollider>(house, "size", new Vector3(3, 3, 3), "isTrigger", true);
        // The roof list holds one MeshRenderer, on a Roof child of the house.
        Kit.Add<RoofTransparencyControl>(house, "betty", betty, "roofRenderers", new[] { Kit.Add<MeshRenderer>(Kit.Obj("Roof", house)) });

        // The save data object sits at the scene root, outside the town.
        Kit.Add<C_SaveData>(Kit.Obj("C_SaveData"));
        // The old door's rule sets its toggle state to false after one completion of
        // S2_OpenTheDoor.
        Unlock(Kit.Obj("OldDoor", house), "S2_OpenTheDoor", false);
        // After one completion of S1_SweepThePorch, the broom's position comes from the
        // BroomCorner spot at (-1, 0, -2).
        Kit.Add<PositionByTask>(Kit.Obj("Broom", town), "positions", new List<PositionByTask.Positions>
            { new PositionByTask.Positions { taskId = "S1_SweepThePorch", completedCount = 1, positionTransform = Spot("BroomCorner", new Vector3(-1, 0, -2)) } });
        GameObject chair = Kit.Obj("LivingRoomChair", house);
        // One set: OldChair is the default holder, and RedChair and BlueChair are the holders to
        // unlock, each created under the chair with one model child.
        Kit.Add<UnlockableItem>(chair, "id", "LivingRoom_Chair", "sets", new List<UnlockableItem.Set> { new UnlockableItem.Set
        {
            defaultModelHolder = Models(chair, "OldChair"),
            unlockableModelHolders = new List<UnlockableItemModelHolder> { Models(chair, "RedChair"), Models(chair, "BlueChair") },
        } });
        Kit.Add<UnlockByPaintingEvent>(Kit.Obj("CatPortrait1", house), "paintingIndex", 0);
        // Pairs the Home state with an object state of false for the banner.
        Kit.Add<ToggleByTownState>(Kit.Obj("WelcomeBanner", town), "homeState", C_HomeState.HomeState.Home, "objectState", false);
        #endregion

        #region Cats
        Transform cats = Kit.Obj("Cats", town).transform;
        // The cats are unlocked in different ways: Cat1 by S2_OpenTheDoor, Cat2 by S18_NameCat,
        // and the rescued cat by rescue index 1.
        GameObject cat1 = Cat("Cat1", cats), cat2 = Cat("Cat2", cats), rescued = Cat("RescuedCat1", cats);
        Unlock(cat1, "S2_OpenTheDoor", true);
        Unlock(cat2, "S18_NameCat", true);
        Kit.Add<UnlockByRescueEvent>(rescued, "rescueIndex", 1);
        // The cats are passed as GameObjects, which Convert resolves if the field wants
        // components. There are four spots under the town for three cats.
        Kit.Add<CatsMovementController>(cats.gameObject, "cats", new[] { cat1, cat2, rescued }, "openPositions", new[]
            { Spot("CatSpotPorch", new Vector3(1, 0, -3)), Spot("CatSpotGarden", new Vector3(2, 0, 4)), Spot("CatSpotBench", new Vector3(-2, 0, -1)),
              Spot("CatSpotSofa", new Vector3(-3, 0, 2)) });
        #endregion

        #region Home menu: renaming, and settings with music, sliders, language and effects; the field background
        // TownUi is the object the story part created under home; Find searches only direct
        // children.
        GameObject menu = Kit.Obj("HomeMenu", home.transform.Find("TownUi"));
        GameObject rename = Kit.Obj("RenameCats", canvas);
        GameObject renamePanel = Kit.Obj("RenamePanel", rename, false);
        // Each listing has the cat's saved-name key. The first two are unlocked by tasks, and the
        // last by rescue index 0, through CatListing.
        RenameCatPanel renameCats = Kit.Add<RenameCatPanel>(rename, "panelObj", renamePanel, "blocker", Kit.Obj("RenameBlocker", renamePanel),
            "panelAnim", Kit.Add<Animator>(renamePanel), "listings", new[] { CatListing(renamePanel, "Cat1", "[CAT1NAME]", "S2_OpenTheDoor", -1),
            CatListing(renamePanel, "Cat2", "[CAT2NAME]", "S18_NameCat", -1), CatListing(renamePanel, "RescueCat1", "[CATRESCUE1NAME]", null, 0) });
        // Cats on the home menu opens the panel and CloseRename closes it; both buttons get the
        // button sound.
        Sound(Kit.Button("Cats", menu.transform, renameCats.Open));
        Sound(Kit.Button("CloseRename", renamePanel.transform, renameCats.Close));

        // The settings panel starts inactive.
        GameObject settings = Kit.Obj("Settings", canvas, false);
        CPanel settingsPanel = Kit.Add<CPanel>(settings);
        Kit.Add<Animation>(settings);
        Image background = Kit.Add<Image>(Kit.Obj("SettingsBg", settings));
        Kit.Add<UIAnimationIssue>(background.gameObject);
        Kit.Add<UIGradient>(background.gameObject, "StartColor", new Color(1f, 0.9f, 0.5f), "EndColor", new Color(1f, 0.5f, 0.2f));
        Kit.Add<UIOutline2>(Kit.Text("SettingsTitle", settings.transform, "Settings").gameObject, "outlineSize", 2f, "sides", 4);
        // The open and close buttons use lambdas because SetVisible needs its bool argument.
        Sound(Kit.Button("Settings", menu.transform)).onClick.AddListener(() => settingsPanel.SetVisible(true));
        Sound(Kit.Button("CloseSettings", settings.transform)).onClick.AddListener(() => settingsPanel.SetVisible(false));

        AudioClip homeMusic = Kit.Asset<AudioClip>("home music");
        // The same blank clip serves as the service's bgm and as the clip of the source set below.
        AudioService music = Kit.Add<AudioService>(Kit.Obj("AudioService"), "bgm", homeMusic);
        // The music source plays the home music on awake, as the scene's source is set to.
        Kit.Set(music, "bgmAudioSource", Kit.Add<AudioSource>(music.gameObject, "clip", homeMusic, "playOnAwake", true, "loop", true));
        // Off sets the music volume to 0 and On sets it to 1.
        Sound(Kit.Button("MusicOff", settings.transform)).onClick.AddListener(() => music.ChangeBgmVolume(0f));
        Sound(Kit.Button("MusicOn", settings.transform)).onClick.AddListener(() => music.ChangeBgmVolume(1f));
        // Each slider object reads its value under its own key.
        Kit.Add<SliderValueFromMemory>(Kit.Obj("MusicSlider", settings), "key", "MUSIC_VOLUME");
        Kit.Add<SliderValueFromMemory>(Kit.Obj("SoundSlider", settings), "key", "SOUND_VOLUME");

        // The languages are given in this order.
        Kit.Add<LocalizationAssistant>(Kit.Obj("LocalizationAssistant"), "languages", new List<string> { "English", "Spanish", "French" });
        // The next and previous language buttons are made in place, with sounds, and passed
        // straight in.
        Kit.Add<LanguageSelector>(Kit.Obj("Language", settings), "next", Sound(Kit.Button("LanguageNext", settings.transform)),
            "previous", Sound(Kit.Button("LanguagePrevious", settings.transform)));
        // Make names the object ColoredBackground and places it under the canvas.
        Kit.Make<ColoredBackground>(canvas, "emptyColor", new Color(0.2f, 0.3f, 0.5f));
        #endregion

        #region Debug tools
        GameObject debug = Kit.Obj("Debug", canvas);
        // The debug buttons all read the one input field created below.
        TestQuestListing tools = Kit.Add<TestQuestListing>(debug);
        GameObject debugInputObj = Kit.Obj("DebugInput", debug);
        // The input's text component is a Text child, which the cut-scene button passes on.
        InputField debugInput = Kit.Add<InputField>(debugInputObj, "textComponent", Kit.Text("Text", debugInputObj.transform));
        // DebugTask passes the whole input field to the quest tools.
        Kit.Button("DebugTask", debug.transform).onClick.AddListener(() => tools.CompleteQuestFromInputField(debugInput));
        // By id, else by database index; the second button takes the text as an id only.
        C_CutScene cutScene = GameObject.Find("C_CutScene").GetComponent<C_CutScene>();
        Kit.Button("DebugCutScene", debug.transform).onClick.AddListener(() => cutScene.StartCutScene(debugInput.textComponent));
        Kit.Button("DebugCutSceneId", debug.transform).onClick.AddListener(() => tools.TestCutSceneFromInputField(debugInput));
        // The label carries DisableIfReleaseBuild.
        Kit.Add<DisableIfReleaseBuild>(Kit.Text("DebugBuildLabel", debug.transform, "Debug build").gameObject);
        // The animation test gets a blank controller and a blank clip, both named Dance.
        Kit.Add<TestAnimation>(Kit.Obj("AnimationTest", town), "animatorController", Kit.Asset<RuntimeAnimatorController>("Dance"),
            "clip", Kit.Asset<AnimationClip>("Dance"));
        // The material test gets a SkinnedMeshRenderer on a Body object with a shaderless Skin
        // material, plus a 1x1 texture named Pattern.
        Kit.Add<TestChangeMaterial>(Kit.Obj("MaterialTest", town), "rend", Kit.Add<SkinnedMeshRenderer>(Kit.Obj("Body", town), "material",
            new Material((Shader)null) { name = "Skin" }), "tex", new Texture2D(1, 1) { name = "Pattern" });
        #endregion
    }

    #region Home life builders
    /// <summary>
    /// Pairs an action type with its lines; speeches keeps the given array itself.
    /// </summary>
    static BettyIdleController.IdleAction Idle(BettyIdleController.IdleAction.ActionType type, params string[] speeches) =>
        new BettyIdleController.IdleAction { type = type, speeches = speeches };

    /// <summary>
    /// A spot sits under town at a world position and keeps its default rotation.
    /// </summary>
    static Transform Spot(string name, Vector3 at)
    {
        Transform spot = Kit.Obj(name, town).transform;
        spot.position = at;
        return spot;
    }

    /// <summary>
    /// A single condition: after one completion of the task, the object's toggle state is set to
    /// shown.
    /// </summary>
    static void Unlock(GameObject go, string taskId, bool shown) => Kit.Add<UnlockByTask>(go, "unlockConditions",
        new[] { new UnlockByTask.D_UnlockByTask { taskId = taskId, taskCompletedCount = 1, toggleState = shown } });

    /// <summary>
    /// A holder child named as given, with one model child; for example, RedChair holds
    /// RedChairModel.
    /// </summary>
    static UnlockableItemModelHolder Models(GameObject item, string name)
    {
        GameObject holder = Kit.Obj(name, item);
        return Kit.Add<UnlockableItemModelHolder>(holder, "models", new[] { Kit.Obj(name + "Model", holder) });
    }

    /// <summary>A cat: agent, animator, walk control and idle states.</summary>
    static GameObject Cat(string name, Transform parent)
    {
        // A NavMeshAgent at speed 2 does the walking. NavMeshAnimController is given the cat
        // object, which Convert turns into its agent, along with the walk and idle animation
        // names.
        GameObject cat = Kit.Obj(name, parent);
        Kit.Add<NavMeshAgent>(cat, "speed", 2f);
        Animator animator = Kit.Add<Animator>(cat);
        Kit.Add<NavMeshAnimController>(cat, "agent", cat, "animator", animator, "walkAnimName", "CatWalk", "idleAnimName", "CatIdle");
        // The idle states use idleStartTime 3: Sit with the SitDown and Sit(LiftHead) clips, and
        // Nap with LayDown and Nap, all blank clips.
        Kit.Add<CatIdleController>(cat, "animator", animator, "idleStartTime", 3f, "idleStates", new List<CatIdleController.IdleStateClips>
        {
            new CatIdleController.IdleStateClips { state = CatIdleController.IdleStateClips.IdleState.Sit,
                clips = new List<AnimationClip> { Kit.Asset<AnimationClip>("SitDown"), Kit.Asset<AnimationClip>("Sit(LiftHead)") } },
            new CatIdleController.IdleStateClips { state = CatIdleController.IdleStateClips.IdleState.Nap,
                clips = new List<AnimationClip> { Kit.Asset<AnimationClip>("LayDown"), Kit.Asset<AnimationClip>("Nap") } },
        });
        return cat;
    }

    /// <summary>A cat's entry in the renaming panel: its saved name and its rename button; unlocked by a task, or by a rescue index.</summary>
    static CatRenameListing CatListing(GameObject panel, string cat, string nameKey, string taskId, int rescueIndex)
    {
        GameObject go = Kit.Obj(cat + "Listing", panel);
        // Exactly one check is on. A null taskId turns on the rescue check instead, so RescueCat1
        // (null, 0) depends on rescue 0, while Cat1 (S2_OpenTheDoor, -1) needs one completion of
        // that task.
        CatRenameListing listing = Kit.Add<CatRenameListing>(go, "catNamePPKey", nameKey, "catName", Kit.Text("Name", go.transform),
            "checkForTask", taskId != null, "taskId", taskId, "taskRequiredProgress", 1, "checkForRescueEvent", taskId == null, "rescueIndex", rescueIndex);
        // The rename button is wired to the listing's OpenRenamePanel and gets the button sound.
        Sound(Kit.Button("Rename" + cat, go.transform, listing.OpenRenamePanel));
        return listing;
    }

    static Button Sound(Button button)
    {
        // Returns the same button, so Sound can wrap Kit.Button calls inline.
        Kit.Add<ButtonSound>(button.gameObject);
        return button;
    }
    #endregion
}
