/*
 * Runs the main menu. It restores normal time, zeroes the two-player win tallies that
 * MainGame_2Players displays, and hides purchase buttons as needed. Taps on named colliders load
 * the single-player or two-player scene, send in-app purchase messages, or start a delayed exit.
 */
using UnityEngine;

[System.Serializable]
 public class MainMenu : MonoBehaviour {
	public GameObject exitGameButton;
	
	// references
	public Sounds sounds;
	
	// restore purchase button
	public GameObject restorePurchasesButton;
	
	//removeAdsButton
	public GameObject removeAdsButton;
	

	
	public virtual void Awake () {
					
					// A stored purchase flag of 1 hides the remove-ads button.
					if (PlayerPrefs.GetInt("playerMadeAPurchase") == 1){
				removeAdsButton.SetActive(false);
			}
		
		Time.timeScale = 1;
		
		// set scores to 0;
		PlayerPrefs.SetInt("Player1Wins", 0);
		PlayerPrefs.SetInt("Player2Wins", 0);
		
		
		
		// Requires a scene object named "Sounds"; each button tap plays its touch sound.
		sounds = (Sounds) GameObject.Find("Sounds").GetComponent(typeof(Sounds));
		
		// set win counters to 0
		PlayerPrefs.SetInt("Player1Wins", 0);
		PlayerPrefs.SetInt("Player2Wins", 0);
	}
	
	public virtual void Start () {
		Time.timeScale = 1;
		// Hidden on every start; nothing in this class shows it again.
		restorePurchasesButton.SetActive(false);
			}
	
	public virtual void Update () {
		if (Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			if (hit.collider != null && hit.collider.transform.name == "PlayGameButton"){
				sounds.PlayTouchSound();
				Application.LoadLevel("acc_mainGameScene");
			}else if (hit.collider != null && hit.collider.transform.name == "2PlayGameButton"){
				sounds.PlayTouchSound();
				Application.LoadLevel("acc_mainGame_2Players");
			}else if (hit.collider != null && hit.collider.transform.name == "ExitGameButton"){
				sounds.PlayTouchSound();
				DoExitGame();
			}else if (hit.collider != null && hit.collider.transform.name == "RestorePurchasesButton"){
				sounds.PlayTouchSound();
				GameObject.Find("IAPPersistentObject").BroadcastMessage("TryToRestorePurchases");
				
			}else if (hit.collider != null && hit.collider.transform.name == "RemoveAdsButton"){
				sounds.PlayTouchSound();
				GameObject.Find("IAPPersistentObject").BroadcastMessage("TryToPurchaseProduct", 0);
				
				
			}
		}
	}
	
	/// <summary>
	/// Sends the interstitial message first, then schedules the quit 2 seconds of scaled time later
	/// through Invoke.
	/// </summary>
	public virtual void DoExitGame () {
		Debug.Log("exit game tapped");
		
		// show an interstitial
		GameObject.Find("ChartboostPersistentObject").BroadcastMessage("ShowChartboostAd_invoked");
		
		Invoke("ExitGameNow" , 2);
	}
	
	public virtual void ExitGameNow () {
		Application.Quit();
	}
	
	public virtual void Main () {
	}
}
