/*
 * Plays looping ambience once Begin enables the component, and on Win sends m_Shit flying to a
 * target after a delay. Update runs two countdowns. Each countdown fires, then resets to its delay
 * field. One shows a thought bubble with a pig sound, and the other plays the chicken sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BGSet4 : BackgroundObject {
    public GameObject m_Shit;
    public GameObject m_Chicken;
    public GameObject m_Think;

    [Header("chicken laugh")]
    public float m_DelayLaugh = 8;
    public float timerLaugh = 6;

    [Header("think...")]
    public float m_DelayThink = 7;
    public float m_DurationThink;
    public float timer = 5;
    
    [Header("shit...")]
    public Transform m_TransEndShit;
    public float m_DelayShit;
    public float m_DurationShitFly;

    private void Awake()
    {
        // Update stays off until Begin, so the timers' starting values set the first firing after
        // Begin. After that, the delay fields set the gaps.
        enabled = false;
    }
    public override void Begin()
    {
        enabled = true;
    }

    private void Update()
    {
        timer -= Time.deltaTime;
        if(timer <= 0)
        {
            timer = m_DelayThink;
            StartCoroutine(Think());
        }
        timerLaugh -= Time.deltaTime;
        if(timerLaugh <= 0)
        {
            timerLaugh = m_DelayLaugh;
            MonoSingleton<SoundManager>.Instance.OnPlaySound("chicken");
        }
    }
    public IEnumerator Think()
    {
        // Integer Random.Range excludes its maximum, so this plays one of pig1 to pig4.
        MonoSingleton<SoundManager>.Instance.OnPlaySound("pig" + Random.Range(1, 5));
        m_Think.SetActive(true);
        yield return new WaitForSeconds(m_DurationThink);
        m_Think.SetActive(false);
    }

    public override void Win()
    {
        StartCoroutine(ShitFly());
    }

    public IEnumerator ShitFly()
    {
        yield return new WaitForSeconds(m_DelayShit);
        m_Shit.transform.DOMove(m_TransEndShit.position, m_DurationShitFly).SetEase(Ease.OutQuart);
        // The rotation targets the end transform's local Euler angles, while the move uses its
        // world position.
        m_Shit.transform.DORotate(m_TransEndShit.localRotation.eulerAngles, m_DurationShitFly);
    }
}
