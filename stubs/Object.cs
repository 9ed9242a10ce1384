// Stand-in for the engine (UnityEngine): objects, components and the scene they live in.
// Not the engine: only the members that the game's scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		// A destroyed object equals null, as the engine's objects do.
		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, b) || (!a && !b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return base.Equals(o);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.Clone((GameObject)original);
			// Only the position is applied and the rotation argument is ignored, whereas Unity
			// also gives the copy that rotation.
			copy.transform.position = position;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// The cast to GameObject makes passing a component throw InvalidCastException here,
			// whereas Unity removes just that component.
			Engine.toDestroy.Add((GameObject)obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).keep = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.activeInHierarchy) found.AddRange(go.components.Where(type.IsInstanceOfType));
			}
			// Only components are gathered, and the array is then cast to Component[], so asking
			// for GameObject throws here, whereas Unity returns the active GameObjects.
			Object[] result = (Object[])System.Array.CreateInstance(type, found.Count);
			found.CopyTo((Component[])result);
			return result;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep;
		internal bool prefab;

		public Transform transform;
		public int layer;
		public bool activeSelf = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public void SetActive(bool value)
		{
			// Only the flag changes here, and no OnEnable or OnDisable is called, unlike in Unity.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.Awake(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		// Calls the method of that name, public or not, on each script of an active object.
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null) continue;
				received = true;
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Renderer renderer
		{
			get { return gameObject.renderer; }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.SendMessage(methodName, value, options);
		}

		internal Component Copy()
		{
			return (Component)MemberwiseClone();
		}

		internal virtual void Cloned()
		{
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}

		internal override void Cloned()
		{
			started = false;
		}
	}

	// No rotation: world position = parent's world position + parent's world scale x localPosition.
	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
			}
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set
			{
				if (parentTransform == null)
				{
					localPosition = value;
					return;
				}
				Vector3 d = value - parentTransform.position;
				Vector3 s = parentTransform.lossyScale;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}
	}
}
