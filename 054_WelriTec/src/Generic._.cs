/*
 * Draws a run of text on a drawing surface, either as one string or one character at a time when
 * the run has letter spacing, small caps or a nonzero info.ᜀ. DrawText measures the text, strips
 * control characters and may halve the width of a lone symbol. For each piece it builds an
 * optional transform with CreateRotation and passes the text to the surface returned by ᜍ(), and
 * only when byr() is true. DrawLeader repeats a filler string across a clipped area, under
 * small-caps pieces and inside letter-spacing gaps. DrawLeader and CreateSmallCapsFont each have
 * one overload for System.Drawing fonts and one for __ndf9c5f253ebabc29df565b46 fonts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using WelriTec.Documents;

internal partial class LayoutTextRenderer : cj, IDisposable
{
	/// <summary>
	/// Returns the width measured for the whole text, halved for a flagged lone symbol. Letter
	/// spacing added in the per-character loop is not part of this value.
	/// </summary>
	private float DrawText(string text, sprᯮ info, __ndf9c5f253ebabc29df565b46 font, Color color, RectangleF bounds, StringFormat format, bool adjustSymbol)
	{
		float offset = 0f;
		float angle = 0f;
		// Fills angle from info, and angle then picks the rotation in CreateRotation.
		ᜀ(info, ref offset, ref angle);
		SizeF size;
		using (SolidBrush solidBrush = new SolidBrush(color))
		{
			// The text is measured before control characters are removed, so the size is that of
			// the text as passed in.
			size = ᜀ(text, font, format, info.ᜈ);
			text = RemoveControlChars(text);
			// Only a single character with adjustSymbol set is changed here. A width of 10 becomes
			// 5, and for characters matched by cp.ᜁ the left edge also moves from 100 to 95.
			if (text.Length == 1 && adjustSymbol)
			{
				if (cp.ᜁ(text[0]))
				{
					size.Width = size.Width / 2f;
					bounds.X -= size.Width;
				}
				else if (cp.ᜀ(text[0]))
				{
					size.Width = size.Width / 2f;
				}
			}
			float x = bounds.X;
			float y = bounds.Y;
			// Non-positive widths always take the single-string path below.
			if (size.Width > 0f && (info.ᜀ != 0 || info.ᜆ != 0f || info.ᜅ))
			{
				char[] chars = text.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					char c = chars[i];
					__ndf9c5f253ebabc29df565b46 charFont = font;
					string charText = c.ToString();
					SizeF charSize = ᜀ(charText, charFont, format, info.ᜈ);
					PointF location = ᜀ(new PointF(x, y), 0f, 0);
					// Lowercase letters and spaces are drawn in upper case with a font at 80%
					// size. A leader in the full font covers the piece. The top is lowered by the
					// ascent difference so the baselines line up: ascents of 12 and 9.6 lower the
					// piece by 2.4.
					if (info.ᜅ && (char.IsLower(c) || c == '\u00A0' || c == ' '))
					{
						charSize = ᜀ(charText, charFont, format, info.ᜅ);
						charText = charText.ToUpper();
						charFont = CreateSmallCapsFont(font);
						DrawLeader(font, color, new RectangleF(x, y, charSize.Width, bounds.Height), format);
						float left = x;
						float top = y;
						cm originalMetrics = ᜇ(font);
						double originalAscent = originalMetrics.ᜇ();
						cm scaledMetrics = ᜇ(charFont);
						location = ᜀ(new PointF(left, top + (float)(originalAscent - scaledMetrics.ᜇ())), 0f, 0);
					}
					// Both branches draw the same way, but when ᜅ(charText) is true the transform
					// also gets the per-character step with this character's height.
					if (ᜅ(charText))
					{
						if (byr())
						{
							__n09a6a8bc8ca10675202862c4 transform = CreateRotation(info, x, y, ref location, angle, true, charSize.Height);
							ᜍ().ᜀ(charText, charFont, color, location, charSize, transform, format);
						}
					}
					else if (byr())
					{
						__n09a6a8bc8ca10675202862c4 transform = CreateRotation(info, x, y, ref location, angle);
						ᜍ().ᜀ(charText, charFont, color, location, charSize, transform, format);
					}
					// The next character starts after this one's width plus info.ᜆ, and a leader
					// fills that gap.
					x += charSize.Width;
					if (info.ᜆ != 0f)
					{
						float spacing = info.ᜆ;
						DrawLeader(font, color, new RectangleF(x, y, spacing, bounds.Height), format);
						x += spacing;
					}
				}
			}
			else
			{
				// With a negative width and ᜊ() true, x moves right by the width's magnitude.
				if (size.Width < 0f && ᜊ())
				{
					x -= size.Width;
				}
				PointF location = ᜀ(new PointF(x, y), 0f, 0);
				if (byr())
				{
					__n09a6a8bc8ca10675202862c4 transform = CreateRotation(info, x, y, ref location, angle);
					ᜍ().ᜀ(text, font, color, location, size, transform, format);
				}
			}
		}
		return size.Width;
	}

	private string RemoveControlChars(string text)
	{
		// Only U+001F is stripped, and every occurrence of it is removed.
		char[] controlChars = new char[1]
		{
			'\u001F'
		};
		for (int i = 0; i < controlChars.Length; i++)
		{
			char value = controlChars[i];
			while (text.IndexOf(value) >= 0)
			{
				text = text.Remove(text.IndexOf(value), 1);
			}
		}
		char enSpace = '\u2002';
		// Each en space is replaced by the string returned from WelriTec.BookmarkStart.b.
		text = text.Replace(enSpace.ToString(), WelriTec.BookmarkStart.b("tkwjgamOrs$b`fppf$Dw_ef`F", 8));
		return text;
	}

	private __n09a6a8bc8ca10675202862c4 CreateRotation(sprᯮ info, float x, float y, ref PointF location, float angle)
	{
		return CreateRotation(info, x, y, ref location, angle, false, 0f);
	}

	/// <summary>
	/// Returns null when angle is 0. Only 90 and 270 set up steps on the transform, with origin
	/// info.ᜁ, or 0,0 when it is empty. When info.ᜁ is set, location is recomputed.
	/// </summary>
	private __n09a6a8bc8ca10675202862c4 CreateRotation(sprᯮ info, float x, float y, ref PointF location, float angle, bool perCharacter, float charHeight)
	{
		__n09a6a8bc8ca10675202862c4 transform = null;
		if (angle == 0f)
		{
			return transform;
		}
		transform = new __n09a6a8bc8ca10675202862c4();
		if (angle == 90f)
		{
			if (info.ᜁ.IsEmpty)
			{
				transform.ᜀ(0f, 0f);
				transform.ᜀ(angle);
				transform.ᜀ(0f, -ᜩ.Width);
			}
			else
			{
				float originX = info.ᜁ.X;
				float originY = info.ᜁ.Y;
				transform.ᜀ(originX, originY);
				transform.ᜀ(angle);
				transform.ᜀ(0f, -info.ᜁ.Width);
				location = ᜀ(info, x, y);
			}
		}
		else if (angle == 270f)
		{
			if (info.ᜁ.IsEmpty)
			{
				transform.ᜀ(0f, 0f);
				transform.ᜀ(angle);
				transform.ᜀ(0f, ᜩ.Height);
			}
			else
			{
				float originX = info.ᜁ.X;
				float originY = info.ᜁ.Y;
				transform.ᜀ(originX, originY);
				transform.ᜀ(angle);
				transform.ᜀ(-info.ᜁ.Height, 0f);
				location = ᜀ(info, x, y);
			}
		}
		// Only at 90 degrees does a per-character call add a reverse angle and a shift by
		// charHeight at (x, y).
		if (perCharacter && angle == 90f)
		{
			transform.ᜀ(x, y);
			transform.ᜀ(-angle);
			transform.ᜀ(-charHeight, 0f);
		}
		return transform;
	}

	private void DrawLeader(__ndf9c5f253ebabc29df565b46 font, Color color, RectangleF area, StringFormat format)
	{
		if (!byr())
		{
			return;
		}
		// The count of pieces is rounded up. An area 25 wide with pieces 10 wide needs 3 pieces,
		// and the clip cuts off the overflow.
		string text = ((font.ᜂ() & FontStyle.Underline) != 0) ? caa : bzz;
		SizeF sizeF = ᜀ(text, font, format);
		float width = sizeF.Width;
		float remainder = area.Width % width;
		int count = (int)(area.Width / width);
		if (remainder > 0f)
		{
			count = count + 1;
		}
		ᜍ().ᜀ();
		ᜍ().ᜀ(area);
		float x = area.X;
		for (int i = 0; i < count; i++)
		{
			ᜍ().ᜀ(text, font, color, x, area.Y, format);
			x += width;
		}
		ᜍ().ᜄ();
		ᜍ().ᜃ();
	}

	private void DrawLeader(Font font, Color color, RectangleF area, StringFormat format)
	{
		string text = font.Underline ? caa : bzz;
		SizeF sizeF = ᜁ(text, font, format);
		float width = sizeF.Width;
		float remainder = area.Width % width;
		int count = (int)(area.Width / width);
		if (remainder > 0f)
		{
			count = count + 1;
		}
		// The graphics state is saved so that the clip set for the area is undone once the pieces
		// are drawn.
		GraphicsState graphicsState = ᜐ().Save();
		ᜐ().SetClip(area);
		using (SolidBrush solidBrush = new SolidBrush(color))
		{
			float x = area.X;
			for (int i = 0; i < count; i++)
			{
				ᜐ().DrawString(text, font, solidBrush, x, area.Y, format);
				x += width;
			}
		}
		ᜐ().Restore(graphicsState);
	}

	private string DecodeBigEndianUnicode(byte[] data)
	{
		string result = "";
		result = Encoding.BigEndianUnicode.GetString(data);
		return result;
	}

	private Font CreateSmallCapsFont(Font font)
	{
		string name = font.Name;
		// The size is rounded to two decimals, so 11 becomes 8.8. Underline is dropped from the
		// smaller font.
		float emSize = (float)Math.Round((double)(font.Size * 0.8f), 2);
		FontStyle style = font.Style & ~FontStyle.Underline;
		return ᜁ(name, name, emSize, style);
	}

	private __ndf9c5f253ebabc29df565b46 CreateSmallCapsFont(__ndf9c5f253ebabc29df565b46 font)
	{
		string fontName = font.ᜀ();
		float emSize = (float)Math.Round((double)(font.ᜑ() * 0.8f), 2);
		FontStyle style = font.ᜂ() & ~FontStyle.Underline;
		return ᜀ(fontName, fontName, emSize, style);
	}

	internal void RenderParagraph(Paragraph paragraph, spr᪃ context)
	{
		// Nothing is rendered when paragraph or context is null.
		if (paragraph != null && context != null)
		{
			ᜀ(paragraph, paragraph.Format, context);
		}
	}
}
