/*
 * Holds one run of PDF text with its colour, style, size, spacing and a horizontal cursor, and
 * draws it onto a Canvas2 at the PageRenderer's current point. RenderLine hands the run to
 * Element.DrawGlyphs when Element reports IsLoaded, and otherwise uses the brush path. The brush
 * path gets a font from Element.GetOrCreateFont, then either draws the whole text in one piece or
 * draws it word by word and character by character. It advances CursorX after each piece, so later
 * pieces continue from there. Setting Caption takes a style from the raw operator text and then
 * stores a normalized form of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Spire.PdfViewer.SL.SLSystem.Drawing;
using Spire.PdfViewer.SL.Graphics;

using Color = System.Windows.Media.Color;
using FontStyle = Spire.PdfViewer.SL.SLSystem.Drawing.FontStyle;
using Matrix = System.Windows.Media.Matrix;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;

namespace Spire.PdfViewer.SL
{
    internal partial class TextElement
    {
		internal Color ColorValue;
		internal String CaptionValue;
		/// <summary>
		/// Used as an absolute value, both as the vertical offset above the current point and as
		/// the size passed to GetOrCreateFont; only DrawWithPageBrush looks at its sign.
		/// </summary>
		internal float BaselineValue;
		internal FontStyle StyleValue;
		internal String TextValue;
		internal float HeightValue;
		internal float IndentValue;
		internal float CharSpacingValue;
		/// <summary>
		/// Horizontal advance accumulated across drawing calls; nothing in this class resets it, so
		/// each drawn piece starts where the previous one ended.
		/// </summary>
		internal float CursorXValue;
		internal PdfTextRenderer ElementValue;

		internal TextElement(String A_0)
		{
			TextValue = A_0;
		}

		/// <summary>
		/// Removes every "(", splits before each "/" and rejoins the pieces with a space after
		/// each. The result is emptied if it holds " Tf\r" (the PDF set-font operator followed by a
		/// return) or is a lone space. Only the first of ")", "[", "]" found is then removed, and
		/// the result is trimmed. Example: "(Hi)/F1" becomes "Hi)/F1", then the pieces "Hi)" and
		/// "/F1", then "Hi) /F1 ", then "Hi /F1 ", and finally "Hi /F1".
		/// </summary>
		internal static string NormalizeText(string A_0)
		{
			string source = A_0;
			if (source.Contains("("))
			{
				source = source.Replace("(", "");
			}
			int count = 0;
			// Grows by one slot per split, and Array.Copy keeps the pieces already gathered.
			String[] temp = new String[1] { "" };
			for (int i = 0; i < source.Length; i++)
			{
				String check = source.Substring(i, 1);
				// A slash right after another slash stays in the current piece, so "//" starts
				// only one new piece; a slash at index 0 never splits, so no empty leading piece
				// is made.
				if ("/".Contains(check) && i > 0 && !"/".Contains(source[i - 1].ToString()))
				{
					count++;
					String[] tempT = new String[count + 1];
					Array.Copy(temp, 0, tempT, 0, count);
					temp = tempT;
				}
				temp[count] = temp[count] + check;
			}
			A_0 = string.Empty;
			String[] tempText = temp;
			for (int i = 0; i < tempText.Length; i++)
			{
				String tempTextTxt = tempText[i];
				A_0 = A_0 + tempTextTxt + " ";
			}
			if (A_0.Contains(" Tf\r"))
			{
				A_0 = string.Empty;
			}
			if (A_0 == " ")
			{
				A_0 = string.Empty;
			}
			if (A_0.Contains(")"))
			{
				A_0 = A_0.Replace(")", "");
			}
			else if (A_0.Contains("["))
			{
				A_0 = A_0.Replace("[", "");
			}
			else if (A_0.Contains("]"))
			{
				A_0 = A_0.Replace("]", "");
			}
			A_0 = A_0.Trim();
			return A_0;
		}

		/// <summary>
		/// Reads the PDF text rendering mode operator, testing Tr0, then Tr2, then Tr1; the first
		/// match wins, and if none is present Style keeps its previous value.
		/// </summary>
		internal void ApplyFontStyle(String A_0)
		{
			if (A_0.Contains("Tr0") == true)
			{
				this.Style = FontStyle.Regular;
			}
			else if (A_0.Contains("Tr2") == true)
			{
				this.Style = FontStyle.Bold;
			}
			else if (A_0.Contains("Tr1") == true)
			{
				this.Style = FontStyle.Italic;
			}
		}

		internal FontStyle Style
		{
			get
			{
				return StyleValue;
			}

			set
			{
				StyleValue = value;
			}
		}

		/// <summary>
		/// Widens the size to double for the XFont constructor.
		/// </summary>
		private XFont CreateFont(String A_0, float A_1, FontStyle A_2)
		{
			return new XFont(A_0, (double)A_1, A_2);
		}

		/// <summary>
		/// Both branches draw at the current point raised by the magnitude of Baseline; the glyph
		/// path leaves Baseline unchanged, while DrawWithBrush overwrites it with its absolute
		/// value.
		/// </summary>
		internal void RenderLine(Canvas2 A_0, PageRenderer A_1, bool A_2, PDFViewMode A_3)
		{
			float rotationAngle;
			Point textPoint;
			Point textPoints;
			Point textPoint1;
			if (Element.IsLoaded == true)
			{
				rotationAngle = Math.Abs(Baseline);
				textPoint = A_1.CurrentPoint;
				textPoints = A_1.CurrentPoint;
				// Example: current point (100, 500) with Baseline -12 draws at (100, 488).
				textPoint1 = new Point(textPoint.X, textPoints.Y - rotationAngle);
				Element.DrawGlyphs(A_1, this, A_0, new Point(textPoint1.X, textPoint1.Y));
			}
			else
			{
				this.DrawWithBrush(A_0, A_1, A_2);
			}
		}

		private void DrawWithBrush(Canvas2 A_0, PageRenderer A_1, bool A_2)
		{
			FontFace fontFormat;
			Point textPoint;
			Point textPoints;
			Point textPoint1;
			Matrix matrix;
			double MatrixValueForGraphicsScaling;
			double height;
			double spaceWidth;
			int wordCount;
			int rotation;
			String[] wordDescription;
			Size sizes;
			WPFStringFormat strFormat;
			WPFStringFormat strFormatSpace;

			// Stores the absolute value back, so later reads of Baseline on this element see a
			// non-negative number.
			Baseline = Math.Abs(Baseline);
			fontFormat = Element.GetOrCreateFont(Baseline);
			textPoint = A_1.CurrentPoint; textPoints = A_1.CurrentPoint;
			textPoint1 = new Point(textPoint.X, textPoints.Y - Baseline);

			matrix = A_0.GetTransform();
			// At a 90 or 270 degree rotation M11 is zero and the scale sits in M21, so the
			// magnitude of M21 is used instead.
			if (matrix.M11 != 0d)
			{
				MatrixValueForGraphicsScaling = matrix.M11;
			}
			else
			{
				MatrixValueForGraphicsScaling = Math.Abs(matrix.M21);
			}
			// The canvas scale is used only when Baseline is exactly 1. Example: Baseline 1 with
			// M11 2 gives height 2, while Baseline 12 gives height 1.
			if (Baseline == 1d)
			{
				height = MatrixValueForGraphicsScaling;
			}
			else
			{
				height = 1d;
			}

			// Fast path with no indent and no character spacing: the whole text is measured once
			// and drawn into one rectangle.
			if (Indent == 0f && CharSpacing == 0f)
			{
				strFormatSpace = new WPFStringFormat()
				{
					Alignment = WPFStringAlignment.Near,
					LineAlignment = WPFLineAlignment.Near,
					FormatFlags = WPFStringFormatFlags.FitBlackBox | WPFStringFormatFlags.NoWrap | WPFStringFormatFlags.LineLimit | WPFStringFormatFlags.NoClip
				};
				if (this.Text.StartsWith(CorelFixedText) || this.Text.EndsWith(CorelFixedText))
				{
					strFormatSpace.FormatFlags |= WPFStringFormatFlags.MeasureTrailingSpaces;
				}
				Size size = A_0.MeasureString(this.Text, fontFormat, strFormatSpace);
				// Height is applied as a percentage of the measured width. Example: measured width
				// 50, height 1 and Height 12 give an advance of 6.
				var width = Math.Abs(size.Width * (float)height / 100d * this.Height);
				// Measurement uses the raw Text but drawing uses the stripped text; the rectangle
				// is two units wider and taller than the measured size.
				A_0.DrawStringInRect(StripEscapes(this.Text), fontFormat, new SolidColorBrush(TextColor), new Rect(textPoint1.X, textPoint1.Y - height + 2d, width + 2d, size.Height + 2d), strFormatSpace);
				CursorX = CursorX + (float)width;
				return;
			}

			wordCount = 0;
			strFormat = new WPFStringFormat()
			{
				Alignment = WPFStringAlignment.Near,
				LineAlignment = WPFLineAlignment.Near,
				FormatFlags = WPFStringFormatFlags.FitBlackBox | WPFStringFormatFlags.NoWrap | WPFStringFormatFlags.LineLimit | WPFStringFormatFlags.NoClip
			};

			WPFStringFormat strFormatSpaces = new WPFStringFormat()
			{
				FormatFlags = WPFStringFormatFlags.MeasureTrailingSpaces
			};
			strFormatSpace = strFormatSpaces;

			// Splitting on single spaces turns repeated spaces into empty words, and each of them
			// still adds a word gap.
			wordDescription = StripEscapes(this.Text).Split(' ');
			// The width of CorelFixedText, measured with trailing spaces counted, becomes the base
			// gap between words.
			Size newSizes = A_0.MeasureString(CorelFixedText, fontFormat, strFormatSpace);
			spaceWidth = newSizes.Width;
			sizes = Size.Empty;
			foreach (String text in wordDescription)
			{
				if (CharSpacing == 0f)
				{
					sizes = A_0.MeasureString(text, fontFormat, strFormat);
					rotation = A_0.Rotation;
					// Rotation 0 moves right by CursorX, 90 moves down, 180 moves left with y
					// pushed below the point, and 270 moves up. Any other value draws nothing but
					// still advances CursorX.
					if (rotation == 0)
					{
						A_0.DrawString(text, fontFormat, new SolidColorBrush(TextColor), textPoint1.X + CursorX, textPoint1.Y - height + 2d, strFormat);
					}
					else if (rotation == 90)
					{
						if (A_0.GetTransform().M11 != 0d)
						{
							A_0.DrawString(text, fontFormat, new SolidColorBrush(TextColor), textPoint1.X + 5d, CursorX + textPoint1.Y - height + 2d, strFormat);
						}
						else
						{
							A_0.DrawString(text, fontFormat, new SolidColorBrush(TextColor), textPoint1.X + CursorX, textPoint1.Y - height + 2d, strFormat);
						}
					}
					else if (rotation == 180)
					{
						A_0.DrawString(text, fontFormat, new SolidColorBrush(TextColor), textPoint1.X - CursorX, textPoint1.Y + height - 2d, strFormat);
					}
					else if (rotation == 270)
					{
						A_0.DrawString(text, fontFormat, new SolidColorBrush(TextColor), textPoint1.X, textPoint1.Y - height + 2d - CursorX, strFormat);
					}
					// Advances by the measured width times height, without the Height percentage
					// used on the fast path.
					CursorX = CursorX + (float)sizes.Width * (float)height;
				}
				else
				{
					// With character spacing, each character is measured and drawn alone, and
					// CharSpacing is added after every character, the last one included.
					foreach (char textChar in text)
					{
						sizes = A_0.MeasureString(textChar.ToString(), fontFormat, strFormat);
						rotation = A_0.Rotation;
						if (rotation == 0)
						{
							A_0.DrawString(textChar.ToString(), fontFormat, new SolidColorBrush(TextColor), textPoint1.X + CursorX, textPoint1.Y - height + 2d, strFormat);
						}
						else if (rotation == 90)
						{
							if (A_0.GetTransform().M11 != 0d)
							{
								A_0.DrawString(textChar.ToString(), fontFormat, new SolidColorBrush(TextColor), textPoint1.X + 5d, CursorX + textPoint1.Y - height + 2d, strFormat);
							}
							else
							{
								A_0.DrawString(textChar.ToString(), fontFormat, new SolidColorBrush(TextColor), textPoint1.X + CursorX, textPoint1.Y - height + 2d, strFormat);
							}
						}
						else if (rotation == 180)
						{
							// Unlike the word case, the 180 degree character case offsets y by the
							// scaled character height plus 4.
							A_0.DrawString(textChar.ToString(), fontFormat, new SolidColorBrush(TextColor), textPoint1.X - CursorX, textPoint1.Y + sizes.Height * height + 4d, strFormat);
						}
						else if (rotation == 270)
						{
							A_0.DrawString(textChar.ToString(), fontFormat, new SolidColorBrush(TextColor), textPoint1.X, textPoint1.Y - height + 2d - CursorX, strFormat);
						}
						CursorX = CursorX + ((float)sizes.Width * (float)height + CharSpacing);
					}
				}
				wordCount++;
				// The gap goes only between words. Example: three words get two gaps of (Indent +
				// spaceWidth) * height.
				if (wordCount != wordDescription.Length)
				{
					CursorX = CursorX + (Indent + (float)spaceWidth) * (float)height;
				}
			}
		}

		/// <summary>
		/// Lays text out like DrawWithBrush but draws with the renderer's CurrentFont and
		/// CurrentBrush and has no rotation cases. Measuring still uses the font from
		/// GetOrCreateFont. Baseline is read as an absolute value without being written back.
		/// </summary>
		private void DrawWithPageBrush(Canvas2 A_0, PageRenderer A_1, bool A_2)
		{
			float rotationAngle;
			FontFace fontFormat;
			Point textPoint;
			Point textPoints;
			Point textPoint1;
			Matrix matrix;
			double spaceWidth;
			double MatrixValueForGraphicsScaling;
			double height;
			int wordCount;
			String[] sizes_0;
			Size sizes;
			WPFStringFormat strFormat;
			WPFStringFormat strFormatSpace;

			rotationAngle = Math.Abs(Baseline);
			fontFormat = Element.GetOrCreateFont(rotationAngle);
			textPoint = A_1.CurrentPoint; textPoints = A_1.CurrentPoint;
			textPoint1 = new Point(textPoint.X, textPoints.Y - rotationAngle);

			matrix = A_0.GetTransform();

			if (matrix.M11 != 0d)
			{
				MatrixValueForGraphicsScaling = matrix.M11;
			}
			else
			{
				MatrixValueForGraphicsScaling = Math.Abs(matrix.M21);
			}
			if (rotationAngle == 1d)
			{
				height = MatrixValueForGraphicsScaling;
			}
			else
			{
				height = 1d;
			}
			if (Baseline < 0f)
			{
				// The flip is not undone here, so it stays on A_0 for whatever is drawn
				// afterwards.
				A_0.Scale(-1d, -1d);
			}

			if (Indent == 0f && CharSpacing == 0f)
			{
				strFormatSpace = new WPFStringFormat()
				{
					Alignment = WPFStringAlignment.Near,
					LineAlignment = WPFLineAlignment.Near,
					FormatFlags = WPFStringFormatFlags.FitBlackBox | WPFStringFormatFlags.NoWrap | WPFStringFormatFlags.LineLimit | WPFStringFormatFlags.NoClip
				};
				if (this.Text.StartsWith(CorelFixedText) || this.Text.EndsWith(CorelFixedText))
				{
					strFormatSpace.FormatFlags |= WPFStringFormatFlags.MeasureTrailingSpaces;
				}
				sizes = A_0.MeasureString(this.Text, fontFormat, strFormatSpace);
				var width = Math.Abs(sizes.Width * (float)height / 100d * this.Height);
				// Draws at the current point without adding CursorX, unlike the word-by-word
				// branch below.
				A_0.DrawString(StripEscapes(this.Text), A_1.CurrentFont, A_1.CurrentBrush, textPoint1.X, textPoint1.Y - height + 2d);
				CursorX = CursorX + (float)width;
				return;
			}

			wordCount = 0;
			strFormat = new WPFStringFormat()
			{
				Alignment = WPFStringAlignment.Near,
				LineAlignment = WPFLineAlignment.Near,
				FormatFlags = WPFStringFormatFlags.FitBlackBox | WPFStringFormatFlags.NoWrap | WPFStringFormatFlags.LineLimit | WPFStringFormatFlags.NoClip
			};

			WPFStringFormat strFormatSpaces = new WPFStringFormat()
			{
				FormatFlags = WPFStringFormatFlags.MeasureTrailingSpaces
			};
			strFormatSpace = strFormatSpaces;

			sizes_0 = StripEscapes(this.Text).Split(' ');

			Size sizesCorelFixedText = A_0.MeasureString(CorelFixedText, fontFormat, strFormatSpace);
			spaceWidth = sizesCorelFixedText.Width;
			sizes = Size.Empty;
			foreach (String text in sizes_0)
			{
				if (CharSpacing == 0f)
				{
					sizes = A_0.MeasureString(text, fontFormat, strFormat);
					A_0.DrawString(text, A_1.CurrentFont, A_1.CurrentBrush, textPoint1.X + CursorX, textPoint1.Y - height + 2d);
					CursorX = CursorX + (float)sizes.Width * (float)height;
				}
				else
				{
					foreach (char textChar in text)
					{
						sizes = A_0.MeasureString(textChar.ToString(), fontFormat, strFormat);
						A_0.DrawString(textChar.ToString(), A_1.CurrentFont, A_1.CurrentBrush, textPoint1.X + CursorX, textPoint1.Y - height + 2d);
						CursorX = CursorX + ((float)sizes.Width * (float)height + CharSpacing);
					}
				}

				wordCount++;
				if (wordCount != sizes_0.Length)
				{
					CursorX = CursorX + (Indent + (float)spaceWidth) * (float)height;
				}
			}
		}

		/// <summary>
		/// Scans for each CorelFixedText and removes one of a doubled pair, then removes any that
		/// remain and all NUL characters. The doubling test compares one character with
		/// CorelFixedText, so it can match only when CorelFixedText is a single character.
		/// </summary>
		private String StripEscapes(String A_0)
		{
			int j = -1;

			String _return = A_0;
			while (true)
			{
				j = _return.IndexOf(CorelFixedText, j + 1);
				if (j < 0)
				{
					break;
				}
				// A match at the very end is deleted and the scan stops, since no next character
				// can be read.
				if (_return.Length <= j + 1)
				{
					_return = _return.Remove(j, 1);
					break;
				}
				String next = _return[j + 1].ToString();
				if (next == CorelFixedText)
				{
					_return = _return.Remove(j, 1);
				}
			}
			if (_return.Contains(CorelFixedText))
			{
				_return = _return.Replace(CorelFixedText, "");
			}
			if (_return.Contains("" + (Char)0))
			{
				_return = _return.Replace("" + (Char)0, string.Empty);
			}
			return _return;
		}

		internal Color TextColor
		{
			get
			{
				return ColorValue;
			}

			set
			{
				ColorValue = value;
			}
		}
		/// <summary>
		/// The style is taken from the raw value before NormalizeText discards the operator text;
		/// Text is not changed by setting Caption.
		/// </summary>
		internal String Caption
		{
			get { return CaptionValue; }
			set
			{
				ApplyFontStyle(value);
				CaptionValue = NormalizeText(value);
			}
		}
		internal float Baseline
		{
			get { return BaselineValue; }
			set { BaselineValue = value; }
		}

		internal String Text
		{
			get { return TextValue; }
			set { TextValue = value; }
		}
		internal float Height
		{
			get { return HeightValue; }
			set { HeightValue = value; }
		}
		internal float Indent
		{
			get { return IndentValue; }
			set { IndentValue = value; }
		}
		internal PdfTextRenderer Element
		{
			get { return ElementValue; }
			set { ElementValue = value; }
		}
		internal float CursorX
		{
			get { return CursorXValue; }
			set { CursorXValue = value; }
		}
		internal float CharSpacing
		{
			get { return CharSpacingValue; }
			set { CharSpacingValue = value; }
		}
	}
}
