using System;
using UnityEngine;

/// <summary>
/// Plays the music and the effects; each can be switched off, and the choice is saved.
/// </summary>
public class AudioController : Singleton<AudioController>
{
    const string MusicKey = "Music";
    const string SfxKey = "Sfx";

    [SerializeField] AudioSource _music;
    [SerializeField] AudioSource _sfx;
    [SerializeField] AudioClip _place;
    [SerializeField] AudioClip _win;
    [SerializeField] AudioClip _complete;

    public Action<bool> OnMusicChange;
    public Action<bool> OnSoundChange;

    public bool IsMusicOn => PlayerPrefs.GetInt(MusicKey, 1) > 0;
    public bool IsSfxOn => PlayerPrefs.GetInt(SfxKey, 1) > 0;

    void Start()
    {
        _music.mute = !IsMusicOn;
        _sfx.mute = !IsSfxOn;
        _music.Play();
    }

    public void SwitchMusic()
    {
        OnMusicChange?.Invoke(Switch(MusicKey, _music));
    }

    public void SwitchSfx()
    {
        OnSoundChange?.Invoke(Switch(SfxKey, _sfx));
    }

    bool Switch(string key, AudioSource source)
    {
        var isOn = PlayerPrefs.GetInt(key, 1) == 0;
        PlayerPrefs.SetInt(key, isOn ? 1 : 0);
        source.mute = !isOn;
        return isOn;
    }

    public void PlayPlace()
    {
        _sfx.PlayOneShot(_place);
    }

    public void PlayWin()
    {
        _sfx.PlayOneShot(_win);
    }

    public void PlayComplete()
    {
        _sfx.PlayOneShot(_complete);
    }
}
