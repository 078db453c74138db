// Stand-in for Unity's UI graphics (engine stand-in): Graphic, Text, Image, RawImage and Shadow hold their values; nothing is drawn.
namespace UnityEngine.UI
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public float lineSpacing { get; set; } = 1f;
		public TextAnchor alignment { get; set; }
	}

	public class Image : Graphic
	{
		private float fill = 1f;

		public Sprite sprite { get; set; }
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

		public void SetNativeSize()
		{
			if (sprite != null && rectTransform != null)
			{
				rectTransform.sizeDelta = sprite.rect.size;
			}
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }

		// Placeholder textures have no pixel size to take.
		public void SetNativeSize()
		{
		}
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
	}
}
