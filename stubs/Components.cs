// Stand-in for the engine (UnityEngine): renderers, materials, text meshes and sound. Nothing is
// drawn or heard: the host prints what they hold.
namespace UnityEngine
{
	public class Material : Object
	{
		public Vector2 mainTextureOffset;
		public Color color = Color.white;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTextureOffset = source.mainTextureOffset;
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		public Material material;

		// The size of a text comes from its longest line, half a unit a character, and a unit a
		// line.
		public Bounds bounds
		{
			get
			{
				Vector3 size = transform.lossyScale;
				TextMesh t = GetComponent<TextMesh>();
				if (t != null)
				{
					string[] lines = t.text.Split('\n');
					int longest = 0;
					foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
					size = Vector3.Scale(size, new Vector3(longest * 0.5f, lines.Length, 1));
				}
				return new Bounds { size = size };
			}
		}

		// Each copy gets a material of its own.
		internal override void Cloned()
		{
			if (material != null) material = new Material(material);
		}
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public TextAnchor anchor;
	}

	public class AudioClip : Object
	{
	}

	// No sound device: Play prints the clip, its volume and pitch.
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;

		public void Play()
		{
			Debug.Log("sound: " + clip.name + " volume " + volume + " pitch " + pitch);
		}
	}
}
