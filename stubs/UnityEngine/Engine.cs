// Stand-in for the Unity engine (not Unity's code): the frame loop, the MonoBehaviour lifecycle,
// coroutines, Destroy/Instantiate and level loading, plus the host API (class Engine) that the
// example and the tests drive it with. Written from Unity's documented behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int building;
		static string levelToLoad;
		internal static int frame;

		// ---- Host API ----

		public static event Action<string> Reported;

		public static void Report(string message)
		{
			Action<string> handler = Reported;
			if (handler != null) handler(message);
		}

		public static bool QuitRequested { get; internal set; }

		// Live objects in creation order (a copy).
		public static List<GameObject> AllObjects { get { return new List<GameObject>(objects); } }

		// Destroys every object (kept ones too) without calling their messages, clears pending work,
		// sets time back to 0, sets persistentDataPath (null: the setting or the default) and
		// reloads PlayerPrefs from there. Registered scenes stay.
		public static void Reset(string dataPath = null)
		{
			foreach (GameObject go in objects.ToArray()) DestroyTree(go, false);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			toAwake.Clear();
			keysNext.Clear();
			keysNow.Clear();
			building = 0;
			levelToLoad = null;
			frame = 0;
			Time.now = 0;
			Time.deltaTime = 0;
			QuitRequested = false;
			Application.SetDataPath(dataPath);
			PlayerPrefs.Reload();
			Resources.ClearCache();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Objects created inside build get their fields set before any Awake/OnEnable; then every
		// new component that is active in the hierarchy gets Awake+OnEnable, in creation order.
		// Objects destroyed with Destroy during those calls go at once (they never Start).
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally
			{
				building--;
				if (building == 0)
				{
					FlushAwake();
					DestroyPending();
				}
			}
		}

		// One frame: Start (once), Update, coroutines, then the end of the frame (WaitForEndOfFrame,
		// pending Destroys, pending level load).
		public static void Step(float dt = 1f / 30f)
		{
			frame++;
			Time.deltaTime = dt;
			Time.now += dt;
			keysNow.Clear();
			keysNow.UnionWith(keysNext);
			keysNext.Clear();
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.on && !b.started && !b.destroyed)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.on && b.started && !b.destroyed) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (c.ReadyAfterUpdate()) c.Resume();
			foreach (Coroutine c in coroutines.ToArray())
				if (c.ReadyAtEndOfFrame()) c.Resume();
			DestroyPending();
			if (levelToLoad != null) LoadLevelNow();
			keysNow.Clear();
		}

		// Frames of dt until that much time has passed.
		public static void Run(float seconds, float dt = 1f / 30f)
		{
			int n = (int)Math.Ceiling(seconds / dt - 1e-4);
			for (int i = 0; i < n; i++) Step(dt);
		}

		// Input.GetKeyDown(key) is true during the next frame only.
		public static void PressKey(KeyCode key) { keysNext.Add(key); }
		public static void PressKey(string key) { keysNext.Add(Input.KeyFromName(key)); }

		// Reaches go only if it is active in the hierarchy, its Selectable (if any) is interactable
		// and every CanvasGroup on it or its parents is interactable. Sends OnPointerDown,
		// OnPointerUp, then the Button's onClick. Returns whether it was reached.
		public static bool Click(GameObject go)
		{
			if (!Reachable(go)) return false;
			PointerEventData data = new PointerEventData();
			foreach (Component c in go.components.ToArray())
				if (c is IPointerDownHandler && Usable(c)) Guard(() => ((IPointerDownHandler)c).OnPointerDown(data));
			foreach (Component c in go.components.ToArray())
				if (c is IPointerUpHandler && Usable(c)) Guard(() => ((IPointerUpHandler)c).OnPointerUp(data));
			foreach (Component c in go.components.ToArray())
				if (c is Button && Usable(c) && Reachable(go)) Guard(() => ((Button)c).onClick.Invoke());
			return true;
		}

		// OnApplicationPause(paused) on every active and enabled behaviour.
		public static void SetApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.on && !b.destroyed) Call(b, "OnApplicationPause", paused);
		}

		// ---- Objects and lifecycle ----

		internal static void Register(GameObject go) { objects.Add(go); }

		// A component was added: Awake/OnEnable now, or at the end of Build.
		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			Track(b);
			Refresh(b);
		}

		static void Track(MonoBehaviour b)
		{
			behaviours.Add(b);
			if (building > 0)
			{
				b.deferred = true;
				toAwake.Add(b);
			}
		}

		static void FlushAwake()
		{
			MonoBehaviour[] list = toAwake.ToArray();
			toAwake.Clear();
			foreach (MonoBehaviour b in list) b.deferred = false;
			foreach (MonoBehaviour b in list) Refresh(b);
		}

		// Brings a behaviour's messages in line with its state: Awake when first active in the
		// hierarchy, OnEnable/OnDisable when active-and-enabled changes. Coroutines stop when the
		// object goes inactive.
		internal static void Refresh(MonoBehaviour b)
		{
			if (b.deferred || b.destroyed) return;
			if (!b.awoken && b.go.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			bool active = b.go.activeInHierarchy;
			bool on = b.awoken && active && b.enabled && !b.destroyed;
			if (on && !b.on)
			{
				b.on = true;
				Call(b, "OnEnable");
			}
			else if (!on && b.on)
			{
				b.on = false;
				Call(b, "OnDisable");
			}
			if (!active) StopCoroutines(b, null);
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
			foreach (Transform child in go.transform.children.ToArray())
				RefreshTree(child.go);
		}

		// Calls a message (any visibility, also declared in a base class). Exceptions are logged.
		static void Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), name, args.Length);
			if (m == null) return;
			IEnumerator routine = Invoke(b, m, args) as IEnumerator;
			if (routine != null) StartCoroutine(b, routine, null);
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, argCount), out found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
					{
						found = m;
						break;
					}
			methods[(type, name, argCount)] = found;
			return found;
		}

		static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		static bool Usable(Component c) { return Object.Alive(c) && (!(c is Behaviour) || ((Behaviour)c).enabled); }

		static bool Reachable(GameObject go)
		{
			if (!Object.Alive(go) || !go.activeInHierarchy) return false;
			foreach (Component c in go.components)
				if (c is Selectable && !((Selectable)c).interactable) return false;
			for (Transform t = go.transform; t != null; t = t.parentT)
				foreach (Component c in t.go.components)
					if (c is CanvasGroup && ((CanvasGroup)c).enabled && !((CanvasGroup)c).interactable) return false;
			return true;
		}

		internal static void SendMessage(GameObject go, string methodName, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MethodInfo m = c is MonoBehaviour && Object.Alive(c) ? FindMethod(c.GetType(), methodName, 0) : null;
				if (m == null) continue;
				received = true;
				Invoke(c, m, new object[0]);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj)
		{
			if (!Object.Alive(obj) || toDestroy.Exists(o => ReferenceEquals(o, obj))) return;
			toDestroy.Add(obj);
		}

		static void DestroyPending()
		{
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o, true);
			}
		}

		internal static void DestroyNow(Object obj, bool messages)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				DestroyTree(go, messages);
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component)
			{
				Kill((Component)obj, messages);
				((Component)obj).go.components.Remove((Component)obj);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go, bool messages)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray()) Kill(c, messages);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.go, messages);
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Kill(Component c, bool messages)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.destroyed)
			{
				if (messages && b.on) Call(b, "OnDisable");
				if (messages && b.awoken) Call(b, "OnDestroy");
				b.on = false;
				StopCoroutines(b, null);
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		internal static void Keep(Object target)
		{
			GameObject go = target is Component ? ((Component)target).go : target as GameObject;
			if (go == null) return;
			Transform root = go.transform;
			while (root.parentT != null) root = root.parentT;
			root.go.kept = true;
		}

		// ---- Levels ----

		internal static void RequestLevel(string name) { levelToLoad = name; }

		// Destroys every root not kept by DontDestroyOnLoad, then builds the registered scene.
		static void LoadLevelNow()
		{
			string name = levelToLoad;
			levelToLoad = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentT == null && !go.kept) DestroyTree(go, true);
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it is not registered");
				return;
			}
			Build(build);
		}

		// ---- Instantiate ----

		// Deep copy of the object's GameObject and children: new components of the same types with
		// the serialized fields copied; references inside the original point at the copies. The copy
		// is active, named "Name(Clone)", placed at position, then gets Awake/OnEnable.
		internal static Object Clone(Object original, Vector3 position)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component ? ((Component)original).go : original as GameObject;
			if (src == null) throw new ArgumentException("Only GameObjects and components can be instantiated here.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			GameObject copy = CopyTree(src, null, map, pairs);
			copy.name = src.name + "(Clone)";
			copy.active = true;
			copy.transform.position = position;
			foreach (Component[] p in pairs) CopyFields(p[0], p[1], map);
			foreach (Component[] p in pairs)
				if (p[1] is MonoBehaviour) Track((MonoBehaviour)p[1]);
			foreach (Component[] p in pairs)
				if (p[1] is MonoBehaviour) Refresh((MonoBehaviour)p[1]);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst.active = src.active;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.CopyFrom(src.transform);
			if (parent != null)
			{
				dst.transform.parentT = parent;
				parent.children.Add(dst.transform);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = dst.AddComponentQuiet(c.GetType());
				if (c is Behaviour) ((Behaviour)n).SetEnabledQuiet(((Behaviour)c).enabled);
				map[c] = n;
				pairs.Add(new Component[] { c, n });
			}
			foreach (Transform child in src.transform.children)
				CopyTree(child.go, dst.transform, map, pairs);
			return dst;
		}

		const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(FieldFlags))
					if (IsSerialized(f)) f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object found;
			if (value is Object) return map.TryGetValue((Object)value, out found) ? found : value;
			if (value is Button.ButtonClickedEvent) return ((Button.ButtonClickedEvent)value).Copy(d => RemapDelegate(d, map));
			if (value is Array)
			{
				Array a = (Array)value;
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		// A listener on an object inside the original (directly, or through a lambda's captured
		// variables) is rebound to the copy, as Unity does for persistent listeners.
		static Delegate RemapDelegate(Delegate d, Dictionary<Object, Object> map)
		{
			object target = d.Target;
			Object found;
			if (target is Object && map.TryGetValue((Object)target, out found))
				return Delegate.CreateDelegate(d.GetType(), found, d.Method);
			if (target == null || !target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) return d;
			object closure = RuntimeHelpers.GetUninitializedObject(target.GetType());
			foreach (FieldInfo f in target.GetType().GetFields(FieldFlags))
			{
				object v = f.GetValue(target);
				f.SetValue(closure, v is Object && map.TryGetValue((Object)v, out found) ? found : v);
			}
			return Delegate.CreateDelegate(d.GetType(), closure, d.Method);
		}

		// Unity's rule: public or [SerializeField] instance fields, not [NonSerialized], of a type
		// it serializes.
		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
				&& SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableElement(t.GetGenericArguments()[0]);
			return SerializableElement(t);
		}

		static bool SerializableElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return !t.IsGenericType && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false);
		}

		// Serialized fields are never null in a scene: strings become "", lists and arrays empty,
		// other serializable classes (AnimationCurve, ...) new instances. Object fields stay null.
		internal static void InitSerializedFields(Component c)
		{
			for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(FieldFlags))
				{
					Type ft = f.FieldType;
					if (!IsSerialized(f) || ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || f.GetValue(c) != null) continue;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
						f.SetValue(c, Activator.CreateInstance(ft, true));
				}
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started: the routine is null");
				return null;
			}
			if (!Object.Alive(owner) || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.go.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			c.Resume();
			return c;
		}

		// By method name (any visibility), with no argument or the one value.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value)
		{
			int count = value == null ? 0 : 1;
			MethodInfo m = FindMethod(owner.GetType(), methodName, count) ?? FindMethod(owner.GetType(), methodName, 1 - count);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = Invoke(owner, m, m.GetParameters().Length == 0 ? new object[0] : new object[] { value }) as IEnumerator;
			return StartCoroutine(owner, routine, methodName);
		}

		// Stops the owner's coroutines started under methodName (all of them when null).
		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName)) c.Stop();
		}

		internal static bool KeyDown(KeyCode key) { return keysNow.Contains(key); }
	}

	// A running coroutine. `yield return null` and `yield return www` resume next frame after
	// Update, WaitForSeconds on simulated time, WaitForEndOfFrame at the end of the frame, and a
	// nested IEnumerator or Coroutine when that one ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly IEnumerator routine;
		bool done, endOfFrame;
		int waitFrame;
		double resumeAt;
		Coroutine inner, waiter;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal bool ReadyAfterUpdate()
		{
			return !done && !endOfFrame && inner == null && Engine.frame > waitFrame && Time.now >= resumeAt - 1e-9;
		}

		internal bool ReadyAtEndOfFrame() { return !done && endOfFrame; }

		internal void Resume()
		{
			inner = null;
			endOfFrame = false;
			resumeAt = 0;
			object y;
			try
			{
				if (!routine.MoveNext())
				{
					Finish();
					return;
				}
				y = routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish();
				return;
			}
			if (done) return;
			waitFrame = Engine.frame;
			if (y is WaitForSeconds) resumeAt = Time.now + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame) endOfFrame = true;
			else if (y is IEnumerator) y = Engine.StartCoroutine(owner, (IEnumerator)y, null);
			if (y is Coroutine && !((Coroutine)y).done)
			{
				inner = (Coroutine)y;
				inner.waiter = this;
			}
		}

		void Finish()
		{
			Stop();
			if (waiter != null && !waiter.done && waiter.inner == this) waiter.Resume();
		}

		internal void Stop()
		{
			done = true;
			Engine.coroutines.Remove(this);
		}
	}

	public static class Time
	{
		internal static double now;

		// Simulated: Engine.Step advances them.
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		// True during the one frame after Engine.PressKey.
		public static bool GetKeyDown(KeyCode key) { return Engine.KeyDown(key); }
		public static bool GetKeyDown(string name) { return Engine.KeyDown(KeyFromName(name)); }

		// Unity's key names: "a", "1", "escape", "space", "return", ...
		internal static KeyCode KeyFromName(string name)
		{
			string n = (name ?? "").Trim().ToLowerInvariant();
			KeyCode key;
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			if (n.Length > 1 && Enum.TryParse(n, true, out key)) return key;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public static class Debug
	{
		// All to standard error.
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}

	public static class Screen
	{
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
	}
}
