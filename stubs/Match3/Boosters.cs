// Stand-in for the match-3 engine's boosters: booster prefabs, their buttons, running them, and the flying effect.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class IBooster : MonoBehaviour
{
    public ItemID itemID;
    public Sprite icon;
    // The shop's offer when none are left.
    public int price = 300;
    public int amount = 3;

    public abstract string FirstMessage();

    protected string FirstMessageLocalizedKey()
    {
        return "Booster_" + itemID + "_FirstMessage";
    }

    public abstract IEnumerator Logic();
}

public abstract class ISingleUseBooster : IBooster
{
}

public abstract class IMultipleUseBooster : IBooster
{
}

// A booster used on a chip the player taps (a hammer). The stand-in has no board: picked, it waits until cancelled.
public class TapBooster : IMultipleUseBooster
{
    public override string FirstMessage()
    {
        return LocalizationAssistant.main[FirstMessageLocalizedKey()];
    }

    public override IEnumerator Logic()
    {
        yield break;
    }
}

public interface ILevelRuleExclusive
{
    bool IsCompatibleWith(string _rule);
}

public interface IGoalExclusive
{
    bool IsCompatibleWithGoal(ILevelGoal _goal);
}

[RequireComponent(typeof(Button))]
public class BoosterButton : MonoBehaviour
{
    public Image icon;
    public GameObject highlighted;
    public Animator animator;
    internal IBooster prefab;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void SetPrefab(IBooster _prefab)
    {
        prefab = _prefab;
        name = name + "_" + _prefab.itemID;
    }

    // With none left the shop offers it; in the booster menu it is picked for the level; in a level it is used.
    void OnClick()
    {
        if (CurrentUser.main[prefab.itemID] <= 0)
            ShopPanel.Instance.ShowShopPanel(prefab.name, prefab.itemID, prefab.icon, prefab.price, prefab.amount);
        else if (GetComponentInParent<BoosterMenu>())
            BoosterMenu.main.HighlightBooster(highlighted, prefab);
        else
            BoosterAssistant.main.Use(this);
    }
}

public class BoosterAssistant : MonoBehaviourAssistant<BoosterAssistant>
{
    // A single-use booster is paid and runs at once. A multiple-use one is picked and waits for
    // the board (which the stand-in has not), until cancelled.
    public void Use(BoosterButton _button)
    {
        if (_button.prefab is ISingleUseBooster)
        {
            Run(_button.prefab);
            return;
        }
        SessionAssistant session = SessionAssistant.main;
        session.currentMBoosters = new List<BoosterButton>(FindObjectsOfType<BoosterButton>()).FindAll(x => x.prefab is IMultipleUseBooster);
        session.currentMBooster = _button;
        _button.animator.Play("Selected");
        SessionInfo.current.mBooster = _button.prefab;
        StartCoroutine(BoosterUI.Instance.Show());
    }

    public void Run(IBooster _booster)
    {
        CurrentUser.main[_booster.itemID]--;
        UserUtils.WriteProfileOnDevice(CurrentUser.main);
        ItemCounter.RefreshAll();
        StartCoroutine(RunLogic(_booster));
    }

    IEnumerator RunLogic(IBooster _booster)
    {
        SessionInfo.current.mBooster = _booster;
        yield return StartCoroutine(BoosterUI.Instance.Show());
        yield return StartCoroutine(_booster.Logic());
        yield return StartCoroutine(BoosterUI.Instance.Hide());
        SessionInfo.current.mBooster = null;
    }

    public void Cancel()
    {
        SessionInfo.current.mBooster = null;
        StartCoroutine(BoosterUI.Instance.Hide());
    }
}

// Flies from where it is to its target in duration seconds, then calls onReach and is gone.
public class NodeEffect : MonoBehaviour
{
    public float duration = 0.5f;
    public System.Action onReach;
    Transform target;

    public void SetTarget(Transform _target)
    {
        target = _target;
    }

    public void Play()
    {
        StartCoroutine(Fly());
    }

    IEnumerator Fly()
    {
        Vector3 start = transform.position;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(start, target.position, time / duration);
            yield return null;
        }
        transform.position = target.position;
        if (onReach != null) onReach();
        Destroy(gameObject);
    }
}
