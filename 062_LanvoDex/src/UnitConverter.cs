/*
 * Converts lengths between EMF+ unit types using the Units helpers, with a resolution of 96 by
 * default. ToPixels and FromPixels switch on the unit, and ConvertRectangle applies FromPixels to
 * each edge. Only dpiX is read by the conversions, so setting DpiY changes no result here.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class UnitConverter {
    private double dpiX = 96.0;
    private double dpiY = 96.0;

    [System.Runtime.CompilerServices.SpecialName]
    public double DpiX() {
        return this.dpiX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void DpiX(double value) {
        this.dpiX = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double DpiY() {
        return this.dpiY;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void DpiY(double value) {
        this.dpiY = value;
    }

    /// <summary>
    /// World, Display and Point pass through unchanged. Only Pixel depends on dpiX, and Document
    /// divides by 300, so 600 becomes 2. A value outside the listed cases throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public double ToPixels(double value, EmfPlusUnitType unitType) {
        switch (unitType)
        {
            case EmfPlusUnitType.UnitTypeWorld:
            case EmfPlusUnitType.UnitTypeDisplay:
                return value;
            case EmfPlusUnitType.UnitTypePixel:
                return Units.RatioToPoints(value, this.dpiX);
            case EmfPlusUnitType.UnitTypePoint:
                return value;
            case EmfPlusUnitType.UnitTypeInch:
                return Units.InchesToPoints(value);
            case EmfPlusUnitType.UnitTypeDocument:
                return value / 300.0;
            case EmfPlusUnitType.UnitTypeMillimeter:
                return Units.MillimetersToPoints(value);
        }
        throw new ArgumentOutOfRangeException("unitType");
    }

    /// <summary>
    /// Here Pixel is a pass-through case, while Point, Inch, Document and Millimeter are scaled
    /// with dpiX. Document first divides by 300, so 600 becomes 2 before PointsToDpi.
    /// </summary>
    public double FromPixels(double value, EmfPlusUnitType unitType) {
        switch (unitType)
        {
            case EmfPlusUnitType.UnitTypeWorld:
            case EmfPlusUnitType.UnitTypeDisplay:
            case EmfPlusUnitType.UnitTypePixel:
                return value;
            case EmfPlusUnitType.UnitTypePoint:
                return Units.PointsToDpi(value, this.dpiX);
            case EmfPlusUnitType.UnitTypeInch:
                return Units.MultiplyBy(value, this.dpiX);
            case EmfPlusUnitType.UnitTypeDocument:
                return Units.PointsToDpi(value / 300.0, this.dpiX);
            case EmfPlusUnitType.UnitTypeMillimeter:
                return Units.MillimetersToDpi(value, this.dpiX);
        }
        throw new ArgumentOutOfRangeException("unitType");
    }

    /// <summary>
    /// Each edge is converted on its own and the rectangle is rebuilt from left, top, right and
    /// bottom, so width and height follow from the converted edges. Values go through double and
    /// back to float.
    /// </summary>
    public RectangleF ConvertRectangle(RectangleF rect, EmfPlusUnitType unitType) {
        return RectangleF.FromLTRB((float)this.FromPixels((double)rect.Left, unitType), (float)this.FromPixels((double)rect.Top, unitType), (float)this.FromPixels((double)rect.Right, unitType), (float)this.FromPixels((double)rect.Bottom, unitType));
    }
}
