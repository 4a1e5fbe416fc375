/*
 * Builds the level list each time it is shown: it pauses the game, destroys earlier entries,
 * clones one entry per stored star count, then shows the star total. A level is locked when the
 * level before it has zero stars. Picking an open level sets the 1-based CurrentLevel and moves on
 * to BuySet.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogLevelSelect : BaseDialog {
    public Text txtStarsTotal;

    [Header("populate levels")]
    public GameObject template_ItemLevel;
    public Text template_txtNameLevel;
    public GameObject[] template_stars;
    public Button template_btn;
    public GameObject template_lock;
    public Transform transPopulate;
    private PlayData datas;
    public int maxStars = 3;
    public override void OnShow(object data)
    {
        base.OnShow(data);
        datas = GameDataController.Instance.GetDataPlay();
        GameController.Instance.Pause();
        ClearPanel();
        Populate();
        txtStarsTotal.text = datas.totalStars.ToString();
    }

    void ClearPanel()
    {
        foreach(Transform transChild in transPopulate)
        {
            Destroy(transChild.gameObject);
        }
    }

    void Populate()
    {
        Button button;
        for(int i = 0 ; i < datas.stars.Count; i++)
        {
            // The template's own widgets are set before each Instantiate, so every clone copies
            // the text, star and lock state set for its level.
            template_txtNameLevel.text = (i+1).ToString();
            // Only one star object is active at a time: a count of 2 shows template_stars[1], and
            // values outside 1..3 hide all three.
            switch(datas.stars[i])
            {
                case 1:
                    template_stars[0].SetActive(true);
                    template_stars[1].SetActive(false);
                    template_stars[2].SetActive(false);
                break;
                case 2:
                    template_stars[0].SetActive(false);
                    template_stars[1].SetActive(true);
                    template_stars[2].SetActive(false);
                break;
                case 3:
                    template_stars[0].SetActive(false);
                    template_stars[1].SetActive(false);
                    template_stars[2].SetActive(true);
                break;
                default:
                template_stars[0].SetActive(false);
                template_stars[1].SetActive(false);
                template_stars[2].SetActive(false);
                break;
            }
            if(i != 0 && datas.stars[i - 1] == 0)
            {
                template_lock.SetActive(true);
            }else
            {
                template_lock.SetActive(false);
            }

            button = Instantiate(template_ItemLevel,transPopulate).GetComponent<Button>();
            // A fresh copy of i in each iteration makes each listener pass its own index instead
            // of the loop's final value.
            int storedIndex = i;
            button.onClick.AddListener(() =>
            {
                OnClickLevel(storedIndex);
            });
        }
    }

    public void OnClickLevel(int index)
    {
        // Same rule as the lock icon: index 2 is refused while stars[1] is 0, and index 0 is
        // always open.
        if(index != 0 && datas.stars[index - 1] == 0)
        {
            GUIManager.Instance.ShowMessageBox("You should complete the previous level!",MESSAGETYPE.OK,null);
            return ;
        }
        
        // Item index 0 is level 1.
        GameController.Instance.CurrentLevel = index + 1;
        GUIManager.Instance.OnShowDialog<DialogBuySet>("Dialog/BuySet");
        OnCloseDialog();
    }

    public void OnClickHome()
    {
        OnCloseDialog();
        GUIManager.Instance.OnShowDialog<DialogHome>("Dialog/Home");
    }
}
