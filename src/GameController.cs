/*
 * Runs a level's timer and animations and routes between dialogs. At startup it shows each main
 * dialog once, then after delayStart hides them all, removes the flash screen and opens Home.
 * StartGame resets state and loads the current level's time and pipe matrix. While playing, Update
 * advances the clock scaled by m_ScaleTime, fires a drip, and loses the level when time runs out.
 * Pause, Resume and Stop act on the tweens in pipesTween and selfTween, and Win plays a watering
 * animation before the win dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameController : MonoSingleton<GameController>
{
    [SerializeField] private bool m_IsPlaying;
    [Header("delay start")]
    public float delayStart;
    public GameObject flashScreen;
    [Header("pool")]
    public Image imgFillPool;
    public Text txtFillPool;
    [Header("drip")]
    public Transform transDropper;
    public Transform transDropperEnd;
    public GameObject drip;
    public float rateDrip;
    /// <summary>
    /// Seconds between drips, set to 1/rateDrip in Awake; a rateDrip of 2 gives 0.5.
    /// </summary>
    float delayDrip;
    private float m_currentDelayDrip;
    public float timeMoveDrip;

    [Header("watering")]
    public Transform transWatering;
    public Transform transWateringEnd;
    public int countWater;
    public float delayWater;

    [Header("game play")]
    public float m_TimeGame;
    [SerializeField] private float m_TimeCurrent;
    float m_Percent;
    /// <summary>
    /// Watering drips in spawn order; each finished tween destroys the oldest one.
    /// </summary>
    private Queue<GameObject> drips;
    public Transform transDrop;
    private int m_LevelCurrent;
    public DialogPlay dialogPlay;

    [Header("tween handler")]
    public List<Transform> pipesTween;
    public Transform selfTween;

    public int countTween;
    GameObject[] wateringDrips;
    Button btnHelp;
    
    private bool m_IsTimeScaled;
    public float PercentTime
    {
        get{return m_Percent;}
    }

    public int CurrentLevel
    {
        get{return m_LevelCurrent;}
        set{m_LevelCurrent = value;}
    }

    public bool IsTimeScaled
    {
        get{return m_IsTimeScaled;}
    }

    

#region UNITY CALLBACK
    private void Awake()
    {
        // A rateDrip of 0 makes delayDrip infinite under float division, so no drip would ever
        // start.
        delayDrip = 1 / rateDrip;
        drips = new Queue<GameObject>();
        pipesTween = new List<Transform>();
    }

    void Start()
    {
        // Each of these dialogs gets one OnShow pass here; StartDelay hides them all after
        // delayStart.
        GUIManager.Instance.OnShowDialog<DialogHome>("Dialog/Home");
        GUIManager.Instance.OnShowDialog<DialogLevelSelect>("Dialog/SelectLevel");
        GUIManager.Instance.OnShowDialog<RankDialog>("Dialog/Ranking");
        GUIManager.Instance.OnShowDialog<DialogSetting>("Dialog/Setting");
        GUIManager.Instance.OnShowDialog<DialogBuySet>("Dialog/BuySet");
        GUIManager.Instance.OnShowDialog<DialogMore>("Dialog/More");

        StartCoroutine(StartDelay());
    }

    public IEnumerator StartDelay()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(delayStart);
        yield return new WaitForEndOfFrame();
        GUIManager.Instance.OnHideAllDialog();
        yield return new WaitForEndOfFrame();
        flashScreen.SetActive(false);
        GUIManager.Instance.OnShowDialog<DialogHome>("Dialog/Home");
    }

    public void StartGame()
    {
        // Stops any leftover Watering or failure coroutine, and clears time scaling, tween lists
        // and counters, before a new level starts.
        StopAllCoroutines();
        pipesTween.Clear();
        selfTween = null;
        m_ScaleTime = 1;
        m_IsTimeScaled = false;
        countTween = 0;
        m_TimeCurrent = 0;
        m_currentDelayDrip = 0;
        m_IsPlaying = true;
        PopulateLevel();
    }

    void PopulateLevel()
    {
        //on populate
        LevelModel level = GameDataController.Instance.GetDataLevel(m_LevelCurrent);
        // A missing level stops play and clears the dialogs; a frame later, level select reopens
        // with a message.
        if(level == null)
        {
            m_IsPlaying = false;
            StartCoroutine(PopulateLevelFailed());
            GUIManager.Instance.OnHideAllDialog();
            return ;
        }
        m_TimeGame = level.time;
        PipeMatrix.Instance.LoadMatrix(level.rows.ToArray());
    }

    public IEnumerator PopulateLevelFailed()
    {
        yield return new WaitForEndOfFrame();
        GUIManager.Instance.OnShowDialog<DialogLevelSelect>("Dialog/SelectLevel");
        GUIManager.Instance.ShowMessageBox("This level was not available, please contact the developer to make more levels.\nPOPULATE_OUT_OF_RANGE",MESSAGETYPE.OK,null);
    }

    void Update()
    {
        if(m_IsPlaying)
        {
            // If the drip interval has passed but the previous drip is still moving, the timer
            // keeps growing, and a new drip starts on the first frame the old one is hidden.
            m_currentDelayDrip += Time.deltaTime*m_ScaleTime;
            if(m_currentDelayDrip >= delayDrip)
            {
                if(drip.activeInHierarchy == false){
                    m_currentDelayDrip = 0;
                    //start drip
                    Drip();
                }
            }

            // Game time runs at m_ScaleTime speed, so a scale of 0.5 halves how fast the level
            // clock drains.
            m_TimeCurrent += Time.deltaTime*m_ScaleTime;
            if(m_TimeCurrent >= m_TimeGame)
            {
                // Clamping keeps the percent at 1 and the label at 0. Lose calls Stop, so later
                // frames skip this block.
                m_TimeCurrent = m_TimeGame;
                //lose the game
                Lose();
            }

            // For example, m_TimeGame 60 and m_TimeCurrent 15 give a fill of 0.25 and a label of
            // 45.
            m_Percent = m_TimeCurrent/m_TimeGame;

            // still in right game calculate percent
            //tinh phan trăm thời gian đã chơi
            txtFillPool.text = (m_TimeGame - m_TimeCurrent).ToString("0");

            //tinh toán phần trăm trên fill
            imgFillPool.fillAmount = m_Percent;
        }
    }
    #endregion

    float m_ScaleTime = 1;
    private void Drip()
    {
        //spawn and start drip
        drip.transform.position = transDropper.position;
        drip.SetActive(true);

        // EndDrip hides the drip when its move completes, which lets Update start the next one.
        drip.transform.DOMove(transDropperEnd.position,timeMoveDrip).OnComplete(EndDrip);
    }

    public void EndDrip()
    {
        // hide drip object
        drip.SetActive(false);
    }

    #region CHECK WIN LOSE CONDITION
    public void Win()
    {
        Stop();
        BackgroundManager.Instance.Win();
        StartCoroutine(Watering());
    }

    public IEnumerator Watering()
    {
        SoundManager.Instance.OnPlaySound("victory");
        // If music was off, it is turned on for the celebration and switched back off after the
        // last drip.
        bool currentMusicState = SoundManager.isMusic;
        if(!currentMusicState){
            SoundManager.Instance.OnChangeSettingMusic(true);
        }
        wateringDrips = new GameObject[countWater];
        for(int i = 0; i < countWater; i++)
        {
            yield return new WaitForSeconds(delayWater);
            // đổi vị trí thêm ống nước vào
            // chỉ them vao tam thoi roi xoa

            wateringDrips[i] =Instantiate(drip,transDrop);
            wateringDrips[i].transform.position = transWatering.position;

            wateringDrips[i].SetActive(true);
            drips.Enqueue(wateringDrips[i]);
            // All watering tweens share timeMoveDrip and start in order, so each completion's
            // Dequeue removes the drip that just finished.
            wateringDrips[i].transform.DOMove(transWateringEnd.position,timeMoveDrip).OnComplete(
                ()=>{
                    Destroy(drips.Dequeue());
                }
            );    
        }

        //wait to last finish
        yield return new WaitForSeconds(delayWater);

        if(!currentMusicState){
            SoundManager.Instance.OnChangeSettingMusic(currentMusicState);
        }
        ShowWin();
    }

    public void ShowWin()
    {
        GUIManager.Instance.OnShowDialog<DialogWin>("Dialog/Win");
    }

    public void Lose()
    {
        Stop();
        BackgroundManager.Instance.Lose();
        GUIManager.Instance.OnShowDialog<DialogLose>("Dialog/Lose");
    }

    #endregion

#region  Event dialog
    public void OnReplay()
    {
        GUIManager.Instance.OnHideAllDialog();
        GUIManager.Instance.OnShowDialog<DialogPlay>("Dialog/Play");
        SoundManager.Instance.OnPlaySound("star3");
    }

    public void OnContinue()
    {
        GUIManager.Instance.OnHideAllDialog();
        // m_LevelCurrent is 1-based. With 10 stored levels, level 9 advances to 10, while level 10
        // goes back to level select.
        if(m_LevelCurrent < GameDataController.Instance.GetDataPlay().stars.Count)
        {
            m_LevelCurrent ++;
            GUIManager.Instance.OnShowDialog<DialogPlay>("Dialog/Play");
            SoundManager.Instance.OnPlaySound("star3");
        }
        else
        {
            GUIManager.Instance.OnShowDialog<DialogLevelSelect>("Dialog/SelectLevel");
        }
    }

    public void OnBackHome()
    {
        GUIManager.Instance.OnHideAllDialog();
        AdManager.Instance.ShowInterstitial();
        GUIManager.Instance.OnShowDialog<DialogHome>("Dialog/Home");
        SoundManager.Instance.OnPlaySound("ting");
        Stop();
        BackgroundManager.Instance.End();
    }
#endregion

    public bool IsPlaying 
    {
        get{return m_IsPlaying;}
    }
#region CONTROLLER ANIMATION PLAY
    /// <summary>
    /// Only the tweens in pipesTween and selfTween are paused; the drip move tween is in neither,
    /// so it keeps running.
    /// </summary>
    public void Pause()
    {
        m_IsPlaying = false;
        // pause tween

        foreach(Transform transTween in pipesTween)
        {
            transTween.DOPause();
        }

        if(selfTween != null)
        {
            selfTween.DOPause();
        }
    }

    public void Resume()
    {
        m_IsPlaying = true;
        // resume tween
        foreach(Transform transTween in pipesTween)
        {
            transTween.DOPlay();
        }

        if(selfTween != null)
        {
            selfTween.DOPlay();
        }
    }

    public void Stop()
    {
        // Unlike Pause, Stop kills the tweens and drops them from the lists, so they can't be
        // resumed.
        m_IsPlaying = false;
        dialogPlay.btnPause.interactable = false;
        //stop tween
        foreach(Transform transTween in pipesTween)
        {
            transTween.DOKill();
        }
        pipesTween.Clear();

        if(selfTween != null)
        {
            selfTween.DOKill();
            selfTween = null;
        }
    }

    public void OnScaleTime(float scale,float duration)
    {
        btnHelp = dialogPlay.btnHelp;
        btnHelp.interactable = false;
        m_ScaleTime = scale;
        m_IsTimeScaled = true;
        // The scale tween serves only as a timer of length duration. Keeping it in selfTween lets
        // Pause, Resume and Stop act on it. If Stop kills it, ReturnScaleTime does not run, and
        // the scale stays until StartGame resets it.
        transform.DOScale(Vector3.one,duration).OnComplete(ReturnScaleTime);
        selfTween = transform;
    }

    public void ReturnScaleTime()
    {
        selfTween = null;
        m_ScaleTime = 1;
        m_IsTimeScaled = false;
        // After one use the help button is hidden, not re-enabled.
        btnHelp.gameObject.SetActive(false);
    }
    #endregion
}
