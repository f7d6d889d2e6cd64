/*
 * Lays out one run within a line: splitting text into words that keep their spaces, classifying
 * punctuation, placing a run at a tab stop and deciding whether a run fits. ApplyTabLayout shifts
 * the run's rectangle for centered, right or decimal stops, using AlignToTabStop for the decimal
 * case. It then derives the tab gap width from the marker and the paragraph indents. The width and
 * the marker's options are stored back on the SectionLayouter context, and the next tab computes
 * its offset from them. TryLayoutRun combines several fit checks into one yes or no.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class FloatingLayoutChecker : LayoutBase
{
	/// <summary>
	/// Splits on single spaces but keeps every space. Leading spaces are gathered into a prefix for
	/// the first word, and each later space is appended to the preceding word. Example: "  a b"
	/// gives parts ["", "", "a", "b"] and returns ["  a ", "b"]. Null or empty input returns null,
	/// while input made only of spaces returns an empty array.
	/// </summary>
	private string[] WrapWords(string A_0)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			return null;
		}
		string[] parts = A_0.Split(' ');
		List<string> words = new List<string>();
		string prefix = string.Empty;
		for (int i = 0; i < parts.Length; i++)
		{
			string word = parts[i];
			if (string.IsNullOrEmpty(word))
			{
				if (words.Count == 0)
				{
					prefix = prefix + ' ';
				}
				else
				{
					words[words.Count - 1] = words[words.Count - 1] + ' ';
				}
			}
			else if (words.Count > 0)
			{
				words[words.Count - 1] = words[words.Count - 1] + ' ';
				words.Add(word);
			}
			else
			{
				words.Add(prefix + word);
			}
		}
		Array.Clear(parts, 0, parts.Length);
		parts = null;
		return words.ToArray();
	}

	private bool IsWordBreakPunctuation(char A_0)
	{
		if (!char.IsPunctuation(A_0))
		{
			return false;
		}
		// Straight and right single quotes are not break points, so contractions stay whole.
		if (A_0 == '\'' || A_0 == '\u2019')
		{
			return false;
		}
		return true;
	}

	private void ApplyTabLayout(ref RectangleF A_0, ref SizeF A_1)
	{
		SectionLayouter context = (SectionLayouter)LayoutContext;
		float position = A_0.X;
		// Distance of the run's left edge from where the previous tab gap started, using the
		// Spacing stored by the previous call.
		float offset = A_0.X - (context.Options.GetPosition() - context.Spacing);
		// A centered stop moves the run to stop plus half the offset, but never past the
		// rectangle's right edge. Width shrinks by the same shift, so the right edge stays put.
		if (context.Options.GetJustification() == TabJustification.Centered && offset / 2f < context.Spacing)
		{
			position = context.Options.GetPosition() + offset / 2f;
			if (A_0.Right < context.Options.GetPosition() + offset / 2f)
			{
				position = A_0.Right;
			}
			A_0.Width -= position - A_0.X;
			A_0.X = position;
			jfm(A_0);
		}
		else if (context.Options.GetJustification() == TabJustification.Right && A_0.X < context.Options.GetPosition())
		{
			position = context.Options.GetPosition();
			A_0.Width -= position - A_0.X;
			A_0.X = position;
			jfm(A_0);
		}
		else if (context.Options.GetJustification() == TabJustification.Decimal)
		{
			AlignToTabStop(ref A_0, ref position, offset);
		}

		IMeasurable currentItem = (IMeasurable)Owner;
		EmptyRunMarker marker = ((DocumentItem)currentItem).Identity() as EmptyRunMarker;
		float indent = 0f;
		bool inTableCell = IsInTableCell();
		TextRange textRange;
		if (currentItem is ContainerItem)
		{
			textRange = ((ContainerItem)currentItem).igg() as TextRange;
		}
		else
		{
			textRange = currentItem as TextRange;
		}
		Paragraph paragraph = textRange.OwnerParagraph;
		if (inTableCell && currentItem is TextRange)
		{
			TableCell cell = paragraph.Owner as TableCell;
			marker.dag((double)((CellLayout)cell.kg).tf());
		}

		Section section = GetParentSection(textRange);
		// In a later column of a multi-column section, the widths and spaces of all preceding
		// columns are summed. Example: ItemIndex 2 with columns 200 wide and 20 apart gives 440,
		// which is added to every stop position.
		if (section != null && section.Columns.Count > 1 && LayoutContext is SectionLayouter && ((SectionLayouter)LayoutContext).ItemIndex > 0)
		{
			int columnCount = ((SectionLayouter)LayoutContext).ItemIndex;
			float columnOffset = 0f;
			for (int i = 0; i < columnCount; i++)
			{
				columnOffset += section.Columns[i].Width + section.Columns[i].Space;
			}
			int stopCount = marker.czy.Count;
			for (int j = 0; j < stopCount; j++)
			{
				if (marker.daf().Count != marker.dae().Count)
				{
					continue;
				}
				EmptyRunMarker.EmptyBreakMarker stop = marker.dae()[j];
				float stopPosition;
				// A zero Position falls back to DeletePosition divided by 20.
				if (marker.daf()[j].Position != 0f)
				{
					stopPosition = marker.daf()[j].Position;
				}
				else
				{
					stopPosition = marker.daf()[j].DeletePosition / 20f;
				}
				stop.dap(stopPosition + (float)marker.dag() + columnOffset);
			}
		}

		// A positive first-line indent makes the reference indent 0; otherwise the left indent is
		// used.
		if (paragraph.Format.FirstLineIndent > 0f)
		{
			indent = 0f;
		}
		else
		{
			indent = paragraph.Format.LeftIndent;
		}
		float width = (float)marker.dag((double)position, paragraph);
		// With a nonzero first-line indent, a gap that crosses the indent is cut so it ends
		// exactly at the indent.
		if (position < indent + marker.dag() && width + position > indent + marker.dag() && paragraph.Format.FirstLineIndent != 0f)
		{
			width = indent - (position - (float)marker.dag());
		}
		if (!textRange.Document.DOP.olo().oyb() && marker.czy.Count == 0 && indent != 0f && position + width < indent + marker.dag())
		{
			width = indent - (position - (float)marker.dag());
		}
		if (position > indent + marker.dag() && textRange.CharacterFormat.CharacterSpacing != 0f)
		{
			width += textRange.CharacterFormat.CharacterSpacing;
		}
		// In a table cell, a gap for a non-left or offset stop is clamped to the available width.
		if (inTableCell && width > PageMetrics.mad().Width && (marker.dab.dao() != TabJustification.Left || marker.dab.daq() != 0f))
		{
			width = PageMetrics.mad().Width;
		}

		A_1.Width = width;
		// For centered, right or decimal stops, the reported width becomes 0 unless the next text
		// run is also a tab marker.
		if ((marker.daj() == TabJustification.Centered || marker.daj() == TabJustification.Right || marker.daj() == TabJustification.Decimal) && !HasTrailingTabRun())
		{
			A_1.Width = 0f;
		}
		context.Spacing = width;
		marker.dag(width);
		context.Options = marker.dab;
	}

	/// <summary>
	/// Returns true when any of three patterns matches.
	/// </summary>
	private bool MatchesLayoutPattern(string A_0)
	{
		Regex regex = new Regex(BookmarkStart.b("", 16));
		if (regex.IsMatch(A_0))
		{
			return true;
		}
		Regex regex2 = new Regex(BookmarkStart.b("", 16));
		Regex regex3 = new Regex(BookmarkStart.b("", 16));
		if (regex2.IsMatch(A_0))
		{
			return true;
		}
		return regex3.IsMatch(A_0);
	}

	/// <summary>
	/// Finds the nearest earlier tab-marker run and measures the text between it and this run. If
	/// that text is narrower than the stored spacing, the rectangle moves to the stop position plus
	/// the offset minus that width.
	/// </summary>
	private void AlignToTabStop(ref RectangleF A_0, ref float A_1, float A_2)
	{
		Paragraph ownerParagraph = (Owner as TextRange).OwnerParagraph;
		int index = ownerParagraph.ChildObjects.IndexOf(Owner as TextRange);
		int start = 0;
		for (int i = index - 1; i >= 0; i--)
		{
			if (ownerParagraph.ChildObjects[i] is TextRange && ((DocumentItem)(ownerParagraph.ChildObjects[i] as IMeasurable)).Identity() is EmptyRunMarker)
			{
				start = i;
				break;
			}
		}
		float textWidth = jfc().cvd(ownerParagraph, start, index);
		if (textWidth < ((SectionLayouter)LayoutContext).Spacing)
		{
			A_2 -= textWidth;
			A_1 = ((SectionLayouter)LayoutContext).Options.GetPosition() + A_2;
			A_0.Width -= A_1 - A_0.X;
			A_0.X = A_1;
			jfm(A_0);
		}
	}

	/// <summary>
	/// Locates the current run in the paragraph's items and reports whether the first text run
	/// after it is a tab marker.
	/// </summary>
	private bool HasTrailingTabRun()
	{
		bool found = false;
		Paragraph paragraph = null;
		TextRange current = null;
		if (Owner is TextRange)
		{
			paragraph = (Owner as TextRange).OwnerParagraph;
			current = Owner as TextRange;
		}
		else if (Owner is ContainerItem && (Owner as ContainerItem).igg() is TextRange)
		{
			paragraph = ((Owner as ContainerItem).igg() as TextRange).OwnerParagraph;
			current = (Owner as ContainerItem).igg() as TextRange;
		}
		if (paragraph == null || current == null)
		{
			return false;
		}
		for (int i = 0; i < paragraph.Items.Count - 1; i++)
		{
			if (!found)
			{
				if ((object)paragraph.Items[i] == (object)current)
				{
					found = true;
				}
				continue;
			}
			TextRange next = paragraph.Items[i] as TextRange;
			if (next != null)
			{
				return ((DocumentItem)next).Identity() is EmptyRunMarker;
			}
		}
		return false;
	}

	internal bool TryLayoutRun(SizeF A_0)
	{
		// Computed before the bookmark check, but a bookmark match returns true regardless of this
		// result.
		bool blocked = rcr(A_0);
		if (ContainsBookmarkText())
		{
			return true;
		}
		if (rcs(A_0.Width))
		{
			return false;
		}
		bool exceeds;
		if (Owner is DocPicture || Owner is DocOleObject)
		{
			exceeds = ExceedsLayoutBounds(A_0);
		}
		else
		{
			exceeds = PageMetrics.lzy(A_0);
		}
		if (exceeds || blocked)
		{
			return false;
		}
		bool skip = false;
		// Only text runs and containers get the final skip test; pictures and OLE objects pass
		// once the bounds check succeeds.
		if (Owner is TextRange || Owner is ContainerItem)
		{
			skip = ShouldSkipTextRange(A_0);
		}
		return !skip;
	}

	/// <summary>
	/// True when the run's text, or the container's string, contains either of two marker strings.
	/// </summary>
	private bool ContainsBookmarkText()
	{
		if (Owner is TextRange)
		{
			if ((Owner as TextRange).Text.Contains(BookmarkStart.b("", 18)))
			{
				return true;
			}
			if ((Owner as TextRange).Text.Contains(BookmarkStart.b("", 18)))
			{
				return true;
			}
		}
		if (!(Owner is ContainerItem) || (Owner as ContainerItem).ige() == null)
		{
			return false;
		}
		if ((Owner as ContainerItem).ige().Contains(BookmarkStart.b("", 18)))
		{
			return true;
		}
		return (Owner as ContainerItem).ige().Contains(BookmarkStart.b("", 18));
	}
}
