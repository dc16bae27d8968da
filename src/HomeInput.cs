using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

/// <summary>
/// Persistent singleton that turns taps into walk-to-prop moves and one-finger drags or two-finger
/// pinches into camera pan and zoom, but only while the home state is Home.
/// </summary>
public class C_HomeInput : MonoBehaviour
{
    public static C_HomeInput Instance { get; private set; }

    [SerializeField]
    private float cameraAcceleration;
    [SerializeField]
    private Vector2 minMaxSpeed;
    [SerializeField]
    private Vector2 minMaxPositionX;
    [SerializeField]
    private Vector2 minMaxPositionZ;

    [Header("Camera Zoom")]

    [SerializeField]
    private float orthoZoomSpeed;
    [SerializeField]
    private Vector2 orthoMinMaxZoom;
    [SerializeField]
    private float persZoomSpeed;
    [SerializeField]
    private Vector2 persMinMaxZoom;

    [Header("Character Movement")]

    [SerializeField]
    private NavMeshAgent mainCharacter;
    [SerializeField]
    private NavMeshAnimController mainCharacterAnimController;
    [SerializeField]
    private BettyIdleController bettyIdle;
    [SerializeField]
    private Animator bettyAnim;
    [SerializeField]
    private LayerMask interactable;

    [Header("Camera Movement")]

    [SerializeField]
    private float cameraMoveSpeed = 5f;
    [SerializeField]
    private float dragThreshold = 30;

    private Transform trTownCamera;
    private Camera townCamera;

    private Vector2 touchStartPos;
    private Vector2 currentTouchPos;
    private Vector2 previousTouchPos;
    private bool draggedPassThreshold;
    private bool inputEnabled;

    private Vector3 origin;
    private Vector3 difference;
    private bool drag = false;

    private InteractableItem lastInteractableItem;
    private bool reachedItem;

    private void Awake()
    {
        // The first instance survives scene loads and later copies destroy themselves before
        // they subscribe below.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // Input starts disabled and is only switched on by a state change event, so a change
        // raised before this subscription is never seen.
        C_HomeState.OnHomeStateChanged += Toggle;
        mainCharacterAnimController.OnReachDestinationEvent += OnReachInteractableItem;
    }

    // Start is called before the first frame update
    void Start()
    {
        townCamera = CameraHolder.Instance.townCamera;
        trTownCamera = townCamera.transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Zoom and tap handling are skipped entirely in Standby, and the drag flag is left as it
        // was.
        if (!inputEnabled) return;


        // Pinch to zoom
        if (Input.touchCount == 2)
        {
            // multi-touch, pinching
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            if (townCamera.orthographic)
            {
                // ... change the orthographic size based on the change in distance between the touches.
                townCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

                // Keep the orthographic size within the configured zoom range.
                townCamera.orthographicSize = Mathf.Clamp(townCamera.orthographicSize, orthoMinMaxZoom.x, orthoMinMaxZoom.y);
            }
            else
            {
                // Otherwise change the field of view based on the change in distance between the touches.
                townCamera.fieldOfView += deltaMagnitudeDiff * persZoomSpeed;

                // Keep the field of view within the configured zoom range.
                townCamera.fieldOfView = Mathf.Clamp(townCamera.fieldOfView, persMinMaxZoom.x, persMinMaxZoom.y);
            }
        }

        // Move to clicked interactable item
        if (TouchDetect.TouchEnd())
        {
            // A release that ended a drag is not treated as a tap; this branch only clears the
            // flag so the next touch starts fresh.
            if (!draggedPassThreshold)
            {
                // Click/tap anywhere
                if (!EventSystem.current.IsPointerOverGameObject()) // Check if touch position is on canvas
                {
                    // For clicking interactable items
                    Ray ray = TouchDetect.RayFromScreenToTouchPosition(trTownCamera.GetComponent<Camera>());
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit, Mathf.Infinity, interactable))
                    {
                        // If clicked collidder has an InteractableItem component
                        InteractableItem interactableItem = hit.collider.GetComponent<InteractableItem>();

                        // Tapping the same item again only replays the speech once the character
                        // has arrived, and it never resends the destination.
                        if (lastInteractableItem == interactableItem)
                        {
                            // Clicking the interactable item again
                            if (reachedItem)
                            {
                                OnReachInteractableItem();
                            }
                        }
                        else
                        {
                            // Clicking another interactable item
                            reachedItem = false;
                            // A hit collider without an InteractableItem still becomes the last
                            // item as null, so nothing moves and the next tap on a real item
                            // counts as new.
                            lastInteractableItem = interactableItem;
                            if (lastInteractableItem != null)
                            {
                                // Replaces hit.point
                                if (lastInteractableItem.movePoint != null)
                                {
                                    mainCharacter.SetDestination(lastInteractableItem.movePoint.position);
                                }
                                else
                                {
                                    mainCharacter.SetDestination(hit.point);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Just go back to false after releasing touch
                draggedPassThreshold = false;
            }
        }
    }

    private void OnReachInteractableItem()
    {
        // Arrival events while input is disabled are dropped, so reachedItem stays false and a
        // later repeat tap will not speak.
        if (!inputEnabled) return;

        if (lastInteractableItem != null)
        {
            reachedItem = true;

            // Random.Range with int bounds excludes the upper bound, so any message index is
            // valid; an empty messages array makes the index out of range.
            C_SpeechBubble.Instance.ShowSpeechBubble("Betty", lastInteractableItem.messages[Random.Range(0, lastInteractableItem.messages.Length)]);

            if (lastInteractableItem.movePoint != null)
            {
                // Facing copies the move point's rotation so the character faces the prop as set
                // up in the scene.
                mainCharacter.transform.eulerAngles = lastInteractableItem.movePoint.eulerAngles;
            }

            if (lastInteractableItem.animationClip != null)
            {
                bettyAnim.CrossFade(lastInteractableItem.animationClip.name, 0.1f);
            }
        }
    }

    private IEnumerator BettyBackToIdle(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        bettyAnim.CrossFade("BreathingIdle", 0.1f);
    }

    // Use LateUpdate to fit camera control
    private void LateUpdate()
    {
        if (!inputEnabled) return;

        // Move camera upon drag
        if (TouchDetect.TouchStart())
        {
            touchStartPos = TouchDetect.TouchPosition;
            currentTouchPos = touchStartPos;
            previousTouchPos = touchStartPos;

            // Every new touch restarts panning at the minimum speed.
            cameraMoveSpeed = minMaxSpeed.x;
        }

        // Two-finger touches are left to the pinch zoom, so panning and zooming never run in the
        // same frame.
        if (Input.touchCount < 2 && TouchDetect.Touching())
        {
            currentTouchPos = TouchDetect.TouchPosition;

            // Either axis passing the threshold marks a drag, so its release is not taken as a
            // tap. With a threshold of 30, a 100 px horizontal and 10 px vertical drag is a drag.
            if (!draggedPassThreshold && (Mathf.Abs(currentTouchPos.x - touchStartPos.x) > dragThreshold
                || Mathf.Abs(currentTouchPos.y - touchStartPos.y) > dragThreshold))
            {
                draggedPassThreshold = true;
            }

            // Delta is measured from the previous frame, not the touch start, so the pan follows
            // finger motion frame by frame.
            Vector2 touchDelta = currentTouchPos - previousTouchPos;

            if (touchDelta != Vector2.zero)
            {
                // Speed grows with each moving frame up to minMaxSpeed.y and falls back to the
                // minimum the moment the finger stops.
                cameraMoveSpeed = Mathf.Clamp(cameraMoveSpeed + cameraAcceleration * Time.deltaTime, minMaxSpeed.x, minMaxSpeed.y);
                // Screen axes map to diagonal world axes: screen x adds to both world x and z,
                // screen y subtracts from x and adds to z, which suits a camera turned 45 degrees
                // about the vertical.
                trTownCamera.position = new Vector3(trTownCamera.position.x - touchDelta.y * cameraMoveSpeed * Time.deltaTime + touchDelta.x * cameraMoveSpeed * Time.deltaTime,
                    trTownCamera.position.y,
                    trTownCamera.position.z + touchDelta.y * cameraMoveSpeed * Time.deltaTime + touchDelta.x * cameraMoveSpeed * Time.deltaTime);

                // The clamp runs after the move, so the camera can never rest outside the
                // configured X and Z bounds.
                trTownCamera.position = new Vector3(Mathf.Clamp(trTownCamera.position.x, minMaxPositionX.x, minMaxPositionX.y),
                    trTownCamera.position.y,
                    Mathf.Clamp(trTownCamera.position.z, minMaxPositionZ.x, minMaxPositionZ.y));
            }
            else
            {
                cameraMoveSpeed = minMaxSpeed.x;
            }

            previousTouchPos = currentTouchPos;
        }
    }

    /// <summary>
    /// Only Home enables input; any other state leaves the flag unchanged.
    /// </summary>
    private void Toggle(C_HomeState.HomeState _homeState)
    {
        switch (_homeState)
        {
            case C_HomeState.HomeState.Home:
                inputEnabled = true;
                break;
            case C_HomeState.HomeState.Standby:
                inputEnabled = false;
                break;
        }
    }
}

/// <summary>
/// Global home state that starts in Standby and notifies listeners on every change, even if the new
/// state equals the old one.
/// </summary>
public static class C_HomeState
{
    public enum HomeState
    {
        Home,
        Standby
    };
    private static HomeState currentState = HomeState.Standby;
    public delegate void HomeStateChanged(HomeState _newState);
    public static event HomeStateChanged OnHomeStateChanged;

    public static HomeState CurrentState
    {
        get { return currentState; }
    }

    public static void ChangeHomeState(HomeState _newState)
    {
        currentState = _newState;

        if (OnHomeStateChanged != null) OnHomeStateChanged(_newState);
    }
}
