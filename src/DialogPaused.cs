/*
 * Pause menu: showing it pauses play and hiding it resumes play. Its toggles change the sound and
 * music settings, and Restart shows an interstitial before replaying.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogPaused : BaseDialog
{
    public Toggle togSoundFX;

    public Toggle togMusicBG;

    private PlayData dataPlay;
    private bool isFirstView = true;
    public override void OnShow(object data)
    {
        base.OnShow(data);
        GameController.Instance.Pause();
        // Toggles are set from PlayerPrefs (1 means on, anything else off, default off) before the
        // listeners are attached, so the initial values don't fire the handlers. Listeners are
        // added only once.
        if(isFirstView)
        {
            isFirstView = false;
            dataPlay = GameDataController.Instance.GetDataPlay();
            togSoundFX.isOn = PlayerPrefs.GetInt("SOUND_FX",0) == 1;
            togMusicBG.isOn = PlayerPrefs.GetInt("MUSIC_BG",0) == 1;
            togSoundFX.onValueChanged.AddListener(OnToggedSoundFX);
            togMusicBG.onValueChanged.AddListener(OnToggedMusicBG);
        }
        
    }

    public void OnClickRestart()
    {
        AdManager.Instance.ShowInterstitial();
        GameController.Instance.OnReplay();
    }

    public void OnClickHome()
    {
        GameController.Instance.OnBackHome();
    }

    public override void OnHide()
    {
        SoundManager.Instance.OnPlaySound("wind");
        // Closing the menu restarts the clock and the tweens that OnShow paused.
        GameController.Instance.Resume();
        base.OnHide();
    }

    public void OnToggedSoundFX(bool isOn)
    {
        SoundManager.Instance.OnChangeSettingSound(isOn);
        SoundManager.Instance.OnPlaySound("touch");
    }

    public void OnToggedMusicBG(bool isOn)
    {
        SoundManager.Instance.OnChangeSettingMusic(isOn);
        SoundManager.Instance.OnPlaySound("touch");
    }
}
