/*
 * Lets the player pick a background set and a pipe set before a level, and shows a lock over each
 * set whose flag is false. Clicking an unlocked set applies it at once. Clicking a locked one
 * remembers the index, shows a loading overlay and keeps requesting a reward video until the
 * result callback arrives. A finished video leaves only the chosen set unlocked, saves through
 * GameDataController and refreshes the locks; a failed or skipped video shows a message. Back and
 * Play close this dialog and open level select or the play dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

public class DialogBuySet : BaseDialog {
    public Image imgBackground;
    public Sprite[] sprBackgrounds;

    [Header("locks")]
    public GameObject[] locksBackground;
    public GameObject[] locksPipe;

    /// <summary>
    /// Unlock flags per background set; the index matches sprBackgrounds and locksBackground.
    /// Filled on the first show.
    /// </summary>
    List<bool> m_SetsBackground;

    List<bool> m_SetsPipe;

    [Header("loading...")]

    public GameObject m_Loading;

    /// <summary>
    /// The flag lists and the saved background sprite are read only on the first show; later shows
    /// just refresh the locks.
    /// </summary>
    private bool m_IsFirstShow = true;
    /// <summary>
    /// Set index waiting for a reward video; -1 until a locked set is clicked.
    /// </summary>
    int _index_background = -1;

    int _index_pipe = -1;
    public override void OnShow(object data)
    {
        base.OnShow(data);
        if(m_IsFirstShow)
        {
            m_IsFirstShow = false;
            m_SetsBackground = GameDataController.Instance.GetDataPlay().setsBackground;
            m_SetsPipe = GameDataController.Instance.GetDataPlay().setsPipe;
            imgBackground.sprite = sprBackgrounds[PlayerPrefs.GetInt("combo_background",0)];
        }
        RefreshLocks();
    }

    void RefreshLocks()
    {
        // Each lock is shown exactly when its flag is false. locksBackground and locksPipe must be
        // at least as long as the lists, or the indexing throws.
        for(int i = 0; i < m_SetsBackground.Count; i++)
        {
            if(m_SetsBackground[i])
            {
                locksBackground[i].SetActive(false);
            }else
            {
                locksBackground[i].SetActive(true);
            }
        }

        for(int i = 0; i < m_SetsPipe.Count; i++)
        {
            if(m_SetsPipe[i])
            {
                locksPipe[i].SetActive(false);
            }else
            {
                locksPipe[i].SetActive(true);
            }
        }
    }

    public void OnClickBackgroundSet(int index)
    {
        SoundManager.Instance.OnPlaySound("button");
        if(m_SetsBackground[index])
        {
            BackgroundManager.Instance.ChooseBackground(index);
        }else
        {
            _index_background = index;
            m_Loading.SetActive(true);
            // The index is kept in a field because the reward callback receives only the
            // ShowResult.
            StartCoroutine(WaitWatchAds(UnlockBackgroundSet));
        }
    }

    public void UnlockBackgroundSet(ShowResult result)
    {
        // Ends the WaitWatchAds loop so no further video is requested once a result has arrived.
        StopAllCoroutines();
        m_Loading.SetActive(false);
        switch(result)
        {
            case ShowResult.Failed:
            GUIManager.Instance.ShowMessageBox("Sorry! No video avaiable.",MESSAGETYPE.OK,null);
            break;
            case ShowResult.Skipped:
            GUIManager.Instance.ShowMessageBox("Sorry! You can't get the reward!",MESSAGETYPE.OK,null);
            break;
            case ShowResult.Finished:
            LockAllBGExcept(_index_background);
            imgBackground.sprite = sprBackgrounds[_index_background];
            BackgroundManager.Instance.ChooseBackground(_index_background);
            SoundManager.Instance.OnPlaySound("special");
            break;
        }
    }

    /// <summary>
    /// Unlocking is exclusive: every flag is cleared and only index is set. For example, unlocking
    /// 2 in [true,false,false] gives [false,false,true], so the earlier set is locked again.
    /// </summary>
    void LockAllBGExcept(int index)
    {
        for(int i = 0; i < m_SetsBackground.Count; i++)
        {
            m_SetsBackground[i] = false;
        }
        m_SetsBackground[index] = true;
        GameDataController.Instance.UpdateData();
        RefreshLocks();
    }

    public void OnClickPipeSet(int index)
    {
        SoundManager.Instance.OnPlaySound("button");
        // Index 3 is rejected before the flag lookup, so it never reaches the ad flow.
        if(index == 3){
            GUIManager.Instance.ShowMessageBox("Sorry! This pipes set had not been included yet",MESSAGETYPE.OK,null);
            return ;
        }

        if(m_SetsPipe[index])
        {
            PipeMatrix.Instance.ChoosePipe(index);
        }else
        {
            _index_pipe = index;
            m_Loading.SetActive(true);
            StartCoroutine(WaitWatchAds(UnlockPipeSet));
        }
    }

    /// <summary>
    /// Requests the reward video at the end of every frame and never exits by itself; only
    /// StopAllCoroutines in an unlock handler or in OnClickCloseWait ends it.
    /// </summary>
    public IEnumerator WaitWatchAds(Action<ShowResult> callback)
    {
        while(true)
        {
            yield return new WaitForEndOfFrame();
            AdManager.Instance.ShowRewardVideo(callback);
        }
    }

    public void UnlockPipeSet(ShowResult result)
    {
        StopAllCoroutines();
        m_Loading.SetActive(false);
        switch(result)
        {
            case ShowResult.Failed:
            GUIManager.Instance.ShowMessageBox("Sorry! No video avaiable.",MESSAGETYPE.OK,null);
            break;
            case ShowResult.Skipped:
            GUIManager.Instance.ShowMessageBox("Sorry! You can't get the reward!",MESSAGETYPE.OK,null);
            break;
            case ShowResult.Finished:
            LockAllPipeExcept(_index_pipe);
            PipeMatrix.Instance.ChoosePipe(_index_pipe);
            SoundManager.Instance.OnPlaySound("special");
            break;
        }
    }

    void LockAllPipeExcept(int index)
    {
        for(int i = 0; i < m_SetsPipe.Count; i++)
        {
            m_SetsPipe[i] = false;
        }
        m_SetsPipe[index] = true;
        GameDataController.Instance.UpdateData();
        RefreshLocks();
    }

    public void OnClickBack()
    {
        SoundManager.Instance.OnPlaySound("button");
        OnCloseDialog();
        GUIManager.Instance.OnShowDialog<DialogLevelSelect>("Dialog/SelectLevel");
    }

    public void OnClickPlay()
    {
        SoundManager.Instance.OnPlaySound("ting");
        OnCloseDialog();
        GUIManager.Instance.OnShowDialog<DialogPlay>("Dialog/Play");
    }

    /// <summary>
    /// Cancels the wait for a video: stops the request loop and hides the overlay without unlocking
    /// anything.
    /// </summary>
    public void OnClickCloseWait()
    {
        StopAllCoroutines();
        m_Loading.SetActive(false);
    }
}
