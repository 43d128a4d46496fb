/*
 * Serializable player summary: id, name, points, stars, level count and level list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerPage  {
	public int playerID;
	public string playerName;
	public int points;
	public int stars;
	public int levelsCount;
	public List<PlayerLevelInGrid> levels;
}
