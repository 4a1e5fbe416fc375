/*
 * Serializable record of a star total plus stars, setsBackground and setsPipe lists, each
 * constructed empty rather than null.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayData
{
	public int totalStars;
	public List<int> stars;
	public List<bool> setsBackground;
	public List<bool> setsPipe;
	public PlayData()
	{
		stars = new List<int> ();
		setsBackground = new List<bool>();
		setsPipe = new List<bool>();
	}
}
