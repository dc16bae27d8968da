/*
 * Next and previous buttons cycle through the localization languages, wrapping at both ends, then
 * refresh all item counters.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelector : MonoBehaviour {

    public Button next, previous;

    void Awake ()
    {
		next.onClick.AddListener (delegate {
			Select (1);
		});

		previous.onClick.AddListener (delegate {
			Select (-1);
		});
	}

    void Select (int direction)
    {
        var index = LocalizationAssistant.main.languages.IndexOf (LocalizationAssistant.main.current_language);
        // Any positive direction steps forward one and anything else steps back one. Next from the
        // last language wraps to index 0, and previous from index 0 wraps to the last.
        index += direction > 0 ? 1 : -1;
        if (index >= LocalizationAssistant.main.languages.Count)
            index = 0;
        if (index < 0)
            index = LocalizationAssistant.main.languages.Count - 1;

        LocalizationAssistant.main.LearnLanguage(LocalizationAssistant.main.languages[index]);
        ItemCounter.RefreshAll();
    }
}
