/*
 * Lays out a list of styled text runs inside a rectangle and draws them on a canvas. The
 * constructor copies the runs into a working list; Layout splits them into word, space and
 * line-break items, measures each one, wraps them into lines from the rectangle's top-left corner,
 * shifts the lines for the horizontal and vertical alignment, and finally lines up the baselines
 * of mixed font sizes on each line. Every pass edits the same items' Size and Bounds in place, and
 * the alignment passes find line boundaries by comparing Y values, so the passes must run in this
 * order. Draw runs Layout first if it has not completed, then renders each word item at its
 * computed location.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class TextBlockLayout
{
	/// <summary>
	/// Set by Layout and then used by MeasureText, GetLineHeight and Draw, so none of those may run
	/// before Layout has assigned it.
	/// </summary>
	private Canvas canvas;

	private RectangleF bounds;

	private TextAlignment alignment;

	private Font font;

	/// <summary>
	/// Height of a reference string in the block's font, times scaleY; it is the line advance when
	/// a line holds no word yet.
	/// </summary>
	private float lineHeight;

	/// <summary>
	/// Multiplier applied to measured widths; scaleY does the same for heights and for baseline
	/// shifts.
	/// </summary>
	private float scaleX;

	private float scaleY;

	/// <summary>
	/// Working list of TextItem objects; SplitItems and WrapLines insert and remove entries, so
	/// after Layout it no longer matches the original runs one to one.
	/// </summary>
	private ArrayList items;

	/// <summary>
	/// Set only when Layout reaches its end; the early empty returns leave it false, so Draw calls
	/// Layout again on each call.
	/// </summary>
	private bool isLaidOut;

	public TextBlockLayout(Rectangle bounds, TextAlignment alignment, ITextRunCollection runs, Font font)
		: this(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), alignment, runs, font)
	{
	}

	public TextBlockLayout(RectangleF bounds, TextAlignment alignment, ITextRunCollection runs, Font font)
		: this(bounds, alignment, runs, font, 1f, 1f)
	{
	}

	public TextBlockLayout(RectangleF bounds, TextAlignment alignment, ITextRunCollection runs, Font font, float scaleX, float scaleY)
	{
		this.bounds = bounds;
		this.alignment = alignment;
		items = new ArrayList();
		// The list holds the items returned by runs.Item at construction time; runs added to the
		// collection later are not seen.
		for (int i = 0; i < runs.Count; i++)
		{
			items.Add(runs.Item(i));
		}
		this.font = font;
		this.scaleX = scaleX;
		this.scaleY = scaleY;
	}

	/// <summary>
	/// Returns the union of all word bounds after layout, or an empty rectangle when the target has
	/// no area or there are no items.
	/// </summary>
	public RectangleF Layout(Canvas canvas)
	{
		if (!HasArea())
		{
			return RectangleF.Empty;
		}
		this.canvas = canvas;
		// Measured before the empty-list check, so a canvas is needed even when there is nothing
		// to lay out.
		lineHeight = this.canvas.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), font).Height * scaleY;
		if (items == null || items.Count <= 0)
		{
			return RectangleF.Empty;
		}
		// Splitting and measuring must come first because every later pass reads each item's Size.
		SplitItems(items);
		// Near vertical alignment needs no vertical pass, since wrapping already starts at the
		// top; Far passes false to AlignVertically to move text to the bottom, and any other value
		// passes true to centre it. Horizontally, Near needs no pass, Center passes true and any
		// other value passes false to right-align. AlignBaselines always runs last because it
		// moves single words down, which would break the Y-based line grouping that the other
		// passes rely on.
		switch (alignment.Vertical())
		{
		case StringAlignment.Near:
			switch (alignment.Horizontal())
			{
			case StringAlignment.Near:
				WrapLines(items);
				AlignBaselines(items);
				break;
			case StringAlignment.Center:
				WrapLines(items);
				AlignHorizontally(items, true);
				AlignBaselines(items);
				break;
			default:
				WrapLines(items);
				AlignHorizontally(items, false);
				AlignBaselines(items);
				break;
			}
			break;
		case StringAlignment.Far:
			switch (alignment.Horizontal())
			{
			case StringAlignment.Near:
				WrapLines(items);
				AlignVertically(items, false);
				AlignBaselines(items);
				break;
			case StringAlignment.Center:
				WrapLines(items);
				AlignHorizontally(items, true);
				AlignVertically(items, false);
				AlignBaselines(items);
				break;
			default:
				WrapLines(items);
				AlignHorizontally(items, false);
				AlignVertically(items, false);
				AlignBaselines(items);
				break;
			}
			break;
		default:
			switch (alignment.Horizontal())
			{
			case StringAlignment.Near:
				WrapLines(items);
				AlignVertically(items, true);
				AlignBaselines(items);
				break;
			case StringAlignment.Center:
				WrapLines(items);
				AlignHorizontally(items, true);
				AlignVertically(items, true);
				AlignBaselines(items);
				break;
			default:
				WrapLines(items);
				AlignHorizontally(items, false);
				AlignVertically(items, true);
				AlignBaselines(items);
				break;
			}
			break;
		}
		// Only word items count toward the result; spaces and line breaks are skipped. Example:
		// words at (10,5,20,12) and (30,5,15,14) give (10,5,35,14). With no word items the result
		// is a zero rectangle at the origin.
		float left = 0f;
		float top = 0f;
		float bottom = 0f;
		float right = 0f;
		bool first = true;
		for (int i = 0; i < items.Count; i++)
		{
			TextItem item = (TextItem)items[i];
			if (item.GetStyle() != VerticalAlignment2.Word)
			{
				continue;
			}
			if (first)
			{
				left = item.Bounds.Left;
				top = item.Bounds.Top;
				right = item.Bounds.Right;
				bottom = item.Bounds.Bottom;
				first = false;
				continue;
			}
			if (item.Bounds.Left < left)
			{
				left = item.Bounds.Left;
			}
			if (item.Bounds.Top < top)
			{
				top = item.Bounds.Top;
			}
			if (item.Bounds.Right > right)
			{
				right = item.Bounds.Right;
			}
			if (item.Bounds.Bottom > bottom)
			{
				bottom = item.Bounds.Bottom;
			}
		}
		isLaidOut = true;
		return new RectangleF(left, top, right - left, bottom - top);
	}

	public void Draw(Canvas canvas)
	{
		if (!isLaidOut)
		{
			// When the layout has already run, the canvas argument is ignored and the canvas
			// stored by Layout is used for drawing.
			Layout(canvas);
		}
		foreach (TextItem item in items)
		{
			if (item.GetStyle() != VerticalAlignment2.Word)
			{
				continue;
			}
			Font itemFont = item.Font();
			// Font metrics are in design units; multiplying by the pixel line height and dividing
			// by the em height converts them. Example: height 20, em 1000, ascent 800, descent
			// 200, spacing 1150 give ascent 16, descent 4, spacing 23.
			float ascent = GetLineHeight(itemFont) * itemFont.FontFamily.GetCellAscent(itemFont.Style) / itemFont.FontFamily.GetEmHeight(itemFont.Style);
			float descent = GetLineHeight(itemFont) * itemFont.FontFamily.GetCellDescent(itemFont.Style) / itemFont.FontFamily.GetEmHeight(itemFont.Style);
			float spacing = GetLineHeight(itemFont) * itemFont.FontFamily.GetLineSpacing(itemFont.Style) / itemFont.FontFamily.GetEmHeight(itemFont.Style);
			// Shifts the word left by the font's leading (spacing minus ascent minus descent, 3 in
			// the example above). This changes the stored bounds, so each call to Draw subtracts
			// it again.
			item.Bounds.X -= spacing - ascent - descent;
			// Typographic format, matching the format MeasureText uses for its main path, so drawn
			// text lines up with the measured widths.
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			this.canvas.DrawString(item.Text(), item.Font(), new SolidBrush(item.Color()), item.Bounds.Location, format);
		}
	}

	/// <summary>
	/// True only when both width and height are positive; a zero or negative size means nothing is
	/// laid out.
	/// </summary>
	private bool HasArea()
	{
		if (bounds.Height <= 0f)
		{
			return false;
		}
		if (bounds.Width <= 0f)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs three passes over the list: split on line separators, split on spaces, then measure
	/// every item with the scale applied.
	/// </summary>
	private void SplitItems(ArrayList items)
	{
		Regex lineSeparator = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		int index = 0;
		while (index < items.Count)
		{
			TextItem item = (TextItem)items[index];
			// An item whose text gives one piece is left as it is. Otherwise each non-empty piece
			// becomes a Word item and a LineBreak item goes between neighbouring pieces; pieces
			// ["a","","b"] give Word a, LineBreak, LineBreak, Word b.
			string[] parts = lineSeparator.Split(item.Text());
			if (parts.Length > 1)
			{
				int part = 0;
				while (part < parts.Length)
				{
					if (parts[part] != "")
					{
						TextItem word = new TextItem(parts[part], item.Font(), item.Color(), VerticalAlignment2.Word);
						// New items are inserted in front of the original, which moves one slot
						// forward each time; index steps past them, so they are not split again in
						// this pass.
						items.Insert(index, word);
						index++;
					}
					if (part != parts.Length - 1)
					{
						TextItem lineBreak = new TextItem("", item.Font(), item.Color(), VerticalAlignment2.LineBreak);
						items.Insert(index, lineBreak);
						index++;
					}
					part++;
				}
				// The original now sits at index; after removing it, the decrement cancels the
				// loop's increment so the item that followed is examined next.
				items.RemoveAt(index);
				index--;
			}
			index++;
		}
		Regex spaceSeparator = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		index = 0;
		while (index < items.Count)
		{
			TextItem item = (TextItem)items[index];
			// Each match becomes a Space item holding the matched text, and the text between
			// matches becomes Word items. Example: with one match of length 2 at index 2 in a
			// six-character text, the result is Word(0..1), Space, and Word(4..5) because start 4
			// is within the text.
			MatchCollection matches = spaceSeparator.Matches(item.Text());
			if (matches.Count > 0)
			{
				int start = 0;
				for (int m = 0; m < matches.Count; m++)
				{
					if (matches[m].Index > start)
					{
						string before = item.Text().Substring(start, matches[m].Index - start);
						items.Insert(index, new TextItem(before, item.Font(), item.Color(), VerticalAlignment2.Word));
						index++;
					}
					items.Insert(index, new TextItem(matches[m].Value, item.Font(), item.Color(), VerticalAlignment2.Space));
					index++;
					start = matches[m].Index + matches[m].Value.Length;
					// The remainder after the last match is added only when it is non-empty, that
					// is when start is at most the last character's index.
					if (m == matches.Count - 1 && start <= item.Text().Length - 1)
					{
						string rest = item.Text().Substring(start, item.Text().Length - start);
						items.Insert(index, new TextItem(rest, item.Font(), item.Color(), VerticalAlignment2.Word));
						index++;
					}
				}
				items.RemoveAt(index);
				index--;
			}
			index++;
		}
		for (int i = 0; i < items.Count; i++)
		{
			TextItem item = (TextItem)items[i];
			if (item.GetStyle() == VerticalAlignment2.LineBreak)
			{
				// A line break has empty text, so a fixed string is measured to give it the font's
				// height.
				SizeF breakSize = MeasureText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), item.Font());
				breakSize.Width *= scaleX;
				breakSize.Height *= scaleY;
				item.Size = breakSize;
			}
			else
			{
				SizeF textSize = MeasureText(item.Text(), item.Font());
				textSize.Width *= scaleX;
				textSize.Height *= scaleY;
				item.Size = textSize;
			}
		}
	}

	/// <summary>
	/// Returns a two-element array: the head that fits the width and the rest of the text. A null
	/// or empty text gives two empty strings, and a single character is returned whole as the head.
	/// </summary>
	private string[] SplitToWidth(string text, float width, Font font)
	{
		if (text == null)
		{
			return new string[2]
			{
				"",
				""
			};
		}
		if (text.Length >= 1)
		{
			string[] result = new string[2];
			if (text.Length == 1)
			{
				return new string[2]
				{
					text,
					""
				};
			}
			int length = 1;
			// Grows the prefix one character at a time; the first prefix wider than width ends the
			// search, and the head is that prefix without its last character.
			while (length <= text.Length)
			{
				string head = text.Substring(0, length);
				if (MeasureText(head, font).Width > width)
				{
					result[0] = text.Substring(0, length - 1);
					result[1] = text.Substring((length - 2 > 0) ? (length - 2) : (length - 1));
					break;
				}
				length++;
			}
			return result;
		}
		return new string[2]
		{
			"",
			""
		};
	}

	private SizeF MeasureText(string text, Font font)
	{
		// The layout area of about 2^31 on each side effectively removes wrapping, so the text is
		// measured as one line.
		return MeasureText(canvas, text, font, new SizeF(2.14748365E+09f, 2.14748365E+09f));
	}

	/// <summary>
	/// Returns the measured size of text in font. The width comes from the graphics measurement,
	/// which may be corrected by drawing into a small bitmap and finding the inked edge.
	/// </summary>
	private SizeF MeasureText(Canvas canvas, string text, Font font, SizeF layoutArea)
	{
		int fontHeight = (int)Math.Ceiling(canvas.Context().GetFontHeight(font));
		// Empty or null text has zero width but still the full font height, so empty items keep a
		// line's height.
		if (text == null || text.Length == 0)
		{
			return new SizeF(0f, fontHeight);
		}
		Regex regex = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		// Text matching this pattern is measured with the default (non-typographic) format and
		// padding instead of the bitmap probe.
		if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
		{
			SizeF size = canvas.MeasureString(text, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
			// A height over 1.5 font heights means the text took more than one line, so that size
			// is returned as it is.
			if (size.Height > fontHeight * 1.5f)
			{
				return size;
			}
			string padding = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			// The padding is measured on both sides and on its own; the text width is the padded
			// width minus two padding widths. Example: padded 50, padding 8 gives 34. A
			// non-positive result falls back to a fifth of the font height.
			string paddedText = padding + text + padding;
			SizeF maxArea = new SizeF(2.14748365E+09f, 2.14748365E+09f);
			SizeF paddingSize = MeasureText(canvas, padding, font, maxArea);
			SizeF paddedSize = MeasureText(canvas, paddedText, font, maxArea);
			float textWidth;
			if (paddedSize.Width - 2f * paddingSize.Width > 0f)
			{
				textWidth = paddedSize.Width - 2f * paddingSize.Width;
			}
			else
			{
				textWidth = fontHeight / 5f;
			}
			return new SizeF(textWidth, size.Height);
		}
		StringFormat format = new StringFormat(StringFormat.GenericTypographic);
		format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		SizeF measured = canvas.MeasureString(text, font, layoutArea, format);
		bool padded = false;
		// Single-line text is measured again with the pattern string appended and the area widened
		// by one font height; padded records this for the probe below.
		if (measured.Height < fontHeight * 1.5f)
		{
			text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			layoutArea.Width += fontHeight;
			measured = canvas.MeasureString(text, font, layoutArea, format);
			padded = true;
		}
		int height = (int)Math.Ceiling(measured.Height);
		if (height < 1)
		{
			return measured;
		}
		if (measured.Width < 1f)
		{
			return measured;
		}
		// The probe bitmap only needs to cover the right end of the text: 10% of the measured
		// width, at least 10 pixels. Example: 250 gives 25, 60 gives 10.
		int sampleWidth = (int)(measured.Width * 0.1);
		if (sampleWidth < 10)
		{
			sampleWidth = 10;
		}
		Bitmap bitmap = new Bitmap(sampleWidth, height);
		Graphics graphics = Graphics.FromImage(bitmap);
		float width = (int)Math.Ceiling(measured.Width);
		if (padded)
		{
			float textWidth = width;
			graphics.Clear(Color.White);
			// The text is drawn so that its measured end falls on the bitmap's right edge; only
			// the row at half the font height is checked, and each column scanned leftward,
			// including the first inked one, takes 1 from textWidth.
			graphics.DrawString(text, font, Brushes.Black, sampleWidth - textWidth, 0f, format);
			for (int x = sampleWidth - 1; x >= 0; x--)
			{
				textWidth--;
				if (bitmap.GetPixel(x, fontHeight / 2).R != 255)
				{
					break;
				}
			}
			text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
			SizeF paddedSize = canvas.MeasureString(text, font, layoutArea, format);
			// Uses the same formula as sampleWidth, so it equals the width of the bitmap being
			// reused.
			int paddedSampleWidth = (int)(measured.Width * 0.1);
			if (paddedSampleWidth < 10)
			{
				paddedSampleWidth = 10;
			}
			float paddedWidth = (int)Math.Ceiling(paddedSize.Width);
			graphics.Clear(Color.White);
			graphics.DrawString(text, font, Brushes.Black, paddedSampleWidth - paddedWidth, 0f, format);
			for (int x = paddedSampleWidth - 1; x >= 0; x--)
			{
				paddedWidth--;
				if (bitmap.GetPixel(x, fontHeight / 2).R != 255)
				{
					break;
				}
			}
			// Combines the two probed widths. Example: textWidth 40 and paddedWidth 46 give 40 - 3
			// = 37.
			width = textWidth - (paddedWidth - textWidth) / 2f;
		}
		else
		{
			graphics.Clear(Color.White);
			// The text is drawn right-aligned to the bitmap edge; each fully white column from the
			// right takes 1 from the rounded width, and the first inked column adds 1 back.
			// Example: 83.2 rounds to 84; three blank columns then an inked one give 81.
			RectangleF area = new RectangleF(sampleWidth - width, 0f, width, height);
			graphics.DrawString(text, font, Brushes.Black, area, format);
			for (int x = sampleWidth - 1; x >= 0; x--)
			{
				width--;
				bool inked = false;
				for (int y = 0; y < height; y++)
				{
					if (bitmap.GetPixel(x, y).R != 255)
					{
						inked = true;
						break;
					}
				}
				if (inked)
				{
					width++;
					break;
				}
			}
		}
		// The returned height is the measured height rounded up to a whole pixel.
		bitmap.Dispose();
		graphics.Dispose();
		return new SizeF(width, height);
	}

	/// <summary>
	/// Places items left to right from the top-left corner of bounds. position is the next free
	/// point, and lineMax is the tallest word on the current line, with float.MinValue meaning none
	/// yet; each wrap moves Y down by lineMax or, when no word was placed, by lineHeight.
	/// </summary>
	private void WrapLines(ArrayList items)
	{
		PointF position = bounds.Location;
		float lineMax = float.MinValue;
		for (int index = 0; index < items.Count; index++)
		{
			TextItem item = (TextItem)items[index];
			float available = bounds.Right - position.X;
			if (item.GetStyle() == VerticalAlignment2.LineBreak)
			{
				// A line break spans the full width at the current Y and advances by the tallest
				// word so far, or by its own height when the line is empty.
				item.Bounds = new RectangleF(bounds.X, position.Y, bounds.Width, item.Size.Height);
				position.X = bounds.Location.X;
				position.Y += ((lineMax == float.MinValue) ? item.Size.Height : lineMax);
				lineMax = float.MinValue;
				continue;
			}
			if (item.GetStyle() == VerticalAlignment2.Space)
			{
				// A space goes on the line only if it is strictly narrower than the room left;
				// otherwise it is clipped to that room and ends the line. Spaces never raise
				// lineMax.
				if (item.Size.Width < available)
				{
					item.Bounds.Location = position;
					item.Bounds.Size = item.Size;
					position.X += item.Size.Width;
				}
				else
				{
					item.Size.Width = available;
					item.Bounds.Location = position;
					item.Bounds.Size = item.Size;
					position.X = bounds.X;
					position.Y += ((lineMax == float.MinValue) ? lineHeight : lineMax);
					lineMax = float.MinValue;
				}
				continue;
			}
			if (item.GetStyle() != VerticalAlignment2.Word)
			{
				continue;
			}
			TextItem previous = (index > 0) ? ((TextItem)items[index - 1]) : null;
			// A word not preceded by a space (first item, after a break, or right after another
			// word) is placed directly, or split to fill the rest of the line.
			if (previous == null || previous.GetStyle() != VerticalAlignment2.Space)
			{
				if (item.Size.Width < available)
				{
					item.Bounds.Location = position;
					item.Bounds.Size = item.Size;
					if (lineMax < item.Size.Height)
					{
						lineMax = item.Size.Height;
					}
					position.X += item.Size.Width;
				}
				else if (item.Size.Width == available)
				{
					item.Bounds.Location = position;
					item.Bounds.Size = item.Size;
					if (lineMax < item.Size.Height)
					{
						lineMax = item.Size.Height;
					}
					position.X += item.Size.Width;
					position.Y += ((lineMax == float.MinValue) ? lineHeight : lineMax);
					lineMax = float.MinValue;
				}
				else
				{
					// The fitting head is inserted before the item with its width forced to the
					// remaining room; the item keeps the rest, and the loop's increment lands on
					// it again so it is placed on the next line and split again if still too wide.
					string[] pieces = SplitToWidth(item.Text(), available, item.Font());
					TextItem head = new TextItem(pieces[0], item.Font(), item.Color(), VerticalAlignment2.Word);
					head.Bounds = new RectangleF(position, new SizeF(available, item.Size.Height));
					head.Size = head.Bounds.Size;
					items.Insert(index, head);
					item.SetText(pieces[1]);
					item.Size = MeasureText(item.Text(), item.Font());
					if (lineMax < item.Size.Height)
					{
						lineMax = item.Size.Height;
					}
					position.X = bounds.X;
					position.Y += ((lineMax == float.MinValue) ? lineHeight : lineMax);
					lineMax = float.MinValue;
				}
				continue;
			}
			// A word after a space that does not fit moves to a new line first and is then placed
			// or split on that fresh line.
			if (item.Size.Width > available)
			{
				position.X = bounds.X;
				position.Y += ((lineMax == float.MinValue) ? lineHeight : lineMax);
				lineMax = item.Size.Height;
				available = bounds.Right - position.X;
				if (item.Size.Width < available)
				{
					item.Bounds.Location = position;
					item.Bounds.Size = item.Size;
					position.X += item.Size.Width;
				}
				else if (item.Size.Width == available)
				{
					item.Bounds.Location = position;
					item.Bounds.Size = item.Size;
					position.X = bounds.X;
					position.Y += ((lineMax == float.MinValue) ? lineHeight : lineMax);
					lineMax = float.MinValue;
				}
				else
				{
					string[] pieces = SplitToWidth(item.Text(), available, item.Font());
					TextItem head = new TextItem(pieces[0], item.Font(), item.Color(), VerticalAlignment2.Word);
					head.Bounds = new RectangleF(position, new SizeF(available, item.Size.Height));
					head.Size = head.Bounds.Size;
					items.Insert(index, head);
					item.SetText(pieces[1]);
					item.Size = MeasureText(item.Text(), item.Font());
					if (lineMax < item.Size.Height)
					{
						lineMax = item.Size.Height;
					}
					position.X = bounds.X;
					position.Y += ((lineMax == float.MinValue) ? lineHeight : lineMax);
					lineMax = float.MinValue;
				}
				continue;
			}
			// Adjacent word items with no space between them are measured together, so text built
			// from several runs wraps as one unit when it can. end stops at the first non-word
			// item or at the word that makes the group overflow.
			float groupWidth = item.Size.Width;
			int end = index + 1;
			while (end < items.Count)
			{
				TextItem next = (TextItem)items[end];
				if (next.GetStyle() != VerticalAlignment2.Word)
				{
					break;
				}
				groupWidth += next.Size.Width;
				if (groupWidth > available)
				{
					break;
				}
				end++;
			}
			if (groupWidth < available)
			{
				// The whole group fits; the decrement leaves index on the group's last item for
				// the loop's increment.
				while (index < end)
				{
					TextItem part = (TextItem)items[index];
					part.Bounds.Location = position;
					part.Bounds.Size = part.Size;
					if (lineMax < part.Size.Height)
					{
						lineMax = part.Size.Height;
					}
					position.X += part.Size.Width;
					index++;
				}
				index--;
			}
			else if (groupWidth == available)
			{
				TextItem part = null;
				while (index < end)
				{
					part = (TextItem)items[index];
					part.Bounds.Location = position;
					part.Bounds.Size = part.Size;
					if (lineMax < part.Size.Height)
					{
						lineMax = part.Size.Height;
					}
					position.X += part.Size.Width;
					index++;
				}
				index--;
				position.Y += part.Size.Height;
				lineMax = float.MinValue;
			}
			else if (available != bounds.Right - position.X)
			{
				position.X = bounds.X;
				position.Y += ((lineMax == float.MinValue) ? lineHeight : lineMax);
				lineMax = float.MinValue;
				index--;
			}
			else
			{
				// The group does not fit: parts are placed one by one, and the first part that
				// overflows either starts a new line or, when the line is already at the left
				// edge, is split at the full block width.
				while (index < end)
				{
					TextItem part = (TextItem)items[index];
					available -= part.Size.Width;
					if (available < 0f)
					{
						if (position.X != bounds.X)
						{
							position.X = bounds.X;
							position.Y += ((lineMax == float.MinValue) ? lineHeight : lineMax);
							lineMax = float.MinValue;
							break;
						}
						string[] pieces = SplitToWidth(part.Text(), bounds.Width, part.Font());
						TextItem head = new TextItem(pieces[0], part.Font(), part.Color(), VerticalAlignment2.Word);
						head.Bounds = new RectangleF(position, new SizeF(available, part.Size.Height));
						head.Size = head.Bounds.Size;
						items.Insert(index, head);
						part.SetText(pieces[1]);
						part.Size = MeasureText(part.Text(), part.Font());
						if (lineMax < part.Size.Height)
						{
							lineMax = part.Size.Height;
						}
						position.X = bounds.X;
						position.Y += ((lineMax == float.MinValue) ? lineHeight : lineMax);
						lineMax = float.MinValue;
					}
					part.Bounds.Location = position;
					part.Bounds.Size = part.Size;
					if (lineMax < part.Size.Height)
					{
						lineMax = part.Size.Height;
					}
					position.X += part.Size.Width;
					index++;
				}
			}
		}
	}

	/// <summary>
	/// Shifts each line's words so the line's free width goes to the right (center false) or is
	/// split evenly (center true). Lines are detected by a word or space having a larger Y than the
	/// previous item; line breaks are skipped and add no width.
	/// </summary>
	private void AlignHorizontally(ArrayList items, bool center)
	{
		int lineStart = 0;
		float lineY = float.MaxValue;
		float lineWidth = 0f;
		for (int index = 0; index < items.Count; index++)
		{
			TextItem item = (TextItem)items[index];
			if (item.GetStyle() == VerticalAlignment2.LineBreak)
			{
				continue;
			}
			if (item.Bounds.Y > lineY)
			{
				// Trailing spaces at the end of the line are left out of its width so they do not
				// pull the text off centre; the scan stops at the last word.
				for (int trailing = index - 1; trailing > lineStart; trailing--)
				{
					TextItem last = (TextItem)items[trailing];
					if (last.GetStyle() == VerticalAlignment2.Word)
					{
						break;
					}
					if (last.GetStyle() == VerticalAlignment2.Space)
					{
						lineWidth -= last.Size.Width;
					}
				}
				// Example: width 200, line items 150 with a trailing space of 10 give line width
				// 140, so centring adds 30 and right alignment adds 60. Only words move, since
				// only words are drawn.
				float offset = center ? ((bounds.Width - lineWidth) / 2f) : (bounds.Width - lineWidth);
				for (int k = lineStart; k < index; k++)
				{
					TextItem part = (TextItem)items[k];
					if (part.GetStyle() == VerticalAlignment2.Word)
					{
						part.Bounds.X += offset;
					}
				}
				lineWidth = 0f;
				lineStart = index;
			}
			lineWidth += item.Size.Width;
			lineY = item.Bounds.Y;
		}
		// The last line has no following item to end it, so it is handled after the loop in the
		// same way.
		for (int trailing = items.Count - 1; trailing > lineStart; trailing--)
		{
			TextItem last = (TextItem)items[trailing];
			if (last.GetStyle() == VerticalAlignment2.Word)
			{
				break;
			}
			if (last.GetStyle() == VerticalAlignment2.Space)
			{
				lineWidth -= last.Size.Width;
			}
		}
		float lastOffset = center ? ((bounds.Width - lineWidth) / 2f) : (bounds.Width - lineWidth);
		for (int k = lineStart; k < items.Count; k++)
		{
			TextItem part = (TextItem)items[k];
			if (part.GetStyle() == VerticalAlignment2.Word)
			{
				part.Bounds.X += lastOffset;
			}
		}
	}

	/// <summary>
	/// On each line whose words differ in height, keeps the tallest word in place and moves every
	/// other word down so their baselines match. Lines are detected by Y increasing between word
	/// items.
	/// </summary>
	private void AlignBaselines(ArrayList items)
	{
		int lineStart = 0;
		float minHeight = float.MaxValue;
		float maxHeight = float.MinValue;
		float lineY = float.MaxValue;
		TextItem tallest = null;
		for (int index = 0; index < items.Count; index++)
		{
			TextItem item = (TextItem)items[index];
			if (item.GetStyle() != VerticalAlignment2.Word)
			{
				continue;
			}
			if (item.Bounds.Y > lineY)
			{
				// Lines whose words share one height are left unchanged.
				if (minHeight != maxHeight)
				{
					Font tallestFont = tallest.Font();
					float tallestAscent = GetLineHeight(tallestFont) * tallestFont.FontFamily.GetCellAscent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
					float tallestDescent = GetLineHeight(tallestFont) * tallestFont.FontFamily.GetCellDescent(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
					float tallestSpacing = GetLineHeight(tallestFont) * tallestFont.FontFamily.GetLineSpacing(tallestFont.Style) / tallestFont.FontFamily.GetEmHeight(tallestFont.Style);
					float tallestLeading = tallestSpacing - tallestAscent - tallestDescent;
					for (int k = lineStart; k < index; k++)
					{
						TextItem part = (TextItem)items[k];
						if (part.GetStyle() != VerticalAlignment2.Word || part == tallest)
						{
							continue;
						}
						Font partFont = part.Font();
						float partAscent = GetLineHeight(partFont) * partFont.FontFamily.GetCellAscent(partFont.Style) / partFont.FontFamily.GetEmHeight(partFont.Style);
						// The shift is the tallest font's ascent minus this font's ascent minus
						// the tallest font's leading, scaled. Example: ascent 16, leading 3 and a
						// smaller ascent of 10 move the word down 3 times scaleY.
						part.Bounds.Y += (tallestAscent - partAscent - tallestLeading) * scaleY;
					}
				}
				lineStart = index;
				minHeight = float.MaxValue;
				maxHeight = float.MinValue;
			}
			lineY = item.Bounds.Y;
			if (item.Size.Height < minHeight)
			{
				minHeight = item.Size.Height;
			}
			if (item.Size.Height > maxHeight)
			{
				maxHeight = item.Size.Height;
				tallest = item;
			}
		}
		// Nothing to do for a uniform last line or when no word was seen.
		if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || tallest == null)
		{
			return;
		}
		Font lastFont = tallest.Font();
		float lastHeight = GetLineHeight(lastFont);
		float lastAscent = lastHeight * lastFont.FontFamily.GetCellAscent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
		float lastDescent = lastHeight * lastFont.FontFamily.GetCellDescent(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
		float lastSpacing = lastHeight * lastFont.FontFamily.GetLineSpacing(lastFont.Style) / lastFont.FontFamily.GetEmHeight(lastFont.Style);
		float lastLeading = lastSpacing - lastAscent - lastDescent;
		for (int k = lineStart; k < items.Count; k++)
		{
			TextItem part = (TextItem)items[k];
			if (part.GetStyle() != VerticalAlignment2.Word || part == tallest)
			{
				continue;
			}
			Font partFont = part.Font();
			float partAscent = GetLineHeight(partFont) * partFont.FontFamily.GetCellAscent(partFont.Style) / partFont.FontFamily.GetEmHeight(partFont.Style);
			part.Bounds.Y += (lastAscent - partAscent - lastLeading) * scaleY;
		}
	}

	/// <summary>
	/// Adds up the heights of all lines and then moves every word by the same amount: the full free
	/// height (center false, bottom) or half of it (center true). A total larger than bounds gives
	/// a negative offset, which moves the text up.
	/// </summary>
	private void AlignVertically(ArrayList items, bool center)
	{
		float lineMax = float.MinValue;
		float lineY = float.MinValue;
		float totalHeight = 0f;
		// Scans backward: a drop in Y ends a line and adds its tallest word. A line break adds
		// lineHeight when the item after it is not a word (an empty line), or otherwise the
		// tallest word of the line that follows it.
		for (int index = items.Count - 1; index >= 0; index--)
		{
			TextItem item = (TextItem)items[index];
			if (item.GetStyle() == VerticalAlignment2.LineBreak)
			{
				if (index < items.Count - 1)
				{
					if (((TextItem)items[index + 1]).GetStyle() != VerticalAlignment2.Word)
					{
						totalHeight += lineHeight;
					}
					else
					{
						totalHeight += lineMax;
					}
				}
				lineMax = float.MinValue;
				lineY = float.MinValue;
				continue;
			}
			if (item.GetStyle() != VerticalAlignment2.Word)
			{
				continue;
			}
			if (item.Bounds.Y < lineY)
			{
				totalHeight += lineMax;
				lineMax = float.MinValue;
			}
			lineY = item.Bounds.Y;
			if (item.Size.Height > lineMax)
			{
				lineMax = item.Size.Height;
			}
		}
		// The first line is only ended here, since no earlier item closes it.
		if (lineMax != float.MinValue)
		{
			totalHeight += lineMax;
		}
		// Example: bounds height 100 and two lines of 20 give a total of 40, so bottom alignment
		// adds 60 and centring adds 30.
		float offset = center ? ((bounds.Height - totalHeight) / 2f) : (bounds.Height - totalHeight);
		for (int index = items.Count - 1; index >= 0; index--)
		{
			TextItem item = (TextItem)items[index];
			if (item.GetStyle() == VerticalAlignment2.Word)
			{
				item.Bounds.Y += offset;
			}
		}
	}

	/// <summary>
	/// Font height from the canvas context rounded up to a whole pixel; this is the scale for
	/// converting design-unit metrics, and it needs canvas to be set.
	/// </summary>
	private float GetLineHeight(Font font)
	{
		return (int)Math.Ceiling(canvas.Context().GetFontHeight(font));
	}
}
