// Stand-in for the engine (UnityEngine): the player loop that the host drives. Scenes are built
// by the host's builders instead of loaded from scene files; a frame runs Start, Update, the
// coroutines, then destroys and loads what was asked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static string scene;

		internal static string levelToLoad;
		internal static readonly List<GameObject> toDestroy = new List<GameObject>();
		private static readonly List<Component> toAwake = new List<Component>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static bool building;
		private static int frame;

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public float wait;
			public int frame;
		}

		// Every object goes, those kept across loads too: a fresh start for the host and the tests.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) Kill(go);
			routines.Clear();
			toDestroy.Clear();
			levelToLoad = null;
		}

		// Objects made while a scene is built get Awake once the whole scene is built, so that the
		// builder's fields are set, as in a loaded scene.
		public static void Load(string name)
		{
			foreach (GameObject go in objects.ToArray())
			{
				Transform t = go.transform;
				while (t.parent != null) t = t.parent;
				if (!t.gameObject.keep) Kill(go);
			}
			scene = name;
			building = true;
			scenes[name]();
			building = false;
			foreach (Component c in toAwake.ToArray()) if (c && !c.gameObject.prefab) Call(c, "Awake");
			toAwake.Clear();
		}

		public static void Frame()
		{
			frame++;
			List<MonoBehaviour> scripts = objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in scripts)
			{
				if (!b || b.started || !b.gameObject.activeInHierarchy) continue;
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in scripts) if (b && b.started && b.gameObject.activeInHierarchy) Call(b, "Update");
			foreach (Routine r in routines.ToArray())
			{
				if (!r.owner) routines.Remove(r);
				else if (r.frame != frame && (r.wait -= Time.deltaTime) <= 0) Step(r);
			}
			foreach (GameObject go in toDestroy.ToArray()) Kill(go);
			toDestroy.Clear();
			if (levelToLoad == null) return;
			string level = levelToLoad;
			levelToLoad = null;
			Load(level);
		}

		internal static void Awake(Component c)
		{
			if (building) toAwake.Add(c);
			else Call(c, "Awake");
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { owner = owner, routine = routine, frame = frame };
			routines.Add(r);
			Step(r);
		}

		private static void Step(Routine r)
		{
			if (!r.routine.MoveNext()) routines.Remove(r);
			else r.wait = r.routine.Current is WaitForSeconds w ? w.seconds : 0;
		}

		// An exception in a script is logged and the frame goes on, as in the engine.
		private static void Call(Component c, string method)
		{
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try
			{
				if (m != null) m.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		internal static void Kill(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
			go.destroyed = go.transform.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		// A copy of a tree: a copied field that points into the original points into the copy.
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, map);
			copy.activeSelf = true;
			foreach (Component c in map.Values.OfType<Component>())
			{
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object inCopy)) f.SetValue(c, inCopy);
					}
				}
			}
			foreach (Component c in map.Values.OfType<MonoBehaviour>().ToArray()) Awake(c);
			return copy;
		}

		private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(original.name);
			map[original] = go;
			map[original.transform] = go.transform;
			go.layer = original.layer;
			go.activeSelf = original.activeSelf;
			go.transform.localScale = original.transform.localScale;
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = original.transform.localPosition;
			foreach (Component c in original.components)
			{
				Component k = c.Copy();
				k.gameObject = go;
				k.Cloned();
				go.components.Add(k);
				map[c] = k;
			}
			foreach (Transform t in original.transform.children) Copy(t.gameObject, go.transform, map);
			return go;
		}
	}

	public static class Application
	{
		public static void LoadLevel(string name)
		{
			Engine.levelToLoad = name;
		}
	}

	// A prefab is a template outside the scene: it gets no Awake, Start or Update, and Find does
	// not see it.
	public static class Resources
	{
		private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static Object Load(string path)
		{
			prefabs.TryGetValue(path, out GameObject prefab);
			return prefab;
		}

		public static void Register(string path, GameObject prefab)
		{
			prefabs[path] = prefab;
			MakePrefab(prefab);
		}

		private static void MakePrefab(GameObject go)
		{
			go.prefab = true;
			Engine.objects.Remove(go);
			foreach (Transform t in go.transform.children) MakePrefab(t.gameObject);
		}
	}

	public static class Time
	{
		public static float deltaTime = 1f / 30;
	}

	public static class Screen
	{
		public static int width;
		public static int height;
	}

	public static class Debug
	{
		public static bool isDebugBuild = true;

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("error: " + message);
		}
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// Editor drawing: nothing is drawn here.
	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}
	}

	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;
	}
}
