// Stand-in for the Unity engine (not Unity's code): objects, components, transforms and
// MonoBehaviour, written from Unity's documented behaviour. The frame loop and the lifecycle calls
// are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	// Base of every engine object. A destroyed object compares equal to null ("fake null").
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = Alive(a), bAlive = Alive(b);
			if (!aAlive || !bAlive) return !aAlive && !bAlive;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && !Alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return Alive(this) ? name + " (" + GetType().FullName + ")" : "null"; }

		// At the end of the frame.
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj, true); }
		// Keeps the root of the object's GameObject across level loads.
		public static void DontDestroyOnLoad(Object target) { Engine.Keep(target); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		internal bool active = true;
		readonly Transform t;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			t = new RectTransform();
			t.go = this;
			components.Add(t);
			Engine.Register(this);
		}

		// Every object's transform is a RectTransform.
		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (t.parentT == null || t.parentT.go.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType)) return t;
			Component c = AddComponentQuiet(componentType);
			Engine.InitSerializedFields(c);
			Engine.Added(c);
			return c;
		}

		// Creates and attaches the component without any lifecycle call.
		internal Component AddComponentQuiet(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		// The first component that is a T (base classes and interfaces match too), or null.
		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		// Calls the method (any visibility, no argument) on every MonoBehaviour of this object.
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, options);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour) Engine.Refresh((MonoBehaviour)this);
			}
		}

		internal void SetEnabledQuiet(bool value) { isEnabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by Engine.
		internal bool deferred, awoken, started, on;

		// Runs the first step at once.
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) { return Engine.StartCoroutine(this, methodName, value); }
		// Stops every coroutine of this behaviour that was started under that name.
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
	}

	// World position = parent world position + local position; angles add up through the parents.
	// Rotation and scale do not change positions.
	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos, scale = Vector3.one, euler;

		public Transform parent { get { return parentT; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// A direct child with that name, or null.
		public Transform FindChild(string name)
		{
			foreach (Transform c in children)
				if (c.name == name) return c;
			return null;
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			for (Transform a = parent; a != null; a = a.parentT)
				if (ReferenceEquals(a, this)) return;
			Vector3 worldPos = position, worldEuler = eulerAngles;
			if (parentT != null) parentT.children.Remove(this);
			parentT = parent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPos;
				eulerAngles = worldEuler;
			}
			Engine.RefreshTree(go);
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.position + localPos; }
			set { localPos = parentT == null ? value : value - parentT.position; }
		}
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Vector3 localEulerAngles { get { return Normalize(euler); } set { euler = value; } }
		public Vector3 eulerAngles
		{
			get { return Normalize(parentT == null ? euler : parentT.eulerAngles + euler); }
			set { euler = parentT == null ? value : value - parentT.eulerAngles; }
		}

		public void Rotate(Vector3 eulers) { euler = euler + eulers; }

		static Vector3 Normalize(Vector3 v) { return new Vector3(Angle(v.x), Angle(v.y), Angle(v.z)); }
		static float Angle(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

		// Copies the local values (used by Instantiate).
		internal virtual void CopyFrom(Transform src)
		{
			localPos = src.localPos;
			scale = src.scale;
			euler = src.euler;
		}
	}

	// anchoredPosition is the x, y of localPosition; offsets follow Unity's relations to
	// anchoredPosition, sizeDelta and pivot.
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPos.x, localPos.y); }
			set { localPos = new Vector3(value.x, value.y, localPos.z); }
		}
		public Vector3 anchoredPosition3D { get { return localPos; } set { localPos = value; } }

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 d = value - offsetMin;
				sizeDelta = sizeDelta - d;
				anchoredPosition = anchoredPosition + Vector2.Scale(d, Vector2.one - pivot);
			}
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 d = value - offsetMax;
				sizeDelta = sizeDelta + d;
				anchoredPosition = anchoredPosition + Vector2.Scale(d, pivot);
			}
		}

		internal override void CopyFrom(Transform src)
		{
			base.CopyFrom(src);
			RectTransform r = src as RectTransform;
			if (r == null) return;
			sizeDelta = r.sizeDelta;
			anchorMin = r.anchorMin;
			anchorMax = r.anchorMax;
			pivot = r.pivot;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// What LoadLevelAsync returns; the level loads at the end of the frame.
	public sealed class AsyncOperation : YieldInstruction { }
}
