// The start: does the host's part for the game's scripts. It makes the persistent objects, builds
// the three scenes the code loads by name, runs the frames and feeds them taps, keys and waits read
// from standard input, printing what is on the screen after each line.
using System;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main () {
		Start("PlayerPrefs.txt");
		Print();
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float x = 0, y = 0;
			// A tap or key is handled in the next frame; one more frame starts a scene it loads.
			if (words.Length == 3 && words[0] == "tap" && float.TryParse(words[1], out x) && float.TryParse(words[2], out y)) {
				Input.Tap(x, y);
				Engine.Run(0.02f);
			} else if (words.Length == 2 && words[0] == "key" && Enum.TryParse(words[1], out KeyCode key)) {
				Input.Press(key);
				Engine.Run(0.02f);
			} else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out x)) {
				Engine.Run(x);
			} else {
				Console.WriteLine("commands: tap X Y, key Escape, wait SECONDS");
				continue;
			}
			Print();
		}
	}

	/// <summary>Makes the persistent objects, keeps PlayerPrefs in prefsFile (null: in memory only) and loads the menu.</summary>
	public static void Start (string prefsFile) {
		Engine.Reset();
		PlayerPrefs.UseFile(prefsFile);
		GameObject sounds = Persistent("Sounds");
		sounds.AddComponent<Sounds>().touchSound = sounds.AddComponent<AudioSource>();
		Persistent("IAPPersistentObject").AddComponent<IAPPersistentObject>();
		Persistent("ChartboostPersistentObject").AddComponent<ChartboostPersistentObject>();
		Engine.sceneLoader = BuildScene;
		Application.LoadLevel("acc_mainMenuScene");
		Engine.Run(0.02f);
	}

	/// <summary>The level, then each active object: its name, its text if any, and for a button the screen point that taps it.</summary>
	public static void Print () {
		Console.WriteLine("level " + Application.loadedLevelName);
		foreach (GameObject shown in Engine.objects.Where(o => o.activeInHierarchy)) {
			TextMesh text = (TextMesh) shown.GetComponent(typeof(TextMesh));
			string line = "  " + shown.name;
			if (text != null)
				line += " \"" + text.text?.Replace("\n", " ") + "\"";
			if (shown.GetComponent(typeof(BoxCollider2D)) != null) {
				// Through the nearest camera: in the duel each camera sees its own half.
				Vector3 at = shown.transform.position;
				Vector3 eye = Engine.Active(typeof(Camera)).Select(c => c.transform.position).OrderBy(p => Math.Abs(p.x - at.x)).First();
				line += "  tap " + (at.x - eye.x) + " " + (at.y - eye.y);
			}
			Console.WriteLine(line);
		}
	}

	/// <summary>The scene loader: the objects that each controller's fields, Find calls and taps need, named as the code names them, on a 100 by 100 screen.</summary>
	public static void BuildScene (string level) {
		if (level == "acc_mainMenuScene") {
			Cam("Main Camera", 0, "MainCamera");
			MainMenu menu = Make("MainMenu", null, 0, 0).AddComponent<MainMenu>();
			Button("PlayGameButton", null, 50, 70);
			Button("2PlayGameButton", null, 50, 55);
			menu.exitGameButton = Button("ExitGameButton", null, 50, 40);
			menu.restorePurchasesButton = Button("RestorePurchasesButton", null, 30, 15);
			menu.removeAdsButton = Button("RemoveAdsButton", null, 70, 15);
		} else if (level == "acc_mainGameScene") {
			Cam("Main Camera", 0, "MainCamera");
			MainGame game = Make("MainGame", null, 0, 0).AddComponent<MainGame>();
			game.scoreInGame3DText = Text("scoreInGame3DText", null, 15, 95);
			game.bestScore3DText = Text("bestScore3DText", null, 50, 95);
			game.bestScoreGUI3DText = Text("bestScoreGUI3DText", null, 85, 95);
			game.pauseButton = Button("PauseButton", null, 90, 80);
			game.PreGamePopUp = Button("PreGamePopUp", null, 50, 65);
			game.PreGamePopUp.tag = "PreGamePopUp";
			Text("PreGamePopUpText", game.PreGamePopUp, 50, 65).gameObject.AddComponent<PreGamePopUpText>();
			game.PausePopUp = Make("PausePopUp", null, 50, 50);
			Button("ResumeButton", game.PausePopUp, 50, 50);
			game.YourScorePopUp = Make("YourScorePopUp", null, 50, 80);
			game.yourScoreText = Text("yourScoreText", game.YourScorePopUp, 35, 80);
			game.bestScoreText = Text("bestScoreText", game.YourScorePopUp, 65, 80);
			GameObject post = game.PostGamePopUp = Make("PostGamePopUp", null, 50, 30);
			Button("PlayAgainButton", post, 20, 35);
			Button("MainMenuButton", post, 40, 35);
			Button("MoreGamesButton", post, 60, 35);
			game.rateGameButton = Button("RateGameButton", post, 80, 35);
			Button("RemoveAdsButton", post, 35, 15);
			Button("galaxyClash2Promo", post, 65, 15);
		} else if (level == "acc_mainGame_2Players") {
			// camera1 sees the left half of the screen at world x 0 to 45, camera2 the right half at 1055 to 1100.
			MainGame_2Players duel = Make("MainGame_2Players", null, 0, 0).AddComponent<MainGame_2Players>();
			duel.camera1 = Cam("camera1", 0, "Untagged");
			duel.camera2 = Cam("camera2", 1000, "Untagged");
			duel.player1Score3DText = Text("player1Score3DText", null, 10, 95);
			duel.timer13DText = Text("timer13DText", null, 25, 95);
			duel.player1Wins3DText = Text("player1Wins3DText", null, 40, 95);
			duel.player2Score3DText = Text("player2Score3DText", null, 1060, 95);
			duel.timer23DText = Text("timer23DText", null, 1075, 95);
			duel.player2Wins3DText = Text("player2Wins3DText", null, 1090, 95);
			duel.p1OneJumpButton = Button("p1OneJumpButton", null, 10, 10);
			duel.p1TwoJumpButton = Button("p1TwoJumpButton", null, 35, 10);
			duel.p2OneJumpButton = Button("p2OneJumpButton", null, 1065, 10);
			duel.p2TwoJumpButton = Button("p2TwoJumpButton", null, 1090, 10);
			duel.player1winPopUp = Make("player1winPopUp", null, 25, 80);
			duel.player1loosePopUp = Make("player1loosePopUp", null, 25, 80);
			duel.player2winPopUp = Make("player2winPopUp", null, 1075, 80);
			duel.player2loosePopUp = Make("player2loosePopUp", null, 1075, 80);
			duel.drawPopUp = Make("drawPopUp", null, 25, 80);
			duel.PreGamePopUp = Make("PreGamePopUp", null, 25, 65);
			Text("PreGamePopUpText_Player1", duel.PreGamePopUp, 25, 65).gameObject.AddComponent<PreGamePopUpText_Player1>();
			Text("PreGamePopUpText_Player2", duel.PreGamePopUp, 1075, 65).gameObject.AddComponent<PreGamePopUpText_Player2>();
			GameObject post = duel.PostGamePopUp = Make("PostGamePopUp", null, 25, 50);
			Button("PlayAgainButton", post, 25, 50);
			Button("MoreGamesButton", post, 15, 30);
			Button("MainMenuButton", post, 35, 30);
			Button("PlayAgainButton", post, 1075, 50);
			duel.removeAdsButton = Button("RemoveAdsButton", post, 1065, 30);
			duel.rateGameButton = Button("RateGameButton", post, 1085, 30);
		}
	}

	static GameObject Persistent (string name) {
		GameObject kept = new GameObject(name);
		UnityEngine.Object.DontDestroyOnLoad(kept);
		return kept;
	}

	static GameObject Make (string name, GameObject parent, float x, float y) {
		GameObject made = new GameObject(name);
		made.transform.position = new Vector3(x, y, 0);
		made.transform.parent = parent?.transform;
		return made;
	}

	/// <summary>A button is an object with a 10 by 10 box collider.</summary>
	static GameObject Button (string name, GameObject parent, float x, float y) {
		GameObject button = Make(name, parent, x, y);
		button.AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
		return button;
	}

	static TextMesh Text (string name, GameObject parent, float x, float y) {
		return Make(name, parent, x, y).AddComponent<TextMesh>();
	}

	/// <summary>A camera at z = -10, looking along +z.</summary>
	static Camera Cam (string name, float x, string tag) {
		GameObject eye = new GameObject(name);
		eye.transform.position = new Vector3(x, 0, -10);
		eye.tag = tag;
		return eye.AddComponent<Camera>();
	}
}
