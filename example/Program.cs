// The start program: it does the engine's part. It builds the scenes that the scripts load by name
// (Menu, Tutorial, GamePlay, WinScene) as the editor would, with the field values a scene sets and
// blank placeholder art and sounds that have only a name, loads Menu and runs frames in real time,
// taking one line of standard input a frame. At the end of input it ends.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// Console.ReadLine blocks, so a background thread reads lines into a BlockingCollection while
	/// this thread keeps running frames. The loop ends only once the reader has called
	/// CompleteAdding and every queued line has been taken.
	/// </summary>
	public static void Main() {
		Boot();
		BlockingCollection<string> lines = new BlockingCollection<string>();
		// IsBackground lets the process end when Main returns, even while the reader is still
		// blocked in ReadLine.
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0;
		while (!lines.IsCompleted) {
			string input;
			// TryTake waits at most 20 milliseconds. When no line arrives in time, input stays
			// null and the frame runs with empty input, so frames keep coming about fifty times a
			// second while nobody types.
			lines.TryTake(out input, 20);
			double now = clock.Elapsed.TotalSeconds;
			// The frame gets the real seconds since the previous one: a clock at 1.250 after a
			// frame at 1.230 gives 0.02.
			Engine.Frame(input ?? "", (float)(now - last));
			last = now;
		}
	}

	public static void Boot() {
		// The indexer overwrites any earlier entry, so Boot can run again, as each test's
		// constructor does. Start then clears the scene and builds Menu at once.
		Engine.Scenes["Menu"] = Menu;
		Engine.Scenes["Tutorial"] = Tutorial;
		Engine.Scenes["GamePlay"] = GamePlay;
		Engine.Scenes["WinScene"] = WinScene;
		Engine.Start("Menu");
	}

	static void Menu() {
		// Both scripts sit on one object with a RectTransform, whose children are the three row
		// buttons, the cursor and all the pictures.
		GameObject menu = new GameObject("Menu", typeof(RectTransform), typeof(MenuManager), typeof(MultiplayerMenu));
		MenuManager manager = menu.GetComponent<MenuManager>();
		MultiplayerMenu options = menu.GetComponent<MultiplayerMenu>();
		string[] rows = { "Start", "Players", "Animal" };
		manager.buttons = new Button[rows.Length];
		for (int row = 0; row < rows.Length; row++) {
			GameObject button = new GameObject(rows[row], typeof(RectTransform), typeof(Button));
			button.transform.parent = menu.transform;
			RectTransform place = button.GetComponent<RectTransform>();
			// Rows stand 60 apart, top to bottom: Start at y 60, Players at 0 and Animal at -60.
			place.anchoredPosition = new Vector2(0, 60 - 60 * row);
			place.sizeDelta = new Vector2(200, 40);
			place.pivot = new Vector2(0.5f, 0.5f);
			manager.buttons[row] = button.GetComponent<Button>();
		}
		// Only the Start row gets a click listener; the other two rows have none.
		manager.buttons[0].onClick.AddListener(options.startMultiplayer);
		manager.selectImageXOffset = 20;
		manager.selectImage = Picture(menu, "SelectionImage", 0, 0, Art("cursor")).transform;

		// The clips and sprites of the animals are named after their fields.
		foreach (FieldInfo field in typeof(MultiplayerMenu).GetFields()) {
			// GetFields with no arguments returns only public fields, so only public AudioClip and
			// Sprite fields are filled here.
			if (field.FieldType == typeof(AudioClip))
				field.SetValue(options, new AudioClip { name = field.Name });
			if (field.FieldType == typeof(Sprite))
				field.SetValue(options, Art(field.Name));
		}
		options.slothsImages = new Sprite[4];
		options.tortoisesImages = new Sprite[4];
		options.playersImages = new GameObject[4];
		// Four player slots sit at x -150, -50, 50 and 150 on y -150, each first showing the
		// matching sloth picture. Only slots 0 and 1 start visible.
		for (int i = 0; i < 4; i++) {
			options.slothsImages[i] = Art("sloth" + (i + 1));
			options.tortoisesImages[i] = Art("tortoise" + (i + 1));
			options.playersImages[i] = Picture(menu, "PlayerImage" + (i + 1), -150 + 100 * i, -150, options.slothsImages[i]);
			options.playersImages[i].SetActive(i < 2);
		}
		options.animalsImages = new GameObject[] {
			Picture(menu, "SlothImage", 150, -60, Art("sloth")),
			Picture(menu, "TortoiseImage", 250, -60, Art("tortoise"))
		};
		// The tortoise picture starts at half alpha while the sloth picture keeps the full tint.
		options.animalsImages[1].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);

		// Both animals get these same two prefabs.
		GameObject wave = Prefab("Wave", typeof(Destroy), typeof(SpriteRenderer));
		GameObject roar = Prefab("Roar", typeof(Destroy), typeof(SpriteRenderer));
		options.sloth = Animal("Sloth", wave, roar);
		options.tortoise = Animal("Tortoise", wave, roar);
		options.girlSloth = Girl("GirlSloth");
		options.girlTortoise = Girl("GirlTortoise");
		options.backgroundSloth = Prefab("BackgroundSloth", typeof(SpriteRenderer));
		options.backgroundTortoise = Prefab("BackgroundTortoise", typeof(SpriteRenderer));
	}

	static void Tutorial() {
		GameObject tutorial = new GameObject("Tutorial", typeof(TutorialScript), typeof(AudioSource));
		TutorialScript script = tutorial.GetComponent<TutorialScript>();
		string[] names = { "A", "B", "X", "Y" };
		script.buttons = new GameObject[names.Length];
		// All four button pictures share position 0,0 and start hidden, as does the attack picture
		// below them.
		for (int i = 0; i < names.Length; i++) {
			script.buttons[i] = Picture(tutorial, "Button" + names[i], 0, 0, Art("Button" + names[i]));
			script.buttons[i].SetActive(false);
		}
		script.attackImage = Picture(tutorial, "AttackImage", 0, -100, Art("attack"));
		script.attackImage.SetActive(false);
	}

	static void GamePlay() {
		GameObject game = new GameObject("GameManager", typeof(GameManager));
		GameManager manager = game.GetComponent<GameManager>();
		// Prefab first gives Star the sprite named Star; the next line replaces it with one named
		// star.
		manager.Star = Prefab("Star", typeof(SpriteRenderer));
		manager.Star.GetComponent<SpriteRenderer>().sprite = Art("star");
		GameObject timer = new GameObject("CanvasTimer", typeof(RectTransform), typeof(Canvas));
		// The timer picture is a child of the canvas and starts with no sprite.
		Picture(timer, "TimerImage", 0, 0, null);
		manager.CanvasTimer = timer.GetComponent<Canvas>();
		manager.Sprite3 = Art("3");
		manager.Sprite2 = Art("2");
		manager.Sprite1 = Art("1");
		manager.TextPLayer1 = Art("Player1");
		manager.TextPLayer2 = Art("Player2");
		manager.TextPLayer3 = Art("Player3");
		manager.TextPLayer4 = Art("Player4");
		// The fifth sprite is named blank, the name the tests treat as an empty button box.
		manager.TextPLayer5 = Art("blank");
		// BtnBox sits at (0, 3.5), and the four places stack at x 5 from y 3 down to 0, one unit
		// apart.
		manager.BtnBox = Place("BtnBox", 0, 3.5f);
		manager.TextPLayer1Renderer = Place("Place1", 5, 3);
		manager.TextPLayer2Renderer = Place("Place2", 5, 2);
		manager.TextPLayer3Renderer = Place("Place3", 5, 1);
		manager.TextPLayer4Renderer = Place("Place4", 5, 0);
		// Music and effects each get their own source object, named Music and Sounds in the
		// printed lines.
		manager.backgroundAudioSource = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
		manager.sfxAudioSource = new GameObject("Sounds", typeof(AudioSource)).GetComponent<AudioSource>();
	}

	static void WinScene() {
		GameObject win = new GameObject("WinScene", typeof(FinalSceneManager), typeof(AudioSource));
		Picture(win, "LoveImage", 0, 0, null);
		FinalSceneManager manager = win.GetComponent<FinalSceneManager>();
		manager.turtlesLoveImage = Art("turtlesLove");
		manager.slothsLoveImage = Art("slothsLove");
	}

	/// <summary>
	/// One step is frameCounter fixed steps of yStep * 0.02: one unit, the unit an attack pushes back.
	/// </summary>
	static GameObject Animal(string name, GameObject wave, GameObject roar) {
		// The animal is a prefab, so only copies made by Instantiate run its PlayerController.
		GameObject animal = Prefab(name, typeof(PlayerController), typeof(Animator));
		PlayerController player = animal.GetComponent<PlayerController>();
		player.yStep = 1;
		player.frameCounter = 50;
		player.Wave = wave;
		player.Roar = roar;
		return animal;
	}

	static GameObject Girl(string name) {
		GameObject girl = Prefab(name, typeof(FemaleController), typeof(Animator));
		FemaleController walker = girl.GetComponent<FemaleController>();
		walker.xCoord1 = -3;
		walker.xCoord2 = 3;
		walker.speed = 2;
		return girl;
	}

	/// <summary>
	/// The constructor adds the object to Engine.Objects, and Engine.Prefab then takes it and its
	/// children out again. The sprite set afterwards therefore prints no line, since a change is
	/// only printed for objects in the scene.
	/// </summary>
	static GameObject Prefab(string name, params Type[] parts) {
		GameObject prefab = Engine.Prefab(new GameObject(name, parts));
		if (prefab.GetComponent<SpriteRenderer>() != null)
			prefab.GetComponent<SpriteRenderer>().sprite = Art(name);
		return prefab;
	}

	static GameObject Picture(GameObject parent, string name, float x, float y, Sprite sprite) {
		GameObject picture = new GameObject(name, typeof(RectTransform), typeof(Image));
		// Setting anchoredPosition prints a moved line except while a scene is being built, so
		// Picture prints nothing when the scene builders call it.
		picture.transform.parent = parent.transform;
		picture.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
		picture.GetComponent<Image>().sprite = sprite;
		return picture;
	}

	static SpriteRenderer Place(string name, float x, float y) {
		GameObject place = new GameObject(name, typeof(SpriteRenderer));
		// A place has no parent and is set by world position, not by an anchored one.
		place.transform.position = new Vector3(x, y, 0);
		return place.GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Each call makes a new sprite, so two sprites made from the same name are different objects
	/// that share only their name.
	/// </summary>
	static Sprite Art(string name) {
		return new Sprite { name = name };
	}
}
