using UnityEngine;

/// <summary>
/// Plays the game's sounds by clip name while sound is on, and the music while music is on; both
/// settings are kept in PlayerPrefs (SOUND_FX, MUSIC_BG: 1 on, 0 off).
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
    public static bool isSound;
    public static bool isMusic;
    public AudioSource sourceSound;
    public AudioSource sourceMusic;
    public AudioClip[] clips;

    public override void Init()
    {
        isSound = PlayerPrefs.GetInt("SOUND_FX", 0) == 1;
        OnChangeSettingMusic(PlayerPrefs.GetInt("MUSIC_BG", 0) == 1);
    }

    public void OnPlaySound(string name)
    {
        if (!isSound) return;
        foreach (AudioClip clip in clips)
        {
            if (clip.name == name)
            {
                sourceSound.PlayOneShot(clip);
                return;
            }
        }
    }

    public void OnChangeSettingSound(bool isOn)
    {
        isSound = isOn;
        PlayerPrefs.SetInt("SOUND_FX", isOn ? 1 : 0);
    }

    public void OnChangeSettingMusic(bool isOn)
    {
        isMusic = isOn;
        PlayerPrefs.SetInt("MUSIC_BG", isOn ? 1 : 0);
        if (isOn)
            sourceMusic.Play();
        else
            sourceMusic.Stop();
    }
}
