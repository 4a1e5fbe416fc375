/*
 * Holds the home-screen button handlers. Each plays a click sound and opens another dialog through
 * GUIManager by its resource path; Play uses a different sound and also closes this dialog first.
 */
using UnityEngine.UI;

/// <summary>
/// script attach to GameObject/Dialog
/// </summary>
public class DialogHome : BaseDialog
{
    #region onclick
    public void OnClickPlay()
    {
        // Play is the only handler that closes the home dialog before opening the next one; the
        // other buttons leave it open underneath.
        OnCloseDialog();
        MonoSingleton<SoundManager>.Instance.OnPlaySound("ting");
        MonoSingleton<GUIManager>.Instance.OnShowDialog<DialogLevelSelect>("Dialog/SelectLevel", null);
    }

    public void OnClickRank()
    {
        MonoSingleton<SoundManager>.Instance.OnPlaySound("button");
        MonoSingleton<GUIManager>.Instance.OnShowDialog<RankDialog>("Dialog/Ranking", null);
    }

    public void OnClickSetting()
    {
        MonoSingleton<SoundManager>.Instance.OnPlaySound("button");
        MonoSingleton<GUIManager>.Instance.OnShowDialog<DialogSetting>("Dialog/Setting", null);
    }

    public void OnClickMoreGame()
    {
        MonoSingleton<SoundManager>.Instance.OnPlaySound("button");
        MonoSingleton<GUIManager>.Instance.OnShowDialog<DialogMore>("Dialog/More", null);
    }
    #endregion
}
