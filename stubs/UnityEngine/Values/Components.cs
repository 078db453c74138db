// Stand-in for Unity's renderers, Animator, AudioSource, ParticleSystem, Canvas and Handheld (engine stand-in): renderers, AudioSource and Canvas hold their values; nothing is drawn, animated, emitted or heard.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[NonSerialized] private Material instanceMaterial;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		// Placeholder art has no size: the box sits at the object's position.
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// Each renderer gets its own copy on first use, as in Unity.
		public Material material
		{
			get { return instanceMaterial ?? (instanceMaterial = new Material()); }
			set { instanceMaterial = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	// Nothing is animated: parameters set are not kept.
	public class Animator : Behaviour
	{
		public void SetBool(string name, bool value) { }

		// A fixed 32-bit FNV-1a hash: equal names give equal ids, as the callers compare them.
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
			{
				hash = (hash ^ c) * 16777619;
			}
			return (int)hash;
		}
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}

	// Nothing is emitted: Play, Stop and the emission rate change nothing.
	public class ParticleSystem : Component
	{
		public EmissionModule emission { get { return new EmissionModule(); } }

		public void Play() { }
		public void Stop() { }

		public struct EmissionModule
		{
			public MinMaxCurve rateOverTime { set { } }
		}

		public struct MinMaxCurve
		{
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(); }
		}
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public static class Handheld
	{
		// The device's movie player is not here: the request is logged.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
	}
}
