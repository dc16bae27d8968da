/*
 * On each enable, destroys the existing children and rebuilds them from EmitCounters. Each counter
 * is placed under this transform at zero local position and unit scale.
 */
using System.Collections.Generic;
using Yurowm.GameCore;
using UnityEngine;

public class TargetPanel : MonoBehaviour
{
    private void OnEnable()
    {
        transform.AllChild(false).ForEach(x => Destroy(x.gameObject));
        
        List<TargetCounter> counters = EmitCounters();
        
        foreach (TargetCounter target in counters)
        {
            target.transform.SetParent(transform);
            target.transform.localPosition = Vector3.zero;
            target.transform.localScale = Vector3.one;
        }
    }

    public virtual List<TargetCounter> EmitCounters() 
    {
        List<TargetCounter> counters = new List<TargetCounter>();

        foreach (ILevelGoal goal in SessionInfo.current.GetGoals())
        {
            List<TargetCounter> cs = goal.GetCurrentCounters(SessionInfo.current);

            // Subscribing each counter comes before ForceUpdateCounters, so the counters receive
            // their first values at once.
            foreach (TargetCounter target in cs)
                goal.SubsribeToUpdate(target);

            counters.AddRange(cs);

            goal.ForceUpdateCounters();
        }
        
        return counters;
    }
}
