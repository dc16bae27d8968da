/*
 * Holds the game's music and sound-effect AudioSources, applies saved mute flags and configured
 * volumes on Awake, and plays named effect clips through the sfx source. The first instance to
 * wake becomes Instance; later ones leave it in place but still apply settings to their own
 * sources. ChangeVolume eases a source to a target volume, and ChangeBgm fades a source out, swaps
 * its clip, fades back in and can later return to the previous clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity adds an AudioListener and an AudioSource to the GameObject when this component is added,
/// if they are missing.
/// </summary>
[RequireComponent(typeof(AudioListener))]

[RequireComponent(typeof(AudioSource))]
public class S_Audio : MonoBehaviour
{
    [SerializeField]
    AudioSource music;

    [SerializeField]
    AudioSource sfx;

    public float musicVolume;
    public float sfxVolume;

    [HideInInspector]
    public bool isMusicMute;

    [HideInInspector]
    public bool isSfxMute;

    //playerprefs int value
    int musicValue;
    int sfxValue;

    //=================SFX ASSETS======================
    [SerializeField]
    [Header("Clip References")]
    AudioClip menuOpen;

    [SerializeField]
    AudioClip menuClose;

    [SerializeField]
    AudioClip genericButton;

    [SerializeField]
    AudioClip starOutClip;

    [SerializeField]
    AudioClip playButtonClip;

    [SerializeField]
    AudioClip titleAppearClip;

    public static S_Audio Instance { get; private set; }
    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }

        // A stored 1 means muted; any other value, including the default 0 when no key exists,
        // leaves the source unmuted.
        musicValue = PlayerPrefs.GetInt ("MUSIC_MUTE", 0);
        sfxValue = PlayerPrefs.GetInt ("SOUND_MUTE", 0);

        isMusicMute = musicValue == 1;
        isSfxMute = sfxValue == 1;

        music.volume = musicVolume;
        sfx.volume = sfxVolume;

        music.mute = isMusicMute;
        sfx.mute = isSfxMute;
    }

    /// <summary>
    /// The volume argument scales the clip relative to the sfx source volume.
    /// </summary>
    public void PlayOneShot (AudioClip clip, float volume = 1.0f) {
        sfx.PlayOneShot (clip, volume);
    }

    //change the volume of the current bgm
    public void ChangeBgmVolume (float _volume) {
        StartCoroutine (ChangeVolume (1.0f, music, _volume));
    }

    IEnumerator ChangeVolume (float _transitionDuration, AudioSource _audioSource, float _volume) {

        float i = 0f;
        // i runs from 0 to 1 at 1/duration per second, so a 1 s transition takes about one second
        // of frames, and SmoothStep eases both ends of the lerp.
        float rate = 1f / _transitionDuration;

        float previousVolume = _audioSource.volume;

        while (i < 1f) {
            i += Time.deltaTime * rate;
            _audioSource.volume = Mathf.Lerp (previousVolume, _volume, Mathf.SmoothStep (0f, 1f, i));
            yield return null;
        }

    }

    IEnumerator ChangeBgm (float _transitionDuration, AudioSource _audioSource, AudioClip _nextClip, bool _switchBackAfterFinish, bool _remainPreviousVolume) {

        float i = 0f;
        float rate = 1f / _transitionDuration;

        AudioClip prevClip = _audioSource.clip;

        float previousVolume = _audioSource.volume;

        while (i < 1f) {
            i += Time.deltaTime * rate;
            _audioSource.volume = Mathf.Lerp (previousVolume, 0f, Mathf.SmoothStep (0f, 1f, i));
            yield return null;
        }

        i = 0f;
        _audioSource.clip = _nextClip;
        _audioSource.Play ();

        while (i < 1f) {
            i += Time.deltaTime * rate;
            // With _remainPreviousVolume the new clip fades up to the old volume; otherwise it
            // fades up to full volume 1.
            if (_remainPreviousVolume) {
                _audioSource.volume = Mathf.Lerp (0f, previousVolume, Mathf.SmoothStep (0f, 1f, i));
            } else {
                _audioSource.volume = Mathf.Lerp (0f, 1f, Mathf.SmoothStep (0f, 1f, i));
            }
            yield return null;
        }

        i = 0f;

        if (_switchBackAfterFinish) {
            // The clip has already played through the fade in, so this waits the clip length minus
            // two transitions and the fade out ends with the clip, e.g. a 10 s clip with a 1 s
            // transition waits 8 s.
            yield return new WaitForSeconds (_nextClip.length - 2f * _transitionDuration);

            while (i < 1f) {
                i += Time.deltaTime * rate;
                if (_remainPreviousVolume) {
                    _audioSource.volume = Mathf.Lerp (previousVolume, 0f, Mathf.SmoothStep (0f, 1f, i));
                } else {
                    _audioSource.volume = Mathf.Lerp (1f, 0f, Mathf.SmoothStep (0f, 1f, i));
                }

                yield return null;
            }

            i = 0f;
            // After fading out, the previous clip restarts from its beginning and always fades
            // back to the old volume.
            _audioSource.clip = prevClip;
            _audioSource.Play ();

            while (i < 1f) {
                i += Time.deltaTime * rate;
                _audioSource.volume = Mathf.Lerp (0f, previousVolume, Mathf.SmoothStep (0f, 1f, i));
                yield return null;
            }

            i = 0f;
            // Looping is turned on at the end of both branches, for whichever clip is left
            // playing.
            _audioSource.loop = true;
        } else {
            _audioSource.loop = true;
        }
    }

    public void PlayGenericButton () {
        sfx.PlayOneShot (genericButton);
    }

    public void PlayMenuOpen () {
        sfx.PlayOneShot (menuOpen);
    }

    public void PlayMenuClose () {
        sfx.PlayOneShot (menuClose);
    }

    public void PlayStarOutClip() {
        sfx.PlayOneShot(starOutClip);
    }

    public void PlayPlayButtonClip() {
        sfx.PlayOneShot(playButtonClip);
    }

    public void PlayTitleAppearClip() {
        sfx.PlayOneShot(titleAppearClip);
    }
}
