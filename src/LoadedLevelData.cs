/*
 * Serializable state of the loaded level: slot, editor and release flags, level string, record,
 * name, vote status and owner.
 */
using UnityEngine;
using System;

[Serializable]
public class LoadedLevelData {
	public int slotIndex;
	public bool editorMode, releaseMode;
	public string levelString;
	public int levelIndex;
	public int record;
	public int recordOwner;
	public string levelname;
	public bool gold;
	public bool voted;
	public bool voteLoaded;
	public string owner;
	public bool red;

}
