/*
 * Loads dialogues from the JSON resource at JsonData/Dialogue when Awake runs and keeps them as a
 * list that GetDialogue searches by id. Each entry's sentence string is broken into D_Sentence
 * objects that hold the speaker, the text and animation clips, and those clips are taken from the
 * speaker's animator controllers in the character database. The first instance is kept across
 * scene loads and any later one destroys its GameObject. Parsing reaches
 * DB_DialogueCharacter.Instance, so that singleton must already exist with its data when this
 * Awake runs. CheckValueError only logs problems with character positions.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using NS_Dialogue;
using NS_DialogueCharacter;
using UnityEngine;

#endregion

public class DB_Dialogue : MonoBehaviour
{
    #region Fields and Properties

    public static DB_Dialogue Instance { get; private set; }
    /// <summary>
    /// Cached on first use by DialogueCharacterDb and stays null until then.
    /// </summary>
    private DB_DialogueCharacter dialogueCharacterDb;

    [SerializeField]
    private List<D_Dialogue> dialogues = new List<D_Dialogue>();

    /// <summary>
    /// Resolves the character database singleton on first access and caches it; while
    /// DB_DialogueCharacter.Instance is still null, each access tries again.
    /// </summary>
    private DB_DialogueCharacter DialogueCharacterDb
    {
        get
        {
            if (dialogueCharacterDb == null)
            {
                dialogueCharacterDb = DB_DialogueCharacter.Instance;
            }

            return dialogueCharacterDb;
        }
    }

    #endregion

    #region Unity Defaults

    /// <summary>
    /// A duplicate still reads the JSON before it goes, because Destroy on a GameObject only takes
    /// effect after the current frame's updates.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        ReadJsonData();
    }

    private void Start()
    {
    }

    #endregion

    #region Getter Functions

    /// <summary>
    /// Linear search in JSON order: with duplicate ids the first entry wins, and an unknown id
    /// returns null.
    /// </summary>
    public D_Dialogue GetDialogue(string _id)
    {
        foreach (D_Dialogue dialogue in dialogues)
        {
            if (dialogue.Id == _id)
            {
                return dialogue;
            }
        }

        return null;
    }

    #endregion

    #region Database Management

    private void ReadJsonData()
    {
        // Clearing first means a repeated load replaces the list instead of appending to it.
        dialogues.Clear();

        // The resource must exist: GetJsonArray returns null when the text asset is missing, and
        // the foreach below would then throw.
        D_Dialogue_JsonData[] dialoguesJsonData = JsonArray<D_Dialogue_JsonData>.GetJsonArray("JsonData/Dialogue");

        foreach (D_Dialogue_JsonData data in dialoguesJsonData)
        {
            // Only an id that is exactly empty is skipped; a null id passes this check.
            if (data.id == string.Empty) continue;

            bool fail = false;
            List<string> failNotes = new List<string>();

            D_Dialogue dialogue = new D_Dialogue();

            dialogue.id = data.id;

            dialogue.characterPositions = data.characterPositions;

            // Newlines, Windows ones too, are stripped and the ends trimmed before splitting, so line
            // breaks in the JSON never become part of the spoken text or a block of their own.
            data.sentences = data.sentences.Replace("\r", string.Empty).Replace("\n", string.Empty).Trim();
            // Sentences are separated by "||" and empty pieces are dropped, so "a||||b" gives two
            // sentences, not three.
            string[] sentences = data.sentences.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
            dialogue.sentences = new D_Sentence[sentences.Length];

            for (int i = 0; i < sentences.Length; i++)
            {
                // Fields are split on "::" with empty entries kept so positions stay fixed: 0
                // speaker, 1 text, 2 portrait clip, 3 face clip, 4 town override flag. For example
                // "Id::Hi::::Smile" leaves field 2 empty, so only the face clip is replaced.
                string[] sentenceElement = sentences[i].Split(new[] { "::" }, StringSplitOptions.None);
                dialogue.sentences[i] = new D_Sentence();

                // Enum.IsDefined with a string matches enum names case-sensitively; an unknown
                // speaker keeps the default characterId and gets no clips, but its text is still
                // stored.
                if (Enum.IsDefined(typeof(CharacterId), sentenceElement[0]))
                {
                    dialogue.sentences[i].characterId = (CharacterId)Enum.Parse(typeof(CharacterId), sentenceElement[0]);

                    // The speaker must be in the character database and its face controller must
                    // hold a clip named Talking, otherwise these lines throw and loading stops.
                    D_DialogueCharacter dbItem = DialogueCharacterDb.GetDialogueCharacter((CharacterId)Enum.Parse(typeof(CharacterId), sentenceElement[0]));
                    RuntimeAnimatorController modelAnimatorController = dbItem.ModelAnimator;
                    RuntimeAnimatorController faceAnimatorController = dbItem.FaceAnimator;

                    // Talking is the default face clip, and field 3 can replace it.
                    dialogue.sentences[i].faceAnimation = faceAnimatorController.animationClips.First(x => x.name == "Talking");

                    if (sentenceElement.Length > 2)
                    {
                        // A clip name missing from the model controller is ignored, so
                        // portraitAnimation stays unset for that sentence.
                        if (!string.IsNullOrEmpty(sentenceElement[2]) && modelAnimatorController.animationClips.Any(x => x.name == sentenceElement[2]))
                        {
                            dialogue.sentences[i].portraitAnimation = modelAnimatorController.animationClips.First(x => x.name == sentenceElement[2]);
                        }

                        if (sentenceElement.Length > 3)
                        {
                            if (!string.IsNullOrEmpty(sentenceElement[3]) && faceAnimatorController.animationClips.Any(x => x.name == sentenceElement[3]))
                            {
                                dialogue.sentences[i].faceAnimation = faceAnimatorController.animationClips.First(x => x.name == sentenceElement[3]);
                            }

                            if (sentenceElement.Length > 4)
                            {
                                // Only the exact string False turns the override off; any other
                                // value leaves the D_Sentence default.
                                if (sentenceElement[4] == "False")
                                {
                                    dialogue.sentences[i].overrideTownAnimator = false;
                                }
                            }
                        }
                    }
                }

                // Each sentence needs at least one "::", since a piece with no separator has no
                // index 1.
                dialogue.sentences[i].text = sentenceElement[1];
            }

            dialogues.Add(dialogue);

            if (fail)
            {
                Debug.Log($"<color=green>Reading Json Data Dialogue</color> <color=blue>{dialogue.id}</color>");
                for (int i = 0; i < failNotes.Count; i++)
                {
                    Debug.LogError(failNotes[i]);

                }
            }
        }
    }

    /// <summary>
    /// Leaves the list unchanged and only reports problems: for each dialogue it collects notes
    /// and, if any exist, logs one header line followed by each note as an error.
    /// </summary>
    private void CheckValueError()
    {
        List<string> passId = new List<string>();
        foreach (D_Dialogue dialogue in dialogues)
        {
            bool fail = false;
            List<string> failNotes = new List<string>();

            if (string.IsNullOrEmpty(dialogue.Id))
            {
                fail = true;
                failNotes.Add("<color=red>Dialogue has no id.</color>");
            }

            // A dialogue with more than four character positions is reported.
            if (dialogue.CharacterPositions.Length > 4)
            {
                fail = true;
                failNotes.Add("<color=red>Dialogue have more than 4 character positions which is not possible now.</color>");
            }

            List<SlotPosition> positionSlotPositions = new List<SlotPosition>();
            List<CharacterId> positionCharacterIds = new List<CharacterId>();
            bool duplicateSlots = false;
            bool duplicateCharacters = false;
            bool noSlot = false;
            bool noCharacter = false;
            // Each position is compared with the ones before it, so a slot or character seen twice
            // sets its duplicate flag, and a None slot or character sets the matching missing
            // flag; every flag adds at most one note per dialogue.
            foreach (var position in dialogue.CharacterPositions)
            {
                //Duplication
                if (positionSlotPositions.Contains(position.slotPosition)) { duplicateSlots = true; }
                positionSlotPositions.Add(position.slotPosition);

                if (positionCharacterIds.Contains(position.characterId)) { duplicateCharacters = true; }
                positionCharacterIds.Add(position.characterId);

                //No defination
                if (position.slotPosition == SlotPosition.None) { noSlot = true; }
                if (position.characterId == CharacterId.None) { noCharacter = true; }
            }

            if (duplicateSlots)
            {
                fail = true;
                failNotes.Add("<color=red>Dialogue has one/more positions taken up by multiple characters.</color>");
            }

            if (duplicateCharacters)
            {
                fail = true;
                failNotes.Add("<color=red>Dialogue has characters taking up multiple slots.</color>");
            }

            if (noSlot)
            {
                fail = true;
                failNotes.Add("<color=red>Dialogue has character position with no slot defined.</color>");
            }

            if (noCharacter)
            {
                fail = true;
                failNotes.Add("<color=red>Dialogue has character position with no character defined.</color>");
            }

            if (fail)
            {
                Debug.Log($"<color=green>Checking Dialogue </color><color=blue>{dialogue.Id}</color>");
                for (var i = 0; i < failNotes.Count; i++)
                {
                    Debug.LogError(failNotes[i]);
                }
            }

        }
    }

    #endregion

    #region Static Functions

    #endregion

    #region Instance Function

    #endregion

    #region Coroutines

    #endregion

    #region Events

    #endregion
}
