/*
 * Sets the TextMesh on this game object to a fixed jump prompt when it starts.
 */
using UnityEngine;

[System.Serializable]
 public class PreGamePopUpText : MonoBehaviour {
	
	public virtual void Start () {
		((TextMesh) gameObject.GetComponent(typeof(TextMesh))).text = "tap on Screen to jump";
	}
	
	public virtual void Update () {
	}
	
	public virtual void Main () {
	}
}
