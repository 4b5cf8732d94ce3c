// Stand-in for Unity's engine: objects, components and the script calls, as far as the game's
// scripts, the example and the tests use them. No rendering, physics engine or audio.
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed, kept;

		/// <summary>Removes a GameObject, with its children, or a component, after t seconds of scaled time.</summary>
		public static void Destroy (Object obj, float t = 0) {
			Engine.Schedule(null, null, t, 0, () => Engine.Remove(obj));
		}

		public static void DontDestroyOnLoad (Object obj) {
			obj.kept = true;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component GetComponent (Type type) {
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public void BroadcastMessage (string method) {
			Broadcast(method, new object[0]);
		}

		public void BroadcastMessage (string method, object arg) {
			Broadcast(method, new[] { arg });
		}

		void Broadcast (string method, object[] args) {
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				Engine.Call(behaviour, method, args);
			foreach (GameObject child in Engine.Children(this).Where(o => o.activeSelf))
				child.Broadcast(method, args);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag {
			get { return gameObject.tag; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}
	}

	/// <summary>Position is kept in world space; the parent only carries activity down the hierarchy.</summary>
	public class Transform : Component {
		public Vector3 position;
		public Transform parent;
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		public void Invoke (string method, float time) {
			InvokeRepeating(method, time, 0);
		}

		public void InvokeRepeating (string method, float time, float repeatRate) {
			Engine.Schedule(this, method, time, repeatRate, () => Engine.Call(this, method, new object[0]));
		}

		public void CancelInvoke (string method) {
			Engine.timers.RemoveAll(t => t.owner == this && t.method == method);
		}

		/// <summary>Runs the routine up to its first yield now, and each later step when its wait is over.</summary>
		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				Engine.Schedule(this, null, wait == null ? 0 : wait.seconds, 0, () => StartCoroutine(routine));
			}
		}
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}
}
