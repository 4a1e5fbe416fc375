/*
 * One cell of the level designer grid. It forwards pointer clicks to its host designer along with
 * its own position: a left click cycles the rotation and a right click cycles the pipe type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CellHelper : MonoBehaviour, IPointerClickHandler
{
    public DialogDesigner host;
    /// <summary>
    /// Holds the row in first and the column in second. DialogDesigner.PopulateBlock assigns it
    /// together with host when it creates the cell.
    /// </summary>
    public Pair<int, int> _pos;

    public void OnClickSwitch()
    {
        host.ChangePipe(_pos);
    }

    public void OnClickRotate()
    {
        host.Rotate(_pos);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        switch (eventData.button)
        {
            case PointerEventData.InputButton.Left:
                OnClickRotate();
                break;
            case PointerEventData.InputButton.Right:
                OnClickSwitch();
                break;
            // Middle clicks and any other buttons do nothing.
            default:
                break;
        }
    }
}
