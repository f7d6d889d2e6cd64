/*
 * Builds eight table styles for a workbook, each from seven newly constructed CellFormat7 objects
 * that are configured one after another and then attached to seven table elements. Every method
 * follows the same path. It creates a format tied to the workbook and stores it at the next array
 * slot. It then sets that format's font, colors, fill and borders. After the seventh format, it
 * constructs a TableStyle over workbook.GetTableStyles() and maps the slots to elements in reverse
 * order of construction. The methods share no fields and differ only in the key passed to
 * CellsColor.b, the theme color numbers and last arguments, and which elements get fills or
 * borders.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class BorderLayoutFactory
{
	/// <summary>
	/// Uses the first of two layouts in this class, which it shares with CreateLightTableStyle and
	/// CreateDarkTableStyle. Only the two stripe formats and the header format get a solid fill.
	/// The whole-table format gets five borders and no fill. Theme color 7 drives every fill and
	/// border here. Each call returns a new TableStyle and new formats, so two calls never hand
	/// back shared CellFormat7 objects.
	/// </summary>
	internal static TableStyle CreateDefaultTableStyle(Workbook2 workbook)
	{
		// The same key feeds every CellsColor.b call in the method, both for the borders and for
		// the TableStyle constructor. The eight methods use eight distinct keys (9, 1, 16, 8, 13,
		// 14, 7, 4), so changing one can make two styles collide on the same value.
		int key = 9;
		CellFormat7 cell = null;
		// The array length matches the seven UpdateMember calls below. An eighth cells[index++]
		// block would throw IndexOutOfRangeException once index reached 7.
		CellFormat7[] cells = new CellFormat7[7];
		int index = 0;

		// The first format built (index 0) is the one later assigned to FirstColumnStripe. Slots 1
		// and 2 always receive identical values right after the solid pattern is set; here both
		// are theme color 7 with 0.79998168889431442.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 7, 0.79998168889431442);
		cell.SetColor(2, ColorKind.Theme, 7, 0.79998168889431442);

		// This is a second, separate object with the same settings as the first, and it becomes
		// FirstRowStripe. Because the code constructs two instances, the two stripe elements do
		// not share one CellFormat7 reference.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 7, 0.79998168889431442);
		cell.SetColor(2, ColorKind.Theme, 7, 0.79998168889431442);

		// Indexes 2 and 3 are bold with slot 0 set to theme color 1 and no fill. They end up as
		// LastColumn and FirstColumn respectively.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);

		// Index 4 becomes TotalRow. It repeats the bold font and slot 0 from the column formats
		// and adds only border 5 in theme color 7 with last argument 0.0. The whole-table format
		// below uses the same border index but with 0.39997558519241921.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 7, 0.0);

		// Index 5 becomes HeaderRow and is the only format in this layout whose slot 0 uses theme
		// color 0 instead of 1. Its solid fill uses theme color 7 with 0.0, where the stripes pass
		// 0.79998168889431442.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 7, 0.0);
		cell.SetColor(2, ColorKind.Theme, 7, 0.0);

		// Index 6, built last, becomes WholeTable. It sets slot 0 and five borders (3, 4, 5, 0,
		// 7), all with the same color and the same last argument, and it sets no fill pattern.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetBorder(3, CellsColor.b("", key), ColorKind.Theme, 7, 0.39997558519241921);
		cell.SetBorder(4, CellsColor.b("", key), ColorKind.Theme, 7, 0.39997558519241921);
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 7, 0.39997558519241921);
		cell.SetBorder(0, CellsColor.b("", key), ColorKind.Theme, 7, 0.39997558519241921);
		cell.SetBorder(7, CellsColor.b("", key), ColorKind.Theme, 7, 0.39997558519241921);

		// The mapping runs backwards over the array. For example, the format built first
		// (cells[0]) goes to FirstColumnStripe and the one built last (cells[6]) goes to
		// WholeTable. Reordering the construction blocks above therefore moves settings to other
		// elements, not just to other slots. Every call passes 1 as the second argument.
		TableStyle style = new TableStyle(workbook.GetTableStyles(), CellsColor.b("", key));
		style.UpdateMember(TableStyleElementType.WholeTable, 1, cells[6]);
		style.UpdateMember(TableStyleElementType.HeaderRow, 1, cells[5]);
		style.UpdateMember(TableStyleElementType.TotalRow, 1, cells[4]);
		style.UpdateMember(TableStyleElementType.FirstColumn, 1, cells[3]);
		style.UpdateMember(TableStyleElementType.LastColumn, 1, cells[2]);
		style.UpdateMember(TableStyleElementType.FirstRowStripe, 1, cells[1]);
		style.UpdateMember(TableStyleElementType.FirstColumnStripe, 1, cells[0]);
		return style;
	}

	/// <summary>
	/// Same layout as CreateDefaultTableStyle, step for step, with key 1 and theme color 8 in place
	/// of 7 for every fill and border. Slot 0 still uses theme colors 1 and 0 as in the default
	/// style.
	/// </summary>
	internal static TableStyle CreateLightTableStyle(Workbook2 workbook)
	{
		// This key is distinct from all the others in this class and is passed unchanged to each
		// CellsColor.b call below.
		int key = 1;
		CellFormat7 cell = null;
		CellFormat7[] cells = new CellFormat7[7];
		int index = 0;

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 8, 0.79998168889431442);
		cell.SetColor(2, ColorKind.Theme, 8, 0.79998168889431442);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 8, 0.79998168889431442);
		cell.SetColor(2, ColorKind.Theme, 8, 0.79998168889431442);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);

		// The TotalRow format again carries only border 5, now in theme color 8.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 8, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 8, 0.0);
		cell.SetColor(2, ColorKind.Theme, 8, 0.0);

		// This becomes WholeTable: the same five border indexes as the default style, with theme
		// color 8 and 0.39997558519241921.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetBorder(3, CellsColor.b("", key), ColorKind.Theme, 8, 0.39997558519241921);
		cell.SetBorder(4, CellsColor.b("", key), ColorKind.Theme, 8, 0.39997558519241921);
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 8, 0.39997558519241921);
		cell.SetBorder(0, CellsColor.b("", key), ColorKind.Theme, 8, 0.39997558519241921);
		cell.SetBorder(7, CellsColor.b("", key), ColorKind.Theme, 8, 0.39997558519241921);

		TableStyle style = new TableStyle(workbook.GetTableStyles(), CellsColor.b("", key));
		style.UpdateMember(TableStyleElementType.WholeTable, 1, cells[6]);
		style.UpdateMember(TableStyleElementType.HeaderRow, 1, cells[5]);
		style.UpdateMember(TableStyleElementType.TotalRow, 1, cells[4]);
		style.UpdateMember(TableStyleElementType.FirstColumn, 1, cells[3]);
		style.UpdateMember(TableStyleElementType.LastColumn, 1, cells[2]);
		style.UpdateMember(TableStyleElementType.FirstRowStripe, 1, cells[1]);
		style.UpdateMember(TableStyleElementType.FirstColumnStripe, 1, cells[0]);
		return style;
	}

	/// <summary>
	/// Same layout as CreateDefaultTableStyle, with key 16 and theme color 9 for every fill and
	/// border. It is the last of the three methods that use the first layout.
	/// </summary>
	internal static TableStyle CreateDarkTableStyle(Workbook2 workbook)
	{
		int key = 16;
		CellFormat7 cell = null;
		CellFormat7[] cells = new CellFormat7[7];
		int index = 0;

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 9, 0.79998168889431442);
		cell.SetColor(2, ColorKind.Theme, 9, 0.79998168889431442);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 9, 0.79998168889431442);
		cell.SetColor(2, ColorKind.Theme, 9, 0.79998168889431442);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);

		// Border 5 on the TotalRow format uses theme color 9 with 0.0, matching the header fill's
		// last argument rather than the whole-table borders'.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 9, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 9, 0.0);
		cell.SetColor(2, ColorKind.Theme, 9, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetBorder(3, CellsColor.b("", key), ColorKind.Theme, 9, 0.39997558519241921);
		cell.SetBorder(4, CellsColor.b("", key), ColorKind.Theme, 9, 0.39997558519241921);
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 9, 0.39997558519241921);
		cell.SetBorder(0, CellsColor.b("", key), ColorKind.Theme, 9, 0.39997558519241921);
		cell.SetBorder(7, CellsColor.b("", key), ColorKind.Theme, 9, 0.39997558519241921);

		// Same reverse mapping as the other methods: cells[6] to WholeTable down to cells[0] to
		// FirstColumnStripe.
		TableStyle style = new TableStyle(workbook.GetTableStyles(), CellsColor.b("", key));
		style.UpdateMember(TableStyleElementType.WholeTable, 1, cells[6]);
		style.UpdateMember(TableStyleElementType.HeaderRow, 1, cells[5]);
		style.UpdateMember(TableStyleElementType.TotalRow, 1, cells[4]);
		style.UpdateMember(TableStyleElementType.FirstColumn, 1, cells[3]);
		style.UpdateMember(TableStyleElementType.LastColumn, 1, cells[2]);
		style.UpdateMember(TableStyleElementType.FirstRowStripe, 1, cells[1]);
		style.UpdateMember(TableStyleElementType.FirstColumnStripe, 1, cells[0]);
		return style;
	}

	/// <summary>
	/// Uses the second layout, which it shares with the Bold, Accent, Blue and Green methods. Here
	/// the two column formats, the total row and the header all get a solid fill alongside the bold
	/// font. The header swaps border 5 for border 0. The whole-table format gets a fill plus
	/// borders 8 and 7 instead of five borders. This method differs from the other four by building
	/// every fill and border from theme colors 0 and 1, with negative last arguments for the
	/// lighter areas.
	/// </summary>
	internal static TableStyle CreateMutedTableStyle(Workbook2 workbook)
	{
		int key = 8;
		CellFormat7 cell = null;
		CellFormat7[] cells = new CellFormat7[7];
		int index = 0;

		// Both stripe formats use theme color 0 with -0.34998626667073579. These are the only
		// fills in the class with a negative last argument apart from the whole-table fill below.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 0, -0.34998626667073579);
		cell.SetColor(2, ColorKind.Theme, 0, -0.34998626667073579);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 0, -0.34998626667073579);
		cell.SetColor(2, ColorKind.Theme, 0, -0.34998626667073579);

		// Unlike the first layout, LastColumn (index 2) and FirstColumn (index 3) here also get a
		// solid fill, in theme color 1 with 0.0, while slot 0 uses theme color 0.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 1, 0.0);
		cell.SetColor(2, ColorKind.Theme, 1, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 1, 0.0);
		cell.SetColor(2, ColorKind.Theme, 1, 0.0);

		// The TotalRow format copies the column formats' font, slot 0 and fill, then adds border 5
		// in theme color 0.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 1, 0.0);
		cell.SetColor(2, ColorKind.Theme, 1, 0.0);
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		// The HeaderRow format has the same font, slot 0 and fill as the TotalRow format. It
		// differs only in using border 0 instead of border 5.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 1, 0.0);
		cell.SetColor(2, ColorKind.Theme, 1, 0.0);
		cell.SetBorder(0, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		// The WholeTable format sets slot 0 before the fill pattern, unlike the other formats. It
		// fills with theme color 0 at -0.14999847407452621 and adds borders 8 and 7 only. Border 8
		// appears only in this layout.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 0, -0.14999847407452621);
		cell.SetColor(2, ColorKind.Theme, 0, -0.14999847407452621);
		cell.SetBorder(8, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);
		cell.SetBorder(7, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		// The key 8 given here matches the one used for every border in this method.
		TableStyle style = new TableStyle(workbook.GetTableStyles(), CellsColor.b("", key));
		style.UpdateMember(TableStyleElementType.WholeTable, 1, cells[6]);
		style.UpdateMember(TableStyleElementType.HeaderRow, 1, cells[5]);
		style.UpdateMember(TableStyleElementType.TotalRow, 1, cells[4]);
		style.UpdateMember(TableStyleElementType.FirstColumn, 1, cells[3]);
		style.UpdateMember(TableStyleElementType.LastColumn, 1, cells[2]);
		style.UpdateMember(TableStyleElementType.FirstRowStripe, 1, cells[1]);
		style.UpdateMember(TableStyleElementType.FirstColumnStripe, 1, cells[0]);
		return style;
	}

	/// <summary>
	/// Second layout with key 13 and theme color 4 for all fills. Stripes pass 0.59999389629810485
	/// and the whole table passes 0.79998168889431442. Every border uses theme color 0 rather than
	/// the fill color.
	/// </summary>
	internal static TableStyle CreateBoldTableStyle(Workbook2 workbook)
	{
		int key = 13;
		CellFormat7 cell = null;
		CellFormat7[] cells = new CellFormat7[7];
		int index = 0;

		// The stripe fill is theme color 4 at 0.59999389629810485, a different value from the
		// first layout's 0.79998168889431442.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 4, 0.59999389629810485);
		cell.SetColor(2, ColorKind.Theme, 4, 0.59999389629810485);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 4, 0.59999389629810485);
		cell.SetColor(2, ColorKind.Theme, 4, 0.59999389629810485);

		// Bold text with slot 0 at theme color 0 over a theme-color-4 fill at 0.0. This setting
		// repeats for FirstColumn, TotalRow and HeaderRow.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 4, 0.0);
		cell.SetColor(2, ColorKind.Theme, 4, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 4, 0.0);
		cell.SetColor(2, ColorKind.Theme, 4, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 4, 0.0);
		cell.SetColor(2, ColorKind.Theme, 4, 0.0);
		// This border is theme color 0, not 4, as are all borders in the second-layout methods
		// from here on.
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 4, 0.0);
		cell.SetColor(2, ColorKind.Theme, 4, 0.0);
		cell.SetBorder(0, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		// For WholeTable, this layout swaps the two values: the stripes use 0.59999389629810485
		// and the whole-table fill uses 0.79998168889431442.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 4, 0.79998168889431442);
		cell.SetColor(2, ColorKind.Theme, 4, 0.79998168889431442);
		cell.SetBorder(8, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);
		cell.SetBorder(7, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		TableStyle style = new TableStyle(workbook.GetTableStyles(), CellsColor.b("", key));
		style.UpdateMember(TableStyleElementType.WholeTable, 1, cells[6]);
		style.UpdateMember(TableStyleElementType.HeaderRow, 1, cells[5]);
		style.UpdateMember(TableStyleElementType.TotalRow, 1, cells[4]);
		style.UpdateMember(TableStyleElementType.FirstColumn, 1, cells[3]);
		style.UpdateMember(TableStyleElementType.LastColumn, 1, cells[2]);
		style.UpdateMember(TableStyleElementType.FirstRowStripe, 1, cells[1]);
		style.UpdateMember(TableStyleElementType.FirstColumnStripe, 1, cells[0]);
		return style;
	}

	/// <summary>
	/// Same as CreateBoldTableStyle with key 14 and theme color 5 for all fills. Borders stay at
	/// theme color 0.
	/// </summary>
	internal static TableStyle CreateAccentTableStyle(Workbook2 workbook)
	{
		int key = 14;
		CellFormat7 cell = null;
		CellFormat7[] cells = new CellFormat7[7];
		int index = 0;

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 5, 0.59999389629810485);
		cell.SetColor(2, ColorKind.Theme, 5, 0.59999389629810485);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 5, 0.59999389629810485);
		cell.SetColor(2, ColorKind.Theme, 5, 0.59999389629810485);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 5, 0.0);
		cell.SetColor(2, ColorKind.Theme, 5, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 5, 0.0);
		cell.SetColor(2, ColorKind.Theme, 5, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 5, 0.0);
		cell.SetColor(2, ColorKind.Theme, 5, 0.0);
		// The TotalRow format keeps border 5, matching the pattern in every method of this class.
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 5, 0.0);
		cell.SetColor(2, ColorKind.Theme, 5, 0.0);
		// The HeaderRow format takes border 0 in the second layout; the first layout's header has
		// no border.
		cell.SetBorder(0, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		// The WholeTable fill is theme color 5 at 0.79998168889431442, with borders 8 and 7 in
		// theme color 0.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 5, 0.79998168889431442);
		cell.SetColor(2, ColorKind.Theme, 5, 0.79998168889431442);
		cell.SetBorder(8, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);
		cell.SetBorder(7, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		TableStyle style = new TableStyle(workbook.GetTableStyles(), CellsColor.b("", key));
		style.UpdateMember(TableStyleElementType.WholeTable, 1, cells[6]);
		style.UpdateMember(TableStyleElementType.HeaderRow, 1, cells[5]);
		style.UpdateMember(TableStyleElementType.TotalRow, 1, cells[4]);
		style.UpdateMember(TableStyleElementType.FirstColumn, 1, cells[3]);
		style.UpdateMember(TableStyleElementType.LastColumn, 1, cells[2]);
		style.UpdateMember(TableStyleElementType.FirstRowStripe, 1, cells[1]);
		style.UpdateMember(TableStyleElementType.FirstColumnStripe, 1, cells[0]);
		return style;
	}

	/// <summary>
	/// Same as CreateBoldTableStyle with key 7 and theme color 6 for all fills.
	/// </summary>
	internal static TableStyle CreateBlueTableStyle(Workbook2 workbook)
	{
		int key = 7;
		CellFormat7 cell = null;
		CellFormat7[] cells = new CellFormat7[7];
		int index = 0;

		// The stripe fill is theme color 6 at 0.59999389629810485 for both stripe elements.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 6, 0.59999389629810485);
		cell.SetColor(2, ColorKind.Theme, 6, 0.59999389629810485);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 6, 0.59999389629810485);
		cell.SetColor(2, ColorKind.Theme, 6, 0.59999389629810485);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 6, 0.0);
		cell.SetColor(2, ColorKind.Theme, 6, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 6, 0.0);
		cell.SetColor(2, ColorKind.Theme, 6, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 6, 0.0);
		cell.SetColor(2, ColorKind.Theme, 6, 0.0);
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 6, 0.0);
		cell.SetColor(2, ColorKind.Theme, 6, 0.0);
		cell.SetBorder(0, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		// The WholeTable format's slot 0 is theme color 1, while the other bold formats in this
		// method use theme color 0.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 6, 0.79998168889431442);
		cell.SetColor(2, ColorKind.Theme, 6, 0.79998168889431442);
		cell.SetBorder(8, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);
		cell.SetBorder(7, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		// Same reverse mapping and the same second argument of 1 as every other method.
		TableStyle style = new TableStyle(workbook.GetTableStyles(), CellsColor.b("", key));
		style.UpdateMember(TableStyleElementType.WholeTable, 1, cells[6]);
		style.UpdateMember(TableStyleElementType.HeaderRow, 1, cells[5]);
		style.UpdateMember(TableStyleElementType.TotalRow, 1, cells[4]);
		style.UpdateMember(TableStyleElementType.FirstColumn, 1, cells[3]);
		style.UpdateMember(TableStyleElementType.LastColumn, 1, cells[2]);
		style.UpdateMember(TableStyleElementType.FirstRowStripe, 1, cells[1]);
		style.UpdateMember(TableStyleElementType.FirstColumnStripe, 1, cells[0]);
		return style;
	}

	/// <summary>
	/// Same as CreateBoldTableStyle with key 4 and theme color 7 for all fills.
	/// CreateDefaultTableStyle also uses theme color 7, but with the first layout and key 9, so the
	/// two methods produce different element settings and keys.
	/// </summary>
	internal static TableStyle CreateGreenTableStyle(Workbook2 workbook)
	{
		int key = 4;
		CellFormat7 cell = null;
		CellFormat7[] cells = new CellFormat7[7];
		int index = 0;

		// The stripe fill is theme color 7 at 0.59999389629810485. CreateDefaultTableStyle fills
		// the same theme color at 0.79998168889431442.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 7, 0.59999389629810485);
		cell.SetColor(2, ColorKind.Theme, 7, 0.59999389629810485);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 7, 0.59999389629810485);
		cell.SetColor(2, ColorKind.Theme, 7, 0.59999389629810485);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 7, 0.0);
		cell.SetColor(2, ColorKind.Theme, 7, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 7, 0.0);
		cell.SetColor(2, ColorKind.Theme, 7, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 7, 0.0);
		cell.SetColor(2, ColorKind.Theme, 7, 0.0);
		cell.SetBorder(5, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.GetOrCreateFont().SetBold(true);
		cell.SetColor(0, ColorKind.Theme, 0, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 7, 0.0);
		cell.SetColor(2, ColorKind.Theme, 7, 0.0);
		cell.SetBorder(0, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		// The WholeTable format is the last one built and fills with theme color 7 at
		// 0.79998168889431442 plus borders 8 and 7.
		cell = new CellFormat7(workbook);
		cells[index++] = cell;
		cell.SetColor(0, ColorKind.Theme, 1, 0.0);
		cell.SetFillPattern(FillPattern4.Solid);
		cell.SetColor(1, ColorKind.Theme, 7, 0.79998168889431442);
		cell.SetColor(2, ColorKind.Theme, 7, 0.79998168889431442);
		cell.SetBorder(8, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);
		cell.SetBorder(7, CellsColor.b("", key), ColorKind.Theme, 0, 0.0);

		// A new TableStyle is created on each call from workbook.GetTableStyles() and this
		// method's key, then receives the seven formats.
		TableStyle style = new TableStyle(workbook.GetTableStyles(), CellsColor.b("", key));
		style.UpdateMember(TableStyleElementType.WholeTable, 1, cells[6]);
		style.UpdateMember(TableStyleElementType.HeaderRow, 1, cells[5]);
		style.UpdateMember(TableStyleElementType.TotalRow, 1, cells[4]);
		style.UpdateMember(TableStyleElementType.FirstColumn, 1, cells[3]);
		style.UpdateMember(TableStyleElementType.LastColumn, 1, cells[2]);
		style.UpdateMember(TableStyleElementType.FirstRowStripe, 1, cells[1]);
		style.UpdateMember(TableStyleElementType.FirstColumnStripe, 1, cells[0]);
		return style;
	}
}
