/*
 * Positions laid-out items within a line, mostly aligning runs of decimal-aligned items so their
 * separator lands on a tab stop or frame edge. ArrangeCells and ArrangeParagraphs split a line's
 * children into runs and get an offset from MeasureLineWidth. They pass each run to
 * ArrangeElementRun, which moves items by rewriting their rectangles through irv. MeasureLineWidth
 * takes the width before the separator from MeasureElementWidth, which scans text ranges with
 * FindElementBreak and TryReadNumber. The separator found depends on the current culture's number
 * format.
 */
using System;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FontResolver : PageLayouter, IDisposable
{
	/// <summary>
	/// Moves the item's Y within a line of lineHeight and keeps X, width and height. Center moves
	/// it down by half the spare height and Bottom by all of it, so with lineHeight 20 and
	/// contentHeight 12 that is 4 and 8. Baseline and Auto use the metrics below, and any other
	/// alignment leaves the item in place.
	/// </summary>
	private void ArrangeLine(float lineHeight, float contentHeight, LayoutItem item, WelriTec.Documents.Paragraph paragraph, FontMetrics metrics)
	{
		float ratio = 0f;
		switch (paragraph.Format.TextAlignment)
		{
		case WelriTec.Documents.TextAlignment.Center:
			item.irv(new System.Drawing.RectangleF(item.itg().X, item.itg().Y + (lineHeight - contentHeight) / 2f, item.itg().Width, item.itg().Height));
			return;
		case WelriTec.Documents.TextAlignment.Bottom:
			item.irv(new System.Drawing.RectangleF(item.itg().X, item.itg().Y + (lineHeight - contentHeight), item.itg().Width, item.itg().Height));
			return;
		case WelriTec.Documents.TextAlignment.Baseline:
		case WelriTec.Documents.TextAlignment.Auto:
			break;
		default:
			return;
		}
		// The item ends up at lineHeight * ratio less offset; the descent term is non-zero only
		// when era() is true.
		ratio = (float)(metrics.eqk() / metrics.eqr());
		float descent = metrics.era() ? (float)((metrics.eqp() - metrics.eqr()) * (1f - ratio)) : 0f;
		float offset = contentHeight - (float)metrics.eqo() - descent;
		item.irv(new System.Drawing.RectangleF(item.itg().X, item.itg().Y + (lineHeight * ratio - offset), item.itg().Width, item.itg().Height));
	}

	/// <summary>
	/// Returns the tallest child height, skipping children whose context reports true from the
	/// nested call; an empty row gives 0.
	/// </summary>
	private float MeasureRowHeight(LayoutItem row)
	{
		float result = 0f;
		int count = row.itl().Count;
		for (int index = 0; index < count; index++)
		{
			LayoutItem child = row.itl().iue(index);
			if (!child.itk().__n6b86b273ff34fce19d6b804e().__nef2d127de37b942baad06145())
			{
				result = System.Math.Max(result, child.itg().Height);
			}
		}
		return result;
	}

	/// <summary>
	/// A run starts at the first decimal-aligned, non-frame child after an arranged run. Its offset
	/// is measured once and applied when the next non-decimal or frame child, or the row's end,
	/// closes it.
	/// </summary>
	private void ArrangeCells(LayoutItem row)
	{
		bool arranged = false;
		bool applyOffset = false;
		int start = 0;
		float offset = 0f;
		for (int index = 0; index < row.itl().Count; index++)
		{
			FrameLayoutContext frame = row.itl().iue(index).itk().__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
			// arranged only becomes true after a run is arranged at an earlier index, so start is
			// at least 1 when MeasureLineWidth is called below and its start - 1 lookup stays in
			// range.
			if (row.itl().iue(index).isx() != AlignmentMode.Decimal || frame != null)
			{
				arranged = ArrangeElementRun(row, start, applyOffset, index, offset, false);
				// With applyOffset false, later calls from the same start move nothing until a new
				// run begins.
				applyOffset = false;
			}
			else if (arranged)
			{
				start = index;
				arranged = false;
				applyOffset = true;
				offset = MeasureLineWidth(row, start, false);
			}
			if (index == row.itl().Count - 1)
			{
				arranged = ArrangeElementRun(row, start, applyOffset, index, offset, false);
				FrameLayoutContext lastFrame = row.itl().iue(index).itk().__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
				// A trailing decimal-aligned frame child is widened so its right edge reaches
				// evd().
				if (lastFrame != null && lastFrame.km.evc() == AlignmentMode.Decimal)
				{
					LayoutItem last = row.itl().iue(index);
					last.irv(new System.Drawing.RectangleF(last.itg().X, last.itg().Y, lastFrame.km.evd() - last.itg().X, last.itg().Height));
				}
			}
		}
	}

	/// <summary>
	/// Acts only on a line in a table cell whose paragraph's first tab is decimal; otherwise every
	/// iteration continues. start stays 0, so each shift covers children from the first up to the
	/// current index.
	/// </summary>
	private void ArrangeParagraphs(LayoutItem line)
	{
		int start = 0;
		float offset = 0f;
		bool arranged = false;
		WelriTec.Documents.Paragraph paragraph = GetParagraphOf(line);
		if (paragraph == null)
		{
			return;
		}
		for (int index = 0; index < line.itl().Count; index++)
		{
			bool decimalTab = paragraph.IsInCell
				&& paragraph.Format.Tabs.Count != 0
				&& paragraph.Format.Tabs[0].Justification == WelriTec.Documents.TabJustification.Decimal;
			if (!decimalTab)
			{
				continue;
			}
			// arranged alternates, so a pass that measures offset is followed by one that shifts.
			// With a single child, index 0 measures here and the index == 0 step below shifts that
			// child.
			if (arranged || line.itl().Count == 1)
			{
				arranged = false;
				offset = MeasureLineWidth(line, start, true);
			}
			else
			{
				arranged = ArrangeElementRun(line, start, false, index, offset, true);
			}
			if (index == 0)
			{
				arranged = ArrangeElementRun(line, start, false, index, offset, true);
			}
		}
	}

	/// <summary>
	/// Shifts children start to end inclusive by offset: all of them when shiftAll is set,
	/// otherwise only decimal-aligned, non-frame children when applyOffset is true. Always returns
	/// true, which callers keep as arranged.
	/// </summary>
	private bool ArrangeElementRun(LayoutItem line, int start, bool applyOffset, int end, float offset, bool shiftAll)
	{
		for (int index = start; index <= end; index++)
		{
			bool shift = shiftAll
				|| (line.itl().iue(index).isx() == AlignmentMode.Decimal
					&& !(line.itl().iue(index).itk().__n6b86b273ff34fce19d6b804e() is FrameLayoutContext)
					&& applyOffset);
			if (shift)
			{
				line.itl().iue(index).irv(new System.Drawing.RectangleF(line.itl().iue(index).itg().X + offset, line.itl().iue(index).itg().Y, line.itl().iue(index).itg().Width, line.itl().iue(index).itg().Height));
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the shift that puts the separator on the tab position, or 0 if the text before it
	/// already reaches the tab. If the tail would overflow, the run ends flush with the available
	/// width instead. With tab 100, leading 40, total 70 and available 300 the result is 60. With
	/// available 120 the tail of 30 exceeds 20, so the result is 50.
	/// </summary>
	private float MeasureLineWidth(LayoutItem line, int start, bool inCell)
	{
		float result = 0f;
		float totalWidth = 0f;
		float availableWidth = 0f;
		int endIndex = FindNextIndex(line, start);
		WelriTec.Documents.Paragraph paragraph = GetParagraphOf(line);
		float leadingWidth = MeasureElementWidth(line, start, endIndex);
		float tabPosition = paragraph.Format.Tabs.Count > 0 ? paragraph.Format.Tabs[0].Position : 0f;
		for (int index = start; index <= endIndex; index++)
		{
			totalWidth += line.itl().iue(index).itg().Width;
		}
		if (inCell)
		{
			WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
			availableWidth = (float)(cell.LayoutWidth - (cell.hj.__neb1e33e8a81b697b75855af6().ipa() + cell.hj.__neb1e33e8a81b697b75855af6().ipf()));
		}
		else
		{
			availableWidth = GetAvailableWidth(paragraph);
			// Outside a cell the target comes from the frame context of the child before the run,
			// measured from the run's first X.
			FrameLayoutContext frame = line.itl().iue(start - 1).itk().__n6b86b273ff34fce19d6b804e() as FrameLayoutContext;
			tabPosition = frame.km.evd() - line.itl().iue(start).itg().X;
		}
		if (leadingWidth < tabPosition)
		{
			if (totalWidth - leadingWidth < availableWidth - tabPosition)
			{
				result = tabPosition - leadingWidth;
			}
			else
			{
				result = availableWidth - totalWidth;
			}
		}
		return result;
	}

	/// <summary>
	/// Climbs the Owner chain to the nearest Section and returns its client width, or 0 if none is
	/// found.
	/// </summary>
	private float GetAvailableWidth(WelriTec.Documents.Paragraph paragraph)
	{
		WelriTec.DocumentObject documentObject = paragraph;
		float result = 0f;
		while (documentObject != null && !(documentObject is WelriTec.Section))
		{
			documentObject = documentObject.Owner;
		}
		WelriTec.Section section = documentObject as WelriTec.Section;
		if (section != null)
		{
			result = section.PageSetup.ClientWidth;
		}
		return result;
	}

	internal float GetSectionWidth(WelriTec.Section section)
	{
		float result = 0f;
		if (section != null)
		{
			result = section.PageSetup.ClientWidth;
		}
		return result;
	}

	/// <summary>
	/// Sums whole text ranges before the first one holding a separator, then adds that range's text
	/// up to the separator, so "12.5" split on '.' adds "12". With no separator only the sum is
	/// returned.
	/// </summary>
	internal float MeasureTextWidth(WelriTec.Documents.Paragraph paragraph, int start, int end)
	{
		float result = 0f;
		if (paragraph.ChildObjects.Count == 0)
		{
			return result;
		}
		int separator = 0;
		bool found = false;
		int index = FindTextBreak(paragraph, start, end, ref result, ref separator, ref found);
		WelriTec.Fields.TextRange textRange = paragraph.ChildObjects[index] as WelriTec.Fields.TextRange;
		if (textRange == null || !found)
		{
			return result;
		}
		string[] parts = textRange.Text.Split(new char[1] { (char)separator });
		result += MeasureTextSize(textRange, parts[0]).Width;
		return result;
	}

	/// <summary>
	/// Same measurement as MeasureTextWidth, over a line's layout items.
	/// </summary>
	internal float MeasureElementWidth(LayoutItem line, int start, int end)
	{
		float result = 0f;
		if (line.itl().Count == 0)
		{
			return result;
		}
		int separator = 0;
		bool found = false;
		int index = FindElementBreak(line, start, end, ref result, ref separator, ref found);
		WelriTec.Fields.TextRange textRange = line.itl().iue(index).itk() as WelriTec.Fields.TextRange;
		if (textRange == null || !found)
		{
			return result;
		}
		string[] parts = textRange.Text.Split(new char[1] { (char)separator });
		result += MeasureTextSize(textRange, parts[0]).Width;
		return result;
	}

	/// <summary>
	/// Returns the index of the first text range holding a separator and sets found; earlier text
	/// ranges add their full width, other children nothing. Returns 0 if none qualifies.
	/// </summary>
	private int FindTextBreak(WelriTec.Documents.Paragraph paragraph, int start, int end, ref float width, ref int separator, ref bool found)
	{
		char c = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
		bool flag = false;
		bool flag2 = false;
		int result = 0;
		for (int index = start; index <= end; index++)
		{
			WelriTec.Fields.TextRange textRange = paragraph.ChildObjects[index] as WelriTec.Fields.TextRange;
			if (textRange == null)
			{
				continue;
			}
			separator = 0;
			char[] charArray = textRange.Text.ToCharArray();
			for (int i = 0; i < charArray.Length; i++)
			{
				if (char.IsNumber(charArray[i]))
				{
					flag2 = true;
					break;
				}
			}
			// flag2 is not reset per range, so after any digit every later range goes through
			// TryReadNumber. Before that, a range breaks only if it contains c.
			if (flag2)
			{
				flag = TryReadNumber(charArray, ref separator);
			}
			else
			{
				if (textRange.Text.Contains(c.ToString()))
				{
					flag = true;
				}
				separator = c;
			}
			if (flag)
			{
				result = index;
				found = true;
				break;
			}
			System.Drawing.SizeF sizeF = MeasureTextSize(textRange, textRange.Text);
			width = width + sizeF.Width;
		}
		return result;
	}

	private int FindElementBreak(LayoutItem line, int start, int end, ref float width, ref int separator, ref bool found)
	{
		char c = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
		bool flag = false;
		bool flag2 = false;
		int result = 0;
		for (int index = start; index <= end; index++)
		{
			WelriTec.Fields.TextRange textRange = line.itl().iue(index).itk() as WelriTec.Fields.TextRange;
			if (textRange == null)
			{
				continue;
			}
			separator = 0;
			char[] charArray = textRange.Text.ToCharArray();
			for (int i = 0; i < charArray.Length; i++)
			{
				if (char.IsNumber(charArray[i]))
				{
					flag2 = true;
					break;
				}
			}
			if (flag2)
			{
				flag = TryReadNumber(charArray, ref separator);
			}
			else
			{
				if (textRange.Text.Contains(c.ToString()))
				{
					flag = true;
				}
				separator = c;
			}
			if (flag)
			{
				result = index;
				found = true;
				break;
			}
			System.Drawing.SizeF sizeF = MeasureTextSize(textRange, textRange.Text);
			width = width + sizeF.Width;
		}
		return result;
	}

	/// <summary>
	/// Picks the first non-digit that is printable ASCII or a right quote mark. It must follow a
	/// digit, unless it is the only character, and must not be the currency group separator. In
	/// en-US, "1,234.50" skips ',' and yields '.'.
	/// </summary>
	private bool TryReadNumber(char[] chars, ref int separator)
	{
		for (int index = 0; index < chars.Length; index++)
		{
			int current = chars[index];
			if (char.IsNumber(chars[index]))
			{
				continue;
			}
			bool candidate = (current > 31 && current < 127) || current == '\u2019' || current == '\u201D';
			if (!candidate)
			{
				continue;
			}
			if (chars.Length != 1 && (index <= 0 || !char.IsNumber(chars[index - 1])))
			{
				continue;
			}
			if (current == CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator[0])
			{
				continue;
			}
			separator = current;
			return true;
		}
		return false;
	}
}
