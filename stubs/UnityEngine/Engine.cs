// Stand-in of the Unity player loop: the scene's objects, Awake/Start/Update/OnGUI, coroutines,
// Instantiate and Destroy, SendMessage by reflection, and level loading through the Player's builder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Object> s_toDestroy = new List<Object>();
		static readonly List<Component> s_toAwake = new List<Component>();
		static readonly List<string> s_additive = new List<string>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		static string s_levelToLoad;
		static bool s_building;

		/// <summary>Builds the named level's objects; set by the Player.</summary>
		public static Action<string> levelBuilder;
		static Action<string> s_print = Console.WriteLine;
		/// <summary>Where Debug.Log and the plugin calls go; the last line is kept in lastLine.</summary>
		public static Action<string> log { get { return Print; } set { s_print = value; } }
		public static string lastLine;

		static void Print(string line)
		{
			lastLine = line;
			s_print(line);
		}

		/// <summary>Exceptions thrown by the scripts, in order.</summary>
		public static readonly List<Exception> errors = new List<Exception>();
		public static bool quit;
		public static string levelName = "";

		internal static void Register(GameObject go) { go.inScene = true; s_objects.Add(go); }

		public static List<GameObject> Objects() { return new List<GameObject>(s_objects); }

		/// <summary>Takes an object and its children out of the scene so that it serves as a prefab.</summary>
		public static void MakePrefab(GameObject go)
		{
			go.inScene = false;
			s_objects.Remove(go);
			foreach (Transform child in go.transform) MakePrefab(child.gameObject);
		}

		internal static void Added(Component c)
		{
			if (s_building) s_toAwake.Add(c);
			else if (c.gameObject.inScene && c.gameObject.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			if (!(c is MonoBehaviour mb)) return;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
		}

		internal static void SetActive(GameObject go, bool state, bool recursive)
		{
			var subtree = new List<GameObject>();
			Collect(go, subtree);
			var before = subtree.ConvertAll(o => o.activeInHierarchy);
			go.activeSelf = state;
			if (recursive) foreach (var o in subtree) o.activeSelf = state;
			for (int i = 0; i < subtree.Count; i++)
			{
				bool now = subtree[i].activeInHierarchy;
				if (now == before[i] || !subtree[i].inScene || s_building) continue;
				foreach (var c in subtree[i].components.ToArray())
				{
					if (now && !c.awoken) Wake(c);
					else if (c is MonoBehaviour mb && mb.enabled && mb.awoken) Call(mb, now ? "OnEnable" : "OnDisable");
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (var child in go.transform.children) Collect(child.gameObject, list);
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out var found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			return s_methods[(type, name)] = found;
		}

		/// <summary>Calls a message method if the component has one; true when it had.</summary>
		public static bool Call(Component c, string name, object arg = null)
		{
			if (!(c is MonoBehaviour)) return false;
			var method = FindMethod(c.GetType(), name);
			if (method == null) return false;
			var parameters = method.GetParameters();
			object[] args = new object[0];
			object result;
			try
			{
				if (parameters.Length == 1)
				{
					Type p = parameters[0].ParameterType;
					if (arg != null && !p.IsInstanceOfType(arg) && arg is IConvertible) arg = Convert.ChangeType(arg, p, CultureInfo.InvariantCulture);
					args = new[] { arg };
				}
				result = method.Invoke(c, args);
			}
			catch (TargetInvocationException e) { Fail(e.InnerException); return true; }
			catch (Exception e) { Fail(e); return true; }		// an argument that does not convert
			if (result is IEnumerator routine && name == "Start") StartCoroutine((MonoBehaviour)c, routine);
			return true;
		}

		static void Fail(Exception e)
		{
			errors.Add(e);
			log("Exception: " + e);
		}

		internal static bool Send(GameObject go, string name, object arg, bool broadcast)
		{
			bool received = false;
			foreach (var c in go.components.ToArray())
				if (!c.destroyed) received |= Call(c, name, arg);
			if (broadcast)
				foreach (Transform child in go.transform)
					if (child.gameObject.activeInHierarchy) received |= Send(child.gameObject, name, arg, true);
			return received;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { routine = routine, owner = owner };
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e) { co.done = true; Fail(e); return; }
			co.wait = co.routine.Current;
			if (co.wait is WaitForSeconds w) co.resumeAt = Time.time + w.seconds - 1e-4f;
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (co.wait is WaitForSeconds) return Time.time >= co.resumeAt;
			if (co.wait is Coroutine inner) return inner.done;
			if (co.wait is WWW www) return www.isDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in s_coroutines.ToArray())
			{
				if (co.done || !co.owner) { co.done = true; continue; }
				// Coroutines of an inactive object are only paused and go on once it is active
				// again, whereas Unity stops them when the object is deactivated.
				if (co.owner.gameObject.activeInHierarchy && Ready(co, endOfFrame)) Step(co);
			}
			s_coroutines.RemoveAll(co => co.done);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in s_objects)
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed) list.Add(mb);
			return list;
		}

		static void Each(string message)
		{
			foreach (var mb in Behaviours())
				if (mb && mb.enabled && mb.started && mb.gameObject.activeInHierarchy) Call(mb, message);
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Frame()
		{
			Time.Advance();
			WWW.WaitForRequests();
			foreach (var mb in Behaviours())
				if (!mb.started && mb) { mb.started = true; Call(mb, "Start"); }
			// FixedUpdate runs exactly once per frame, whereas Unity runs it zero or more times by
			// its fixed time step; LateUpdate is never called here.
			Each("FixedUpdate");
			Each("Update");
			RunCoroutines(false);
			GUI.BeginPass();
			// OnGUI runs once per frame, whereas Unity calls it once per GUI event, layout and
			// repaint included.
			Each("OnGUI");
			GUI.EndPass();
			RunCoroutines(true);
			FlushDestroy();
			if (s_levelToLoad != null)
			{
				string name = s_levelToLoad;
				s_levelToLoad = null;
				Start(name);
			}
			foreach (var name in s_additive.ToArray()) { s_additive.Remove(name); Build(name); }
			Input.EndFrame();
		}

		static void Build(string name)
		{
			log("Level: " + name);
			s_building = true;
			try { levelBuilder(name); }
			finally { s_building = false; }
			var toAwake = new List<Component>(s_toAwake);
			s_toAwake.Clear();
			foreach (var c in toAwake)
				if (c.gameObject.inScene && c.gameObject.activeInHierarchy) Wake(c);
			FlushDestroy();
		}

		internal static void LoadLevel(string name, bool additive)
		{
			if (additive) s_additive.Add(name);
			else s_levelToLoad = name;
		}

		/// <summary>Destroys every object and forgets pending work: a new run.</summary>
		public static void Reset()
		{
			DestroyScene();
			s_coroutines.Clear();
			s_additive.Clear();
			s_levelToLoad = null;
			errors.Clear();
			quit = false;
			GUI.Reset();
			Input.Reset();
		}

		static void DestroyScene()
		{
			foreach (var go in s_objects.ToArray()) if (go.transform.parent == null) Destroy(go);
			FlushDestroy();
		}

		/// <summary>Loads a level at once in place of the scene, as the Player's first level.</summary>
		public static void Start(string name)
		{
			DestroyScene();
			levelName = name;
			Time.LevelLoaded();
			Build(name);
		}

		internal static void Destroy(Object obj)
		{
			if (obj && !s_toDestroy.Contains(obj)) s_toDestroy.Add(obj);
		}

		static void FlushDestroy()
		{
			while (s_toDestroy.Count > 0)
			{
				var obj = s_toDestroy[0];
				s_toDestroy.RemoveAt(0);
				if (!obj) continue;
				if (obj is GameObject go) DestroyObject(go);
				else if (obj is Component c) DestroyComponent(c);
				else obj.destroyed = true;
			}
		}

		static void DestroyObject(GameObject go)
		{
			foreach (Transform child in go.transform) DestroyObject(child.gameObject);
			foreach (var c in go.components.ToArray()) DestroyComponent(c);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			go.destroyed = true;
			s_objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
			}
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
		{
			var source = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation; }
			var all = new List<GameObject>();
			Collect(clone, all);
			foreach (var go in all)
				if (go.activeInHierarchy) foreach (var c in go.components.ToArray()) Wake(c);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (var c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform)
			{
				var childClone = CloneTree(child.gameObject, map);
				childClone.transform.parent = go.transform;
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool script = !t.Assembly.Equals(typeof(Engine).Assembly);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					if (script && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
			// Only Unity objects and arrays are remapped or copied here. Any other reference, such
			// as a List or an instance of a serializable class, stays shared between original and
			// clone, whereas Unity's serialization gives the clone its own copy. A public
			// Dictionary is likewise shared, though Unity does not copy it at all.
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}
	}
}
