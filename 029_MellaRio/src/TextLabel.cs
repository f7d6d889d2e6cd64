using System.Drawing;

	/// <summary>
	/// Holds a shape label's text, font, colour and mode; Bounds and MeasuredSize start empty and are
	/// set by callers.
	/// </summary>
	internal class TextPiece
	{
		internal RectangleF Bounds = new RectangleF(0f, 0f, 0f, 0f);

		internal LabelMode Mode;

		private string labelText = "";

		private Font labelFont;

		private Color labelColor;

		internal SizeF MeasuredSize;

		internal TextPiece(string text, Font font, Color color, LabelMode mode)
		{
			labelText = text;
			labelFont = font;
			labelColor = color;
			Mode = mode;
			// A text label with null or empty text becomes LabelMode.None. The setters do not
			// repeat this check, so Mode can go stale after SetText.
			if (mode == LabelMode.Text && (text == null || text == ""))
			{
				Mode = LabelMode.None;
			}
		}

		public string GetText()
		{
			return labelText;
		}

		public void SetText(string value)
		{
			labelText = value;
		}

		public Font GetFont()
		{
			return labelFont;
		}

		public void SetFont(Font value)
		{
			labelFont = value;
		}

		public Color GetColor()
		{
			return labelColor;
		}

		public void SetColor(Color value)
		{
			labelColor = value;
		}
	}
