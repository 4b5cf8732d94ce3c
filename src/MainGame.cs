/*
 * Runs the single-player scene. It sets the starting pop-up state, counts distance upward while
 * the run lasts, and sends taps on named colliders to scene loads, pausing or store pages. When
 * GameOver is started as a coroutine, it shows the results sequence. StartDistanceCounter and
 * GameOver are not called from this class, so another component must start the counter and end the
 * run. The gameOver flag stops the distance loop and blocks Escape from pausing, while the best
 * distance and the play count persist through PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
 public class MainGame : MonoBehaviour {

	/// <summary>
	/// Distance in whole steps: UpdateScoreInGame adds one per step, and GameOver saves it as the
	/// best if it is higher.
	/// </summary>
	public  int scoreInGame = 0;
	
	public TextMesh scoreInGame3DText;
	public TextMesh bestScore3DText;
	public TextMesh bestScoreGUI3DText;
	public TextMesh yourScoreText;
	public TextMesh bestScoreText;
	public GameObject PostGamePopUp;
	public GameObject PreGamePopUp;
	public GameObject YourScorePopUp;
	public GameObject PausePopUp;
	public bool paused = false;
	public GameObject pauseButton;
	
	private bool tappedForFirstTime = false;
	private bool timerStarted = false;
	
	private bool gameOver = false;
	
	public GameObject rateGameButton;
	
	// references
	public Sounds sounds;
	
	public virtual void Awake () {
		PreGamePopUp.SetActive(true);
		pauseButton.SetActive(true);
		PausePopUp.SetActive(false);
		PostGamePopUp.SetActive(false);
		YourScorePopUp.SetActive(false);
		
		// Requires a scene object named exactly "Sounds" that carries the Sounds component, since
		// every button branch in Update calls it.
		sounds = (Sounds) GameObject.Find("Sounds").GetComponent(typeof(Sounds));
		
		
		
	}
	
	
	
	public virtual void Start () {
		scoreInGame3DText.text = "Distance\n" + scoreInGame.ToString();
		// PlayerPrefs.GetInt returns 0 for a missing key, so the first run shows a best of 0.
		bestScoreGUI3DText.text = "Best\n" + PlayerPrefs.GetInt("bestScore").ToString();
		
		// register the numberOfTimesPlayed
		PlayerPrefs.SetInt("numberOfTimesPlayed", PlayerPrefs.GetInt("numberOfTimesPlayed") + 1);
		// Start runs on every load of the scene, including reloads from PlayAgainButton, so the
		// count rises once per run and feeds the rate-button check in GameOver.
		Debug.Log("############ numberOfTimesPlayed = " + PlayerPrefs.GetInt("numberOfTimesPlayed"));
	}
	
	/// <summary>
	/// Starts the self-rescheduling distance loop. Each call starts another chain, so calling it
	/// twice makes the distance rise twice as fast.
	/// </summary>
	public virtual void StartDistanceCounter () {
		UpdateScoreInGame();
	}
	
	public virtual void Update () {
		if (Input.GetMouseButtonDown(0)){
			// Taps are resolved with a 2D ray from the main camera, and only the first matching
			// branch below runs.
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			// A tap on the pre-game pop-up is consumed here and triggers none of the buttons
			// below.
			if (hit.collider != null && hit.collider.transform.tag == "PreGamePopUp"){
			}else if (hit.collider != null && hit.collider.transform.name == "PlayAgainButton"){
				
				sounds.PlayTouchSound();
				// Reloading the scene resets every field to its inspector value and reruns Awake
				// and Start.
				Application.LoadLevel("acc_mainGameScene");
			}else if (hit.collider != null && hit.collider.transform.name == "MoreGamesButton"){
				sounds.PlayTouchSound();
				OpenMoreGames();
			}else if (hit.collider != null && hit.collider.transform.name == "MainMenuButton"){
				sounds.PlayTouchSound();
				Application.LoadLevel("acc_mainMenuScene");
			}else if (hit.collider != null && hit.collider.transform.name == "PauseButton"){
				sounds.PlayTouchSound();
				
				// Pause toggles, so the pause and resume buttons both call the same method.
				Pause();
			}else if (hit.collider != null && hit.collider.transform.name == "ResumeButton"){
				sounds.PlayTouchSound();
				Pause();
			
			}else if (hit.collider != null && hit.collider.transform.name == "RateGameButton"){
				sounds.PlayTouchSound();
				ShowRateGameLink();
				
			}else if (hit.collider != null && hit.collider.transform.name == "RemoveAdsButton"){
				sounds.PlayTouchSound();
				// Needs an object named IAPPersistentObject; the argument 0 is passed unchanged to
				// its TryToPurchaseProduct receivers.
				GameObject.Find("IAPPersistentObject").BroadcastMessage("TryToPurchaseProduct", 0);
				
				
			}else if (hit.collider != null && hit.collider.transform.name == "galaxyClash2Promo"){
				sounds.PlayTouchSound();
				
				// Any appstore value other than the three checked leaves this tap without effect.
				if (PlayerPrefs.GetString("appstore") == "google"){
					Application.OpenURL("market://details?id=google.example.game.plane.client"); 
				}else if (PlayerPrefs.GetString("appstore") == "amazon"){
					Application.OpenURL("amzn://apps/android?p=amazon.example.game.plane.client"); 
				}else if (PlayerPrefs.GetString("appstore") == "ios"){
					Application.OpenURL(PlayerPrefs.GetString("moreGamesPage_ios")); 
				}

				
			}
		}
		
		// Escape toggles pause like the buttons, but is ignored once the run has ended, because a
		// time scale of 0 would freeze the results waits.
		if (Input.GetKeyDown(KeyCode.Escape) && gameOver == false){
				Pause();
			}
		
		
	}
	
	
	/// <summary>
	/// Must be run with StartCoroutine. It forces normal time first, because WaitForSeconds counts
	/// scaled time and would never finish at 0. Setting gameOver stops UpdateScoreInGame from
	/// rescheduling, though a step already queued can still add one.
	/// </summary>
	public virtual IEnumerator GameOver () {
		Time.timeScale = 1;
		gameOver = true;
		pauseButton.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		
		YourScorePopUp.SetActive(true);
		yourScoreText.text = "Distance \n" + scoreInGame.ToString();
		// The best is read before the update below, so a new record shows the previous best: with
		// best 120 and distance 150, this pop-up reads 120 while the GUI text then shows 150.
		bestScoreText.text = "Best Distance\n" + PlayerPrefs.GetInt("bestScore").ToString();
		
		
		// A missing threshold key reads as 0, which makes the rate button appear on every run.
		if (PlayerPrefs.GetInt("numberOfTimesPlayed") >= PlayerPrefs.GetInt("numberOfTimesNeededToPlayForRateGameToAppear")){
			rateGameButton.SetActive(true);
		}else{
			rateGameButton.SetActive(false);
		}
		
		ShowChartBoostAd();
		
		if (scoreInGame > PlayerPrefs.GetInt("bestScore"))
			PlayerPrefs.SetInt("bestScore", scoreInGame);
		
		
		bestScoreGUI3DText.text = "Best\n" + PlayerPrefs.GetInt("bestScore").ToString();
		
		// The score pop-up gives way to the post-game buttons 2 seconds after the run ended.
		yield return new WaitForSeconds(1.5f);
		YourScorePopUp.SetActive(false);
		PostGamePopUp.SetActive(true);
	}
	
	/// <summary>
	/// Flips paused. A time scale of 0 halts the Invoke-driven distance loop and any scaled waits
	/// until the next call restores 1.
	/// </summary>
	public virtual void Pause () {
		
		paused = ! paused;
		
		if (paused){
			Time.timeScale = 0;
			PausePopUp.SetActive(true);
		}else if (paused == false){
			Time.timeScale = 1;
			PausePopUp.SetActive(false);
		}
	}
	
	/// <summary>
	/// Maps the stored appstore value to the PlayerPrefs key holding its review link. The links
	/// must be saved elsewhere, and an unknown value opens nothing.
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
	/// Adds one step and reschedules itself 0.05 seconds of scaled time later, giving 20 steps per
	/// second; for example, the distance is 100 after five unpaused seconds.
	/// </summary>
	public virtual void UpdateScoreInGame () {
		scoreInGame ++;
		scoreInGame3DText.text = "Distance\n" + scoreInGame.ToString();
		
		if (gameOver == false){
			Invoke("UpdateScoreInGame" , 0.05f);
		}
	}
	
	public virtual void ShowChartBoostAd () {
		// Skipped when no object of that name exists, so the run still ends without the ad object.
		if (GameObject.Find("ChartboostPersistentObject") != null){
			GameObject.Find("ChartboostPersistentObject").BroadcastMessage("ShowChartboostAd_invoked");
		}
	}
		
	/// <summary>
	/// Uses the same store mapping as ShowRateGameLink, but reads the more-games page keys.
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
