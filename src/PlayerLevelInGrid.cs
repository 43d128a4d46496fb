using System;

/// <summary>
/// A level in a player page's grid.
/// </summary>
[Serializable]
public class PlayerLevelInGrid {
}
