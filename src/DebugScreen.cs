/*
 * Appends numbered lines to a scrolling debug list by copying a template Text under the content.
 * Each new line goes to the top, and lines alternate between two colours. Created lines are kept
 * in txts so ClearScreen can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugScreen : MonoSingleton<DebugScreen>
{
    public ScrollRect scroll;
    public Text txt;
    public Transform content;
    private Text tmpText;
    private int counter;
    List<GameObject> txts = new List<GameObject>();
    bool isRedLine;
    public void AddText(string text)
    {
        tmpText = Instantiate(txt.gameObject, content).GetComponent<Text>();
        tmpText.text = (++counter) + "\t" + text;
        // Toggles before the line is coloured, so the first line is red, the second cyan, and so
        // on.
        isRedLine = !isRedLine;
        if (isRedLine)
            tmpText.color = new Color(1, 0.3f, 0.3f);
        else
            tmpText.color = new Color(0.1f, 1f, 1f);
        // Moves the new line to the top, so the newest entry is listed first.
        tmpText.transform.SetAsFirstSibling();
        txts.Add(tmpText.gameObject);
    }

    public void ClearScreen()
    {
        foreach (var item in txts)
        {
            Destroy(item);
        }
    }
}
