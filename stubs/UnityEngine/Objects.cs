// Stands in for the Unity engine: objects, their components and transforms, Instantiate and
// Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Copies an object with its components, their field values and its children into the scene.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = (GameObject)original;
			GameObject copy = source.Copy(position - source.transform.position);
			copy.name = source.name + "(Clone)";
			copy.transform.rotation = rotation;
			Engine.Show(copy, "created");
			return copy;
		}

		/// <summary>
		/// Removes an object and its children at the end of the frame.
		/// </summary>
		public static void Destroy(Object removed) {
			Engine.Remove((GameObject)removed);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name, params Type[] parts) {
			this.name = name;
			transform = parts.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			foreach (Type part in parts.Where(p => !typeof(Transform).IsAssignableFrom(p)))
				Attach((Component)Activator.CreateInstance(part));
			Engine.Objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (active != value) {
				active = value;
				Engine.Show(this, value ? "shown" : "hidden");
			}
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}

		internal GameObject Copy(Vector3 shift) {
			GameObject copy = new GameObject(name, transform.GetType());
			copy.tag = tag;
			copy.active = active;
			copy.transform.position = transform.position + shift;
			foreach (Component part in components.Where(c => !(c is Transform)))
				copy.Attach(part.Clone());
			foreach (Transform child in transform)
				child.gameObject.Copy(shift).transform.parent = copy.transform;
			return copy;
		}

		void Attach(Component part) {
			part.gameObject = this;
			components.Add(part);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// Looks at the object itself first, then down its children.
		/// </summary>
		public T GetComponentInChildren<T>() {
			T found = GetComponent<T>();
			foreach (Transform child in transform) {
				if (found == null)
					found = child.GetComponentInChildren<T>();
			}
			return found;
		}

		internal virtual Component Clone() {
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.Run(this, routine);
		}

		internal override Component Clone() {
			MonoBehaviour copy = (MonoBehaviour)base.Clone();
			copy.started = false;
			return copy;
		}
	}

	public class Transform : Component, IEnumerable {
		public Quaternion rotation = Quaternion.identity;
		Vector3 place;
		Transform up;
		List<Transform> children = new List<Transform>();

		/// <summary>
		/// Children move with their parent.
		/// </summary>
		public Vector3 position {
			get { return place; }
			set {
				Vector3 shift = value - place;
				place = value;
				foreach (Transform child in children)
					child.position += shift;
			}
		}

		public Transform parent {
			get { return up; }
			set {
				if (up != null)
					up.children.Remove(this);
				up = value;
				if (up != null)
					up.children.Add(this);
			}
		}

		public Transform Find(string name) {
			return children.Find(c => c.name == name);
		}

		/// <summary>
		/// Moves along the object's own axes, as Rotate has turned them.
		/// </summary>
		public void Translate(Vector3 move) {
			position += rotation * move;
		}

		public void Rotate(Vector3 angles) {
			rotation = rotation * Quaternion.Euler(angles);
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}
	}

	/// <summary>
	/// The transform of UI objects; the anchored position is the position in the plane.
	/// </summary>
	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Vector2 pivot;

		public Vector2 anchoredPosition {
			get { return position; }
			set {
				position = new Vector3(value.x, value.y, position.z);
				Engine.Show(gameObject, "moved");
			}
		}
	}
}
