/*
 * Drives the game's controllers through the scenes the example builds, one behaviour per test, and
 * checks screen text, PlayerPrefs, the captured log and the Application flags. Each test gets a
 * fresh instance whose constructor redirects Console output and restarts the engine with in-memory
 * prefs on the menu. Helpers queue a tap or load a level and then run exactly two 0.01 s frames:
 * the first delivers the input or performs the load, the second runs Start on what was loaded.
 * Calls the gameplay would make are made directly on the controller that Controller returns.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One short test a job, through the example's scenes. The engine stand-in is static, so these run
/// one at a time in this one class. The gameplay's calls (StartDistanceCounter, GameOver,
/// timerStarted, UpdatePlayerNScore) are made here as that caller would.
/// </summary>
public class GameTests {
	/// <summary>
	/// Collects everything written to Console from the constructor on, including every Debug.Log,
	/// so Count can look for log lines.
	/// </summary>
	StringWriter log = new StringWriter();

	public GameTests () {
		Console.SetOut(log);
		// The null path keeps PlayerPrefs in memory; Start also resets the static engine, so no
		// state leaks between tests.
		Program.Start(null);
	}

	static void Load (string level) {
		Application.LoadLevel(level);
		// Two frames: the first ends with the load and Awake, the second runs Start and a first
		// Update on the new scene.
		Engine.Run(0.02f);
	}

	/// <summary>Taps the object at the screen point where the camera sees it, as the example prints it.</summary>
	static void Tap (GameObject button, Camera camera) {
		// The screen point is the button's offset from the given camera, because ScreenPointToRay
		// adds the camera's position back; a button at x 1065 through camera2 at x 1000 is tapped
		// at screen x 65.
		Input.Tap(button.transform.position.x - camera.transform.position.x, button.transform.position.y - camera.transform.position.y);
		Engine.Run(0.02f);
	}

	static void Tap (string name) {
		Tap(GameObject.Find(name), Camera.main);
	}

	static string Text (string name) {
		return ((TextMesh) GameObject.Find(name).GetComponent(typeof(TextMesh))).text;
	}

	static T Controller<T> () where T : Component {
		// Single throws unless exactly one active component of that type exists, which also checks
		// that a reload left no old controller behind.
		return (T) Engine.Active(typeof(T)).Single();
	}

	int Count (string logged) {
		// Counts log lines, not occurrences, that contain the text; the log is cumulative, so
		// expected counts include earlier steps in the same test.
		return log.ToString().Split('\n').Count(line => line.Contains(logged));
	}

	[Fact]
	public void MenuPlayButtonsLoadTheirScenesWithTheTouchSound () {
		PlayerPrefs.SetInt("Player1Wins", 2);
		PlayerPrefs.SetInt("Player2Wins", 3);
		Load("acc_mainMenuScene");
		// Loading the menu is expected to zero both duel tallies.
		Assert.Equal(0, PlayerPrefs.GetInt("Player1Wins") + PlayerPrefs.GetInt("Player2Wins"));
		Tap("PlayGameButton");
		Assert.Equal("acc_mainGameScene", Application.loadedLevelName);
		Assert.Equal(1, Count("Sounds: sound played"));
		Load("acc_mainMenuScene");
		Tap("2PlayGameButton");
		Assert.Equal("acc_mainGame_2Players", Application.loadedLevelName);
		Assert.Equal(2, Count("Sounds: sound played"));

		Load("acc_mainMenuScene");
		Assert.NotNull(GameObject.Find("RemoveAdsButton"));
		PlayerPrefs.SetInt("playerMadeAPurchase", 1);
		Load("acc_mainMenuScene");
		// Once a purchase is recorded, the menu is expected to hide the remove-ads button on its
		// next load.
		Assert.Null(GameObject.Find("RemoveAdsButton"));
	}

	[Fact]
	public void MenuExitQuitsAfterAnAdAndBillingLeavesTheGameUnpaid () {
		Tap("RemoveAdsButton");
		Assert.Equal(1, Count("billing stand-in: product 0 not bought"));
		Assert.Equal(0, PlayerPrefs.GetInt("playerMadeAPurchase"));
		// The button starts inactive, so Find returns null; the test activates it through the
		// controller's field to tap it.
		Assert.Null(GameObject.Find("RestorePurchasesButton"));
		Controller<MainMenu>().restorePurchasesButton.SetActive(true);
		Tap("RestorePurchasesButton");
		Assert.Equal(1, Count("billing stand-in: no purchases to restore"));

		Tap("ExitGameButton");
		Assert.Equal(1, Count("ad stand-in: interstitial requested"));
		// Measured from the two frames after the exit tap, the quit must come after 1.9 s more but
		// by 2.0 s.
		Engine.Run(1.9f);
		Assert.False(Application.quit);
		Engine.Run(0.1f);
		Assert.True(Application.quit);
	}

	[Fact]
	public void DistanceCountsTwentyASecondAndStopsWhilePaused () {
		Load("acc_mainGameScene");
		MainGame game = Controller<MainGame>();
		Assert.Equal("Distance\n0", Text("scoreInGame3DText"));
		Assert.Equal("Best\n0", Text("bestScoreGUI3DText"));
		Assert.Equal(1, PlayerPrefs.GetInt("numberOfTimesPlayed"));

		game.StartDistanceCounter();
		Engine.Run(10);
		// 1000 frames at 20 a second give about 200; the range allows a frame of slack at either
		// end.
		Assert.InRange(game.scoreInGame, 198, 202);
		Assert.Equal("Distance\n" + game.scoreInGame, Text("scoreInGame3DText"));
		Tap("PauseButton");
		int paused = game.scoreInGame;
		Engine.Run(1);
		// The pause sets timeScale to 0, so the counter's scheduled steps stop coming due and the
		// score stays where it was.
		Assert.Equal(paused, game.scoreInGame);
		Tap("ResumeButton");
		Engine.Run(1);
		Assert.InRange(game.scoreInGame, paused + 19, paused + 21);

		Input.Press(KeyCode.Escape);
		Engine.Run(0.02f);
		Assert.Equal(0, Time.timeScale);
		Assert.NotNull(GameObject.Find("ResumeButton"));
		Input.Press(KeyCode.Escape);
		Engine.Run(0.02f);
		Assert.Equal(1, Time.timeScale);

		game.StartCoroutine(game.GameOver());
		Input.Press(KeyCode.Escape);
		Engine.Run(0.02f);
		// Once GameOver has begun, Escape is expected to neither pause nor bring the pause button
		// back.
		Assert.False(game.paused);
		Assert.Null(GameObject.Find("PauseButton"));
	}

	[Fact]
	public void GameOverShowsTheScoreThenThePostGamePopUpAndKeepsOnlyABetterBest () {
		PlayerPrefs.SetInt("bestScore", 50);
		PlayerPrefs.SetInt("numberOfTimesNeededToPlayForRateGameToAppear", 2);
		Load("acc_mainGameScene");
		MainGame game = Controller<MainGame>();
		game.StartDistanceCounter();
		Engine.Run(1);
		game.StartCoroutine(game.GameOver());
		Engine.Run(0.5f);
		Assert.Equal("Distance \n" + game.scoreInGame, Text("yourScoreText"));
		// About 20 points after one second is below the stored 50, so the best text still reads
		// 50.
		Assert.Equal("Best Distance\n50", Text("bestScoreText"));
		Engine.Run(1.45f);
		// The post-game pop-up is due between 1.95 and 2.0 s after GameOver starts.
		Assert.Null(GameObject.Find("PostGamePopUp"));
		Engine.Run(0.05f);
		Assert.NotNull(GameObject.Find("PostGamePopUp"));
		Assert.Null(GameObject.Find("YourScorePopUp"));
		// With one play and a threshold of two, the rate button stays hidden.
		Assert.Null(GameObject.Find("RateGameButton"));
		Assert.Equal(50, PlayerPrefs.GetInt("bestScore"));

		Load("acc_mainGameScene");
		game = Controller<MainGame>();
		game.StartDistanceCounter();
		Engine.Run(3);
		game.StartCoroutine(game.GameOver());
		Engine.Run(0.5f);
		Assert.Equal("Best Distance\n50", Text("bestScoreText"));
		// After three seconds, about 60 beats 50, so the new best is saved and shown in the
		// in-game text, while the score pop-up still reads the old best.
		Assert.Equal(game.scoreInGame, PlayerPrefs.GetInt("bestScore"));
		Assert.Equal("Best\n" + game.scoreInGame, Text("bestScoreGUI3DText"));
		Engine.Run(1.5f);
		Assert.NotNull(GameObject.Find("RateGameButton"));
	}

	[Fact]
	public void PostGameButtonsOpenTheStoreLinksAndLoadTheirScenes () {
		Load("acc_mainGameScene");
		MainGame game = Controller<MainGame>();
		Tap("PreGamePopUp");
		// Tapping the pre-game pop-up plays no touch sound.
		Assert.Equal(0, Count("Sounds: sound played"));
		game.StartCoroutine(game.GameOver());
		Engine.Run(2);

		foreach (string button in new[] { "MoreGamesButton", "RateGameButton", "galaxyClash2Promo" })
			Tap(button);
		// With no store keys in PlayerPrefs, none of the link buttons opens anything.
		Assert.Null(Application.openedURL);
		PlayerPrefs.SetString("appstore", "google");
		PlayerPrefs.SetString("moreGamesPage_googlePlay", "more-games");
		PlayerPrefs.SetString("rateGameLink_googlePlay", "rate-game");
		Tap("MoreGamesButton");
		Assert.Equal("more-games", Application.openedURL);
		Tap("RateGameButton");
		Assert.Equal("rate-game", Application.openedURL);
		Tap("galaxyClash2Promo");
		Assert.Equal("market://details?id=google.example.game.plane.client", Application.openedURL);
		Tap("RemoveAdsButton");
		Assert.Equal(1, Count("billing stand-in: product 0 not bought"));

		Tap("PlayAgainButton");
		Assert.Equal(2, PlayerPrefs.GetInt("numberOfTimesPlayed"));
		Assert.Null(GameObject.Find("PostGamePopUp"));
		// Play again reloads the scene, so the old controller is gone and a fresh one must be
		// fetched.
		game = Controller<MainGame>();
		game.StartCoroutine(game.GameOver());
		Engine.Run(2);
		Tap("MainMenuButton");
		Assert.Equal("acc_mainMenuScene", Application.loadedLevelName);
	}

	[Fact]
	public void DuelCountsDownAndTalliesTheWinner () {
		Load("acc_mainGame_2Players");
		MainGame_2Players duel = Controller<MainGame_2Players>();
		Assert.Equal("Timer\n30", Text("timer23DText"));
		duel.UpdatePlayer1Score(3);
		duel.timerStarted = true;
		Engine.Run(29.9f);
		// After 29.9 s the count has not reached 0; after 0.2 s more it has ended, and player 1's
		// lead of 3 decides the round.
		Assert.Equal("Timer\n1", Text("timer13DText"));
		Engine.Run(0.2f);
		Assert.Equal("Timer\n0", Text("timer23DText"));
		Assert.NotNull(GameObject.Find("player1winPopUp"));
		Assert.NotNull(GameObject.Find("player2loosePopUp"));
		Assert.Null(GameObject.Find("p1OneJumpButton"));
		Assert.Equal(1, PlayerPrefs.GetInt("Player1Wins"));
		// The post-game pop-up is due between 1.8 and 2.0 s after the round ends.
		Engine.Run(1.8f);
		Assert.Null(GameObject.Find("PostGamePopUp"));
		Engine.Run(0.2f);
		Assert.NotNull(GameObject.Find("PostGamePopUp"));
		Engine.Run(5);
		Assert.Equal("Timer\n0", Text("timer13DText"));

		Load("acc_mainGame_2Players");
		duel = Controller<MainGame_2Players>();
		Assert.Equal("P1 wins\n1", Text("player1Wins3DText"));
		duel.UpdatePlayer2Score(2);
		duel.timerStarted = true;
		Engine.Run(30.1f);
		Assert.NotNull(GameObject.Find("player2winPopUp"));
		Assert.NotNull(GameObject.Find("player1loosePopUp"));
		Assert.Equal(1, PlayerPrefs.GetInt("Player2Wins"));

		Load("acc_mainGame_2Players");
		Controller<MainGame_2Players>().timerStarted = true;
		Engine.Run(30.1f);
		Assert.NotNull(GameObject.Find("drawPopUp"));
		Assert.Null(GameObject.Find("player1winPopUp"));
		// On a draw neither tally moves: both stay at 1, so their product is 1.
		Assert.Equal(1, PlayerPrefs.GetInt("Player1Wins") * PlayerPrefs.GetInt("Player2Wins"));
	}

	[Fact]
	public void DuelButtonsAnswerOnlyThroughTheirCamera () {
		PlayerPrefs.SetString("appstore", "google");
		PlayerPrefs.SetString("moreGamesPage_googlePlay", "more-games");
		PlayerPrefs.SetString("rateGameLink_googlePlay", "rate-game");
		Load("acc_mainGame_2Players");
		MainGame_2Players duel = Controller<MainGame_2Players>();
		for (int half = 0; half < 2; half++) {
			duel.StartCoroutine(duel.GameOver());
			Engine.Run(2);
			// ElementAt picks the left button first and then the right one, since Engine.objects
			// keeps the order in which BuildScene creates them.
			GameObject playAgain = Engine.objects.Where(o => o.name == "PlayAgainButton").ElementAt(half);
			Tap(playAgain, half == 0 ? duel.camera1 : duel.camera2);
			Assert.Equal(2 + half, PlayerPrefs.GetInt("numberOfTimesPlayed"));
			duel = Controller<MainGame_2Players>();
		}
		duel.StartCoroutine(duel.GameOver());
		Engine.Run(2);

		// Each button is first tapped through the camera that does not see it; MoreGamesButton at
		// x 15 minus camera2's 1000 gives screen x -985, which camera1 maps to world x -985, where
		// there is no box.
		Tap(GameObject.Find("MoreGamesButton"), duel.camera2);
		Tap(GameObject.Find("RateGameButton"), duel.camera1);
		Tap(GameObject.Find("RemoveAdsButton"), duel.camera1);
		Assert.Null(Application.openedURL);
		Assert.Equal(0, Count("billing stand-in"));
		Tap(GameObject.Find("MoreGamesButton"), duel.camera1);
		Assert.Equal("more-games", Application.openedURL);
		Tap(GameObject.Find("RateGameButton"), duel.camera2);
		Assert.Equal("rate-game", Application.openedURL);
		Tap(GameObject.Find("RemoveAdsButton"), duel.camera2);
		Assert.Equal(1, Count("billing stand-in: product 0 not bought"));

		Input.Press(KeyCode.Escape);
		Engine.Run(0.02f);
		Assert.Equal("acc_mainMenuScene", Application.loadedLevelName);
	}

	[Fact]
	public void ParticleRemovesItsObjectAfterDestroyTimeAndPreGameTextsAreSet () {
		new GameObject("Spark").AddComponent<ParicleDestroyScript>().destroyTime = 0.5f;
		Engine.Run(0.45f);
		Assert.NotNull(GameObject.Find("Spark"));
		Engine.Run(0.1f);
		Assert.Null(GameObject.Find("Spark"));

		new GameObject("FrozenSpark").AddComponent<ParicleDestroyScript>();
		// With scaled time frozen, the delayed Destroy never comes due, so the object survives.
		Time.timeScale = 0;
		Engine.Run(2);
		Assert.NotNull(GameObject.Find("FrozenSpark"));

		// timeScale is still 0 here, but loading and Start do not wait on scaled time, so the
		// pre-game texts are still set.
		Load("acc_mainGameScene");
		Assert.Equal("tap on Screen to jump", Text("PreGamePopUpText"));
		Load("acc_mainGame_2Players");
		Assert.Equal("Player 1 \n Tap Here", Text("PreGamePopUpText_Player1"));
		Assert.Equal("Player 2 \n Tap here ", Text("PreGamePopUpText_Player2"));
	}
}
