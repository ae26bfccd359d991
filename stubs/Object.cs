// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// not the engine, only what the game calls. Destroy is deferred to the end of the frame, a
// destroyed object compares equal to null, and Instantiate copies a whole tree with the references
// inside it pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) {
			if (!IsNull(obj)) Engine.pendingDestroys.Add(obj);
		}

		/// <summary>Copies a GameObject with its children and components; references inside the
		/// copied tree point at the copies, and the copies are woken (Awake).</summary>
		public static Object Instantiate(Object original) {
			// A Component passed here throws an InvalidCastException. Unity's Instantiate also
			// takes a component, copies its GameObject and returns the copied component.
			GameObject src = (GameObject)original;
			var map = new Dictionary<object, Object>();
			GameObject copy = CopyTree(src, map);
			copy.transform.localPosition = src.transform.position;
			copy.transform.localRotation = src.transform.rotation;
			foreach (Object o in map.Values) {
				if (o is Component && !(o is Transform)) Remap(o, map);
			}
			foreach (Object o in new List<Object>(map.Values)) {
				if (o is MonoBehaviour) Engine.Send((Component)o, "Awake");
			}
			return copy;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, Object> map) {
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component cc = c.Copy();
				cc.gameObject = go;
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform.children) {
				Transform ct = CopyTree(child.gameObject, map).transform;
				ct.parentRaw = go.transform;
				go.transform.children.Add(ct);
			}
			return go;
		}

		static void Remap(Object o, Dictionary<object, Object> map) {
			for (Type t = o.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(o);
					Object mapped;
					if (v != null && map.TryGetValue(v, out mapped)) {
						f.SetValue(o, mapped);
					} else if (v is Object[]) {
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++) {
							object e = a.GetValue(i);
							if (e != null && map.TryGetValue(e, out mapped)) a.SetValue(mapped, i);
						}
						f.SetValue(o, a);
					}
				}
			}
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject(string name) {
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Unity 4: reads the object's own flag; clearing it sends OnDisable below it.</summary>
		public bool active {
			get { return activeSelf; }
			set {
				if (!value && activeInHierarchy) Engine.SendDown(this, "OnDisable");
				activeSelf = value;
			}
		}

		public void SetActiveRecursively(bool state) {
			if (!state && activeInHierarchy) Engine.SendDown(this, "OnDisable");
			activeSelf = state;
			foreach (Transform child in transform.children) child.gameObject.SetActiveRecursively(state);
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) return (T)c;
			}
			return null;
		}

		/// <summary>Wakes the component at once. Like Unity, an object has one Rigidbody at most.</summary>
		public T AddComponent<T>() where T : Component, new() {
			if (typeof(T) == typeof(Rigidbody) && rigidbody != null) return null;
			T c = new T { gameObject = this };
			components.Add(c);
			if (c is MonoBehaviour) Engine.Send(c, "Awake");
			return c;
		}

		public void SendMessage(string methodName, object value) {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) Engine.Send(c, methodName, value);
			}
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Animation animation { get { return gameObject.animation; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }

		/// <summary>
		/// A shallow copy: list fields stay shared with the original and are not remapped, since
		/// Remap handles only Object fields and Object[] arrays. Unity gives the copy its own
		/// serialized lists.
		/// </summary>
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
		/// <summary>The engine's own work for this component in each frame.</summary>
		internal virtual void Step(float dt) { }
	}

	public class Behaviour : Component {
		/// <summary>
		/// Setting enabled sends nothing here. In Unity, turning a behaviour off or on calls its
		/// OnDisable or OnEnable.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		internal override Component Copy() {
			MonoBehaviour c = (MonoBehaviour)base.Copy();
			c.started = false;
			return c;
		}

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}
}
