// Stand-in for Unity's UI layout (engine stand-in): ScrollRect, GridLayoutGroup and LayoutRebuilder hold values; nothing is laid out.

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public float horizontalNormalizedPosition { get; set; }
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public int constraintCount { get; set; } = 2;
	}

	public static class LayoutRebuilder
	{
		// Sizes are placeholders, so there is nothing to rebuild.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}
}
