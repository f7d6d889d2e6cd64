/*
 * Turns GridView styling into a spreadsheet style. BuildGridStyle creates a style sheet, passes
 * the grid font to ApplyFont and sets colors and shadow. ApplyFont uses ConvertUnit to turn the
 * font size into points.
 */
using System.Web.UI.WebControls;

internal class StyleHelper
{
	internal static SheetShape BuildGridStyle(SheetDataWriter writer, GridView grid, int dpi)
	{
		SheetShape shape = writer.Workbook.rdq().CreateStyleSheet();
		ApplyFont(shape.ChildShapes(), grid.Font, dpi);
		shape.BackgroundColor(grid.ForeColor);
		shape.ForegroundColor(grid.BackColor);
		shape.HasShadow(true);
		return shape;
	}

	/// <summary>
	/// Converts to points at 72 per inch; for example 96 pixels at 96 dpi gives 72. Percentage
	/// scales percentBase, and -1 means empty or relative units such as Em and Ex.
	/// </summary>
	internal static double ConvertUnit(double percentBase, Unit unit, int dpi)
	{
		if (unit.IsEmpty)
			return -1d;
		switch (unit.Type)
		{
			case UnitType.Pixel:
				return unit.Value * 72d / dpi;
			case UnitType.Point:
				return unit.Value;
			case UnitType.Pica:
				return unit.Value * 12d;
			case UnitType.Inch:
				return unit.Value * 72d;
			case UnitType.Mm:
				return unit.Value * 72d / 25.4;
			case UnitType.Cm:
				return unit.Value * 72d / 2.54;
			case UnitType.Percentage:
				return percentBase * unit.Value;
			case UnitType.Em:
				return -1d;
			case UnitType.Ex:
				return -1d;
		}
		return -1d;
	}

	internal static void ApplyFont(FontFormat format, FontInfo info, int dpi)
	{
		format.FontNameRaw(info.Name);
		// With a base of 0, percentage sizes give 0 and the points > 0 check skips them.
		double percentBase = 0d;
		FontUnit size = info.Size;
		double points = ConvertUnit(percentBase, size.Unit, dpi);
		if (points > 0d)
			format.FontSizePoints((int)(points + 0.5));
		format.IsBold(info.Bold);
		format.IsItalic(info.Italic);
		format.Outlined(info.Strikeout);
		if (info.Underline)
			format.FontFamily(UnderlineStyle.Single);
	}
}
