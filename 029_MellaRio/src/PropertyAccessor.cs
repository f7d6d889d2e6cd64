/*
 * Gives typed views of the primary property set of a drawing object's context. Each getter reads
 * one numeric key and passes a default for when the key is absent. Integer values that are sizes
 * are divided by ExcelConstants.EmusPerPoint. FillPattern is the only setter. Records is fetched
 * again from the drawing object on every access, so no property set is cached here.
 */
using System.Drawing;

internal class PropertyAccessor
{
    private DrawingObject drawingObject;

    public PropertyAccessor(DrawingObject drawingObject)
    {
        this.drawingObject = drawingObject;
    }

    internal PropertySet2 Records
    {
        get { return drawingObject.Context.Primary(); }
    }

    public PatternType FillPattern
    {
        // Casting the stored integer gives a PatternType even when no named member has that value.
        get { return (PatternType)Records.GetInt(512, 0); }
        set { Records.Set(512, PropertyKind.Integer, (int)value); }
    }

    internal Color BorderColor
    {
        get { return Records.GetColor(513, Color.FromArgb(8421504)); }
    }

    internal Color PatternColor
    {
        get { return Records.GetColor(514, Color.FromArgb(13355979)); }
    }

    internal double ScaleFactor
    {
        get { return Records.GetFloat(516, 1f); }
    }

    internal double MarginLeft
    {
        // The default of 25400 goes through the same EmusPerPoint division as a stored value; the
        // other three margins use the same default.
        get { return Records.GetInt(517, 25400) / ExcelConstants.EmusPerPoint; }
    }

    internal double MarginRight
    {
        get { return Records.GetInt(518, 25400) / ExcelConstants.EmusPerPoint; }
    }

    internal double MarginTop
    {
        get { return Records.GetInt(519, 25400) / ExcelConstants.EmusPerPoint; }
    }

    internal double MarginBottom
    {
        get { return Records.GetInt(520, 25400) / ExcelConstants.EmusPerPoint; }
    }

    internal double Zoom
    {
        get { return Records.GetFloat(521, 1f); }
    }

    internal double MinValue
    {
        get { return Records.GetFloat(522, 0f); }
    }

    internal double MaxValue
    {
        get { return Records.GetFloat(523, 0f); }
    }

    internal double Step
    {
        get { return Records.GetFloat(524, 1f); }
    }

    internal double Offset
    {
        get { return Records.GetFloat(525, 0f); }
    }

    internal double Precision
    {
        get { return Records.GetFloat(526, 0f); }
    }

    internal double Indent
    {
        // Unlike the size getters, this returns the raw integer with no unit conversion, or 256
        // when the key is absent.
        get { return Records.GetInt(527, 256); }
    }

    internal double HeightInches
    {
        get { return Records.GetInt(528, 0) / ExcelConstants.EmusPerPoint; }
    }

    internal double WidthInches
    {
        get { return Records.GetInt(529, 0) / ExcelConstants.EmusPerPoint; }
    }

    internal bool AutoFit
    {
        // AutoFit and ShowGridlines both read key 575 and differ only in the second argument to
        // GetBool, 1 here and 0 below.
        get { return Records.GetBool(575, 1, false); }
    }

    internal bool ShowGridlines
    {
        get { return Records.GetBool(575, 0, false); }
    }
}
