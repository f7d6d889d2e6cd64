/*
 * Helpers for drawing annotations: measuring a glyph's drawn width by rendering it to a bitmap,
 * parsing CSS-style color strings, mapping "True"/"False" text to integer codes, and cleaning
 * markup out of text. Every method stands alone; none shares state or depends on call order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class AnnotationPainter
{
	/// <summary>
	/// Returns FontSize for a space, 0 if drawing throws, otherwise the index of the rightmost
	/// column holding a non-white pixel on a white square two font sizes wide. With FontSize 10 the
	/// square is 20×20; if the glyph's last dark pixel is in column 7, the result is 7.
	/// </summary>
	private static float MeasureCharacterWidth(char character, TextState state)
	{
		try
		{
			if (character == ' ')
			{
				return state.FontSize;
			}
			float width = state.FontSize * 2f;
			float height = width;
			RectangleF rect = new RectangleF(0f, 0f, width, height);
			Bitmap bitmap = new Bitmap((int)Math.Truncate((double)width), (int)Math.Truncate((double)height), PixelFormat.Format24bppRgb);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.FillRectangle(Brushes.White, rect);
			graphics.DrawString(character.ToString(), new Font(state.FontName, state.FontSize * AnnotationPainter.DefaultScale), Brushes.Black, new PointF(0f, 0f));
			graphics.DrawImageUnscaled(bitmap, 0, 0);
			// The scan runs right to left and stops at the first dark column, so only the glyph's
			// right edge counts. If no column is dark, the full width is returned.
			for (int i = (int)Math.Truncate((double)(width - 1f)); i >= 0; i--)
			{
				for (int j = (int)Math.Truncate((double)(height - 1f)); j >= 0; j--)
				{
					Color pixel = bitmap.GetPixel(i, j);
					if (pixel.R < 255 || pixel.G < 255 || pixel.B < 255)
					{
						return (float)i;
					}
				}
			}
			return width;
		}
		catch (Exception)
		{
		}
		return 0f;
	}

	/// <summary>
	/// Accepts "transparent", "rgb(...)", "#rrggbb", "#rgb" or a known color name. Parse errors are
	/// swallowed and leave result at Transparent.
	/// </summary>
	internal Color ParseColor(string value)
	{
		Color result = Color.Transparent;
		if (value.ToLower() == "transparent")
		{
			return Color.Transparent;
		}
		try
		{
			if (value.ToLower().StartsWith("rgb"))
			{
				value = value.Replace("rgb", "");
				if (value.ToLower().EndsWith(")"))
				{
					value = value.Replace(")", "");
				}
				string[] components = value.Split(new string[]
				{
					","
				}, StringSplitOptions.RemoveEmptyEntries);
				result = Color.FromArgb(255, Convert.ToInt32(components[0]), Convert.ToInt32(components[1]), Convert.ToInt32(components[2]));
			}
			else if (value.ToLower().StartsWith("#") && value.Length == 7)
			{
				value = value.Replace("#", "");
				string[] pairs = new string[]
				{
					value.Substring(0, 2),
					value.Substring(2, 2),
					value.Substring(4, 2)
				};
				return Color.FromArgb(255, int.Parse(pairs[0], System.Globalization.NumberStyles.AllowHexSpecifier), int.Parse(pairs[1], System.Globalization.NumberStyles.AllowHexSpecifier), int.Parse(pairs[2], System.Globalization.NumberStyles.AllowHexSpecifier));
			}
			else if (value.ToLower().StartsWith("#") && value.Length == 4)
			{
				value = value.Replace("#", "");
				string[] digits = new string[]
				{
					value.Substring(0, 1),
					value.Substring(1, 1),
					value.Substring(2, 1)
				};
				// Each short-form hex digit is multiplied by 17 to double it, so "#f80" gives 255,
				// 136, 0.
				return Color.FromArgb(255, 17 * int.Parse(digits[0], System.Globalization.NumberStyles.AllowHexSpecifier), 17 * int.Parse(digits[1], System.Globalization.NumberStyles.AllowHexSpecifier), 17 * int.Parse(digits[2], System.Globalization.NumberStyles.AllowHexSpecifier));
			}
			else
			{
				result = Color.FromName(value);
			}
		}
		catch
		{
		}
		// Rebuilding from R, G and B alone makes the result opaque. An unknown name gives black.
		return Color.FromArgb((int)result.R, (int)result.G, (int)result.B);
	}

	/// <summary>
	/// Matching is case-sensitive: "True" gives 1, "False" gives 2, and null or any other text
	/// gives 0.
	/// </summary>
	internal int ParseTriState(string value)
	{
		string text;
		if ((text = value) != null)
		{
			if (text == "True")
			{
				return 1;
			}
			if (text == "False")
			{
				return 2;
			}
		}
		return 0;
	}

	/// <summary>
	/// Uses the same mapping as ParseTriState.
	/// </summary>
	internal int ParseFlagValue(string value)
	{
		string text;
		if ((text = value) != null)
		{
			if (text == "True")
			{
				return 1;
			}
			if (text == "False")
			{
				return 2;
			}
		}
		return 0;
	}

	internal string NormalizeNewlines(string value)
	{
		// Only these four exact spellings become line breaks; any other case or spacing stays
		// unchanged.
		value = value.Replace("<br></br>", Environment.NewLine);
		value = value.Replace("<br />", Environment.NewLine);
		value = value.Replace("<br/>", Environment.NewLine);
		value = value.Replace("<BR/>", Environment.NewLine);
		return value;
	}

	private string RemoveMarkup(string value)
	{
		// Hyphens and percent signs are removed, not replaced, so "-50%" becomes "50".
		value = value.Replace("&nbsp;", "");
		value = value.Replace("&minus;", "");
		value = value.Replace("-", "");
		value = value.Replace("%", "");
		return value;
	}
}
