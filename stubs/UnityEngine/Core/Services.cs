// Stand-in for Unity's Time, Input, Application, Debug, Screen, GUI, Camera and Collider2D (engine stand-in): simulated time and device, set by the Host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	// The pointer is the mouse / first touch; button 0 only. Edges last one frame.
	public static class Input
	{
		internal static bool held, down, up;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	public static class Application
	{
		internal static readonly string defaultDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
		private static string dataPath = defaultDataPath;

		// Settable so that each test has its own folder; created on use, as on a device.
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}

		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;

		// The device's browser is not here: the address is logged and kept in Host.LastOpenedUrl.
		public static void OpenURL(string url)
		{
			Host.LastOpenedUrl = url;
			Debug.Log("OpenURL: " + url);
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; set; }
		public static void Log(object message) { Console.Out.WriteLine("[Log] " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("[Error] " + message); }
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	// Immediate-mode debug buttons: true once for the label the Host clicked.
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			Host.guiLabels.Add(text);
			if (Host.guiClick != null && !Host.guiHit && Host.SameLabel(text, Host.guiClick))
			{
				Host.guiHit = true;
				return true;
			}
			return false;
		}
	}

	// Orthographic, 100 pixels to a unit on the 640 x 1136 screen, centred on the camera's position.
	public class Camera : Behaviour
	{
		private const float UnitsPerPixel = 0.01f;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.Live())
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled && go.tag == "MainCamera")
					{
						return cam;
					}
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width * 0.5f) * UnitsPerPixel, c.y + (p.y - Screen.height * 0.5f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width * 0.5f, (p.y - c.y) / UnitsPerPixel + Screen.height * 0.5f, p.z - c.z);
		}
	}

	// A box of `size` (in local units, scaled by the transform) centred on the transform's position plus `offset`; rotation is ignored.
	public class Collider2D : Behaviour
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;
		public bool isTrigger;

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 p = transform.position;
				return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
			}
		}

		internal bool Overlaps(Collider2D other)
		{
			Bounds a = bounds, b = other.bounds;
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
		}
	}
}
