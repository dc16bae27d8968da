/*
 * Shows a cat's stored name and lets the player rename it through the shared C_InputField dialog,
 * writing the new name under the PlayerPrefs key catNamePPKey. CatUnlocked decides availability
 * from a task's completed count or, failing that flag, the saved rescue index.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatRenameListing : MonoBehaviour
{
    [Header("Some cats check for certain tasks to complete.")]
    public bool checkForTask;
    public string taskId;
    public int taskRequiredProgress;

    [Header("Some cats check for rescue events to complete.")]
    public bool checkForRescueEvent;
    public int rescueIndex;

    public string catNamePPKey;
    public Text catName;

    /// <summary>
    /// Static, so all listings share one registered handler, owned by whichever listing opened the
    /// dialog last.
    /// </summary>
    private static C_InputField.ConfirmEvent renameHandler;

    public bool CatUnlocked
    {
        get 
        {
            // The task check wins when both flags are set; with neither set, it logs and counts as
            // locked.
            if (checkForTask)
            {
                if (DB_Task.Instance.GetTask(taskId).completed >= taskRequiredProgress)
                {
                    return true;
                }

                return false;
            }
            else if (checkForRescueEvent)
            {
                // Strictly greater: rescueIndex 2 unlocks once the saved index reaches 3.
                if (PlayerPrefs.GetInt("CURRENT_RESCUE_INDEX", 0) > rescueIndex)
                {
                    return true;
                }

                return false;
            }
            else
            {
                Debug.Log("Cat listing have no checking condition!", gameObject);
                return false;
            }
        }
    }

    void OnEnable() {
        catName.text = PlayerPrefs.GetString(catNamePPKey);
    }

    public void OpenRenamePanel()
    {
        // Replaces the handler of a rename opened earlier and not yet confirmed; C_InputField
        // drops its handlers after each confirm, so only this listing's cat is renamed.
        C_InputField.Instance.OnConfirmEvent -= renameHandler;
        renameHandler = (string _inputText) =>
        {
            PlayerPrefs.SetString(catNamePPKey, _inputText);
            catName.text = PlayerPrefs.GetString(catNamePPKey);
        };
        C_InputField.Instance.OnConfirmEvent += renameHandler;

        // Both dialog texts embed the name currently stored under catNamePPKey.
        C_InputField.Instance.Show("Rename " + PlayerPrefs.GetString(catNamePPKey), "Give " + PlayerPrefs.GetString(catNamePPKey) + " a new name.");
    }
}
