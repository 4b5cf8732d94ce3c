// Stand-in for Unity's engine: cameras, 2D colliders and the ray test that finds the button under
// a tap, with the text, sound and math types the scripts use. Nothing is drawn or played.
using System;
using System.Linq;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
	}

	public class Camera : Component {
		/// <summary>The first active camera whose object is tagged "MainCamera".</summary>
		public static Camera main {
			get { return (Camera) Engine.Active(typeof(Camera)).FirstOrDefault(c => c.tag == "MainCamera"); }
		}

		/// <summary>A ray along +z from the camera's position moved by the screen point, so each camera sees its own part of the world.</summary>
		public Ray ScreenPointToRay (Vector3 position) {
			Vector3 eye = transform.position;
			return new Ray(new Vector3(eye.x + position.x, eye.y + position.y, eye.z), new Vector3(0, 0, 1));
		}
	}

	public class Collider2D : Component {
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
	}

	public struct RaycastHit2D {
		public Collider2D collider;
	}

	public static class Physics2D {
		/// <summary>The nearest active box ahead of the ray (along +z) that holds the ray's x and y.</summary>
		public static RaycastHit2D GetRayIntersection (Ray ray, float distance) {
			RaycastHit2D hit = new RaycastHit2D();
			foreach (BoxCollider2D box in Engine.Active(typeof(BoxCollider2D))) {
				Vector3 center = box.transform.position;
				float ahead = center.z - ray.origin.z;
				if (ahead >= 0 && ahead < distance && Math.Abs(ray.origin.x - center.x) <= box.size.x / 2 && Math.Abs(ray.origin.y - center.y) <= box.size.y / 2) {
					distance = ahead;
					hit.collider = box;
				}
			}
			return hit;
		}
	}

	public class TextMesh : Component {
		public string text;
	}

	/// <summary>A device stand-in: playing only logs which object played.</summary>
	public class AudioSource : Component {
		public void Play () {
			Debug.Log(name + ": sound played");
		}
	}
}
