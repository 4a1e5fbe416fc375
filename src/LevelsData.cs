using System.Collections.Generic;

/// <summary>
/// The shape of Resources/levels.json: every level in play order.
/// </summary>
[System.Serializable]
public class LevelsData
{
	public List<LevelModel> levels;

	public LevelsData()
	{
		levels = new List<LevelModel>();
	}
}
