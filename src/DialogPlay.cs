/*
 * Runs the in-game HUD. On show it registers itself with GameController, starts the background and
 * the game, and hides the banner ad; hiding it shows the banner again. Help pauses the game and
 * plays a rewarded video. The callback resumes play and, only on a finished video, asks
 * GameController to scale time by timeScale for duration; a failed or skipped video shows a
 * message box instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class DialogPlay : BaseDialog
{
    [Header("ability")]
    public float timeScale;
    public float duration;
    public Button btnHelp;
    public Button btnPause;
    public override void OnShow(object data)
    {
        base.OnShow(data);
        btnHelp.gameObject.SetActive(true);
        btnHelp.interactable = true;
        btnPause.interactable = true;

        MonoSingleton<GameController>.Instance.dialogPlay = this;
        MonoSingleton<BackgroundManager>.Instance.StartGame();
        MonoSingleton<GameController>.Instance.StartGame();
        MonoSingleton<AdManager>.Instance.HideBanner();
    }

    public void OnClickPause()
    {
        MonoSingleton<GUIManager>.Instance.OnShowDialog<DialogPaused>("Dialog/Paused", null);
    }


    public void OnClickHelp()
    {
        // Ignored while GameController reports time already scaled, so a second reward cannot be
        // requested on top of an active one.
        if (MonoSingleton<GameController>.Instance.IsTimeScaled) return;
        MonoSingleton<SoundManager>.Instance.OnPlaySound("button");
        MonoSingleton<GameController>.Instance.Pause();
        MonoSingleton<AdManager>.Instance.ShowRewardVideo(CallbackVideo);
    }
    void CallbackVideo(ShowResult result)
    {
        // Resume runs before the result is checked, so every outcome, including a failed or
        // skipped video, unpauses the game.
        MonoSingleton<GameController>.Instance.Resume();
        switch (result)
        {
            case ShowResult.Failed:
                MonoSingleton<GUIManager>.Instance.ShowMessageBox("Sorry! No video avaiable.", MESSAGETYPE.OK, null);
                break;
            case ShowResult.Skipped:
                MonoSingleton<GUIManager>.Instance.ShowMessageBox("Sorry! You can't get the reward!", MESSAGETYPE.OK, null);
                break;
            case ShowResult.Finished:
                MonoSingleton<GameController>.Instance.OnScaleTime(timeScale, duration);
                break;
        }
    }
    public override void OnHide()
    {
        base.OnHide();
        MonoSingleton<AdManager>.Instance.ShowBanner();
    }
}
