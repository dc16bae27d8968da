/*
 * Controls one dialogue portrait slot, tied to a fixed SlotPosition, that shows a character's
 * model. Initialise replaces any earlier model with a new instance of the character's prefab and
 * finds its animator and face controller. The later animation calls depend on that step, and Focus
 * and Hide change the slot's scale and name label.
 */
#region

using NS_Dialogue;
using NS_DialogueCharacter;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class DialogueCharacterPortrait : MonoBehaviour
{
    #region Fields and Properties

    [SerializeField]
    private SlotPosition position;

    [SerializeField]
    private GameObject nameGo;

    [SerializeField]
    private Text nameText;

    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private Transform modelParent;

    private GameObject model;

    private Animator modelAnimator;
    private FaceController faceController;

    private Animator townModelAnimator;

    public D_DialogueCharacter CharacterRef { get; private set; }
    public SlotPosition Position => position;

    #endregion

    #region Type | Function()

    /// <summary>
    /// A null character hides the slot. Any earlier model is destroyed on every call, so the slot
    /// never holds two models.
    /// </summary>
    public void Initialise(D_DialogueCharacter _character)
    {
        CharacterRef = _character;

        nameGo.SetActive(false);
        townModelAnimator = null;

        if (model != null)
        {
            Destroy(model);
            faceController = null;
            modelAnimator = null;
        }

        if (CharacterRef != null)
        {
            nameText.text = CharacterRef.Name;
            rectTransform.localScale = new Vector3(1f, 1f, 1f);
            if (_character.ModelPrefab != null)
            {
                model = Instantiate(_character.ModelPrefab, modelParent);

                Transform[] modelElements = model.GetComponentsInChildren<Transform>(true);
                foreach (Transform item in modelElements)
                {
                    // Moves every child, inactive ones included, to layer 5, Unity's built-in UI
                    // layer.
                    item.gameObject.layer = 5;
                }

                modelAnimator = model.GetComponentInChildren<Animator>();
                faceController = model.GetComponent<FaceController>();
            }

            if (_character.TownModel != null)
            {
                // Stored so that portrait animations can be mirrored on the character's town model
                // when allowed.
                townModelAnimator = _character.TownModel.GetComponentInChildren<Animator>();
            }

            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void ChangePortraitArt(Sprite _sprite)
    {
    }

    /// <summary>
    /// Needs a model from Initialise, or modelAnimator is null. CrossFade takes a state name, so
    /// the clip name must match an animator state, and the blend lasts 0.05 seconds.
    /// </summary>
    public void AnimatePortrait(AnimationClip _animationClip, bool _overrideTownModelAnimator)
    {
        modelAnimator.CrossFade(_animationClip.name, 0.05f);

        if (townModelAnimator != null && _overrideTownModelAnimator)
        {
            townModelAnimator.CrossFade(_animationClip.name, 0.05f);
        }
    }

    /// <summary>
    /// Passes the clip's name to the FaceController found on the model root.
    /// </summary>
    public void AnimateFace(AnimationClip _animationClip)
    {
        faceController.ChangeFace(_animationClip.name);
    }

    /// <summary>
    /// Enlarges the slot to 1.2 scale and shows the name label.
    /// </summary>
    public void Focus()
    {
        rectTransform.localScale = new Vector3(1.2f, 1.2f, 1f);
        nameGo.SetActive(true);
    }

    /// <summary>
    /// Shrinks the slot to 0.8 scale and hides the name label. Initialise resets the scale to 1.
    /// </summary>
    public void Hide()
    {
        rectTransform.localScale = new Vector3(0.8f, 0.8f, 1f);
        nameGo.SetActive(false);
    }

    #endregion
}
