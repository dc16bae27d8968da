/*
 * Builds preview counters without subscribing them to goal updates. Goals come from the running
 * session when type is Current, and otherwise from the content prefabs that the selected level's
 * goals reference.
 */
using System.Collections.Generic;
using System.Linq;
using Yurowm.GameCore;

public class TargetPanelPreview : TargetPanel
{
    public PreviewType type;

    public override List<TargetCounter> EmitCounters()
    {
        List<TargetCounter> counters = new List<TargetCounter>();
        
        List<ILevelGoal> goals;
        
        if (type == PreviewType.Current)
            goals = SessionInfo.current.GetGoals();
        else
            goals = Content.GetPrefabList<ILevelGoal>(
                m => LevelDesign.selected.goals.Contains(n => n.prefab == m));

        foreach (ILevelGoal goal in goals)
        {
            // FirstOrDefault gives null when no goal entry of the selected level matches this
            // prefab.
            LevelGoalInfo info =
                LevelDesign.selected.goals.FirstOrDefault(x => x.prefab.EqualContent(goal));
            
            counters.AddRange(goal.GetPreviewCounters(goal, LevelDesign.selected, info, type));
        }
        
        return counters;
    }
}
