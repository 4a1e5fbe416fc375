/*
 * Settings dialog with sound-effect and music toggles backed by PlayerPrefs, plus a share button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogSetting : BaseDialog
{
    [Header("static linked")]
    public Toggle togSoundFX;

    public Toggle togMusicBG;

    private bool isShowed;

    public override void OnShow(object data)
    {
        // Moving the dialog to the last sibling draws it above the other children of its parent.
        transform.SetAsLastSibling();
        base.OnShow(data);
        // Initial toggle values are set before the listeners are attached, so they don't fire the
        // handlers. Listeners are registered on the first show only.
        if(!isShowed)
        {
            isShowed = true;
            togSoundFX.isOn = PlayerPrefs.GetInt("SOUND_FX",0) == 1;
            togMusicBG.isOn = PlayerPrefs.GetInt("MUSIC_BG",0) == 1;
            togSoundFX.onValueChanged.AddListener(OnToggedSoundFX);
            togMusicBG.onValueChanged.AddListener(OnToggedMusicBG);  
        }
        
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

    public void OnClickFacebookShare()
    {
        FBManager.Instance.ShareLink();
    }

    public override void OnHide()
    {
        SoundManager.Instance.OnPlaySound("wind");
        base.OnHide();
    }
}
