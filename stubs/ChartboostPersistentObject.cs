// Stand-in for the ad plug-in's persistent object: there is no ad network here, so an
// interstitial request is only logged.
using UnityEngine;

public class ChartboostPersistentObject : MonoBehaviour {
	public virtual void ShowChartboostAd_invoked () {
		Debug.Log("ad stand-in: interstitial requested");
	}
}
