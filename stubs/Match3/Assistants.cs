// Stand-in for the match-3 engine's assistants: scene singletons, sound, localization, camera and the UI panel.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A scene singleton found on first use: SessionAssistant.main, MonoBehaviourAssistant<SessionAssistant>.main.
public class MonoBehaviourAssistant<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _main;
    public static T main
    {
        get
        {
            if (!_main) _main = FindObjectOfType<T>();
            return _main;
        }
    }
}

[RequireComponent(typeof(AudioSource))]
public class AudioAssistant : MonoBehaviour
{
    public static AudioAssistant Instance { get; private set; }

    // The sounds by name ("Click", "Cheer", ...); a name with no clip stays silent.
    public List<AudioClip> sounds = new List<AudioClip>();
    AudioSource source;

    void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    // The game's own sound setting, read from the saved SOUND_MUTE.
    public bool isSfxMute
    {
        get { return PlayerPrefs.GetInt("SOUND_MUTE", 0) == 1; }
    }

    public void ToggleAudio(bool _on)
    {
        source.mute = !_on;
    }

    public static void PlayOneShot(string _clip)
    {
        if (Instance) Instance.Play(_clip, 1f, 1f);
    }

    void Play(string _clip, float _volume, float _pitch)
    {
        AudioClip clip = sounds.Find(x => x.name == _clip);
        if (!clip || isSfxMute) return;
        source.pitch = _pitch;
        source.PlayOneShot(clip, _volume);
    }

    public void PlayCheerClip() { Play("Cheer", 1f, 1f); }
    public void PlayClickClip() { Play("Click", 1f, 1f); }
    public void PlayLevelBonusClip() { Play("LevelBonus", 1f, 1f); }
    public void PlayMenuOpen() { Play("MenuOpen", 1f, 1f); }
    public void PlayMenuClose() { Play("MenuClose", 1f, 1f); }
    public void PlayPlayButton() { Play("PlayButton", 1f, 1f); }
    public void PlayPurchase() { Play("Purchase", 1f, 1f); }
    public void PlayRewardOpenClip() { Play("RewardOpen", 1f, 1f); }
    public void PlayRewardRevealClip() { Play("RewardReveal", 1f, 1f); }
    public void PlayStarBarBust() { Play("StarBarBust", 1f, 1f); }
    public void PlayStarInClip() { Play("StarIn", 1f, 1f); }
    public void PlayYouWin() { Play("YouWin", 1f, 1f); }

    // Each coin sounds a little higher or lower, by up to _pitchSpread.
    public void PlayCoinCountingShot(float _volume = 1f, float _pitchSpread = 0f)
    {
        Play("CoinCounting", _volume, 1f + Random.Range(-_pitchSpread, _pitchSpread));
    }
}

public class LocalizationAssistant : MonoBehaviourAssistant<LocalizationAssistant>
{
    public List<string> languages = new List<string>();
    public string current_language;
    Dictionary<string, string> content = new Dictionary<string, string>();

    void Awake()
    {
        LearnLanguage(PlayerPrefs.GetString("LANGUAGE", languages[0]));
    }

    // The text of a key in the current language, or the key itself.
    public string this[string _key]
    {
        get
        {
            string text;
            return content.TryGetValue(_key, out text) ? text : _key;
        }
    }

    // A language's table is Resources/Localization/<language>.txt, one "key=text" a line; without one every key reads as itself.
    public void LearnLanguage(string _language)
    {
        current_language = _language;
        PlayerPrefs.SetString("LANGUAGE", _language);
        content.Clear();
        TextAsset table = Resources.Load<TextAsset>("Localization/" + _language);
        if (!table) return;
        foreach (string line in table.text.Split('\n'))
        {
            int split = line.IndexOf('=');
            if (split > 0) content[line.Substring(0, split)] = line.Substring(split + 1).Trim();
        }
    }
}

// Fits a field of fieldHeight units into the field area's share of the screen.
[RequireComponent(typeof(Camera))]
public class GameCamera : MonoBehaviourAssistant<GameCamera>
{
    public float fieldHeight = 9f;

    public void OnScreenResize()
    {
        GetComponent<Camera>().orthographicSize = fieldHeight / 2f * FieldArea.screen_size.y / FieldArea.size.y;
    }
}

// A view or popup. Showing it plays its appear animation for animationTime; meanwhile uiAnimation counts it.
public class CPanel : MonoBehaviour
{
    public static int uiAnimation;
    public float animationTime = 0.3f;
    public bool isPlaying { get; private set; }

    public void SetVisible(bool _visible)
    {
        gameObject.SetActive(_visible);
        if (_visible) StartCoroutine(Appear());
    }

    IEnumerator Appear()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            uiAnimation++;
        }
        yield return new WaitForSeconds(animationTime);
        StopPlaying();
    }

    void OnDisable()
    {
        StopPlaying();
    }

    void StopPlaying()
    {
        if (!isPlaying) return;
        isPlaying = false;
        uiAnimation--;
    }
}
