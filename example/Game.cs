// The host's part, standing in for the level scene file and the player's hands: builds the level
// scene as the Unity scene holds it (art is blank placeholders) and turns typed commands into
// button presses, keys, axes and frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the level scene in code and drives it from text commands. Open resets the engine, fills
/// VK.loadedLevelData from the slot's PlayerPrefs save and calls Build. Build makes the camera,
/// light, UI root, clouds, ball and LevelEditor with its GUI objects, one prefab per part under an
/// inactive holder, and one placed start block. Command turns a line into frames, button presses,
/// keys held for one frame or axes held for several frames, and each of these advances the engine
/// through Frames. Show reads the editor, parts, ball, camera and settings back as text. The
/// windows list and the single partButton are kept so that Show and Press can reach them later.
/// </summary>
public class Game
{
	public LevelEditor editor;
	public BallController ball;
	public UIToggle deleteToggle;
	/// <summary>
	/// The lightingBall prefab's shared material; Show prints its "_Texture" offset.
	/// </summary>
	public Material sprite = new Material();
	/// <summary>
	/// One button stands in for every part button: Press sets its sprite name before SelectByIndex
	/// and makes it UIButton.current.
	/// </summary>
	UIButton button;
	/// <summary>
	/// Windows in creation order, each inactive at first; Show names those whose activeSelf is set.
	/// </summary>
	List<GameObject> windows = new List<GameObject>();
	Transform holder;
	/// <summary>
	/// Shared by every part prefab: eight zero vertices, so CombineChildren takes eight vertices
	/// from each combined part.
	/// </summary>
	Mesh mesh = new Mesh { vertices = new Vector3[8] };
	Material plain = new Material();

	// As the menu would: the slot's saved level ("name#0#parts") or a new one. No frame has run yet.
	public static Game Open(bool editorMode, int slot)
	{
		// Must come first: it empties the object list, timers, input and time, and rereads
		// PlayerPrefs, so nothing from an earlier game stays in the new scene.
		Engine.Reset();
		// With no save in the slot, the level string stays "" and the editor gets an empty level.
		VK.loadedLevelData = new LoadedLevelData { editorMode = editorMode, slotIndex = slot, levelString = "" };
		if (PlayerPrefs.HasKey("ownLevel" + slot))
		{
			// A save "Hill#0#abc" splits into "Hill", "0" and "abc"; the middle field is skipped,
			// and a save with fewer than two '#' throws IndexOutOfRangeException at saved[2].
			string[] saved = PlayerPrefs.GetString("ownLevel" + slot).Split('#');
			VK.loadedLevelData.levelname = saved[0];
			VK.loadedLevelData.levelString = saved[2];
		}
		Game game = new Game();
		game.Build();
		return game;
	}

	/// <summary>
	/// The active flag is set before the component is added, so a component made inactive fails the
	/// engine's Live check and does not start until its object is activated.
	/// </summary>
	static T Make<T>(string name, bool active = true) where T : Component, new()
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	static GameObject Child(Component parent, string name, Vector3 local = default(Vector3), bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = local;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Tweens start disabled, so Show lists a tween only after the game enables it.
	/// </summary>
	static T Tween<T>(string name) where T : UITweener, new()
	{
		T tween = Make<T>(name);
		tween.enabled = false;
		return tween;
	}

	GameObject Window(string name)
	{
		GameObject window = new GameObject(name);
		window.SetActive(false);
		windows.Add(window);
		return window;
	}

	/// <summary>
	/// Each prefab sits under the inactive holder, so its scripts never start; only copies placed
	/// in the level run.
	/// </summary>
	LevelPart Part(string name, int index, int price, bool trigger)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = holder;
		LevelPart part = go.AddComponent<LevelPart>();
		part.index = index;
		part.price = price;
		part.combine = false;
		go.AddComponent<MeshFilter>().mesh = mesh;
		go.AddComponent<Renderer>().material = plain;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = trigger;
		// The default unit box shifted up by half spans y 0 to 1 above the part's origin, so a
		// part stands on its base.
		box.center = Vector3.up * 0.5f;
		// Prefabs are added to the editor's list in the order Build calls Part.
		editor.partsPrefab.Add(go);
		return part;
	}

	void Build()
	{
		// Show's camera line reads Camera.main, which finds this camera.
		Make<Camera>("Main Camera").transform.position = new Vector3(0, 3, -5);
		Make<Light>("Light").gameObject.AddComponent<LightController>();
		Make<UIRoot>("UI Root").gameObject.AddComponent<GUIScaleDPI>();
		Make<ParticleSystem>("Clouds").gameObject.AddComponent<Clouds>();

		holder = new GameObject("Prefabs").transform;
		holder.gameObject.SetActive(false);

		GameObject ballObject = new GameObject("Ball");
		// This puts the ball exactly where BallController.Clear places it on the start block at
		// the origin: 0.5 above it.
		ballObject.transform.position = Vector3.up * 0.5f;
		ballObject.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
		ballObject.AddComponent<Rigidbody>().drag = 1;
		ballObject.AddComponent<Renderer>();
		ballObject.AddComponent<AudioSource>();
		ball = ballObject.AddComponent<BallController>();
		ball.myBall = ballObject;
		// Both arrays are indexed by currentType each Update, so they must cover every type a
		// Changer can set; type 1 is wood with mass 2.
		ball.materials = new Material[] { new Material { name = "paper" }, new Material { name = "wood" }, new Material { name = "stone" } };
		ball.masses = new float[] { 1, 2, 4 };
		ball.extraGetSound = new AudioClip { name = "extraGet" };
		ball.extraCollectSound = new AudioClip { name = "extraCollect" };
		ball.gui.joyO = new GameObject("joyO");
		ball.gui.cameraRotations = new GameObject("cameraRotations");
		// The cells prefab goes under the inactive holder, so its four cells' rigidbodies stay
		// still until a copy is placed.
		ball.ballCellsPrefab = new GameObject("cells");
		ball.ballCellsPrefab.transform.parent = holder;
		for (int i = 0; i < 4; i++)
		{
			GameObject cell = Child(ball.ballCellsPrefab.transform, "cell");
			cell.AddComponent<Renderer>();
			cell.AddComponent<Rigidbody>();
		}

		editor = Make<LevelEditor>("LevelEditor");
		LevelEditorGUI gui = editor.gui;
		gui.levelEditorGUILayer = Tween<TweenAlpha>("editorGUI").gameObject;
		// The editor GUI layer is also listed in windows, so Show reports it beside the real
		// windows.
		windows.Add(gui.levelEditorGUILayer);
		gui.comfirmationWindow = Window("comfirmationWindow");
		gui.newLevelName = Window("newLevelName");
		gui.loadingWindow = Window("loadingWindow");
		gui.toShopWindow = Window("toShopWindow");
		gui.helpOverview = Window("helpOverview");
		gui.editorMode = Make<UIToggle>("editorMode");
		// Setting a toggle's value calls onChange, which is how Press reaches EditorToggle and
		// DeleteMode.
		gui.editorMode.onChange = editor.EditorToggle;
		deleteToggle = Make<UIToggle>("deleteMode");
		deleteToggle.onChange = editor.DeleteMode;
		button = Make<UIButton>("partButton");
		button.gameObject.AddComponent<UISprite>();
		gui.newLevelNamelabel = Make<UILabel>("newLevelNamelabel");
		gui.helpAfterNewLevel = Tween<TweenAlpha>("helpAfterNewLevel");
		gui.priceSlider = Make<UISlider>("priceSlider");
		gui.priceLabel = Make<UILabel>("priceLabel");
		gui.blockListTween = Tween<TweenScale>("blockList");
		gui.currentSelectedSprite = Make<UISprite>("currentSelectedSprite");
		gui.levelName = Make<UIInput>("levelName");
		gui.loadingSlider = Make<UISlider>("loadingSlider");
		// The nine groups are named group1 to group9, not group0 to group8.
		gui.blockGroups = new TweenScale[9];
		for (int i = 0; i < 9; i++) gui.blockGroups[i] = Tween<TweenScale>("group" + (i + 1));
		gui.saved = Tween<TweenAlpha>("saved");
		gui.neGold = Tween<TweenAlpha>("neGold");
		gui.goodLevelsLabel = Tween<TweenAlpha>("goodLevelsLabel");
		gui.joysticks = new GameObject[] { new GameObject("joystickLeft"), new GameObject("joystickRight") };
		gui.editorButtons = new GameObject("editorButtons");
		editor.grid = new GameObject("grid");
		editor.floor = new GameObject("floor");
		editor.selectionBox = Make<Renderer>("selectionBox").gameObject;
		editor.selectionBox.renderer.material = new Material();
		editor.skyboxMat = new Material();
		editor.combineDummyPrefab = Child(holder, "combine");
		editor.combineDummyPrefab.AddComponent<CombineChildren>();

		Part("block", 0, 20, false).combine = true;

		Checkpoint checkpoint = Part("checkpoint", 10, 20, true).gameObject.AddComponent<Checkpoint>();
		checkpoint.particles = new GameObject[] { Child(checkpoint, "glow"), Child(checkpoint, "sparks") };
		// BallController moves a fallen ball to this child, 0.5 above the checkpoint.
		checkpoint.respawnPoint = Child(checkpoint, "respawn", Vector3.up * 0.5f);
		checkpoint.gameObject.AddComponent<AudioSource>();

		Part("finish", 11, 20, true).gameObject.AddComponent<Finish>();

		Changer changer = Part("changer", 12, 20, true).gameObject.AddComponent<Changer>();
		changer.newType = 1;
		changer.ballPlace = Child(changer, "ballPlace", Vector3.up * 0.5f);
		Animator animator = changer.gameObject.AddComponent<Animator>();
		// Under the Animator stub, once a bool turns true, "Change" reaches the changer one
		// clipLength later, 1 s or 60 frames, if the bool is still set.
		animator.clipEndMessage = "Change";

		BreakObject breakable = Part("breakable", 13, 20, false).gameObject.AddComponent<BreakObject>();
		// Both pieces start inactive, at heights 0.3 and 0.7.
		breakable.miniObjects = new GameObject[] { Child(breakable, "piece", Vector3.up * 0.3f, false), Child(breakable, "piece", Vector3.up * 0.7f, false) };

		LevelPart bridge = Part("bridge", 14, 20, false);
		GameObject plank = Child(bridge, "plank", Vector3.up * 0.5f);
		bridge.rigidbodyToEnable = new Rigidbody[] { plank.AddComponent<Rigidbody>() };
		plank.AddComponent<Bridge>();

		Part("conveyor", 15, 20, true).gameObject.AddComponent<Conveyor>().speed = 2;

		LevelPart lightingBall = Part("lightingBall", 16, 20, false);
		lightingBall.renderer.sharedMaterial = sprite;
		lightingBall.gameObject.AddComponent<LightingBall>();

		// At price 5000, half of VK.editorGold, this part is far dearer than the 20 of the others.
		LevelPart tower = Part("tower", 20, 5000, false);
		tower.heigth = 3;
		tower.combine = true;

		LevelPart start = Part("start", 37, 0, false);
		start.combine = true;
		start.gameObject.AddComponent<StartBlock>();

		Bonus bonus = Part("bonus", 49, 20, true).gameObject.AddComponent<Bonus>();
		bonus.gameObject.AddComponent<Animator>();
		bonus.spheres = new GameObject[4];
		// Sphere i is a quarter turn further around; for i = 1, forward turned 90° is +x, so it
		// sits at (0.3, 0.5, 0).
		for (int i = 0; i < 4; i++) bonus.spheres[i] = Child(bonus, "sphere", Quaternion.Euler(0, i * 90, 0) * Vector3.forward * 0.3f + Vector3.up * 0.5f);
		bonus.startedDirections = new Vector3[4];

		Teleport teleport = Part("teleporter", 108, 20, true).gameObject.AddComponent<Teleport>();
		teleport.target = Child(teleport, "link");
		teleport.tpIn = Child(teleport, "in").AddComponent<ParticleSystem>();
		teleport.tpOut = Child(teleport, "out").AddComponent<ParticleSystem>();

		// The only start block placed in the scene. It is a live copy, so its StartBlock runs and
		// Clear can find it.
		Object.Instantiate(start.gameObject, Vector3.zero, Quaternion.identity);
	}

	public void Frames(int count)
	{
		// Stops early once scene 1 loads, so no frame runs after leaving the level; a count of
		// zero or less runs none.
		for (int i = 0; i < count && Application.loadedLevel != 1; i++) Engine.Frame();
	}

	public void Command(string line)
	{
		// Repeated spaces give no empty words; a missing argument throws, and Program's loop
		// prints it as an error.
		string[] w = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0])
		{
			case "frames":
				Frames(int.Parse(w[1]));
				break;
			case "press":
				// The rest of the line is rejoined with single spaces, so "press SaveLevelName My
				// Level" passes "My Level".
				Press(w[1], string.Join(" ", w, 2, w.Length - 2));
				break;
			case "key":
				// The key is both held and newly down for exactly one frame, with LeftShift also
				// held if "shift" follows, and is then released.
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
				Input.keys.Add(key);
				Input.keysDown.Add(key);
				if (w.Length > 2 && w[2] == "shift") Input.keys.Add(KeyCode.LeftShift);
				Frames(1);
				Input.keys.Clear();
				Input.keysDown.Clear();
				break;
			case "roll":
				// Invariant culture makes "0.5" parse the same on any locale; "roll 0 1 30" holds
				// Vertical at 1 for 30 frames, then releases both axes.
				Input.axes["Horizontal"] = float.Parse(w[1], CultureInfo.InvariantCulture);
				Input.axes["Vertical"] = float.Parse(w[2], CultureInfo.InvariantCulture);
				Frames(int.Parse(w[3]));
				Input.axes.Clear();
				break;
			case "show":
				Console.Write(Show());
				break;
			default:
				Console.WriteLine("unknown command: " + w[0]);
				break;
		}
	}

	// A button of the editor: the toggles call through their onChange, as NGUI's do.
	void Press(string method, string arg)
	{
		// Any argument other than "on" turns the toggle off.
		if (method == "EditorToggle") editor.gui.editorMode.value = arg == "on";
		else if (method == "DeleteMode") deleteToggle.value = arg == "on";
		else
		{
			// These two methods read their input from the scene, so it is placed before the
			// message is sent.
			if (method == "SelectByIndex") button.GetComponent<UISprite>().spriteName = arg;
			if (method == "SaveLevelName") editor.gui.newLevelNamelabel.text = arg;
			UIButton.current = button;
			editor.gameObject.SendMessage(method);
		}
		// One frame then runs, so the press's effects show at the next Show.
		Frames(1);
	}

	public string Show()
	{
		StringBuilder s = new StringBuilder();
		s.Append("mode " + (editor.editMode ? "edit" : "play") + " | price " + editor.gui.priceLabel.text + " | windows:");
		foreach (GameObject window in windows)
			if (window.activeSelf) s.Append(" " + window.name);
		s.Append(" | tweens:");
		// Any enabled tween in the scene is named, including ones not made by Build.
		foreach (UITweener tween in (UITweener[])Object.FindObjectsOfType(typeof(UITweener)))
			if (tween.enabled) s.Append(" " + tween.name);
		GameObject preview = editor.currentSelectedObject;
		s.AppendLine();
		s.AppendLine("cursor " + editor.selectionBox.transform.position + " | camera turn " + editor.cameraRotation + " | part turn " + editor.currentRotation
			+ " | preview " + (preview ? preview.GetComponent<LevelPart>().index + " at " + preview.transform.position : "none"));
		// The preview is a LevelPart too, so it is left out here and reported on the cursor line
		// instead.
		foreach (LevelPart part in (LevelPart[])Object.FindObjectsOfType(typeof(LevelPart)))
			if (part.gameObject != preview)
			{
				Teleport teleport = part.GetComponent<Teleport>();
				// The link is printed only for a teleporter whose connectedTP is set.
				s.AppendLine("part " + part.index + " #" + part.inLevelIndex + " at " + part.transform.position + " yaw " + part.transform.eulerAngles.y
					+ (teleport && teleport.connectedTP ? " linked to " + teleport.connectedTP.transform.position : ""));
			}
		Rigidbody body = ball.myBall.rigidbody;
		// Reached checkpoints are compared with all Checkpoint objects found, so "1/3" means one
		// of three reached.
		s.AppendLine("ball " + ball.myBall.transform.position + " type " + ball.currentType + " mass " + body.mass
			+ " | checkpoints " + ball.checkpoints.Count + "/" + Object.FindObjectsOfType(typeof(Checkpoint)).Length
			+ " | extra " + ball.extraPoints.Count + " | finished " + ball.finished);
		// These lookups expect the objects Build made; without them the casts give null and the
		// next line throws.
		UIRoot root = (UIRoot)Object.FindObjectOfType(typeof(UIRoot));
		Light light = (Light)Object.FindObjectOfType(typeof(Light));
		ParticleSystem clouds = ((Clouds)Object.FindObjectOfType(typeof(Clouds))).GetComponent<ParticleSystem>();
		s.AppendLine("camera " + Camera.main.transform.position + " far " + Camera.main.farClipPlane + " | ui " + root.manualWidth + "x" + root.manualHeight
			+ " | shadows " + light.shadows + " | clouds " + (clouds.enableEmission ? "on" : "off") + " | sprite " + sprite.GetTextureOffset("_Texture"));
		return s.ToString();
	}
}
