using UnityEngine;

/// <summary>
/// Persistent sound player: the controllers find it by the name "Sounds" and call PlayTouchSound on
/// every button tap.
/// </summary>
[System.Serializable]
 public class Sounds : MonoBehaviour {
	
	public AudioSource touchSound;
	
	public virtual void PlayTouchSound () {
		touchSound.Play();
	}
}
