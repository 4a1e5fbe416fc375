/*
 * Lose screen: pauses play, shows the current level number, and offers a replay after an
 * interstitial or a return home.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogLose : BaseDialog {
    public Text txtLevelTitle;
    public override void OnShow(object data)
    {
        base.OnShow(data);
        GameController.Instance.Pause();
        txtLevelTitle.text = GameController.Instance.CurrentLevel.ToString();
    }

    public void OnClickReplay()
    {
        AdManager.Instance.ShowInterstitial();
        GameController.Instance.OnReplay();
    }

    public void OnClickHome()
    {
        GameController.Instance.OnBackHome();
    }
}
