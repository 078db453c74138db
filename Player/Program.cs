// The start (stands in for the Unity player on the device): sets the device's settings, loads TitleScene, runs the frame
// loop and takes the device's input as typed lines. Frames are simulated: time passes only as the commands ask.
//
// Settings (option, else environment variable, else default):
//   --server URL     PLAYER_SERVER_URL   the game server stand-in (http://127.0.0.1:5080)
//   --data DIR       PLAYER_DATA_PATH    Application.persistentDataPath (~/.yatai-player)
//   --debug          PLAYER_DEBUG=1      Debug.isDebugBuild
//   --offline        PLAYER_OFFLINE=1    internet not reachable
//   --region CODE    PLAYER_REGION       the sign-in region, reg_nation (JP)
//   --language NAME  PLAYER_LANGUAGE     Application.systemLanguage (English)
// Input lines: click <name or label> | drag <slider> <0..1> | press <name> | move <name> | release | back | wait <seconds> | look | quit
using System;
using System.IO;
using PmangPlus.Unity;
using UnityEngine;

public static class Program
{
	static string[] arguments;

	public static int Main(string[] args)
	{
		arguments = args;
		Host.ServerUrl = Setting("--server", "PLAYER_SERVER_URL", "http://127.0.0.1:5080");
		Application.persistentDataPath = Setting("--data", "PLAYER_DATA_PATH",
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".yatai-player"));
		Debug.isDebugBuild = Flag("--debug", "PLAYER_DEBUG");
		if (Flag("--offline", "PLAYER_OFFLINE"))
		{
			Application.internetReachability = NetworkReachability.NotReachable;
		}
		PPPlugController.StandInRegion = Setting("--region", "PLAYER_REGION", PPPlugController.StandInRegion);
		Application.systemLanguage = Enum.Parse<SystemLanguage>(Setting("--language", "PLAYER_LANGUAGE", "English"), true);
		Console.WriteLine("[Player] server " + Host.ServerUrl + ", data " + Application.persistentDataPath + ", debug build "
			+ Debug.isDebugBuild + ", " + Application.internetReachability + ", region " + PPPlugController.StandInRegion
			+ ", language " + Application.systemLanguage);

		Host.LoadScene("TitleScene");
		Frames(0.1f);
		string line;
		while ((line = Console.ReadLine()) != null && Command(line.Trim()))
		{
		}
		Console.WriteLine("[Player] quit after " + Time.unscaledTime.ToString("0.0") + " s, " + Host.Errors.Count + " error(s)");
		return Host.Errors.Count == 0 ? 0 : 1;
	}

	// Runs one typed line; false to quit.
	static bool Command(string line)
	{
		if (line == "")
		{
			return true;
		}
		Console.WriteLine("> " + line);
		string[] parts = line.Split(' ', 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "click":
				Report(Host.Click(arg), arg);
				Frames(0.1f);
				break;
			case "drag":
				int space = arg.LastIndexOf(' ');
				Report(space > 0 && Host.Drag(arg.Substring(0, space), float.Parse(arg.Substring(space + 1), System.Globalization.CultureInfo.InvariantCulture)), arg);
				Frames(0.1f);
				break;
			case "press":
				Report(Host.PointAt(arg), arg);
				Host.PointerDown();
				Host.Step();
				break;
			case "move":
				Report(Host.PointAt(arg), arg);
				for (int i = 0; i < 3; i++)
				{
					Host.Step();
				}
				break;
			case "release":
				Host.PointerUp();
				Host.Step();
				break;
			case "back":
				Host.PressKey(KeyCode.Escape);
				Frames(0.1f);
				break;
			case "wait":
				Frames(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "look":
				Host.Look().ForEach(l => Console.WriteLine("  " + l));
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("[Player] commands: click <name>, drag <slider> <0..1>, press <name>, move <name>, release, back, wait <seconds>, look, quit");
				break;
		}
		return true;
	}

	// Runs frames for that much simulated time; the engine prints the game's log and each error as it happens.
	static void Frames(float seconds)
	{
		int errors = Host.Errors.Count;
		Host.Run(seconds);
		if (Host.Errors.Count > errors)
		{
			Console.WriteLine("[Player] " + (Host.Errors.Count - errors) + " new error(s) in the game's code (printed above)");
		}
	}

	static void Report(bool found, string name)
	{
		if (!found)
		{
			Console.WriteLine("[Player] nothing named \"" + name + "\" to do that with");
		}
	}

	static string Setting(string option, string variable, string fallback)
	{
		int i = Array.IndexOf(arguments, option);
		return i >= 0 && i + 1 < arguments.Length ? arguments[i + 1] : Environment.GetEnvironmentVariable(variable) ?? fallback;
	}

	static bool Flag(string option, string variable)
	{
		return Array.IndexOf(arguments, option) >= 0 || Environment.GetEnvironmentVariable(variable) == "1";
	}
}
