/*
 * Sets this object's TextMesh to the player one tap prompt on start.
 */
using UnityEngine;

[System.Serializable]
 public class PreGamePopUpText_Player1 : MonoBehaviour {
	
	public virtual void Start () {
		((TextMesh) gameObject.GetComponent(typeof(TextMesh))).text = "Player 1 \n Tap Here";
	}
	
	public virtual void Main () {
	}
}
