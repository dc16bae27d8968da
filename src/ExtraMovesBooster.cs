/*
 * Grants extra moves as a single-use booster, one every 0.2 seconds, either at once or when a
 * flying effect reaches the move counter; the coroutine ends only after every move has been added.
 */
using System.Collections;
using UnityEngine;
using Yurowm.GameCore;

internal class ExtraMovesBooster : ISingleUseBooster 
{
    [ContentSelector]
    public NodeEffect effect;
    public int movesCount = 5;
    
    public override string FirstMessage()
    {
        return MonoBehaviourAssistant<LocalizationAssistant>.main[FirstMessageLocalizedKey()];
    }

    public override IEnumerator Logic()
    {
        int count = movesCount;
        
        yield return new WaitForSeconds(0.1f);
        
        // Counts moves not yet added; the effect callbacks close over it, so it can drop after the
        // emit loop finishes.
        int pending = count;
        
        while (count > 0)
        {
            count--;
            if (effect)
            {
                var instance = Content.Emit(effect);
                instance.transform.SetParent(MonoBehaviourAssistant<FieldAssistant>.main.sceneFolder);
                instance.transform.Reset();
                instance.transform.position = MonoBehaviourAssistant<SessionAssistant>.main.singleBoosterSpawnPoint.transform.position;
                instance.SetTarget(MonoBehaviourAssistant<SessionAssistant>.main.moveCounter.transform);
                // The move is credited on arrival, not on emission.
                instance.onReach = () =>
                {
                    SessionInfo.current.AddMove();
                    pending--;
                };
                instance.Play();
            }
            else
            {
                SessionInfo.current.AddMove();
                pending--;
            }
            
            yield return new WaitForSeconds(0.2f);
        }
        
        // With movesCount 5 and an effect set, the loop emits five effects, then this waits frame
        // by frame for all five arrivals.
        while (pending > 0)
            yield return 0;
    }
}
