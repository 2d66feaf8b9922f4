// Stand-in for the Unity engine, not the engine itself: objects, components, behaviours and the
// transform hierarchy that the game's scripts call, written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model: objects that equal null once destroyed, game objects whose
	/// first component is always their Transform, components, behaviours that run coroutines, and a
	/// parent and child hierarchy that converts between local and world space. Instantiate copies a
	/// hierarchy, points its references at the copies and passes the copy to the engine to wake.
	/// </summary>
	public class Object
	{
		static int ids;
		internal readonly int id = ++ids;
		string objectName;
		internal bool destroyed;
		public virtual string name { get => objectName; set => objectName = value; }
		internal virtual bool alive => !destroyed;

		// As in Unity, a destroyed object equals null and an object converts to bool.
		public static implicit operator bool(Object o) => o is not null && o.alive;
		public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object b && this == b;
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object o, float t = 0) => Engine.Destroy(o, t);

		public static Object Instantiate(Object original)
		{
			GameObject g = original as GameObject ?? ((Component)original).gameObject;
			return Instantiate(original, g.transform.position, g.transform.rotation);
		}

		/// <summary>
		/// Copies the object with its children and components, named "X(Clone)"; fields that point into
		/// the copied hierarchy point at the copies. Awake runs at once on the copy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject g = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(g, map);
			copy.name = g.name + "(Clone)";
			foreach (Object o in map.Values)
				if (o is Component c && o is not Transform)
					Remap(c, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Wake(copy);
			return map[original];
		}

		static GameObject Clone(GameObject g, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(g.name) { layer = g.layer, activeSelf = g.activeSelf };
			Transform t = copy.transform;
			t.localPosition = g.transform.localPosition;
			t.localRotation = g.transform.localRotation;
			t.localScale = g.transform.localScale;
			map[g] = copy;
			map[g.transform] = t;
			foreach (Component c in g.components.Skip(1))
			{
				// MemberwiseClone copies every field, private and non-serialized ones included,
				// and Remap then redirects private fields as well; Unity's Instantiate copies only
				// serialized fields and leaves the others at their defaults.
				var cc = (Component)c.MemberwiseClone();
				cc.gameObject = copy;
				if (cc is MonoBehaviour m)
					m.Rewind();
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in g.transform.children)
				Clone(child.gameObject, map).transform.SetParent(t, false);
			return copy;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					// Only single Object fields and Object arrays are redirected in this stub;
					// Unity also redirects references held in serialized List fields.
					if (v is Object o && map.TryGetValue(o, out Object to))
						f.SetValue(c, to);
					else if (v is Object[] a)
					{
						var b = (Object[])a.Clone();
						for (int i = 0; i < b.Length; i++)
							if (b[i] is not null && map.TryGetValue(b[i], out Object e))
								b[i] = e;
						f.SetValue(c, b);
					}
				}
		}
	}

	public sealed class GameObject : Object
	{
		public int layer;
		bool active = true;
		internal bool prefab;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform => (Transform)components[0];

		public GameObject(string name = "New Game Object", params Type[] types)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
			foreach (Type t in types)
				AddComponent(t);
		}

		public bool activeSelf { get => active; internal set => active = value; }
		public bool activeInHierarchy => active && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			active = value;
			if (value)
				Engine.Wake(this);
		}

		public T GetComponent<T>() where T : class => components.FirstOrDefault(c => c.alive && c is T) as T;
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Wake(this);
			return c;
		}

		public Light light => GetComponent<Light>();
		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();

		/// <summary>An active object by name, or by a "parent/child" path.</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			return Engine.objects.FirstOrDefault(g => g.alive && g.activeInHierarchy && Matches(g.transform, parts, parts.Length - 1));
		}

		static bool Matches(Transform t, string[] parts, int i) =>
			t && t.name == parts[i] && (i == 0 || Matches(t.parent, parts, i - 1));
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool alive => !destroyed && gameObject.alive;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public Renderer renderer => gameObject.renderer;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Light light => gameObject.light;
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// In this stub, setting enabled only stores the flag; Unity also calls OnEnable or
		/// OnDisable when it changes.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal float until;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> routines = new List<Coroutine>();

		internal void Rewind()
		{
			awoken = started = false;
			routines = new List<Coroutine>();
		}

		public static void print(object message) => Debug.Log(message);

		/// <summary>Runs to the first yield now; WaitForSeconds counts game time, null waits a frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { routine = routine };
			routines.Add(c);
			Engine.Step(this, c);
			return c;
		}

		public Coroutine StartCoroutine(string methodName) =>
			StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

		public void StopAllCoroutines() => routines.Clear();
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent { get => parentTransform; set => SetParent(value); }

		public void SetParent(Transform value, bool worldPositionStays = true)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get => parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition;
			set => localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value;
		}

		public Quaternion rotation
		{
			get => parentTransform ? parentTransform.rotation * localRotation : localRotation;
			set => localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value;
		}

		public Vector3 lossyScale => parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale;
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}

		/// <summary>
		/// Only a direct child with exactly this name matches in this stub; Unity's Transform.Find
		/// also accepts a "child/grandchild" path.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray())
				c.parent = null;
		}

		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
	}
}
