/*
 * Destroys its own game object destroyTime seconds after it starts, one second by default.
 */
using UnityEngine;

[System.Serializable]
 public class ParicleDestroyScript : MonoBehaviour {
	
	public float destroyTime = 1;
	
	public virtual void Start () {
		Destroy(gameObject, destroyTime);
	}
	
	public virtual void Main () {
	}
}
