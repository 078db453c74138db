// Stand-in for Unity's art assets (engine stand-in): blank placeholders that Resources.Load names after their path.
namespace UnityEngine
{
	public class Sprite : Object
	{
		// A placeholder sprite measures 100 x 100 pixels.
		public Rect rect { get; } = new Rect(0f, 0f, 100f, 100f);
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
		// A placeholder clip lasts one second.
		public float length { get { return 1f; } }
	}
}
