/*
 * Builds seven preset named styles for a workbook, one per static method, and every method follows
 * the same recipe. It creates seven CellFormat7 objects bound to the workbook, sets their fill
 * pattern, range slots and custom slots, then attaches them to a new NamedStyle in the reverse of
 * the order it created them. The methods keep no state of their own between calls. Each reads only
 * its WorkbookContext argument and a fixed integer key, and passes that key to
 * RecordTableEnumerator.b both for the style's name argument and for every SetCustomValue call.
 * The six accent methods share one layout and differ only in the key and the theme index (4
 * through 9), while the background and text methods each use a layout of their own.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class AnimationPresetFactory
{
	/// <summary>
	/// Creates the preset style that is based on the first background theme color.
	/// </summary>
	/// <param name="workbook">Owning workbook.</param>
	/// <returns>The named style with its region formats.</returns>
	internal static NamedStyle CreateBackgroundStyle(WorkbookContext workbook)
	{
		// Fixed key for this preset. Every RecordTableEnumerator.b call below receives it, so the
		// style's name argument and all custom values here use the same result, and changing it
		// changes all of them together.
		int key = 19;
		CellFormat7 format = null;
		// The array has exactly seven slots, and index runs from 0 to 6 as formats are created.
		// Adding an eighth format block without enlarging the array would throw
		// IndexOutOfRangeException at the eighth formats[index++].
		CellFormat7[] formats = new CellFormat7[7];
		int index = 0;

		// Each format is stored before it is configured. This works because the array holds a
		// reference to the same object, so the calls that follow on format still change the stored
		// entry.
		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Formats 0 and 1 (FirstColumn and FirstRowStripe) get identical settings: a solid
		// pattern, with slots 1 and 2 both set to theme index 0 and the same negative fourth
		// argument.
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.1499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.1499984740745262);

		// This repeats the previous block in a separate object, so a later edit to one of the two
		// region formats does not affect the other.
		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.1499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Formats 2 and 3 (FirstColumnStripe and SecondColumnStripe) call vjc(true) on Rules() and
		// put theme index 0 in slot 0. They put theme index 9 in slots 1 and 2, and every fourth
		// argument is zero.
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Format 4 (LastHeaderCell) sets only custom slot 5, with theme index 1. It calls no
		// PatternKind and sets no range slot, so it is the sparsest format in this style.
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Format 5 (FirstHeaderCell) repeats the settings of formats 2 and 3, then adds custom
		// slot 0 in theme index 1.
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0d);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Format 6 (WholeTable) puts theme index 1 in slot 0 and in custom slots 5 and 0. It never
		// calls PatternKind, so this method sets no fill for it.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 1, 0d);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 1, 0d);

		// The style is built from workbook.rix() and the same b result that the custom values use.
		// Entries are then added from formats[6] down to formats[0], so moving a format block
		// above would silently assign it to a different region.
		NamedStyle style = new NamedStyle(workbook.rix(), RecordTableEnumerator.b("", key));
		// The second argument is 1 for every entry in all seven methods.
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Creates the preset style that is based on the first accent theme color.
	/// </summary>
	/// <param name="workbook">Owning workbook.</param>
	/// <returns>The named style with its region formats.</returns>
	internal static NamedStyle CreateAccent1Style(WorkbookContext workbook)
	{
		// Key for this preset. The code below is the shared accent layout, which every later
		// accent method copies with its own key and theme index.
		int key = 0;
		CellFormat7 format = null;
		// Seven formats again, filled in creation order and mapped to regions in reverse by the
		// AddEntry calls at the end.
		CellFormat7[] formats = new CellFormat7[7];
		int index = 0;

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Formats 0 and 1 (FirstColumn and FirstRowStripe) get a solid fill, with theme index 4 in
		// slots 1 and 2 and a positive fourth argument of 0.5999938962981048.
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Formats 2, 3 and 5 share one setup with no fill: vjc(true) on Rules() and theme index 1
		// in slot 0. Format 4 uses the same setup and adds one custom slot.
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Format 4 (LastHeaderCell) is the only middle format with a custom value: slot 5 in theme
		// index 4, with a zero fourth argument.
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Format 6 (WholeTable) is the most detailed format. It puts theme index 1 in slot 0, then
		// a solid fill in theme index 4 whose fourth argument (0.7999816888943144) is larger than
		// that of formats 0 and 1.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.7999816888943144);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.7999816888943144);
		// Custom slots 3, 4, 5, 0, 8 and 7 are set in that order. The arguments are identical
		// apart from the slot number: theme index 4 and the fourth argument 0.3999755851924192.
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
		format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

		// The region mapping matches CreateBackgroundStyle, running from formats[6] for WholeTable
		// down to formats[0] for FirstColumn.
		NamedStyle style = new NamedStyle(workbook.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Creates the preset style that is based on the second accent theme color.
	/// </summary>
	/// <param name="workbook">Owning workbook.</param>
	/// <returns>The named style with its region formats.</returns>
	internal static NamedStyle CreateAccent2Style(WorkbookContext workbook)
	{
		// The layout is the same as CreateAccent1Style, with theme index 5 wherever that method
		// uses 4. Slot 0 still uses theme index 1.
		int key = 0;
		CellFormat7 format = null;
		CellFormat7[] formats = new CellFormat7[7];
		int index = 0;

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Formats 0 and 1 differ from the first accent preset only in theme index 5 for the fill
		// slots.
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// These middle formats have no fill, so the accent index appears only in format 4's custom
		// slot and in format 6.
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		// The LastHeaderCell custom slot follows the accent index, here 5, with a zero fourth
		// argument.
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// The WholeTable format keeps the same three fourth arguments as the other accent presets:
		// 0.7999816888943144 for the fill and 0.3999755851924192 for the six custom slots.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0.7999816888943144);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0.7999816888943144);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
		format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);

		// The name argument comes from b with this method's key, so it changes only if the key
		// changes.
		NamedStyle style = new NamedStyle(workbook.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Creates the preset style that is based on the third accent theme color.
	/// </summary>
	/// <param name="workbook">Owning workbook.</param>
	/// <returns>The named style with its region formats.</returns>
	internal static NamedStyle CreateAccent3Style(WorkbookContext workbook)
	{
		// Key 2 feeds every b call in this method. The layout is the same as CreateAccent1Style,
		// with theme index 6 replacing 4.
		int key = 2;
		CellFormat7 format = null;
		CellFormat7[] formats = new CellFormat7[7];
		int index = 0;

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// The first two region formats use a solid fill in theme index 6.
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Formats 2, 3 and 5 carry only the vjc(true) rule and theme index 1 in slot 0.
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		// Custom slot 5 for LastHeaderCell uses index 6 with a zero fourth argument, unlike the
		// WholeTable custom slots further down, which all pass 0.3999755851924192.
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Format 6 combines slot 0, a solid fill and six custom slots, all built from theme index
		// 6 except slot 0, which uses 1.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.7999816888943144);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.7999816888943144);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
		format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);

		// Entries are mapped from formats[6] down to formats[0], as in every preset here.
		NamedStyle style = new NamedStyle(workbook.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Creates the preset style that is based on the fourth accent theme color.
	/// </summary>
	/// <param name="workbook">Owning workbook.</param>
	/// <returns>The named style with its region formats.</returns>
	internal static NamedStyle CreateAccent4Style(WorkbookContext workbook)
	{
		// Key 12 feeds every b call in this method. The layout is the same as CreateAccent1Style,
		// with theme index 7 replacing 4.
		int key = 12;
		CellFormat7 format = null;
		CellFormat7[] formats = new CellFormat7[7];
		int index = 0;

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// The first two region formats use a solid fill in theme index 7, with the same positive
		// fourth argument as the other accent presets.
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// The three middle formats without custom values are identical to one another but are kept
		// as separate objects.
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		// Only this format among the middle four adds a custom value: slot 5 in theme index 7.
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Format 6 sets slot 0 before the fill and the custom slots, in the same order as the
		// other accent methods.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0.7999816888943144);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0.7999816888943144);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
		format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);

		// The style takes its name argument from b with key 12, and its WholeTable entry comes
		// from the last format built.
		NamedStyle style = new NamedStyle(workbook.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Creates the preset style that is based on the fifth accent theme color.
	/// </summary>
	/// <param name="workbook">Owning workbook.</param>
	/// <returns>The named style with its region formats.</returns>
	internal static NamedStyle CreateAccent5Style(WorkbookContext workbook)
	{
		// Key 11 feeds every b call in this method. The layout is the same as CreateAccent1Style,
		// with theme index 8 replacing 4.
		int key = 11;
		CellFormat7 format = null;
		CellFormat7[] formats = new CellFormat7[7];
		int index = 0;

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// A solid fill in theme index 8 fills slots 1 and 2 of the FirstColumn and FirstRowStripe
		// formats.
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// vjc(true) on Rules() and theme index 1 in slot 0 make up the whole setup for formats 2,
		// 3 and 5.
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		// The LastHeaderCell format adds custom slot 5 in theme index 8.
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// The WholeTable format uses theme index 8 for its fill and all six custom slots, and
		// theme index 1 for slot 0.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.7999816888943144);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.7999816888943144);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
		format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);

		// The array positions decide each region, so each block above must stay in its place for
		// the mapping to hold.
		NamedStyle style = new NamedStyle(workbook.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Creates the preset style that is based on the sixth accent theme color.
	/// </summary>
	/// <param name="workbook">Owning workbook.</param>
	/// <returns>The named style with its region formats.</returns>
	internal static NamedStyle CreateAccent6Style(WorkbookContext workbook)
	{
		// Key 3 feeds every b call in this method. The layout is the same as CreateAccent1Style,
		// with theme index 9 replacing 4.
		int key = 3;
		CellFormat7 format = null;
		CellFormat7[] formats = new CellFormat7[7];
		int index = 0;

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Theme index 9 is also the index that CreateBackgroundStyle uses for its stripe fills,
		// but there it has a zero fourth argument, while here it has 0.5999938962981048.
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.5999938962981048);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// These middle formats set no fill and no custom slot, only the vjc rule and slot 0.
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		// Custom slot 5 in theme index 9 distinguishes the LastHeaderCell format from the other
		// middle formats.
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 9, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// WholeTable is the last format built and takes array position 6.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.7999816888943144);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.7999816888943144);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 9, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 9, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 9, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 9, 0.3999755851924192);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 9, 0.3999755851924192);
		format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 9, 0.3999755851924192);

		// The region mapping is the same reverse order as the other accent presets.
		NamedStyle style = new NamedStyle(workbook.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Creates the preset style that is based on the first text theme color.
	/// </summary>
	/// <param name="workbook">Owning workbook.</param>
	/// <returns>The named style with its region formats.</returns>
	internal static NamedStyle CreateTextStyle(WorkbookContext workbook)
	{
		// Key 9 feeds every b call in this method. Its layout differs from the accent presets: the
		// fills use theme index 1 throughout, and the custom slots use theme index 0.
		int key = 9;
		CellFormat7 format = null;
		CellFormat7[] formats = new CellFormat7[7];
		int index = 0;

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Formats 0 and 1 fill slots 1 and 2 with theme index 1 and the fourth argument
		// 0.249977111117893. They are the only formats here that leave slot 0 unset.
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.249977111117893);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.249977111117893);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Formats 2 through 5 each set slot 0 to theme index 0, a solid fill in theme index 1, and
		// exactly one custom slot in theme index 0. That slot is 3 for format 2
		// (FirstColumnStripe), 4 for format 3 (SecondColumnStripe), 5 for format 4
		// (LastHeaderCell) and 0 for format 5 (FirstHeaderCell).
		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.249977111117893);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 0, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.249977111117893);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.249977111117893);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 0, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		// Format 4 uses a smaller fill fourth argument (0.1499984740745262) than formats 2 and 3,
		// and format 5 below passes zero.
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.1499984740745262);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.1499984740745262);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 0, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		format.Rules().vjc(true);
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		// Format 5's fill passes zero as its fourth argument, the only zero fill in this method.
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 0, 0d);

		format = new CellFormat7(workbook);
		formats[index++] = format;

		// Format 6 (WholeTable) has no custom slots and no vjc call. Its fill passes the largest
		// fourth argument in this method, 0.4499954222235786.
		format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
		format.PatternKind(FillPattern3.Solid);
		format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0.4499954222235786);
		format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0.4499954222235786);

		// Each format's array position, not its block's place in the text, fixes its region:
		// formats[6] goes to WholeTable and formats[0] to FirstColumn.
		NamedStyle style = new NamedStyle(workbook.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
		style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
		style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
		style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
		style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
		style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
		style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
		return style;
	}
}
