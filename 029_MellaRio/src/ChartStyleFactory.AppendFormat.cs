/*
 * Builds seven preset NamedStyle objects, each from a fixed list of CellFormat7 entries configured
 * in code. Every preset follows the same two-phase pattern. First it creates its formats one at a
 * time through AppendFormat, which fills a local array in creation order, and sets fill pattern,
 * ranged values and custom values on each. Then it builds a NamedStyle and registers every array
 * slot under a CommentKind, walking the array from the last index down to index 0. Nothing is
 * shared between calls besides the WorkbookContext passed in, so each call returns a fresh style
 * with its own format objects.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartStyleFactory
{
	/// <summary>
	/// Creates a format bound to the given context, stores it at the current count, and advances
	/// count so the next call fills the following slot. For example, with count at 3 the new format
	/// lands in formats[3] and count becomes 4. Each preset relies on this to make creation order
	/// equal array index. If count already equals the array length, the store throws
	/// IndexOutOfRangeException, so every preset's array size must match its number of AppendFormat
	/// calls.
	/// </summary>
	private static CellFormat7 AppendFormat(WorkbookContext context, CellFormat7[] formats, ref int count)
	{
		CellFormat7 format = new CellFormat7(context);
		// The post-increment stores at the old count before advancing it, so the first call on a
		// fresh counter writes index 0.
		formats[count++] = format;
		return format;
	}

	/// <summary>
	/// Builds the only preset with 11 formats, and the only one that uses a different set of
	/// CommentKind values in its final mapping. Its ranged and custom values use fixed third
	/// arguments rather than a themeColor variable.
	/// </summary>
	internal static NamedStyle CreateLayoutPresetOne(WorkbookContext context)
	{
		// The same key value is passed to every RecordTableEnumerator.b call below, including the
		// one that supplies the style's name argument. Changing it therefore changes the custom
		// values and the style name together.
		int key = 10;
		// The size must equal the eleven AppendFormat calls below. If a block is removed,
		// formats[10] stays null and is passed to AddEntry. If a block is added, AppendFormat
		// throws on the twelfth call.
		CellFormat7[] formats = new CellFormat7[11];
		int count = 0;
		CellFormat7 format;

		// This is index 0. Because the mapping at the end runs in reverse, it is registered under
		// (CommentKind)1.
		format = AppendFormat(context, formats, ref count);
		// Throughout this file, every Rules().vjc(true) call is followed by a SetRangeValue on
		// slot 0 for the same format.
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
		// Throughout this file, slots 1 and 2 are set only after PatternKind((FillPattern3)1),
		// always as a pair with identical arguments.
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 9, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, 9, -0.249977111117893);

		format = AppendFormat(context, formats, ref count);
		// Index 3 gets a single custom value on slot 0 and nothing else, with no pattern and no
		// ranged values.
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		// Index 5 mixes a pattern with custom values on slots 3, 4, 5 and 0. Slot 0 is written
		// last, so the call sequence here differs from the slot order.
		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 9, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, 9, -0.249977111117893);
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		// Index 6 carries the slot 3 and 4 custom values that index 5 also sets, and index 7
		// carries the slot 5 and 0 ones.
		format.SetCustomValue(3, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);
		format.SetCustomValue(4, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);

		// Indices 8 and 9 receive identical settings but remain separate CellFormat7 objects. A
		// later change to one does not touch the other.
		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 1, 0d);
		format.SetRangeValue(2, (FormulaErrorKind)4, 1, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 1, 0d);
		format.SetRangeValue(2, (FormulaErrorKind)4, 1, 0d);

		// This is index 10, the last format, so it is registered first, under CommentKind 0. Slot
		// 0 is set before PatternKind here, while slots 1 and 2 still follow it.
		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, 9, 0.7999816888943144);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 9, 0d);
		format.SetRangeValue(2, (FormulaErrorKind)4, 9, 0d);

		// The NamedStyle takes its first argument from context.rix(). Its second argument comes
		// from the same key used for the custom values above.
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		// The mapping is positional, pairing formats[10] down to formats[0] with kinds 0, 9, 29,
		// 5, 3, 15, 19, 22, 25, 26 and 1. Reordering the creation blocks above would silently move
		// settings to other kinds.
		style.AddEntry(0, 1, formats[10]);
		style.AddEntry((CommentKind)9, 1, formats[9]);
		style.AddEntry((CommentKind)29, 1, formats[8]);
		style.AddEntry((CommentKind)5, 1, formats[7]);
		style.AddEntry((CommentKind)3, 1, formats[6]);
		style.AddEntry((CommentKind)15, 1, formats[5]);
		style.AddEntry((CommentKind)19, 1, formats[4]);
		style.AddEntry((CommentKind)22, 1, formats[3]);
		style.AddEntry((CommentKind)25, 1, formats[2]);
		style.AddEntry((CommentKind)26, 1, formats[1]);
		style.AddEntry((CommentKind)1, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds a 12-format preset whose mapping kinds match those of presets Three to Seven. Unlike
	/// those presets, it passes fixed numbers as the third argument instead of a themeColor
	/// variable.
	/// </summary>
	internal static NamedStyle CreateLayoutPresetTwo(WorkbookContext context)
	{
		// Every b call in this method receives key 6, including the one that supplies the style's
		// name argument.
		int key = 6;
		// Twelve slots match the twelve AppendFormat calls below. Index 11 ends up registered
		// under CommentKind 0.
		CellFormat7[] formats = new CellFormat7[12];
		int count = 0;
		CellFormat7 format;

		// Index 0 uses the same pattern and slot 1 and 2 values as index 8. Index 10 repeats them
		// and adds a custom value on slot 0.
		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 1, 0.499984740745262);
		format.SetRangeValue(2, (FormulaErrorKind)4, 1, 0.499984740745262);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		// Index 3 passes 1 as the third argument for slot 0, while its neighbours pass 0.
		format.SetRangeValue(0, (FormulaErrorKind)4, 1, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		// Index 4 is the only Rules().vjc block in this method with a nonzero last argument.
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, -0.1499984740745262);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		// Indices 6 and 7 receive identical negative values on slots 1 and 2.
		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 0, -0.4499954222235786);
		format.SetRangeValue(2, (FormulaErrorKind)4, 0, -0.4499954222235786);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 0, -0.4499954222235786);
		format.SetRangeValue(2, (FormulaErrorKind)4, 0, -0.4499954222235786);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 1, 0.499984740745262);
		format.SetRangeValue(2, (FormulaErrorKind)4, 1, 0.499984740745262);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
		// Index 9 adds a custom value on slot 5. Through the reverse mapping it ends up under
		// (CommentKind)29.
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 1, 0.499984740745262);
		format.SetRangeValue(2, (FormulaErrorKind)4, 1, 0.499984740745262);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		// Index 11 sets slot 0 and then the slot 1 and 2 pair, and it is the only format here with
		// a custom value on slot 8. It is registered first, under CommentKind 0.
		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, -0.1499984740745262);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, 0, -0.499984740745262);
		format.SetRangeValue(2, (FormulaErrorKind)4, 0, -0.499984740745262);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		// The style name argument is derived from the same key as this method's custom values.
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		// Indices 11 down to 0 map to kinds 0, 9, 29, 8, 6, 4, 11, 19, 20, 25, 26 and 1. Presets
		// Three to Seven use this same sequence, so a change to the format layout should be
		// mirrored across all of them.
		style.AddEntry(0, 1, formats[11]);
		style.AddEntry((CommentKind)9, 1, formats[10]);
		style.AddEntry((CommentKind)29, 1, formats[9]);
		style.AddEntry((CommentKind)8, 1, formats[8]);
		style.AddEntry((CommentKind)6, 1, formats[7]);
		style.AddEntry((CommentKind)4, 1, formats[6]);
		style.AddEntry((CommentKind)11, 1, formats[5]);
		style.AddEntry((CommentKind)19, 1, formats[4]);
		style.AddEntry((CommentKind)20, 1, formats[3]);
		style.AddEntry((CommentKind)25, 1, formats[2]);
		style.AddEntry((CommentKind)26, 1, formats[1]);
		style.AddEntry((CommentKind)1, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Builds a 12-format preset in which every ranged value that is not a fixed zero uses
	/// themeColor as its third argument. Presets Four to Seven repeat this method call for call and
	/// differ only in key and themeColor.
	/// </summary>
	internal static NamedStyle CreateLayoutPresetThree(WorkbookContext context)
	{
		int key = 19;
		// Replaces the fixed third argument used elsewhere. The Rules().vjc slot 0 values and all
		// custom values still pass 0 here, not themeColor.
		int themeColor = 4;
		CellFormat7[] formats = new CellFormat7[12];
		int count = 0;
		CellFormat7 format;

		// Index 0 matches index 8 exactly. Index 10 repeats the same pair and adds a slot 0 custom
		// value.
		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		// Index 4 sets only slot 0, with no pattern. Index 11 later reuses this same slot 0 call
		// before adding its pattern.
		format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		// Indices 6 and 7 are identical, each with a positive value on both pattern slots.
		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

		// Index 9 is the only Rules().vjc format here that also gets a custom value, on slot 5.
		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		// Index 11 writes zero to slots 1 and 2 but still passes themeColor as their third
		// argument. It is registered under CommentKind 0.
		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0d);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0d);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		// The style name argument uses key 19, the same value as this method's custom values.
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		// The mapping is the same reverse sequence as preset Two. For example, formats[4], the
		// slot-0-only format, lands under (CommentKind)19.
		style.AddEntry(0, 1, formats[11]);
		style.AddEntry((CommentKind)9, 1, formats[10]);
		style.AddEntry((CommentKind)29, 1, formats[9]);
		style.AddEntry((CommentKind)8, 1, formats[8]);
		style.AddEntry((CommentKind)6, 1, formats[7]);
		style.AddEntry((CommentKind)4, 1, formats[6]);
		style.AddEntry((CommentKind)11, 1, formats[5]);
		style.AddEntry((CommentKind)19, 1, formats[4]);
		style.AddEntry((CommentKind)20, 1, formats[3]);
		style.AddEntry((CommentKind)25, 1, formats[2]);
		style.AddEntry((CommentKind)26, 1, formats[1]);
		style.AddEntry((CommentKind)1, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Repeats preset Three with key 13 and themeColor 5. The format layout and CommentKind mapping
	/// are the same.
	/// </summary>
	internal static NamedStyle CreateLayoutPresetFour(WorkbookContext context)
	{
		// Passed to every b call in this method, including the name argument at the end.
		int key = 13;
		int themeColor = 5;
		CellFormat7[] formats = new CellFormat7[12];
		int count = 0;
		CellFormat7 format;

		// As in preset Three, indices 0, 8 and 10 share the same slot 1 and 2 values.
		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0d);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0d);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		// The name and custom values both derive from key 13.
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(0, 1, formats[11]);
		style.AddEntry((CommentKind)9, 1, formats[10]);
		style.AddEntry((CommentKind)29, 1, formats[9]);
		style.AddEntry((CommentKind)8, 1, formats[8]);
		style.AddEntry((CommentKind)6, 1, formats[7]);
		style.AddEntry((CommentKind)4, 1, formats[6]);
		style.AddEntry((CommentKind)11, 1, formats[5]);
		style.AddEntry((CommentKind)19, 1, formats[4]);
		style.AddEntry((CommentKind)20, 1, formats[3]);
		style.AddEntry((CommentKind)25, 1, formats[2]);
		style.AddEntry((CommentKind)26, 1, formats[1]);
		style.AddEntry((CommentKind)1, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Repeats preset Three with key 16 and themeColor 6. The format layout and CommentKind mapping
	/// are the same.
	/// </summary>
	internal static NamedStyle CreateLayoutPresetFive(WorkbookContext context)
	{
		// Passed to every b call below, so the style's name argument and its custom values change
		// together.
		int key = 16;
		int themeColor = 6;
		CellFormat7[] formats = new CellFormat7[12];
		int count = 0;
		CellFormat7 format;

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		// The last format created, index 11, is registered first, under CommentKind 0.
		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0d);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0d);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(0, 1, formats[11]);
		style.AddEntry((CommentKind)9, 1, formats[10]);
		style.AddEntry((CommentKind)29, 1, formats[9]);
		style.AddEntry((CommentKind)8, 1, formats[8]);
		style.AddEntry((CommentKind)6, 1, formats[7]);
		style.AddEntry((CommentKind)4, 1, formats[6]);
		style.AddEntry((CommentKind)11, 1, formats[5]);
		style.AddEntry((CommentKind)19, 1, formats[4]);
		style.AddEntry((CommentKind)20, 1, formats[3]);
		style.AddEntry((CommentKind)25, 1, formats[2]);
		style.AddEntry((CommentKind)26, 1, formats[1]);
		style.AddEntry((CommentKind)1, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Repeats preset Three with key 10 and themeColor 7. The format layout and CommentKind mapping
	/// are the same.
	/// </summary>
	internal static NamedStyle CreateLayoutPresetSix(WorkbookContext context)
	{
		// This is the same key value as preset One, so both presets pass identical arguments to
		// each b call, including the one for the style's name argument.
		int key = 10;
		int themeColor = 7;
		CellFormat7[] formats = new CellFormat7[12];
		int count = 0;
		CellFormat7 format;

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		// Index 11 takes its slot 0 value from themeColor 7 but its slot 8 custom value from a
		// fixed 0.
		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0d);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0d);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		// The style's first argument is context.rix(), as in every other preset, and its name
		// argument uses key 10.
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(0, 1, formats[11]);
		style.AddEntry((CommentKind)9, 1, formats[10]);
		style.AddEntry((CommentKind)29, 1, formats[9]);
		style.AddEntry((CommentKind)8, 1, formats[8]);
		style.AddEntry((CommentKind)6, 1, formats[7]);
		style.AddEntry((CommentKind)4, 1, formats[6]);
		style.AddEntry((CommentKind)11, 1, formats[5]);
		style.AddEntry((CommentKind)19, 1, formats[4]);
		style.AddEntry((CommentKind)20, 1, formats[3]);
		style.AddEntry((CommentKind)25, 1, formats[2]);
		style.AddEntry((CommentKind)26, 1, formats[1]);
		style.AddEntry((CommentKind)1, 1, formats[0]);
		return style;
	}

	/// <summary>
	/// Repeats preset Three with key 17 and themeColor 8, the highest themeColor passed in this
	/// file.
	/// </summary>
	internal static NamedStyle CreateLayoutPresetSeven(WorkbookContext context)
	{
		// Passed to every b call below, including the style's name argument.
		int key = 17;
		int themeColor = 8;
		CellFormat7[] formats = new CellFormat7[12];
		int count = 0;
		CellFormat7 format;

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

		format = AppendFormat(context, formats, ref count);
		format.Rules().vjc(true);
		format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
		format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		format = AppendFormat(context, formats, ref count);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);
		format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		// Index 11 is registered first, under CommentKind 0.
		format = AppendFormat(context, formats, ref count);
		format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);
		format.PatternKind((FillPattern3)1);
		format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0d);
		format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0d);
		format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

		// The name argument comes from key 17, and the formats are attached after construction
		// through AddEntry.
		NamedStyle style = new NamedStyle(context.rix(), RecordTableEnumerator.b("", key));
		style.AddEntry(0, 1, formats[11]);
		style.AddEntry((CommentKind)9, 1, formats[10]);
		style.AddEntry((CommentKind)29, 1, formats[9]);
		style.AddEntry((CommentKind)8, 1, formats[8]);
		style.AddEntry((CommentKind)6, 1, formats[7]);
		style.AddEntry((CommentKind)4, 1, formats[6]);
		style.AddEntry((CommentKind)11, 1, formats[5]);
		style.AddEntry((CommentKind)19, 1, formats[4]);
		style.AddEntry((CommentKind)20, 1, formats[3]);
		style.AddEntry((CommentKind)25, 1, formats[2]);
		style.AddEntry((CommentKind)26, 1, formats[1]);
		// formats[1] is a Rules().vjc format with slot 0 set to zero, registered under
		// (CommentKind)26 as in presets Two to Six.
		style.AddEntry((CommentKind)1, 1, formats[0]);
		return style;
	}
}
