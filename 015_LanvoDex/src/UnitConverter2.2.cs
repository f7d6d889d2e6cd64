/*
 * Converts EMF+ unit values using a resolution that defaults to 96 on both axes. ToPixels and
 * FromPixels map each EmfPlusUnitType through UnitConverter helpers, and World and Display values
 * pass through unchanged. Only dpiX feeds the conversions. FromPixelsRectangle applies FromPixels
 * to each edge.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System;
using System.Drawing;

internal class UnitConverter2
{
    private double dpiX = 96d;
    private double dpiY = 96d;
    [System.Runtime.CompilerServices.SpecialName]
    public double DpiX()
    {
        return dpiX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void DpiX(double value)
    {
        dpiX = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double DpiY()
    {
        return dpiY;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void DpiY(double value)
    {
        dpiY = value;
    }

    public double ToPixels(double value, EmfPlusUnitType unit)
    {
        // Any unit not listed throws ArgumentOutOfRangeException naming the unit parameter.
        switch (unit)
        {
            case EmfPlusUnitType.UnitTypeWorld:
                return value;

            case EmfPlusUnitType.UnitTypeDocument:
                // Document units are divided by 300, so 600 becomes 2.
                return value / 300d;

            case EmfPlusUnitType.UnitTypeDisplay:
                return value;

            case EmfPlusUnitType.UnitTypePixel:
                // Pixel values are scaled with dpiX, so changing DpiX changes this result.
                return UnitConverter.ScaleToPoints(value, dpiX);

            case EmfPlusUnitType.UnitTypePoint:
                return value;

            case EmfPlusUnitType.UnitTypeInch:
                return UnitConverter.InchesToPoints(value);

            case EmfPlusUnitType.UnitTypeMillimeter:
                return UnitConverter.MillimetersToPoints(value);

            default:
                throw new ArgumentOutOfRangeException(nameof(unit));
        }
    }

    public double FromPixels(double value, EmfPlusUnitType unit)
    {
        switch (unit)
        {
            case EmfPlusUnitType.UnitTypeWorld:
                return value;

            case EmfPlusUnitType.UnitTypeDocument:
                // The value is divided by 300 first and then passed to PointsToPixels at dpiX. For
                // example, 300 document units become 1 before that call.
                return UnitConverter.PointsToPixels(value / 300d, dpiX);

            case EmfPlusUnitType.UnitTypeDisplay:
                return value;

            case EmfPlusUnitType.UnitTypePixel:
                return value;

            case EmfPlusUnitType.UnitTypePoint:

                return UnitConverter.PointsToPixels(value, dpiX);

            case EmfPlusUnitType.UnitTypeInch:

                // Inches are scaled by the horizontal resolution as well.
                return UnitConverter.ScaleByFactor(value, dpiX);

            case EmfPlusUnitType.UnitTypeMillimeter:

                return UnitConverter.MillimetersToPixelsAtDpi(value, dpiX);

            default:
                throw new ArgumentOutOfRangeException(nameof(unit));
        }
    }
    public RectangleF FromPixelsRectangle(RectangleF rect, EmfPlusUnitType unit)
    {
        // Each edge is converted on its own and the rectangle is rebuilt from left, top, right and
        // bottom. Width and height therefore follow from the converted edges, and each result is
        // narrowed to float.
        return RectangleF.FromLTRB((float)FromPixels(rect.Left, unit), (float)FromPixels(rect.Top, unit),
                (float)FromPixels(rect.Right, unit), (float)FromPixels(rect.Bottom, unit));
    }
}
