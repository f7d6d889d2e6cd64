// Written from its callers: GradientFill's painter over the cell format SheetShape, the twin of
// DrawGradient over CellFormat7, for the drawing property list RecordCollection3.ApplyTo (it called FillStyle.Paint, the
// same routine in the second rendering FillStyle.cs; SheetShape takes the shading style as ColorMode2, the same values).
using System;

internal partial class GradientFill
{
#if MELLARIO_SHEETSHAPE_UNUSED // paints the cell format SheetShape (out, reached by nothing built); its one caller RecordCollection3.ApplyTo(SheetShape) is under #if
    internal void DrawGradient(SheetShape shape, Workbook2 workbook)
    {
        ColorValue2 first;
        ColorValue2 second;
        this.EnsureOptions(workbook);
        if (this.options.Orientation == Orientation3.FromCorner)
        {
            first = this.stops[0].Styles;
            second = this.stops[1].Styles;
        }
        else
        {
            switch (this.options.Level)
            {
                case 1:
                case 3:
                    first = this.stops[0].Styles;
                    second = this.stops[1].Styles;
                    break;
                case 2:
                case 4:
                    first = this.stops[1].Styles;
                    second = this.stops[0].Styles;
                    break;
                default:
                    first = new ColorValue2(false);
                    second = new ColorValue2(false);
                    break;
            }
        }
        shape.SetAppearance(first, second, (ColorMode2)this.options.Orientation, this.options.Level);
    }
#endif
}
