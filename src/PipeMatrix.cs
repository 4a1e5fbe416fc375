/*
 * Holds the rows-by-columns pipe grid and checks whether water can flow from the start cell to the
 * end cell. Init clones hidden template pipes, allocates the jagged array, and applies the saved
 * pipe sprite set, so it must run before LoadMatrix. LoadMatrix reads 2*_rows strings: the first
 * _rows give each cell's type and the next _rows give its starting rotation digit. It clones the
 * templates into a grid centred on this transform. HasGoodPath is called from Pipe.EndRotation. It
 * walks from the start cell, entering from above, and follows each pipe's exit until the end pipe
 * is reached or the path breaks.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PipeMatrix : MonoSingleton<PipeMatrix>
{
    /// <summary>
    /// These size the jagged array and the layout; LoadMatrix indexes matrixData[y][x] and
    /// matrixData[y + _rows][x] for every cell.
    /// </summary>
    [SerializeField]
    public int _rows;
    [SerializeField]
    public int _columns;

    [SerializeField]
    Transform _upperLeft;

    public bool _isDummy;

    Pipe[][] _pipes;
    List<GameObject> _gameObjects;

    [SerializeField]
    SpriteRenderer _pipeBackground;

    [Header("pipe for instantiate")]
    public Pipe m_StraightPipe;
    public Pipe m_RoundPipe;
    /// <summary>
    /// The runtime template clones; ChoosePipe swaps their sprites, so every later LoadMatrix copy
    /// inherits the chosen set.
    /// </summary>
    [SerializeField]
    Pipe _straightPipe;
    [SerializeField]
    Pipe _roundPipe;


    [Header("pipe set")]
    public Sprite[] m_SprsStraight;
    public Sprite[] m_SprsRound;
    public SpriteRenderer m_RenderValve;
    public SpriteRenderer m_RenderFunnel;
    public SpriteRenderer m_RenderWheel;
    public Sprite[] m_SprVavle;
    public Sprite[] m_SprFunnel;
    public Sprite[] m_SprWheel;


    /// <summary>
    /// Each pair is first = row (y) and second = column (x), built from the inspector fields in
    /// InitMatrix.
    /// </summary>
    Pair<int, int> _start;
    Pair<int, int> _end;

    [Header("start, end position")]
    public int m_Start_Y;
    public int m_Start_X;
    public int m_End_Y;
    public int m_End_X;

    [Header("fake data | no longer used")]
    [Header("Use the \"Game tools / Level Editor \" instead")]
    public string[] m_dataFaked;

    public override void Init()
    {
        InitRootPipe();
        InitMatrix();
        // ChoosePipe writes to the templates, so InitRootPipe must have run first; the saved set
        // index defaults to 0.
        ChoosePipe(PlayerPrefs.GetInt("combo_pipe", 0));
    }

    private void InitRootPipe()
    {
        _straightPipe = Instantiate(m_StraightPipe, transform);
        // The templates stay parked off-screen and are never added to _gameObjects, so Clear does
        // not destroy them.
        _straightPipe.transform.position = new Vector3(-10f, -10f);

        _roundPipe = Instantiate(m_RoundPipe, transform);
        _roundPipe.transform.position = new Vector3(-10f, -10f);

    }
    void InitMatrix()
    {
        _pipes = new Pipe[_rows][];
        for (int i = 0; i < _rows; i++)
        {
            _pipes[i] = new Pipe[_columns];
        }

        _gameObjects = new List<GameObject>();
        _start = new Pair<int, int>(m_Start_Y, m_Start_X);
        _end = new Pair<int, int>(m_End_Y, m_End_X);
    }
    /// <summary>
    /// choose the pipe set and store the choice in prefs
    /// </summary>
    public void ChoosePipe(int index)
    {
        // The index is stored before the sprites are applied; each of the five sprite arrays needs
        // an entry at this index.
        PlayerPrefs.SetInt("combo_pipe", index);
        _straightPipe.GetComponent<SpriteRenderer>().sprite = m_SprsStraight[index];
        _roundPipe.GetComponent<SpriteRenderer>().sprite = m_SprsRound[index];
        m_RenderValve.sprite = m_SprVavle[index];
        m_RenderFunnel.sprite = m_SprFunnel[index];
        m_RenderWheel.sprite = m_SprWheel[index];
    }

    public void Clear()
    {
        // DOKill stops a running turn without firing its OnComplete, so EndRotation does not run
        // on a pipe being destroyed.
        foreach (var gameObject in _gameObjects)
        {
            gameObject.transform.DOKill();
            Destroy(gameObject);
        }
        _gameObjects.Clear();
    }

    public void LoadBackground()
    {
        for (int y = 0; y < _rows; y++)
        {
            for (int x = 0; x < _columns; x++)
            {
                SpriteRenderer background = Instantiate(_pipeBackground);
                background.transform.parent = this.transform;

                // Tiles are spaced by the background sprite's size from _upperLeft. They are not
                // tracked in _gameObjects, so Clear leaves them in place.
                background.transform.localPosition = _upperLeft.localPosition + new Vector3(x * background.sprite.bounds.size.x, -1 * y * background.sprite.bounds.size.y, 0);
            }
        }
    }
    public void LoadMatrix(string[] matrixData)
    {
        Clear();

        Vector3 spriteSize = _straightPipe.GetComponent<SpriteRenderer>().sprite.bounds.size;
        // Worked example with 5 columns and 4 rows of unit-size sprites: x runs from -2 to 2, and
        // y runs from 2 down to -1.
        Vector3 start = new Vector3(-(_columns - 1) / 2f * spriteSize.x, _rows / 2f * spriteSize.y, 0); //position of the upper left corner

        for (int y = 0; y < _rows; y++)
            for (int x = 0; x < _columns; x++)
            {
                Pipe pipe = null;
                // '1' gives a straight pipe and '2' a round one; any other character gets no new
                // pipe for that cell.
                if (matrixData[y][x] == '1')
                    pipe = _straightPipe;
                else if (matrixData[y][x] == '2')
                    pipe = _roundPipe;
                if (pipe != null)
                {
                    _pipes[y][x] = Instantiate(pipe);
                    _pipes[y][x].transform.parent = this.transform;
                    _pipes[y][x].transform.localScale = Vector3.one;
                    _pipes[y][x].transform.localPosition = start + new Vector3(x * spriteSize.x, -1 * y * spriteSize.y, 0);

                    // The rotation digit for row y sits in string y + _rows; for example, '3' -
                    // '0' gives 3 quarter turns.
                    _pipes[y][x].Rotations = matrixData[y + _rows][x] - '0'; //start rotation
                    _gameObjects.Add(_pipes[y][x].gameObject);
                }
            }
    }

    /// <summary>
    /// Reads m_dataFaked in the same layout as LoadMatrix but gives the clones no parent or
    /// position. 48 is the character code of '0'.
    /// </summary>
    public void LoadMatrixNoInstantiates()
    {
        string[] matrixData = m_dataFaked;

        #region Ignore this
        for (int y = 0; y < _rows; y++)
            for (int x = 0; x < _columns; x++)
            {
                Pipe pipe = null;
                if (matrixData[y][x] == '1')
                    pipe = _straightPipe;
                else if (matrixData[y][x] == '2')
                    pipe = _roundPipe;
                if (pipe != null)
                {
                    _pipes[y][x] = Instantiate(pipe);
                    _pipes[y][x].Rotations = matrixData[y + _rows][x] - 48;
                    _gameObjects.Add(_pipes[y][x].gameObject);
                }
            }
        #endregion
    }
    public bool HasGoodPath()
    {
        // The start pipe must open upward toward the inlet, and the end pipe downward toward the
        // outlet, before any walking happens.
        if (!PipeAt(_start).ConnectsUp())
            return false;
        if (!PipeAt(_end).ConnectsDown())
            return false;

        // The cell above start as the previous cell makes the first step enter start from above.
        Pair<int, int> lastPosition = new Pair<int, int>(_start.first - 1, _start.second);
        Pair<int, int> position = _start;
        // Pipe references are compared, so the loop ends when the walk stands on the end cell's
        // pipe.
        while (PipeAt(position) != PipeAt(_end)) //until end position reached
        {
            Pair<int, int> nextPosition = GetNextPosition(lastPosition, position);

            if (!IsInMatrix(nextPosition))
                return false;
            // Also false when the next cell holds no pipe, so a gap ends the walk.
            if (!PipesAreConnected(position, nextPosition))
                return false;
            if (PipeAt(nextPosition) == PipeAt(_start)) //a ring back into start never reaches the end
                return false;


            lastPosition = position;
            position = nextPosition;
        }
        return true;
    }

    /// <summary>
    /// The entry side is taken from where lastPosition sits relative to position. For Round pipes,
    /// one rotation is tested and the other branch covers the rest. That is sound because the entry
    /// side has already been checked as open (ConnectsUp at start, PipesAreConnected afterwards),
    /// which leaves only two rotations possible. For example, entering from the top, rotation 0 (up
    /// and right) exits right and rotation 3 (up and left) exits left.
    /// </summary>
    public Pair<int, int> GetNextPosition(Pair<int, int> lastPosition, Pair<int, int> position)
    {
        Pipe current = PipeAt(position);
        // lastPosition one row above means the walk moved down, so it entered from the top.
        if (lastPosition.first + 1 == position.first) //check the pipes direction from top
        {
            if (current.Type == Pipe.PipeType.Straight)
                return GoDown(position);
            else
            {
                if (current.Rotations == 0)
                    return GoRight(position);
                else
                    return GoLeft(position);
            }
        }
        else if (lastPosition.first - 1 == position.first) //check the pipes direction from bottom
        {
            if (current.Type == Pipe.PipeType.Straight)
                return GoUp(position);
            else
            {
                if (current.Rotations == 1)
                    return GoRight(position);
                else
                    return GoLeft(position);
            }
        }
        else if (lastPosition.second + 1 == position.second) //check the pipes direction from left
        {
            if (current.Type == Pipe.PipeType.Straight)
                return GoRight(position);
            else
            {
                if (current.Rotations == 2)
                    return GoDown(position);
                else
                    return GoUp(position);
            }
        }
        else //check the pipes direction from right
        {
            if (current.Type == Pipe.PipeType.Straight)
                return GoLeft(position);
            else
            {
                if (current.Rotations == 0)
                    return GoUp(position);
                else
                    return GoDown(position);
            }
        }
    }

    /// <summary>
    /// Both pipes must open toward each other; the direction comes from their relative positions,
    /// which are expected to be adjacent.
    /// </summary>
    public bool PipesAreConnected(Pair<int, int> lastPosition, Pair<int, int> position)
    {
        Pipe last = PipeAt(lastPosition);
        Pipe current = PipeAt(position);

        if (last == null || current == null)
            return false;
        if (lastPosition.first + 1 == position.first) //Check from the upper pipe
            return last.ConnectsDown() && current.ConnectsUp();
        else if (lastPosition.first - 1 == position.first) //Check from the lower pipe
            return last.ConnectsUp() && current.ConnectsDown();
        else if (lastPosition.second + 1 == position.second) //Check from the left pipe
            return last.ConnectsRight() && current.ConnectsLeft();
        else //Check from the right pipe
            return last.ConnectsLeft() && current.ConnectsRight();
    }

    /// <summary>
    /// Returns null for positions outside the grid, so callers treat off-grid cells as empty.
    /// </summary>
    public Pipe PipeAt(Pair<int, int> position)
    {
        //Retrieves a pipe, if in the matrix
        if (!IsInMatrix(position))
            return null;
        return _pipes[position.first][position.second];
    }

    public bool IsInMatrix(Pair<int, int> position)
    {
        //Returns if the position is in the matrix
        return position.first >= 0 && position.first < _rows
            && position.second >= 0 && position.second < _columns;
    }

    /// <summary>
    /// first is the row, so going up decreases it.
    /// </summary>
    Pair<int, int> GoUp(Pair<int, int> position)
    {
        return new Pair<int, int>(position.first - 1, position.second);
    }
    Pair<int, int> GoDown(Pair<int, int> position)
    {
        return new Pair<int, int>(position.first + 1, position.second);
    }
    Pair<int, int> GoLeft(Pair<int, int> position)
    {
        return new Pair<int, int>(position.first, position.second - 1);
    }
    Pair<int, int> GoRight(Pair<int, int> position)
    {
        return new Pair<int, int>(position.first, position.second + 1);
    }

    /// <summary>
    /// Names the side of position that was entered from, using the same comparisons as
    /// GetNextPosition.
    /// </summary>
    Direction GetFromDirection(Pair<int, int> lastPosition, Pair<int, int> position)
    {
        if (lastPosition.first + 1 == position.first)
            return Direction.Top;
        if (lastPosition.first - 1 == position.first)
            return Direction.Bottom;
        return lastPosition.second + 1 == position.second ? Direction.Left : Direction.Right;
    }

    /// <summary>
    /// make endgame fade screen come faster!
    /// </summary>
    public void RemoveAllCollider()
    {
        // Removing each pipe's BoxCollider2D makes touch raycasts miss the pipes, so no further
        // turns can start.
        foreach (var item in _gameObjects)
        {
            Destroy(item.GetComponent<BoxCollider2D>());
        }
    }
}
