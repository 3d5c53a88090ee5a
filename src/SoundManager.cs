/*
 * Lazily creates one AudioSource on a single object that survives scene loads, and routes the
 * static calls for sound effects, looping background music and mute through it. Effects and music
 * share that one source, so muting silences both, and a new background track replaces the current
 * clip.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private AudioSource _audioSource;

    private static SoundManager _instance = null;
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("SoundManager");
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<SoundManager>();
                _instance._audioSource = obj.AddComponent<AudioSource>();
            }
            return _instance;
        }
    }

    public static void PlaySound(AudioClip audioClip, float volume = 1.0f)
    {
        Instance.playSound(audioClip, volume);
    }

    private void playSound(AudioClip audioClip, float volume)
    {
        _audioSource.PlayOneShot(audioClip, volume);
    }


    public static void PlayBGM(AudioClip audioClip)
    {
        Instance.playBGM(audioClip);
    }

    private void playBGM(AudioClip audioClip)
    {
        // Returns early when this clip is already set, so a repeated request keeps the music
        // playing instead of restarting it.
        if (_audioSource.clip == audioClip)
            return;

        _audioSource.loop = true;
        _audioSource.clip = audioClip;
        _audioSource.Play();
    }

    /// <summary>
    /// 음소거
    /// </summary>
    public static void SetMute(bool isMute)
    {
        Instance.setMute(isMute);
    }

    private void setMute(bool isMute)
    {
        _audioSource.mute = isMute;
    }
}
