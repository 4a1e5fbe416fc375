/*
 * Stores the chosen background index in PlayerPrefs under "combo_background" and shows the
 * matching sprite. It keeps at most one live instance of the matching background set. StartGame
 * replaces any earlier instance, Win and Lose forward to it, and End destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BackgroundManager : MonoSingleton<BackgroundManager>
{
    public Image m_ImgBackground;
    public Sprite[] m_SprBackground;
    public List<BackgroundObject> backgroundSets;

    private BackgroundObject _bgSet;
    private int _index;
    public override void Init()
    {
        ChooseBackground(PlayerPrefs.GetInt("combo_background", 0));
    }
    public void ChooseBackground(int index)
    {
        PlayerPrefs.SetInt("combo_background", index);
        _index = index;
        // The same index picks the sprite here and the prefab in StartGame, so m_SprBackground and
        // backgroundSets must line up entry for entry.
        m_ImgBackground.sprite = m_SprBackground[index];
    }
    public void StartGame()
    {
        if(_bgSet != null)
        {
            Destroy(_bgSet.gameObject);
        }
        _bgSet = Instantiate(backgroundSets[_index],transform);
        StartCoroutine(DelayStart());
    }
    public IEnumerator DelayStart()
    {
        // Begin is deferred until the end of the frame in which the set was created.
        yield return new WaitForEndOfFrame();
        _bgSet.Begin();
    }
    public void Win()
    {
       // Win and Lose expect StartGame to have created a set.
       _bgSet.Win();
    }
    public void Lose()
    {
        _bgSet.Lose();
    }
    public void End()
    {
        if(_bgSet != null)
        {
            Destroy(_bgSet.gameObject);
        }
    }
}
