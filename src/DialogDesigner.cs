/*
 * Editor dialog for building and editing level data. It reads the level file from the project's
 * data folder and lays a clickable grid of cells over the PipeMatrix board. Clicking a cell
 * rewrites one digit in the selected level's strings. A level's rows list holds _rows strings of
 * pipe types followed by _rows strings of rotations, with one digit per column. After every edit,
 * TestMatrix re-reads the level field and reloads the matrix so the board shows the change.
 * SaveData writes the whole data set back as indented JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DialogDesigner : BaseDialog
{
    [Header("designer data")]
    public int _rows;
    public int _columns;
    /// <summary>
    /// Jagged grid indexed [row][column]. Awake sizes it from _rows and _columns, so those values
    /// must be set before Awake runs.
    /// </summary>
    private CellHelper[][] _cells;
    public CellHelper preCell;
    [Header("test data")]
    private int currentLevel;
    private LevelsData datas;
    public InputField inputLevel;
    public InputField inputTime;

    private PipeMatrix matrix;
    private List<GameObject> blocks;
    /// <summary>
    /// Relative to Application.dataPath, so it must start with a slash.
    /// </summary>
    public string pathData = "/Resources/levels.json";

    private void Awake()
    {
        blocks = new List<GameObject>();
        _cells = new CellHelper[_rows][];
        for (int i = 0; i < _rows; i++)
        {
            _cells[i] = new CellHelper[_columns];
        }
    }

    public override void OnShow(object data)
    {
        base.OnShow(data);
        MonoSingleton<GameController>.Instance.Pause();
        matrix = MonoSingleton<PipeMatrix>.Instance;
        // Re-reads the file on every show, which replaces in-memory edits that SaveData has not
        // written.
        LoadData();

        PopulateBlock();
        // On the first show currentLevel is still 0, so the dialog starts at level 1 and fills the
        // input field. Later shows re-parse whatever the field holds.
        if (currentLevel == 0)
        {
            currentLevel = 1;
            inputLevel.text = 1.ToString();
            PopulateLevel(1);
        }
        else
        {
            try
            {
                currentLevel = int.Parse(inputLevel.text);
                PopulateLevel(currentLevel);
            }
            catch (Exception)
            {
                MonoSingleton<GUIManager>.Instance.ShowMessageBox("You must enter level number");
                return;
            }
        }
    }

    public void Clear()
    {
        foreach (var item in blocks)
        {
            Destroy(item);
        }
        blocks.Clear();
    }

    public void PopulateBlock()
    {
        Clear();
        Vector3 size = preCell.GetComponent<RectTransform>().rect.size;
        // Places the top-left cell so the grid is centred horizontally. For example, with 5
        // columns of width 100, x starts at -200 and the cells sit at -200, -100, 0, 100 and 200.
        // With 4 rows of height 100, y starts at 200 and steps down by 100 per row.
        Vector3 centerPos = new Vector3((-(_columns - 1) / 2f) * size.x, ((float)_rows / 2) * size.y, 0);
        for (int i = 0; i < _rows; i++)
        {
            for (int j = 0; j < _columns; j++)
            {
                _cells[i][j] = Instantiate(preCell, transform);
                _cells[i][j].transform.localScale = Vector3.one;
                _cells[i][j].transform.localPosition = centerPos + (new Vector3(j * size.x, -1 * i * size.y, 0));
                blocks.Add(_cells[i][j].gameObject);
                _cells[i][j].host = this;
                _cells[i][j]._pos = new Pair<int, int>(i, j);
            }
        }
    }

    public void PopulateLevel(int level)
    {
        try
        {
            matrix.LoadMatrix(datas.levels[currentLevel - 1].rows.ToArray());
            matrix.RemoveAllCollider();
        }
        catch (Exception ex)
        {
            // Only an out-of-range index shows a message and clears the board. Any other exception
            // is swallowed, and the time field is still filled below.
            if (ex is ArgumentOutOfRangeException)
            {
                MonoSingleton<GUIManager>.Instance.ShowMessageBox("Level out of range");
                matrix.Clear();
                return;
            }
        }

        inputTime.text = datas.levels[currentLevel - 1].time.ToString();
    }

    public void ChangePipe(Pair<int, int> pos)
    {
        char[] tmp = datas.levels[currentLevel - 1].rows[pos.first].ToCharArray();
        // Converts the ASCII digit to a number and cycles it through 0, 1, 2. For example, '2'
        // becomes 3, wraps to 0, and is written back as '0'.
        int digit = tmp[pos.second] - 48;
        digit++;
        if (digit >= 3)
        {
            digit = 0;
        }
        tmp[pos.second] = (char)(digit + 48);
        datas.levels[currentLevel - 1].rows[pos.first] = new string(tmp);

        TestMatrix();
    }

    public void Rotate(Pair<int, int> pos)
    {
        // Rotation strings sit _rows entries after the type strings. The digit cycles through 0 to
        // 3, so '3' wraps to '0'.
        char[] tmp = datas.levels[currentLevel - 1].rows[pos.first + _rows].ToCharArray();
        int digit = tmp[pos.second] - 48;
        digit++;
        if (digit >= 4)
        {
            digit = 0;
        }
        tmp[pos.second] = (char)(digit + 48);
        datas.levels[currentLevel - 1].rows[pos.first + _rows] = new string(tmp);

        TestMatrix();
    }

    public void TestMatrix()
    {
        try
        {
            currentLevel = int.Parse(inputLevel.text);
            PopulateLevel(currentLevel);
        }
        catch (Exception)
        {
            MonoSingleton<GUIManager>.Instance.ShowMessageBox("You must enter a number in level");
            return;
        }
    }

    public void OnClickRandomRotation()
    {
        // Each row holds one digit per column.
        int length = _columns;
        List<string> rows = datas.levels[currentLevel - 1].rows;
        // Regenerates only the second half of the rows, which holds the rotations. With 8 strings,
        // indices 4 to 7 are rebuilt with one random digit from 0 to 3 per column.
        for (int i = rows.Count / 2; i < rows.Count; i++)
        {
            rows[i] = string.Empty;
            for (int j = 0; j < length; j++)
            {
                rows[i] += UnityEngine.Random.Range(0, 4);
            }
        }
        TestMatrix();
    }

    #region Read Input Level
    /// <summary>
    /// Parses the level and the time separately, and a failure in either shows its own message. A
    /// valid time is stored only in memory until SaveData runs.
    /// </summary>
    public void EndInputLevelTime()
    {
        try
        {
            currentLevel = int.Parse(inputLevel.text);
        }
        catch (Exception)
        {
            MonoSingleton<GUIManager>.Instance.ShowMessageBox("You must enter a number in level");
            return;
        }
        int time;
        try
        {
            time = int.Parse(inputTime.text);
        }
        catch (Exception)
        {
            MonoSingleton<GUIManager>.Instance.ShowMessageBox("You must enter a number in time of level");
            return;
        }
        try
        {
            datas.levels[currentLevel - 1].time = time;
        }
        catch (ArgumentOutOfRangeException)
        {
            MonoSingleton<GUIManager>.Instance.ShowMessageBox("Level out of range");
        }
    }

    public void EndInputLevel()
    {
        try
        {
            currentLevel = int.Parse(inputLevel.text);
            PopulateLevel(currentLevel);
        }
        catch (Exception)
        {
            MonoSingleton<GUIManager>.Instance.ShowMessageBox("You must enter a number in level");
            return;
        }
        PopulateLevel(currentLevel);
    }
    #endregion

    private void LoadData()
    {
        // Expects the file to deserialize into LevelsData. If the file is missing,
        // File.ReadAllText throws and the dialog does not finish showing.
        datas = JsonUtility.FromJson<LevelsData>(File.ReadAllText(Application.dataPath + pathData));
    }
    public void SaveData()
    {
        File.WriteAllText(Application.dataPath + pathData, JsonUtility.ToJson(datas, true));
    }

}
