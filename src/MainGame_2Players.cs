/*
 * Runs a timed two-player round with two cameras. Each player's score is added through
 * UpdatePlayer1Score and UpdatePlayer2Score, and a one-second countdown starts once timerStarted
 * is set. When the time reaches zero, the jump buttons are hidden and GameOver compares the
 * scores. Wins are tallied across rounds in PlayerPrefs and shown at Start. Score changes and
 * timerStarted come from other components.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
 public class MainGame_2Players : MonoBehaviour {
	
	/// <summary>
	/// The round scores: the higher one wins at GameOver, and equal scores are a draw.
	/// </summary>
	public  int player1Score = 0;
	public  int player2Score = 0;
	public Camera camera1;
	public Camera camera2;
	public TextMesh player1Score3DText;
	public TextMesh player2Score3DText;
	public TextMesh timer13DText;
	public TextMesh timer23DText;
	
	public TextMesh player1Wins3DText;
	public TextMesh player2Wins3DText;
	
	public GameObject PostGamePopUp;
	public GameObject PreGamePopUp;
	
	public GameObject player1winPopUp;
	public GameObject player2winPopUp;
	public GameObject player1loosePopUp;
	public GameObject player2loosePopUp;
	public GameObject drawPopUp;
	
	public GameObject removeAdsButton;
	
	public GameObject p1OneJumpButton;
	public GameObject p1TwoJumpButton;

	public GameObject p2OneJumpButton;
	public GameObject p2TwoJumpButton;	
	
	/// <summary>
	/// Set to true by other code to start the countdown. Update clears it on the next frame, so the
	/// repeating timer starts once each time the flag is set.
	/// </summary>
	public bool timerStarted = false;
	
	private bool gameOver = false;
	/// <summary>
	/// Seconds left in the round, counted down by UpdateTime. A value of 0 or less ends the round
	/// in Update, at once if it starts there.
	/// </summary>
	public 	int givenTimeInGame = 30;
	
	// Rate Game
	public GameObject rateGameButton;
	
	// references
	public Sounds sounds;
	
	public virtual void Awake () {
		// Time scale persists across scene loads, so this restores normal speed in case an earlier
		// scene left it at 0.
		Time.timeScale = 1;
		
		// A stored purchase flag of 1 hides the remove-ads button.
		if (PlayerPrefs.GetInt("playerMadeAPurchase") == 1){
				removeAdsButton.SetActive(false);
			}
		PreGamePopUp.SetActive(true);
		p1OneJumpButton.SetActive(true);
		p2OneJumpButton.SetActive(true);
		p1TwoJumpButton.SetActive(true);
		p2TwoJumpButton.SetActive(true);
		player1winPopUp.SetActive(false);
		player1loosePopUp.SetActive(false);
		player2winPopUp.SetActive(false);
		player2loosePopUp.SetActive(false);
		drawPopUp.SetActive(false);
		PostGamePopUp.SetActive(false);
		
		sounds = (Sounds) GameObject.Find("Sounds").GetComponent(typeof(Sounds));
	}
	
	
	
	public virtual void Start () {
		timer13DText.text = "Timer\n" + givenTimeInGame.ToString();
		timer23DText.text = "Timer\n" + givenTimeInGame.ToString();
		
		player1Score3DText.text = "Score\n" + player1Score.ToString();
		player2Score3DText.text = "Score\n" + player2Score.ToString();
		
		// These counts read 0 after MainMenu.Awake resets them, so they cover only the rounds
		// played since the menu was last opened.
		player1Wins3DText.text = "P1 wins\n" + PlayerPrefs.GetInt("Player1Wins").ToString();
		player2Wins3DText.text = "P2 wins\n" + PlayerPrefs.GetInt("Player2Wins").ToString();
		
		// register the numberOfTimesPlayed
		PlayerPrefs.SetInt("numberOfTimesPlayed", PlayerPrefs.GetInt("numberOfTimesPlayed") + 1);
		Debug.Log("############ numberOfTimesPlayed = " + PlayerPrefs.GetInt("numberOfTimesPlayed"));
	}
	
	public virtual void Update () {
		if (Input.GetMouseButtonDown(0)){
			Ray ray = camera1.ScreenPointToRay(Input.mousePosition);
			// The tap is tested through both cameras, and each branch below checks a fixed hit.
			// MoreGames and MainMenu respond only through camera1, RemoveAds and RateGame only
			// through camera2, and PlayAgain through either.
			Ray ray2 = camera2.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			RaycastHit2D hit2 = Physics2D.GetRayIntersection(ray2, Mathf.Infinity);
			if (hit.collider != null && hit.collider.transform.name == "PlayAgainButton"){
				
				sounds.PlayTouchSound();
				Application.LoadLevel("acc_mainGame_2Players");
			}else if (hit2.collider != null && hit2.collider.transform.name == "PlayAgainButton"){
				
				sounds.PlayTouchSound();
				Application.LoadLevel("acc_mainGame_2Players");
			}else if (hit.collider != null && hit.collider.transform.name == "MoreGamesButton"){
				sounds.PlayTouchSound();
				OpenMoreGames();
			}else if (hit.collider != null && hit.collider.transform.name == "MainMenuButton"){
				
				sounds.PlayTouchSound();
				Application.LoadLevel("acc_mainMenuScene");
				
			}else if (hit2.collider != null && hit2.collider.transform.name == "RemoveAdsButton"){
				sounds.PlayTouchSound();
				
				GameObject.Find("IAPPersistentObject").BroadcastMessage("TryToPurchaseProduct", 0);
				
			}else if (hit2.collider != null && hit2.collider.transform.name == "RateGameButton"){
				sounds.PlayTouchSound();
				
				ShowRateGameLink();
				
			}
		}
		
		// Escape leaves the round at once, with no pause screen and no win recorded.
		if (Input.GetKeyDown(KeyCode.Escape)){
				Application.LoadLevel("acc_mainMenuScene");
			}
		
		if (timerStarted){
			timerStarted = false;
			// The first tick comes after one second, then one per second.
			InvokeRepeating("UpdateTime" , 1 ,1);
		}
		
		// gameOver is set before the coroutine starts, so this block, and therefore GameOver, runs
		// only once per round.
		if (givenTimeInGame <= 0 && gameOver == false){
			p1OneJumpButton.SetActive(false);
			p2OneJumpButton.SetActive(false);
			p1TwoJumpButton.SetActive(false);
			p2TwoJumpButton.SetActive(false);
			gameOver = true;
			StartCoroutine(GameOver());
			
		}
		
	}
	
	
	/// <summary>
	/// Shows the ad and the rate button at once and records the result, then brings up the
	/// post-game buttons after 2 seconds of scaled time. For example, scores 5 and 3 raise
	/// Player1Wins by one and show the player 1 win and player 2 lose pop-ups, while 4 and 4 show
	/// the draw pop-up and change no tally.
	/// </summary>
	public virtual IEnumerator GameOver () {
		
		ShowChartBoostAd();
		
		// A missing threshold key reads as 0, so the rate button then shows every round.
		if (PlayerPrefs.GetInt("numberOfTimesPlayed") >= PlayerPrefs.GetInt("numberOfTimesNeededToPlayForRateGameToAppear")){
			rateGameButton.SetActive(true);
		}else{
			rateGameButton.SetActive(false);
		}
		
		
		if (player1Score > player2Score){
			PlayerPrefs.SetInt("Player1Wins", PlayerPrefs.GetInt("Player1Wins") + 1);
			player1winPopUp.SetActive(true);
			player2loosePopUp.SetActive(true);
		}else if (player1Score < player2Score){
			PlayerPrefs.SetInt("Player2Wins", PlayerPrefs.GetInt("Player2Wins") + 1);
			player2winPopUp.SetActive(true);
			player1loosePopUp.SetActive(true);
		}else if (player1Score == player2Score){
			drawPopUp.SetActive(true);
		}
		
		yield return new WaitForSeconds(2);
		PostGamePopUp.SetActive(true);
	}
	
	/// <summary>
	/// Adds the given amount, which may be negative, and refreshes the label. The total matters
	/// only when GameOver compares it.
	/// </summary>
	public virtual void UpdatePlayer1Score (int score) {
		player1Score += score;
		player1Score3DText.text = "Score\n" + player1Score.ToString();
	}
	
	public virtual void UpdatePlayer2Score (int score) {
		player2Score += score;
		player2Score3DText.text = "Score\n" + player2Score.ToString();
	}
	
	/// <summary>
	/// Counts down by one per tick and cancels the repeat on the tick after reaching 0. Starting
	/// from 30, ticks 1 to 30 reach 0, the next Update ends the round, and tick 31 cancels.
	/// </summary>
	public virtual void UpdateTime () {
		if (givenTimeInGame > 0)
			givenTimeInGame --;
		else if (givenTimeInGame == 0)
			CancelInvoke("UpdateTime");
		
		
		timer13DText.text = "Timer\n" + givenTimeInGame.ToString();
		timer23DText.text = "Timer\n" + givenTimeInGame.ToString();
	}

	
	/// <summary>
	/// Skipped when no object of that name exists.
	/// </summary>
	public virtual void ShowChartBoostAd () {
		if (GameObject.Find("ChartboostPersistentObject") != null){
			GameObject.Find("ChartboostPersistentObject").BroadcastMessage("ShowChartboostAd_invoked");
		}
	}
	
	/// <summary>
	/// Maps the stored appstore value to its rate-link key; unknown values open nothing.
	/// </summary>
	public virtual void ShowRateGameLink () {
		if (PlayerPrefs.GetString("appstore") == "google"){
			Application.OpenURL(PlayerPrefs.GetString("rateGameLink_googlePlay"));
		}else if (PlayerPrefs.GetString("appstore") == "amazon"){
			Application.OpenURL(PlayerPrefs.GetString("rateGameLink_amazon"));
		}else if (PlayerPrefs.GetString("appstore") == "ios"){
			Application.OpenURL(PlayerPrefs.GetString("rateGameLink_ios"));
		}else if (PlayerPrefs.GetString("appstore") == "slideme"){
			Application.OpenURL(PlayerPrefs.GetString("rateGameLink_slideme"));
		}else if (PlayerPrefs.GetString("appstore") == "opera"){
			Application.OpenURL(PlayerPrefs.GetString("rateGameLink_opera"));
		}else if (PlayerPrefs.GetString("appstore") == "samsung"){
			Application.OpenURL(PlayerPrefs.GetString("rateGameLink_samsung"));
		}else if (PlayerPrefs.GetString("appstore") == "mobango"){
			Application.OpenURL(PlayerPrefs.GetString("rateGameLink_mobango"));
		}
		
	}
	
	/// <summary>
	/// Same store mapping, reading the more-games page keys.
	/// </summary>
	public virtual void OpenMoreGames () {
		if (PlayerPrefs.GetString("appstore") == "google"){
			Application.OpenURL(PlayerPrefs.GetString("moreGamesPage_googlePlay")); 
		}else if (PlayerPrefs.GetString("appstore") == "amazon"){
			Application.OpenURL(PlayerPrefs.GetString("moreGamesPage_amazon")); 
		}else if (PlayerPrefs.GetString("appstore") == "ios"){
			Application.OpenURL(PlayerPrefs.GetString("moreGamesPage_ios")); 
		}else if (PlayerPrefs.GetString("appstore") == "slideme"){
			Application.OpenURL(PlayerPrefs.GetString("moreGamesPage_slideme")); 
		}else if (PlayerPrefs.GetString("appstore") == "opera"){
			Application.OpenURL(PlayerPrefs.GetString("moreGamesPage_opera")); 
		}else if (PlayerPrefs.GetString("appstore") == "samsung"){
			Application.OpenURL(PlayerPrefs.GetString("moreGamesPage_samsung")); 
		}else if (PlayerPrefs.GetString("appstore") == "mobango"){
			Application.OpenURL(PlayerPrefs.GetString("moreGamesPage_mobango")); 
		}
		
	}
	
	public virtual void Showleaderboards () {
	}
	
	public virtual void Main () {
	}
}
