/*
 * Forwards a click to its host dialog together with this item's index.
 */
using UnityEngine;

public class ItemMore : MonoBehaviour
{
    public DialogMore host;
    public int index;

    public void OnClick()
    {
        host.OnClickDownload(index);
    }
}
