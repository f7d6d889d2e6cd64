/*
 * Breaks each child segment of a range into runs whose font can draw their characters. Text with
 * no character above 127, or whose font (or a replacement font) accepts the whole text, passes
 * through as one run. Otherwise it builds a list of candidate font metrics and walks the text,
 * starting a new run through SplitSegment.SplitRanges whenever the chosen font changes. The
 * collected runs then replace the range's children.
 */
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecordWriter4 : CanvasTarget
{
	private void SplitIntoRuns(CellRange6 range)
	{
		ArrayList runs = new ArrayList();
		foreach (SplitSegment segment in range.Children())
		{
			// The text is added to range.aspl before the empty check, so an empty segment is still
			// appended. Its return then leaves the children unchanged.
			range.aspl += segment.Text;
			if (segment.Owner == null)
			{
				segment.Owner = new FontFormat(this.ayov.acym(), null);
			}
			bool hasWideChar = false;
			if (string.IsNullOrEmpty(segment.Text))
			{
				return;
			}
			for (int i = 0; i < segment.Text.Length; i++)
			{
				// Only text with a character above 127 has its font coverage checked.
				if (segment.Text[i] > 127)
				{
					hasWideChar = true;
					break;
				}
			}
			bool fits = true;
			FontStyle fontStyle = segment.Owner.Style();
			// Tries the segment font, then the stylesheet font, then DefaultFont. The first one
			// accepted is set on a copy, so the segment's own FontFormat is not changed.
			if (hasWideChar && !FontRegistry.aoci(segment.Owner.FontName(), fontStyle, segment.Text))
			{
				FontFormat styleFont = this.ayov.StyleSheet().amhb();
				FontFormat replacement = new FontFormat(this.ayov.acym(), null);
				replacement.CopyFrom(segment.Owner);
				if (FontRegistry.aoci(styleFont.FontName(), fontStyle, segment.Text))
				{
					replacement.FontName(styleFont.FontName());
				}
				else if (FontRegistry.aoci(this.DefaultFont.FontName(), fontStyle, segment.Text))
				{
					replacement.FontName(this.DefaultFont.FontName());
				}
				else
				{
					fits = false;
				}
				if (fits)
				{
					segment.Owner = replacement;
				}
			}
			if (fits)
			{
				runs.Add(segment);
				continue;
			}
			ArrayList fonts = new ArrayList();
			TextMetrics ownMetrics = FontRegistry.aoci(segment.Owner.FontName(), fontStyle, false);
			// A candidate is added only when the returned metrics' name equals aoci's result for
			// the same name.
			if (ownMetrics.FontName() == FontRegistry.aoci(segment.Owner.FontName()))
			{
				fonts.Add(ownMetrics);
			}
			TextMetrics styleMetrics = FontRegistry.aoci(this.ayov.StyleSheet().amhb().FontName(), fontStyle, false);
			if (styleMetrics.FontName() == FontRegistry.aoci(this.ayov.StyleSheet().amhb().FontName()))
			{
				fonts.Add(styleMetrics);
			}
			TextMetrics defaultMetrics = FontRegistry.aoci(this.DefaultFont.FontName(), fontStyle, false);
			if (defaultMetrics.FontName() == FontRegistry.aoci(this.DefaultFont.FontName()))
			{
				fonts.Add(defaultMetrics);
			}
			TextMetrics firstFallback = FontRegistry.aoci(RecordTableEnumerator.b("", 19), fontStyle, false);
			if (firstFallback.FontName() == FontRegistry.aoci(RecordTableEnumerator.b("", 19)))
			{
				fonts.Add(firstFallback);
			}
			TextMetrics secondFallback = FontRegistry.aoci(RecordTableEnumerator.b("", 19), fontStyle, false);
			if (secondFallback.FontName() == FontRegistry.aoci(RecordTableEnumerator.b("", 19)))
			{
				fonts.Add(secondFallback);
			}
			char[] array = segment.Text.ToCharArray();
			int start = 0;
			int current = -1;
			for (int pos = 0; pos < array.Length; pos++)
			{
				// Line breaks never change the font; they stay inside the current run.
				if (array[pos] == '\n' || array[pos] == '\r')
				{
					continue;
				}
				uint codePoint = 0u;
				int length = FontRegistry.aoci(array, pos, out codePoint);
				if (length == 2)
				{
					// A length of 2 takes two chars, so the second one is skipped here.
					pos++;
				}
				int found = 0;
				for (int k = 0; k < fonts.Count; k++)
				{
					TextMetrics metrics = fonts[k] as TextMetrics;
					if (metrics.GlyphMapper().ContainsKey((int)codePoint))
					{
						found = k;
						break;
					}
					// If no candidate has the glyph, an extra font is looked up and appended so
					// later characters can reuse it. If none is found, the current font is kept.
					if (k == fonts.Count - 1)
					{
						TextMetrics extra = FontRegistry.aoci(array, pos, segment.Owner.Style(), false);
						if (extra == null)
						{
							found = current;
						}
						else
						{
							fonts.Add(extra);
							found = fonts.Count - 1;
							break;
						}
					}
				}
				// For "aあb", where font 0 has a and b and font 1 has あ, the runs are [0,1) font 0,
				// [1,2) font 1 and [2,3) font 0.
				if (found != current && current >= 0)
				{
					TextMetrics previous = fonts[current] as TextMetrics;
					FontFormat runFont = new FontFormat(this.ayov.acym(), null);
					runFont.CopyFrom(segment.Owner);
					runFont.FontName(previous.FontName());
					// For a two-char character, pos is on its second char, so the run ends before
					// the first.
					int end = (length == 2) ? pos - 1 : pos;
					SplitSegment.SplitRanges(runs, segment.Text, start, end, runFont, this.ayov);
					start = end;
				}
				current = found;
				// The first character found no font, so index 0 is used.
				if (current == -1)
				{
					current = 0;
				}
				if (pos == array.Length - 1)
				{
					TextMetrics last = fonts[current] as TextMetrics;
					FontFormat lastFont = new FontFormat(this.ayov.acym(), null);
					lastFont.CopyFrom(segment.Owner);
					lastFont.FontName(last.FontName());
					SplitSegment.SplitRanges(runs, segment.Text, start, pos + 1, lastFont, this.ayov);
				}
			}
		}
		range.Children(runs);
	}
}
