/*
 * Drives the level editor through the Game harness. Run writes PlayerPrefs.txt with a level in
 * slot 0 and opens the scene in editor or play mode. It then passes named commands such as "frames
 * n", "press Button arg" and "key K shift" to Game.Command in the order given, and each test
 * checks the editor, its GUI widgets, the live parts and the saved prefs. Run.Parts counts placed
 * parts by part index and leaves out the editor's preview. Tests run one at a time because they
 * share the prefs file and static engine state such as Input, Screen and QualitySettings.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Opens the level scene as the start does, with slot 0 holding "test#0#" + the start block + parts.
static class Run
{
	/// <summary>
	/// Eight colon-separated fields. The tests below show that the seventh is the part index (37
	/// here, the start block that deleting and clearing keep) and the eighth the part's in-level
	/// number. The teleporter and conveyor tests read the first and third fields as x and z and the
	/// fifth as the turn about y.
	/// </summary>
	public const string Start = "0:0:0:0:0:0:37:0";

	public static Game Open(bool editor, string parts = null)
	{
		// An empty file leaves slot 0 without a level, which makes the editor ask for a name, as
		// the first test shows; every parts string in these tests starts each record with '$' so
		// that it follows the start block.
		File.WriteAllText("PlayerPrefs.txt", parts == null ? "" : "ownLevel0=test#0#" + Start + parts + "\n");
		return Game.Open(editor, 0);
	}

	public static Game Load(bool editor, string parts)
	{
		Game game = Open(editor, parts);
		// The loading test also waits 250 frames before it finds the loading window closed and its
		// slider at 1, so the level is built once this returns.
		game.Frames(250);
		return game;
	}

	// A new level in the editor, named and switched to editing.
	public static Game Editing()
	{
		Game game = Open(true);
		// The single frame lets the name prompt appear, as the first test checks, before
		// SaveLevelName answers it.
		game.Do("frames 1", "press SaveLevelName x", "press EditorToggle on");
		return game;
	}

	public static void Do(this Game game, params string[] commands)
	{
		// Commands run strictly in order on one game; the placing tests always let a "frames 1"
		// pass between moving the cursor and pressing Place.
		foreach (string command in commands) game.Command(command);
	}

	public static LevelPart[] Parts(this Game game, int index)
	{
		// FindObjectsOfType returns only components on active objects. The preview of the chosen
		// part also carries a LevelPart with that part's index (the group test reads 108 from it),
		// so it is excluded here and only placed parts are counted.
		return ((LevelPart[])Object.FindObjectsOfType(typeof(LevelPart))).Where(p => p.index == index && p.gameObject != game.editor.currentSelectedObject).ToArray();
	}
}

public class EditorTests
{
	[Fact]
	public void ANewLevelAsksForItsNameInTheEditorAndRestartsAtOnceInPlay()
	{
		Game game = Run.Open(true);
		game.Frames(1);
		Assert.True(game.editor.gui.newLevelName.activeSelf);

		game = Run.Open(false);
		// The ball is moved away first, so seeing it back at (0, 0.5, 0), half a unit above the
		// start block at the origin, proves the play-mode restart ran within one frame.
		game.ball.myBall.transform.position = new Vector3(4, 4, 4);
		game.Frames(1);
		Assert.False(game.editor.gui.newLevelName.activeSelf);
		Assert.Equal(new Vector3(0, 0.5f, 0), game.ball.myBall.transform.position);
	}

	[Fact]
	public void TheGoldCapCountsThePartsAlreadyInTheScene()
	{
		Game game = Run.Open(true);
		// Two copies of prefab 8 are put into the scene directly, not through Place; the label
		// then reads 10000/10000, so they count toward the total and leave no room for part 0.
		Object.Instantiate(game.editor.partsPrefab[8], new Vector3(5, 0, 0), Quaternion.identity);
		Object.Instantiate(game.editor.partsPrefab[8], new Vector3(6, 0, 0), Quaternion.identity);
		game.Do("frames 1", "press SaveLevelName x", "press EditorToggle on", "press SelectByIndex 0", "press Place");
		Assert.Empty(game.Parts(0));
		Assert.Equal("10000/10000", game.editor.gui.priceLabel.text);
		Assert.True(game.editor.gui.neGold.enabled);
	}

	[Fact]
	public void NamingStripsTheSaveFormatsSeparators()
	{
		Game game = Run.Open(true);
		// Each ':', '$', '#' and '@' is dropped and the space is kept, so "a:b$c#d@e f" becomes
		// "abcde f"; ':', '$' and '#' are the separators the saved strings in these tests use.
		game.Do("frames 1", "press SaveLevelName a:b$c#d@e f");
		Assert.Equal("abcde f", VK.loadedLevelData.levelname);
		Assert.Equal("abcde f", game.editor.gui.levelName.value);
		Assert.False(game.editor.gui.newLevelName.activeSelf);
		Assert.True(game.editor.gui.helpAfterNewLevel.enabled);
	}

	[Fact]
	public void TheCursorFollowsTheCameraWhichTurnsByButtonAndShiftKeys()
	{
		Game game = Run.Editing();
		// After CameraL, Forward moves the cursor one step along +x and Up raises it one step,
		// giving (1, 1, 0) once a frame has passed.
		game.Do("press CameraL", "press Forward", "press Up", "frames 1");
		Assert.Equal(new Vector3(1, 1, 0), game.editor.selectionBox.transform.position);
		game.Do("key D shift");
		Assert.Equal(0, game.ball.cameraRotation);
		// A shifted D alone leaves cameraRotation at 0, while a shifted A and a shifted left arrow
		// bring it to 2. Left and CameraToBall then leave the cursor at (2, 0.5, 0), and 120
		// frames bring the camera to within 0.01 of (0, 3.5, 4).
		game.Do("key A shift", "key LeftArrow shift", "frames 1", "press Left", "press CameraToBall", "frames 120");
		Assert.Equal(2, game.ball.cameraRotation);
		Assert.Equal(new Vector3(2, 0.5f, 0), game.editor.selectionBox.transform.position);
		Assert.True(Vector3.Distance(new Vector3(0, 3.5f, 4), Camera.main.transform.position) < 0.01f);
	}

	[Fact]
	public void GroupsOpenAndCloseAndAButtonChoosesAndRotatesThePreview()
	{
		Game game = Run.Editing();
		// Pressing SelectGroup2 sets selectedGroup to 2 but enables blockGroups[1], so group
		// numbers start at 1 and the array at 0; pressing it again closes the group and sets
		// selectedGroup back to 0.
		game.Do("press SelectGroup2");
		Assert.Equal(2, game.editor.gui.selectedGroup);
		Assert.True(game.editor.gui.blockGroups[1].enabled);
		Assert.False(game.editor.gui.blockGroups[0].enabled);
		game.Do("press SelectGroup2");
		Assert.Equal(0, game.editor.gui.selectedGroup);
		// One Rotate turns the preview a quarter turn about y, which reads back as exactly 90, and
		// the chosen sprite takes the part index as its name.
		game.Do("press SelectByIndex 108", "press Rotate", "frames 1");
		Assert.Equal(108, game.editor.currentSelectedObject.GetComponent<LevelPart>().index);
		Assert.Equal(90, game.editor.currentSelectedObject.transform.eulerAngles.y);
		Assert.Equal("108", game.editor.gui.currentSelectedSprite.spriteName);
	}

	[Fact]
	public void PlacingNumbersTheCopiesAndStopsAtTheGoldCap()
	{
		Game game = Run.Editing();
		game.Do("press SelectByIndex 20");
		// Each pass moves the cursor one step along +x, lets a frame pass and places a part; the
		// third copy, at x = 3, is refused because the label already reads 10000/10000 after two.
		for (int i = 0; i < 3; i++) game.Do("press Right", "frames 1", "press Place");
		LevelPart[] towers = game.Parts(20);
		Assert.Equal(new[] { 1f, 2f }, towers.Select(t => t.transform.position.x));
		// Copies are numbered 1 and 2 in placing order; the start block holds 0, the last field of
		// Run.Start.
		Assert.Equal(new[] { 1, 2 }, towers.Select(t => t.inLevelIndex));
		Assert.Equal("10000/10000", game.editor.gui.priceLabel.text);
		Assert.True(game.editor.gui.neGold.enabled);
	}

	[Fact]
	public void DeletingTakesThePartsWhoseHeightSpansTheCursorButNeverTheStart()
	{
		Game game = Run.Editing();
		// Trace: part 20 goes to x = 1 and part 0 to x = 2. In delete mode Left returns the cursor
		// to x = 1. With three Ups the delete misses the tower, and after one Down it takes it.
		game.Do("press SelectByIndex 20", "press Right", "frames 1", "press Place", "press SelectByIndex 0", "press Right", "frames 1", "press Place");
		game.Do("press DeleteMode on", "press Left", "press Up", "press Up", "press Up", "frames 1", "press Place");
		Assert.Single(game.Parts(20));
		game.Do("press Down", "frames 1", "press Place");
		Assert.Empty(game.Parts(20));
		Assert.Single(game.Parts(0));
		// Only part 0 and the start remain, and the label reads 20/10000; the clearing test ends
		// at 0/10000 with the start alone, so the start adds nothing to the total.
		Assert.Equal("20/10000", game.editor.gui.priceLabel.text);
		// This delete aims at x = 0, where the start block stands, and the start is still there
		// afterwards.
		game.Do("press Left", "press Down", "press Down", "press Down", "frames 1", "press Place");
		Assert.Single(game.Parts(37));
	}

	[Fact]
	public void ClearingAsksFirstAndKeepsOnlyTheStart()
	{
		Game game = Run.Editing();
		game.Do("press SelectByIndex 0", "press Right", "frames 1", "press Place", "press ClearLevel");
		// ClearLevel alone only opens the confirmation window; closing the window keeps the placed
		// part, and only ReallyClear removes it.
		Assert.True(game.editor.gui.comfirmationWindow.activeSelf);
		game.Do("press CloseComfirmWindow");
		Assert.False(game.editor.gui.comfirmationWindow.activeSelf);
		Assert.Single(game.Parts(0));
		game.Do("press ClearLevel", "press ReallyClear");
		Assert.Empty(game.Parts(0));
		Assert.Single(game.Parts(37));
		Assert.Equal("0/10000", game.editor.gui.priceLabel.text);
	}

	[Fact]
	public void SavingALoadedLevelWritesItsRecordsBackWithTeleportersInPairs()
	{
		// Four records: part 0 turned 90 with number 4, part 20 turned 270 with number 7, and two
		// teleporters, part 108, with numbers 5 and 6.
		string parts = "$1:2:3:0:90:0:0:4$0:0:5:0:270:0:20:7$2:0:0:0:0:0:108:5$5:0:0:0:0:0:108:6";
		Game game = Run.Load(true, parts);
		// A quarter turn that reads back a little under 90 is still saved as 90.
		game.Parts(0).Single().transform.rotation = Quaternion.Euler(0, 89.99f, 0);
		game.Do("press SaveLevel");
		// The saved string equals the loaded one, so every record comes back in its order and
		// field by field, the two teleporter records included.
		Assert.Equal("test#0#" + Run.Start + parts, PlayerPrefs.GetString("ownLevel0"));
		Assert.True(game.editor.gui.saved.enabled);

		// A part placed after loading is numbered past the highest loaded index.
		game.Do("press SelectByIndex 0", "frames 1", "press Place");
		// The highest loaded number is 7, on the part 20 record, so the new part gets 8 rather
		// than the next free count.
		Assert.Equal(new[] { 4, 8 }, game.Parts(0).Select(p => p.inLevelIndex));
	}

	[Fact]
	public void LoadingInPlayMergesEveryMeshAndSetsTheMinimumHeight()
	{
		Game game = Run.Open(false, "$0:4:2:0:0:0:0:1$0:-2:3:0:0:0:0:2");
		// The prefab's mesh is replaced before any frame runs, so both part 0 records are built
		// from a prefab carrying a 40000-vertex mesh.
		game.editor.partsPrefab[0].GetComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[40000] };
		game.Frames(250);
		Assert.Equal(-6, game.editor.mininumHeigth);
		Assert.Equal(1f, game.editor.gui.loadingSlider.value);
		Assert.False(game.editor.gui.loadingWindow.activeSelf);
		Assert.Equal(25f, Camera.main.farClipPlane);
		Assert.All(game.Parts(0), p => Assert.False(p.renderer.enabled));
	}

	[Fact]
	public void AnUnknownPartSendsThePlayerBackToTheMenu()
	{
		// Part index 999 matches no prefab; the game then stores Old = 1 and loads scene 1, the
		// same scene the shop buttons load.
		Run.Load(false, "$0:0:2:0:0:0:999:1");
		Assert.Equal(1, PlayerPrefs.GetInt("Old"));
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void SwitchingToPlayAndBackMakesTheChosenPreviewAgain()
	{
		Game game = Run.Editing();
		game.Do("press SelectByIndex 108", "press EditorToggle off");
		Assert.False(game.editor.editMode);
		// Switching to play removes the preview: its reference is either null or destroyed, and
		// the Object stub's bool is false for both.
		Assert.False(game.editor.currentSelectedObject);
		game.Do("press EditorToggle on", "frames 1");
		Assert.Equal(108, game.editor.currentSelectedObject.GetComponent<LevelPart>().index);
	}

	[Fact]
	public void ShiftRRestartsTheRunAndRebuildsDestroyedParts()
	{
		Game game = Run.Editing();
		// A DestroyedPart record of part 13 at (3, 0, 3) is added by hand; shift R builds the part
		// there, empties the list and puts the ball back at the start.
		game.editor.destroyedParts.Add(new DestroyedPart(new Vector3(3, 0, 3), Quaternion.identity, 13));
		game.ball.myBall.transform.position = new Vector3(9, 9, 9);
		game.Do("key R shift");
		Assert.Equal(new Vector3(3, 0, 3), game.Parts(13).Single().transform.position);
		Assert.Empty(game.editor.destroyedParts);
		Assert.Equal(new Vector3(0, 0.5f, 0), game.ball.myBall.transform.position);
	}

	[Fact]
	public void TheShopButtonsSaveOnlyWhenAskedAndLeaveForTheMenu()
	{
		Game game = Run.Open(true);
		game.Do("frames 1", "press SaveLevelName x", "press ActivateEditor", "press OpenToShopWindow");
		Assert.True(game.editor.editMode);
		Assert.True(game.editor.gui.toShopWindow.activeSelf);
		game.Do("press CloseToShopWindow", "press HelpOverview");
		Assert.False(game.editor.gui.toShopWindow.activeSelf);
		Assert.True(game.editor.gui.helpOverview.activeSelf);
		game.Do("press ToShopWithoutSave");
		// Run.Open(true) left PlayerPrefs.txt empty, so the missing ownLevel0 key shows that
		// leaving without saving wrote nothing.
		Assert.False(PlayerPrefs.HasKey("ownLevel0"));
		Assert.Equal(1, PlayerPrefs.GetInt("Shop"));
		Assert.Equal(1, Application.loadedLevel);

		Run.Editing().Do("press ToShopWithSave");
		// Saving on the way out writes the name given in Run.Editing, then #0#, then only the
		// start block, since nothing was placed.
		Assert.Equal("x#0#" + Run.Start, PlayerPrefs.GetString("ownLevel0"));
		Assert.Equal(1, Application.loadedLevel);
	}
}
