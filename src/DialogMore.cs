/*
 * Lists the entries from MoreGameCache. If the cache is ready when the dialog is shown, it fills
 * the list at once; otherwise a coroutine animates a loading label every half second until the
 * cache is done. Each entry is made by setting up the template widgets and cloning the template.
 * AutoTilt then sizes the scroll content and removes the loading object. Once the list is built,
 * later shows skip all of this, and download buttons open the entry's link.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogMore : BaseDialog {
    public RectTransform scrollRect;
    private bool isShowed;

    [Header("show loading")]
    public Transform transLoading;
    public Text txtLoading;
    int countDot = 1;
    string dots;
    
    [Header("show items")]
    public ItemMore templateItem;
    public Text titleItem;
    public Image imgItem;
    public Text descItem;
    public Image imgBackItem;
    bool isGroundBlue;
    Color colorBack;

    MoreGameCache.MoreGameItem[] items;
    public override void OnShow(object data)
    {
        base.OnShow(data);
        // isShowed is set only at the end of PopulateData, so shows after the list is built do
        // nothing more.
        if(isShowed)return;

        if(MoreGameCache.Instance.isDone)
        {
            PopulateData();
        }else
        {
            StartCoroutine(FlashLoading());
        }
    } 

    void CleanSubObject()
    {
        foreach(Transform transChild in scrollRect)
        {
            Destroy(transChild.gameObject);
        }
    }

    public IEnumerator FlashLoading()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.5f);
            dots = new string('.',countDot);
            txtLoading.text = "Loading\n" + dots;

            // The dot count cycles 1, 2, 3, 1: at 3 it drops by 2, otherwise it grows by 1.
            countDot += (countDot >= 3 ? -2 : 1);
            if( MoreGameCache.Instance.isDone ){
                PopulateData();
                StopAllCoroutines();
            }
        }
    }

    private void PopulateData()
    {
        items = MoreGameCache.Instance.GetCache();
        for(int i = 0; i < items.Length; i++)
        {
            colorBack = imgBackItem.color;
            // The background alpha alternates 0, 1, 0 and so on, starting with 0 because
            // isGroundBlue starts false. Each clone copies the template change.
            if(isGroundBlue)
            {
                colorBack.a = 1;
                isGroundBlue = false;
            }else
            {
                colorBack.a = 0;
                isGroundBlue = true;
            }

            imgBackItem.color = colorBack;
            // show data
            titleItem.text = items[i].name;
            imgItem.sprite = items[i].icon;
            descItem.text = items[i].description;

            // spawn

            ItemMore itemMore = Instantiate(templateItem,scrollRect).GetComponent<ItemMore>();
            itemMore.index = i;
        }
        isShowed = true;
        AutoTilt();
    }

    [ContextMenu("AutoTilt")]
    public void AutoTilt()
    {
        RectTransform parent = scrollRect;
        // Content height is rebuilt from zero as the sum of each child's height plus spacing,
        // skipping the first child. For example, three 100-high items with spacing 10 give 330.
        parent.sizeDelta = new Vector2(parent.sizeDelta.x,0);

        float spacing = scrollRect.GetComponent<VerticalLayoutGroup>().spacing;
        bool checkFirst = true;
        foreach(Transform transChild in scrollRect.transform)
        {
            if(checkFirst){
                checkFirst = false;
                continue;
            }
            RectTransform child = transChild.GetComponent<RectTransform>();
            parent.sizeDelta += new Vector2(0,child.sizeDelta.y + spacing);
        }
        Destroy(transLoading.gameObject);
    }

    public void OnClickDownload(int index)
    {
        Application.OpenURL(items[index].link);
    }
}
