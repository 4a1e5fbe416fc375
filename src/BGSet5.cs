/*
 * On Win, starts a coroutine that waits m_DelayChangeSprite seconds and then swaps the target
 * renderer's sprite to m_SprFull.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BGSet5 : BackgroundObject {
    public SpriteRenderer m_SprTarget;
    public Sprite m_SprFull;
    public float m_DelayChangeSprite;

    public override void Win()
    {
        StartCoroutine(ChangeSprite());
    }

    IEnumerator ChangeSprite()
    {
        yield return new WaitForSeconds(m_DelayChangeSprite);
        m_SprTarget.sprite = m_SprFull;
    }
}
