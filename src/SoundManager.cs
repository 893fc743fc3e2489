using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kept across scenes. Plays the clip of a name: effects one-shot, music once.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public AudioSource _bgmSource;
    public AudioSource _sfxSource;
    public List<AudioClip> _clips;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    AudioClip GetClip(string name)
    {
        return _clips.Find(c => c.name == name);
    }

    public void PlaySFXSound(string name)
    {
        _sfxSource.PlayOneShot(GetClip(name));
    }

    public void PlayBGMSoundOnce(string name)
    {
        _bgmSource.clip = GetClip(name);
        _bgmSource.loop = false;
        _bgmSource.Play();
    }
}
