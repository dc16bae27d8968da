/*
 * Rebuilds a row of booster buttons each time the panel is enabled. It takes single-use or
 * multiple-use booster prefabs according to type, sorts them by name and skips any that Validate
 * rejects for the current session. A single-use panel also refills BoosterMenu.main's highlight
 * list with the buttons it creates, so the menu can toggle selection among exactly those.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Yurowm.GameCore;

[RequireComponent(typeof(LayoutGroup))]
public class BoosterPanel : MonoBehaviour
{
    [ContentSelector]
    public BoosterButton button;

    public Type type;

    private void OnEnable()
    {
        // Old buttons are removed first, so re-enabling the panel does not stack duplicates.
        transform.DestroyChilds();
        
        List<IBooster> boosters = Content.GetPrefabList<IBooster>(
            x => type == Type.SingleUse ? x is ISingleUseBooster : x is IMultipleUseBooster
        );
        // Sorting by name keeps the button order, and the highlight list order, stable between
        // rebuilds.
        boosters.Sort((x, y) => x.name.CompareTo(y.name));
        
        if (BoosterMenu.main && type == Type.SingleUse)
        {
            // Only a single-use panel clears the shared list, so a multiple-use panel enabled
            // alongside it leaves those highlights intact.
            BoosterMenu.main.boosterHighlights.Clear();
        }
        
        foreach (IBooster prefab in boosters)
        {
            if (!Validate(prefab)) continue;

            BoosterButton instance = Content.GetItem<BoosterButton>(button.name);
            instance.SetPrefab(prefab);
            instance.icon.sprite = prefab.icon;
            instance.transform.SetParent(transform);
            instance.transform.Reset();

            if (prefab is ISingleUseBooster)
            {
                if (BoosterMenu.main)
                {
                    BoosterMenu.main.boosterHighlights.Add(instance.highlighted);
                }
                // Appending itemID gives each highlight object a distinct name per booster.
                instance.highlighted.name = instance.highlighted.name + "_" + prefab.itemID;
            }   
        }
    }
    
    /// <summary>
    /// The rule check runs first. A goal-exclusive booster then needs at least one compatible goal,
    /// so it fails when the session has no goals. Boosters with neither interface always pass.
    /// </summary>
    public static bool Validate(IBooster prefab)
    {
        if (prefab is ILevelRuleExclusive && !(prefab as ILevelRuleExclusive).IsCompatibleWith(SessionInfo.current.rule))
            return false;
        if (prefab is IGoalExclusive)
        {
            foreach (ILevelGoal goal in SessionInfo.current.GetGoals())
            {
                if ((prefab as IGoalExclusive).IsCompatibleWithGoal(goal))
                {
                    return true;
                }
            }
            return false;
        }
        return true;
    }

    public enum Type
    {
        SingleUse,
        MultipleUse
    }
}
