/*
 * On Win, activates the win particle object and does nothing else.
 */
using UnityEngine;
using DG.Tweening;

public class BGSet6 : BackgroundObject {
    public GameObject particleWin;
    public override void Win()
    {
        particleWin.SetActive(true);
    }
}
