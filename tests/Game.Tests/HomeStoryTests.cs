/*
 * Drives the home screen's story side end to end through Game, which starts at home from seeded
 * PlayerPrefs, takes input commands and returns the lines the screen printed. The tests also read
 * the task tree, cut scene and dialogue databases directly. Home and HomeWith build the start
 * state, and each test then clicks through the task list, cut scenes, dialogues, name prompts and
 * banners. They assert on printed lines, scene objects, saved prefs and Runtime.Errors. HomeWith
 * restores the data files and culture only after the scene has loaded, because the scene reads the
 * story data as it loads.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NS_CutScene;
using NS_DialogueCharacter;
using UnityEngine;
using Xunit;

public class HomeStoryTests
{
    // A player past the first levels (both home buttons show) with the given stars and saved progress.
    static Game Home(int stars, params object[] prefs) =>
        Game.AtHome(new object[] { "INTRO_WATCHED", 1, "CURRENT_LEVEL", 7, "Stars", stars }.Concat(prefs).ToArray());

    /// <summary>
    /// Pref set to 1 once the porch task is done. Seeding it moves a player past the first task,
    /// and reading it shows whether the task was paid for.
    /// </summary>
    const string S1Done = "TaskCompleted_S1_SweepThePorch";

    #region Jobs through the scenes
    [Fact]
    public void TheTaskListShowsNextTasksAndCompletingOnePaysItsStars()
    {
        // With 3 stars, the one-star porch task leaves 2 once the stars fly out. The wait lets the
        // counter settle before it is read.
        Game g = Home(3);
        string list = g.Run("click Quest", "show");
        Assert.Contains("[text] Canvas/Tasks/TaskList/Task1/Title: Sweep the porch", list);
        Assert.Contains("[image] Canvas/Tasks/TaskList/Task1/Icon: S1_SweepThePorch", list);
        Assert.Contains("[image] Canvas/Tasks/TaskList/Task1/Cost: 1 Star", list);
        Assert.Contains("[sound] Stars Out", g.Run("click DoTask1"));
        Assert.Contains("[text] Canvas/Stars: 2", g.Run("wait 2"));
        Assert.Equal(1, PlayerPrefs.GetInt(S1Done));
        Assert.Empty(Runtime.Errors);

        // With no stars the same click opens the info panel instead, and the task stays unpaid, so
        // its flag reads 0.
        Game poor = Home(0);
        Assert.Contains("[text] Canvas/InfoPanel/Info/InfoTitle: Out of Stars!", poor.Run("click Quest", "click DoTask1"));
        Assert.Equal(0, PlayerPrefs.GetInt(S1Done));
    }

    // The home screen offers Play alone, out of reach while a level is in play, and Quest once the first level is won.
    [Fact]
    public void ANewPlayerIsSteeredToPlayThenAfterTheFirstWinToQuest()
    {
        // Only the intro flag is seeded, so this player has no current level and no stars yet.
        Game g = Game.AtHome("INTRO_WATCHED", 1);
        Assert.DoesNotContain("[button] Quest", g.Run("show"));
        // Once StartLevel is clicked, the Play button is gone from the home view.
        Assert.DoesNotContain("[button] Play", g.Run("click Play", "wait 1", "click StartLevel", "show"));
        g.Run("win 10", "wait 7");
        // Each continue moves the winning panel on by one step. Four presses with pauses bring the
        // panel to its end and the home view back.
        for (int i = 0; i < 4; i++) g.Run("click WinContinue", "wait 7");
        Assert.Contains("[button] Quest", g.Run("show"));
    }

    // The debug field's text is a cut scene id, else a database index; neither only logs.
    [Fact]
    public void ADebugFieldThatIsNoCutSceneIdPlaysByIndexOrOnlyLogs()
    {
        Game g = Home(0);
        // The text 3 names no cut scene, so it is read as index 3, and that scene opens on the
        // garden background.
        string byIndex = g.Run("type DebugInput 3", "click DebugCutScene", "wait 3", "show");
        // Line ends are normalised so the two-line log matches whatever newline the platform
        // writes.
        Assert.Contains("3 cut scene not found.\nParsing to index.", byIndex.Replace("\r", ""));
        Assert.Contains("[image] Canvas/StaticBackground/Background: Garden", byIndex);
        Assert.Contains("Sentence: Half of the beds are done.", byIndex);
        // Skip ends the indexed scene first. Nope neither matches an id nor parses as a number, so
        // nothing plays.
        string nope = g.Run("click DialogueSkip", "wait 3", "type DebugInput Nope", "click DebugCutScene", "wait 3");
        Assert.Contains("Nope cut scene not found.", nope);
        Assert.DoesNotContain("Sentence:", nope);
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void TheFirstCutScenePlaysEveryStepAndItsBannersShow()
    {
        Game g = Home(1);
        // Thirteen seconds carry the porch scene through its move, sweep, new item and speech
        // bubble groups up to the dialogue.
        string scene = g.Run("click Quest", "click DoTask1", "wait 13");
        // The town UI is hidden while a cut scene runs.
        Assert.False(GameObject.Find("Canvas/HomeView/TownUi"));
        Assert.Contains("[sound] Sweep", scene);
        Assert.True(GameObject.Find("Town/Porch/CleanPorch"));
        Assert.False(GameObject.Find("Town/Porch/DirtyPorch"));
        Assert.Contains("[text] Canvas/SpeechBubble/Bubble/Speech: All clean! The garden could use some flowers too.", scene);
        Assert.Contains("[text] TaskNotification/Banner/TaskName: Plant flowers in the garden", scene);
        Assert.Contains("[text] DialogueCanvas/DialogueBox/Sentence: The porch looks much better now.", scene);
        // Each DialogueNext shows the following sentence, and one more after the last sentence
        // closes the dialogue.
        Assert.Contains("Sentence: But that old door is still stuck.", g.Run("click DialogueNext"));
        string end = g.Run("click DialogueNext", "wait 1", "show");
        Assert.Contains("[button] Quest", end);
        // After the scene the camera size reads 6.0, inside the 4 to 10 range that the pinch test
        // reaches.
        Assert.Contains("size 6.0", end);
        Assert.Equal(C_HomeState.HomeState.Home, C_HomeState.CurrentState);
        // The banner for the task just unlocked appears a few seconds after the home view returns.
        Assert.Contains("[text] TaskNotification/Banner/TaskName: Open the old door", g.Run("wait 4"));
        Assert.Empty(Runtime.Errors);
    }

    [Fact]
    public void TheDialogueGoesLineByLineAndTheNamedCatIsNamedLater()
    {
        // The porch flag is seeded, so S2_OpenTheDoor is the next task and DoTask1 plays its
        // scene.
        Game g = Home(1, S1Done, 1);
        string first = g.Run("click Quest", "click DoTask1", "wait 3");
        Assert.Contains("[text] DialogueCanvas/DialogueBox/PortraitRight/NameTag/Name: Bobby", first);
        Assert.Contains("Sentence: Bobby, can you help me with this door?", first);
        Assert.True(GameObject.Find("Town/Toolbox"));
        // Two clicks end the first dialogue, and the wait covers the camera follow, Bobby's move
        // and the delay. Three more clicks go through the second dialogue to its naming sentence.
        string second = g.Run("click DialogueNext", "click DialogueNext", "wait 6", "click DialogueNext", "click DialogueNext", "click DialogueNext");
        Assert.Contains("Sentence: There, it opens again!", second);
        Assert.Contains("[text] Canvas/NamePrompt/NamePanel/PromptTitle: Name The Cat", second);
        // The dialogue box is hidden while the name prompt waits for input.
        Assert.False(GameObject.Find("DialogueCanvas/DialogueBox"));
        Assert.Contains("Sentence: Welcome home, Whiskers!", g.Run("type CatName Whiskers", "click ConfirmName"));
        // The typed name is saved under the [CAT1NAME] key and is used in the line that follows.
        Assert.Equal("Whiskers", PlayerPrefs.GetString("[CAT1NAME]"));
        g.Run("click DialogueNext", "wait 1");
        // The toolbox leaves the town once the door scene ends.
        Assert.False(GameObject.Find("Town/Toolbox"));
        Assert.Contains("Task2/Title: Find a friend for Whiskers", g.Run("click Quest"));
        Assert.Empty(Runtime.Errors);
    }

    // The Game scene reads the story data as it loads: a start on changed copies of the data files (put back after),
    // on a device that writes numbers with a comma.
    static Game HomeWith(int stars, params (string file, string from, string to)[] changes)
    {
        Dictionary<string, string> saved = new Dictionary<string, string>();
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            foreach ((string file, string from, string to) in changes)
            {
                // Each change edits the named JSON file under Resources in place.
                string path = Path.Combine(Resources.Root, "JsonData", file + ".json"), text = File.ReadAllText(path);
                // TryAdd keeps the first text read for a path. A file changed twice, as CutScene
                // is here, is therefore put back as it was before either change, not as the first
                // change left it.
                saved.TryAdd(path, text);
                // Fails at once if the data no longer holds the fragment, rather than letting the
                // test run on unchanged data.
                Assert.Contains(from, text);
                File.WriteAllText(path, text.Replace(from, to));
            }
            // The culture is set before Home, so the scene parses the changed data under comma
            // decimals.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            return Home(stars);
        }
        finally
        {
            // Runs after Home has loaded, so putting back the culture and files cannot change data
            // already read. It also runs when an assert above fails.
            CultureInfo.CurrentCulture = culture;
            foreach (KeyValuePair<string, string> file in saved) File.WriteAllText(file.Key, file.Value);
        }
    }

    // Steps naming no character or clip are skipped, a bad number is reported, dot decimals and Windows line ends read right.
    [Fact]
    public void OddStoryDataIsSkippedOrReportedAndTheSceneStillPlays()
    {
        // The first change turns a group of steps into a move with x as its number, a half-second
        // camera move, steps naming Nobody or no clip, and a half-second delay. The other two add
        // an escaped Windows line end to a cut scene field and a separator, space and line end
        // after a dialogue sentence.
        Game g = HomeWith(1, ("CutScene", "Move,Betty|CameraMovement,2||Animate,Betty,Sweep,2|", "Move,Betty,x|CameraMovement,0.5|CameraFollow,Nobody"
            + "|Move,Nobody||Animate,Betty|Animate,Nobody,Sweep|Delay,0.5|Animate,Betty,Sweep,2|"), ("CutScene", "Top||Dialogue\"", "Top||Dialogue\\r\\n\""),
            ("Dialogue", "still stuck.\"", "still stuck.|| \\r\\n\""));
        // Only the move with x as its number is reported. The steps naming Nobody or lacking a
        // clip produce no Weird line.
        Assert.Equal(new[] { "Weird Parameters for CutSceneSequence Type:Move x" }, g.Output.Split('\n').Where(l => l.StartsWith("Weird")));
        Assert.Contains("Sentence: The porch looks much better now.", g.Run("click Quest", "click DoTask1", "wait 13"));
        Assert.Contains("Sentence: But that old door is still stuck.", g.Run("click DialogueNext"));
        g.Run("click DialogueNext", "wait 1");
        // The town UI coming back shows the scene ended normally despite the odd steps.
        Assert.True(GameObject.Find("Canvas/HomeView/TownUi"));
        Assert.Empty(Runtime.Errors);
    }

    // A second dialogue in one group replaces the first, and the group ends with it.
    [Fact]
    public void ADialogueStartedOverAnotherInItsGroupEndsThatGroup()
    {
        // Replaces the door scene's middle groups so that its last group holds two dialogues back
        // to back.
        Game g = HomeWith(0, ("CutScene", "\"Dialogue||CameraFollow,Bobby|Move,Bobby,3||Position,Bobby|Delay,1||Dialogue\"", "\"Dialogue|Dialogue\""));
        // Played from the debug field, so no stars are needed.
        g.Run("type DebugInput S2_OpenTheDoor", "click DebugCutScene", "wait 1");
        Assert.False(GameObject.Find("Canvas/HomeView/TownUi"));
        // One skip closes the replacing dialogue and with it the whole group, so the scene ends
        // and the town UI returns.
        g.Run("click DialogueSkip", "wait 1");
        Assert.True(GameObject.Find("Canvas/HomeView/TownUi"));
    }

    [Fact]
    public void ATappedPropDrawsBettyAndALineAndTheCameraStaysInBounds()
    {
        Game g = Home(1);
        // Plays and skips the porch scene so the town is idle and its props can be tapped.
        g.Run("click Quest", "click DoTask1", "wait 13", "click DialogueSkip", "wait 1");
        string[] mailbox = { "No letters today.", "Maybe tomorrow." };
        // The mailbox answers with either of its two lines.
        string first = g.Run("tap Mailbox", "wait 2");
        Assert.Contains(mailbox, l => first.Contains("Speech: " + l));
        // Betty walks to the tapped prop and ends at (2, 0, -2).
        Assert.Equal(new Vector3(2, 0, -2), GameObject.Find("Town/Betty").transform.position);
        string again = g.Run("wait 3", "tap Mailbox");
        Assert.Contains(mailbox, l => again.Contains("Speech: " + l));
        // Large drags clamp the camera to x 0 one way and x 6 the other, keeping y at 20 and z at
        // -14.
        Assert.Contains("[camera] (0.0, 20.0, -14.0)", g.Run("drag 3000 3000", "show"));
        Assert.Contains("[camera] (6.0, 20.0, -14.0)", g.Run("drag 3000 -3000", "show"));
        // A large positive pinch stops at size 4, and a negative one stops at size 10.
        Assert.Contains("size 4.0", g.Run("pinch 1000", "show"));
        Assert.Contains("size 10.0", g.Run("pinch -180", "show"));
        Assert.Empty(Runtime.Errors);
    }
    #endregion

    #region Rules
    [Fact]
    public void TheFirstTaskIsOfferedAloneAndAnEntryUnlocksOnceAllItsTasksAreDone()
    {
        Home(0);
        // Lists the ids of the tasks now offered, separated by spaces, in tree order.
        string Next() => string.Join(" ", DB_TaskTree.Instance.NextTasks.Select(t => t.id));
        D_Task Task(string id) => DB_Task.Instance.GetTask(id);
        Assert.Equal("S1_SweepThePorch", Next());
        // Setting completed directly, without the UI, is enough for the tree to offer the porch
        // task's two unlocks.
        Task("S1_SweepThePorch").completed = 1;
        Assert.Equal("S2_OpenTheDoor S3_PlantFlowers", Next());
        // An entry of two tasks: S18 waits for both, whole.
        Kit.Set(DB_TaskTree.Instance, "taskTrees", new List<D_TaskTree>
        {
            new D_TaskTree { taskIds = new List<string> { "S1_SweepThePorch" }, unlockedTaskIds = new List<string> { "S2_OpenTheDoor", "S3_PlantFlowers" } },
            new D_TaskTree { taskIds = new List<string> { "S2_OpenTheDoor", "S3_PlantFlowers" }, unlockedTaskIds = new List<string> { "S18_NameCat" } },
        });
        // S2 done and S3 at 2 of its 3 parts leaves S3 offered and S18 locked, since the entry
        // needs both tasks finished.
        Task("S2_OpenTheDoor").completed = 1;
        Task("S3_PlantFlowers").completed = 2;
        Assert.Equal("S3_PlantFlowers", Next());
        Task("S3_PlantFlowers").completed = 3;
        // Completing the third part finishes S3, so S18 is the only task offered.
        Assert.Equal("S18_NameCat", Next());
    }

    [Fact]
    public void AListingShowsTheCostOfTheNextPartAndTicksForDoneParts()
    {
        // The porch and one part of the flower task are done, so Task1 is the door task and Task2
        // is the flower task.
        string list = Home(0, S1Done, 1, "TaskCompleted_S3_PlantFlowers", 1).Run("click Quest", "show");
        Assert.Contains("[image] Canvas/Tasks/TaskList/Task1/Cost: 1 Star", list);
        // A single-part task shows no progress text and no part markers.
        Assert.DoesNotContain("Task1/Progress", list);
        Assert.Contains("[image] Canvas/Tasks/TaskList/Task2/Cost: 2 Stars", list);
        // The next part costs 2 stars, and 1/3 counts the part already done.
        Assert.Contains("[text] Canvas/Tasks/TaskList/Task2/Progress: 1/3", list);
        // All three part markers exist, but only the first, finished part carries a tick.
        Assert.Equal(new[] { true, true, true }, new[] { 1, 2, 3 }.Select(i => (bool)GameObject.Find("Canvas/Tasks/TaskList/Task2/Part" + i)));
        Assert.Equal(new[] { true, false, false }, new[] { 1, 2, 3 }.Select(i => (bool)GameObject.Find($"Canvas/Tasks/TaskList/Task2/Part{i}/Tick")));
        Assert.False(GameObject.Find("Canvas/Tasks/TaskList/Task1/Part1"));
        // Only the two tasks that the tree offers are listed.
        Assert.False(GameObject.Find("Canvas/Tasks/TaskList/Task3"));
    }

    [Fact]
    public void CutScenesAreReadIntoGroupsOfStepsWithNumberedMarkers()
    {
        Home(0);
        // Formats a scene as its groups joined by ||, each group's steps joined by |, and each
        // step as its type followed by its objects through Describe.
        string Steps(string id) => string.Join(" || ", DB_CutScene.Instance.GetCutScene(id).cutSceneSequencesList.Select(g =>
            string.Join(" | ", g.cutSceneSequenceList.Select(s => string.Join(",", new[] { s.type.ToString() }.Concat(s.objs.Select(Describe)))))));
        // Markers are numbered per character and kind, as Betty_Position_1 and Betty_MoveEnd_1,
        // and a null object shows as -.
        Assert.Equal("Positioning,Betty,Betty_Position_1 || CharacterMovement,Betty,Betty_MoveEnd_1,- | CameraMovement,TownCamera,Cam_MoveEnd_1,2"
            + " || CharacterAnimation,Betty,Sweep,2 | Audio,Sweep || NewItemAnimation || SpeechBubble,Top || Dialogue", Steps("S1_SweepThePorch"));
        Assert.Equal("Positioning,Betty,Betty_Position_1 | Positioning,Bobby,Bobby_Position_1 || Dialogue || CameraFollow,Bobby"
            + " | CharacterMovement,Bobby,Bobby_MoveEnd_1,3 || Positioning,Bobby,Bobby_Position_2 | Delay,1 || Dialogue", Steps("S2_OpenTheDoor"));
        Assert.Equal("FadeBlack,The next morning || SpeechBubble", Steps("S3_PlantFlowers_1"));
        Assert.Equal("ShowStaticBackground,Backgrounds/CatPortrait | Audio,Fanfare || HideStaticBackground || CheckTaskCompletion,S2_OpenTheDoor"
            + " || SpeechBubble", Steps("EVENTEND_PAINTCAT#0"));
        // Only the part after the first group is checked.
        Assert.Equal("CameraMovement,TownCamera,Cam_MoveEnd_1,1 || Dialogue", Steps("EVENTSTART_RESCUECAT#0").Split(" || ", 2)[1]);
    }

    /// <summary>
    /// Turns a step object into plain text so durations and texts from the scene data compare as
    /// strings. Null gives -, a duration gives its number, texts are joined by /, and anything else
    /// gives its name.
    /// </summary>
    static string Describe(Object o) => o == null ? "-" : o is GameObject go && go.GetComponent<CutSceneDuration>() is CutSceneDuration d ? d.Duration.ToString()
        : o is GameObject t && t.GetComponent<CutSceneText>() is CutSceneText c ? string.Join("/", c.Texts) : o.name;

    [Fact]
    public void ASentenceReadsItsSpeakerTextAndAnimations()
    {
        Home(0);
        NS_Dialogue.D_Dialogue d = DB_Dialogue.Instance.GetDialogue("S1_SweepThePorch_1");
        // Sentence 0 sets every field. Sentence 1 has no portrait animation and overrides the town
        // animator.
        NS_Dialogue.D_Sentence full = d.GetSentence(0), plain = d.GetSentence(1);
        Assert.Equal((CharacterId.Betty, "The porch looks much better now.", "Happy", "Smile", false),
            (full.characterId, full.text, full.portraitAnimation.name, full.faceAnimation.name, full.overrideTownAnimator));
        Assert.Equal((CharacterId.Betty, "But that old door is still stuck.", (AnimationClip)null, "Talking", true),
            (plain.characterId, plain.text, plain.portraitAnimation, plain.faceAnimation.name, plain.overrideTownAnimator));
        // An index past the last sentence returns null.
        Assert.Null(d.GetSentence(2));
        Assert.Equal(SlotPosition.Right1, DB_Dialogue.Instance.GetDialogue("S2_OpenTheDoor_2").GetCharacterPosition(CharacterId.Bobby));
    }

    [Fact]
    public void SkippingPastTheNamingSentenceStillAsksTheNameButDoesNotResume()
    {
        Game g = Home(0);
        // Starts the door's second dialogue directly, outside any cut scene.
        C_Dialogue.Instance.StartDialogue("S2_OpenTheDoor_2");
        g.Run("wait 1");
        Assert.Contains("Sentence: There, it opens again!", g.Output);
        // Skipping from the naming sentence still opens the name prompt.
        string skip = g.Run("click DialogueSkip");
        Assert.Contains("PromptTitle: Name The Cat", skip);
        Assert.False(GameObject.Find("DialogueCanvas/DialogueBox"));
        string named = g.Run("type CatName Mochi", "click ConfirmName", "wait 1");
        // Confirming the name brings up no further sentence, because the dialogue was skipped.
        Assert.DoesNotContain("Sentence:", named);
        Assert.Equal("Mochi", PlayerPrefs.GetString("[CAT1NAME]"));
        Assert.False(GameObject.Find("DialogueCanvas/DialogueBox"));
    }

    [Fact]
    public void TaskBannersShowOneAtATime()
    {
        Game g = Home(0);
        // Shows the porch scene's first speech bubble directly. About three seconds later, the
        // flower task's banner follows.
        C_SpeechBubble.Instance.ShowSpeechBubble(DB_CutSceneSpeechBubble.Instance.GetCutSceneSpeechBubble("S1_SweepThePorch", 1), C_SpeechBubble.SpeechBubbleAnchor.Top);
        Assert.Contains("TaskName: Plant flowers in the garden", g.Run("wait 3.1"));
        Assert.Contains("[image] TaskNotification/Banner/TaskIcon: S3_PlantFlowers", g.Run("show"));
        C_Dialogue.Instance.StartDialogue("S1_SweepThePorch_1");
        // Ending the porch dialogue while the flower banner is still up queues the door task's
        // banner instead of showing it.
        string queued = g.Run("wait 0.1", "click DialogueNext", "wait 0.1", "click DialogueNext", "wait 2");
        Assert.Contains("Queueing notification S2_OpenTheDoor", queued);
        Assert.DoesNotContain("TaskName: Open the old door", queued);
        // The queued banner appears only after the first one has gone.
        Assert.Contains("TaskName: Open the old door", g.Run("wait 1.5"));
    }
    #endregion
}
