// The example host, the start of the program: it does Unity's part for the game. It registers the
// build order, builds each scene from code as its scene file would, starts at Splash and turns the
// commands read from standard input into waits, clicks, keys, hits and trigger contacts.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public static class Program {
	/// <summary>
	/// Start runs Splash's first frame before any input is read; Engine.quit is checked before each
	/// read.
	/// </summary>
	static void Main () {
		Start ();
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			Command (line);
		}
	}

	/// <summary>Starts the game afresh at the scene of that build index.</summary>
	public static void Start (int scene = 0) {
		// Engine.scenes is static, so the scenes are registered once. The list order is the build
		// order, Splash 0 to GamePlay 4.
		if (Engine.scenes.Count == 0) {
			Engine.scenes.Add (("Splash", () => Obj ("Splash").AddComponent<Splash> ()));
			Engine.scenes.Add (("MainMenu", BuildMainMenu));
			Engine.scenes.Add (("CarSelection", BuildCarSelection));
			Engine.scenes.Add (("LevelSelection", BuildLevelSelection));
			Engine.scenes.Add (("GamePlay", BuildGamePlay));
		}
		// A previous run may leave quit set or time slowed. LoadLevel only marks the scene as
		// pending; the Frame after it builds the scene and sends Awake and Start.
		Engine.quit = false;
		Time.timeScale = 1;
		Application.LoadLevel (scene);
		Engine.Frame ();
	}

	/// <summary>Carries out one command, then runs one frame.</summary>
	public static void Command (string line) {
		var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		var arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "wait":
			// Seconds are rounded to 0.02 s frames, plus the frame every command ends with: wait
			// 4.9 runs 245 + 1. Game time moves 0.02 × timeScale per frame, so a lowered timeScale
			// slows it.
			for (var frames = Math.Round (double.Parse (arg, CultureInfo.InvariantCulture) / 0.02); frames > 0; frames--) {
				Engine.Frame ();
			}
			break;
		case "click":
			// Picks the first live behaviour, in object order and then component order, whose own
			// class declares a public method of that name. It calls that method directly, whether
			// or not a button for it is shown.
			var button = Engine.Live ().Select (b => (b, m: b.GetType ().GetMethod (arg, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))).FirstOrDefault (p => p.m != null);
			if (button.m == null) {
				Console.WriteLine ("nothing to click: " + arg);
				return;
			}
			// A third word that parses as an integer is passed as an int, otherwise as the active
			// object of that name: SelectLevel 3 gets 3, and Ok NotEDia gets that object.
			button.m.Invoke (button.b, words.Length < 3 ? null : new object[] { int.TryParse (words[2], out var n) ? n : Find (words[2]) });
			break;
		case "key":
			// The frame below clears Engine.keys, so GetKeyDown sees the key in one Update only.
			Engine.keys.Add (Enum.Parse<KeyCode> (arg));
			break;
		case "hit":
			// No physics runs: OnCollisionEnter goes straight to each behaviour on the car.
			Engine.Send (Car (), "OnCollisionEnter", new Collision { gameObject = Find (arg) });
			break;
		case "enter":
		case "exit":
			// While the pair stays in Engine.contacts, each physics step sends OnTriggerStay; exit
			// removes the pair with the same car and collider.
			var contact = (body: Car (), other: Find (arg).GetComponent<Collider> ());
			if (words[0] == "enter") {
				Engine.contacts.Add (contact);
			} else {
				Engine.contacts.Remove (contact);
			}
			Engine.Send (contact.body, words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", contact.other);
			break;
		case "show":
			Show ();
			break;
		default:
			Console.WriteLine ("commands: wait S, click METHOD [ARG], key Escape, hit NAME, enter NAME, exit NAME, show");
			return;
		}
		// Unknown and empty commands run no frame. The others end with one, so any load they ask
		// for is done before the next command.
		Engine.Frame ();
	}

	static GameObject Find (string name) {
		// Only active objects match and the earliest created wins, so Cone1 in GamePlay is the
		// shown level's cone. With no match, First throws.
		return Engine.objects.First (o => o && o.activeInHierarchy && o.name == name);
	}

	static GameObject Car () {
		return Engine.objects.First (o => o && o.activeInHierarchy && o.GetComponent<CarScript> ());
	}

	static void Show () {
		Console.WriteLine ("scene " + Engine.scenes[Engine.level].name + ", timeScale " + Time.timeScale.ToString (CultureInfo.InvariantCulture));
		foreach (var o in Engine.objects.Where (o => o && o.activeInHierarchy)) {
			var line = o.name;
			for (var p = o.transform.parent; p; p = p.parent) {
				line = "  " + line;
			}
			if (!o.transform.position.Equals (default (Vector3))) line += " at " + o.transform.position;
			if (!o.transform.eulerAngles.Equals (default (Vector3))) line += " turned " + o.transform.eulerAngles;
			if (o.GetComponent<Text> ()) line += " text \"" + o.GetComponent<Text> ().text + "\"";
			if (o.GetComponent<Image> ()) line += " fill " + o.GetComponent<Image> ().fillAmount.ToString ("0.###", CultureInfo.InvariantCulture);
			if (o.GetComponent<Button> ()) line += " interactable " + o.GetComponent<Button> ().interactable;
			Console.WriteLine (line);
		}
	}

	/// <summary>
	/// An inactive object gets no Awake, Start or Update until it is shown, since the engine visits
	/// live objects only.
	/// </summary>
	static GameObject Obj (string name, GameObject parent = null, bool active = true) {
		var o = new GameObject (name, parent);
		o.SetActive (active);
		return o;
	}

	// Sets a [SerializeField] private field, as the scene file does.
	static void Set (object target, string field, object value) {
		// Only private fields declared by the target's own class are found.
		target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (target, value);
	}

	static void BuildMainMenu () {
		var menu = Obj ("Menu").AddComponent<MainMenu> ();
		menu.NextSceenName = "CarSelection";
		menu.RateUsLink = "https://example.com/rate";
		menu.MoreGameLink = "https://example.com/more-games";
		menu.Loading = Obj ("Loading", null, false);
	}

	static void BuildCarSelection () {
		var selection = Obj ("Selection").AddComponent<BikeSelectionScript> ();
		selection.BackSceenName = "MainMenu";
		selection.NextSceenName = "LevelSelection";
		// UnlockPrice runs parallel to Cars: Car2 costs 250 and Car3 costs 500.
		selection.Cars = new[] { Obj ("Car1"), Obj ("Car2", null, false), Obj ("Car3", null, false) };
		selection.UnlockPrice = new float[] { 0, 250, 500 };
		selection.LockImg = Obj ("LockImg", null, false);
		selection.LockInfo = Obj ("LockInfo").AddComponent<Text> ();
		selection.LockInfo.text = "0";
		selection.NextBtn = Obj ("NextBtn");
		selection.BuyBtn = Obj ("BuyBtn", null, false);
		selection.LeftButton = Obj ("LeftButton", null, false);
		selection.RightButton = Obj ("RightButton");
		selection.ConDia = Obj ("ConDia");
		selection.NotEDia = Obj ("NotEDia");
		selection.CoinText = Obj ("CoinText").AddComponent<Text> ();
		selection.Music = Obj ("Music").AddComponent<AudioSource> ();
	}

	static void BuildLevelSelection () {
		var selection = Obj ("LevelSelection").AddComponent<LevelSelection> ();
		selection.LevelPages = new GameObject[3];
		selection.LevelButtons = new Button[15];
		selection.LockImages = new GameObject[15];
		// Buttons go five to a page: a page is made at each multiple of five, so i = 7 puts Level8
		// on Page2. Only Page1 starts shown, and each button starts locked with its lock image as
		// a child.
		for (int i = 0; i < 15; i++) {
			if (i % 5 == 0) {
				selection.LevelPages[i / 5] = Obj ("Page" + (i / 5 + 1), null, i == 0);
			}
			selection.LevelButtons[i] = Obj ("Level" + (i + 1), selection.LevelPages[i / 5]).AddComponent<Button> ();
			selection.LevelButtons[i].interactable = false;
			selection.LockImages[i] = Obj ("Lock" + (i + 1), selection.LevelButtons[i].gameObject);
		}
		selection.LeftArrow = Obj ("LeftArrow", null, false);
		selection.RightArrow = Obj ("RightArrow");
		selection.LoadingImage = Obj ("Loading", null, false);
		selection.tap = Obj ("Tap").AddComponent<AudioSource> ();
		selection.bgmusic = Obj ("BgMusic").AddComponent<AudioSource> ();
	}

	static void BuildGamePlay () {
		var game = Obj ("GamePlay").AddComponent<GamePlayScript> ();
		game.LevelsHit = Enumerable.Repeat (3, 15).ToArray ();
		game.Levels = new GameObject[15];
		// Each hidden level holds three cones tagged H and a Parking collider with its own tag.
		for (int i = 0; i < 15; i++) {
			game.Levels[i] = Obj ("Level" + (i + 1), null, false);
			for (int c = 1; c <= 3; c++) {
				Obj ("Cone" + c, game.Levels[i]).tag = "H";
			}
			Obj ("Parking", game.Levels[i]).AddComponent<Collider> ().gameObject.tag = "Parking";
		}
		game.Cars = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			var car = game.Cars[i] = Obj ("Car" + (i + 1), null, false);
			// A y turn of 90 makes the car face +x.
			car.transform.eulerAngles = new Vector3 (0, 90, 0);
			car.AddComponent<CarScript> ();
			car.AddComponent<RCC_CarControllerV3> ();
			var follow = Obj ("Camera", car).AddComponent<SmoothFollow> ();
			// SmoothFollow keeps these settings in private fields.
			Set (follow, "target", car.transform);
			Set (follow, "rotationDamping", 3f);
			Set (follow, "heightDamping", 2f);
		}
		game.HitText = Obj ("HitText").AddComponent<Text> ();
		game.PauseDia = Obj ("PauseDia", null, false);
		game.SettingDia = Obj ("SettingDia", null, false);
		game.FailDia = Obj ("FailDia", null, false);
		game.CompleteDia = Obj ("CompleteDia", null, false);
		game.FillBG = Obj ("FillBG");
		game.FillImg = Obj ("FillImg", game.FillBG).AddComponent<Image> ();
		var hint = new TimedObjectActivator.Entry { target = Obj ("Hint"), action = TimedObjectActivator.Action.Deactivate, delay = 3 };
		game.gameObject.AddComponent<TimedObjectActivator> ().entries.entries = new[] { hint };
		var smoke = Obj ("Smoke");
		Obj ("Spark", smoke);
		// Detaching children before the two-second destroy lets Spark outlive Smoke.
		var destructor = smoke.AddComponent<TimedObjectDestructor> ();
		Set (destructor, "m_DetachChildren", true);
		Set (destructor, "m_TimeOut", 2f);
	}
}
