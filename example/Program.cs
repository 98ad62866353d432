/*
 * Builds the game's whole scene from code, wiring each manager with blank named clips, sprites and
 * materials, then drives it from text. Run reads one command a line, and Do turns each into Input
 * values followed by one or more Engine.Frame calls; the values are set again before every frame
 * because Input is cleared after each one. After each command, State prints one line read from the
 * managers' singletons and from Solo, MainTheme and Low, which Build stores, so Build must run
 * before Do or State. The session ends when the input runs out or Engine.Running turns false.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the game's scene in code, with blank art and sounds,
/// then runs frames in game time and feeds each command read from the input as the player's input,
/// printing one line of state after it.
/// </summary>
public static class Program
{
	/// <summary>
	/// Every Button is put on this layer, and Build gives the InputManager the matching mask 1
	/// &lt;&lt; 5 = 32.
	/// </summary>
	const int ButtonLayer = 5;
	/// <summary>
	/// The two sources on the Music object: State reports "main" while MainTheme is unmuted, else
	/// "solo" while Solo is unmuted, else "muted".
	/// </summary>
	static AudioSource Solo, MainTheme;
	/// <summary>
	/// The player's 1-high box, offset 0.5 down and disabled at start; State reports its enabled
	/// flag as slide.
	/// </summary>
	static BoxCollider2D Low;

	public static void Main(string[] args)
	{
		// "--touch" anywhere among the arguments switches to touch input; IndexOf gives -1 when it
		// is absent.
		Run(Console.In, Array.IndexOf(args, "--touch") >= 0);
	}

	/// <summary>One launch: the scene, then a command a line until the input ends, as the player closing the game.</summary>
	public static void Run(TextReader input, bool touch)
	{
		Build(touch);
		string line;
		while (Engine.Running && (line = input.ReadLine()) != null) Do(line);
		// End of input counts as the player closing the game: Quit saves PlayerPrefs. It is
		// skipped when the game already quit, so the preferences are not saved twice.
		if (Engine.Running) Application.Quit();
	}

	/// <summary>Runs one command, then prints the state.</summary>
	public static void Do(string line)
	{
		// Only the first two words count. A blank line trims to "", which returns without a frame
		// or a state line.
		string[] command = line.Trim().Split(' ');
		string argument = command.Length > 1 ? command[1] : null;
		switch (command[0])
		{
			case "":
				return;
			case "click":
			case "tap":
				Press(argument, command[0] == "tap");
				break;
			case "swipe":
				// "down" gives -2 and anything else, a missing argument too, gives +2; the swipe
				// is three frames: Began at the origin, then Moved and Ended at (0, by).
				float by = argument == "down" ? -2 : 2;
				Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
				Engine.Frame();
				Input.touches = new[] { new Touch { position = new Vector2(0, by), phase = TouchPhase.Moved } };
				Engine.Frame();
				Input.touches = new[] { new Touch { position = new Vector2(0, by), phase = TouchPhase.Ended } };
				Engine.Frame();
				break;
			case "key":
				// A name outside KeyCode (None, Space, Escape), or no argument, makes Enum.Parse
				// throw; the key lasts one frame, since Input.Clear resets it to None.
				Input.key = (KeyCode)Enum.Parse(typeof(KeyCode), argument);
				Engine.Frame();
				break;
			case "wait":
				// The 0.001 tolerance absorbs float drift: "wait 1" at 0.02 per frame runs 50
				// frames instead of a 51st for a tiny remainder. The loop also stops if the game
				// quits mid-wait.
				for (float left = float.Parse(argument, CultureInfo.InvariantCulture); left > 0.001f && Engine.Running; left -= Time.deltaTime)
					Engine.Frame();
				break;
			case "ads":
				// Any argument other than "on" makes later ad caches raise their failure events.
				Chartboost.CBBinding.reachable = argument == "on";
				break;
			case "online":
				// Goes to the board Build registers under the name "Leaderboard";
				// GooglePlayManager keeps the higher of this and its stored best.
				SA_Singleton<GooglePlayManager>.instance.submitScore("Leaderboard", int.Parse(argument));
				break;
			case "rate":
				// FindObjectOfType skips inactive objects, and Answer deactivates the dialog, so
				// an answered dialog is not found again.
				AndroidRateUsPopUp popup = UnityEngine.Object.FindObjectOfType(typeof(AndroidRateUsPopUp)) as AndroidRateUsPopUp;
				if (popup == null) Console.WriteLine("No dialog is open");
				else popup.Answer(argument);
				break;
			default:
				// An unknown word still falls through to print the state.
				Console.WriteLine("Commands: click [NAME], tap [NAME], swipe up|down, key Escape|Space, wait SECONDS, ads on|off, online SCORE, rate ANSWER");
				break;
		}
		Console.WriteLine(State());
	}

	/// <summary>A press and a release on the named object, or on empty screen.</summary>
	static void Press(string name, bool touch)
	{
		// With no name the press lands on the origin; Camera maps screen points unchanged, so
		// world positions serve as screen positions.
		Vector2 at = new Vector2(0, 0);
		if (name != null)
		{
			Transform target = Named(name);
			if (target == null)
			{
				Console.WriteLine("No object " + name);
				return;
			}
			at = target.position;
		}
		Input.mousePosition = at;
		// The first frame presses and the second releases. Input.Clear leaves mousePosition alone,
		// so both frames use the same point; with touch the mouse flags stay false and only the
		// touch phases change.
		Input.mouseDown = !touch;
		Input.touches = touch ? new[] { new Touch { position = at, phase = TouchPhase.Began } } : new Touch[0];
		Engine.Frame();
		Input.mouseUp = !touch;
		Input.touches = touch ? new[] { new Touch { position = at, phase = TouchPhase.Ended } } : new Touch[0];
		Engine.Frame();
	}

	static string State()
	{
		// Reads the singletons, so Build must have run first.
		PlayerManager player = PlayerManager.Instance;
		GUIManager gui = GUIManager.Instance;
		int lit = 0;
		foreach (Transform mark in player.notesSc)
			if (mark.gameObject.activeSelf) lit++;
		// Menus are shown by moving them: Build puts Menu at y 0 and MenuDeath at y 10, and a menu
		// below y 10 counts as shown, with Menu checked first.
		string menu = gui.Menu.position.y < 10 ? "Menu" : gui.MenuDeath.position.y < 10 ? "MenuDeath" : "none";
		string music = !MainTheme.mute ? "main" : !Solo.mute ? "solo" : "muted";
		string obstacle = "none";
		// Obstacles waiting at the start point sit at x 12, not below it; the last one in array
		// order that has moved left is reported.
		foreach (Transform o in ObstacleManager.Instance.Obstacles)
			if (o.position.x < ObstacleManager.Instance.StartPosition.position.x)
				obstacle = FormattableString.Invariant($"{o.name}@{o.position.x:0.0},{o.position.y:0.0}");
		// Invariant formatting keeps decimal points as dots whatever the machine's culture.
		return FormattableString.Invariant($"t={Time.time:0.00} round={gui.GetGame()} score={ScoreManager.Instance.ScoreText.text} best={ScoreManager.Instance.HighText.text} menu={menu} height={player.transform.position.y:0.00} ground={player.IsOnGround()} slide={Low.enabled} notes={lit} solo={player.godmode} obstacle={obstacle} speed={ObstacleManager.Instance.Speed} music={music}");
	}

	/// <summary>
	/// GetComponent comes first, so Add&lt;Transform&gt; returns the transform every GameObject
	/// already has rather than adding a second. The parent is set before localPosition, so x and y
	/// are relative to it.
	/// </summary>
	static T Add<T>(string name, float x, float y, Transform parent = null) where T : Component, new()
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g.GetComponent<T>() ?? g.AddComponent<T>();
	}

	/// <summary>
	/// Each call adds another box, so the player ends up with two: Low and the 1x2 one.
	/// </summary>
	static BoxCollider2D Box(Component on, float width, float height, bool trigger)
	{
		BoxCollider2D box = on.gameObject.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}

	static Transform Button(string name, float x, float y, Transform menu)
	{
		Transform button = Add<Transform>(name, x, y, menu);
		// A 1x1 trigger box at the button's centre is what OverlapPoint finds, on this layer only.
		Box(button, 1, 1, true);
		button.gameObject.layer = ButtonLayer;
		return button;
	}

	public static Transform Named(string name)
	{
		// Takes the earliest object with that name, so the repeated names "Note", "Mark" and
		// "Trap" resolve to the first one made; it gives null when no name matches.
		GameObject found = Engine.Objects.Find(g => g.name == name);
		return found == null ? null : found.transform;
	}

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	/// <summary>
	/// The scene, laid out in world units: the road's top at y -3.5, the player standing at x -5 (2
	/// high, 1 when sliding), notes and obstacles coming from x 12 to the return wall at x -12. A jump
	/// clears the low Trap; a slide passes under the others.
	/// </summary>
	public static void Build(bool touch)
	{
		// Must come first: it destroys the previous launch's objects and resets time and
		// preferences, and every later Add registers in Engine.Objects.
		Engine.Launch();
		Camera camera = Add<Camera>("Camera", 0, 0);

		Transform road = Add<Transform>("Road", 0, -4);
		road.gameObject.tag = "Road";
		Box(road, 30, 1, false);

		// Centre y -2.5 with a 2-high box puts the feet at -3.5, the top of the road (centre -4,
		// height 1).
		Transform player = Add<Transform>("Player", -5, -2.5f);
		player.gameObject.AddComponent<Animator>();
		AudioSource voice = player.gameObject.AddComponent<AudioSource>();
		// Centre -2.5 - 0.5 = -3 with height 1 spans -3.5 to -2.5, so a slide keeps the feet on
		// the road.
		Low = Box(player, 1, 1, false);
		Low.offset = new Vector2(0, -0.5f);
		Low.enabled = false;
		Box(player, 1, 2, false);
		Rigidbody2D body = player.gameObject.AddComponent<Rigidbody2D>();
		PlayerManager manager = player.gameObject.AddComponent<PlayerManager>();
		manager.Player = player;
		manager.JumpPower = 400;
		manager.jump = Clip("jump");
		manager.slice = Clip("slice");
		manager.knife = Clip("knife");
		manager.saw = Clip("saw");
		manager.getNote = Clip("getNote");
		manager.outNote = Clip("outNote");
		manager.guitars = new[] { new Sprite { name = "guitar 1" }, new Sprite { name = "guitar 2" }, new Sprite { name = "guitar 3" } };
		manager.changeGuitar = Add<SpriteRenderer>("Guitar", 0, 0, player);
		manager.MustNotesPickuped = 5;
		manager.NoteScoreInc = 10;
		manager.GodModeTime = 10;
		manager.noteSc = Add<Transform>("NoteCounter", -6, 4);
		// One mark per required note, laid out 0.5 apart under NoteCounter; all start hidden, and
		// State counts the active ones.
		manager.notesSc = new Transform[manager.MustNotesPickuped];
		for (int i = 0; i < manager.notesSc.Length; i++)
		{
			manager.notesSc[i] = Add<Transform>("Mark", i * 0.5f, 0, manager.noteSc);
			manager.notesSc[i].gameObject.SetActive(false);
		}
		manager.barr = Add<SpriteRenderer>("TimerBar", -6, 4);
		manager.bar = manager.barr.gameObject;
		manager.bar.SetActive(false);
		manager.deffTrapFX = Add<ParticleSystem>("trap effect", 0, 0, player);
		manager.smoke = Add<ParticleSystem>("smoke", 0, -1, player);
		manager.stupid = Add<Transform>("Tip", 0, 2);

		// Menu starts at y 0 (shown) and MenuDeath at y 10 (hidden), by State's test.
		Transform menu = Add<Transform>("Menu", 0, 0), death = Add<Transform>("MenuDeath", 0, 10);
		string[] names = { "Start", "sound_on", "sound_off", "gps", "LB", "no_add", "Exit", "MoreApps", "Twitter", "Facebook" };
		// Ten buttons from x -7 in steps of 1.5, Start at -7 to Facebook at 6.5. They must exist
		// before the Named lookups for Music and Gps below.
		for (int i = 0; i < names.Length; i++) Button(names[i], -7 + 1.5f * i, 3, menu);
		Button("Redo", 8, 3, death);
		GUIManager gui = Add<GUIManager>("GUI", 0, 0);
		gui.Menu = menu;
		gui.MenuDeath = death;
		// Pause has no parent, so it stays at (8, 5) whichever menu is moved.
		gui.Pause = Button("Pause", 8, 5, null);

		InputManager input = Add<InputManager>("Input", 0, 0);
		input.useTouch = touch;
		input.mask = new LayerMask { value = 1 << ButtonLayer };
		input.MyCamera = camera;

		BackMusic music = Add<BackMusic>("Music", 0, 0);
		Solo = music.gameObject.AddComponent<AudioSource>();
		// Solo starts muted and MainTheme unmuted, so the first state line reads music=main.
		Solo.mute = true;
		MainTheme = music.gameObject.AddComponent<AudioSource>();
		music.son = Named("sound_on");
		music.soff = Named("sound_off");
		// Only sound_off is active at start.
		music.son.gameObject.SetActive(false);
		music.Player = voice;

		BackgroundManager background = Add<BackgroundManager>("Background", 0, 0);
		background.Clouds = new Material { name = "clouds" };
		background.Buildings = new Material { name = "buildings" };
		background.Fruit = new Material { name = "fruit" };

		NoteManager notes = Add<NoteManager>("Notes", 0, 0);
		notes.StartPosition = Add<Transform>("NoteStart", 12, -2);
		notes.Notes = new Transform[3];
		for (int i = 0; i < notes.Notes.Length; i++)
		{
			notes.Notes[i] = Add<Transform>("Note", 12, -2);
			Box(notes.Notes[i], 0.5f, 0.5f, true);
			notes.Notes[i].gameObject.AddComponent<NoteReturnScript>().player = body;
		}
		notes.TimeFrom = 0.5f;
		notes.TimeTo = 1;
		notes.MinY = -3;
		notes.MaxY = -1.5f;

		ObstacleManager obstacles = Add<ObstacleManager>("Obstacles", 0, 0);
		obstacles.StartPosition = Add<Transform>("ObstacleStart", 12, -3);
		string[] kinds = { "Trap", "Saw", "Knife" };
		obstacles.Obstacles = new Transform[kinds.Length];
		// One animator slot fewer than the kinds: Trap gets none, and Saw and Knife fill an[0] and
		// an[1].
		obstacles.an = new Animator[kinds.Length - 1];
		for (int i = 0; i < kinds.Length; i++)
		{
			obstacles.Obstacles[i] = Add<Transform>(kinds[i], 12, -3);
			Box(obstacles.Obstacles[i], 1, 1, true);
			obstacles.Obstacles[i].gameObject.AddComponent<ObstacleReturnScript>().player = body;
			if (i > 0) obstacles.an[i - 1] = obstacles.Obstacles[i].gameObject.AddComponent<Animator>();
		}
		obstacles.TimeFrom = 1;
		obstacles.TimeTo = 2;
		// A 1x1 obstacle centred at -1.9 spans -2.4 to -1.4: it overlaps the standing box (top
		// -1.5) but not the sliding one (top -2.5).
		obstacles.MinY = -1.9f;
		obstacles.MaxY = -1.1f;

		Transform wall = Add<Transform>("ReturnWall", -12, 0);
		Box(wall, 1, 6, true);
		// Notes and obstacles have no body, and Physics2D skips pairs where neither side has one,
		// so the wall's kinematic body lets their triggers meet it; being kinematic keeps it out
		// of gravity.
		wall.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;

		ScoreManager score = Add<ScoreManager>("Score", 0, 0);
		score.ScoreText = Add<TextMesh>("ScoreText", 6, 4);
		score.HighText = Add<TextMesh>("BestText", 0, 1);
		// Shows 0 until a round runs; HighText is filled by ScoreManager.Start on the first frame.
		score.ScoreText.text = "0";

		MyGps gps = Add<MyGps>("Gps", 0, 0);
		gps.gps = Named("gps");
		gps.LB = Named("LB");
		// "online" and submitScore look the board up by this name.
		SA_Singleton<GooglePlayManager>.instance.LeaderBoards.Add(new GPLeaderBoard { name = "Leaderboard", id = "YOUR_LEADERBOARD_ID" });

		Add<MyTwitterManager>("TwitterManager", 0, 0);
		// One frame runs every Start, so the first state line shows initialized values such as the
		// best score.
		Engine.Frame();
		Console.WriteLine(State());
	}
}
