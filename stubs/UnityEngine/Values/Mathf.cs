// Stand-in for Unity's Mathf, Random and LayerMask (engine stand-in): the math the game calls, a seedable random source, builtin layers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		// Math.Round rounds halves to even, as Unity does.
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
	}

	// One static source. Tests may call InitState(seed); Host.Reset puts it back to the fixed seed, so runs repeat.
	public static class Random
	{
		private const int DefaultSeed = 12345;
		private static System.Random source = new System.Random(DefaultSeed);

		static Random()
		{
			Host.Resetting += () => InitState(DefaultSeed);
		}

		public static void InitState(int seed) { source = new System.Random(seed); }

		// Both ends included.
		public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }

		// The upper bound is excluded; an empty range gives min.
		public static int Range(int min, int max) { return max > min ? source.Next(min, max) : min; }
	}

	public struct LayerMask
	{
		// Unity's builtin layers; user layers are not set up in this game's code.
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				default: return -1;
			}
		}
	}
}
