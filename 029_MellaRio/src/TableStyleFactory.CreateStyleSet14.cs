/*
 * Builds predefined table styles for a workbook: each static factory creates a fixed run of
 * CellFormat7 objects, configures each one through apam and apbm calls with theme colors, and then
 * binds them to table style elements on a new TableStyle, which it returns. In every method the
 * formats are stored in xfExts in creation order through the counter i, and the binding step reads
 * the array from the highest index down, so the last format built goes to the first element
 * listed. The local int key is the only value shared between the steps of a method, because it
 * feeds every CellsColor.b call and the TableStyle constructor. The methods share no state and can
 * be called in any order, and each call returns new objects tied to the given workbook.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class TableStyleFactory
{
	/// <summary>
	/// Produces the key-14 style from twelve formats. It is the only method here that binds
	/// WholeTable, SecondColumnStripe, SecondRowSubheading and FirstRowSubheading, and it binds no
	/// HeaderRow, TotalRow or ThirdSubtotalColumn; its key-colored calls use theme index 9, apart
	/// from the two that use theme 0.
	/// </summary>
	internal static TableStyle CreateStyleSet14(Workbook2 workbook)
	{
		CellFormat7 xf;
		TableStyle style;
		int i = 0;
		// Passed to every CellsColor.b call below and to the TableStyle constructor, so changing
		// it here moves the style and all its key-colored format calls together.
		int key = 14;

		xf = null;
		// The length of 12 must match the number of blocks below, because i ends at 12. A
		// thirteenth xfExts[i++] would throw IndexOutOfRangeException, and removing a block would
		// leave xfExts[11] null when it reaches ldl.
		CellFormat7[] xfExts = new CellFormat7[12];

		i = 0;

		// Format 0 is bound last, to PageFieldLabels. Format 4 repeats its two calls exactly, and
		// formats 1, 5, 9 and 10 open with the same pair; each block still builds its own
		// CellFormat7 instance.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		// Solid is set before the two calls whose first argument is 1 and 2, and every block in
		// this file that has a fill keeps this order.
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 9, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 9, 0.7999816888943144);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 0, 0d);

		// Formats 2 and 3 are the same single call with first argument 5 and the key color, bound
		// to SecondRowSubheading and FirstRowSubheading respectively.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 9, 0.7999816888943144);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 9, 0.7999816888943144);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);

		// Format 5, for BlankRow, repeats format 1's calls up to the fill and then passes
		// 0.5999938962981048 instead of 0.7999816888943144 to its key-colored calls with first
		// arguments 5 and 0.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 9, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 9, 0.7999816888943144);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 9, 0.5999938962981048);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 9, 0.5999938962981048);

		// Formats 6 and 7 set the same four first-argument slots, 3, 4, 5 and 0, with theme 9.
		// They differ only in the trailing value, 0d here and 0.5999938962981048 in format 7, and
		// are bound to FirstColumn and FirstRowStripe.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(3, CellsColor.b("", key), ColorKind.Theme, 9, 0d);
		xf.apam(4, CellsColor.b("", key), ColorKind.Theme, 9, 0d);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 9, 0d);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 9, 0d);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(3, CellsColor.b("", key), ColorKind.Theme, 9, 0.5999938962981048);
		xf.apam(4, CellsColor.b("", key), ColorKind.Theme, 9, 0.5999938962981048);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 9, 0.5999938962981048);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 9, 0.5999938962981048);

		// Format 8 makes a single key-colored call in slot 4 and is bound to SecondColumnStripe.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(4, CellsColor.b("", key), ColorKind.Theme, 9, 0d);

		// Format 9 adds the two opening calls of format 0 to format 6's four slot calls and is
		// bound to GrandTotalRow. Format 10 repeats format 9 and adds a slot-7 call with theme 0,
		// for FirstHeaderCell.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(3, CellsColor.b("", key), ColorKind.Theme, 9, 0d);
		xf.apam(4, CellsColor.b("", key), ColorKind.Theme, 9, 0d);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 9, 0d);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 9, 0d);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(3, CellsColor.b("", key), ColorKind.Theme, 9, 0d);
		xf.apam(4, CellsColor.b("", key), ColorKind.Theme, 9, 0d);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 9, 0d);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 9, 0d);
		xf.apam(7, CellsColor.b("", key), ColorKind.Theme, 0, 0d);

		// The last format built, read back as xfExts[11] for WholeTable. Its slot-0 call without a
		// CellsColor uses theme 9, while every other such call in this method uses theme 1.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(0, ColorKind.Theme, 9, -0.249977111117893);
		xf.apam(7, CellsColor.b("", key), ColorKind.Theme, 9, 0.7999816888943144);

		// The style receives the same CellsColor.b("", key) as the formats. The bindings walk
		// xfExts from index 11 down to 0, so elements and formats pair by reverse creation order:
		// the first format built (index 0) lands on PageFieldLabels and the twelfth (index 11) on
		// WholeTable. Reordering the blocks above therefore rebinds elements without any error.
		// Every ldl call in this file passes 1 as its second argument.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", key));
		style.ldl(TableStyleElementType.WholeTable, 1, xfExts[11]);
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, xfExts[10]);
		style.ldl(TableStyleElementType.GrandTotalRow, 1, xfExts[9]);
		style.ldl(TableStyleElementType.SecondColumnStripe, 1, xfExts[8]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, xfExts[7]);
		style.ldl(TableStyleElementType.FirstColumn, 1, xfExts[6]);
		style.ldl(TableStyleElementType.BlankRow, 1, xfExts[5]);
		style.ldl(TableStyleElementType.FirstColumnSubheading, 1, xfExts[4]);
		style.ldl(TableStyleElementType.FirstRowSubheading, 1, xfExts[3]);
		style.ldl(TableStyleElementType.SecondRowSubheading, 1, xfExts[2]);
		style.ldl(TableStyleElementType.ThirdRowSubheading, 1, xfExts[1]);
		style.ldl(TableStyleElementType.PageFieldLabels, 1, xfExts[0]);

		return style;
	}

	/// <summary>
	/// Builds the key-10 style from eleven formats, bound to the same element list as
	/// CreateStyleSet2Accent, CreateStyleSet2Alternate and CreateStyleSet16. Fills and key-colored
	/// calls use theme 0 with negative trailing values, and BlankRow's format uses theme 1 with
	/// 0.499984740745262.
	/// </summary>
	internal static TableStyle CreateStyleSet10(Workbook2 workbook)
	{
		CellFormat7 xf;
		TableStyle style;
		int i = 0;
		int key = 10;

		xf = null;
		// There are eleven entries for eleven blocks, and index 10 is the highest one read by ldl.
		// Adding a block needs both a larger array and a new binding.
		CellFormat7[] xfExts = new CellFormat7[11];

		i = 0;

		// Formats 0 and 1 are identical and go to TotalRow and HeaderRow. They are separate
		// objects, so editing one block leaves the other element unchanged.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 0, -0.3499862666707358);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 0, -0.3499862666707358);

		// Formats 2 and 4 carry only the apbm().ntl(true) call and the theme-1 slot-0 call, and
		// are bound to PageFieldLabels and FirstColumnSubheading. Format 3 between them adds a
		// key-colored slot-0 call and goes to ThirdRowSubheading.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 0, -0.3499862666707358);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);

		// Format 5, for BlankRow, is the only one in this method that uses theme 1 in its
		// key-colored calls, with the value 0.499984740745262 in slots 5 and 0.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 1, 0.499984740745262);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 1, 0.499984740745262);

		// Formats 6 and 8 set only the solid fill and theme 0 at -0.1499984740745262 in slots 1
		// and 2, for ThirdSubtotalColumn and FirstRowStripe. Format 7 repeats this and adds slots
		// 3 and 4 at -0.249977111117893, for FirstColumn.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(3, CellsColor.b("", key), ColorKind.Theme, 0, -0.249977111117893);
		xf.apam(4, CellsColor.b("", key), ColorKind.Theme, 0, -0.249977111117893);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		// Formats 9 and 10 share the opening calls and the fill and differ only in their
		// key-colored call: slot 5 for GrandTotalRow and slot 0 for FirstHeaderCell.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 0, -0.3499862666707358);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 0, -0.3499862666707358);

		// This uses the same reverse pairing as CreateStyleSet14 but starts at xfExts[10].
		// TotalRow takes index 0, the first format built, and FirstHeaderCell takes index 10.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", key));
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, xfExts[10]);
		style.ldl(TableStyleElementType.GrandTotalRow, 1, xfExts[9]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, xfExts[8]);
		style.ldl(TableStyleElementType.FirstColumn, 1, xfExts[7]);
		style.ldl(TableStyleElementType.ThirdSubtotalColumn, 1, xfExts[6]);
		style.ldl(TableStyleElementType.BlankRow, 1, xfExts[5]);
		style.ldl(TableStyleElementType.FirstColumnSubheading, 1, xfExts[4]);
		style.ldl(TableStyleElementType.ThirdRowSubheading, 1, xfExts[3]);
		style.ldl(TableStyleElementType.PageFieldLabels, 1, xfExts[2]);
		style.ldl(TableStyleElementType.HeaderRow, 1, xfExts[1]);
		style.ldl(TableStyleElementType.TotalRow, 1, xfExts[0]);

		return style;
	}

	/// <summary>
	/// Uses the eleven-format layout and bindings of CreateStyleSet10, but the fills in formats 0,
	/// 1, 9 and 10 and all key-colored calls use theme 4. The fills take 0.7999816888943144, the
	/// key-colored calls take 0.3999755851924192, and formats 6 to 8 keep the theme 0 fills. key is
	/// 2, the same as in CreateStyleSet2Alternate.
	/// </summary>
	internal static TableStyle CreateStyleSet2Accent(Workbook2 workbook)
	{
		CellFormat7 xf;
		TableStyle style;
		int i = 0;
		int key = 2;

		xf = null;
		CellFormat7[] xfExts = new CellFormat7[11];

		i = 0;

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 4, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 4, 0.7999816888943144);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 4, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 4, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 4, 0.7999816888943144);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 4, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 4, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);

		// BlankRow's format here uses theme 4 at 0d in slots 5 and 0, where CreateStyleSet10 uses
		// theme 1.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 4, 0d);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 4, 0d);

		// Formats 6 to 8 match those of CreateStyleSet10 call for call, so these elements do not
		// follow the theme 4 choice.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(3, CellsColor.b("", key), ColorKind.Theme, 0, -0.249977111117893);
		xf.apam(4, CellsColor.b("", key), ColorKind.Theme, 0, -0.249977111117893);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 4, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 4, 0.7999816888943144);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 4, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 4, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 4, 0.7999816888943144);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 4, 0.3999755851924192);

		// The TableStyle gets CellsColor.b("", 2), as in CreateStyleSet2Alternate. The two styles
		// built by these methods therefore differ only in the theme index inside their formats: 4
		// here and 5 there.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", key));
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, xfExts[10]);
		style.ldl(TableStyleElementType.GrandTotalRow, 1, xfExts[9]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, xfExts[8]);
		style.ldl(TableStyleElementType.FirstColumn, 1, xfExts[7]);
		style.ldl(TableStyleElementType.ThirdSubtotalColumn, 1, xfExts[6]);
		style.ldl(TableStyleElementType.BlankRow, 1, xfExts[5]);
		style.ldl(TableStyleElementType.FirstColumnSubheading, 1, xfExts[4]);
		style.ldl(TableStyleElementType.ThirdRowSubheading, 1, xfExts[3]);
		style.ldl(TableStyleElementType.PageFieldLabels, 1, xfExts[2]);
		style.ldl(TableStyleElementType.HeaderRow, 1, xfExts[1]);
		style.ldl(TableStyleElementType.TotalRow, 1, xfExts[0]);

		return style;
	}

	/// <summary>
	/// Repeats CreateStyleSet2Accent with theme index 5 in place of 4 in every call that used it.
	/// The key, array size, call order and element bindings are unchanged.
	/// </summary>
	internal static TableStyle CreateStyleSet2Alternate(Workbook2 workbook)
	{
		CellFormat7 xf;
		TableStyle style;
		int i = 0;
		int key = 2;

		xf = null;
		CellFormat7[] xfExts = new CellFormat7[11];

		i = 0;

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 5, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 5, 0.7999816888943144);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 5, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 5, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 5, 0.7999816888943144);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 5, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 5, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);

		// BlankRow uses theme 5 at 0d in slots 5 and 0.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 5, 0d);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 5, 0d);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(3, CellsColor.b("", key), ColorKind.Theme, 0, -0.249977111117893);
		xf.apam(4, CellsColor.b("", key), ColorKind.Theme, 0, -0.249977111117893);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 5, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 5, 0.7999816888943144);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 5, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 5, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 5, 0.7999816888943144);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 5, 0.3999755851924192);

		// The bindings are identical to those of the other eleven-format methods: index 0 goes to
		// TotalRow and index 10 to FirstHeaderCell.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", key));
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, xfExts[10]);
		style.ldl(TableStyleElementType.GrandTotalRow, 1, xfExts[9]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, xfExts[8]);
		style.ldl(TableStyleElementType.FirstColumn, 1, xfExts[7]);
		style.ldl(TableStyleElementType.ThirdSubtotalColumn, 1, xfExts[6]);
		style.ldl(TableStyleElementType.BlankRow, 1, xfExts[5]);
		style.ldl(TableStyleElementType.FirstColumnSubheading, 1, xfExts[4]);
		style.ldl(TableStyleElementType.ThirdRowSubheading, 1, xfExts[3]);
		style.ldl(TableStyleElementType.PageFieldLabels, 1, xfExts[2]);
		style.ldl(TableStyleElementType.HeaderRow, 1, xfExts[1]);
		style.ldl(TableStyleElementType.TotalRow, 1, xfExts[0]);

		return style;
	}

	/// <summary>
	/// Has the same structure as CreateStyleSet2Accent, with theme index 6 and key 16. A style
	/// built here carries CellsColor.b("", 16) both on the TableStyle and on its key-colored format
	/// calls.
	/// </summary>
	internal static TableStyle CreateStyleSet16(Workbook2 workbook)
	{
		CellFormat7 xf;
		TableStyle style;
		int i = 0;
		int key = 16;

		xf = null;
		CellFormat7[] xfExts = new CellFormat7[11];

		i = 0;

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 6, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 6, 0.7999816888943144);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 6, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 6, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 6, 0.7999816888943144);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 6, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 6, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 6, 0d);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 6, 0d);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		// The FirstColumn format uses theme 0 values identical to those in the other eleven-format
		// methods, so it does not depend on theme 6.
		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(3, CellsColor.b("", key), ColorKind.Theme, 0, -0.249977111117893);
		xf.apam(4, CellsColor.b("", key), ColorKind.Theme, 0, -0.249977111117893);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		xf.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 6, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 6, 0.7999816888943144);
		xf.apam(5, CellsColor.b("", key), ColorKind.Theme, 6, 0.3999755851924192);

		xf = new CellFormat7(workbook);
		xfExts[i++] = xf;
		xf.apbm().ntl(true);
		xf.apam(0, ColorKind.Theme, 1, 0d);
		xf.apam(FillPattern4.Solid);
		xf.apam(1, ColorKind.Theme, 6, 0.7999816888943144);
		xf.apam(2, ColorKind.Theme, 6, 0.7999816888943144);
		xf.apam(0, CellsColor.b("", key), ColorKind.Theme, 6, 0.3999755851924192);

		// Reverse pairing again, from xfExts[0] for TotalRow through xfExts[10] for
		// FirstHeaderCell. Any change to the number of blocks above must be mirrored both in the
		// array length and in these calls.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", key));
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, xfExts[10]);
		style.ldl(TableStyleElementType.GrandTotalRow, 1, xfExts[9]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, xfExts[8]);
		style.ldl(TableStyleElementType.FirstColumn, 1, xfExts[7]);
		style.ldl(TableStyleElementType.ThirdSubtotalColumn, 1, xfExts[6]);
		style.ldl(TableStyleElementType.BlankRow, 1, xfExts[5]);
		style.ldl(TableStyleElementType.FirstColumnSubheading, 1, xfExts[4]);
		style.ldl(TableStyleElementType.ThirdRowSubheading, 1, xfExts[3]);
		style.ldl(TableStyleElementType.PageFieldLabels, 1, xfExts[2]);
		style.ldl(TableStyleElementType.HeaderRow, 1, xfExts[1]);
		style.ldl(TableStyleElementType.TotalRow, 1, xfExts[0]);

		return style;
	}
}
