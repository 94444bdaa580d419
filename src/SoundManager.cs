/*
 * Reads both volumes from PlayerPrefs on Awake and writes them back whenever a setter runs.
 * Effects share one source through PlayOneShot, so they can overlap, and the static helpers reach
 * it through the shared Instance. Music keeps two looping sources and a single weight between
 * them. PlayMusic sets that weight at once, while the crossfade coroutines move it a frame at a
 * time. ApplyMusicVolume turns the weight and the music volume into the two source volumes.
 */
using System.Collections;
using UnityEngine;

namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// Plays the music and the sound effects. The music has a primary and a secondary track that
    /// play together, one of them heard, so a crossfade keeps them in step. Both volumes are kept
    /// in PlayerPrefs.
    /// </summary>
    public class SoundManager : Singleton<SoundManager>
    {
        private const string MUSIC_VOLUME_KEY = "music_volume";
        private const string SFX_VOLUME_KEY = "sfx_volume";

        public AudioSource PrimaryMusicSource;
        public AudioSource SecondaryMusicSource;
        public AudioSource SFXSource;

        public AudioClip IntroMusicClip;

        public AudioClip ButtonClickClip;
        public AudioClip StartButtonClickClip;
        public AudioClip BuyItemClip;
        public AudioClip CantBuyItemClip;
        public AudioClip FuseButtonClickClip;
        public AudioClip CantFuseButtonClickClip;
        public AudioClip OpenBoxClip;

        /// <summary>
        /// Seconds a full crossfade takes, from weight 0 to 1; a half-way fade takes half as long.
        /// </summary>
        public float CrossFadeDuration = 1f;

        private float _musicVolume;
        private float _sfxVolume;
        // 0 while the primary track is heard, 1 while the secondary one is.
        private float _secondaryWeight;

        public float MusicVolume
        {
            get
            {
                return _musicVolume;
            }
            set
            {
                // Saved and applied at once, so the change is heard mid-crossfade too, scaled by
                // the current weight.
                _musicVolume = value;
                PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, value);
                ApplyMusicVolume();
            }
        }

        public float SFXVolume
        {
            get
            {
                return _sfxVolume;
            }
            set
            {
                _sfxVolume = value;
                PlayerPrefs.SetFloat(SFX_VOLUME_KEY, value);
                SFXSource.volume = value;
            }
        }

        public void Awake()
        {
            // Defaults to 1, full volume, when nothing has been saved.
            _musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1f);
            _sfxVolume = PlayerPrefs.GetFloat(SFX_VOLUME_KEY, 1f);
            SFXSource.volume = _sfxVolume;
            ApplyMusicVolume();
        }

        public static void PlayButtonClick()
        {
            Instance.PlaySFX(Instance.ButtonClickClip);
        }

        public static void PlayStartButtonClick()
        {
            Instance.PlaySFX(Instance.StartButtonClickClip);
        }

        public static void PlayBuyItemSound()
        {
            Instance.PlaySFX(Instance.BuyItemClip);
        }

        public static void PlayCantBuyItemSound()
        {
            Instance.PlaySFX(Instance.CantBuyItemClip);
        }

        public static void PlayFuseButtonClick()
        {
            Instance.PlaySFX(Instance.FuseButtonClickClip);
        }

        public static void PlayCantFuseButtonClick()
        {
            Instance.PlaySFX(Instance.CantFuseButtonClickClip);
        }

        public static void PlayOpenBoxSound()
        {
            Instance.PlaySFX(Instance.OpenBoxClip);
        }

        public void PlaySFX(AudioClip clip)
        {
            SFXSource.PlayOneShot(clip);
        }

        /// <summary>
        /// Plays one of the clips, picked at random.
        /// </summary>
        public void PlaySFX(AudioClip[] clips)
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1
            // can come up; the array must not be empty.
            PlaySFX(clips[Random.Range(0, clips.Length)]);
        }

        public void PlayMusic(string musicClip)
        {
            switch (musicClip)
            {
                // Only the intro is known here, and it plays alone with the primary track heard.
                // Any other name logs an error and leaves the music as it is.
                case MusicClips.INTRO:
                    PlayMusic(IntroMusicClip, null, false);
                    break;
                default:
                    Debug.LogError("Unknown music clip " + musicClip);
                    break;
            }
        }

        /// <summary>
        /// Screens ask for their music on every entry, so tracks that already play go on from
        /// where they are; only which one is heard is set.
        /// </summary>
        public void PlayMusic(AudioClip primary, AudioClip secondary, bool startWithSecondary)
        {
            // Restarts both tracks only when the primary is stopped or either clip differs. Asking
            // again for the same pair keeps both playing from where they are.
            if (!PrimaryMusicSource.isPlaying || PrimaryMusicSource.clip != primary || SecondaryMusicSource.clip != secondary)
            {
                PlayTrack(PrimaryMusicSource, primary);
                PlayTrack(SecondaryMusicSource, secondary);
            }

            // Stops any running crossfade, which would otherwise keep moving the weight away from
            // the value set here.
            StopAllCoroutines();
            _secondaryWeight = startWithSecondary ? 1f : 0f;
            ApplyMusicVolume();
        }

        public void CrossFadeToPrimaryMusic()
        {
            StopAllCoroutines();
            StartCoroutine(CrossFade(0f));
        }

        public void CrossFadeToSecondaryMusic()
        {
            StopAllCoroutines();
            StartCoroutine(CrossFade(1f));
        }

        private IEnumerator CrossFade(float secondaryWeight)
        {
            // Ends exactly at the target, since MoveTowards returns the target once the step
            // reaches it. A CrossFadeDuration of 0 makes the step infinite, so the weight jumps
            // there in one frame.
            while (_secondaryWeight != secondaryWeight)
            {
                // Yields first, so the first change lands on the next frame.
                yield return null;
                // The step is the frame's share of CrossFadeDuration: 1 second at 60 frames per
                // second moves the weight about 0.017 a frame.
                _secondaryWeight = Mathf.MoveTowards(_secondaryWeight, secondaryWeight, Time.deltaTime / CrossFadeDuration);
                ApplyMusicVolume();
            }
        }

        private void PlayTrack(AudioSource source, AudioClip clip)
        {
            source.clip = clip;
            // Loop is set even for a null clip, in which case the source is stopped instead of
            // played.
            source.loop = true;
            if (clip != null)
            {
                source.Play();
            }
            else
            {
                source.Stop();
            }
        }

        private void ApplyMusicVolume()
        {
            // The two volumes always add up to the music volume: 0.8 with a weight of 0.25 gives
            // 0.6 and 0.2.
            PrimaryMusicSource.volume = _musicVolume * (1f - _secondaryWeight);
            SecondaryMusicSource.volume = _musicVolume * _secondaryWeight;
        }
    }
}
