/*
 * Plays levels through the same Game harness and Run helpers as the editor tests: each test builds
 * a level string of part records, steps frames, and checks the ball, the parts' components and the
 * camera. Several tests put the ball on a part or set its velocity directly, so it reaches the
 * part within a few frames without being steered. The last two tests change the static
 * QualitySettings and Screen and then restore the stub start values, since later tests share them.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests
{
	static Transform Ball(Game game) { return game.ball.myBall.transform; }

	[Fact]
	public void TheBallRollsAlongTheCameraAndTheCameraFollows()
	{
		Game game = Run.Load(false, "");
		// With the camera turned by CameraL, the roll input moves the ball along +x only, and the
		// camera settles 2 units behind it on x and 1 unit above.
		game.Do("press CameraL", "roll 0 1 30", "frames 300");
		Assert.True(Ball(game).position.x > 1);
		Assert.Equal(0, Ball(game).position.z);
		Assert.True(Vector3.Distance(Ball(game).position + new Vector3(-2, 1, 0), Camera.main.transform.position) < 0.1f);
	}

	[Fact]
	public void FallingBelowTheLevelGoesBackToTheLastCheckpointWithItsBallType()
	{
		Game game = Run.Load(false, "$0:0:4:0:0:0:10:1");
		// No checkpoint has been reached yet, so falling below the level sends the ball back to
		// the start at (0, 0.5, 0).
		Ball(game).position = new Vector3(3, -10, 3);
		game.Frames(1);
		Assert.Equal(new Vector3(0, 0.5f, 0), Ball(game).position);

		game.ball.currentType = 2;
		// The ball sits two frames on the checkpoint, part 10 at (0, 0, 4), with type 2; it then
		// falls with type 0, and the respawn restores both that position and type 2.
		Ball(game).position = new Vector3(0, 0.5f, 4);
		game.Frames(2);
		game.ball.currentType = 0;
		Ball(game).position = new Vector3(3, -10, 3);
		game.Frames(1);
		Assert.Equal(new Vector3(0, 0.5f, 4), Ball(game).position);
		Assert.Equal(2, game.ball.currentType);
		game.Frames(1);
		// The mass follows the restored type one frame later: type 2 gives 4, while the changer
		// test shows type 1 giving 2.
		Assert.Equal(4f, game.ball.myBall.rigidbody.mass);
	}

	[Fact]
	public void TheFinishEndsTheRunOnlyWhenEveryCheckpointIsReached()
	{
		// Two checkpoints, part 10, at x = 0 and x = 3 on z = 2, and part 11 at (0, 0, 4) as the
		// finish.
		Game game = Run.Load(false, "$0:0:2:0:0:0:10:1$3:0:2:0:0:0:10:2$0:0:4:0:0:0:11:3");
		// Sixty frames of rolling reach exactly one checkpoint, which turns on its particles and
		// sound but does not end the run.
		game.Do("roll 0 1 60", "frames 60");
		Checkpoint reached = game.ball.checkpoints.Single();
		Assert.True(reached.particles[0].activeSelf);
		Assert.True(reached.audio.isPlaying);
		Assert.False(game.ball.finished);

		// After both checkpoints and then the finish, the list holds two entries, so the
		// checkpoint reached twice is stored once, and the finish stops the ball by making its
		// body kinematic.
		foreach (Vector3 p in new[] { new Vector3(0, 0.5f, 2), new Vector3(3, 0.5f, 2), new Vector3(0, 0.5f, 4) })
		{
			Ball(game).position = p;
			game.Frames(2);
		}
		Assert.Equal(2, game.ball.checkpoints.Count);
		Assert.True(game.ball.finished);
		Assert.True(game.ball.myBall.rigidbody.isKinematic);
	}

	[Fact]
	public void ABonusGivesExtraPointsAndItsSpheresComeBackToTheBall()
	{
		// The bonus, part 49, stands at (0, 0, 2), where the ball is placed below.
		Game game = Run.Load(false, "$0:0:2:0:0:0:49:1");
		Bonus bonus = (Bonus)Object.FindObjectOfType(typeof(Bonus));
		// The ball keeps rolling slowly, as a player's does, so the spheres catch it up.
		game.ball.myBall.rigidbody.drag = 0;
		game.ball.myBall.rigidbody.velocity = new Vector3(0.3f, 0, 0.2f);
		Ball(game).position = new Vector3(0, 0.5f, 2);
		// Touching the bonus records one extra point and adds part 49 to destroyedParts, the list
		// shift R rebuilds from. It also hides the bonus and plays extraGet; 600 frames later the
		// object is destroyed and extraCollect has played.
		game.Frames(2);
		Assert.Single(game.ball.extraPoints);
		Assert.Equal(49, game.editor.destroyedParts.Single().index);
		Assert.False(bonus.renderer.enabled);
		Assert.Equal("extraGet", game.ball.audio.clip.name);
		game.Frames(600);
		Assert.False(bonus);
		Assert.Equal("extraCollect", game.ball.audio.clip.name);
	}

	[Fact]
	public void AnObjectBreaksOnlyWhenSpeedTimesMassReachesItsEnergy()
	{
		// Two breakables, part 13, at x = 0 and x = 4 on z = 2; the ball keeps the same type for
		// both hits, so only its speed changes between them.
		Game game = Run.Load(false, "$0:0:2:0:0:0:13:1$4:0:2:0:0:0:13:2");
		BreakObject[] breakables = (BreakObject[])Object.FindObjectsOfType(typeof(BreakObject));
		// From the start at z = 0, a speed of 4 along z leaves the first breakable whole.
		game.ball.myBall.rigidbody.velocity = new Vector3(0, 0, 4);
		game.Frames(30);
		Assert.True(breakables[0].collider.enabled);

		Ball(game).position = new Vector3(4, 0.5f, 1);
		// From (4, 0.5, 1), a speed of 6 breaks the second: its collider turns off, its pieces
		// appear and it is logged in destroyedParts, and 250 frames later it is destroyed.
		game.ball.myBall.rigidbody.velocity = new Vector3(0, 0, 6);
		game.Frames(30);
		Assert.False(breakables[1].collider.enabled);
		Assert.True(breakables[1].miniObjects[0].activeSelf);
		Assert.Equal(13, game.editor.destroyedParts.Single().index);
		game.Frames(250);
		Assert.False(breakables[1]);
	}

	[Fact]
	public void AChangerHoldsTheBallThenBurstsItIntoTheNewType()
	{
		Game game = Run.Load(false, "$0:0:2:0:0:0:12:1");
		// The ball enters the changer, part 12 at (0, 0, 2), from z = 2.2 while moving along +z.
		// For 30 frames it is held near the centre with type 0, and 60 frames later it has type 1.
		Ball(game).position = new Vector3(0, 0.5f, 2.2f);
		game.ball.myBall.rigidbody.velocity = new Vector3(0, 0, 3);
		game.Frames(30);
		Assert.Equal(0, game.ball.currentType);
		Assert.True(Vector3.Distance(new Vector3(0, 0.5f, 2), Ball(game).position) < 0.1f);
		game.Frames(60);
		Assert.Equal(1, game.ball.currentType);
		Assert.Equal(2f, game.ball.myBall.rigidbody.mass);
		// GameObject.FindObjectsOfType is Object's static method, so it returns Rigidbody
		// components, and their name reads the owning object's name.
		Assert.Equal(4, GameObject.FindObjectsOfType(typeof(Rigidbody)).Count(r => r.name == "cell"));
	}

	[Fact]
	public void PairedTeleportersMoveABodyOnceASecondAndShowTheirLinkInTheEditor()
	{
		Game game = Run.Load(false, "$0:0:2:0:0:0:108:1$5:0:2:0:0:0:108:2");
		Teleport[] pads = (Teleport[])Object.FindObjectsOfType(typeof(Teleport));
		Assert.Equal(pads[1], pads[0].connectedTP);
		Assert.Equal(pads[0], pads[1].connectedTP);
		Ball(game).position = new Vector3(0, 0.5f, 2);
		game.Frames(30);
		// A ball on the first pad appears on its partner 5 units along x at the same height, and
		// the partner's out effect plays.
		Assert.Equal(new Vector3(5, 0.5f, 2), Ball(game).position);
		Assert.True(pads[1].tpOut.isPlaying);

		// Put back on the first pad, the ball is not sent again within the next 30 frames, and the
		// link marker stays hidden in play.
		Ball(game).position = new Vector3(0, 0.5f, 2);
		game.Frames(30);
		Assert.Equal(new Vector3(0, 0.5f, 2), Ball(game).position);
		Assert.False(pads[0].target.activeSelf);

		game = Run.Load(true, "$0:0:2:0:0:0:108:1$5:0:2:0:0:0:108:2");
		Teleport pad = (Teleport)Object.FindObjectOfType(typeof(Teleport));
		Assert.True(pad.target.activeSelf);
		// In the editor the marker is shown, and its z scale equals the 5 units between the pads,
		// checked to three decimals.
		Assert.Equal(5f, pad.target.transform.localScale.z, 3);
	}

	[Fact]
	public void ConveyorsPushAlongTheirRightAxisAndBridgesLevelTheirPlank()
	{
		// The conveyor, part 15, is turned 90 about y, and Quaternion.Euler(0, 90, 0) turns (1, 0,
		// 0) into (0, 0, -1), which is why the ball's speed along z becomes negative.
		Game game = Run.Load(false, "$0:0:2:0:90:0:15:1$4:0:0:0:0:0:14:2");
		Ball(game).position = new Vector3(0, 0.5f, 2);
		game.Frames(30);
		Assert.True(game.ball.myBall.rigidbody.velocity.z < -0.3f);

		Transform plank = game.Parts(14).Single().GetComponentsInChildren<Bridge>().Single().transform;
		// Tilting the plank of the bridge, part 14, by -20 about x gives it a positive angular
		// velocity about x after one frame.
		plank.rotation = Quaternion.Euler(-20, 0, 0);
		game.Frames(1);
		Assert.True(plank.rigidbody.angularVelocity.x > 0);

		// A bridge turned a quarter that reads back a little under 90 still takes the quarter's
		// branch.
		plank.parent.rotation = Quaternion.Euler(0, 89.99f, 0);
		plank.rotation = Quaternion.Euler(-20, 89.99f, 0);
		plank.rigidbody.angularVelocity = Vector3.zero;
		game.Frames(1);
		Assert.True(plank.rigidbody.angularVelocity.z < 0);
	}

	[Fact]
	public void PartsLockTheirBodiesByFacingAndRestartPutsThemBack()
	{
		// Open rather than Load, so the bridge prefab in slot 5 can be changed before the 250
		// loading frames build the two bridges.
		Game game = Run.Open(false, "$0:0:2:0:0:0:14:1$4:0:2:0:90:0:14:2");
		LevelPart bridge = game.editor.partsPrefab[5].GetComponent<LevelPart>();
		// The one saved parameter is freezeX on the plank's body: the unturned bridge ends with
		// FreezePositionZ and the one turned 90 with FreezePositionX, on top of the fixed Y
		// position and rotation locks.
		bridge.rigidbodyParams = new[] { new SavedRigidbodyParams { rigidbody = bridge.rigidbodyToEnable[0], freezeX = true } };
		game.Frames(250);
		RigidbodyConstraints frozen = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX
			| RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		LevelPart[] bridges = game.Parts(14);
		Assert.Equal(frozen | RigidbodyConstraints.FreezePositionZ, bridges[0].rigidbodyToEnable[0].constraints);
		Assert.Equal(frozen | RigidbodyConstraints.FreezePositionX, bridges[1].rigidbodyToEnable[0].constraints);
		// A copy turned 89.99 and made after loading is locked like the 90 one after a single
		// frame.
		GameObject turned = (GameObject)Object.Instantiate(game.editor.partsPrefab[5], Vector3.zero, Quaternion.Euler(0, 89.99f, 0));
		game.Frames(1);
		Assert.Equal(frozen | RigidbodyConstraints.FreezePositionX, turned.GetComponent<LevelPart>().rigidbodyToEnable[0].constraints);

		Rigidbody plank = bridges[0].rigidbodyToEnable[0];
		Assert.False(plank.isKinematic);
		// Restart makes the plank kinematic again and moves it back to (0, 0.5, 2), half a unit
		// above its bridge at (0, 0, 2).
		plank.transform.position = new Vector3(9, 9, 9);
		bridges[0].Restart();
		Assert.True(plank.isKinematic);
		Assert.Equal(new Vector3(0, 0.5f, 2), plank.transform.position);
	}

	[Fact]
	public void CloudsFollowTheCameraAndStopInTheEditorAndTheLightingBallSteps()
	{
		// Loaded in the editor, the clouds of part 16 do not emit. The distance check only holds
		// with the clouds at the camera's x and z and at y = -50.
		Game game = Run.Load(true, "$0:0:2:0:0:0:16:1");
		ParticleSystem clouds = ((Clouds)Object.FindObjectOfType(typeof(Clouds))).GetComponent<ParticleSystem>();
		Assert.False(clouds.enableEmission);
		Assert.True(Vector3.Distance(Camera.main.transform.position, clouds.transform.position + Vector3.up * (Camera.main.transform.position.y + 50)) < 0.1f);
		// Toggling edit on and off, then three frames, starts the emission; game.sprite's _Texture
		// offset then changes over the next three frames.
		game.Do("press EditorToggle on", "press EditorToggle off", "frames 3");
		Assert.True(clouds.enableEmission);
		Vector2 before = game.sprite.GetTextureOffset("_Texture");
		game.Frames(3);
		Assert.NotEqual(before, game.sprite.GetTextureOffset("_Texture"));
	}

	[Theory]
	[InlineData(1, LightShadows.None)]
	[InlineData(2, LightShadows.Hard)]
	public void ShadowsFollowTheQualityLevel(int quality, LightShadows shadows)
	{
		// QualitySettings is static and shared by every test, so the level goes back to 3, the
		// stub's starting value, afterwards.
		QualitySettings.SetQualityLevel(quality);
		Run.Open(false).Frames(1);
		Assert.Equal(shadows, ((Light)Object.FindObjectOfType(typeof(Light))).shadows);
		QualitySettings.SetQualityLevel(3);
	}

	/// <summary>
	/// Rows: 400x300 at 400 dpi is a 500-pixel, 1.25-inch diagonal, and 1600x900 at 0 dpi gives no
	/// inches to measure; both give 800x450. 1600x900 at 100 dpi is about 1836 pixels or 18.4
	/// inches and gives 3230x1817, about 2.02 times the screen on each side.
	/// </summary>
	[Theory]
	[InlineData(400, 300, 400, 800, 450)]
	[InlineData(1600, 900, 100, 3230, 1817)]
	[InlineData(1600, 900, 0, 800, 450)]
	public void TheUIRootIsSizedByTheScreensDiagonalWithAFloorOfFiveInches(int w, int h, float dpi, int width, int height)
	{
		Screen.width = w;
		Screen.height = h;
		Screen.dpi = dpi;
		Run.Open(false).Frames(1);
		UIRoot root = (UIRoot)Object.FindObjectOfType(typeof(UIRoot));
		Assert.Equal(width, root.manualWidth);
		Assert.Equal(height, root.manualHeight);
		// Screen is static too, so it goes back to the stub's 1280x720 at 160 dpi for the tests
		// that follow.
		Screen.width = 1280;
		Screen.height = 720;
		Screen.dpi = 160;
	}
}
