/*
 * Keeps a single persistent audio component and changes background music with smoothed fades run
 * as coroutines. ChangeBgmVolume fades the BGM source to a target volume over one second.
 * ChangeBgm fades a source out, swaps in a new clip and fades it in, then can later fade back to
 * the clip that was playing before. Each fade advances a progress value from 0 to 1 by frame time
 * and eases it with SmoothStep.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
    public class AudioService : MonoBehaviour
    {
        public static AudioService Instance { get; private set; }

        [SerializeField]
        private AudioClip bgm = null;
        [SerializeField]
        private AudioClip genericButton = null;

        [SerializeField]
        private AudioSource bgmAudioSource = null;

        /// <summary>
        /// The first instance becomes Instance and persists across scenes; later copies destroy
        /// their own GameObject.
        /// </summary>
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(this.gameObject);
            }
            else if (Instance != this)
            {
                Destroy(this.gameObject);
            }
        }

        public void ChangeBgmVolume(float _volume)
        {
            // Each call starts a new coroutine without stopping earlier ones, so overlapping calls
            // write the volume in the same frames.
            StartCoroutine(ChangeVolume(1f, bgmAudioSource, _volume));
        }

        private IEnumerator ChangeVolume(float _transitionDuration, AudioSource _audioSource, float _volume )
        {
            var i = 0f;
            // Example: a duration of 1 gives rate 1, so at 60 fps i rises about 0.0167 per frame
            // and reaches 1 after roughly 60 frames; any overshoot past 1 is clamped by
            // SmoothStep, so the final volume equals the target.
            var rate = 1 / _transitionDuration;
            // The start volume is captured once, so every frame interpolates from the same origin
            // rather than from the volume already changed by earlier frames.
            var previousVolume = _audioSource.volume;
            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;
                _audioSource.volume = Mathf.Lerp(previousVolume, _volume, Mathf.SmoothStep(0f, 1f, i));
                yield return null;
            }
        }

        private IEnumerator ChangeBgm(float _transitionDuration, AudioSource _audioSource, AudioClip _nextClip, bool _switchBackAfterFinish, bool _remainPreviousVolume)
        {
            var i = 0f;
            var rate = 1 / _transitionDuration;
            var prevClip = _audioSource.clip;
            var previousVolume = _audioSource.volume;

            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;
                _audioSource.volume = Mathf.Lerp(previousVolume, 0f, Mathf.SmoothStep(0f, 1f, i));
                yield return null;
            }

            // Progress is reset so the fade-in starts from silence, and the new clip starts
            // playing at volume 0.
            i = 0f;
            _audioSource.clip = _nextClip;
            _audioSource.Play();


            while (i < 1.0f)
            {
                i += Time.deltaTime * rate;
                // When set, this restores the volume that was playing before; otherwise the new
                // clip fades up to full volume 1.
                if (_remainPreviousVolume)
                {
                    _audioSource.volume = Mathf.Lerp(0f, previousVolume, Mathf.SmoothStep(0f, 1f, i));
                }
                else
                {
                    _audioSource.volume = Mathf.Lerp(0f, 1f, Mathf.SmoothStep(0f, 1f, i));
                }

                yield return null;
            }

            i = 0f;

            if (_switchBackAfterFinish)
            {
                // The wait is counted after the fade-in, so with a 10 s clip and a 1 s transition
                // the fade-out begins 10 s after the new clip started playing.
                yield return new WaitForSeconds(_nextClip.length - _transitionDuration);

                while (i < 1.0f)
                {
                    i += Time.deltaTime * rate;
                    if (_remainPreviousVolume)
                    {
                        _audioSource.volume = Mathf.Lerp(previousVolume, 0f, Mathf.SmoothStep(0f, 1f, i));
                    }
                    else
                    {
                        _audioSource.volume = Mathf.Lerp(1f, 0f, Mathf.SmoothStep(0f, 1f, i));
                    }

                    yield return null;
                }
                i = 0f;

                // The earlier clip comes back at the volume captured at the start, whatever
                // _remainPreviousVolume says.
                _audioSource.clip = prevClip;
                _audioSource.Play();

                while (i < 1.0f)
                {
                    i += Time.deltaTime * rate;
                    _audioSource.volume = Mathf.Lerp(0f, previousVolume, Mathf.SmoothStep(0f, 1f, i));
                    yield return null;
                }
                i = 0f;
                // Looping is switched on only after every fade has finished, in both branches.
                _audioSource.loop = true;
            }
            else
            {
                _audioSource.loop = true;
            }
        }
    }
