/*
 * Shows a flower whose sprite tracks a health fraction clamped to 0..1, and can animate that
 * fraction up to full over time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class Flower : MonoBehaviour {

    private SpriteRenderer m_SpriteRenderer;
    public Sprite[] sprites;
    public float m_HpPercent = 1;
    public float scaleTimeFill;
    public float HPPercent{
        get{
            return m_HpPercent;
        }
        set{
            if(value < 0)
                m_HpPercent = 0;
            else if(value > 1)
                m_HpPercent = 1;
            else
            {
                m_HpPercent = value;
            }
            // Maps the fraction to a sprite index. With 4 sprites, 0.6 gives 2, and 1.0 gives 4,
            // which is clamped to the last index 3.
            int i = (int)(m_HpPercent * sprites.Length);
            if(i == sprites.Length)
                i = sprites.Length - 1;
            m_SpriteRenderer.sprite = sprites[i];
        }
    }
    void Awake (){
        // The HPPercent setter uses this renderer, so it must not be set before Awake runs.
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void FulFill()
    {
        StartCoroutine(Filling());
    }

    public IEnumerator Filling()
    {
        while(true)
        {
            yield return new WaitForEndOfFrame();
            // Each frame adds deltaTime times scaleTimeFill, so with scaleTimeFill 0.5 a fill from
            // 0 takes about two seconds. The loop stops once the setter clamps the value to 1.
            HPPercent = m_HpPercent + Time.deltaTime * scaleTimeFill;
            if(m_HpPercent>= 1)
            yield break;
        }
    }
}
