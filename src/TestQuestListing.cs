/*
 * Test hooks driven by UI input fields: one completes a quest chosen by index and plays the
 * matching cut scene, and the other plays any cut scene id typed in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TestQuestListing : MonoBehaviour
{
    D_Task questRef;

    private DB_Task taskDb;
    private DB_Task TaskDb {
        get {
            if( taskDb == null ) {
                taskDb = DB_Task.Instance;
            }
            return taskDb;
        } }

    public void CompleteQuestFromInputField(InputField _inputField)
    {
        int questInt = -1;
        // Text that does not parse as an int is ignored, with no message.
        if (int.TryParse(_inputField.text, out questInt))
        {
            CompleteQuest(questInt);
        }
    }

    public void TestCutSceneFromInputField(InputField _inputField)
    {
        C_CutScene.Instance.StartCutScene(_inputField.text);
    }

    void CompleteQuest(int _questIndex)
    {
        // Indexes outside the task list do nothing.
        if (_questIndex >= 0 && _questIndex < TaskDb.Tasks.Count)
        {
            questRef = TaskDb.Tasks[_questIndex];

            // A fully completed quest is reset to 0 first, so repeated calls cycle through its
            // parts again.
            if (questRef.FullCompleted)
            {
                questRef.completed = 0;
            }

            questRef.completed++;
            DB_Task.Instance.SaveTaskState();
            int partCount = questRef.starCosts.Length;
            // Example: with three star costs and completed now 2, the id gets the suffix _2; a
            // quest with a single star cost uses its bare id.
            string cutSceneId = questRef.id + ((partCount != 1) ? "_" + questRef.completed : string.Empty);
            C_CutScene.Instance.StartCutScene(cutSceneId);
        }
    }
}
