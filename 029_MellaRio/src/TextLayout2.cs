/*
 * Lays out one line of styled text segments and records the measured position of each piece. The
 * constructor first calls FindBreak, which adds up glyph advances against the available width
 * minus margins based on average digit width, and gets back the segment and character where the
 * line must end. It then removes the consumed segments from the caller's list, splitting the break
 * segment when needed, so the remainder is left for the next line. Along the way it tracks the
 * largest ascent and sums widths into x, and finally derives the scaled width, height and baseline
 * offset.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TextLayout2
{
	internal ArrayList Positions;
	internal float Spacing;
	internal float ScaledWidth;
	internal float ScaledHeight;
	internal float Descent;
	internal float Ascent;
	internal SizeF ContentSize;
	internal float Offset;

	private TextElement2 CreateTextElement(Segment2 segment, double[] scales)
	{
		// The token size is scaled by scales[1] and kept at 1 or more; subscript and superscript
		// text is then reduced to 80% of that size.
		float size = Math.Max(1f, segment.Token.IntegerSize() * (float)scales[1]);
		if (segment.Token.IsSubscript() || segment.Token.IsSuperscript())
		{
			size *= 0.8f;
		}
		FontCache font = FontCache.GetCached(segment.Token.FontName(), size, segment.Token.ToFontStyle());
		return new TextElement2(font.ToDescriptor(), Color.Black, new PointF(0f, 0f), segment.Text, segment.Token.IsSuperscript(), segment.Token.IsSubscript());
	}

	/// <summary>
	/// Returns value unchanged; scales is not read.
	/// </summary>
	internal static float ScaleValue(float value, double[] scales)
	{
		return value;
	}

	/// <summary>
	/// Mutates segments by removing what this line consumes. Needs range.Parent() to be non-null
	/// and scales to have at least two entries, because indexes 0 and 1 are read.
	/// </summary>
	internal TextLayout2(ArrayList segments, bool wrap, float availableWidth, ItemKind kind, CellRange4 range, double[] scales, float lineLimit)
	{
		FontInfo2 defaultFont = range.Parent().Rules();
		Positions = new ArrayList();
		int breakSegment = -1;
		int breakChar = -1;
		ContentSize = default(SizeF);
		TextMeasurer measurer = null;
		float descent = 0f;
		// A parent rotation of 255 is passed as vertical, which makes FindBreak break after each
		// character.
		bool broken = FindBreak(defaultFont, availableWidth, segments, wrap, range.Parent().Rotation() == 255, out breakSegment, out breakChar, out ContentSize, out descent, lineLimit);
		float x = 0f;
		float textWidth = 0f;
		float textUnits = 0f;
		// The splitting path runs only when a usable break exists and the cell is shrunk,
		// justified, or has rotation 255. Otherwise every segment is measured onto this one line.
		if (broken && breakChar >= 0 && breakSegment >= 0 && (range.Parent().IsShrunk() || range.Parent().VerticalAlignment() == ItemKind.Justify || range.Parent().Alignment() == ItemKind.Justify || range.Parent().Rotation() == 255))
		{
			for (int index = 0; index < breakSegment; index++)
			{
				// Always reads the head, because each iteration removes it, so index only counts
				// iterations up to breakSegment.
				Segment2 segment = (Segment2)segments[0];
				if (range.Parent().IsShrunk())
				{
					// For shrunk cells, leading whitespace is trimmed from the first segment when
					// not wrapping, unless the alignment is Distributed. Trailing whitespace is
					// trimmed from the segment just before the break. An empty char array trims
					// whitespace.
					if (index == 0 && !wrap)
					{
						if (range.Parent().Alignment() != ItemKind.Distributed)
						{
							segment.Text = segment.Text.TrimStart(new char[0]);
						}
					}
					else if (index == breakSegment - 1)
					{
						segment.Text = segment.Text.TrimEnd(new char[0]);
					}
				}
				if (segment.Text != null && segment.Text.Length > 0)
				{
					measurer = XlsWorkbookLoader.LoadSheetByName(segment.Token.FontName(), segment.Token.ToFontStyle(), false);
					float size = ScaleValue(segment.Token.IntegerSize(), scales);
					float ascent = measurer.GetAscent(size);
					if (Ascent < ascent)
					{
						Ascent = ascent;
					}
					if (segment.Token.IsSuperscript() || segment.Token.IsSubscript())
					{
						// Sub- and superscript widths use the same 0.6 factor FindBreak applies to
						// their advances.
						textWidth = measurer.MeasureTextWidth(segment.Text, size) * 0.6f;
						textUnits = measurer.TextWidthUnits(segment.Text, size) * 0.6f;
					}
					else
					{
						textWidth = measurer.MeasureTextWidth(segment.Text, size);
						textUnits = measurer.TextWidthUnits(segment.Text, size);
					}
					Positions.Add(new Position3D(segment, x, textWidth, textUnits));
					x += textWidth;
				}
				segments.RemoveAt(0);
			}
			// After the loop the list head is the segment containing the break, so the list must
			// still be non-empty here.
			Segment2 last = (Segment2)segments[0];
			if (last.Text == null || last.Text.Length <= 0)
			{
				segments.RemoveAt(0);
			}
			else if (breakChar == int.MaxValue)
			{
				measurer = XlsWorkbookLoader.LoadSheetByName(last.Token.FontName(), last.Token.ToFontStyle(), false);
				float size = ScaleValue(last.Token.IntegerSize(), scales);
				float ascent = measurer.GetAscent(size);
				if (Ascent < ascent)
				{
					Ascent = ascent;
				}
				last.Text = last.Text.TrimEnd(new char[0]);
				if (last.Token.IsSuperscript() || last.Token.IsSubscript())
				{
					textWidth = measurer.MeasureTextWidth(last.Text, size) * 0.6f;
					textUnits = measurer.TextWidthUnits(last.Text, size) * 0.6f;
				}
				else
				{
					textWidth = measurer.MeasureTextWidth(last.Text, size);
					textUnits = measurer.TextWidthUnits(last.Text, size);
				}
				x += textWidth;
				segments.RemoveAt(0);
			}
			else
			{
				// Splits at breakChar. For "hello world" with a break after the space, charIndex
				// is 6, so head becomes "hello" after trimming and last keeps "world" for the next
				// line. An empty remainder is removed.
				Segment2 head = new Segment2();
				head.Text = last.Text.Substring(0, breakChar);
				last.Text = last.Text.Substring(breakChar);
				last.Text = last.Text.TrimStart(new char[0]);
				head.Token = last.Token;
				head.Text = head.Text.TrimEnd(new char[0]);
				if (last.Text.Length == 0)
				{
					segments.Remove(last);
				}
				if (head.Text.Length != 0)
				{
					measurer = XlsWorkbookLoader.LoadSheetByName(head.Token.FontName(), head.Token.ToFontStyle(), false);
					float size = ScaleValue(last.Token.IntegerSize(), scales);
					float ascent = measurer.GetAscent(size);
					if (Ascent < ascent)
					{
						Ascent = ascent;
					}
					if (head.Token.IsSuperscript() || head.Token.IsSubscript())
					{
						textWidth = measurer.MeasureTextWidth(head.Text, size) * 0.6f;
						textUnits = measurer.TextWidthUnits(head.Text, size) * 0.6f;
					}
					else
					{
						textWidth = measurer.MeasureTextWidth(head.Text, size);
						textUnits = measurer.TextWidthUnits(head.Text, size);
					}
					Positions.Add(new Position3D(head, x, textWidth, textUnits));
					x += textWidth;
				}
			}
		}
		else
		{
			// Fills missing tokens with the default font. When the measurer's font file name does
			// not contain the requested name, the token takes the file name instead.
			for (int index = 0; index < segments.Count; index++)
			{
				Segment2 segment = (Segment2)segments[index];
				if (segment.Token == null)
				{
					segment.Token = defaultFont;
				}
				measurer = XlsWorkbookLoader.LoadSheetByName(segment.Token.FontName(), segment.Token.ToFontStyle(), false);
				if (!measurer.FontFileName.Contains(segment.Token.FontName()))
				{
					segment.Token.SetFontName(measurer.FontFileName);
				}
				float size = ScaleValue(segment.Token.IntegerSize(), scales);
				float ascent = measurer.GetAscent(size);
				if (Ascent < ascent)
				{
					Ascent = ascent;
				}
				if (segment.Token.IsSuperscript() || segment.Token.IsSubscript())
				{
					textWidth = measurer.MeasureTextWidth(segment.Text, size) * 0.6f;
					textUnits = measurer.TextWidthUnits(segment.Text, size) * 0.6f;
				}
				else
				{
					textWidth = measurer.MeasureTextWidth(segment.Text, size);
					textUnits = measurer.TextWidthUnits(segment.Text, size);
				}
				Positions.Add(new Position3D(segment, x, textWidth, textUnits));
				// Advances x by the mean of width and width units. For example, width 40 and units
				// 50 give 45, unlike the splitting path, which adds the width alone.
				x += (textWidth + textUnits) / 2f;
			}
			// Every segment is consumed on this path.
			segments.RemoveRange(0, segments.Count);
		}
		// Height is converted by 72/96, pixels to points at 96 DPI, then scaled by scales[1].
		// Width is scaled by scales[0].
		ScaledHeight = ContentSize.Height * 72f / 96f * (float)scales[1];
		ScaledWidth = x * (float)scales[0];
		// Adds half the gap between the height in points and the largest descent. For example,
		// height 20 gives 15, and with a descent of 3 the ascent grows by 6.
		Ascent += (ContentSize.Height / 1.33333f - descent) / 2f;
	}

	public static int MeasureStringWidth(string fontName, int size, FontStyle style)
	{
		int dpi = 96;
		// Converts points to pixels at 96 DPI with rounding. For size 11: (21120 + 720) / 1440 =
		// 15. The negation on the next line is undone by Math.Abs.
		int pixelSize = (size * 20 * dpi + 720) / 1440;
		pixelSize = ~pixelSize + 1;
		int[] widths = new int[10];
		TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(fontName, style, false);
		// Renders the digits '0' to '9' and keeps each glyph width.
		for (int code = 48; code < 58; code++)
		{
			GlyphInfo glyph = measurer.RenderGlyph(Math.Abs(pixelSize), (char)code, size);
			widths[code - 48] = glyph.Width;
		}
		int total = 0;
		for (int index = 0; index < 10; index++)
		{
			total += widths[index];
		}
		// Rounds the average up, then divides by 4 rounding up. For a total of 75: 84 / 10 = 8,
		// then 11 / 4 = 2.
		int average = (total + 9) / 10;
		return (average + 3) / 4;
	}

	/// <summary>
	/// Returns true when the line must break, giving the break segment and character through the
	/// out parameters. Size is the width used and the tallest line height, and maxDescent is the
	/// largest font descent seen.
	/// </summary>
	private bool FindBreak(FontInfo2 defaultFont, float maxWidth, ArrayList segments, bool wrap, bool vertical, out int segmentIndex, out int charIndex, out SizeF size, out float maxDescent, float lineLimit)
	{
		float width = 0f;
		float height = 0f;
		int charCount = -1;
		int breakChar = -1;
		int breakSegment = -1;
		int breakCharCount = -1;
		float breakWidth = 0f;
		charIndex = -1;
		segmentIndex = -1;
		size = default(SizeF);
		maxDescent = 0f;
		// With no segments the margins stay at 1. Otherwise both come from the first segment's
		// digit width, and the right margin is one larger.
		int leftMargin = 1;
		int rightMargin = 1;
		if (segments.Count > 0)
		{
			Segment2 first = (Segment2)segments[0];
			if (first.Token == null)
			{
				first.Token = defaultFont;
			}
			leftMargin = MeasureStringWidth(first.Token.FontName(), first.Token.IntegerSize(), first.Token.ToFontStyle());
			rightMargin = MeasureStringWidth(first.Token.FontName(), first.Token.IntegerSize(), first.Token.ToFontStyle()) + 1;
		}
		for (int index = 0; index < segments.Count; index++)
		{
			Segment2 current = (Segment2)segments[index];
			segmentIndex++;
			if (current.Token == null)
			{
				current.Token = defaultFont;
			}
			TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(current.Token.FontName(), current.Token.ToFontStyle(), false);
			float descent = measurer.ScaledDescent(current.Token.IntegerSize());
			if (maxDescent < descent)
			{
				maxDescent = descent;
			}
			// Line height comes from measuring the tag string in each segment's font, and the
			// tallest one wins.
			Size textSize = TextMeasurer.MeasureString(current.Token.FontName(), current.Token.IntegerSize(), "'Word_Table_Tag'", current.Token.ToFontStyle());
			float textHeight = textSize.Height;
			if (height < textHeight)
			{
				height = textHeight;
			}
			// An explicit line-break segment ends the line at once with width 1 and charIndex 0.
			if (current.Limit == BorderStyle2.LineBreak)
			{
				size.Width = 1f;
				size.Height = height;
				charIndex = 0;
				return true;
			}
			// Strips the tag placeholder from the segment's own text before any characters are
			// measured.
			current.Text = current.Text.Replace("'Word_Table_Tag'", "");
			int position = 0;
			while (position < current.Text.Length)
			{
				charCount++;
				char ch = current.Text[position];
				float fontSize = current.Token.IntegerSize();
				float advance = measurer.GlyphAdvance(ch, fontSize);
				if (current.Token.IsSubscript() || current.Token.IsSuperscript())
				{
					advance *= 0.6f;
				}
				// In horizontal text, the latest '-', '/' or space is remembered as the preferred
				// break point.
				if (!vertical && (ch == '-' || ch == '/' || ch == ' ') && breakCharCount < charCount)
				{
					breakSegment = segmentIndex;
					breakChar = position;
					breakWidth = width;
					breakCharCount = charCount;
				}
				bool breakHere = false;
				// At a segment's last character, overflow still breaks if lineLimit fits two line
				// heights. Otherwise it breaks only when the full maxWidth is exceeded, ignoring
				// the margins.
				if (width + advance > maxWidth - leftMargin - rightMargin || (vertical && charCount > 0))
				{
					if (position != current.Text.Length - 1)
					{
						breakHere = true;
					}
					else if (lineLimit >= height * 2f)
					{
						breakHere = true;
					}
					else
					{
						breakHere = !(width + advance <= maxWidth);
					}
				}
				if (!breakHere)
				{
					width += advance;
					position++;
					continue;
				}
				// Overflow at a segment's first character puts the break at the end of the
				// previous segment. With no previous segment it returns false with charIndex 0.
				if (position == 0)
				{
					segmentIndex--;
					if (segmentIndex >= 0)
					{
						charIndex = ((Segment2)segments[segmentIndex]).Text.Length;
						size.Width = width;
						size.Height = height;
						return true;
					}
					charIndex = 0;
					size.Width = width;
					size.Height = height;
					return false;
				}
				// Breaks one past the remembered separator so the separator stays on this line,
				// and reports the width measured up to it.
				if (breakCharCount >= 0)
				{
					segmentIndex = breakSegment;
					charIndex = breakChar + 1;
					size.Width = breakWidth;
					size.Height = height;
					return true;
				}
				if (segmentIndex > 0 && segments.Count < 2)
				{
					segmentIndex--;
					charIndex = int.MaxValue;
					size.Width = width;
					size.Height = height;
					return true;
				}
				// With no separator, a hard break happens at the current character, which moves to
				// the next line.
				if (segmentIndex >= 0)
				{
					charIndex = position;
				}
				size.Width = width;
				size.Height = height;
				return true;
			}
		}
		// Reached when everything fits, so no break is reported and the full measured width is
		// returned.
		size.Width = width;
		size.Height = height;
		return false;
	}
}
