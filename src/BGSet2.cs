/*
 * On Win, tweens the fill image's fill amount to full over m_Duration and swaps the baby sprite to
 * the happy one at once.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BGSet2 : BackgroundObject
{
    public Image m_ImgFill;
    public SpriteRenderer renderBaby;
    public Sprite sprBabyHappy;
    public float m_Duration;

    public override void Win()
    {
        m_ImgFill.DOFillAmount(1, m_Duration);
        renderBaby.sprite = sprBabyHappy;
    }
}
