/*
 * Builds the story side of the Game scene, and runs before the home life part, which finds some of
 * its objects by name. It creates Betty and Bobby as walking characters, the props Betty can be
 * sent to, and objects that cut scenes swap or toggle. It also creates the cut scenes' marker
 * positions, grouped under one parent per scene id. Then come the databases, the town input with
 * its camera limits, and the UI: task list, home buttons, info panel, cut-scene overlays,
 * dialogue, name prompt and task banner. Several components get fields through Kit.Set after
 * creation because the buttons they need are wired to their own methods.
 */
using System.Collections.Generic;
using MeowCats_ralledor;
using NS_DialogueCharacter;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The home story part of the Game scene: the story databases, Betty and Bobby in the town, the props Betty walks to, the
/// cut scenes' markers and objects, and the task list, dialogue box, speech bubble, name prompt, info panel and task banner.
/// </summary>
public static partial class Scenes
{
    /// <summary>The home screen's Play button; the levels part wires its call.</summary>
    static Button playButton;

    /// <summary>
    /// Every prop goes on layer 9, and the same layer is the only bit in the input's interactable
    /// mask: 1 &lt;&lt; 9 = 512.
    /// </summary>
    const int InteractableLayer = 9;

    static void HomeStory()
    {
        #region Town
        // Each clip name becomes a blank clip in the character's controller; the props below use
        // Reading, Sit and Smell by name too.
        GameObject betty = Character("Betty", new Vector3(0, 0, 0), "GirlWalk", "BreathingIdle", "Sweep", "Cheer", "Reading", "Sit", "Smell");
        // Passing the character object for agent and animator lets Convert pick its NavMeshAgent
        // and its Animator.
        NavMeshAnimController bettyWalk = Kit.Add<NavMeshAnimController>(betty, "agent", betty, "animator", betty);
        GameObject bobby = Character("Bobby", new Vector3(5, 0, 5), "Walk", "Idle");

        // Each prop gets a standing spot one unit away; the mailbox at (3, 0, -2) has its spot at
        // (2, 0, -2).
        Prop("Mailbox", new Vector3(3, 0, -2), new Vector3(2, 0, -2), "Reading");
        Prop("Bench", new Vector3(-3, 0, 1), new Vector3(-2, 0, 1), "Sit");
        Prop("FlowerPot", new Vector3(1, 0, 3), new Vector3(1, 0, 2), "Smell");

        GameObject porch = Kit.Obj("Porch", town);
        // The old objects are shown and the new ones start inactive, both tied to the cut scene
        // id.
        Kit.Add<NewItem>(porch, "cutSceneId", "S1_SweepThePorch", "oldItemObjs", new[] { Kit.Obj("DirtyPorch", porch) },
            "newItemObjs", new[] { Kit.Obj("CleanPorch", porch, false) });
        GameObject garden = Kit.Obj("Garden", town);
        Kit.Add<NewItem>(garden, "cutSceneId", "S3_PlantFlowers_3", "oldItemObjs", new[] { Kit.Obj("EmptyBeds", garden) },
            "newItemObjs", new[] { Kit.Obj("FlowerBeds", garden, false) });

        // The toolbox starts inactive; the toggles set it on before S2_OpenTheDoor and off after
        // it.
        GameObject toolbox = Kit.Obj("Toolbox", town, false);
        GameObject toggles = Kit.Obj("CutSceneToggles");
        Kit.Add<ToggleBeforeCutScene>(toggles, "toggleObjs", new List<ToggleBeforeCutScene.ToggleObj>
            { new ToggleBeforeCutScene.ToggleObj { cutSceneId = "S2_OpenTheDoor", toggleState = true, obj = toolbox } });
        Kit.Add<ToggleAfterCutScene>(toggles, "toggleObjs", new List<ToggleAfterCutScene.ToggleObj>
            { new ToggleAfterCutScene.ToggleObj { cutSceneId = "S2_OpenTheDoor", toggleState = false, obj = toolbox } });

        // Markers are grouped under a child named after each cut scene id, and each marker carries
        // a name, a world position and a tag.
        Transform markers = Kit.Obj("CutSceneMarkers", town).transform;
        Transform s1 = Kit.Obj("S1_SweepThePorch", markers).transform;
        Marker(s1, "Betty_Position_1", new Vector3(0, 0, 0), "CS_ObjPosition");
        Marker(s1, "Betty_MoveEnd_1", new Vector3(0, 0, -1.5f), "CS_ObjMoveEnd");
        Marker(s1, "Cam_MoveEnd_1", new Vector3(0, 20, -21.5f), "CS_CamMoveEnd");
        Transform s2 = Kit.Obj("S2_OpenTheDoor", markers).transform;
        Marker(s2, "Betty_Position_1", new Vector3(0, 0, -1), "CS_ObjPosition");
        Marker(s2, "Bobby_Position_1", new Vector3(4, 0, 3), "CS_ObjPosition");
        Marker(s2, "Bobby_MoveEnd_1", new Vector3(1, 0, 0), "CS_ObjMoveEnd");
        Marker(s2, "Bobby_Position_2", new Vector3(1, 0, -1), "CS_ObjPosition");
        // The rescue event groups its markers the same way, under its own id.
        Transform rescue = Kit.Obj("EVENTSTART_RESCUECAT#0", markers).transform;
        Marker(rescue, "Betty_Position_1", new Vector3(0, 0, 0), "CS_ObjPosition");
        Marker(rescue, "Cam_MoveEnd_1", new Vector3(2, 20, -20), "CS_CamMoveEnd");

        // The offset is computed once from the current positions. Betty stands at the origin, so
        // the offset equals the camera's position.
        SmoothFollow follow = Kit.Add<SmoothFollow>(townCamera.gameObject, "offset", townCamera.transform.position - betty.transform.position,
            "target", betty);
        // The follow starts disabled; C_CutScene receives it as cameraFollow, and the camera snap
        // in the home life part looks it up.
        follow.enabled = false;
        #endregion

        #region Databases
        // The Transform cast picks the Transform overload for a null parent. The root is inactive,
        // so the speaker models and the text holder created under it stay hidden.
        GameObject prefabs = Kit.Obj("Prefabs", (Transform)null, false);
        GameObject databases = Kit.Obj("Databases");
        // Both clips go to the audio database by id and also to the cut-scene database.
        AudioClip sweep = Kit.Asset<AudioClip>("Sweep"), fanfare = Kit.Asset<AudioClip>("Fanfare");
        Kit.Add<DB_DialogueCharacter>(Kit.Obj("DB_DialogueCharacter", databases), "dialogueCharacters", new[]
            { Speaker(CharacterId.Betty, betty, prefabs), Speaker(CharacterId.Bobby, bobby, prefabs) });
        // These databases get no fields here; Kit.Finish later fills any serialized reference that
        // is still empty.
        Kit.Add<DB_Dialogue>(Kit.Obj("DB_Dialogue", databases));
        Kit.Add<DB_Task>(Kit.Obj("DB_Task", databases));
        Kit.Add<DB_TaskTree>(Kit.Obj("DB_TaskTree", databases));
        Kit.Add<DB_TaskNotification>(Kit.Obj("DB_TaskNotification", databases));
        Kit.Add<DB_InteractableProp>(Kit.Obj("DB_InteractableProp", databases));
        Kit.Add<DB_CutSceneSpeechBubble>(Kit.Obj("DB_CutSceneSpeechBubble", databases));
        Kit.Add<DB_CutSceneAudio>(Kit.Obj("DB_CutSceneAudio", databases), "audios", new List<D_CutSceneAudio>
            { new D_CutSceneAudio { id = "Sweep", clip = sweep }, new D_CutSceneAudio { id = "Fanfare", clip = fanfare } });
        // The text holder lives under the inactive Prefabs root.
        GameObject textHolder = Kit.Obj("CutSceneText", prefabs);
        Kit.Add<CutSceneText>(textHolder);
        // DB_CutScene gets the markers root, both characters, two blank animation clips and the
        // two audio clips.
        Kit.Add<DB_CutScene>(Kit.Obj("DB_CutScene", databases), "cutSceneHolder", markers, "characters", new[] { betty, bobby },
            "animationClips", new[] { Kit.Asset<AnimationClip>("Sweep"), Kit.Asset<AnimationClip>("Cheer") },
            "audioClips", new[] { sweep, fanfare }, "cutSceneTextHolder", textHolder);
        #endregion

        #region Town input
        // The limits are two-value vectors: minMaxPositionX (-6, 6), minMaxPositionZ (-26, -14),
        // orthographic zoom (4, 10) and perspective zoom (30, 70). The Betty object is passed
        // three times, and Convert picks the component each field wants.
        Kit.Add<C_HomeInput>(Kit.Obj("C_HomeInput"), "cameraAcceleration", 2f, "minMaxSpeed", new Vector2(1, 2),
            "minMaxPositionX", new Vector2(-6, 6), "minMaxPositionZ", new Vector2(-26, -14),
            "orthoZoomSpeed", 0.05f, "orthoMinMaxZoom", new Vector2(4, 10), "persZoomSpeed", 0.1f, "persMinMaxZoom", new Vector2(30, 70),
            "mainCharacter", betty, "mainCharacterAnimController", bettyWalk, "bettyAnim", betty, "interactable", (LayerMask)(1 << InteractableLayer));
        // The bubble starts inactive inside SpeechBubble, and the C_SpeechBubble component sits on
        // that parent.
        GameObject bubble = Kit.Obj("Bubble", Kit.Obj("SpeechBubble", canvas), false);
        Kit.Add<C_SpeechBubble>(bubble.transform.parent.gameObject, "bubble", bubble, "bubbleRect", Kit.Add<RectTransform>(bubble),
            "speechText", Kit.Text("Speech", bubble.transform));
        #endregion

        #region Home screen and task list
        // The home life part finds TownUi by name and adds its menu under it.
        GameObject townUi = Kit.Obj("TownUi", home.transform);
        GameObject tasks = Kit.Obj("Tasks", canvas);
        GameObject taskList = Kit.Obj("TaskList", tasks, false);
        // The task list and its raycast blocker start inactive.
        C_Task task = Kit.Add<C_Task>(tasks, "taskListings", taskList, "raycastBlocker", Kit.Obj("TaskBlocker", tasks, false),
            "starUiRect", Kit.Add<RectTransform>(Kit.Obj("TaskStars", taskList)));
        // Set afterwards because the close button is wired to task.Close, which needs task to
        // exist first.
        Kit.Set(task, "closeButton", Kit.Button("CloseTasks", taskList.transform, task.Close));
        // Three listings, numbered 1 to 3.
        Kit.Set(task, "questListings", new[] { Listing(taskList, 1), Listing(taskList, 2), Listing(taskList, 3) });

        Button quest = Kit.Button("Quest", townUi.transform, task.Open);
        // Play gets no call here; the levels part wires it through the static field.
        playButton = Kit.Button("Play", townUi.transform);
        Kit.Add<QuestPlayButtonController>(townUi, "playButton", playButton, "questButton", quest,
            "playButtonAnim", Kit.Add<Animator>(playButton.gameObject), "questButtonAnim", Kit.Add<Animator>(quest.gameObject));

        GameObject infoRoot = Kit.Obj("InfoPanel", canvas);
        GameObject info = Kit.Obj("Info", infoRoot, false);
        // The info panel's content starts inactive.
        InfoPanel infoPanel = Kit.Add<InfoPanel>(infoRoot, "panel", info, "titleText", Kit.Text("InfoTitle", info.transform),
            "descriptionText", Kit.Text("InfoText", info.transform), "iconImage", Kit.Add<Image>(Kit.Obj("InfoIcon", info)));
        // OK and Cancel both hide the panel; their labels and the cancel object are set once the
        // buttons exist.
        Button ok = Kit.Button("InfoOk", info.transform, infoPanel.HideInfoPanel);
        Button cancel = Kit.Button("InfoCancel", info.transform, infoPanel.HideInfoPanel);
        Kit.Set(infoPanel, "confirmText", Kit.Text("Label", ok.transform));
        Kit.Set(infoPanel, "cancelText", Kit.Text("Label", cancel.transform));
        Kit.Set(infoPanel, "cancelButton", cancel.gameObject);
        #endregion

        #region Cut scenes
        // The fade and static background overlays start inactive.
        GameObject fade = Kit.Obj("FadeBlack", canvas, false);
        GameObject background = Kit.Obj("StaticBackground", canvas, false);
        GameObject cutScene = Kit.Obj("C_CutScene");
        // Passing the cut-scene object for audioSource lets Convert look for an AudioSource on it.
        // The town camera, the disabled follow and Betty as the character to follow come from
        // above.
        Kit.Add<C_CutScene>(cutScene, "audioSource", cutScene, "townUi", townUi, "townCamera", townCamera, "minViewSize", 6f, "cameraFollow", follow,
            "mainFollowCharacter", betty, "fadeBlackCanvas", fade, "fadeBlackText", Kit.Text("FadeText", fade.transform),
            "blackVignetteAnim", Kit.Add<Animator>(Kit.Obj("Vignette", canvas)), "staticBgCanvas", background,
            "staticBgAnim", Kit.Add<Animator>(background), "staticBg", Kit.Add<Image>(Kit.Obj("Background", background)));
        // The fade's Animator is added after C_CutScene, on the fade object itself.
        Kit.Add<Animator>(fade);
        #endregion

        #region Dialogue, name prompt and task banner
        // The dialogue root sits at the scene root, not under the canvas. Its box starts inactive,
        // while the portrait stage stays active.
        GameObject dialogueRoot = Kit.Obj("DialogueCanvas");
        GameObject box = Kit.Obj("DialogueBox", dialogueRoot, false);
        Transform stage = Kit.Obj("PortraitStage", dialogueRoot).transform;
        // Two portraits, in slots Left1 and Right1, plus one background sprite for each speaking
        // side.
        C_Dialogue dialogue = Kit.Add<C_Dialogue>(dialogueRoot, "uiParent", box, "characterPortraits", new[]
            { Portrait(box, stage, "PortraitLeft", SlotPosition.Left1), Portrait(box, stage, "PortraitRight", SlotPosition.Right1) },
            "sentenceText", Kit.Text("Sentence", box.transform), "nextButtonImage", Kit.Obj("NextArrow", box),
            "dialogueBg", Kit.Add<Image>(Kit.Obj("DialogueBg", box)), "leftCharTalkingDialogueBgSprite", Kit.Asset<Sprite>("Left Speaker"),
            "rightCharTalkingDialogueBgSprite", Kit.Asset<Sprite>("Right Speaker"), "audioSource", Kit.Add<AudioSource>(dialogueRoot),
            "click", Kit.Asset<AudioClip>("Dialogue Click"));
        // Each dialogue button is wired to its action first and to the click sound second.
        Kit.Button("DialogueNext", box.transform, dialogue.NextSentence).onClick.AddPersistentListener(dialogue.PlayClickButton);
        Kit.Button("DialogueSkip", box.transform, dialogue.SkipDialogue).onClick.AddPersistentListener(dialogue.PlayClickButton);

        GameObject promptRoot = Kit.Obj("NamePrompt", canvas);
        GameObject prompt = Kit.Obj("NamePanel", promptRoot, false);
        // The name panel starts inactive and holds the title, the description and a CatName input
        // field.
        C_InputField input = Kit.Add<C_InputField>(promptRoot, "panel", prompt, "titleText", Kit.Text("PromptTitle", prompt.transform),
            "descriptionText", Kit.Text("PromptText", prompt.transform), "inputField", Kit.Add<InputField>(Kit.Obj("CatName", prompt)));
        Kit.Button("ConfirmName", prompt.transform, input.ConfirmButtonOnClick);

        GameObject notification = Kit.Obj("TaskNotification");
        GameObject banner = Kit.Obj("Banner", notification, false);
        // The banner starts inactive, with its Animator, and an AudioSource holding the task
        // unlocked clip sits on the notification object.
        Kit.Add<C_TaskNotification>(notification, "canvas", banner, "panelAnim", Kit.Add<Animator>(banner),
            "audioSource", Kit.Add<AudioSource>(notification, "clip", Kit.Asset<AudioClip>("Task Unlocked")),
            "taskIconImage", Kit.Add<Image>(Kit.Obj("TaskIcon", banner)), "taskNameText", Kit.Text("TaskName", banner.transform));
        #endregion
    }

    #region Builders
    /// <summary>A walking character of the town: agent, animator with its clips, and the point its speech bubbles follow.</summary>
    static GameObject Character(string name, Vector3 at, params string[] clips)
    {
        // The character is placed under town at a world position, and its UiFollowTarget uses the
        // character's name as id with an offset 2 units up.
        GameObject go = Kit.Obj(name, town);
        go.transform.position = at;
        Kit.Add<NavMeshAgent>(go);
        Kit.Add<Animator>(go, "runtimeAnimatorController", Controller(name, clips));
        Kit.Add<UiFollowTarget>(go, "id", name, "offset", new Vector3(0, 2, 0));
        return go;
    }

    static RuntimeAnimatorController Controller(string name, params string[] clips)
    {
        // The controller's clips are blank assets named after the given names, in order.
        RuntimeAnimatorController controller = Kit.Asset<RuntimeAnimatorController>(name);
        controller.animationClips = System.Array.ConvertAll(clips, Kit.Asset<AnimationClip>);
        return controller;
    }

    /// <summary>A tappable prop on the interactable layer, with the spot where Betty stands facing it.</summary>
    static void Prop(string id, Vector3 at, Vector3 spot, string animation)
    {
        GameObject prop = Kit.Obj(id, town);
        // The prop is put on the layer that the input's interactable mask selects.
        prop.layer = InteractableLayer;
        prop.transform.position = at;
        Kit.Add<BoxCollider>(prop);
        Transform point = Kit.Obj(id + "Spot", town).transform;
        point.position = spot;
        // The look target uses the spot's own height, so the spot turns only about the vertical
        // axis; the mailbox spot at (2, 0, -2) faces (3, 0, -2), along +x.
        point.LookAt(new Vector3(at.x, spot.y, at.z));
        Kit.Add<InteractableItem>(prop, "id", id, "movePoint", point, "animationClip", Kit.Asset<AnimationClip>(animation));
    }

    static void Marker(Transform scene, string name, Vector3 at, string tag)
    {
        GameObject go = Kit.Obj(name, scene);
        go.transform.position = at;
        go.tag = tag;
    }

    /// <summary>One entry of the task list with its do-it button, cost, parts and ticks.</summary>
    static QuestListing Listing(GameObject list, int n)
    {
        // Entry n is named Task n, and its button is DoTask n.
        GameObject go = Kit.Obj("Task" + n, list);
        Button doIt = Kit.Button("DoTask" + n, go.transform);
        QuestListing listing = Kit.Add<QuestListing>(go, "questIcon", Kit.Add<Image>(Kit.Obj("Icon", go)), "questTitle", Kit.Text("Title", go.transform),
            "questCost", Kit.Add<Image>(Kit.Obj("Cost", go)), "doItSprites", new[] { Kit.Asset<Sprite>("1 Star"), Kit.Asset<Sprite>("2 Stars"), Kit.Asset<Sprite>("3 Stars") },
            "questProgressionText", Kit.Text("Progress", go.transform), "starIcon", Kit.Asset<Sprite>("Star"),
            "completeButtonRect", doIt.gameObject, "audioSource", Kit.Add<AudioSource>(go),
            "starOut", Kit.Asset<AudioClip>("Stars Out"), "starIn", Kit.Asset<AudioClip>("Stars In"));
        // Three progression parts, each inactive with an inactive Tick child; the arrays are set
        // after the loop builds them.
        GameObject[] parts = new GameObject[3], ticks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            parts[i] = Kit.Obj("Part" + (i + 1), go, false);
            ticks[i] = Kit.Obj("Tick", parts[i], false);
        }
        Kit.Set(listing, "questProgressionObj", parts);
        Kit.Set(listing, "tickObj", ticks);
        // The do-it button is wired once the listing exists.
        doIt.onClick.AddPersistentListener(listing.CompleteQuest);
        return listing;
    }

    /// <summary>A speaker: a portrait model (body animator, face animator with its FaceController) and the town model.</summary>
    static D_DialogueCharacter Speaker(CharacterId id, GameObject townModel, GameObject prefabs)
    {
        // The models sit under the inactive Prefabs root, named from the id, for example
        // BettyModel.
        GameObject model = Kit.Obj(id + "Model", prefabs);
        Kit.Add<Animator>(model, "runtimeAnimatorController", Controller(id + "Body", "Idle", "Happy"));
        RuntimeAnimatorController face = Controller(id + "Face", "Talking", "Smile");
        Kit.Add<FaceController>(model, "faceAnimator", Kit.Add<Animator>(Kit.Obj("Face", model), "runtimeAnimatorController", face));
        // D_DialogueCharacter is a plain object made with new, so its fields are set one by one
        // through Kit.Set, which also reaches private fields.
        D_DialogueCharacter character = new D_DialogueCharacter();
        // modelAnimator is the body controller, faceAnimator is the face controller, and name is
        // the id's text.
        foreach ((string field, object value) in new (string, object)[] { ("id", id), ("name", id.ToString()), ("modelPrefab", model),
            ("townModelGameObj", townModel), ("modelAnimator", model.GetComponent<Animator>().runtimeAnimatorController), ("faceAnimator", face),
            ("defaultPortraitArt", Kit.Asset<Sprite>(id + " Portrait")) })
            Kit.Set(character, field, value);
        return character;
    }

    static DialogueCharacterPortrait Portrait(GameObject box, Transform stage, string name, SlotPosition position)
    {
        // The portrait holds a name tag with a Name text, and its model parent is a same-named
        // object under the stage, outside the dialogue box.
        GameObject go = Kit.Obj(name, box);
        GameObject tag = Kit.Obj("NameTag", go);
        return Kit.Add<DialogueCharacterPortrait>(go, "position", position, "nameGo", tag, "nameText", Kit.Text("Name", tag.transform),
            "rectTransform", Kit.Add<RectTransform>(go), "modelParent", Kit.Obj(name, stage));
    }
    #endregion
}
