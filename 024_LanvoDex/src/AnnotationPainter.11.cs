/*
 * Reads style settings from strings: color text becomes an opaque Color, and keywords become the
 * codes 0, 1 or 2. It also rewrites text by running chained replacements of decoded strings, and
 * measures a glyph by rendering it to a bitmap and scanning the pixels for ink. The methods share
 * no state and need no call order.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;

internal partial class AnnotationPainter
	{
		/// <summary>
		/// Renders the character in black on a white square whose side is twice style.ᜄ, then
		/// returns the x of the rightmost column that holds any non-white pixel. Columns are
		/// scanned from right to left, each one from bottom to top. For example, ᜄ = 10 gives a
		/// 20×20 bitmap and x runs from 19 down to 0. A glyph with no ink returns the full width,
		/// and any exception returns 0.
		/// </summary>
		private static float MeasureCharBounds(char character, TextStyle3 style)
		{
			float result;
			try
			{
				// A space leaves no ink, so the scan would return the full width; it is answered
				// with ᜄ instead.
				if (character == ' ')
				{
					return style.ᜄ;
				}
				float num3 = style.ᜄ * 2f;
				float num4 = num3;
				RectangleF layoutRectangle = new RectangleF(0f, 0f, num3, num4);
				
				Bitmap bitmap = new Bitmap(Convert.ToInt32(Math.Truncate(Convert.ToDouble(num3))), Convert.ToInt32(Math.Truncate(Convert.ToDouble(num4))), PixelFormat.Format24bppRgb);
				Graphics graphics = Graphics.FromImage(bitmap);
				
				graphics.FillRectangle(Brushes.White, layoutRectangle);
				graphics.DrawString(character.ToString(), new Font(style.ᜁ, style.ᜄ * DefaultOpacity), Brushes.Black, new PointF(0f, 0f));
				
				graphics.DrawImageUnscaled(bitmap, 0, 0);
				for (int x = Convert.ToInt32(Math.Truncate(Convert.ToDouble(num3 - 1f))); x >= 0; x--)
				{
					for (int y = Convert.ToInt32(Math.Truncate(Convert.ToDouble(num4 - 1f))); y >= 0; y--)
					{
						Color pixel = bitmap.GetPixel(x, y);
						if (pixel.R < 255 || pixel.G < 255 || pixel.B < 255)
						{
							return (float)x;
						}
					}
				}
				result = num3;
			}
			catch (Exception)
			{
				result = 0f;
			}
			return result;
		}

		internal Color ParseColor(string A_0)
		{
			// This stays Transparent if every branch throws before assigning it.
			Color result = Color.Transparent;
			int num = 17;
			// A_0 must not be null, because this ToLower runs outside the try. A match returns
			// Transparent with alpha 0, the only path that is not forced opaque at the end.
			if (A_0.ToLower() == PdfNamedAction.b("", num))
			{
				return Color.Transparent;
			}
			try
			{
				if (A_0.ToLower().StartsWith(PdfNamedAction.b("", num)))
				{
					A_0 = A_0.Replace(PdfNamedAction.b("", num), "");
					if (A_0.ToLower().EndsWith(PdfNamedAction.b("", num)))
					{
						A_0 = A_0.Replace(PdfNamedAction.b("", num), "");
					}
					string[] array = A_0.Split(new string[]
					{
						PdfNamedAction.b("", num)
					}, StringSplitOptions.RemoveEmptyEntries);
					// Takes three components split by a decoded separator and reads them as
					// decimal; fewer than three parts throws, and the catch swallows it.
					result = Color.FromArgb(255, Convert.ToInt32(array[0]), Convert.ToInt32(array[1]), Convert.ToInt32(array[2]));
				}
				else if (A_0.ToLower().StartsWith(PdfNamedAction.b("", num)) && A_0.Length == 7)
				{
					A_0 = A_0.Replace(PdfNamedAction.b("", num), "");
					string[] array3 = new string[]
					{
						A_0.Substring(0, 2),
						A_0.Substring(2, 2),
						A_0.Substring(4, 2)
					};
					// Each pair is read as hex, so pairs 1A, FF and 00 give 26, 255 and 0.
					result = Color.FromArgb(255, int.Parse(array3[0], NumberStyles.AllowHexSpecifier), int.Parse(array3[1], NumberStyles.AllowHexSpecifier), int.Parse(array3[2], NumberStyles.AllowHexSpecifier));
				}
				else if (A_0.ToLower().StartsWith(PdfNamedAction.b("", num)) && A_0.Length == 4)
				{
                    A_0 = A_0.Replace(PdfNamedAction.b("", num), "");
					string[] array2 = new string[]
					{
						A_0.Substring(0, 1),
						A_0.Substring(1, 1),
						A_0.Substring(2, 1)
					};
					// Multiplying by 17 repeats each hex digit, so F gives 255 and 8 gives 136.
					result = Color.FromArgb(255, 17 * int.Parse(array2[0], NumberStyles.AllowHexSpecifier), 17 * int.Parse(array2[1], NumberStyles.AllowHexSpecifier), 17 * int.Parse(array2[2], NumberStyles.AllowHexSpecifier));
				}
				else
				{
					// An unknown name yields a Color whose components are all zero.
					result = Color.FromName(A_0);
				}
			}
			catch
			{
			}
			// Rebuilds the color with alpha 255, so the Transparent left by a failed parse becomes
			// opaque white and an unknown name becomes opaque black.
			return Color.FromArgb((int)result.R, (int)result.G, (int)result.B);
		}

		/// <summary>
		/// Matches exactly, with case, against three decoded keywords that give 0, 1 or 2; null or
		/// any other string gives 0.
		/// </summary>
		internal int ParseDirection(string A_0)
		{
			string a = A_0;
			if (a == null)
			{
				return 0;
			}
			int num = 9;
			if (a == PdfNamedAction.b("", num))
			{
				return 0;
			}
			if (a == PdfNamedAction.b("", num))
			{
				return 1;
			}
			if (a == PdfNamedAction.b("", num))
			{
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// Uses the same scheme as ParseDirection with a different set of decoded keys.
		/// </summary>
		internal int ParseMode(string A_0)
		{
			string a = A_0;
			if (a == null)
			{
				return 0;
			}
			int num = 16;
			if (a == PdfNamedAction.b("", num))
			{
				return 0;
			}
			if (a == PdfNamedAction.b("", num))
			{
				return 1;
			}
			if (a == PdfNamedAction.b("", num))
			{
				return 2;
			}
			return 0;
		}

		internal string NormalizeNewlines(string A_0)
		{
			string text = A_0;
			// The replacements run in sequence, so each one sees the output of the one before.
			text = text.Replace(PdfNamedAction.b("", 13), Environment.NewLine);
			text = text.Replace(PdfNamedAction.b("", 13), Environment.NewLine);
			text = text.Replace(PdfNamedAction.b("", 13), Environment.NewLine);
			text = text.Replace(PdfNamedAction.b("", 13), Environment.NewLine);
			return text;
		}

		private string StripMarkers(string A_0)
		{
			string text2 = A_0;
			// Each decoded string is removed wherever it occurs, in the order written.
			text2 = text2.Replace(PdfNamedAction.b("", 4), "");
			text2 = text2.Replace(PdfNamedAction.b("", 4), "");
			text2 = text2.Replace(PdfNamedAction.b("", 4), "");
			text2 = text2.Replace(PdfNamedAction.b("", 4), "");
			return text2;
		}
	}
