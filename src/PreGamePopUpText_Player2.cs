/*
 * Sets this object's TextMesh to the player two tap prompt on start.
 */
using UnityEngine;

[System.Serializable]
 public class PreGamePopUpText_Player2 : MonoBehaviour {
	
	public virtual void Start () {
		((TextMesh) gameObject.GetComponent(typeof(TextMesh))).text = "Player 2 \n Tap here ";
	}
	
	public virtual void Main () {
	}
}
