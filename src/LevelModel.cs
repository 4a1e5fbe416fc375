/*
 * Serializable level data: a time and a list of row strings, which starts empty rather than null.
 */
using System.Collections.Generic;

[System.Serializable]
public class LevelModel
{
	public int time;
	public List<string> rows;

	public LevelModel()
	{
		rows = new List<string>();
	}
}
