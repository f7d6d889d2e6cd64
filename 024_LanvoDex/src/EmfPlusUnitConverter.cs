/*
 * Converts single values and rectangles between EMF+ unit types and pixels, using a stored
 * horizontal and vertical resolution that starts at 96 dpi. The resolution is read and written
 * through DpiX/DpiY method overloads, and only dpiX is passed to the UnitConverter helpers. The
 * rectangle overload converts each edge through FromPixels and rebuilds the rectangle from its
 * four edges.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusUnitConverter
{
    /// <summary>
    /// Both resolutions start at 96 and can be replaced through the one-argument overloads. Nothing
    /// checks the range, so zero or negative values go straight into the helper conversions.
    /// </summary>
    private double dpiX = 96d;
    private double dpiY = 96d;

    /// <summary>
    /// The getters and setters are method overloads rather than a property: calling with no
    /// argument reads the value, and calling with a value writes it.
    /// </summary>
    public double DpiX()
    {
        return dpiX;
    }

    public void DpiX(double value)
    {
        dpiX = value;
    }

    public double DpiY()
    {
        return dpiY;
    }

    public void DpiY(double value)
    {
        dpiY = value;
    }

    /// <summary>
    /// World, Display and Point values come back unchanged. Document divides by 300, so 600
    /// document units give 2.0. Pixel, Inch and Millimeter go to UnitConverter helpers, and only
    /// the Pixel case receives dpiX.
    /// </summary>
    public double ToPixels(double value, EmfPlusUnitType unit)
    {
        switch (unit)
        {
            case EmfPlusUnitType.UnitTypeWorld:
                return value;
            case EmfPlusUnitType.UnitTypeDisplay:
                return value;
            case EmfPlusUnitType.UnitTypePixel:
                return UnitConverter.alwy(value, dpiX);
            case EmfPlusUnitType.UnitTypePoint:
                return value;
            case EmfPlusUnitType.UnitTypeInch:
                return UnitConverter.alxa(value);
            case EmfPlusUnitType.UnitTypeDocument:
                return value / 300.0;
            case EmfPlusUnitType.UnitTypeMillimeter:
                return UnitConverter.alxc(value);
            default:
                // Any enum value outside the seven listed cases throws
                // ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException(PdfNamedAction.b(string.Empty, 8));
        }
    }

    /// <summary>
    /// In this direction World, Display and Pixel come back unchanged. Point, Inch, Document and
    /// Millimeter go through helpers that each take dpiX.
    /// </summary>
    public double FromPixels(double value, EmfPlusUnitType unit)
    {
        switch (unit)
        {
            case EmfPlusUnitType.UnitTypeWorld:
                return value;
            case EmfPlusUnitType.UnitTypeDisplay:
                return value;
            case EmfPlusUnitType.UnitTypePixel:
                return value;
            case EmfPlusUnitType.UnitTypePoint:
                return UnitConverter.alwq(value, dpiX);
            case EmfPlusUnitType.UnitTypeInch:
                return UnitConverter.alxi(value, dpiX);
            case EmfPlusUnitType.UnitTypeDocument:
                // Document values are first scaled by 1/300 and then handled like points, so 300
                // document units enter the point conversion as 1.0.
                return UnitConverter.alwq(value / 300.0, dpiX);
            case EmfPlusUnitType.UnitTypeMillimeter:
                return UnitConverter.alxg(value, dpiX);
            default:
                throw new ArgumentOutOfRangeException(PdfNamedAction.b(string.Empty, 0));
        }
    }

    /// <summary>
    /// Each edge is converted on its own, so width and height follow from the converted edges
    /// rather than being scaled directly. The results are narrowed from double to float.
    /// </summary>
    public RectangleF ToPixels(RectangleF rect, EmfPlusUnitType unit)
    {
        return RectangleF.FromLTRB(
            (float)FromPixels(rect.Left, unit),
            (float)FromPixels(rect.Top, unit),
            (float)FromPixels(rect.Right, unit),
            (float)FromPixels(rect.Bottom, unit));
    }
}
