// Stand-in for the match-3 engine's levels: level designs, goals and their counters, the session of a level in play.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum ItemColor { Blue, Red, Yellow, Green, Orange, Purple }

public enum StarType { First, Second, Third }

public enum PreviewType { Current, Selected }

public class LevelGoalInfo
{
    public ILevelGoal prefab;
    public ItemColor color;
    public int count;
}

// There are no level files: a level's values come from its number.
public class LevelDesign
{
    public static LevelDesign selected;
    static readonly Color[] colors = { Color.blue, Color.red, Color.yellow, Color.green, new Color(1f, 0.5f, 0f), new Color(0.5f, 0f, 0.5f) };

    public int number;
    public int moves;
    public int firstStarScore;
    public int secondStarScore;
    public int thirdStarScore;
    public Color color;
    public List<LevelGoalInfo> goals = new List<LevelGoalInfo>();

    public LevelDesign(int _number)
    {
        number = _number;
        moves = 20 + _number % 3 * 5;
        firstStarScore = 1000 + 100 * _number;
        secondStarScore = 2 * firstStarScore;
        thirdStarScore = 3 * firstStarScore;
        color = colors[_number % colors.Length];
        foreach (ILevelGoal goal in Content.GetPrefabList<ILevelGoal>(x => true))
            goals.Add(new LevelGoalInfo { prefab = goal, color = (ItemColor)(_number % colors.Length), count = 10 + _number % 10 });
    }
}

public static class LevelAssistant
{
    // Opens the pre-level view of level _number.
    public static void SelectDesign(int _number)
    {
        LevelDesign.selected = new LevelDesign(_number);
        SessionInfo.current = new SessionInfo(LevelDesign.selected);
        SessionAssistant.main.ShowView(SessionAssistant.main.preLevelView);
    }
}

public class SessionInfo
{
    public static SessionInfo current;

    public LevelDesign design;
    public int level;
    public string rule = "Moves";
    public IBooster mBooster;
    public bool boosterSelected;
    public int moves;
    int score;
    Dictionary<ILevelGoal, int> targets = new Dictionary<ILevelGoal, int>();

    public SessionInfo(LevelDesign _design)
    {
        design = _design;
        level = _design.number;
        moves = _design.moves;
        foreach (LevelGoalInfo goal in _design.goals)
            targets[goal.prefab] = goal.count;
    }

    public List<ILevelGoal> GetGoals()
    {
        return new List<ILevelGoal>(targets.Keys);
    }

    // What is left to collect of a goal.
    public int GetTarget(ILevelGoal _goal)
    {
        return targets[_goal];
    }

    public int GetScore()
    {
        return score;
    }

    public void AddMove()
    {
        moves++;
        SessionAssistant.main.moveCounter.text = moves.ToString();
    }

    // The board's result of a win: every target collected, and a score of the first star's score
    // plus a tenth of it for each move left (10 moves left reach the second star, 20 the third).
    public void Complete(int _movesLeft)
    {
        moves = _movesLeft;
        score = design.firstStarScore * (10 + _movesLeft) / 10;
        foreach (ILevelGoal goal in GetGoals())
        {
            targets[goal] = 0;
            goal.ForceUpdateCounters();
        }
    }
}

// A goal of Content: collect chips of a colour. It shows itself with copies of its counter prefab.
public class ILevelGoal : MonoBehaviour
{
    public TargetCounter counter;
    List<TargetCounter> subscribers = new List<TargetCounter>();

    public List<TargetCounter> GetCurrentCounters(SessionInfo _session)
    {
        LevelGoalInfo info = _session.design.goals.Find(x => x.prefab == this);
        return new List<TargetCounter> { EmitCounter(info.color, _session.GetTarget(this)) };
    }

    public List<TargetCounter> GetPreviewCounters(ILevelGoal _goal, LevelDesign _design, LevelGoalInfo _info, PreviewType _type)
    {
        int count = _type == PreviewType.Current ? SessionInfo.current.GetTarget(_goal) : _info.count;
        return new List<TargetCounter> { _goal.EmitCounter(_info.color, count) };
    }

    public void SubsribeToUpdate(TargetCounter _counter)
    {
        subscribers.Add(_counter);
    }

    public void ForceUpdateCounters()
    {
        subscribers.RemoveAll(x => !x);
        foreach (TargetCounter subscriber in subscribers)
            subscriber.SetCount(SessionInfo.current.GetTarget(this));
    }

    TargetCounter EmitCounter(ItemColor _color, int _count)
    {
        TargetCounter item = Content.Emit(counter);
        item.color = _color;
        TargetCounterColor colored = item as TargetCounterColor;
        if (colored) colored.color = _color;
        item.SetCount(_count);
        return item;
    }
}

public class TargetCounter : MonoBehaviour
{
    public ItemColor color;
    public Text label;

    public void SetCount(int _count)
    {
        label.text = _count.ToString();
    }
}

// Marks the chip images of a counter.
public class SetSpriteColor : MonoBehaviour
{
}
