/*
 * Plays the game's sounds: one background-music source and an array of effect sources, with other
 * scripts reaching it through a static instance set in Awake. Callers choose an effect by its
 * array index. The plain Play variants leave a source alone if it is already playing, while the
 * Once variants stop it and start it again so the sound restarts from the beginning. The pitch
 * variants set AudioSource.pitch first, either to a value from the caller or to a random one. The
 * group methods stop, pause or resume every effect and the music together, and FadeOutBGM is a
 * coroutine that the caller must run with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Holds whichever instance woke last. Other scripts call AudioManager.ins in their own Start,
    /// so one instance must be in the scene and awake before then.
    /// </summary>
    public static AudioManager ins;

    public AudioSource bgm;
    public AudioSource[] soundEffects;

    private void Awake()
    {
        ins = this;
    }

    public void PlaySFXRandomPitch(int soundToPlay)
    {
        // The index must lie inside the array bounds. A slot that holds null is skipped without
        // any warning.
        if (soundEffects[soundToPlay] != null)
        {
            // The pitch is rolled again on every call, even while the sound is playing, so a sound
            // already playing changes pitch without restarting. The range 0.9 to 1.1 is about ten
            // percent either side of normal pitch.
            soundEffects[soundToPlay].pitch = Random.Range(0.9f, 1.1f);

            if (!soundEffects[soundToPlay].isPlaying)
            {
                soundEffects[soundToPlay].Play();
            }
        }
    }

    public void PlaySFXRandomPitchOnce(int soundToPlay)
    {
        if (soundEffects[soundToPlay] != null)
        {
            // Calling Stop before Play restarts the clip from its beginning, so quick repeated
            // calls each retrigger the sound instead of being ignored.
            soundEffects[soundToPlay].Stop();
            soundEffects[soundToPlay].pitch = Random.Range(0.9f, 1.1f);
            soundEffects[soundToPlay].Play();
        }
    }

    public void PlaySFXPitch(int soundToPlay, float pitch)
    {
        if (soundEffects[soundToPlay] != null)
        {
            // The pitch is applied only when a new play starts. A call made during playback
            // changes nothing, not even the pitch.
            if (!soundEffects[soundToPlay].isPlaying)
            {
                soundEffects[soundToPlay].pitch = pitch;
                soundEffects[soundToPlay].Play();
            }
        }
    }

    public void PlaySFXPitchOnce(int soundToPlay, float pitch)
    {
        if (soundEffects[soundToPlay] != null)
        {
            soundEffects[soundToPlay].Stop();
            soundEffects[soundToPlay].pitch = pitch;
            soundEffects[soundToPlay].Play();
        }
    }

    public void PlaySFX(int soundToPlay)
    {
        if (soundEffects[soundToPlay] != null)
        {
            if (!soundEffects[soundToPlay].isPlaying)
            {
                soundEffects[soundToPlay].Play();
            }
        }
    }

    public void PlaySFXOnce(int soundToPlay)
    {
        if (soundEffects[soundToPlay] != null)
        {
            soundEffects[soundToPlay].Stop();
            soundEffects[soundToPlay].Play();
        }
    }

    public void StopSFX(int soundToStop)
    {
        if (soundEffects[soundToStop] != null)
        {
            soundEffects[soundToStop].Stop();
        }
    }

    public void PlayBGM()
    {
        if (bgm != null)
        {
            if (!bgm.isPlaying)
            {
                bgm.Play();
            }
        }
    }

    public void StopBGM()
    {
        if (bgm != null)
        {
            bgm.Stop();
        }
    }

    public void StopAllAudio()
    {
        if (soundEffects != null)
        {
            foreach (var item in soundEffects)
            {
                item.Stop();
            }
        }

        if (bgm != null)
        {
            bgm.Stop();
        }
    }

    public void PauseAllAudio()
    {
        if (soundEffects != null)
        {
            foreach (var item in soundEffects)
            {
                item.Pause();
            }
        }

        if (bgm != null)
        {
            bgm.Pause();
        }
    }

    public void UnpauseAllAudio()
    {
        if (soundEffects != null)
        {
            foreach (var item in soundEffects)
            {
                item.UnPause();
            }
        }

        if (bgm != null)
        {
            bgm.UnPause();
        }
    }

    /// <summary>
    /// Moves bgm.volume in a straight line from its level on the first frame to targetVolume over
    /// duration seconds. Example: with start 1, target 0 and duration 1.5, the volume is 0.5 after
    /// 0.75 s. On the last frame currentTime can pass duration, but Mathf.Lerp clamps t to 1, so
    /// the volume ends exactly at targetVolume. A duration of 0 or less skips the loop and leaves
    /// the volume unchanged. Time.deltaTime is scaled time, so the fade stalls while Time.timeScale
    /// is 0.
    /// </summary>
    public IEnumerator FadeOutBGM(float duration, float targetVolume)
    {
        float currentTime = 0;
        float start = bgm.volume;

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            bgm.volume = Mathf.Lerp(start, targetVolume, currentTime / duration);
            yield return null;
        }
    }
}
