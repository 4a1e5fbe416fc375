/*
 * Hides the plant at startup by scaling it to zero, then on Win tweens its scale up to m_ScaleTo
 * over m_Duration seconds.
 */
using UnityEngine;
using DG.Tweening;

public class BGSet1 : BackgroundObject {
    public GameObject m_Plant;
    public float m_ScaleTo;
    public float m_Duration;

    private void Awake()
    {
        m_Plant.transform.localScale = Vector3.zero;
    }

    public override void Win()
    {
        m_Plant.transform.DOScale(m_ScaleTo, m_Duration);
    }
	
}
