/*
 * Keeps one persistent cut scene database that, on Awake, turns the JSON cut scene records into
 * D_CutScene objects and hands them out by index or id. Each record's script is split into groups
 * and steps, and each step becomes a typed D_CutSceneSequence. Its objs list holds what the step
 * needs: characters and clips found by name in the inspector lists, marker transforms under a
 * child of cutSceneHolder named after the cut scene id, cloned text holders, and shared duration
 * objects from GetCutSceneDuration. Position and move markers are numbered per character within
 * one cut scene, so the reader keeps counters that advance in script order. Parse problems are
 * collected per cut scene and printed together, and CheckValueError re-walks the built data
 * against the dialogue and speech bubble databases.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using NS_CutScene;
using System.Linq;
using System.Globalization;

public class DB_CutScene : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance whose Awake runs; later copies destroy their own GameObject and
    /// leave it unchanged.
    /// </summary>
    public static DB_CutScene Instance { get; private set; }

    [Header("Cut Scene Properties")]
    public Transform cutSceneDurationHolder;
    /// <summary>
    /// Cache of duration objects searched by exact Duration value, so all steps asking for the same
    /// number of seconds share one object; entries assigned in the inspector are reused too.
    /// </summary>
    public List<CutSceneDuration> cutSceneDurations = new List<CutSceneDuration>();
    public Transform cutSceneHolder; // Parent object for scene medias
    /// <summary>
    /// Characters, animation clips and audio clips are looked up by exact name from script
    /// arguments; the first match wins and a missing name yields null.
    /// </summary>
    public List<GameObject> characters;
    public List<AnimationClip> animationClips;
    public List<AudioClip> audioClips;
    /// <summary>
    /// Template cloned for text-carrying steps (speech bubble, fade, task check, background); the
    /// clone's CutSceneText holds the step's text.
    /// </summary>
    public GameObject cutSceneTextHolder;
    
    [Header("Cut Scenes")]
    public List<D_CutScene> cutScenes = new List<D_CutScene>();

    /// <summary>
    /// Camera object stored as the mover in every CameraMovement step. It is taken from
    /// CameraHolder once, so that singleton must already be set when this Awake runs.
    /// </summary>
    private GameObject townCamera;

#region Initialize
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Kept across scene loads together with the data read below.
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            // A duplicate reads no data, so it makes no text or duration objects.
            return;
        }

        // Fetched before reading because CameraMovement steps store this object directly.
        townCamera = CameraHolder.Instance.townCamera.gameObject;
        ReadJsonData();
    }

    void Start()
    {
    }
#endregion

#region Getter
    
    /// <summary>
    /// Returns null for any index outside 0 to Count - 1 instead of throwing.
    /// </summary>
    public D_CutScene GetCutScene(int _index)
    {
        if (_index >= 0 && _index < cutScenes.Count)
        {
            return cutScenes[_index];
        }
        return null;
    }

    /// <summary>
    /// Linear search by id. If two records share an id, the earlier one in the list is returned; an
    /// unknown id gives null.
    /// </summary>
    public D_CutScene GetCutScene(string _id)
    {
        foreach (D_CutScene cutScene in cutScenes)
        {
            if (cutScene.id == _id)
            {
                return cutScene;
            }
        }
        return null;
    }

#endregion

#region Reader
    private void ReadJsonData()
    {
        // Clearing first means a second call rebuilds the list instead of appending copies.
        cutScenes.Clear();

        // Each JSON record carries an id, a characterList for opening positions and one script
        // string.
        D_CutScene_JsonData[] objs = JsonArray<D_CutScene_JsonData>.GetJsonArray("JsonData/CutScene");
        foreach (var item in objs)
        {
            // Problems found while parsing are gathered per record and printed only after the
            // whole record is built.
            bool hasDebug = false;
            List<string> debugLog = new List<string>();

            // Per-record counters giving the next marker number for each character. Positions and
            // moves are numbered separately, and both start at 1 for every cut scene.
            Dictionary<string, int> charPositioningIndex = new Dictionary<string, int>();
            Dictionary<string, int> charMovementIndex = new Dictionary<string, int>();

            // A record with an empty id is dropped entirely and adds nothing to cutScenes.
            if (item.id == string.Empty) continue;

            D_CutScene d_CutScene = new D_CutScene();
            d_CutScene.cutSceneSequencesList = new List<D_CutSceneSequences>();
            d_CutScene.id = item.id;

            // Child of the shared holder named exactly after the cut scene id; its children are
            // the position and move markers. If it is missing, steps are built without marker
            // objects and marker numbers never advance.
            Transform cutSceneHolder = this.cutSceneHolder.Find(d_CutScene.id);

            // Positioning
            D_CutSceneSequences positionCSS = new D_CutSceneSequences();
            positionCSS.cutSceneSequenceList = new List<D_CutSceneSequence>();

            // The character list becomes an opening group of Positioning steps, one per name; e.g.
            // ["Ann","Bob"] looks up Ann_Position_1 and Bob_Position_1 under the holder.
            if (item.characterList.Length > 0)
            {
                // An empty name stops the loop and drops the whole opening group.
                bool keepPositionGroup = true;
                foreach (var charName in item.characterList)
                {
                    if (charName == string.Empty)
                    {
                        keepPositionGroup = false;
                        break;
                    }

                    if (!charPositioningIndex.ContainsKey(charName))
                        charPositioningIndex.Add(charName, 1);

                    D_CutSceneSequence positionCSeq = new D_CutSceneSequence();
                    positionCSeq.type = CutSceneSequenceType.Positioning;
                    positionCSeq.objs = new List<Object>();

                    // Same lookup as GetCharacter. An unknown name leaves the character out, so
                    // the marker, if found, becomes the first object.
                    GameObject character = characters.Find(x => x.name == charName);
                    if (character != null)
                    {
                        positionCSeq.objs.Add(character);
                    }

                    if (cutSceneHolder != null)
                    {
                        string destinationName = string.Format("{0}_Position_{1}",
                                                                            charName,
                                                                            charPositioningIndex[charName]);

                        Transform destinationT = cutSceneHolder.Find(destinationName);

                        if (destinationT != null)
                        {
                            positionCSeq.objs.Add(destinationT.gameObject);
                        }
                        
                        // The counter advances even when the marker is missing, so a later
                        // Position step for the same character looks for the next number, e.g.
                        // Ann_Position_2 after the opening group.
                        charPositioningIndex[charName]++;
                    }

                    // The step is kept whatever was found, so its objs list may hold zero, one or
                    // two entries.
                    positionCSS.cutSceneSequenceList.Add(positionCSeq);
                }

                if (keepPositionGroup) d_CutScene.cutSceneSequencesList.Add(positionCSS);
            }
            
            // Cut Scene Sequences
            string[] cutSceneSequencesArray = item.strCutSceneSequencesList.Split(new string[] {"||"}, System.StringSplitOptions.None);
            
            // The script is split on "||" into groups and each group on "|" into steps, so
            // "Delay,1.5|Dialogue||Move,Ann,2" yields two groups, of two steps and one step. Empty
            // pieces are kept, so an empty script still gives one group with one None step.
            foreach (var cutSceneSequences in cutSceneSequencesArray)
            {
                D_CutSceneSequences d_CutSceneSequences = new D_CutSceneSequences();
                d_CutSceneSequences.cutSceneSequenceList = new List<D_CutSceneSequence>();

                string[] csesArray = cutSceneSequences.Split('|');
                foreach (var item_cse in csesArray)
                {
                    // Line breaks, Windows ones too, are stripped so scripts can be wrapped across
                    // lines in the data file.
                    string cse = item_cse.Replace("\r", string.Empty).Replace("\n", string.Empty);
                    
                    // One step object per piece; its objs list starts empty and each case below
                    // fills the slots its type uses.
                    D_CutSceneSequence d_CutSceneSequence = new D_CutSceneSequence();
                    d_CutSceneSequence.objs = new List<Object>();

                    // Arguments are split on commas with no trimming, so "Move, Ann" looks for a
                    // character named " Ann".
                    string[] cseArgs = cse.Split(',');

                    // The first argument picks the step type by exact, case-sensitive match;
                    // unknown words fall to the default case.
                    switch (cseArgs[0])
                    {
                        case "Delay":

                            d_CutSceneSequence.type = CutSceneSequenceType.Delay;
                            float delTime = 0.0f;
                            // A bad number keeps 0, and a bare "Delay" also gets duration 0. Numbers are
                            // read with a dot, whatever the device's culture.
                            if (cseArgs.Length == 2 && !float.TryParse(cseArgs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out delTime))
                            {
                                hasDebug = true;
                                debugLog.Add("<color=red>Weird Parameters for CutSceneSequence Type:Delay</color> <color=blue>" + cseArgs[1] + "</color>");
                            }
                                                        
                            // The delay is carried by a shared duration object. More than one
                            // argument after Delay also leaves 0, with no report.
                            d_CutSceneSequence.objs.Add(GetCutSceneDuration(delTime));

                            break;

                        case "Dialogue":

                            // Dialogue steps carry no objects; CheckValueError matches them to
                            // dialogue ids by their order within the cut scene.
                            d_CutSceneSequence.type = CutSceneSequenceType.Dialogue;

                            break;

                        case "CameraFollow":

                            d_CutSceneSequence.type = CutSceneSequenceType.CameraFollow;

                            // Holds null if no character has that name, and the step is then skipped.
                            d_CutSceneSequence.objs.Add(GetCharacter(cseArgs[1]));

                            break;

                        case "Move": // Charcter Movement

                            // Object layout: character, then the end marker when the holder
                            // exists, then a duration object or null. Without the holder, the
                            // duration moves up to the second slot.
                            d_CutSceneSequence.type = CutSceneSequenceType.CharacterMovement;

                            // Holds null if no character has that name, and the step is then skipped.
                            d_CutSceneSequence.objs.Add(GetCharacter(cseArgs[1]));

                            if (cutSceneHolder != null)
                            {
                                if (!charMovementIndex.ContainsKey(cseArgs[1]))
                                    charMovementIndex.Add(cseArgs[1], 1);

                                // Markers are named "{name}_MoveEnd_{n}", with n counting this
                                // character's moves in script order: the first "Move,Ann" finds
                                // Ann_MoveEnd_1, the next finds Ann_MoveEnd_2. A missing marker
                                // adds null.
                                d_CutSceneSequence.objs.Add(GetMovementTransform(cutSceneHolder, cseArgs[1], charMovementIndex[cseArgs[1]]));
                                
                                charMovementIndex[cseArgs[1]]++;
                            }

                            // Only exactly three arguments read a time; "Move,Ann" or extra
                            // arguments leave the last slot null.
                            if (cseArgs.Length == 3)
                            {
                                // A bad number is reported and keeps 0, as for Delay.
                                float time = 0.0f;
                                if (!float.TryParse(cseArgs[2], NumberStyles.Float, CultureInfo.InvariantCulture, out time))
                                {
                                    hasDebug = true;
                                    debugLog.Add("<color=red>Weird Parameters for CutSceneSequence Type:Move</color> <color=blue>" + cseArgs[2] + "</color>");
                                }
                                d_CutSceneSequence.objs.Add(GetCutSceneDuration(time));
                            }
                            else
                            {
                                d_CutSceneSequence.objs.Add(null);
                            }

                            break;

                        case "CameraMovement":

                            d_CutSceneSequence.type = CutSceneSequenceType.CameraMovement;

                            // Camera moves store the town camera first, then its marker and a
                            // duration, following the Move layout.
                            d_CutSceneSequence.objs.Add(townCamera);

                            if (cutSceneHolder != null)
                            {
                                if (!charMovementIndex.ContainsKey("Camera"))
                                    charMovementIndex.Add("Camera", 1);

                                // The counter key is "Camera" but the markers are named with
                                // "Cam", so the first camera move looks for Cam_MoveEnd_1.
                                d_CutSceneSequence.objs.Add(GetMovementTransform(cutSceneHolder, "Cam", charMovementIndex["Camera"]));
                                
                                charMovementIndex["Camera"]++;
                            }

                            // Without a time argument the camera move lasts 1 second; a bad number is
                            // reported and gives 0, as for Delay.
                            float time_CamMov = 1f;
                            if (cseArgs.Length == 2 && !float.TryParse(cseArgs[1], NumberStyles.Float, CultureInfo.InvariantCulture, out time_CamMov))
                            {
                                hasDebug = true;
                                debugLog.Add("<color=red>Weird Parameters for CutSceneSequence Type:CameraMovement</color> <color=blue>" + cseArgs[1] + "</color>");
                            }

                            d_CutSceneSequence.objs.Add(GetCutSceneDuration(time_CamMov));

                            break;

                        case "Animate":

                            d_CutSceneSequence.type = CutSceneSequenceType.CharacterAnimation;

                            // Layout: character, clip, and optionally a duration;
                            // "Animate,Ann,Wave,0.5" gives Ann, the clip named Wave and a 0.5
                            // second duration object.
                            d_CutSceneSequence.objs.Add(GetCharacter(cseArgs[1]));
                            // Without a clip argument the clip slot is null, and the step is skipped.
                            d_CutSceneSequence.objs.Add(cseArgs.Length > 2 ? GetAnimationClip(cseArgs[2]) : null);

                            if (cseArgs.Length > 3)
                            {
                                float animationDuration = 0.0f;

                                // Unlike Delay and Move, an unreadable duration here is dropped
                                // without a report, leaving only two objects.
                                if (float.TryParse(cseArgs[3], NumberStyles.Float, CultureInfo.InvariantCulture, out animationDuration))
                                {
                                    d_CutSceneSequence.objs.Add(GetCutSceneDuration(animationDuration));
                                }
                            }

                            break;

                        case "Audio":

                            d_CutSceneSequence.type = CutSceneSequenceType.Audio;
                            // The clip is looked up by exact name; an unknown name stores null.
                            d_CutSceneSequence.objs.Add(GetAudioClip(cseArgs[1]));
                            break;

                        case "SpeechBubble":
                            d_CutSceneSequence.type = CutSceneSequenceType.SpeechBubble;

                            // The object is created only for exactly one text argument. Text
                            // containing a comma splits into more arguments and leaves the step
                            // with no objects.
                            if (cseArgs.Length == 2)
                            {
                                // Each step gets its own clone, so steps never share text holders.
                                GameObject cutSceneTextGameObject = Instantiate(cutSceneTextHolder);
                                CutSceneText cutSceneText = cutSceneTextGameObject.GetComponent<CutSceneText>();

                                cutSceneText.Texts.Add(cseArgs[1]);
                                d_CutSceneSequence.objs.Add(cutSceneTextGameObject);
                            }

                            break;

                        case "NewItem":
                            d_CutSceneSequence.type = CutSceneSequenceType.NewItemAnimation;
                            break;

                        case "FadeBlack":

                            d_CutSceneSequence.type = CutSceneSequenceType.FadeBlack;
                            // A fade always gets a clone. Without text it holds one empty string,
                            // so its Texts list always has exactly one entry.
                            GameObject blackTextTemp = Instantiate(cutSceneTextHolder);
                            CutSceneText blackText = blackTextTemp.GetComponent<CutSceneText>();
                            if (cseArgs.Length == 2)
                            {
                                blackText.Texts.Add(cseArgs[1]);
                            }
                            else
                            {
                                blackText.Texts.Add(string.Empty);
                            }

                            d_CutSceneSequence.objs.Add(blackTextTemp);
                            break;

                        case "CheckTaskCompletion":
                            d_CutSceneSequence.type = CutSceneSequenceType.CheckTaskCompletion;

                            // As with SpeechBubble, only a single text argument creates the
                            // object.
                            if (cseArgs.Length == 2)
                            {
                                GameObject cutSceneTextGameObject = Instantiate(cutSceneTextHolder);
                                CutSceneText cutSceneText = cutSceneTextGameObject.GetComponent<CutSceneText>();
                                cutSceneText.Texts.Add(cseArgs[1]);

                                d_CutSceneSequence.objs.Add(cutSceneTextGameObject);
                            }

                            break;

                        case "ShowBackground":
                            d_CutSceneSequence.type = CutSceneSequenceType.ShowStaticBackground;
                            // A background step always gets a clone, but its Texts list stays
                            // empty unless exactly one argument follows.
                            GameObject bgTemp = Instantiate(cutSceneTextHolder);
                            CutSceneText bgText = bgTemp.GetComponent<CutSceneText>();
                            if (cseArgs.Length == 2)
                            {
                                bgText.Texts.Add(cseArgs[1]);
                            }

                            d_CutSceneSequence.objs.Add(bgTemp);
                            break;

                        case "Position":
                            d_CutSceneSequence.type = CutSceneSequenceType.Positioning;

                            // Position steps share the counters of the opening group, so after
                            // characterList ["Ann"], "Position,Ann" looks up Ann_Position_2. With
                            // any other argument count the step has no objects.
                            if (cseArgs.Length == 2)
                            {
                                string charName = cseArgs[1];

                                if (!charPositioningIndex.ContainsKey(charName))
                                    charPositioningIndex.Add(charName, 1);

                                GameObject character = characters.Find(x => x.name == charName);
                                if (character != null)
                                {
                                    d_CutSceneSequence.objs.Add(character);
                                }

                                if (cutSceneHolder != null)
                                {
                                    
                                    string destinationName = string.Format("{0}_Position_{1}",
                                                                                        charName,
                                                                                        charPositioningIndex[charName]);

                                    Transform destinationT = cutSceneHolder.Find(destinationName);

                                    if (destinationT != null)
                                    {
                                        d_CutSceneSequence.objs.Add(destinationT.gameObject);
                                    }
                                    
                                    charPositioningIndex[charName]++;
                                }
                            }

                            break;
 
                        case "HideBackground":
                            d_CutSceneSequence.type = CutSceneSequenceType.HideStaticBackground;
                            break;

                        default:

                            // Unknown or empty step words still add a step, of type None, so the
                            // positions of later steps in the group are unchanged.
                            d_CutSceneSequence.type = CutSceneSequenceType.None;
                            break;
                    }
                    
                    d_CutSceneSequences.cutSceneSequenceList.Add(d_CutSceneSequence);
                }

                // Groups are added in script order after the optional opening Positioning group,
                // so script group indices are shifted by one when that group exists.
                d_CutScene.cutSceneSequencesList.Add(d_CutSceneSequences);
            }

            // The cut scene is stored even when parse problems were found.
            cutScenes.Add(d_CutScene);

            if (hasDebug)
            {
                // A header naming the cut scene comes first so the error lines that follow can be
                // traced to it.
                Debug.Log(string.Format("<color=teal>Reading cutscene</color> <color=blue>{0}</color>", item.id));

                for (int i = 0; i < debugLog.Count; i++)
                {
                    Debug.LogError(debugLog[i]);
                }
            }
        }
    }
#endregion

#region Debug
    /// <summary>
    /// Re-walks every built cut scene and checks each step's objects against what its type expects,
    /// logging a header and all notices for any cut scene with a problem. It reads DB_Dialogue and
    /// DB_CutSceneSpeechBubble, so both singletons must exist, and it may append a 1-second
    /// duration to CameraMovement steps.
    /// </summary>
    private void CheckValueError()
    {
        DB_Dialogue dialogueDB = DB_Dialogue.Instance;
        DB_CutSceneSpeechBubble speechBubbleDB = DB_CutSceneSpeechBubble.Instance;

        foreach (D_CutScene cutScene in cutScenes)
        {
            bool hasNotification = false;
            List<string> notification = new List<string>();

            // Dialogue and speech bubble steps are counted separately across all groups of one cut
            // scene, starting at 1, to build the ids they must match.
            int dialogueIndex = 1;
            int speechBubbleIndex = 1;

            for (int i = 0; i < cutScene.cutSceneSequencesList.Count; i++)
            {
                // Notices include progress lines, so nothing is printed unless some check sets
                // hasNotification. Null objects are logged at once by IsObjectNull, outside these
                // grouped notices.
                notification.Add(string.Format("<color=purple>Checking cutSceneSequences</color> <color=blue>{0}</color>", i));

                D_CutSceneSequences cutSceneSequences = cutScene.cutSceneSequencesList[i];
                for (int j = 0; j < cutSceneSequences.cutSceneSequenceList.Count; j++)
                {
                    D_CutSceneSequence cutSceneSequence = cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j];

                    switch (cutSceneSequence.type)
                    {
                        case CutSceneSequenceType.CharacterAnimation:
                        case CutSceneSequenceType.MiscAnimation:
                            notification.Add("<color=teal>Checking Type</color> <color=blue>Animation</color>");
                            // Animation steps need a scene object with an Animator on it or a
                            // child, followed by a clip that is not a scene object.
                            if (cutSceneSequence.objs.Count < 2)
                            {
                                hasNotification = true;
                                notification.Add("<color=red>- Must have at least 2 objs.\n" +
                                                                    "Obj 1 : RuntimeAnimatorController || Obj 2 : AnimationClip</color>");
                            }
                            else
                            {
                                if (IsObjectNotNullAndInScene(cutSceneSequence.objs[0], 0))
                                {
                                    if ((cutSceneSequence.objs[0] as GameObject).GetComponentInChildren<Animator>() == null)
                                    {
                                        hasNotification = true;
                                        notification.Add("<color=red>- First obj does not have " +
                                                                            "Animator component.</color>");
                                    }
                                }
                                else
                                {
                                    hasNotification = true;
                                    notification.Add("<color=red>- First obj does not have " +
                                                                            "Animator component.</color>");
                                }

                                // A clip asset is not a GameObject, so it counts as outside any
                                // scene and goes on to the type check.
                                if (IsObjectNotNullAndNotInScene(cutSceneSequence.objs[1], 1))
                                {
                                    if (!(cutSceneSequence.objs[1] is AnimationClip))
                                    {
                                        hasNotification = true;
                                        notification.Add("<color=red>- Second obj is not " +
                                                                            "AnimationClip.</color>");
                                    }
                                }
                                else
                                {
                                    hasNotification = true;
                                    notification.Add("<color=red>- Second obj is not " +
                                                                            "AnimationClip.</color>");
                                }
                            }
                            break;

                        case CutSceneSequenceType.NewItemAnimation:
                            notification.Add("<color=teal>Checking Type</color> <color=blue>NewItemAnimation</color>");
                            // NewItem steps pass only when NewItem has an entry for this cut scene
                            // id.
                            if (!NewItem.newItemsByCutSceneId.ContainsKey(cutScene.id))
                            {
                                hasNotification = true;
                                notification.Add("<color=red>- No new item found.</color>");
                            }
                            break;

                        case CutSceneSequenceType.Audio:

                            break;
                        
                        case CutSceneSequenceType.CameraMovement:

                            notification.Add("<color=teal>Checking Type</color> <color=blue>CameraMovement</color>");
                            if (cutSceneSequence.objs.Count < 2)
                            {
                                hasNotification = true;
                                notification.Add("<color=red>- Must have at least 2 objs.\n" +
                                                                    "Obj 1 : Transform To Move(Camera) || " +
                                                                    "Obj 2 : EndPoint Transform || " +
                                                                    "Obj 3(opt.) : CutSceneDuration component</color>");
                            }
                            else
                            {
                                if (IsObjectNotNullAndInScene(cutSceneSequence.objs[0], 0) &&
                                    (cutSceneSequence.objs[0] as GameObject).GetComponent<Camera>() == null &&
                                    (cutSceneSequence.objs[0] as GameObject).GetComponentInChildren<Camera>(true) == null)
                                {
                                    hasNotification = true;
                                    notification.Add("<color=red>- First obj do not have camera" +
                                                                        " component in it / its child.</color>");
                                }

                                if (IsObjectNotNullAndInScene(cutSceneSequence.objs[1], 1) &&
                                    (cutSceneSequence.objs[1] as GameObject).tag != "CS_CamMoveEnd")
                                {
                                    hasNotification = true;
                                    notification.Add("<color=red>- Second obj is not tagged " +
                                                                        "as CS_CamMoveEnd.</color>");
                                }

                                // Reader-built camera moves always end with a duration object. A
                                // missing third slot, or one that fails the scene check, makes
                                // this branch append a 1-second duration; that notice alone does
                                // not set hasNotification.
                                if (cutSceneSequence.objs.Count == 3 &&
                                    IsObjectNotNullAndInScene(cutSceneSequence.objs[2], 2))
                                {
                                    if ((cutSceneSequence.objs[2] as GameObject).GetComponent<CutSceneDuration>() == null)
                                    {
                                        hasNotification = true;
                                        notification.Add("<color=red>- Third obj do not have CutSceneDuration " +
                                                                            "component.</color>");
                                    }
                                }
                                else
                                {
                                    notification.Add("<color=red>- Third obj is not assigned, duration 1 is assigned " +
                                                                        "automatically.</color>");
                                    cutSceneSequence.objs.Add(GetCutSceneDuration(1f));
                                }
                            }
                            break;
                    
                        case CutSceneSequenceType.CharacterMovement:

                            notification.Add("<color=teal>Checking Type</color> <color=blue>CharacterMovement</color>");
                            if (cutSceneSequence.objs.Count < 2)
                            {
                                hasNotification = true;
                                notification.Add("<color=red>- Must have at least 2 objs.\n" +
                                                                    "Obj 1 : NavMeshAgent || " +
                                                                    "Obj 2 : End Point Transform || " +
                                                                    "Obj 3(opt.) : CutSceneDuration component</color>");
                            }
                            else
                            {
                                if (IsObjectNotNullAndInScene(cutSceneSequence.objs[0], 0) &&
                                    (cutSceneSequence.objs[0] as GameObject).GetComponent<NavMeshAgent>() == null &&
                                    (cutSceneSequence.objs[0] as GameObject).GetComponentInChildren<NavMeshAgent>(true) == null)
                                {
                                    hasNotification = true;
                                    notification.Add("<color=red>- First obj do not have NavMeshAgent " +
                                                                        "component in it / its child.</color>");
                                }

                                if (IsObjectNotNullAndInScene(cutSceneSequence.objs[1], 1) && 
                                    (cutSceneSequence.objs[1] as GameObject).tag != "CS_ObjMoveEnd")
                                {
                                    hasNotification = true;
                                    notification.Add("<color=red>- Second obj is not tagged " +
                                                                        "as CS_ObjMoveEnd.</color>");
                                }

                                // Passing false suppresses the null log, since Move stores null in
                                // its last slot when no time was given.
                                if (cutSceneSequence.objs.Count == 3 && 
                                    IsObjectNotNullAndInScene(cutSceneSequence.objs[2], 2, false))
                                {
                                    if ((cutSceneSequence.objs[2] as GameObject).GetComponent<CutSceneDuration>() == null)
                                    {
                                        hasNotification = true;
                                        notification.Add("<color=red>- Third obj do not have CutSceneDuration " +
                                                                            "component.</color>");
                                    }
                                }
                            }
                            break;

                        case CutSceneSequenceType.Dialogue:
                            notification.Add("<color=teal>Checking Type</color> <color=blue>Dialogue</color>");
                            if (cutSceneSequence.objs.Count != 0)
                            {
                                hasNotification = true;
                                notification.Add("<color=red>- Must have exactly 0 objs.</color>");
                            }

                            // Dialogue ids are "{cut scene id}_{n}"; the second Dialogue step of
                            // cut scene "Intro" must match "Intro_2".
                            string dialogueId = string.Format("{0}_{1}", cutScene.id, dialogueIndex);
                            if (dialogueDB.GetDialogue(dialogueId) == null)
                            {
                                hasNotification = true;
                                notification.Add(string.Format("<color=blue>{0}</color> <color=red>Dialogue not found</color>", dialogueId));
                            }

                            dialogueIndex++;
                            break;

                        case CutSceneSequenceType.Particle:

                            break;

                        case CutSceneSequenceType.Positioning:

                            notification.Add("<color=teal>Checking Type</color> <color=blue>Positioning</color>");
                            if (cutSceneSequence.objs.Count != 2)
                            {
                                hasNotification = true;
                                notification.Add("<color=red>- Must have exactly 2 objs.\n" +
                                                                    "Obj 1 : Object To Position || " +
                                                                    "Obj 2 : Position Transform</color>");
                            }
                            else
                            {
                                // Called for its null log only; its result does not change
                                // hasNotification.
                                IsObjectNotNullAndInScene(cutSceneSequence.objs[0], 0);
                                
                                if (IsObjectNotNullAndInScene(cutSceneSequence.objs[1], 1) && 
                                    (cutSceneSequence.objs[1] as GameObject).tag != "CS_ObjPosition")
                                {
                                    hasNotification = true;
                                    notification.Add("<color=red>- Second obj is not tagged " +
                                                                        "as CS_ObjPosition.</color>");
                                }
                            }
                            break;

                        case CutSceneSequenceType.Delay:
                            notification.Add("<color=teal>Checking Type</color> <color=blue>Delay</color>");
                            if (cutSceneSequence.objs.Count != 1)
                            {
                                hasNotification = true;
                                notification.Add("<color=red>- Must have exactly 1 objs.\n" +
                                                                    "Obj 1 : GameObject with CutSceneDelay component</color>");
                            }
                            else
                            {
                                if (IsObjectNotNullAndInScene(cutSceneSequence.objs[0], 0))
                                {
                                    if ((cutSceneSequence.objs[0] as GameObject).GetComponent<CutSceneDuration>() == null)
                                    {
                                        hasNotification = true;
                                        notification.Add("<color=red>- First obj do not have " +
                                                                            "CutSceneDuration component.</color>");
                                    }
                                }
                            }
                            break;

                        case CutSceneSequenceType.SpeechBubble:
                            notification.Add("<color=teal>Checking Type</color> <color=blue>SpeechBubble</color>");
                            if (cutSceneSequence.objs.Count > 1)
                            {
                                hasNotification = true;
                                notification.Add("<color=red>- Cannot have more than 1 objs.</color>");
                            }

                            // Speech bubbles are matched by cut scene id plus the running index;
                            // this string is only for the message.
                            string speechBubbleId = cutScene.id + " Index : " + speechBubbleIndex;
                            D_CutSceneSpeechBubble speechBubble = speechBubbleDB.GetCutSceneSpeechBubble(cutScene.id, speechBubbleIndex);
                            if (speechBubble == null)
                            {
                                hasNotification = true;
                                notification.Add(string.Format("<color=blue>{0}</color> <color=red>Speech Bubble not found</color>", speechBubbleId));
                            }

                            speechBubbleIndex++;
                            break;

                        case CutSceneSequenceType.FadeBlack:
                            notification.Add("<color=teal>Checking Type</color> <color=blue>FadeBlack</color>");
                            if (cutSceneSequence.objs.Count != 1)
                            {
                                hasNotification = true;
                                notification.Add("<color=red>- Should have exactly 1 objs.</color>");
                            }
                            break;

                        case CutSceneSequenceType.CheckTaskCompletion:
                            notification.Add("<color=teal>Checking Type</color> <color=blue>CheckTaskCompletion</color>");
                            if (cutSceneSequence.objs.Count != 1)
                            {
                                hasNotification = true;
                                notification.Add("<color=red>- Should have exactly 1 objs.</color>");
                            }
                            break;
                    }
                }
            }

            if (hasNotification)
            {
                Debug.Log(string.Format("<color=green>Checking cutscene</color> <color=blue>{0}</color>", cutScene.id));
                for (int k = 0; k < notification.Count; k++)
                {
                    Debug.LogError(notification[k]);
                }
            }
        }
    }

    /// <summary>
    /// Ordinal words for object slots 0 to 5, used in the messages below; slot numbers passed in
    /// must stay in that range.
    /// </summary>
    private static string[] indexName = new string[] { "first", "second", "third", "fourth", "fifth", "sixth" };

    /// <summary>
    /// A null object is logged (unless _debug is false) and yields false; otherwise the result is
    /// true only for a GameObject placed in a scene.
    /// </summary>
    private bool IsObjectNotNullAndInScene(Object _obj, int _index, bool _debug = true)
    {
        if (!IsObjectNull(_obj, _index, _debug))
        {
            return IsObjectInScene(_obj, _index);
        }

        return false;
    }

    /// <summary>
    /// True for non-null objects outside any scene, including assets that are not GameObjects, such
    /// as an AnimationClip.
    /// </summary>
    private bool IsObjectNotNullAndNotInScene(Object _obj, int _index, bool _debug = true)
    {
        if (!IsObjectNull(_obj, _index, _debug))
        {
            return !IsObjectInScene(_obj, _index, false);
        }

        return false;
    }

    /// <summary>
    /// Logs the ordinal null message for _index unless _debug is false, and reports whether the
    /// object is null.
    /// </summary>
    private bool IsObjectNull(Object _obj, int _index, bool _debug = true)
    {
        if (_obj == null)
        {
            if (_debug)
            {
                Debug.LogError(ObjectIsNullDebugString(_index), _obj);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Anything that is not a GameObject counts as not in a scene, and a GameObject counts as in
    /// one only when its scene name is non-null.
    /// </summary>
    private bool IsObjectInScene(Object _obj, int _index, bool _debugNegative = true)
    {
        if ((_obj as GameObject) == null)
        {
            return false;
        }
        else if ((_obj as GameObject).scene.name == null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private string ObjectIsNullDebugString(int _index)
    {
        return string.Format("<color=red>- {0} obj is null.</color>", indexName[_index]);
    }

    private string ObjectIsSceneObjectDebugString(int _index)
    {
        return string.Format("<color=red>- {0} obj is a scene object.</color>", indexName[_index]);
    }

    private string ObjectIsNotSceneObjectDebugString(int _index)
    {
        return string.Format("<color=red>- {0} obj is not a scene object.</color>", indexName[_index]);
    }
#endregion

#region Getter
    /// <summary>
    /// Returns the cached duration object whose Duration equals _duration exactly, or creates,
    /// parents and caches a new one; e.g. two steps using 1.5 share one object, while 1.5 and
    /// 1.50001 get two.
    /// </summary>
    private GameObject GetCutSceneDuration(float _duration)
    {
        foreach (var item in cutSceneDurations)
        {
            if (item.Duration == _duration)
            {
                return item.gameObject;
            }
        }

        GameObject obj = new GameObject();
        CutSceneDuration csd = obj.AddComponent<CutSceneDuration>();
        csd.Duration = _duration;
        obj.transform.parent = cutSceneDurationHolder;

        cutSceneDurations.Add(csd);

        return csd.gameObject;
    }

    /// <summary>
    /// First character whose GameObject name matches exactly; null when none does.
    /// </summary>
    private GameObject GetCharacter(string _name)
    {
        return characters.Find(x => x.name == _name);
    }

    private AnimationClip GetAnimationClip(string _name)
    {
        return animationClips.Find(x => x.name == _name);
    }

    private AudioClip GetAudioClip(string _name)
    {
        return audioClips.Find(x => x.name == _name);
    }

    /// <summary>
    /// Looks for a child named "{_objectName}_MoveEnd_{n}" under the cut scene's holder and returns
    /// null when there is none.
    /// </summary>
    private GameObject GetMovementTransform(Transform _targetParent, string _objectName, int _movementIndex)
    {
        string destinationName = string.Format("{0}_MoveEnd_{1}", _objectName, _movementIndex);
        Transform destinationT = _targetParent.Find(destinationName);

        if (destinationT == null)
        {
            return null;
        }

        return destinationT.gameObject;
    }
#endregion
}
