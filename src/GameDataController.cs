/*
 * Loads level definitions from a Resources text asset and player progress from a JSON file under
 * persistentDataPath. The per-level stars list is kept the same length as the level list: a fresh
 * file is created when none exists, and otherwise the list is padded or trimmed and saved again.
 * UpdateData recomputes the total stars and then writes the file. Init has to run before
 * GetDataLevel or GetDataPlay return loaded data.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class GameDataController : MonoSingleton<GameDataController>
{
    [Header("run-time data, do not touch!")]
    public LevelsData m_LevelsData;
    public PlayData m_PlayData;

    public string m_NameFileLevel = "levels";
    public string m_PathFilePlay = "/PlayData.json";

    public override void Init()
    {
        LoadData();
    }
    private void LoadData()
    {
        TextAsset _textAsset = Resources.Load<TextAsset>(m_NameFileLevel);
        // A missing levels asset returns here, before any play data is read or created.
        if (_textAsset == null)
        {
            Debug.LogError("File levels was not found!");
            return;
        }
        m_LevelsData = JsonUtility.FromJson<LevelsData>(_textAsset.text);

        // m_PathFilePlay starts with a slash, so plain concatenation gives a file directly inside
        // persistentDataPath.
        string _path = Application.persistentDataPath + m_PathFilePlay;
        if (!File.Exists(_path))
        {
            Debug.LogWarning("Path not found! - GameDataController.LoadData()");
            m_PlayData = new PlayData()
            {
                totalStars = 0,
                stars = new List<int>() { },
                setsBackground = new List<bool>() { true, false, false, false, false, false },
                setsPipe = new List<bool>() { true, false, false, false }
            };
            // One zero entry per level, so that stars[level - 1] lines up with levels[level - 1].
            for (int i = 0; i < m_LevelsData.levels.Count; i++)
            {
                m_PlayData.stars.Add(0);
            }
            // SaveData is called directly because every count is zero and totalStars is already 0,
            // so there is nothing to recalculate.
            SaveData();
            return;
        }
        string _jsonDataPlay = File.ReadAllText(_path);
        m_PlayData = JsonUtility.FromJson<PlayData>(_jsonDataPlay);
        //level count changed since the play data was saved
        int levelPlay = m_PlayData.stars.Count;
        int all_levels = m_LevelsData.levels.Count;
        if (levelPlay != all_levels)
        {
            if (levelPlay < all_levels) //more new level
            {
                for (int i = levelPlay; i < all_levels; i++)
                {
                    m_PlayData.stars.Add(0);
                }
                UpdateData();
            }
            else // remove old levels
            {
                // For example, 12 saved entries and 10 levels removes 2 entries starting at index
                // 10, dropping the stars for the removed levels.
                m_PlayData.stars.RemoveRange(all_levels, levelPlay - all_levels);
                UpdateData();
            }
        }
    }
    /// <summary>
    /// update data after play level
    /// </summary>
    public void UpdateData()
    {
        // Totals are recomputed first so that the written file always carries a totalStars
        // matching its stars list.
        ReCalculate();
        SaveData();
    }
    /// <summary>
    /// re calculate total stars
    /// </summary>
    private void ReCalculate()
    {
        m_PlayData.totalStars = 0;
        for (int i = 0; i < m_PlayData.stars.Count; i++)
        {
            m_PlayData.totalStars += m_PlayData.stars[i];
        }
    }
    private void SaveData()
    {
        if (m_PlayData == null)
        {
            Debug.LogError("play data was null - GameDataController.SaveData()");
            return;
        }
        string _jsonDataPlay = JsonUtility.ToJson(m_PlayData, true);
        string _path = Application.persistentDataPath + m_PathFilePlay;
        File.WriteAllText(_path, _jsonDataPlay);
    }
    public LevelModel GetDataLevel(int level)
    {
        // level is 1-based: level 1 reads index 0, and a level above the count returns null
        // instead of indexing.
        if (level > m_LevelsData.levels.Count) return null;
        return m_LevelsData.levels[level - 1];
    }
    public PlayData GetDataPlay()
    {
        return m_PlayData;
    }
}
