/*
 * Shows a dialogue from DB_Dialogue one sentence at a time, as a persistent singleton with one
 * portrait per character slot. StartDialogue resets the sentence index, loads the dialogue and
 * sets up the portraits. NextSentence, called for each advance, either finishes the sentence being
 * shown or moves to the next one, and moving past the last sentence hides the UI and raises
 * OnDialogueEnded. OnSentenceEnded fires for each finished sentence, and SkipDialogue raises it
 * with the skipped flag for every sentence it passes over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using NS_Dialogue;
using NS_DialogueCharacter;
using UnityEngine.UI;

public class C_Dialogue : MonoBehaviour
{
    #region External Inspector References

    [SerializeField]
    private GameObject uiParent;

    [SerializeField]
    private DialogueCharacterPortrait[] characterPortraits;

    [SerializeField]
    private Text sentenceText;

    [SerializeField]
    private GameObject nextButtonImage;

    [SerializeField]
    private Image dialogueBg;
    [SerializeField]
    private Sprite leftCharTalkingDialogueBgSprite;
    [SerializeField]
    private Sprite rightCharTalkingDialogueBgSprite;

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip click;

    #endregion

    #region Private Variables

    private DB_DialogueCharacter dialogueCharacterDb;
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

    private DB_Dialogue dialogueDb;
    private DB_Dialogue DialogueDb
    {
        get
        {
            if (dialogueDb == null)
            {
                dialogueDb = DB_Dialogue.Instance;
            }
            return dialogueDb;
        }
    }
  

    private D_Dialogue dialogueRef;

    private D_Sentence sentenceRef;

    /// <summary>
    /// Index of the sentence being shown, -1 before the first; ShowNextSentence increments it
    /// before reading.
    /// </summary>
    private int sentenceIndex = -1;
    /// <summary>
    /// Non-null while a sentence is still being shown; NextSentence uses it to choose between
    /// finishing that sentence and advancing.
    /// </summary>
    private Coroutine showingSentence;
    private WaitForSeconds letterDelay = new WaitForSeconds( 0.001f  );

    #endregion

    #region Events

    public delegate void SentenceEnded(string _dialogueId, int _sentenceIndex, bool _skipped = false);
    public static event SentenceEnded OnSentenceEnded;

    public delegate void DialogueEnded(string _dialogueId);
    public static event DialogueEnded OnDialogueEnded;

    #endregion

    #region Singleton

    public static C_Dialogue Instance
    {
        get; private set;
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad( gameObject );
        }
        else if (Instance != this)
        {
            Destroy( gameObject );
        }
    }

    #endregion
    

    private void Start()
    {
        // For certain pairs of dialogue id and sentence index, pauses the dialogue to ask the
        // player for a cat name and stores the answer in PlayerPrefs under the matched key. After
        // a normal sentence end, confirming reopens the UI and advances. After a skip, the name is
        // stored but the dialogue is not resumed, because SkipDialogue has already closed it.
        OnSentenceEnded += (string _dialogueId, int _sentenceIndex, bool _skipped) =>
        {
            var _catPPKey = string.Empty;
            if(_dialogueId == "S2_OpenTheDoor_2" && _sentenceIndex == 3)
            {
                _catPPKey = "[CAT1NAME]";
            }
            else if (_dialogueId == "S18_NameCat_1" && _sentenceIndex == 0)
            {
                _catPPKey = "[CAT2NAME]";
            }
            else if (_dialogueId == "EVENTEND_RESCUECAT#0_1" && _sentenceIndex == 2)
            {
                _catPPKey = "[CATRESCUE1NAME]";
            }
            else if (_dialogueId == "EVENTEND_RESCUECAT#1_1" && _sentenceIndex == 2)
            {
                _catPPKey = "[CATRESCUE2NAME]";
            }
            else if (_dialogueId == "EVENTEND_RESCUECAT#2_1" && _sentenceIndex == 2)
            {
                _catPPKey = "[CATRESCUE3NAME]";
            }

            if( _catPPKey != string.Empty)
            {
                // Added each time a matching sentence ends, and captures that sentence's key and
                // skipped flag.
                C_InputField.Instance.OnConfirmEvent += (string _inputText) =>
                {
                    PlayerPrefs.SetString( _catPPKey, _inputText );
                    
                    if(!_skipped)
                    {
                        uiParent.SetActive( true );
                        ShowNextSentence();
                    }
                };
                uiParent.SetActive( false );
                C_InputField.Instance.Show( "Name The Cat", "Give the stray cat a name." );
            }
        };
    }

    #region Public Functions

    public void StartDialogue(string _id)
    {
        Initialise();

        dialogueRef = DialogueDb.GetDialogue( _id );
        
        //fail safe
        if(dialogueRef == null)
        {
            // Returns without showing the UI or raising OnDialogueEnded.
            return;
        }

        SetupCharacterPortraits();

        uiParent.SetActive( true );


        NextSentence();
    }

    /// <summary>
    /// The background sprite follows the speaker's side: Left1 or Left2 selects the left sprite,
    /// and any other slot selects the right one.
    /// </summary>
    private void ShowNextSentence()
    {
        ++sentenceIndex;
        sentenceRef = dialogueRef.GetSentence( sentenceIndex );

        if (sentenceRef != null)
        {
            nextButtonImage.SetActive( false );
            if (dialogueRef.GetCharacterPosition(sentenceRef.characterId) == SlotPosition.Left1 || dialogueRef.GetCharacterPosition( sentenceRef.characterId ) == SlotPosition.Left2)
            {
                dialogueBg.sprite = leftCharTalkingDialogueBgSprite;
            }
            else
            {
                dialogueBg.sprite = rightCharTalkingDialogueBgSprite;
            }

            TogglePortraitStates();
            showingSentence = StartCoroutine( ShowDialogueText() );
        }
        else
        {
            HideDialogue();
        }
    }

    /// <summary>
    /// Plays the click unless AudioAssistant reports that sound effects are muted.
    /// </summary>
    public void PlayClickButton()
    {
        if(!AudioAssistant.Instance.isSfxMute)
        {
            audioSource.PlayOneShot( click );
        }

    }

    /// <summary>
    /// Pressing while a sentence is still displaying completes it; the next press advances.
    /// </summary>
    public void NextSentence()
    {
        if (showingSentence == null)
        {
            ShowNextSentence();
        }
        else
        {
            EndSentence();
        }

    }

    public void HideDialogue()
    {
        uiParent.SetActive( false );

        if(OnDialogueEnded != null)
        {
            OnDialogueEnded( dialogueRef.Id );
        }
    }

    /// <summary>
    /// Ends the current sentence if it is still showing, then raises OnSentenceEnded with skipped
    /// set for every remaining sentence, so listeners such as the naming prompt see each one, and
    /// finally hides the dialogue. For example, with sentences 0 to 3 and sentence 1 still
    /// displaying, events go out for 1, 2 and 3.
    /// </summary>
    public void SkipDialogue()
    {
        if(showingSentence != null)
        {
            StopCoroutine( showingSentence );
            showingSentence = null;
            OnSentenceEnded( dialogueRef.Id, sentenceIndex, true );
        }

        do
        {
            sentenceIndex++;
            sentenceRef = dialogueRef.GetSentence( sentenceIndex );
            if(sentenceRef != null)
            {
                OnSentenceEnded( dialogueRef.Id, sentenceIndex, true );
            }    
        }
        while(sentenceRef != null);

        HideDialogue();
    }
   
    #endregion

    #region Private Functions
    private void Initialise()
    {
        sentenceIndex = -1;
    }

    /// <summary>
    /// Gives each portrait the character that the dialogue places at that portrait's slot position.
    /// </summary>
    private void SetupCharacterPortraits()
    {
       foreach(var _portrait in characterPortraits)
       {
            var _characterId = dialogueRef.GetCharacter( _portrait.Position );
            var _characterRef = DialogueCharacterDb.GetDialogueCharacter( _characterId );
            _portrait.Initialise( _characterRef );
       }
    }

    /// <summary>
    /// Writes the full text at once after replacing special names and ends the sentence one frame
    /// later; the replaced text is kept on sentenceRef for EndSentence.
    /// </summary>
    private IEnumerator ShowDialogueText()
    {
        sentenceRef.text = SpecialNames.ReplaceSpecialName( sentenceRef.text );
        sentenceText.text = sentenceRef.text;

        yield return null;
        EndSentence();
        
    }

    /// <summary>
    /// Also reached from NextSentence while the text is still showing; stopping the coroutine here
    /// keeps it from ending the same sentence a second time.
    /// </summary>
    private void EndSentence()
    {
        sentenceText.text = sentenceRef.text;
        nextButtonImage.SetActive( true );
        if (OnSentenceEnded != null)
        {
            OnSentenceEnded( dialogueRef.Id, sentenceIndex );
        }
        if (showingSentence != null)
        {
            StopCoroutine( showingSentence );
            showingSentence = null;
        }
        
    }

    /// <summary>
    /// Portraits without a character are left untouched. The speaker's portrait gets focus and
    /// takes the sentence's art, portrait animation and face animation where they are set, and
    /// every other portrait is hidden.
    /// </summary>
    private void TogglePortraitStates()
    {
        foreach (var _portrait in characterPortraits)
        {
            if (_portrait.CharacterRef == null)
            {
                continue;
            }

            if (_portrait.CharacterRef.Id == sentenceRef.characterId)
            {
                _portrait.Focus();
                if (sentenceRef.portraitArt != null)
                {
                    _portrait.ChangePortraitArt( sentenceRef.portraitArt );
                }
                if (sentenceRef.portraitAnimation != null)
                {
                    _portrait.AnimatePortrait( sentenceRef.portraitAnimation, sentenceRef.overrideTownAnimator );
                }
                if (sentenceRef.faceAnimation != null)
                {
                    _portrait.AnimateFace( sentenceRef.faceAnimation );
                }
                    
            }
            else
            {
                _portrait.Hide();
            }
        }
    }

    #endregion
}
