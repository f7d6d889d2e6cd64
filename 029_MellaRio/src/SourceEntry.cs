/*
 * Converts four kinds of source objects into one SourceEntry shape: style kind, lock mode, display
 * body, label text, a list of runs or segments, and the owning workbook. Each factory fills a
 * fresh entry and returns it. FromWrapper reuses FromNodeSource on the wrapper's properties and
 * then adds the formula flag.
 */
using System;
using System.Collections;


internal class SourceEntry
{
	internal static SourceEntry FromReader(TextBlock2 A_0, Workbook2 A_1)
	{
		SourceEntry sourceEntry = new SourceEntry();
		sourceEntry.Kind = A_0.GetLeadingStyle();
		sourceEntry.Mode = A_0.GetAppearance();
		// Body is built only when a display resolves or an index is set; otherwise it stays null.
		if (A_0.ResolveDisplay() != null || A_0.GetIndex() != -1)
		{
			sourceEntry.Body = A_0.BuildDisplay();
		}
		sourceEntry.Label = A_0.GetText();
		// The runs are re-ranged against the text length before being stored, so both runs and
		// text must exist; otherwise Items stays null.
		if (A_0.GetCharacterRuns() != null && A_0.GetText() != null)
		{
			SortedIndexBuilder.RebuildRanges(A_0.GetCharacterRuns(), A_0.GetText().Length, A_0.BuildDisplay(), true);
			sourceEntry.Items = A_0.GetCharacterRuns();
		}
		sourceEntry.Workbook = A_1;
		return sourceEntry;
	}

	internal static SourceEntry FromBuffer(CellFormat3 A_0, Workbook2 A_1)
	{
		SourceEntry sourceEntry = new SourceEntry();
		sourceEntry.Kind = A_0.Alignment();
		sourceEntry.Mode = A_0.Style();
		if (A_0.GetIndex() != -1)
		{
			sourceEntry.Body = A_0.BuildDisplay();
		}
		else if (A_0.RootNode() != null)
		{
			sourceEntry.Body = A_0.BuildDisplay();
		}
		sourceEntry.Label = A_0.Text();
		if (A_0.Children() != null && A_0.Text() != null)
		{
			SortedIndexBuilder.RebuildRanges(A_0.Children(), A_0.Text().Length, A_0.BuildDisplay(), true);
			sourceEntry.Items = A_0.Children();
		}
		sourceEntry.Workbook = A_1;
		return sourceEntry;
	}

	internal static SourceEntry FromNodeSource(RangeSegmenter A_0, Workbook2 A_1)
	{
		SourceEntry sourceEntry = new SourceEntry();
		sourceEntry.Kind = A_0.Kind();
		sourceEntry.Body = A_0.Range();
		sourceEntry.Label = A_0.Text();
		// Segments are merged only when present, but Items is assigned either way and so may be
		// null.
		if (A_0.Segments() != null)
		{
			A_0.MergeSegments();
		}
		sourceEntry.Items = A_0.Segments();
		sourceEntry.Workbook = A_1;
		// Only this factory fills Source.
		sourceEntry.Source = A_0.styles;
		return sourceEntry;
	}

	internal static SourceEntry FromWrapper(SheetRecord3 A_0, Workbook2 A_1)
	{
		SourceEntry result = SourceEntry.FromNodeSource(A_0.GetProps(), A_1);
		// The flag stays false unless formula text is present.
		if (A_0.GetFormulaText() != null)
		{
			result.HasFormula = true;
		}
		return result;
	}

	internal static SourceEntry FromStreamCursor(ChartLabel A_0, Workbook2 A_1)
	{
		SourceEntry sourceEntry = new SourceEntry();
		sourceEntry.Kind = A_0.LabelPosition();
		sourceEntry.Mode = A_0.Format();
		if (A_0.GetIndex() != -1)
		{
            sourceEntry.Body = A_0.BuildDisplay();
		}
		// This factory never sets Items, so it stays null.
		sourceEntry.Label = A_0.Text();
		sourceEntry.Workbook = A_1;
		return sourceEntry;
	}

	internal ItemKind Kind = ItemKind.General;

	internal LockMode Mode = LockMode.Normal;

	internal FontInfo2 Body;

	internal string Label;

	internal ArrayList Items;

	internal Workbook2 Workbook;

	/// <summary>
	/// Only FromWrapper sets this field.
	/// </summary>
	internal bool HasFormula;

	internal ValueMap Source;
}
