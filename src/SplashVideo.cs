/*
 * Each time the object is enabled, it plays a splash video with its separate audio source and
 * shows the render texture object only after playback has begun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class SplashVideo : MonoBehaviour
{
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private SceneLoader sceneLoader;
    [SerializeField] private GameObject videoRenderTexture;

    private void OnEnable()
    {
        StartCoroutine(PlayVideoCorou());
    }

    private IEnumerator PlayVideoCorou()
    {
        // Rewinding to frame 0 before Prepare makes every re-enable start from the beginning.
        videoPlayer.frame = 0;
        videoPlayer.Prepare();
        yield return new WaitUntil(() => videoPlayer.isPrepared);
        videoPlayer.Play();
        audioSource.Play();
        // Waiting one frame after Play keeps the render texture object hidden until the video has
        // started.
        yield return new WaitForEndOfFrame();
        if(videoRenderTexture!=null) videoRenderTexture.SetActive(true);
        // With 300 frames, this waits until frame 299; nothing follows the wait, so the coroutine
        // then ends.
        yield return new WaitUntil(() => videoPlayer.frame >= (long) videoPlayer.frameCount - 1);
    }

}
