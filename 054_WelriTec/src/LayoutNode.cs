/*
 * Prunes punctuation-compression marks on a run of child nodes, then halves the field's
 * GetCompressedWidth plus each range's ka(). GetAverageSpacing collects the text ranges and the
 * last FieldWrapper. CompressGroups and CompressBetween prune marks inside and between
 * neighbouring ranges, and TrimGroupTrailing handles the field-to-range boundary.
 * CompressPunctuation drops marks whose offsets are not anchored at or next to the text edges.
 * RemovePunctuationMark deletes a mark from the list of the style that owns it. All pruning
 * changes the mark lists in place before the totals are read.
 */
using System;
using System.Collections.Generic;
using WelriTec.Fields;

internal partial class LayoutNode : IDisposable
{
	/// <summary>
	/// Walks the children from index iue() to the end of iub(). A later FieldWrapper overwrites an
	/// earlier one, so only the last is kept.
	/// </summary>
	internal float GetAverageSpacing(TextRange range, FontResolver resolver)
	{
		List<TextRange> ranges = new List<TextRange>();
		FieldWrapper field = null;
		int index = iue();
		while (index < iub().Count)
		{
			LayoutNode node = iub().iuu(index);
			// A TextFormField whose Range has more than two entries is not collected as a range.
			if (node.iua() is TextRange && !(node.iua() is TextFormField && (node.iua() as TextFormField).Range.Count > 2))
			{
				TextRange child = node.iua() as TextRange;
				ranges.Add(child);
			}
			else if (node.iua() is FieldWrapper)
			{
				field = node.iua() as FieldWrapper;
			}
			index++;
		}
		CompressGroups(ranges, field, resolver);
		// When a trailing range is given, it is pruned against the last collected range, or
		// against the field if no range was collected.
		if (range != null)
		{
			range.kd(resolver, true);
			CompressPunctuation(range.CompressedPunctuations, range.TextLength);
			if (ranges.Count > 0)
			{
				CompressBetween(ranges[ranges.Count - 1], range);
			}
			else if (field != null)
			{
				TrimGroupTrailing(field, range);
			}
		}
		else if (ranges.Count > 0 && field == null)
		{
			// With no trailing range and no field, the last range drops its final mark if its text
			// ends in punctuation.
			TextRange last = ranges[ranges.Count - 1];
			if (last.CompressedPunctuations.Count > 0 && last.TextLength > 0 && PunctuationRules.IsPunctuation(last.Text[last.TextLength - 1]))
			{
				last.CompressedPunctuations.RemoveAt(last.CompressedPunctuations.Count - 1);
			}
		}
		float total = 0f;
		if (field != null)
		{
			float fieldWidth = field.GetCompressedWidth();
			total = 0f + fieldWidth;
		}
		int i = 0;
		while (i < ranges.Count)
		{
			total += ranges[i].ka();
			i++;
		}
		// For example, a field width of 4 plus range values 3 and 5 gives 12, returned as 6.
		return total / 2f;
	}

	/// <summary>
	/// When the field has marks, the first range is pruned against the field here. The loop then
	/// starts at 1 so that range is not processed twice. Every later range is pruned on its own and
	/// then against its predecessor.
	/// </summary>
	private void CompressGroups(List<TextRange> ranges, FieldWrapper field, FontResolver resolver)
	{
		if (field != null && field.GetPunctuationMarks().Count > 0)
		{
			CompressPunctuation(field.GetPunctuationMarks(), field.GetText().Length);
			if (ranges.Count > 0)
			{
				ranges[0].kd(resolver, true);
				CompressPunctuation(ranges[0].CompressedPunctuations, ranges[0].TextLength);
				TrimGroupTrailing(field, ranges[0]);
			}
		}
		int start = ((field != null && field.GetPunctuationMarks().Count > 0) ? 1 : 0);
		for (int j = start; j < ranges.Count; j++)
		{
			ranges[j].kd(resolver, true);
			CompressPunctuation(ranges[j].CompressedPunctuations, ranges[j].TextLength);
			if (j > 0)
			{
				CompressBetween(ranges[j - 1], ranges[j]);
			}
		}
	}

	/// <summary>
	/// Reads range.Text[0], so the range text must be non-empty. The field's last mark goes when
	/// the field ends in closing punctuation and the range starts without punctuation.
	/// </summary>
	private void TrimGroupTrailing(FieldWrapper field, TextRange range)
	{
		if (field == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(field.GetText()) && PunctuationRules.IsClosingPunctuation(field.GetText()[field.GetText().Length - 1]) && !PunctuationRules.IsPunctuation(range.Text[0]) && field.GetPunctuationMarks().Count > 0)
		{
			field.GetPunctuationMarks().RemoveAt(field.GetPunctuationMarks().Count - 1);
		}
		// The range's first mark goes when the range opens with opening punctuation and the
		// field's last character is not one.
		if (!string.IsNullOrEmpty(field.GetText()) && !PunctuationRules.IsOpeningPunctuation(field.GetText()[field.GetText().Length - 1]) && PunctuationRules.IsOpeningPunctuation(range.Text[0]) && range.CompressedPunctuations.Count > 0)
		{
			range.CompressedPunctuations.RemoveAt(0);
		}
	}

	private void CompressBetween(TextRange previous, TextRange next)
	{
		if (previous == null)
		{
			return;
		}
		// The previous range's last mark goes when it ends in punctuation and the next range
		// either starts with a non-punctuation character or has no marks.
		if (previous.CompressedPunctuations.Count > 0)
		{
			if (next.Text.Length > 0 && previous.TextLength > 0 && PunctuationRules.IsPunctuation(previous.Text[previous.TextLength - 1]) && !PunctuationRules.IsPunctuation(next.Text[0]))
			{
				previous.CompressedPunctuations.RemoveAt(previous.CompressedPunctuations.Count - 1);
			}
			else if (PunctuationRules.IsPunctuation(previous.Text[previous.TextLength - 1]) && next.CompressedPunctuations.Count == 0)
			{
				previous.CompressedPunctuations.RemoveAt(previous.CompressedPunctuations.Count - 1);
			}
		}
		if (next.CompressedPunctuations.Count > 0 && previous.TextLength > 0 && !PunctuationRules.IsOpeningPunctuation(previous.Text[previous.TextLength - 1]) && PunctuationRules.IsOpeningPunctuation(next.Text[0]))
		{
			next.CompressedPunctuations.RemoveAt(0);
		}
	}

	/// <summary>
	/// Width() acts as the mark's offset within text of the given length. A lone mark survives only
	/// at the final offset: for length 5, offset 4 stays and offset 2 is removed.
	/// </summary>
	private void CompressPunctuation(List<MarkerState> marks, int length)
	{
		if (marks.Count == 1 && marks[0].Width() != length - 1)
		{
			RemovePunctuationMark(marks[0]);
			return;
		}
		if (marks.Count <= 1)
		{
			return;
		}
		for (int i = 0; i < marks.Count; i++)
		{
			// An opening mark must be first at offset 0 or follow the previous mark
			// directly; a closing mark must be last at the final offset or be followed
			// directly by the next. For example, marks at offsets 3 and 4 touch, while 3 and 5 do
			// not.
			if ((i == 0 && marks[i].Width() != 0 && PunctuationRules.IsOpeningPunctuation(marks[i].Marker()))
				|| (i == marks.Count - 1 && marks[i].Width() != length - 1 && PunctuationRules.IsClosingPunctuation(marks[i].Marker()))
				|| (i > 0 && PunctuationRules.IsOpeningPunctuation(marks[i].Marker()) && marks[i - 1].Width() + 1 != marks[i].Width())
				|| (i < marks.Count - 1 && PunctuationRules.IsClosingPunctuation(marks[i].Marker()) && marks[i].Width() + 1 != marks[i + 1].Width()))
			{
				RemovePunctuationMark(marks[i]);
				marks.RemoveAt(i);
				// Stepping back rechecks the mark that shifted into slot i after the removal.
				i--;
			}
		}
	}

	/// <summary>
	/// Removes the mark from its Style() owner's list: a TextRange with marks first, otherwise a
	/// FieldWrapper with marks. Any other owner is left unchanged.
	/// </summary>
	private void RemovePunctuationMark(MarkerState mark)
	{
		if (!(mark.Style() is TextRange) || (mark.Style() as TextRange).CompressedPunctuations.Count <= 0)
		{
			if (mark.Style() is FieldWrapper && (mark.Style() as FieldWrapper).GetPunctuationMarks().Count > 0)
			{
				(mark.Style() as FieldWrapper).GetPunctuationMarks().Remove(mark);
			}
			return;
		}
		(mark.Style() as TextRange).CompressedPunctuations.Remove(mark);
	}
}
