/*
 * Preloads the Game scene at start with activation held back and shows progress on a fill bar.
 * LoadScene later shows the loading screen and, after one second, lets the scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    [SerializeField]
    GameObject loadingScreen = default;

    [SerializeField]
    Image loadingBar = default;

    float _loadingProgress = default;
    public float LoadingProgress
    {
        get
        {
            return _loadingProgress;
        }
    }

    void Start()
    {
        StartCoroutine(LoadSceneCorou("Game"));
        loadingBar.fillAmount = 0;
    }

    AsyncOperation asyncScene;
    public void LoadScene()
    {
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        loadingScreen.SetActive(true);
        yield return new WaitForSeconds(1);
        // asyncScene is assigned in Start's coroutine, so LoadScene must not run before Start.
        asyncScene.allowSceneActivation = true;
    }

    IEnumerator LoadSceneCorou(string _sceneName)
    {
        asyncScene = SceneManager.LoadSceneAsync(_sceneName);
        asyncScene.allowSceneActivation = false;
        // While activation is held, Unity stops progress at 0.9 and isDone stays false. The loop
        // therefore runs until LoadScene allows activation.
        while (!asyncScene.isDone)
        {
            // A new 0.2-second eased lerp starts every frame, from the current fill toward the
            // latest progress, so several lerps run at once.
            StartCoroutine(LerpFillAmount(loadingBar, loadingBar.fillAmount, asyncScene.progress, 0.2f));
            yield return null;
        }
        loadingScreen.SetActive(false);
    }

    IEnumerator LerpFillAmount(Image _image, float _ori, float _final, float _lerpDuration)
    {
        float i = 0;
        float rate = 1 / _lerpDuration;
        while (i < 1)
        {
            i += Time.deltaTime * rate;
            _image.fillAmount = Mathf.Lerp(_ori, _final,Mathf.SmoothStep(0, 1, i));
            yield return null;
        }
    }
}
