// Stand-in for the engine (UnityEngine): an orthographic camera, box colliders hit by rays along
// +z, layers, and the pointer input that the host sets before each frame.
namespace UnityEngine
{
	public class Camera : Component
	{
		public float orthographicSize = 5;

		private float UnitsPerPixel
		{
			get { return 2 * orthographicSize / Screen.height; }
		}

		public Ray ScreenPointToRay(Vector3 pixel)
		{
			Vector3 p = transform.position;
			Vector3 origin = new Vector3(p.x + (pixel.x - Screen.width / 2f) * UnitsPerPixel, p.y + (pixel.y - Screen.height / 2f) * UnitsPerPixel, p.z);
			return new Ray(origin, new Vector3(0, 0, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(Screen.width / 2f + d.x / UnitsPerPixel, Screen.height / 2f + d.y / UnitsPerPixel, d.z);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	// A box of its object's world scale about its position.
	public class Collider : Component
	{
	}

	public static class Physics
	{
		// The nearest collider on a layer of the mask, on an active object, that the ray enters
		// within the distance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			foreach (GameObject go in Engine.objects)
			{
				Collider c = go.GetComponent<Collider>();
				if (c == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				Vector3 p = go.transform.position;
				Vector3 s = go.transform.lossyScale;
				float d = p.z - Mathf.Abs(s.z) / 2 - ray.origin.z;
				if (d < 0 || d > distance || Mathf.Abs(ray.origin.x - p.x) > Mathf.Abs(s.x) / 2 || Mathf.Abs(ray.origin.y - p.y) > Mathf.Abs(s.y) / 2) continue;
				distance = d;
				hit.collider = c;
				hit.point = ray.origin + ray.direction * d;
			}
			return hit.collider != null;
		}
	}

	public struct LayerMask
	{
		// The layer names, by layer number, as the host's project defines them.
		public static string[] names = new string[32];

		public int value;

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int i = System.Array.IndexOf(names, n);
				if (i >= 0) mask |= 1 << i;
			}
			return mask;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	// Set by the host for each frame: the mouse's button 0, its wheel, and the touches.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseDown;
		public static bool mouseHeld;
		public static bool mouseUp;
		public static float scrollWheel;
		public static Touch[] touches = new Touch[0];

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp;
		}

		public static float GetAxis(string axisName)
		{
			return axisName == "Mouse ScrollWheel" ? scrollWheel : 0;
		}
	}
}
