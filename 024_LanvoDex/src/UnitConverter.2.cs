/*
 * Converts lengths between EMF+ unit types, using the horizontal resolution DpiX for every
 * pixel-based step. ToPixels turns a value into points and FromPixels turns one into pixels. World
 * and Display values pass through both methods unchanged, and an unlisted unit throws
 * ArgumentOutOfRangeException.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System;
using System.Drawing;

internal class UnitConverter
{
    /// <summary>
    /// Both resolutions start at 96 until set through the properties.
    /// </summary>
    private double dpiX = 96.0;

    private double dpiY = 96.0;

    public double DpiX
    {
        get
        {
            return this.dpiX;
        }
        set
        {
            this.dpiX = value;
        }
    }

    public double DpiY
    {
        get
        {
            return this.dpiY;
        }
        set
        {
            this.dpiY = value;
        }
    }

    public double ToPixels(double value, EmfPlusUnitType unitType)
    {
        switch (unitType)
        {
            case EmfPlusUnitType.UnitTypeWorld:
            case EmfPlusUnitType.UnitTypeDisplay:
                break;
            case EmfPlusUnitType.UnitTypePixel:
                // Despite the method name, the result is in points: pixels convert at dpiX, and a
                // Point value is returned as is.
                return MathUtil.PixelsToPoints(value, this.dpiX);
            case EmfPlusUnitType.UnitTypePoint:
                return value;
            case EmfPlusUnitType.UnitTypeInch:
                return MathUtil.InchesToPoints(value);
            case EmfPlusUnitType.UnitTypeDocument:
                // Divides by 300 with no further scaling, so 600 document units give 2.
                return value /300;
            case EmfPlusUnitType.UnitTypeMillimeter:
                return MathUtil.MillimetersToPoints(value);
            default:
                throw new ArgumentOutOfRangeException("unitType");
        }
        return value;
    }

    public double FromPixels(double value, EmfPlusUnitType unitType)
    {
        switch (unitType)
        {
            case EmfPlusUnitType.UnitTypeWorld:
            case EmfPlusUnitType.UnitTypeDisplay:
                break;
            case EmfPlusUnitType.UnitTypePixel:
                return value;
            case EmfPlusUnitType.UnitTypePoint:
                return MathUtil.PointsToPixels(value, this.dpiX);
            case EmfPlusUnitType.UnitTypeInch:
                return MathUtil.InchesToPixels(value, this.dpiX);
            case EmfPlusUnitType.UnitTypeDocument:
                // Divides by 300 first and converts the quotient as points, so 600 units become
                // the pixel equivalent of 2 points.
                return MathUtil.PointsToPixels(value /300, this.dpiX);
            case EmfPlusUnitType.UnitTypeMillimeter:
                return MathUtil.MillimetersToPixels(value, this.dpiX);
            default:
                throw new ArgumentOutOfRangeException("unitType");
        }
        return value;
    }

    public RectangleF FromPixels(RectangleF rect, EmfPlusUnitType unitType)
    {
        // Converts each edge independently through dpiX, vertical edges included, and rebuilds the
        // rectangle from them. Width and height therefore come from the converted edges.
        return RectangleF.FromLTRB((float) this.FromPixels((double) rect.Left, unitType), (float) this.FromPixels((double) rect.Top, unitType), (float) this.FromPixels((double) rect.Right, unitType), (float) this.FromPixels((double) rect.Bottom, unitType));
    }
}
