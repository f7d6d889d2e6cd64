/*
 * Measures and draws chart text through a Canvas, returning whole-pixel sizes for plain, aligned,
 * wrapped and rotated text. The rotated entry points handle 0 and 90 degrees with aligned
 * measurements, swapping width and height for 90, and send every other angle to a bounding-box fit
 * inside the given rectangle. MeasureWrappedTextBounds refines the GDI+ measurement by drawing the
 * text into a small bitmap and trimming blank columns from the right edge. The Size overloads only
 * convert to SizeF and forward, and DrawStackedText draws a string one character per row.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

internal struct TextLayoutHelper
{
	public static Size MeasureRotatedText(Canvas context, string text, int degree, Font font, SizeF rect, Alignment4 horizontalAlign, Alignment4 verticalAlign)
	{
		Size mySize = MeasureAlignedText(context, text, font, rect, horizontalAlign, verticalAlign);
		// The sign of degree is dropped, so -30 and 30 give the same size.
		int angle = Math.Abs(degree);
		if (angle == 0)
		{
			return mySize;
		}
		if (angle == 90)
		{
			// For 90 degrees the layout box is measured with its sides swapped and the result is
			// swapped back, so a 40x200 box is measured as 200x40.
			Size tmpSize = MeasureAlignedText(context, text, font, new SizeF((int)rect.Height, (int)rect.Width), horizontalAlign, verticalAlign);
			return new Size(tmpSize.Height, tmpSize.Width);
		}
		if (angle == 255)
		{
			Size verticalSize = MeasureTextSize(context, "", font);
			verticalSize.Height = text.Length * verticalSize.Height;
			return verticalSize;
		}
		// Other angles measure the text unbounded at the origin and let FitRotatedExtent shrink
		// the rotated box into rect.
		SizeF extent = context.MeasureString(text, font, new PointF(0f, 0f), new StringFormat(StringFormat.GenericTypographic));
		return FitRotatedExtent(extent, rect, Math.Abs(degree));
	}

	private static Size MeasureAlignedText(Canvas context, string text, Font font, SizeF rect, Alignment4 horizontalAlign, Alignment4 verticalAlign)
	{
		StringFormat sf = new StringFormat();
		sf.Alignment = ToStringAlignment(horizontalAlign);
		sf.LineAlignment = ToStringAlignment(verticalAlign);
		// This default StringFormat counts trailing spaces, unlike the typographic format used by
		// MeasureAlignedWrappedText.
		sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		SizeF sizef = context.MeasureString(text, font, rect, sf);
		int width = ChartRenderHelper.CeilingToInt(sizef.Width);
		int height = ChartRenderHelper.CeilingToInt(sizef.Height);
		return new Size(width, height);
	}

	private static Size FitRotatedExtent(SizeF extent, SizeF rect, int degree)
	{
		// Only degree modulo 90 is used, in radians. For example, 30 degrees and a 100x20 extent
		// give about 96.6 wide and 67.3 high.
		double beta = Math.Abs(degree % 90) / 180.0 * Math.PI;
		double width = extent.Width * Math.Cos(beta) + extent.Height * Math.Sin(beta);
		double height = extent.Width * Math.Sin(beta) + extent.Height * Math.Cos(beta);
		// Each oversized side is clamped and the other side is scaled by the same ratio. With rect
		// 80x100, the 96.6x67.3 box becomes 80 by about 55.7 and returns 80x56.
		if (width > rect.Width)
		{
			height = rect.Width * height / width;
			width = rect.Width;
		}
		if (height > rect.Height)
		{
			width = rect.Height * width / height;
			height = rect.Height;
		}
		return new Size(ChartRenderHelper.CeilingToInt(width), ChartRenderHelper.CeilingToInt(height));
	}

	internal static Size MeasureTextSize(Canvas context, string text, Font font)
	{
		SizeF sizef = context.MeasureString(text, font);
		int width = ChartRenderHelper.CeilingToInt(sizef.Width);
		int height = ChartRenderHelper.CeilingToInt(sizef.Height);
		return new Size(width, height);
	}

	public static Size MeasureRotatedWrappedText(Canvas context, string text, int degree, Font font, SizeF rect, Alignment4 horizontalAlign, Alignment4 verticalAlign)
	{
		int angle = Math.Abs(degree);
		if (angle == 0)
		{
			return MeasureAlignedWrappedText(context, text, font, rect, horizontalAlign, verticalAlign);
		}
		if (angle == 90)
		{
			Size tmpSize = MeasureAlignedWrappedSize(context, text, font, new Size((int)rect.Height, (int)rect.Width), horizontalAlign, verticalAlign);
			return new Size(tmpSize.Height, tmpSize.Width);
		}
		SizeF extent = context.MeasureString(text, font, new PointF(0f, 0f), new StringFormat(StringFormat.GenericTypographic));
		return FitRotatedExtent(extent, rect, Math.Abs(degree));
	}

	private static Size MeasureAlignedWrappedText(Canvas context, string text, Font font, SizeF rect, Alignment4 horizontalAlign, Alignment4 verticalAlign)
	{
		StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
		sf.Alignment = ToStringAlignment(horizontalAlign);
		sf.LineAlignment = ToStringAlignment(verticalAlign);
		SizeF sizef = context.MeasureString(text, font, rect, sf);
		int width = ChartRenderHelper.CeilingToInt(sizef.Width);
		int height = ChartRenderHelper.CeilingToInt(sizef.Height);
		return new Size(width, height);
	}

	public static SizeF MeasureUnboundedTextSize(Canvas context, string text, Font font)
	{
		StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
		// The width limit of int.MaxValue keeps lines from wrapping, and the values are turned
		// into whole pixels before being returned as floats.
		SizeF sizef = context.MeasureString(text, font, int.MaxValue, sf);
		int width = ChartRenderHelper.CeilingToInt(sizef.Width);
		int height = ChartRenderHelper.CeilingToInt(sizef.Height);
		return new SizeF((float)width, (float)height);
	}

	public static SizeF MeasureWrappedTextBounds(Canvas context, string text, Font font, SizeF rect)
	{
		rect = new SizeF(rect.Width, rect.Height);
		int lineHeight = ChartRenderHelper.CeilingToInt(context.GetFontMetrics().GetHeight(font));
		// Null or empty text still reports one line of height, with zero width.
		if (text == null || text.Length == 0)
		{
			return new SizeF(0f, (float)lineHeight);
		}

		Regex visibleRegex = new Regex("");
		Regex blankRegex = new Regex("");
		if (!blankRegex.IsMatch(text) && blankRegex.IsMatch(text.Substring(text.Length - 1)))
		{
			text += "";
		}

		if (!visibleRegex.IsMatch(text) && blankRegex.IsMatch(text))
		{
			SizeF blankSize = context.MeasureString(text, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
			// Blank text taller than one and a half lines is returned as GDI+ measured it.
			if (blankSize.Height > lineHeight * 1.5f)
			{
				return blankSize;
			}
			string padding = "";
			string paddedText = padding + text + padding;
			SizeF unbounded = new SizeF(2.1474836E+09f, 2.1474836E+09f);
			SizeF paddingSize = MeasureWrappedTextBounds(context, padding, font, unbounded);
			SizeF paddedSize = MeasureWrappedTextBounds(context, paddedText, font, unbounded);
			float blankWidth;
			// The width of the blank run is the padded measurement minus twice the padding's own
			// width. When that is not positive, a fifth of the line height is used instead.
			if (paddedSize.Width - 2f * paddingSize.Width > 0f)
			{
				blankWidth = paddedSize.Width - 2f * paddingSize.Width;
			}
			else
			{
				blankWidth = lineHeight / 5f;
			}
			return new SizeF(blankWidth, blankSize.Height);
		}

		StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
		sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		SizeF sizef = context.MeasureString(text, font, rect, sf);
		bool singleLine = false;
		// A result under one and a half lines counts as a single line. The box is widened by one
		// line height and measured again, so the single-line pixel scan below runs.
		if (sizef.Height < lineHeight * 1.5f)
		{
			text += "";
			rect.Width += lineHeight;
			sizef = context.MeasureString(text, font, rect, sf);
			singleLine = true;
		}

		int height = ChartRenderHelper.CeilingToInt(sizef.Height);
		// Heights or widths under one pixel skip the bitmap scan.
		if (height < 1 || sizef.Width < 1f)
		{
			return sizef;
		}

		// The scan bitmap is a tenth of the measured width, at least 10 pixels, so only that many
		// right-hand columns can be trimmed. A 200-pixel width gives a 20-pixel bitmap.
		int sampleWidth = (int)(sizef.Width * 0.1);
		if (sampleWidth < 10)
		{
			sampleWidth = 10;
		}

		Bitmap bitmap = new Bitmap(sampleWidth, height);
		Graphics graphics = Graphics.FromImage(bitmap);
		float width = ChartRenderHelper.CeilingToInt(sizef.Width);
		if (singleLine)
		{
			graphics.Clear(Color.White);
			// The text is drawn so that its measured right end lands on the bitmap's right edge.
			// Columns are then read leftward along the middle row, and width drops by one for each
			// column read, including the first non-white one.
			graphics.DrawString(text, font, Brushes.Black, sampleWidth - width, 0f, sf);
			for (int column = sampleWidth - 1; column >= 0; column--)
			{
				width--;
				if (bitmap.GetPixel(column, lineHeight / 2).R != 255)
				{
					break;
				}
			}
		}
		else
		{
			graphics.Clear(Color.White);
			RectangleF layoutRect = new RectangleF(sampleWidth - width, 0f, width, (float)height);
			graphics.DrawString(text, font, Brushes.Black, layoutRect, sf);
			for (int column = sampleWidth - 1; column >= 0; column--)
			{
				width--;
				int row = 0;
				// In multi-line text a column counts as ink if any row is non-white. The increment
				// below gives back the unit taken for that column, so only blank columns are
				// removed.
				while (row < height && bitmap.GetPixel(column, row).R == 255)
				{
					row++;
				}
				if (row < height)
				{
					width++;
					break;
				}
			}
		}

		bitmap.Dispose();
		graphics.Dispose();
		return new SizeF(width, (float)height);
	}

	public static StringAlignment ToStringAlignment(Alignment4 align)
	{
		// Top and Left map to Near, Bottom and Right map to Far, and Center or any other value
		// maps to Center.
		if (align == Alignment4.Center)
		{
			return StringAlignment.Center;
		}
		if (align == Alignment4.Top || align == Alignment4.Left)
		{
			return StringAlignment.Near;
		}
		if (align == Alignment4.Bottom || align == Alignment4.Right)
		{
			return StringAlignment.Far;
		}
		return StringAlignment.Center;
	}

	public static float MeasureLongestLine(Canvas context, string text, Font font)
	{
		Regex regex = new Regex("\\n");
		// Splitting is on "\n" only, so a "\r" stays at the end of its segment and is measured
		// with it. The result is never below zero.
		string[] textArray = regex.Split(text);
		float max = 0f;
		for (int index = 0; index < textArray.Length; index++)
		{
			Size lineSize = MeasureTextSize(context, textArray[index], font);
			if (lineSize.Width > max)
			{
				max = lineSize.Width;
			}
		}
		return max;
	}

	public static float MeasureLongestWrappedLine(Canvas context, string text, Font font)
	{
		Regex regex = new Regex("\\n");
		string[] textArray = regex.Split(text);
		float max = 0f;
		for (int index = 0; index < textArray.Length; index++)
		{
			// Each line is measured with the typographic, unbounded format, unlike
			// MeasureLongestLine, which uses the default format.
			SizeF lineSize = MeasureUnboundedTextSize(context, textArray[index], font);
			if (lineSize.Width > max)
			{
				max = lineSize.Width;
			}
		}
		return max;
	}

	public static SizeF MeasureTextPadding(Canvas context, string text, Font font)
	{
		Size unbounded = new Size(int.MaxValue, int.MaxValue);
		Size plainSize = MeasureTextSize(context, text, font);
		SizeF wrappedSize = MeasureWrappedTextSize(context, text, font, unbounded);
		// The result is the default measurement minus the pixel-trimmed, unbounded typographic
		// measurement, which is the extra space GDI+ adds around the text.
		return new SizeF(plainSize.Width - wrappedSize.Width, plainSize.Height - wrappedSize.Height);
	}

	public static Size MeasureRotatedTextFromSize(Canvas context, string text, int degree, Font font, Size rect, Alignment4 horizontalAlign, Alignment4 verticalAlign)
	{
		SizeF rect2 = new SizeF((float)rect.Width, (float)rect.Height);
		return MeasureRotatedText(context, text, degree, font, rect2, horizontalAlign, verticalAlign);
	}

	public static Size MeasureRotatedWrappedSize(Canvas context, string text, int degree, Font font, Size rect, Alignment4 horizontalAlign, Alignment4 verticalAlign)
	{
		SizeF rect2 = new SizeF((float)rect.Width, (float)rect.Height);
		return MeasureRotatedWrappedText(context, text, degree, font, rect2, horizontalAlign, verticalAlign);
	}

	public static Size MeasureAlignedWrappedSize(Canvas context, string text, Font font, Size rect, Alignment4 horizontalAlign, Alignment4 verticalAlign)
	{
		SizeF rect2 = new SizeF((float)rect.Width, (float)rect.Height);
		return MeasureAlignedWrappedText(context, text, font, rect2, horizontalAlign, verticalAlign);
	}

	public static SizeF MeasureWrappedTextSize(Canvas context, string text, Font font, Size rect)
	{
		SizeF rect2 = new SizeF((float)rect.Width, (float)rect.Height);
		return MeasureWrappedTextBounds(context, text, font, rect2);
	}

	public static void DrawStackedText(Canvas context, string text, Font font, Color color, float x, float y, float width, float height)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// The first character's size sets the row height and the reference width for every
		// character.
		SizeF charSize = context.MeasureString(text.Substring(0, 1), font);
		using (Brush brush = new SolidBrush(color))
		{
			for (int index = 0; index < text.Length; index++)
			{
				string character = text.Substring(index, 1);
				SizeF extent = context.MeasureString(character, font);
				// Drawing stops before the first character whose row would pass height, so a
				// 50-pixel height with 12-pixel rows draws four characters.
				if (charSize.Height * (index + 1) > height)
				{
					break;
				}
				// Listed glyphs are drawn with DirectionVertical, so their rotated width is
				// extent.Height. Each character is shifted to centre on the first character's
				// width.
				if (IsVerticalGlyph(character))
				{
					StringFormat sf = new StringFormat();
					sf.FormatFlags |= StringFormatFlags.DirectionVertical;
					context.DrawString(character, font, brush, x - (extent.Height - charSize.Width) / 2f, y, sf);
				}
				else
				{
					context.DrawString(character, font, brush, x - (extent.Width - charSize.Width) / 2f, y);
				}
				y += charSize.Height;
			}
		}
	}

	private static bool IsVerticalGlyph(string text)
	{
		// Only the characters listed here return true. Every other string, including
		// multi-character ones, returns false.
		switch (text)
		{
			case "⺀":
			case "⺁":
			case "⺂":
			case "亠":
			case "冫":
			case "疒":
			case "竹":
			case "衤":
			case "辶":
			case "门":
			case "阝":
			case "钅":
				return true;
		}
		return false;
	}
}
