using System;

/// <summary>
/// What the menu hands to the level scene, and the editor's gold cap.
/// </summary>
public class VK {
	public static LoadedLevelData loadedLevelData = new LoadedLevelData { levelString = String.Empty };
	public static int editorGold = 10000;
}
