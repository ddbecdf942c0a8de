// Stand-in for the Unity engine, not the engine: meshes, materials, lines, particles, sound and UI.
// They hold values; nothing is drawn or heard.
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices;
		public int[] triangles;
		public Vector2[] uv;

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
		}

		/// <summary>
		/// This is empty here; Unity computes the normals.
		/// </summary>
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		Mesh made;

		public Mesh mesh { get { return made ? made : (made = new Mesh()); } }
	}

	public class MeshRenderer : Component
	{
		public Material sharedMaterial;

		/// <summary>
		/// This returns the shared material itself; Unity gives the renderer its own copy.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class Material : Object
	{
		public Color color;

		public Material(Color color) { this.color = color; }
		public Material(Material source) { color = source.color; }
	}

	public class LineRenderer : Component
	{
		public Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public int particleCount;

		public void Emit(int count) { particleCount += count; }
	}

	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	// Engine.Frame runs a playing source's time and stops it at the clip's end.
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1, time;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
		public Color color;
	}

	public class Image : Component
	{
		public Sprite sprite;
		public Color color;
	}

	public class Slider : Component
	{
		float held;

		public float value { get { return held; } set { held = Mathf.Clamp(value, 0, 1); } }
	}
}
