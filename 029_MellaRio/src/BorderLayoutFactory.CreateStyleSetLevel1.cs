/*
 * Builds eight fixed table styles, one per static method, each from seven CellFormat7 objects
 * created against the given workbook. Every method follows the same order: create a format, store
 * it in the next array slot, configure it through apam (and for some formats apbm().ntl(true)),
 * and repeat. Only after all seven exist does it construct the TableStyle from workbook.fhi() and
 * a CellsColor.b value, then attach the formats with ldl. The formats are attached in reverse of
 * creation order, so formats[6] becomes the WholeTable element and formats[0] the FirstColumn
 * element. The methods share no state; each call allocates its own formats and style and returns
 * the new style.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class BorderLayoutFactory
{
	#region Methods
	/// <summary>
	/// Formats 0 and 1 get only a Solid fill and two four-argument apam calls with theme 8 and tint
	/// 0.5999938962981048. Formats 2 to 5 add apbm().ntl(true) and use theme 8 at tint 0. The
	/// WholeTable format uses tint 0.7999816888943144, and the number 19 is passed to CellsColor.b
	/// throughout.
	/// </summary>
	internal static TableStyle CreateStyleSetLevel1(Workbook2 workbook)
	{
		CellFormat7 format;
		// The array holds exactly seven formats, matching the seven ldl calls below; adding an
		// eighth format without enlarging it throws IndexOutOfRangeException at formats[count++].
		CellFormat7[] formats = new CellFormat7[7];
		// count is the next free slot. The post-increment stores each new format at 0, 1, … 6 in
		// creation order, which is the order the ldl calls depend on when they pick formats by
		// index.
		int count = 0;
		TableStyle style;

		format = new CellFormat7(workbook);
		// The format goes into the array before it is configured. The ldl calls later read it back
		// by index, so moving a block changes which table element it styles.
		formats[count++] = format;
		// FillPattern4.Solid is set before the two four-argument calls with first arguments 1 and
		// 2; every fill block in these methods uses this same order.
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 8, 0.5999938962981048);
		format.apam(2, ColorKind.Theme, 8, 0.5999938962981048);

		// Configured identically to formats[0], so FirstRowStripe and FirstColumn end up with the
		// same settings.
		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 8, 0.5999938962981048);
		format.apam(2, ColorKind.Theme, 8, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// apbm().ntl(true) is called on whatever apbm returns. It appears only in formats that
		// also make the four-argument call apam(0, ColorKind.Theme, 0, 0d), and it always comes
		// before that call.
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 8, 0d);
		format.apam(2, ColorKind.Theme, 8, 0d);

		// Same settings as formats[2], so the two column stripe elements receive matching formats.
		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 8, 0d);
		format.apam(2, ColorKind.Theme, 8, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 8, 0d);
		format.apam(2, ColorKind.Theme, 8, 0d);
		// The only difference from formats[2] and formats[3] is this five-argument call with first
		// argument 5. It evaluates CellsColor.b with the same number, 19, that the TableStyle
		// constructor receives below.
		format.apam(5, CellsColor.b("", 19), ColorKind.Theme, 0, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 8, 0d);
		format.apam(2, ColorKind.Theme, 8, 0d);
		// Like formats[4], except that the extra five-argument call uses first argument 0. It is a
		// different overload from the four-argument apam(0, …) call above, so the two calls are
		// not duplicates.
		format.apam(0, CellsColor.b("", 19), ColorKind.Theme, 0, 0d);

		// This format is attached as WholeTable. It skips apbm().ntl(true) and passes theme 1, not
		// theme 0, in its four-argument call with first argument 0.
		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(0, ColorKind.Theme, 1, 0d);
		format.apam(FillPattern4.Solid);
		// The tint here is 0.7999816888943144 rather than the 0.5999938962981048 used by
		// formats[0] and formats[1].
		format.apam(1, ColorKind.Theme, 8, 0.7999816888943144);
		format.apam(2, ColorKind.Theme, 8, 0.7999816888943144);
		// These two five-argument calls use first arguments 8 and 7 with number 19. In this
		// method, only the WholeTable format makes calls with those first arguments.
		format.apam(8, CellsColor.b("", 19), ColorKind.Theme, 0, 0d);
		format.apam(7, CellsColor.b("", 19), ColorKind.Theme, 0, 0d);

		// The style is constructed only after all seven formats are configured. Its second
		// argument repeats the number 19 passed to CellsColor.b in the formats.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", 19));
		// Each ldl call takes an element type, the number 1 and a format. The indices run from 6
		// down to 0, the reverse of creation order, so formats[6] is WholeTable and formats[0] is
		// FirstColumn.
		style.ldl(TableStyleElementType.WholeTable, 1, formats[6]);
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[5]);
		style.ldl(TableStyleElementType.LastHeaderCell, 1, formats[4]);
		style.ldl(TableStyleElementType.SecondColumnStripe, 1, formats[3]);
		style.ldl(TableStyleElementType.FirstColumnStripe, 1, formats[2]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[1]);
		style.ldl(TableStyleElementType.FirstColumn, 1, formats[0]);

		// Every call returns a newly constructed style; nothing is cached between calls.
		return style;
	}

	/// <summary>
	/// Follows CreateStyleSetLevel1 line for line. The only change is theme 9 in place of 8 in
	/// every four-argument call that used 8; the tints and the number 19 stay the same.
	/// </summary>
	internal static TableStyle CreateStyleSetLevel2(Workbook2 workbook)
	{
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		TableStyle style;

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// Formats 0 and 1 again share identical settings: theme 9 with tint 0.5999938962981048.
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 9, 0.5999938962981048);
		format.apam(2, ColorKind.Theme, 9, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 9, 0.5999938962981048);
		format.apam(2, ColorKind.Theme, 9, 0.5999938962981048);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// Formats 2, 3, 4 and 5 start with the same block here as in level 1, only with theme 9.
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 9, 0d);
		format.apam(2, ColorKind.Theme, 9, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 9, 0d);
		format.apam(2, ColorKind.Theme, 9, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 9, 0d);
		format.apam(2, ColorKind.Theme, 9, 0d);
		// As in level 1, formats[4] differs from formats[2] only by this call with first argument
		// 5.
		format.apam(5, CellsColor.b("", 19), ColorKind.Theme, 0, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 9, 0d);
		format.apam(2, ColorKind.Theme, 9, 0d);
		// The extra call for formats[5] uses first argument 0, mirroring level 1.
		format.apam(0, CellsColor.b("", 19), ColorKind.Theme, 0, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(0, ColorKind.Theme, 1, 0d);
		format.apam(FillPattern4.Solid);
		// The WholeTable tint is the same 0.7999816888943144 as in level 1, applied to theme 9.
		format.apam(1, ColorKind.Theme, 9, 0.7999816888943144);
		format.apam(2, ColorKind.Theme, 9, 0.7999816888943144);
		format.apam(8, CellsColor.b("", 19), ColorKind.Theme, 0, 0d);
		format.apam(7, CellsColor.b("", 19), ColorKind.Theme, 0, 0d);

		// Levels 1 and 2 both pass 19 to the TableStyle constructor and to every CellsColor.b
		// call.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", 19));
		style.ldl(TableStyleElementType.WholeTable, 1, formats[6]);
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[5]);
		style.ldl(TableStyleElementType.LastHeaderCell, 1, formats[4]);
		style.ldl(TableStyleElementType.SecondColumnStripe, 1, formats[3]);
		style.ldl(TableStyleElementType.FirstColumnStripe, 1, formats[2]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[1]);
		style.ldl(TableStyleElementType.FirstColumn, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Starts the shape shared by levels 3 to 8. Formats 0 and 1 use theme 0 with a negative tint,
	/// formats 2, 3 and 5 use a per-level theme index, and formats[4] gets a single call. At this
	/// level the index is 1 and the number passed to CellsColor.b is 15.
	/// </summary>
	internal static TableStyle CreateStyleSetLevel3(Workbook2 workbook)
	{
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		TableStyle style;

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// Unlike levels 1 and 2, these first two formats use theme 0 with tint
		// -0.1499984740745262. The same pair opens every method from level 3 to level 8.
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		// Theme 1 in this position belongs to level 3; levels 4 to 8 use 4, 5, 6, 7 and 8 here.
		format.apam(1, ColorKind.Theme, 1, 0d);
		format.apam(2, ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 1, 0d);
		format.apam(2, ColorKind.Theme, 1, 0d);

		// formats[4], attached as LastHeaderCell, gets no fill, no apbm().ntl(true) and no
		// four-argument call. Its only setting is the call with first argument 5 and theme 1,
		// where levels 1 and 2 used theme 0.
		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(5, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 1, 0d);
		format.apam(2, ColorKind.Theme, 1, 0d);
		// formats[5] keeps the full fill block and adds a five-argument call with first argument
		// 0. FirstHeaderCell and LastHeaderCell therefore differ in several settings at this
		// level.
		format.apam(0, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);

		// This WholeTable format has no fill. It makes six five-argument calls, with first
		// arguments 3, 4, 5, 0, 8 and 7, all using number 15 and theme 1; levels 4 to 8 keep only
		// the calls with 5 and 0.
		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(0, ColorKind.Theme, 1, 0d);
		format.apam(3, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);
		format.apam(4, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);
		format.apam(5, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);
		format.apam(0, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);
		format.apam(8, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);
		format.apam(7, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);

		// The number 15 matches the CellsColor.b calls in the formats above.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", 15));
		style.ldl(TableStyleElementType.WholeTable, 1, formats[6]);
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[5]);
		style.ldl(TableStyleElementType.LastHeaderCell, 1, formats[4]);
		style.ldl(TableStyleElementType.SecondColumnStripe, 1, formats[3]);
		style.ldl(TableStyleElementType.FirstColumnStripe, 1, formats[2]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[1]);
		style.ldl(TableStyleElementType.FirstColumn, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Same as level 3, except that formats 2, 3 and 5 use theme 4 and the WholeTable format makes
	/// only two five-argument calls. The number passed to CellsColor.b stays 15.
	/// </summary>
	internal static TableStyle CreateStyleSetLevel4(Workbook2 workbook)
	{
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		TableStyle style;

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		// Theme 4 here, and in formats[3] and formats[5], is the only fill difference from level
		// 3.
		format.apam(1, ColorKind.Theme, 4, 0d);
		format.apam(2, ColorKind.Theme, 4, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 4, 0d);
		format.apam(2, ColorKind.Theme, 4, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// As in level 3, LastHeaderCell gets just this one call.
		format.apam(5, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 4, 0d);
		format.apam(2, ColorKind.Theme, 4, 0d);
		format.apam(0, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// The WholeTable format keeps the four-argument call with theme 1. Of level 3's six
		// five-argument calls, it keeps only the ones with first arguments 5 and 0.
		format.apam(0, ColorKind.Theme, 1, 0d);
		format.apam(5, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);
		format.apam(0, CellsColor.b("", 15), ColorKind.Theme, 1, 0d);

		// The number 15 is shared with level 3.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", 15));
		style.ldl(TableStyleElementType.WholeTable, 1, formats[6]);
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[5]);
		style.ldl(TableStyleElementType.LastHeaderCell, 1, formats[4]);
		style.ldl(TableStyleElementType.SecondColumnStripe, 1, formats[3]);
		style.ldl(TableStyleElementType.FirstColumnStripe, 1, formats[2]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[1]);
		style.ldl(TableStyleElementType.FirstColumn, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Matches level 4 call for call, with theme 5 in formats 2, 3 and 5 and number 9 passed to
	/// CellsColor.b.
	/// </summary>
	internal static TableStyle CreateStyleSetLevel5(Workbook2 workbook)
	{
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		TableStyle style;

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		// Theme 5 is the per-level index for this method.
		format.apam(1, ColorKind.Theme, 5, 0d);
		format.apam(2, ColorKind.Theme, 5, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 5, 0d);
		format.apam(2, ColorKind.Theme, 5, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// The lone LastHeaderCell call now evaluates CellsColor.b with 9.
		format.apam(5, CellsColor.b("", 9), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 5, 0d);
		format.apam(2, ColorKind.Theme, 5, 0d);
		// The first-argument-0 call for FirstHeaderCell uses the same number 9 as every other
		// CellsColor.b call here.
		format.apam(0, CellsColor.b("", 9), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(0, ColorKind.Theme, 1, 0d);
		format.apam(5, CellsColor.b("", 9), ColorKind.Theme, 1, 0d);
		format.apam(0, CellsColor.b("", 9), ColorKind.Theme, 1, 0d);

		// The number 9 is passed both here and in the formats, keeping the method consistent.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", 9));
		style.ldl(TableStyleElementType.WholeTable, 1, formats[6]);
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[5]);
		style.ldl(TableStyleElementType.LastHeaderCell, 1, formats[4]);
		style.ldl(TableStyleElementType.SecondColumnStripe, 1, formats[3]);
		style.ldl(TableStyleElementType.FirstColumnStripe, 1, formats[2]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[1]);
		style.ldl(TableStyleElementType.FirstColumn, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Differs from level 5 only in theme 6 for formats 2, 3 and 5; the number 9 is the same.
	/// </summary>
	internal static TableStyle CreateStyleSetLevel6(Workbook2 workbook)
	{
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		TableStyle style;

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		// Theme 6 in this position is the only thing that sets this level apart from level 5.
		format.apam(1, ColorKind.Theme, 6, 0d);
		format.apam(2, ColorKind.Theme, 6, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 6, 0d);
		format.apam(2, ColorKind.Theme, 6, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// Same single-call LastHeaderCell format as levels 3 to 5.
		format.apam(5, CellsColor.b("", 9), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 6, 0d);
		format.apam(2, ColorKind.Theme, 6, 0d);
		format.apam(0, CellsColor.b("", 9), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// The WholeTable block is the same as in level 5, theme and number included.
		format.apam(0, ColorKind.Theme, 1, 0d);
		format.apam(5, CellsColor.b("", 9), ColorKind.Theme, 1, 0d);
		format.apam(0, CellsColor.b("", 9), ColorKind.Theme, 1, 0d);

		// Levels 5 and 6 pass the same number, 9, to the constructor.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", 9));
		style.ldl(TableStyleElementType.WholeTable, 1, formats[6]);
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[5]);
		style.ldl(TableStyleElementType.LastHeaderCell, 1, formats[4]);
		style.ldl(TableStyleElementType.SecondColumnStripe, 1, formats[3]);
		style.ldl(TableStyleElementType.FirstColumnStripe, 1, formats[2]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[1]);
		style.ldl(TableStyleElementType.FirstColumn, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Uses theme 7 for formats 2, 3 and 5 and number 17 for CellsColor.b; otherwise it repeats
	/// level 4.
	/// </summary>
	internal static TableStyle CreateStyleSetLevel7(Workbook2 workbook)
	{
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		TableStyle style;

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		// Theme 7 is the per-level index here.
		format.apam(1, ColorKind.Theme, 7, 0d);
		format.apam(2, ColorKind.Theme, 7, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 7, 0d);
		format.apam(2, ColorKind.Theme, 7, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// LastHeaderCell again has only the call with first argument 5, now with number 17.
		format.apam(5, CellsColor.b("", 17), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 7, 0d);
		format.apam(2, ColorKind.Theme, 7, 0d);
		// FirstHeaderCell's extra call also uses 17, matching the style constructor.
		format.apam(0, CellsColor.b("", 17), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(0, ColorKind.Theme, 1, 0d);
		format.apam(5, CellsColor.b("", 17), ColorKind.Theme, 1, 0d);
		format.apam(0, CellsColor.b("", 17), ColorKind.Theme, 1, 0d);

		// Only level 7 passes 17 to the constructor.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", 17));
		style.ldl(TableStyleElementType.WholeTable, 1, formats[6]);
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[5]);
		style.ldl(TableStyleElementType.LastHeaderCell, 1, formats[4]);
		style.ldl(TableStyleElementType.SecondColumnStripe, 1, formats[3]);
		style.ldl(TableStyleElementType.FirstColumnStripe, 1, formats[2]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[1]);
		style.ldl(TableStyleElementType.FirstColumn, 1, formats[0]);

		return style;
	}

	/// <summary>
	/// Uses theme 8 for formats 2, 3 and 5 and number 14. Level 1 also uses theme 8, but its
	/// formats 0 and 1 and its WholeTable format differ from the ones built here.
	/// </summary>
	internal static TableStyle CreateStyleSetLevel8(Workbook2 workbook)
	{
		CellFormat7 format;
		CellFormat7[] formats = new CellFormat7[7];
		int count = 0;
		TableStyle style;

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 0, -0.1499984740745262);
		format.apam(2, ColorKind.Theme, 0, -0.1499984740745262);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		// Theme 8 with tint 0, same as level 1's formats 2 and 3, but formats 0 and 1 above use
		// theme 0 instead.
		format.apam(1, ColorKind.Theme, 8, 0d);
		format.apam(2, ColorKind.Theme, 8, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 8, 0d);
		format.apam(2, ColorKind.Theme, 8, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// The single LastHeaderCell call uses number 14 and theme 1.
		format.apam(5, CellsColor.b("", 14), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		format.apbm().ntl(true);
		format.apam(0, ColorKind.Theme, 0, 0d);
		format.apam(FillPattern4.Solid);
		format.apam(1, ColorKind.Theme, 8, 0d);
		format.apam(2, ColorKind.Theme, 8, 0d);
		// This first-argument-0 call is what sets FirstHeaderCell apart from the stripe formats.
		format.apam(0, CellsColor.b("", 14), ColorKind.Theme, 1, 0d);

		format = new CellFormat7(workbook);
		formats[count++] = format;
		// The WholeTable block has the same three calls as levels 4 to 7, with number 14.
		format.apam(0, ColorKind.Theme, 1, 0d);
		format.apam(5, CellsColor.b("", 14), ColorKind.Theme, 1, 0d);
		format.apam(0, CellsColor.b("", 14), ColorKind.Theme, 1, 0d);

		// Only level 8 passes 14 to the constructor; the ldl calls below keep the same
		// reverse-index assignment as every other level.
		style = new TableStyle(workbook.fhi(), CellsColor.b("", 14));
		style.ldl(TableStyleElementType.WholeTable, 1, formats[6]);
		style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[5]);
		style.ldl(TableStyleElementType.LastHeaderCell, 1, formats[4]);
		style.ldl(TableStyleElementType.SecondColumnStripe, 1, formats[3]);
		style.ldl(TableStyleElementType.FirstColumnStripe, 1, formats[2]);
		style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[1]);
		style.ldl(TableStyleElementType.FirstColumn, 1, formats[0]);

		return style;
	}
	#endregion
}
