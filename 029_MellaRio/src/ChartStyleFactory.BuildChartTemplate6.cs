/*
 * Builds six table-style definitions, each returned as a new NamedStyle that ties CellFormat7
 * objects to CommentKind table elements. Every method follows the same path: allocate a fixed-size
 * format array, create and configure the formats in order through Rules().vjc, SetRangeValue,
 * PatternKind and SetCustomValue, then name the style from context.rix() and
 * RecordTableEnumerator.b for the method's key and register the formats with AddEntry. Five
 * methods (keys 6, 8, 16, 0 and 1) share one eleven-format layout and differ only in the theme
 * index passed. The key-9 method uses ten formats and a different set of table elements. The
 * methods share no state; each call builds fresh objects from the given context.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartStyleFactory
{
	/// <summary>
	/// Eleven formats are built and then bound to eleven table elements. Layout: formats 0, 1 and 4
	/// are identical, 8 and 9 are identical, and format 5 repeats the custom slots of formats 6 (3,
	/// 4) and 7 (5, 0) together. Every colour in this method uses theme index 4 apart from the
	/// index 0 and 1 values.
	/// </summary>
	internal static NamedStyle BuildChartTemplate6(WorkbookContext context)
	{
		// The key names the style and feeds each RecordTableEnumerator.b call, but it plays no
		// part in the colours: the theme index is a separate literal, so changing the key leaves
		// the fills and borders as they are.
		int key = 6;
		CellFormat7 format;
		// The array length must equal the number of creation blocks below: one block too many
		// throws IndexOutOfRangeException, and one too few leaves a null slot that still reaches
		// AddEntry at the end.
		CellFormat7[] formats = new CellFormat7[11];
		int index = 0;

		// The chained assignment stores the new object in the array slot and in the local at once,
		// so the calls that follow configure exactly the object just stored; index then points at
		// the next free slot.
		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		// Slot 0 set through SetRangeValue takes theme index 0 with a tint of 0; formats 0, 1 and
		// 4 stop here, which is why they end up identical.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		// In every format that fills slots 1 and 2, PatternKind(Solid) is called first and both
		// slots then receive the same theme index and tint.
		format.PatternKind(FillPattern3.Solid);
		// Both slots take theme index 4 darkened by the same negative tint, -0.249977111117893;
		// format 5 repeats this pair of values.
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.249977111117893);

		formats[index++] = format = new CellFormat7(context);
		// This format sets no slot through SetRangeValue; its only setting is custom slot 0, with
		// theme index 4 and tint 0.3999755851924192, the same tint used for all the custom slots
		// in this method.
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.249977111117893);
		// Format 5 combines the solid fill of format 2 with custom slots 3, 4, 5 and 0, so it
		// carries the settings of formats 6 and 7 together; editing one of those formats without
		// this one makes them diverge.
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		// Slots 3 and 4 only; the next format takes slots 5 and 0, so the four custom slots are
		// split in two pairs.
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		// Formats 8 and 9 are built with identical calls: text rule via vjc, slot 0 at theme index
		// 0, and a solid fill at theme index 1 with no tint.
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

		formats[index++] = format = new CellFormat7(context);
		// The last format is the only one here where slot 0 takes theme index 4 (tint
		// 0.7999816888943144) while its solid fill takes theme index 4 with no tint.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 4, 0.7999816888943144);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0d);

		// The style is created only after all eleven formats exist, and both its name argument and
		// every SetCustomValue string come from RecordTableEnumerator.b with the same key.
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		// Entries are added from the highest index down; the CommentKind-to-index pairing is what
		// matters, and every call passes 1 as its second argument.
		style.AddEntry(CommentKind.WholeTable, 1, formats[10]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[9]);
		style.AddEntry(CommentKind.PageFieldValues, 1, formats[8]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[7]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[6]);
		style.AddEntry(CommentKind.ThirdSubtotalColumn, 1, formats[5]);
		style.AddEntry(CommentKind.BlankRow, 1, formats[4]);
		style.AddEntry(CommentKind.ThirdColumnSubheading, 1, formats[3]);
		style.AddEntry(CommentKind.ThirdRowSubheading, 1, formats[2]);
		style.AddEntry(CommentKind.PageFieldLabels, 1, formats[1]);
		// HeaderRow takes format 0, the plain vjc/slot-0 format that PageFieldLabels and BlankRow
		// also receive.
		style.AddEntry(CommentKind.HeaderRow, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same eleven-format layout and element mapping as the key-6 template; only the theme index
	/// differs, 5 in place of 4, with identical tints.
	/// </summary>
	internal static NamedStyle BuildChartTemplate8(WorkbookContext context)
	{
		int key = 8;
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[11];
		int index = 0;

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		// Theme index 5 with tint -0.249977111117893 on both fill slots, matching format 5 below.
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, -0.249977111117893);

		formats[index++] = format = new CellFormat7(context);
		// Custom slot 0 with theme index 5 and tint 0.3999755851924192; every custom slot in this
		// method uses that pair.
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, -0.249977111117893);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		// Formats 8 and 9 keep theme index 1 with no tint, exactly as in the other eleven-format
		// templates; only the theme-5 values change between them.
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

		formats[index++] = format = new CellFormat7(context);
		// Slot 0 takes theme index 5 lightened by 0.7999816888943144, while the solid fill below
		// uses the same index untinted.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 5, 0.7999816888943144);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0d);

		// The key 8 names this style, and the element mapping matches the key-6 template entry for
		// entry.
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[10]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[9]);
		style.AddEntry(CommentKind.PageFieldValues, 1, formats[8]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[7]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[6]);
		style.AddEntry(CommentKind.ThirdSubtotalColumn, 1, formats[5]);
		style.AddEntry(CommentKind.BlankRow, 1, formats[4]);
		style.AddEntry(CommentKind.ThirdColumnSubheading, 1, formats[3]);
		style.AddEntry(CommentKind.ThirdRowSubheading, 1, formats[2]);
		style.AddEntry(CommentKind.PageFieldLabels, 1, formats[1]);
		style.AddEntry(CommentKind.HeaderRow, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same eleven-format layout and mapping as the key-6 template, with theme index 6 wherever
	/// that template uses 4.
	/// </summary>
	internal static NamedStyle BuildChartTemplate16(WorkbookContext context)
	{
		// The key is 16 although the theme index is 6, which again shows the two values are set
		// independently.
		int key = 16;
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[11];
		int index = 0;

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		// Both fill slots use theme index 6 with tint -0.249977111117893.
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, -0.249977111117893);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, -0.249977111117893);
		// Custom slots 3, 4, 5 and 0 each receive theme index 6 with tint 0.3999755851924192,
		// mirroring formats 6 and 7.
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

		formats[index++] = format = new CellFormat7(context);
		// Slot 0 uses theme index 6 tinted by 0.7999816888943144; slots 1 and 2 use index 6 with
		// no tint.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 6, 0.7999816888943144);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0d);

		// WholeTable receives formats[10], the format built last.
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[10]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[9]);
		style.AddEntry(CommentKind.PageFieldValues, 1, formats[8]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[7]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[6]);
		style.AddEntry(CommentKind.ThirdSubtotalColumn, 1, formats[5]);
		style.AddEntry(CommentKind.BlankRow, 1, formats[4]);
		style.AddEntry(CommentKind.ThirdColumnSubheading, 1, formats[3]);
		style.AddEntry(CommentKind.ThirdRowSubheading, 1, formats[2]);
		style.AddEntry(CommentKind.PageFieldLabels, 1, formats[1]);
		style.AddEntry(CommentKind.HeaderRow, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same eleven-format layout and mapping as the key-6 template, with theme index 7 in place of
	/// 4.
	/// </summary>
	internal static NamedStyle BuildChartTemplate0(WorkbookContext context)
	{
		// A key of 0 is passed to RecordTableEnumerator.b like any other key.
		int key = 0;
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[11];
		int index = 0;

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		// Both fill slots take theme index 7 with tint -0.249977111117893.
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, -0.249977111117893);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, -0.249977111117893);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
		// Slot 0 is the last custom slot set in format 5, as in the other templates; custom slot 0
		// also appears in formats 3 and 7.
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

		formats[index++] = format = new CellFormat7(context);
		// Slot 0 at theme index 7, tint 0.7999816888943144, with an untinted solid fill at index
		// 7.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 7, 0.7999816888943144);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0d);

		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[10]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[9]);
		style.AddEntry(CommentKind.PageFieldValues, 1, formats[8]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[7]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[6]);
		style.AddEntry(CommentKind.ThirdSubtotalColumn, 1, formats[5]);
		style.AddEntry(CommentKind.BlankRow, 1, formats[4]);
		style.AddEntry(CommentKind.ThirdColumnSubheading, 1, formats[3]);
		style.AddEntry(CommentKind.ThirdRowSubheading, 1, formats[2]);
		style.AddEntry(CommentKind.PageFieldLabels, 1, formats[1]);
		style.AddEntry(CommentKind.HeaderRow, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Uses a layout of its own with ten formats, all coloured from theme index 4 (plus 0 and 1),
	/// bound to a different element set that includes TotalRow, LastColumn and SecondRowStripe and
	/// leaves out FirstRowStripe, FirstColumn, ThirdSubtotalColumn and ThirdColumnSubheading.
	/// </summary>
	internal static NamedStyle BuildChartTemplate9(WorkbookContext context)
	{
		int key = 9;
		CellFormat7 format;
		// Ten slots, one fewer than the other templates, matching the ten creation blocks and the
		// ten AddEntry calls below.
		CellFormat7[] formats = new CellFormat7[10];
		int index = 0;

		// Format 0 is built like format 1 except that it has no vjc call.
		formats[index++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.499984740745262);
		// Custom slot 7 appears only in this template; here it takes the same theme index and tint
		// as the fill, -0.499984740745262.
		format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, -0.499984740745262);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.499984740745262);
		format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, -0.499984740745262);

		// Slot 0 takes theme index 1 here, whereas the eleven-format templates put index 0 on
		// their text slots.
		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		// Lightened fill at tint 0.7999816888943144 on slots 1 and 2, with custom slots 5 and 0 at
		// the milder tint 0.3999755851924192.
		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.7999816888943144);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.7999816888943144);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

		// Custom slot 0 here uses tint 0.7999816888943144, not the 0.3999755851924192 used for the
		// same slot in format 3.
		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.7999816888943144);

		// Only custom slots 3 and 4, as in format 6 of the eleven-format templates, but with tint
		// 0.7999816888943144.
		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.7999816888943144);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.7999816888943144);

		// Format 6 holds only a solid fill at tint 0.3999755851924192; it sets no text slot and no
		// rule.
		formats[index++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.3999755851924192);

		// Formats 7 and 8 begin with the same calls; format 8 adds custom slots 0 and 7 after the
		// fill.
		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.499984740745262);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.499984740745262);
		// Custom slot 0 takes theme index 4 with a tint of 0, and slot 7 then repeats the fill's
		// -0.499984740745262.
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0d);
		format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, -0.499984740745262);

		// The last format mixes three tints of theme index 4: 0.5999938962981048 on the fill and
		// 0.7999816888943144 on custom slot 7, with slot 0 at theme index 1.
		formats[index++] = format = new CellFormat7(context);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);
		format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.7999816888943144);

		// The style is named from key 9 and then given ten entries, from formats[9] down to
		// formats[0].
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		// WholeTable again receives the last format built, as in every template in this file.
		style.AddEntry(CommentKind.WholeTable, 1, formats[9]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[8]);
		style.AddEntry(CommentKind.PageFieldValues, 1, formats[7]);
		style.AddEntry(CommentKind.SecondRowStripe, 1, formats[6]);
		style.AddEntry(CommentKind.LastColumn, 1, formats[5]);
		style.AddEntry(CommentKind.BlankRow, 1, formats[4]);
		style.AddEntry(CommentKind.ThirdRowSubheading, 1, formats[3]);
		style.AddEntry(CommentKind.PageFieldLabels, 1, formats[2]);
		style.AddEntry(CommentKind.HeaderRow, 1, formats[1]);
		// TotalRow takes format 0, the only format here without the vjc rule.
		style.AddEntry(CommentKind.TotalRow, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Same eleven-format layout and mapping as the key-6 template, with theme index 8 wherever
	/// that template uses 4.
	/// </summary>
	internal static NamedStyle BuildChartTemplate1(WorkbookContext context)
	{
		int key = 1;
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[11];
		int index = 0;

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		// Both fill slots take theme index 8 with tint -0.249977111117893.
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, -0.249977111117893);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, -0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, -0.249977111117893);
		// Custom slots 3, 4, 5 and 0 all take theme index 8 with tint 0.3999755851924192.
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

		formats[index++] = format = new CellFormat7(context);
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

		formats[index++] = format = new CellFormat7(context);
		// Slot 0 at theme index 8 tinted by 0.7999816888943144; the fill uses index 8 with no
		// tint.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 8, 0.7999816888943144);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0d);

		// The style name comes from key 1, and the entries follow the same order as in the key-6
		// template.
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[10]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[9]);
		style.AddEntry(CommentKind.PageFieldValues, 1, formats[8]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[7]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[6]);
		style.AddEntry(CommentKind.ThirdSubtotalColumn, 1, formats[5]);
		style.AddEntry(CommentKind.BlankRow, 1, formats[4]);
		style.AddEntry(CommentKind.ThirdColumnSubheading, 1, formats[3]);
		style.AddEntry(CommentKind.ThirdRowSubheading, 1, formats[2]);
		style.AddEntry(CommentKind.PageFieldLabels, 1, formats[1]);
		// HeaderRow receives formats[0], the first format created, which completes the eleven
		// entries.
		style.AddEntry(CommentKind.HeaderRow, 1, formats[0]);
		return style;
	}
}
