// Stand-in for Unity's engine enums (engine stand-in): the members the game names (every SystemLanguage, which the device reports), with Unity's numbers.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
		Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork = 2,
	}

	public enum RenderMode
	{
		ScreenSpaceCamera = 1,
	}

	public enum TextAnchor
	{
		UpperLeft, UpperRight = 2, MiddleLeft, MiddleRight = 5, LowerLeft, LowerRight = 8,
	}

	public enum ScreenOrientation
	{
		Portrait = 1, LandscapeLeft = 3,
	}

	public enum FullScreenMovieControlMode
	{
		Minimal = 1,
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFit = 1,
	}
}
