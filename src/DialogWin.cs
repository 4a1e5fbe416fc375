/*
 * Win dialog. It pauses the game, plays a sound, shows the level number and turns the remaining
 * time into one to three stars. The stored star count for the level only ever rises, and the
 * result is saved through GameDataController. Fewer than three stars are scaled in one by one from
 * a coroutine, while three stars use a single combined prefab. Every spawned star is tracked in
 * rubbishes and destroyed when the dialog hides.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DialogWin : BaseDialog
{
    public Text txtLevelTitle;
    [Header("stars animation")]
    public Transform pnStar;
    public float durationAnimation, delayAnimation;
    public Vector3 offset;

    [Header("prefabs")]
    public GameObject preStar;
    public GameObject preStar3;

    private int countStar;
    private GameObject tmpStar;
    private List<GameObject> rubbishes;

    public override void OnShow(object data)
    {
        base.OnShow(data);
        MonoSingleton<GameController>.Instance.Pause();
        MonoSingleton<SoundManager>.Instance.OnPlaySound("special");
        txtLevelTitle.text = MonoSingleton<GameController>.Instance.CurrentLevel.ToString();
        // PercentTime is the fraction of time used. For example, 0.6 used leaves 0.4, which falls
        // in the two-star band.
        var timeRemain = 1 - MonoSingleton<GameController>.Instance.PercentTime;
        PlayData playData = MonoSingleton<GameDataController>.Instance.GetDataPlay();
        int index = MonoSingleton<GameController>.Instance.CurrentLevel - 1;
        if (timeRemain > 0.5f)
        {
            countStar = 3;
            // Keeps the best result: a lower score never overwrites a higher stored count.
            if (playData.stars[index] < 3)
                playData.stars[index] = 3;
        }
        else if (timeRemain > 0.25f)
        {
            countStar = 2;
            if (playData.stars[index] < 2)
                playData.stars[index] = 2;
        }
        else
        {
            countStar = 1;
            if (playData.stars[index] < 1)
                playData.stars[index] = 1;
        }
        MonoSingleton<GameDataController>.Instance.UpdateData();

        // Recreated on each show, so stars from an earlier show must already have been destroyed
        // by OnHide.
        rubbishes = new List<GameObject>();
        if (countStar < 3)
            StartCoroutine(AnimationStars());
        else
            Animation3Star();
    }

    public IEnumerator AnimationStars()
    {
        for (int i = 0; i < countStar; i++)
        {
            // Waits before each star, including the first, so the stars appear one after another.
            yield return new WaitForSeconds(delayAnimation);
            tmpStar = Instantiate(preStar, pnStar);
            // Centres the row of stars around the panel. With 2 stars the offsets are -0.5 and
            // +0.5 times offset; with 1 star the offset is 0.
            tmpStar.transform.localPosition = offset * (i - ((countStar - 1) / 2f));
            tmpStar.transform.localScale = Vector3.zero;
            tmpStar.transform.DOScale(1, durationAnimation).SetEase(Ease.OutBack);
            rubbishes.Add(tmpStar);
        }
    }
    void Animation3Star()
    {
        tmpStar = Instantiate(preStar3, pnStar);
        tmpStar.transform.localPosition = Vector3.zero;
        tmpStar.transform.localScale = Vector3.zero;
        tmpStar.transform.DOScale(1, durationAnimation).SetEase(Ease.OutBack);
        rubbishes.Add(tmpStar);
    }

    #region Clicked
    public void OnClickReplay()
    {
        MonoSingleton<GameController>.Instance.OnReplay();
    }

    public void OnClickContinue()
    {
        MonoSingleton<GameController>.Instance.OnContinue();
    }

    public void OnClickHome()
    {
        MonoSingleton<GameController>.Instance.OnBackHome();
    }
    #endregion

    public override void OnHide()
    {
        // Runs the base hide first, then destroys the spawned stars so the next show starts with
        // an empty panel.
        base.OnHide();
        foreach (var tmp in rubbishes)
        {
            Destroy(tmp);
        }
        rubbishes.Clear();
    }
}
