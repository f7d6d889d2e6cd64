/*
 * Draws runs of text onto a drawing target, repeats a fill string across a clipped rectangle, and
 * builds rotation matrices for runs turned 90 or 270 degrees. DrawRunText measures the run, cleans
 * it with StripControlChars and takes a rotation angle from GetRotationOffset. It then draws the
 * run either whole or one character at a time, choosing a matrix from BuildTransform or
 * BuildRotatedTransform for each draw. DrawUnderlinedText and DrawFontRuns share the same
 * repeat-and-clip arithmetic, but they draw to different targets. Font helpers derive 80% size
 * variants, and RenderParagraph hands paragraph borders on to DrawParagraphBorders.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using WelriTec.Documents;

internal partial class FontResolver : DocumentLayouter, IDisposable
	{
		/// <summary>
		/// Returns the width the run takes up, which may be halved for punctuation. It is measured
		/// before control characters are stripped, so a removed character still counts toward the
		/// returned width.
		/// </summary>
		private float DrawRunText(string text, DrawState state, FontHandle font, Color color, RectangleF bounds, StringFormat format, bool compressPunctuation)
		{
			float offset = 0f;
			float angle = 0f;
			GetRotationOffset(state, ref offset, ref angle);
			SizeF size = MeasureTextWithWidth(text, font, format, state.esu);
			text = StripControlChars(text);
			// With compressPunctuation set, a single opening mark of width 12 becomes 6 wide and
			// starts 6 units further left. A closing mark keeps its start and only shrinks to 6.
			if (text.Length == 1 && compressPunctuation)
			{
				if (TextPunctuation.IsOpeningPunctuation(text[0]))
				{
					size.Width /= 2f;
					bounds.X -= size.Width;
				}
				else if (TextPunctuation.IsClosingPunctuation(text[0]))
				{
					size.Width /= 2f;
				}
			}
			float x = bounds.X;
			float y = bounds.Y;
			// The per-character path is taken only for a positive width and when at least one of
			// esm, ess or esr is set. Each character then advances x by its own measured width.
			if (size.Width > 0f && (state.esm != default(baa) || state.ess != 0f || state.esr))
			{
				char[] chars = text.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					char c = chars[i];
					FontHandle charFont = font;
					string charText = c.ToString();
					SizeF charSize = MeasureTextWithWidth(charText, charFont, format, state.esu);
					PointF position = RotatePointQuarter(new PointF(x, y), 0f, 0);
					// Lowercase letters, no-break spaces and spaces are upper-cased and drawn in
					// an 80% font. The first font's ascent minus the scaled font's ascent is added
					// to y, so both fonts share a baseline. The cell is filled by
					// DrawUnderlinedText first.
					if (state.esr && (char.IsLower(c) || c == '\u00a0' || c == ' '))
					{
						charSize = MeasureTextWithBreaks(charText, charFont, format, state.esr);
						charText = charText.ToUpper();
						charFont = CreateScaledTextFont(font);
						DrawUnderlinedText(font, color, new RectangleF(x, y, charSize.Width, bounds.Height), format);
						LineMetrics fontMetrics = emg(font);
						double ascent = fontMetrics.erp();
						LineMetrics scaledMetrics = emg(charFont);
						position = RotatePointQuarter(new PointF(x, y + (float)(ascent - scaledMetrics.erp())), 0f, 0);
					}
					// Single-byte text takes the variant that passes rotateBack with the character
					// height. It draws only when eic() is true, as the other branch does.
					if (IsSingleByteText(charText))
					{
						if (eic())
						{
							TransformMatrix matrix = BuildRotatedTransform(state, x, y, ref position, angle, true, charSize.Height);
							emk().hgh(charText, charFont, color, position, charSize, matrix, format);
						}
					}
					else if (eic())
					{
						TransformMatrix matrix = BuildTransform(state, x, y, ref position, angle);
						emk().hgh(charText, charFont, color, position, charSize, matrix, format);
					}
					x += charSize.Width;
					// A nonzero ess adds a filled gap of that width after every character,
					// including the last one.
					if (state.ess != 0f)
					{
						float spacing = state.ess;
						DrawUnderlinedText(font, color, new RectangleF(x, y, spacing, bounds.Height), format);
						x += spacing;
					}
				}
			}
			else
			{
				// When the width is negative and emv() is true, the start moves right by its
				// magnitude. For example, a width of -20 moves x by +20.
				if (size.Width < 0f && emv())
				{
					x -= size.Width;
				}
				PointF position = RotatePointQuarter(new PointF(x, y), 0f, 0);
				if (eic())
				{
					TransformMatrix matrix = BuildTransform(state, x, y, ref position, angle);
					emk().hgh(text, font, color, position, size, matrix, format);
				}
			}
			return size.Width;
		}

		/// <summary>
		/// Removes every U+001F character and turns each U+2002 into an ordinary space. A string
		/// containing neither comes back with the same content.
		/// </summary>
		private string StripControlChars(string text)
		{
			char c = '\u001f';
			char[] array = new char[1]
			{
				c
			};
			char[] removed = array;
			for (int i = 0; i < removed.Length; i++)
			{
				c = removed[i];
				while (text.IndexOf(c) >= 0)
				{
					text = text.Remove(text.IndexOf(c), 1);
				}
			}
			return text.Replace('\u2002'.ToString(), " ");
		}

		private TransformMatrix BuildTransform(DrawState state, float x, float y, ref PointF position, float angle)
		{
			return BuildRotatedTransform(state, x, y, ref position, angle, false, 0f);
		}

		/// <summary>
		/// Returns null at angle 0. Only 90 and 270 get steps, so any other nonzero angle yields a
		/// matrix with no steps applied. An empty esn uses blankSize as the offset; otherwise esn
		/// supplies the origin and offset, and position is realigned.
		/// </summary>
		private TransformMatrix BuildRotatedTransform(DrawState state, float x, float y, ref PointF position, float angle, bool rotateBack, float height)
		{
			TransformMatrix matrix = null;
			if (angle != 0f)
			{
				matrix = new TransformMatrix();
				if (angle == 90f)
				{
					if (state.esn.IsEmpty)
					{
						matrix.__n2c624232cdd221771294dfbb(0f, 0f);
						matrix.__n19581e27de7ced00ff1ce50b(angle);
						matrix.__n2c624232cdd221771294dfbb(0f, 0f - blankSize.Width);
					}
					else
					{
						float originX = state.esn.X;
						float originY = state.esn.Y;
						matrix.__n2c624232cdd221771294dfbb(originX, originY);
						matrix.__n19581e27de7ced00ff1ce50b(angle);
						matrix.__n2c624232cdd221771294dfbb(0f, 0f - state.esn.Width);
						position = GetAlignedPosition(state, x, y);
					}
				}
				else if (angle == 270f)
				{
					if (state.esn.IsEmpty)
					{
						matrix.__n2c624232cdd221771294dfbb(0f, 0f);
						matrix.__n19581e27de7ced00ff1ce50b(angle);
						matrix.__n2c624232cdd221771294dfbb(0f, blankSize.Height);
					}
					else
					{
						float originX = state.esn.X;
						float originY = state.esn.Y;
						matrix.__n2c624232cdd221771294dfbb(originX, originY);
						matrix.__n19581e27de7ced00ff1ce50b(angle);
						matrix.__n2c624232cdd221771294dfbb(0f - state.esn.Height, 0f);
						position = GetAlignedPosition(state, x, y);
					}
				}
				if (rotateBack && angle == 90f)
				{
					matrix.__n2c624232cdd221771294dfbb(x, y);
					matrix.__n19581e27de7ced00ff1ce50b(0f - angle);
					matrix.__n2c624232cdd221771294dfbb(0f - height, 0f);
				}
			}
			return matrix;
		}

		private void DrawUnderlinedText(FontHandle font, Color color, RectangleF bounds, StringFormat format)
		{
			if (!eic())
			{
				return;
			}
			// The fill string depends on the underline style bit. For bounds 25 wide and a string
			// 10 wide, 25/10 truncates to 2, and the remainder of 5 raises the count to 3. The
			// third copy is cut off by the clip.
			string text = ((font.__neb1e33e8a81b697b75855af6() & FontStyle.Underline) != 0) ? secondaryText : fallbackText;
			SizeF size = MeasureText(text, font, format);
			float width = size.Width;
			float remainder = bounds.Width % width;
			int count = (int)(bounds.Width / width);
			if (remainder > 0f)
			{
				count++;
			}
			// The clip set here lasts only for this loop, between the hgi and hgk/hgj calls.
			emk().hgi();
			emk().hgh(bounds);
			float x = bounds.X;
			for (int i = 0; i < count; i++)
			{
				emk().hgh(text, font, color, x, bounds.Y, format);
				x += width;
			}
			emk().hgk();
			emk().hgj();
		}

		private void DrawFontRuns(Font font, Color color, RectangleF bounds, StringFormat format)
		{
			string text = font.Underline ? secondaryText : fallbackText;
			SizeF size = MeasureTextWithFont(text, font, format);
			float width = size.Width;
			float remainder = bounds.Width % width;
			int count = (int)(bounds.Width / width);
			if (remainder > 0f)
			{
				count++;
			}
			// The Graphics state is saved before SetClip and restored after the loop, so the clip
			// does not leak to later drawing.
			GraphicsState gstate = enb().Save();
			enb().SetClip(bounds);
			using (SolidBrush brush = new SolidBrush(color))
			{
				float x = bounds.X;
				for (int i = 0; i < count; i++)
				{
					enb().DrawString(text, font, brush, x, bounds.Y, format);
					x += width;
				}
				enb().Restore(gstate);
			}
		}

		private string DecodeUtf16(byte[] data)
		{
			string text = "";
			text = Encoding.BigEndianUnicode.GetString(data);
			return text;
		}

		private Font CreateSmallFont(Font font)
		{
			string name = font.Name;
			// Rounds the scaled size to two decimals, so 10.5 becomes 8.4. The underline bit is
			// removed, and the other style bits are kept.
			float emSize = (float)Math.Round(font.Size * 0.8f, 2);
			FontStyle style = font.Style & ~FontStyle.Underline;
			return ResolveFont(name, name, emSize, style);
		}

		private FontHandle CreateScaledTextFont(FontHandle font)
		{
			string name = font.__n670671cd97404156226e5079();
			// Does the same as CreateSmallFont for a FontHandle, but gets the font through
			// LookupCachedFont rather than ResolveFont.
			float emSize = (float)Math.Round(font.__n7a61b53701befdae0eeeffae() * 0.8f, 2);
			FontStyle style = font.__neb1e33e8a81b697b75855af6() & ~FontStyle.Underline;
			return LookupCachedFont(name, name, emSize, style);
		}

		internal void RenderParagraph(Paragraph paragraph, LayoutItem item)
		{
			// A null paragraph or a null item draws nothing.
			if (paragraph != null)
			{
				if (item == null)
				{
					return;
				}
				DrawParagraphBorders(paragraph, paragraph.Format, item);
			}
		}
	}
