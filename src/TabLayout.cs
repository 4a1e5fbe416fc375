/*
 * Tab bar that shows one panel at a time. The tabs, sprTabs, sprTabsActive, panels and sprTitles
 * arrays are indexed in parallel by tab number. Selecting a tab swaps the old tab to its normal
 * sprite and hides its panel before activating the new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabLayout : MonoBehaviour
{
	public Image imgTitle;
	public Sprite[] sprTitles;
	
    public Button[] tabs;
    public Sprite[] sprTabs;
    public Sprite[] sprTabsActive;
	
	public Transform[] panels;

    /// <summary>
    /// Starts at 0, so tab 0 is treated as already active, and selecting it first does nothing.
    /// </summary>
    private int m_Index;

    public void OnTabSelected(int index)
    {
        if (index == m_Index) return;
        MonoSingleton<SoundManager>.Instance.OnPlaySound("button");
        if (imgTitle!=null)
			imgTitle.sprite = sprTitles[index];	
		
		panels[m_Index].gameObject.SetActive(false);
        tabs[m_Index].image.sprite = sprTabs[m_Index];
        m_Index = index;
        panels[m_Index].gameObject.SetActive(true);
        tabs[m_Index].image.sprite = sprTabsActive[m_Index];
    }
}
