/*
 * Runs the startup sequence for the title screen. It keeps the screen awake, and when the stored
 * wipe index differs from the serialized one it clears all PlayerPrefs. It then plays the intro
 * video once, or goes straight to the menu. The menu reveal is the same on every path: the
 * Facebook button appears only when the user is not logged in, the title sound comes at 0.75 s,
 * the starburst at 0.85 s, and then background music starts.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using Facebook.Unity;
public class CutSceneController : MonoBehaviour
{
    [SerializeField] private int           wipeIndex;
    
    [SerializeField] private VideoPlayer   videoPlayer;
    [SerializeField] private GameObject    videoPlayerObj;
    [SerializeField] private RawImage      videoPlayerRawImage;

    [SerializeField] private GameObject    menuBackground;
    [SerializeField] private GameObject    facebookButton;

    [SerializeField] private ParticleSystem starbust;
    
    [SerializeField] private AudioSource   bgm;

    [SerializeField] private bool          skipIntroVideo;

    [SerializeField] private GameObject    calsazaSplashScreen;

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Changing wipeIndex clears every saved pref, including INTRO_WATCHED, so the intro plays
        // again after a wipe.
        if (PlayerPrefs.GetInt("WIPE_INDEX", 0) != wipeIndex)
        {
            PlayerPrefs.DeleteAll();
            // The index is written again after DeleteAll, since DeleteAll removes it too.
            PlayerPrefs.SetInt("WIPE_INDEX", wipeIndex);
            PlayerPrefs.Save();
        }
            
        StartCoroutine(StartCorou());
    }

    private System.Collections.IEnumerator StartCorou()
    {
        if (skipIntroVideo)
        {
			Debug.Log("Facebook Login Status : " + FB.IsLoggedIn);
            facebookButton.SetActive(!FB.IsLoggedIn);
            menuBackground.SetActive(true);
            // Invoke looks the methods up by name, so these strings must match the method names
            // below.
            Invoke("PlayTitleAppearClip", 0.75f);
            Invoke("Starbust", 0.85f);
            bgm.Play();
            
            yield break;
        }
        
        // INTRO_WATCHED is set only after the video ends, so quitting mid-video shows it again on
        // the next launch.
        if (PlayerPrefs.GetInt("INTRO_WATCHED", 0) == 0)
        {
            StartCoroutine(PlayVideoCorou());
        }
        else
        {
            facebookButton.SetActive(!FB.IsLoggedIn);
            menuBackground.SetActive(true);
			Invoke("PlayTitleAppearClip", 0.75f);
            Invoke("Starbust", 0.85f);
            bgm.Play();
        }
    }

    void Starbust()
    {
        starbust.Play();
    }

    private System.Collections.IEnumerator PlayVideoCorou()
    {
        videoPlayer.Play();
        videoPlayerRawImage.SizeToParent();

        yield return new WaitForSeconds((float)videoPlayer.clip.length);

        videoPlayer.Stop();
        
        facebookButton.SetActive(!FB.IsLoggedIn);
        menuBackground.SetActive(true);
        
		Invoke("PlayTitleAppearClip", 0.75f);
        PlayerPrefs.SetInt("INTRO_WATCHED", 1);

        // This matches the 0.85 s Starbust delay used on the other paths.
        yield return new WaitForSeconds(0.85f);
        
        starbust.Play();

        videoPlayerObj.SetActive(false);
        
        bgm.Play();
    }

    private void PlayTitleAppearClip()
    {
        S_Audio.Instance.PlayTitleAppearClip();
    }
}
