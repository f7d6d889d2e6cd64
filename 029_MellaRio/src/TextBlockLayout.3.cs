/*
 * Lays out a list of styled text runs inside a rectangle and draws them on a Canvas, wrapping,
 * aligning and baseline-matching runs that use different fonts. Render drives a fixed sequence,
 * and the list passed in is changed in place. First fixStrings cuts runs into Text, Space and
 * LineBreak pieces and measures each one. SpliteRectangle gives each piece Bounds on successive
 * lines, AlignHorizontally and AlignVertically shift the Text runs, and AdjustBaselines lines up
 * mixed font sizes. Each step reads the Size and Bounds the step before it wrote, and grap must be
 * set before any measuring happens.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio.Core.Converter.Spreadsheet;

/// <summary>
/// Draws spray string with font distinction
/// </summary>
internal class TextBlockLayout
{
	/// <summary>
	/// the interface for drawing
	/// </summary>
	Canvas grap;
	/// <summary>
	/// the rectangle to fill the string
	/// </summary>
	RectangleF rect;
	/// <summary>
	/// the alignment settings of the string
	/// </summary>
	StringFormatSettings sFormat;
	/// <summary>
	/// the default font
	/// </summary>
	Font ft;
	/// <summary>
	/// space between lines
	/// </summary>
	float SpaceBetweenLines;
	/// <summary>
	/// the multiple of sizing shaped text
	/// </summary>
	float wdtimes, hgtimes;
	/// <summary>
	/// text run collection
	/// </summary>
	ArrayList strings;

	/// <summary>
	/// Uses no scaling (both multiples 1).
	/// </summary>
	public TextBlockLayout(RectangleF r, StringFormatSettings format, ArrayList strings, Font defaultFt)
		: this(r, format, strings, defaultFt, 1f, 1f)
	{

	}
	/// <summary>
	/// hMultiple becomes wdtimes and vMultiple becomes hgtimes. The strings list is kept by
	/// reference, and Render edits it.
	/// </summary>
	public TextBlockLayout(RectangleF r, StringFormatSettings format, ArrayList strings, Font defaultFt, float hMultiple, float vMultiple)
	{
		rect = r;
		sFormat = format;
		this.strings = strings;
		ft = defaultFt;
		wdtimes = hMultiple;
		hgtimes = vMultiple;
	}
	/// <summary>
	/// execute draw
	/// </summary>
	/// <param name="g"></param>
	public void Render(Canvas g)
	{
		grap = g;
		SizeF sz = grap.MeasureString(ExcelStyle.CellsColor.b("", 2), ft);
		SpaceBetweenLines = sz.Height * hgtimes;
		// An empty or negative rectangle draws nothing, and this check runs before the list is
		// looked at.
		if (!CorrectDrawRange())
			return;
		if (strings == null || strings.Count <= 0)
			return;//Do Nothing
		// The order matters: layout needs the sizes from fixStrings, and both alignments and the
		// baseline step read the Bounds that SpliteRectangle assigns.
		fixStrings(strings);
		SpliteRectangle(strings);
		if (sFormat.HorizontalAlignment != StringAlignment.Near)
			AlignHorizontally(strings, sFormat.HorizontalAlignment == StringAlignment.Center);
		if (sFormat.VerticalAlignment != StringAlignment.Near)
			AlignVertically(strings, sFormat.VerticalAlignment == StringAlignment.Center);
		AdjustBaselines(strings);
		// The clip starts 4 units left of the rectangle but keeps its width, so its right edge is
		// also 4 units left of rect.Right.
		RectangleF clip = new RectangleF(rect.X - 4f, rect.Y, rect.Width, rect.Height);
		grap.SetClip(clip);
		foreach (TextLabel3 sdt in strings)
		{
			// Only Text runs are drawn; Space and LineBreak runs only take up room during layout.
			if (sdt.Alignment == RunKind.Text)
			{
				Font fontForMesstr = sdt.Font;
				int emSize_i = FontHeightToInt(fontForMesstr);
				float cellAscent = emSize_i * fontForMesstr.FontFamily.GetCellAscent(fontForMesstr.Style) / fontForMesstr.FontFamily.GetEmHeight(fontForMesstr.Style);
				float cellDescent = emSize_i * fontForMesstr.FontFamily.GetCellDescent(fontForMesstr.Style) / fontForMesstr.FontFamily.GetEmHeight(fontForMesstr.Style);
				float lineSpacing = emSize_i * fontForMesstr.FontFamily.GetLineSpacing(fontForMesstr.Style) / fontForMesstr.FontFamily.GetEmHeight(fontForMesstr.Style);
				// Each run is moved left by its own font's leading (line spacing minus ascent
				// minus descent), scaled by the rounded font height, before it is drawn with the
				// typographic format.
				sdt.Bounds.X -= lineSpacing - cellAscent - cellDescent;
				StringFormat sFormat_new = new StringFormat(StringFormat.GenericTypographic);
				grap.DrawString(sdt.Text, sdt.Font, new SolidBrush(sdt.ForeColor), sdt.Bounds.Location, sFormat_new);
			}
		}
		grap.ResetClip();
	}
	/// <summary>
	/// check whether the rectangle is not empty
	/// </summary>
	/// <returns></returns>
	bool CorrectDrawRange()
	{
		if (rect.Height <= 0 || rect.Width <= 0)
			return false;
		return true;
	}
	/// <summary>
	/// split the runs at line breaks and spaces, then measure every run
	/// </summary>
	/// <param name="strings"></param>
	void fixStrings(ArrayList strings)
	{
		// First pass: each run whose text the pattern splits into more than one piece is replaced
		// by Text runs for the non-empty pieces, with a LineBreak run between each pair of
		// neighbouring pieces. Adjacent matches therefore give back-to-back LineBreak runs.
		Regex re = new Regex(ExcelStyle.CellsColor.b("", 10));
		// first tradition
		for (int i = 0; i < strings.Count; i++)
		{
			TextLabel3 strd = (TextLabel3)strings[i];
			string[] strs = re.Split(strd.Text);
			if (strs.Length <= 1)
				continue;
			for (int j = 0; j < strs.Length; j++)
			{
				if (strs[j] != "")
				{
					// Inserting at i and then stepping i keeps the original run just after the new
					// ones, so the RemoveAt below deletes it. For pieces "ab" and "cd" the list
					// becomes Text "ab", LineBreak, Text "cd".
					strings.Insert(i, new TextLabel3(strs[j], strd.Font, strd.ForeColor, RunKind.Text));
					i++;
				}
				if (j != strs.Length - 1)
				{
					strings.Insert(i, new TextLabel3("", strd.Font, strd.ForeColor, RunKind.LineBreak));
					i++;
				}
			}
			strings.RemoveAt(i);
			// Steps back so the loop resumes right after the inserted runs, which are not scanned
			// again.
			i--;
		}
		// second tradition
		Regex re2 = new Regex(ExcelStyle.CellsColor.b("", 10));
		// Second pass: the text before each match becomes a Text run, the match itself becomes a
		// Space run, and any non-empty text after the last match becomes a final Text run. The
		// original run is then removed in the same way as in the first pass.
		for (int i = 0; i < strings.Count; i++)
		{
			TextLabel3 strr = (TextLabel3)strings[i];
			MatchCollection matches = re2.Matches(strr.Text);
			if (matches.Count <= 0)
				continue;
			int start = 0;
			for (int j = 0; j < matches.Count; j++)
			{
				if (matches[j].Index > start)
				{
					string before = strr.Text.Substring(start, matches[j].Index - start);
					strings.Insert(i, new TextLabel3(before, strr.Font, strr.ForeColor, RunKind.Text));
					i++;
				}
				strings.Insert(i, new TextLabel3(matches[j].Value, strr.Font, strr.ForeColor, RunKind.Space));
				i++;
				start = matches[j].Index + matches[j].Value.Length;
				// start <= Length - 1 holds only when characters remain after the last match.
				if (j == matches.Count - 1 && start <= strr.Text.Length - 1)
				{
					string after = strr.Text.Substring(start, strr.Text.Length - start);
					strings.Insert(i, new TextLabel3(after, strr.Font, strr.ForeColor, RunKind.Text));
					i++;
				}
			}
			strings.RemoveAt(i);
			i--;
		}
		// Every run is measured, and the size is scaled by the multiples. A LineBreak run has
		// empty text, so a fixed pattern string is measured to give it a height.
		for (int i = 0; i < strings.Count; i++)
		{
			TextLabel3 str = (TextLabel3)strings[i];
			SizeF size;
			if (str.Alignment == RunKind.LineBreak)
				size = GetSize(ExcelStyle.CellsColor.b("", 10), str.Font);
			else
				size = GetSize(str.Text, str.Font);
			size.Width *= wdtimes;
			size.Height *= hgtimes;
			str.Size = size;
		}
	}
	/// <summary>
	/// apply a font description made of a name and style words
	/// </summary>
	void ApplyFontDescription(ExcelFont font, string description)
	{
		// Text before the first comma is the font name, and space-separated words after it turn
		// bold and strikeout on or off. Without a comma the whole description is the name.
		int comma = description.IndexOf(',');
		if (comma == -1)
		{
			font.SetFontName(description);
			return;
		}
		font.SetFontName(description.Substring(0, comma));
		description = description.Substring(comma + 1);
		string[] words = description.Split(new char[] { ' ' });
		foreach (string word in words)
		{
			if (word == null)
				continue;
			if (word == ExcelStyle.CellsColor.b("", 3) || word == ExcelStyle.CellsColor.b("", 3))
			{
				font.SetBold(true);
			}
			else if (word == ExcelStyle.CellsColor.b("", 3) || word == ExcelStyle.CellsColor.b("", 3))
			{
				font.SetStrikeout(true);
			}
			else if (word == ExcelStyle.CellsColor.b("", 3) || word == ExcelStyle.CellsColor.b("", 3))
			{
				font.SetStrikeout(false);
				font.SetBold(false);
			}
		}
	}
	/// <summary>
	/// split the string which can be contained in width
	/// </summary>
	/// <param name="s"></param>
	/// <param name="width"></param>
	/// <param name="f"></param>
	/// <returns></returns>
	string[] Split(string s, float width, Font f)
	{
		// Returns the longest prefix of s that fits in width, followed by the rest. Null, empty
		// and single-character input return at once, without any measuring.
		if (s == null || s.Length < 1)
			return new string[] { "", "" };
		string[] result = new string[2];
		if (s.Length == 1)
			return new string[] { s, "" };
		// The prefix grows one character at a time. With width set so "abc" fits and "abcd" does
		// not, the result is {"abc", "d"}. If the first character alone is too wide, the prefix is
		// "" and the rest is the whole string.
		for (int length = 1; length <= s.Length; length++)
		{
			string t = s.Substring(0, length);
			SizeF sz = GetSize(t, f);
			if (sz.Width > width)
			{
				result[0] = s.Substring(0, length - 1);
				result[1] = s.Substring(length - 1);
				return result;
			}
		}
		return result;
	}
	SizeF GetSize(string s, Font ft)
	{
		// The layout size is int.MaxValue on both axes, so the text is measured without wrapping.
		return BrushFactory2.MeasureString(grap, s, ft, new SizeF(int.MaxValue, int.MaxValue));
	}
	/// <summary>
	/// place every run inside the rectangle
	/// </summary>
	/// <param name="stringattrs"></param>
	void SpliteRectangle(ArrayList stringattrs)
	{
		// curPoint is the pen position. Height is the tallest run placed on the current line, and
		// float.MinValue means the line is still empty, in which case a wrap advances by
		// SpaceBetweenLines or the break's own height.
		PointF curPoint = rect.Location;
		float Height = float.MinValue;
		for (int i = 0; i < stringattrs.Count; i++)
		{
			TextLabel3 str = (TextLabel3)stringattrs[i];
			// Room left on the current line.
			float strWidth = rect.Right - curPoint.X;
			switch (str.Alignment)
			{
				case RunKind.LineBreak:
					// A line break spans the full width and ends the line.
					str.Bounds = new RectangleF(rect.X, curPoint.Y, rect.Width, str.Size.Height);
					curPoint.X = rect.X;
					curPoint.Y = curPoint.Y + (Height == float.MinValue ? str.Size.Height : Height);
					Height = float.MinValue;
					break;
				case RunKind.Space:
					if (str.Size.Width < strWidth)
					{
						str.Bounds.Location = curPoint;
						str.Bounds.Size = str.Size;
						curPoint.X += str.Size.Width;
					}
					else
					{
						// A space that does not fit is cut to the remaining width and ends the
						// line.
						str.Size.Width = strWidth;
						str.Bounds.Location = curPoint;
						str.Bounds.Size = str.Size;
						curPoint.X = rect.X;
						curPoint.Y = curPoint.Y + (Height == float.MinValue ? SpaceBetweenLines : Height);
						Height = float.MinValue;
					}
					break;
				case RunKind.Text:
					TextLabel3 prev = i > 0 ? (TextLabel3)stringattrs[i - 1] : null;
					// A Text run that does not follow a Space is placed on its own, and it is
					// split if it overflows.
					if (prev == null || prev.Alignment != RunKind.Space)
					{
						if (str.Size.Width < strWidth)
						{
							str.Bounds.Location = curPoint;
							str.Bounds.Size = str.Size;
							if (Height < str.Size.Height)
								Height = str.Size.Height;
							curPoint.X += str.Size.Width;
						}
						else if (str.Size.Width == strWidth)
						{
							str.Bounds.Location = curPoint;
							str.Bounds.Size = str.Size;
							if (Height < str.Size.Height)
								Height = str.Size.Height;
							curPoint.X += str.Size.Width;
							curPoint.Y = curPoint.Y + (Height == float.MinValue ? SpaceBetweenLines : Height);
							Height = float.MinValue;
						}
						else
						{
							// The part that fits is inserted before the run, and the run keeps the
							// remainder. The loop's i++ then lands on the remainder again, so it
							// is laid out from the start of the next line and split again if still
							// too wide.
							string[] split = Split(str.Text, strWidth, str.Font);
							TextLabel3 str_new = new TextLabel3(split[0], str.Font, str.ForeColor, RunKind.Text);
							str_new.Bounds = new RectangleF(curPoint, new SizeF(strWidth, str.Size.Height));
							str_new.Size = str_new.Bounds.Size;
							stringattrs.Insert(i, str_new);
							str.Text = split[1];
							str.Size = GetSize(str.Text, str.Font);
							if (Height < str.Size.Height)
								Height = str.Size.Height;
							curPoint.X = rect.X;
							curPoint.Y = curPoint.Y + (Height == float.MinValue ? SpaceBetweenLines : Height);
							Height = float.MinValue;
						}
					}
					else if (str.Size.Width <= strWidth)
					{
						// measure the whole word following the space
						float wordWidth = str.Size.Width;
						int end = i + 1;
						while (end < stringattrs.Count)
						{
							TextLabel3 next = (TextLabel3)stringattrs[end];
							if (next.Alignment != RunKind.Text || IsHanZi(next.Text))
								break;
							wordWidth += next.Size.Width;
							if (wordWidth > strWidth)
								break;
							end++;
						}
						if (wordWidth < strWidth)
						{
							for (; i < end; i++)
							{
								TextLabel3 part = (TextLabel3)stringattrs[i];
								part.Bounds.Location = curPoint;
								part.Bounds.Size = part.Size;
								if (Height < part.Size.Height)
									Height = part.Size.Height;
								curPoint.X += part.Size.Width;
							}
							// i-- offsets the loop's i++, so the next run handled is index end.
							i--;
						}
						else if (wordWidth == strWidth)
						{
							TextLabel3 part = null;
							for (; i < end; i++)
							{
								part = (TextLabel3)stringattrs[i];
								part.Bounds.Location = curPoint;
								part.Bounds.Size = part.Size;
								if (Height < part.Size.Height)
									Height = part.Size.Height;
								curPoint.X += part.Size.Width;
							}
							i--;
							curPoint.Y += part.Size.Height;
							Height = float.MinValue;
						}
						else if (curPoint.X != rect.X)
						{
							curPoint.X = rect.X;
							curPoint.Y = curPoint.Y + (Height == float.MinValue ? SpaceBetweenLines : Height);
							Height = float.MinValue;
							i--;
						}
						else
						{
							// The word is wider than an empty line, so its parts are placed one by
							// one and the part that overflows is split at rect.Width.
							for (; i < end; i++)
							{
								TextLabel3 part = (TextLabel3)stringattrs[i];
								strWidth -= part.Size.Width;
								if (strWidth < 0f)
								{
									if (curPoint.X != rect.X)
									{
										curPoint.X = rect.X;
										curPoint.Y = curPoint.Y + (Height == float.MinValue ? SpaceBetweenLines : Height);
										Height = float.MinValue;
										break;
									}
									string[] split = Split(part.Text, rect.Width, part.Font);
									TextLabel3 str_new = new TextLabel3(split[0], part.Font, part.ForeColor, RunKind.Text);
									str_new.Bounds = new RectangleF(curPoint, new SizeF(strWidth, part.Size.Height));
									str_new.Size = str_new.Bounds.Size;
									stringattrs.Insert(i, str_new);
									part.Text = split[1];
									part.Size = GetSize(part.Text, part.Font);
									if (Height < part.Size.Height)
										Height = part.Size.Height;
									curPoint.X = rect.X;
									curPoint.Y = curPoint.Y + (Height == float.MinValue ? SpaceBetweenLines : Height);
									Height = float.MinValue;
								}
								part.Bounds.Location = curPoint;
								part.Bounds.Size = part.Size;
								if (Height < part.Size.Height)
									Height = part.Size.Height;
								curPoint.X += part.Size.Width;
							}
						}
					}
					else
					{
						// A single run that is wider than the room left after a space starts a new
						// line. If it is still too wide there, it is placed at full size, left to
						// the clip, and the line ends.
						curPoint.X = rect.X;
						curPoint.Y = curPoint.Y + (Height == float.MinValue ? SpaceBetweenLines : Height);
						Height = str.Size.Height;
						strWidth = rect.Right - curPoint.X;
						if (str.Size.Width < strWidth)
						{
							str.Bounds.Location = curPoint;
							str.Bounds.Size = str.Size;
							curPoint.X += str.Size.Width;
						}
						else
						{
							str.Bounds.Location = curPoint;
							str.Bounds.Size = str.Size;
							curPoint.X = rect.X;
							curPoint.Y = curPoint.Y + (Height == float.MinValue ? SpaceBetweenLines : Height);
							Height = float.MinValue;
						}
					}
					break;
				default:
					break;
			}
		}
	}
	/// <summary>
	/// move every line to the right or to the middle of the rectangle
	/// </summary>
	void AlignHorizontally(ArrayList strs, bool center)
	{
		// Lines are found by Bounds.Y: a run placed lower than the previous one starts a new line.
		// LineBreak runs are ignored.
		int lineStart = 0;
		float lastY = float.MaxValue;
		float lineWidth = 0f;
		float offset;
		for (int i = 0; i < strs.Count; i++)
		{
			TextLabel3 str = (TextLabel3)strs[i];
			if (str.Alignment == RunKind.LineBreak)
				continue;
			if (str.Bounds.Y > lastY)
			{
				// trailing spaces do not count
				for (int j = i - 1; j > lineStart; j--)
				{
					TextLabel3 last = (TextLabel3)strs[j];
					if (last.Alignment == RunKind.Text)
						break;
					if (last.Alignment == RunKind.Space)
						lineWidth -= last.Size.Width;
				}
				// With rect width 100 and a line width of 60, right alignment gives an offset of
				// 40 and center gives 20. Only Text runs are moved.
				offset = center ? (rect.Width - lineWidth) / 2f : rect.Width - lineWidth;
				for (int j = lineStart; j < i; j++)
				{
					TextLabel3 run = (TextLabel3)strs[j];
					if (run.Alignment == RunKind.Text)
						run.Bounds.X += offset;
				}
				lineWidth = 0f;
				lineStart = i;
			}
			lineWidth += str.Size.Width;
			lastY = str.Bounds.Y;
		}
		// The last line has no lower run after it, so it is handled once the loop ends.
		for (int j = strs.Count - 1; j > lineStart; j--)
		{
			TextLabel3 last = (TextLabel3)strs[j];
			if (last.Alignment == RunKind.Text)
				break;
			if (last.Alignment == RunKind.Space)
				lineWidth -= last.Size.Width;
		}
		offset = center ? (rect.Width - lineWidth) / 2f : rect.Width - lineWidth;
		for (int j = lineStart; j < strs.Count; j++)
		{
			TextLabel3 run = (TextLabel3)strs[j];
			if (run.Alignment == RunKind.Text)
				run.Bounds.X += offset;
		}
	}
	/// <summary>
	/// move all lines to the bottom or to the middle of the rectangle
	/// </summary>
	void AlignVertically(ArrayList strs, bool center)
	{
		// Walks backward to sum line heights. Each line counts its tallest Text run, and a new
		// line is detected when Y decreases.
		float lineHeight = float.MinValue;
		float lastY = float.MinValue;
		float totalHeight = 0f;
		for (int i = strs.Count - 1; i >= 0; i--)
		{
			TextLabel3 str = (TextLabel3)strs[i];
			if (str.Alignment == RunKind.LineBreak)
			{
				// A break followed by a non-Text run stands for an empty line worth
				// SpaceBetweenLines. A break followed by Text closes the line after it, and a
				// trailing break adds nothing.
				if (i < strs.Count - 1)
				{
					if (((TextLabel3)strs[i + 1]).Alignment != RunKind.Text)
						totalHeight += SpaceBetweenLines;
					else
						totalHeight += lineHeight;
				}
				lineHeight = float.MinValue;
				lastY = float.MinValue;
			}
			else if (str.Alignment == RunKind.Text)
			{
				if (str.Bounds.Y < lastY)
				{
					totalHeight += lineHeight;
					lineHeight = float.MinValue;
				}
				lastY = str.Bounds.Y;
				if (str.Size.Height > lineHeight)
					lineHeight = str.Size.Height;
			}
		}
		if (lineHeight != float.MinValue)
			totalHeight += lineHeight;
		// For a rect height of 50 and two lines of 12, the total is 24, so center gives 13 and
		// bottom gives 26.
		float offset = center ? (rect.Height - totalHeight) / 2f : rect.Height - totalHeight;
		for (int i = strs.Count - 1; i >= 0; i--)
		{
			TextLabel3 str = (TextLabel3)strs[i];
			if (str.Alignment == RunKind.Text)
				str.Bounds.Y += offset;
		}
	}
	/// <summary>
	/// put the runs of each line on the baseline of its tallest run
	/// </summary>
	void AdjustBaselines(ArrayList strs)
	{
		// Lines are found by Y as in AlignHorizontally. A line is adjusted only when its Text runs
		// differ in height, and the run with the largest height is the reference.
		int lineStart = 0;
		float minHeight = float.MaxValue;
		float maxHeight = float.MinValue;
		float lastY = float.MaxValue;
		TextLabel3 tallest = null;
		Font tallFont;
		float emSize, cellAscent, cellDescent, lineSpacing, gap;
		for (int i = 0; i < strs.Count; i++)
		{
			TextLabel3 str = (TextLabel3)strs[i];
			if (str.Alignment != RunKind.Text)
				continue;
			// The first run of a new line resets maxHeight and becomes tallest, so tallest always
			// belongs to the current line.
			if (str.Bounds.Y > lastY)
			{
				if (minHeight != maxHeight)
				{
					tallFont = tallest.Font;
					emSize = FontHeightToInt(tallFont);
					cellAscent = emSize * tallFont.FontFamily.GetCellAscent(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
					cellDescent = emSize * tallFont.FontFamily.GetCellDescent(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
					lineSpacing = emSize * tallFont.FontFamily.GetLineSpacing(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
					gap = lineSpacing - cellAscent - cellDescent;
					for (int j = lineStart; j < i; j++)
					{
						TextLabel3 other = (TextLabel3)strs[j];
						if (other.Alignment != RunKind.Text || other == tallest)
							continue;
						Font otherFont = other.Font;
						float otherEmSize = FontHeightToInt(otherFont);
						float otherAscent = otherEmSize * otherFont.FontFamily.GetCellAscent(otherFont.Style) / otherFont.FontFamily.GetEmHeight(otherFont.Style);
						// Each smaller run is moved down by the reference ascent minus its own
						// ascent, less the reference font's leading. Ascent 18, own ascent 12,
						// leading 2 and hgtimes 1 give a shift of 4.
						other.Bounds.Y += (cellAscent - otherAscent - gap) * hgtimes;
					}
				}
				lineStart = i;
				minHeight = float.MaxValue;
				maxHeight = float.MinValue;
			}
			lastY = str.Bounds.Y;
			if (str.Size.Height < minHeight)
				minHeight = str.Size.Height;
			if (str.Size.Height > maxHeight)
			{
				maxHeight = str.Size.Height;
				tallest = str;
			}
		}
		// The last line is handled here. Uniform heights or no Text runs at all leave everything
		// unchanged.
		if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || tallest == null)
			return;
		tallFont = tallest.Font;
		emSize = FontHeightToInt(tallFont);
		cellAscent = emSize * tallFont.FontFamily.GetCellAscent(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
		cellDescent = emSize * tallFont.FontFamily.GetCellDescent(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
		lineSpacing = emSize * tallFont.FontFamily.GetLineSpacing(tallFont.Style) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
		gap = lineSpacing - cellAscent - cellDescent;
		for (int j = lineStart; j < strs.Count; j++)
		{
			TextLabel3 other = (TextLabel3)strs[j];
			if (other.Alignment != RunKind.Text || other == tallest)
				continue;
			Font otherFont = other.Font;
			float otherEmSize = FontHeightToInt(otherFont);
			float otherAscent = otherEmSize * otherFont.FontFamily.GetCellAscent(otherFont.Style) / otherFont.FontFamily.GetEmHeight(otherFont.Style);
			other.Bounds.Y += (cellAscent - otherAscent - gap) * hgtimes;
		}
	}
	int FontHeightToInt(Font ft)
	{
		// The result is the font's line height on the current Graphics, converted to an integer,
		// and it is used as the scale for the design-unit metrics above. It needs grap, so it can
		// only be called during Render.
		return BrushFactory2.ToInt32((double)grap.Graphics.GetFontHeight(ft));
	}
	/// <summary>
	/// Checks only the first character, so the string must be non-empty. The check is strictly
	/// between the two bounds, so the bound values themselves count as false.
	/// </summary>
	bool IsHanZi(string str)
	{
		//CJK unified ideographs
		if (str[0] <= 19968)
			return false;
		if (str[0] >= 40869)
			return false;
		return true;
	}
}
