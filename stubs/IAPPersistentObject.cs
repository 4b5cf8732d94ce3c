// Stand-in for the in-app billing plug-in's persistent object: there is no store here, so the game
// stays unpaid. It never sets "playerMadeAPurchase".
using UnityEngine;

public class IAPPersistentObject : MonoBehaviour {
	public virtual void TryToPurchaseProduct (int product) {
		Debug.Log("billing stand-in: product " + product + " not bought, the game stays unpaid");
	}

	public virtual void TryToRestorePurchases () {
		Debug.Log("billing stand-in: no purchases to restore");
	}
}
