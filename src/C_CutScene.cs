/*
 * Plays scripted cut scenes looked up in DB_CutScene, as a persistent singleton that hides the
 * town UI, puts the home state in Standby and has the camera follow a character while a scene
 * runs. StartCutSceneCorou walks the scene's groups of steps in order and starts every step of a
 * group at once. Each step that takes time adds a false slot to sequenceDone, and a timer, a
 * movement coroutine or a dialogue or speech-bubble end event later sets it true. The next group
 * starts only when no slot is false, and the list is then cleared. Static events announce the
 * start and the end with the cut scene id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using NS_CutScene;
using MeowCats_ralledor;

[RequireComponent(typeof(AudioSource))]
public class C_CutScene : MonoBehaviour 
{
    #region External Inspector References

    [SerializeField]
    private GameObject townUi;

    [SerializeField]
    private Camera townCamera;
    /// <summary>
    /// The town camera is zoomed in to this orthographic size when a cut scene starts at a larger
    /// size; a camera already at or below it is left alone.
    /// </summary>
    [SerializeField]
    private float minViewSize;

    [SerializeField]
    private SmoothFollow cameraFollow;

    [SerializeField]
    private GameObject mainFollowCharacter;

    [SerializeField]
    private GameObject fadeBlackCanvas;
    [SerializeField]
    private Text fadeBlackText;

    [SerializeField]
    private Animator blackVignetteAnim;

    [SerializeField]
    private GameObject staticBgCanvas;
    [SerializeField]
    private Animator staticBgAnim;
    [SerializeField]
    private Image staticBg;

    #endregion
    #region  Database References

    private DB_CutScene cutSceneDb;
    /// <summary>
    /// Fetched from DB_CutScene.Instance on first access and then cached; the two properties below
    /// use the same pattern.
    /// </summary>
    private DB_CutScene CutSceneDb
    {
        get
        {
            if (cutSceneDb == null)
            {
                cutSceneDb = DB_CutScene.Instance;
            }
            return cutSceneDb;
        }
    }
    private DB_CutSceneSpeechBubble cutSceneSpeechBubbleDb;
    private DB_CutSceneSpeechBubble CutSceneSpeechBubbleDb
    {
        get
        {
            if (cutSceneSpeechBubbleDb == null)
            {
                cutSceneSpeechBubbleDb = DB_CutSceneSpeechBubble.Instance;
            }
            return cutSceneSpeechBubbleDb;
        }
    }
    private C_Dialogue dialogueC;
    private C_Dialogue DialogueC
    {
        get
        {
            if (dialogueC == null)
            {
                dialogueC = C_Dialogue.Instance;
            }
            return dialogueC;
        }
    }

    #endregion

    #region Events

    public delegate void CutSceneEnded(string _cutSceneId);
    /// <summary>
    /// Static, so listeners subscribe without a reference to this instance. It is raised after the
    /// closing vignette with the id of the finished scene, including a scene that a task check
    /// stopped early.
    /// </summary>
    public static event CutSceneEnded OnCutSceneEnded;

    public delegate void CutSceneStarted(string _cutSceneId);
    public static event CutSceneStarted OnCutSceneStarted;

    #endregion

    #region Private Variables

    [SerializeField]
    private AudioSource audioSource;

    /// <summary>
    /// Holds one slot for each step of the current group that must finish before the next group
    /// runs, false while that step is running. Each slot is addressed by the index it was added at,
    /// and the list is cleared between groups, so an index only means something within its own
    /// group.
    /// </summary>
    private List<bool> sequenceDone = new List<bool>();

    private bool dialogueEnded = false;
    /// <summary>
    /// Index into sequenceDone of the dialogue being waited on, or -1 when none is. It is set before
    /// StartDialogue so the end handler marks the right slot.
    /// </summary>
    private int currentDialogueSequenceDoneIndex = -1;

    /// <summary>
    /// Index of the slot that the speech-bubble end handler marks. Each SpeechBubble step
    /// overwrites it, so it always refers to the latest bubble shown.
    /// </summary>
    private int currentSpeechBubbleSequenceDoneIndex = -1;

    #endregion

    #region Singleton

    public static C_CutScene Instance
    {
        get; private set;
    }

    /// <summary>
    /// The first instance is kept alive across scene loads and any later copy is destroyed, so
    /// Instance always refers to a single cut scene player.
    /// </summary>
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
    

    #region Public Functions

    public void StartCutScene(string _id)
    {
        var _cutScene = CutSceneDb.GetCutScene( _id );
        if (_cutScene == null)
        {
            Debug.LogError( string.Format( "<color=blue>{0}</color> <color=red>cut scene not found.</color>", _id ) );
            return;
        }

        StartCoroutine( StartCutSceneCorou( _cutScene ) );
    }
    /// <summary>
    /// The text is tried as a cut scene id first. Only if that fails is it parsed as a database
    /// index, so a label "3" plays the scene with id "3" if one exists and otherwise the scene at
    /// index 3. The not-found error is logged before the index attempt, even when that attempt then
    /// succeeds.
    /// </summary>
    public void StartCutScene(Text _text)
    {
        var _cutScene = CutSceneDb.GetCutScene( _text.text );
        if (_cutScene == null)
        {
            Debug.LogError( string.Format( "<color=blue>{0}</color> <color=red>cut scene not found.</color>", _text.text ) );
            Debug.Log( "Parsing to index." );
            int _cutSceneDbIndex = -1;

            if (int.TryParse(_text.text, out _cutSceneDbIndex))
            {
                StartCutScene( _cutSceneDbIndex );
            }
        }
        else
        {
            StartCoroutine( StartCutSceneCorou( _cutScene ) );
        }
    }
    public void StartCutScene(int _dbIndex)
    {
        var _cutScene = CutSceneDb.GetCutScene( _dbIndex );
        if (_cutScene == null)
        {
            Debug.LogError( string.Format( "<color=blue>{0}</color> <color=red>cut scene index not found.</color>", _dbIndex ) );
            return;
        }

        StartCoroutine( StartCutSceneCorou( _cutScene ) );
    }

    #endregion
    #region Private Functions

    /// <summary>
    /// Runs one cut scene from start to finish. Starting another scene while one runs launches a
    /// second coroutine, and both use the same sequenceDone list and stored slot indexes.
    /// </summary>
    private IEnumerator StartCutSceneCorou(D_CutScene cutScene)
    {
        townUi.SetActive( false );
        C_HomeState.ChangeHomeState( C_HomeState.HomeState.Standby );

        // The camera starts on the main character; a CameraFollow step can point it at another
        // object later.
        cameraFollow.SetTarget( mainFollowCharacter.transform );
        cameraFollow.enabled = true;

        // Dialogue and speech-bubble steps are numbered from 1 for each cut scene, counting every
        // step of that type in order across all groups.
        int _currentDialogueIndex = 1;
        int _currentSpeechBubbleIndex = 1;

        bool _firstSequence = true;
        bool _blackVignetteShown = false;

        if(OnCutSceneStarted != null)
        {
            OnCutSceneStarted( cutScene.id );
        }


        // The zoom is not awaited, so it runs alongside the first group.
        if ( townCamera.orthographicSize > minViewSize )
        {
            StartCoroutine( ZoomCamToMin() );
        }

        for (int i = 0; i < cutScene.cutSceneSequencesList.Count; i++)
        {
            bool _stopCutScene = false;

            // The vignette fades in only once, just before the second group, followed by a 0.5
            // second wait; the first group plays without it.
            if ( !_firstSequence)
            {
                if(!_blackVignetteShown)
                {
                    _blackVignetteShown = true;
                    blackVignetteAnim.Play( "In" );
                    yield return new WaitForSeconds( 0.5f );
                }

            }
            else
            {
                _firstSequence = false;
            }
            
            for(int j = 0; j < cutScene.cutSceneSequencesList[i].cutSceneSequenceList.Count; j++)
            {
                switch ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].type )
                {
                    // objs[0] is the character and objs[1] is the clip whose name is used as the
                    // Animator state to crossfade to. An optional objs[2] carries a
                    // CutSceneDuration that replaces the clip length as the wait time.
                    case CutSceneSequenceType.CharacterAnimation:
                    case CutSceneSequenceType.MiscAnimation:
                        // The step is skipped when objs[0] or objs[1] is null, or when the character
                        // has no Animator, and no done flag is added for it.
                        if (cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] != null && cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[1] != null)
                        {
                            var _character = cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject;
                            var _charAnim = _character.GetComponentInChildren<Animator>();
                            var _animationClip = cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[1] as AnimationClip;
                            if (_charAnim != null )
                            {
                                sequenceDone.Add( false );
                                // The two characters matched by name here blend with a transition
                                // value of 1 instead of 0.05; Animator.CrossFade reads that value
                                // as a fraction of the state's length.
                                if( _character.name != "Bobby" && _character.name != "Carlos")
                                {
                                    _charAnim.CrossFade(cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[1].name, 0.05f );
                                }
                                else
                                {
                                    _charAnim.CrossFade( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[1].name, 1 );
                                }
                                
                                if(cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs.Count > 2)
                                {
                                    StartCoroutine( DelaySequenceDone( sequenceDone.Count - 1, ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[2] as GameObject ).GetComponent<CutSceneDuration>().Duration ) );
                                }
                                else
                                {
                                    //duration
                                    StartCoroutine( DelaySequenceDone( sequenceDone.Count - 1, _animationClip.length ) );
                                }
                            }
                        }
                        break;

                    // Holds the group for a fixed 3 seconds and unlocks every item that NewItem
                    // has registered under this scene's id; if no items are registered, only the
                    // wait happens.
                    case CutSceneSequenceType.NewItemAnimation:
                        {
                            sequenceDone.Add( false );
                            StartCoroutine( DelaySequenceDone( sequenceDone.Count - 1, 3f ) );

                            if (NewItem.newItemsByCutSceneId.ContainsKey( cutScene.id ))
                            {
                                foreach (var _item in NewItem.newItemsByCutSceneId[cutScene.id])
                                {
                                    _item.Unlock();
                                }
                            }
                        }
                        break;

                    // Plays only when the step has exactly one object. It adds no slot, so the
                    // group does not wait for the sound to end.
                    case CutSceneSequenceType.Audio:
                        if (audioSource != null)
                        {
                            if (cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs.Count == 1 &&
                                cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] != null)
                            {
                                audioSource.PlayOneShot( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as AudioClip );
                            }
                        }
                        else
                        {
                            Debug.LogError( "C_CutScene has no audio source attached." );
                        }
                        break;

                    // Moves objs[0] towards the transform of objs[1] over the duration given by
                    // the CutSceneDuration on objs[2]; MoveObject describes the interpolation.
                    case CutSceneSequenceType.CameraMovement:
                        sequenceDone.Add( false );
                        StartCoroutine( MoveObject( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject,
                                                           ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[1] as GameObject ).transform,
                                                             ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[2] as GameObject ).GetComponent<CutSceneDuration>().Duration,
                                                             sequenceDone.Count - 1 ) );
                        break;

                    case CutSceneSequenceType.CharacterMovement:
                        // A step naming no known character is skipped.
                        if (cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] == null)
                        {
                            break;
                        }
                        // The character is activated before its agent gets a destination. Without
                        // a CutSceneDuration on objs[2] the slot waits for the character to
                        // arrive; with one, the slot is released after that time while the walk
                        // continues.
                        sequenceDone.Add( false );
                        ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject ).SetActive( true );
                        StartCoroutine( MoveChar( ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject ).GetComponent<NavMeshAgent>(),
                                                                ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[1] as GameObject ).transform,
                                                                 sequenceDone.Count - 1,
                                                                 cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[2] == null ? null : ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[2] as GameObject ).GetComponent<CutSceneDuration>() ) );

                        break;
                    // This step blocks the coroutine itself, so later steps in the same group
                    // start only after the delay. Timed steps, by contrast, only hold back the end
                    // of the group.
                    case CutSceneSequenceType.Delay:

                        yield return new WaitForSeconds( ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject ).GetComponent<CutSceneDuration>().Duration );

                        break;
                    case CutSceneSequenceType.Dialogue:
                        // A dialogue still showing is replaced by this one, so its step is done.
                        if (currentDialogueSequenceDoneIndex >= 0)
                        {
                            dialogueEnded_StopWaiting( null );
                        }
                        sequenceDone.Add( false );
                        currentDialogueSequenceDoneIndex = sequenceDone.Count - 1;
                        // The key joins the cut scene id and the running dialogue number; for
                        // example, id "Intro" and the second Dialogue step give "Intro_2".
                        var _key = string.Format( "{0}_{1}", cutScene.id, _currentDialogueIndex );
                        // Subscribes on each Dialogue step; the handler removes itself after one
                        // end event, so only one dialogue index is tracked at a time.
                        C_Dialogue.OnDialogueEnded += dialogueEnded_StopWaiting;

                        DialogueC.StartDialogue( _key );
                        ++_currentDialogueIndex;

                        break;
                    // If the bubble data or its target is missing, the slot is marked done at once
                    // and the bubble number still advances, so later bubbles keep their numbering.
                    case CutSceneSequenceType.SpeechBubble:
                        {
                            var _speechBubble = CutSceneSpeechBubbleDb.GetCutSceneSpeechBubble( cutScene.id, _currentSpeechBubbleIndex );
                            if(_speechBubble == null)
                            {
                                sequenceDone.Add( true );
                                ++_currentSpeechBubbleIndex;
                                break;
                            }

                            var _target = UiFollowTarget.GetTarget( _speechBubble.targetId );
                            if (_target == null)
                            {
                                sequenceDone.Add( true );
                                ++_currentSpeechBubbleIndex;
                                break;
                            }
                            // The anchor defaults to Right. A first text of "Left" or "Top" on
                            // objs[0] selects that anchor, and any other text keeps Right.
                            var _direction = C_SpeechBubble.SpeechBubbleAnchor.Right;
                            if(cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs.Count > 0)
                            {
                                var _dir = (cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject).GetComponent<CutSceneText>().Texts[0];
                                if(_dir == "Left")
                                {
                                    _direction = C_SpeechBubble.SpeechBubbleAnchor.Left;
                                }
                                else if(_dir == "Top")
                                {
                                    _direction = C_SpeechBubble.SpeechBubbleAnchor.Top;
                                }
                            }

                            // This slot is released when C_SpeechBubble raises OnSpeechEnded,
                            // through speechBubbleEnded_StopWaiting.
                            sequenceDone.Add( false );
                            currentSpeechBubbleSequenceDoneIndex = sequenceDone.Count - 1;

                            C_SpeechBubble.OnSpeechEnded += speechBubbleEnded_StopWaiting;
                            C_SpeechBubble.Instance.ShowSpeechBubble( _speechBubble, _direction );
                            ++_currentSpeechBubbleIndex;
                        }
                        break;

                    // Like Audio and CameraFollow, this step acts only when it has exactly one
                    // object and adds no slot.
                    case CutSceneSequenceType.Particle:
                        if (cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs.Count == 1 &&
                            cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] != null)
                        {
                            (cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as ParticleSystem).Play();
                        }
                        break;

                    case CutSceneSequenceType.CameraFollow:
                        if (cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs.Count == 1 &&
                            cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] != null)
                        {
                            cameraFollow.SetTarget((cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject).transform);
                        }
                        break;
                    // Places objs[0] at the position and rotation of objs[1] immediately. An
                    // object with a NavMeshAgent is moved with Warp so the agent takes the new
                    // position; any other object has its transform set directly.
                    case CutSceneSequenceType.Positioning:
                        {
                            GameObject _obj = cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject;
                            Transform _endTransform = ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[1] as GameObject ).transform;

                            var _navAgent = _obj.GetComponent<NavMeshAgent>();
                            if(_navAgent == null)
                            {
                                _obj.transform.position = _endTransform.position;
                            }
                            else
                            {
                                _navAgent.Warp( _endTransform.position );
                            }
                            _obj.transform.eulerAngles = _endTransform.eulerAngles;
                        }
                        break;

                    // Shows the fade canvas with the first text of objs[0] and holds the group for
                    // a fixed 4.5 seconds; this step does not hide the canvas again.
                    case CutSceneSequenceType.FadeBlack:
                        sequenceDone.Add( false );
                        fadeBlackCanvas.SetActive( true );
                        fadeBlackCanvas.GetComponent<Animator>().Play( "Appear" );
                        fadeBlackText.text = (cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject).GetComponent<CutSceneText>().Texts[0];
                        StartCoroutine( DelaySequenceDone( sequenceDone.Count - 1, 4.5f ) );
                        break;

                    // If the task named by the first text of objs[0] is not fully completed, the
                    // rest of this group still runs and is waited for. After that no further group
                    // starts and the scene ends in the usual way.
                    case CutSceneSequenceType.CheckTaskCompletion:
                        var _taskId = ( cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject ).GetComponent<CutSceneText>().Texts[0];
                        var _task = DB_Task.Instance.GetTask( _taskId );
                        if (!_task.FullCompleted)
                        {
                            _stopCutScene = true;
                        }
                        break;

                    // Loads a Sprite from Resources at the path given by the first text of
                    // objs[0]. If nothing loads, the background is not shown, but the slot is
                    // still held for 1 second.
                    case CutSceneSequenceType.ShowStaticBackground:
                        sequenceDone.Add( false );
                        var _sprite = Resources.Load<Sprite>( (cutScene.cutSceneSequencesList[i].cutSceneSequenceList[j].objs[0] as GameObject).GetComponent<CutSceneText>().Texts[0] );
                        if(_sprite != null)
                        {
                            staticBgCanvas.SetActive( true );
                            staticBgCanvas.GetComponent<Animator>().Play("Appear");
                            staticBg.sprite = _sprite;
                        }
                        StartCoroutine( DelaySequenceDone( sequenceDone.Count - 1, 1f ) );
                        break;

                    // Waits 1 second inline for the disappear animation, deactivates the canvas,
                    // then holds the group for one more second.
                    case CutSceneSequenceType.HideStaticBackground:
                        sequenceDone.Add( false );
                        staticBgCanvas.GetComponent<Animator>().Play( "Disappear" );
                        yield return new WaitForSeconds( 1f );
                        staticBgCanvas.SetActive( false );
                        StartCoroutine( DelaySequenceDone( sequenceDone.Count - 1, 1f ) );
                        break;
                }
            }

           

            // Polls every frame until every slot of this group is true; a group with no slots
            // moves on at once.
            while (sequenceDone.Contains( false ))
            {
                yield return null;
            }
            sequenceDone.Clear();

            // Checked only after the wait, so a failed task check still lets its whole group
            // finish.
            if(_stopCutScene)
            {
                break;
            }

        }

        // The vignette plays out even if it was never shown, for example in a scene with a single
        // group.
        blackVignetteAnim.Play( "Out" );
        yield return new WaitForSeconds( 0.5f );

        townUi.SetActive( true );
        cameraFollow.enabled = false;
        C_HomeState.ChangeHomeState( C_HomeState.HomeState.Home );

        if(OnCutSceneEnded != null)
        {
            OnCutSceneEnded( cutScene.id );
        }
    }

    /// <summary>
    /// Moves obj along x and z from its start to endTransform while keeping its starting height,
    /// and blends its Euler angles one component at a time. durationPassed is progress from 0 to 1:
    /// with a 2 second duration at 60 frames per second it grows by about 0.0083 per frame.
    /// Mathf.Lerp clamps the final overshoot past 1, so the end values are reached exactly.
    /// </summary>
    private IEnumerator MoveObject(GameObject obj, Transform endTransform, float _duration, int _sequenceIndex)
    {
        float durationPassed = 0;

        Vector3 startPoint = obj.transform.position;
        Vector3 startRot = obj.transform.eulerAngles;
        Vector3 endPoint = endTransform.position;
        Vector3 endRot = endTransform.eulerAngles;

        while (durationPassed < 1)
        {
            durationPassed += Time.deltaTime / _duration;

            float xPos = Mathf.Lerp( startPoint.x, endPoint.x, durationPassed );
            float zPos = Mathf.Lerp( startPoint.z, endPoint.z, durationPassed );
            obj.transform.position = new Vector3( xPos, startPoint.y, zPos );

            float xRot = Mathf.Lerp( startRot.x, endRot.x, durationPassed );
            float yRot = Mathf.Lerp( startRot.y, endRot.y, durationPassed );
            float zRot = Mathf.Lerp( startRot.z, endRot.z, durationPassed );
            obj.transform.eulerAngles = new Vector3( xRot, yRot, zRot );

            yield return null;
        }

        sequenceDone[_sequenceIndex] = true;
    }

    /// <summary>
    /// Sends the agent to the end point, then waits either for it to arrive or only for the given
    /// time before releasing the slot. In both cases the character is turned to the end rotation
    /// once it stops within its stopping distance.
    /// </summary>
    private IEnumerator MoveChar(NavMeshAgent _navMeshAgent, Transform _endTransform, int _sequenceIndex, CutSceneDuration _duration = null)
    {
        _navMeshAgent.SetDestination( _endTransform.position );

        //https://forum.unity.com/threads/navmeshpath-get-cornercount-getting-maximum-value-published-as-16-not-the-most-recent-number-or-even-0.386123/
        yield return new WaitForSeconds( 0.2f );

        if (_duration == null)
        {
            // Waits until the agent is within its stopping distance of the end point.
            while (_navMeshAgent.remainingDistance > _navMeshAgent.stoppingDistance)
            {
                yield return null;
            }
            _navMeshAgent.transform.eulerAngles = _endTransform.eulerAngles;

            sequenceDone[_sequenceIndex] = true;
        }
        else
        {
            // The slot is released after the fixed time, so the group can finish while the agent
            // is still walking; this same coroutine applies the rotation later.
            yield return new WaitForSeconds( _duration.Duration );
            sequenceDone[_sequenceIndex] = true;

            while (_navMeshAgent.remainingDistance > _navMeshAgent.stoppingDistance)
            {
                yield return null;
            }
            _navMeshAgent.transform.eulerAngles = _endTransform.eulerAngles;
        }
    }
    /// <summary>
    /// time grows by 2 per second, so zooming from the starting size to minViewSize takes 0.5
    /// seconds; for example, going from 10 to 6 the size is 8 after 0.25 seconds. The loop ends
    /// once the size is no longer above the minimum.
    /// </summary>
    private IEnumerator ZoomCamToMin()
    {
        float time = 0;
        float initialSize = townCamera.orthographicSize;

        while (townCamera.orthographicSize > minViewSize)
        {
            time += Time.deltaTime * 2f;
            townCamera.orthographicSize = Mathf.Lerp( initialSize, minViewSize, time );
            yield return null;
        }
    }


    #region Dialogue Event Handlers

    /// <summary>
    /// Any dialogue ending releases the tracked slot, and the id is ignored. Resetting the index to
    /// -1 tells the next Dialogue step that nothing is pending, and unsubscribing leaves at most
    /// one handler per dialogue.
    /// </summary>
    private void dialogueEnded_StopWaiting(string _id)
    {
        sequenceDone[currentDialogueSequenceDoneIndex] = true;
        currentDialogueSequenceDoneIndex = -1;
        C_Dialogue.OnDialogueEnded -= dialogueEnded_StopWaiting;
    }

    #endregion

    #region SpeechBubble Event Handlers

    /// <summary>
    /// Marks the slot of the most recent speech-bubble step.
    /// </summary>
    private void speechBubbleEnded_StopWaiting()
    {
        sequenceDone[currentSpeechBubbleSequenceDoneIndex] = true;
    }

    #endregion
    #endregion

    #region Coroutine Functions

    /// <summary>
    /// Shared timer for steps with a fixed or configured length: it waits the given number of
    /// seconds, then marks the slot.
    /// </summary>
    private IEnumerator DelaySequenceDone(int _sequenceDoneIndex, float _delay)
    {
        yield return new WaitForSeconds( _delay );
        sequenceDone[_sequenceDoneIndex] = true;
    }

    #endregion
}
