/*
 * Title builds the Title scene in one call: camera, event system, audio, the Facebook service, the
 * scene loader, the splash and intro videos, and the menu buttons. Game builds the shared roots
 * (canvas, town and town camera) plus currency, runs the parts in a fixed order with LevelsFirst
 * first and Levels last, and both methods end with Kit.Finish.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;

/// <summary>
/// The Title and Game scenes, built in code as the scene files held them. The Game scene is built in parts, one a file
/// (home story, home life, shops, levels), which share the canvas, the town and its camera.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Set by Game before any part runs; every part places its objects under these.
    /// </summary>
    static Transform canvas, town;
    static Camera townCamera;

    #region Title
    public static void Title()
    {
        Kit.Add<Camera>(Kit.Obj("Main Camera")).tag = "MainCamera";
        Kit.Add<EventSystem>(Kit.Obj("EventSystem"));
        // The Title canvas is a local variable; the canvas field belongs only to the Game scene.
        Transform ui = Kit.Obj("Canvas").transform;

        GameObject audio = Kit.Obj("S_Audio");
        AudioSource music = Kit.Add<AudioSource>(Kit.Obj("Music", audio), "clip", Kit.Asset<AudioClip>("title music"));
        Kit.Add<S_Audio>(audio, "music", music, "sfx", Kit.Add<AudioSource>(Kit.Obj("Sfx", audio)),
            "musicVolume", 1f, "sfxVolume", 1f);
        S_Facebook fb = Kit.Add<S_Facebook>(Kit.Obj("S_Facebook"));

        // Starts hidden; SceneLoader receives it along with its loading bar image.
        GameObject loadingScreen = Kit.Obj("LoadingScreen", ui, false);
        SceneLoader loader = Kit.Add<SceneLoader>(Kit.Obj("SceneLoader"), "loadingScreen", loadingScreen,
            "loadingBar", Kit.Add<Image>(Kit.Obj("LoadingBar", loadingScreen)));

        GameObject splash = Kit.Obj("Splash", ui);
        Kit.Add<SplashVideo>(splash, "videoPlayer", Kit.Add<VideoPlayer>(splash, "clip", Kit.Asset<VideoClip>("splash")),
            "audioSource", Kit.Add<AudioSource>(splash, "clip", Kit.Asset<AudioClip>("splash")), "sceneLoader", loader,
            "videoRenderTexture", Kit.Obj("SplashRenderTexture", splash, false));

        // The intro fills the screen; its image shows the video's 1920 x 1080 frames.
        GameObject intro = Kit.Obj("IntroVideo", ui);
        // The size is taken from Screen at the moment the scene is built.
        Kit.Add<RectTransform>(intro, "sizeDelta", new Vector2(Screen.width, Screen.height));
        GameObject menu = Kit.Obj("MenuBackground", ui, false);
        GameObject facebook = Kit.Button("Facebook", ui, null, false).gameObject;
        // A successful login hides the button; the OnFacebookLoggedOut handler below shows it
        // again.
        facebook.GetComponent<Button>().onClick.AddListener(() => S_Facebook.Instance.LoginFacebook(ok => facebook.SetActive(!ok)));
        Kit.Add<CutSceneController>(Kit.Obj("CutSceneController"),
            "videoPlayer", Kit.Add<VideoPlayer>(intro, "clip", Kit.Asset<VideoClip>("intro")), "videoPlayerObj", intro,
            "videoPlayerRawImage", Kit.Add<RawImage>(Kit.Obj("IntroImage", intro), "texture", new Texture2D(1920, 1080)), "menuBackground", menu, "facebookButton", facebook,
            "starbust", Kit.Add<ParticleSystem>(Kit.Obj("Starburst", menu)), "bgm", music);
        Kit.Button("Play", menu.transform, loader.LoadScene);
        fb.OnFacebookLoggedOut += () => facebook.SetActive(true);
        Kit.Button("LogOut", menu.transform, fb.LogoutFacebook);
        Kit.Button("Share", menu.transform).onClick.AddListener(() => fb.ShareThroughTimeline());
        Kit.Button("Invite", menu.transform, fb.ShareThroughNotification);
        Kit.Finish();
    }
    #endregion

    #region Game
    public static void Game()
    {
        Kit.Add<EventSystem>(Kit.Obj("EventSystem"));
        canvas = Kit.Obj("Canvas").transform;
        town = Kit.Obj("Town").transform;
        // An orthographic camera with size 8, placed as a child of the town.
        townCamera = Kit.Add<Camera>(Kit.Obj("TownCamera", town), "orthographic", true, "orthographicSize", 8f);
        townCamera.tag = "MainCamera";
        // Placed 20 up and 20 back and tilted 45 degrees down, so its forward line passes through
        // the origin.
        townCamera.transform.position = new Vector3(0, 20, -20);
        townCamera.transform.rotation = Quaternion.Euler(45, 0, 0);
        Kit.Add<CameraHolder>(Kit.Obj("CameraHolder"), "townCamera", townCamera);

        Kit.Add<C_Currency>(Kit.Obj("C_Currency"));
        Kit.Add<UiCurrencyStar>(Kit.Obj("StarCounter", canvas), "starDisplay", Kit.Text("Stars", canvas));
        Kit.Add<ItemCounter>(Kit.Obj("Coins", canvas), "itemID", ItemID.coin);

        // LevelsFirst runs before every other part, and Levels runs after Shops because it needs
        // the FieldIapStore that Shops creates.
        LevelsFirst();
        HomeStory();
        HomeLife();
        Shops();
        Levels();
        Kit.Finish();
    }
    #endregion
}
