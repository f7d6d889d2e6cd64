// Rest of ShapeStyle5 (src/ShapeStyle5.cs), written from its callers (the preset shape renderers and CapRenderer):
// the accessor names they use for the shape's adjustments, frame, line (ShapeStyle2), fill (ElementStyle2) and text.
using System;
using System.Drawing;

internal partial class ShapeStyle5
{
    internal AdjustmentValues Adjustments
    {
        get { return adjustments; }
        set { adjustments = value; }
    }

    internal AdjustmentValues aorn
    {
        get { return adjustments; }
    }

    internal AdjustmentValues AdjustValues
    {
        get { return adjustments; }
    }

    // Start point of a connector line.
    internal PointF aori
    {
        get { return startPoint; }
        set { startPoint = value; }
    }

    internal RectangleF GetBounds()
    {
        return Frame;
    }

    internal RectangleF GetFrame()
    {
        return Frame;
    }

    internal RectangleF aosi()
    {
        return Frame;
    }

    internal RectangleF aotf()
    {
        return Frame;
    }

    internal float GetLeft()
    {
        return x;
    }

    internal float aosf()
    {
        return x;
    }

    internal float GetTop()
    {
        return y;
    }

    internal float aosg()
    {
        return y;
    }

    internal float GetWidth()
    {
        return width;
    }

    internal float aosb()
    {
        return width;
    }

    internal float shape_width()
    {
        return width;
    }

    internal float GetHeight()
    {
        return height;
    }

    internal float aosd()
    {
        return height;
    }

    internal float shape_height()
    {
        return height;
    }

    // The outline settings (the field the constructor fills with new ShapeStyle2(this)).
    internal ShapeStyle2 GetLine()
    {
        return padding;
    }

    internal ShapeStyle2 aosk()
    {
        return padding;
    }

    internal ShapeStyle2 Line()
    {
        return padding;
    }

    internal ShapeStyle2 GetLineFormat()
    {
        return padding;
    }

    internal ShapeStyle2 line_format()
    {
        return padding;
    }

    // The fill settings (the field the constructor fills with new ElementStyle2(this)).
    internal ElementStyle2 GetFill()
    {
        return handles;
    }

    internal ElementStyle2 aosj()
    {
        return handles;
    }

    internal string GetText()
    {
        return text;
    }

    internal string aosw()
    {
        return text;
    }

    internal ValueKind7 GetTextFormat()
    {
        return wrapMode;
    }

    internal ValueKind7 aosr()
    {
        return wrapMode;
    }

    internal Font GetFont()
    {
        return font;
    }

    internal Font aosl()
    {
        return font;
    }

    internal Color GetFontColor()
    {
        return textColor;
    }

    internal Color GetTextColor()
    {
        return textColor;
    }

    internal Color aosm()
    {
        return textColor;
    }

    internal ShapeStyleKind GetHorizontalAlignment()
    {
        return horizontalAlign;
    }

    internal ShapeStyleKind aosn()
    {
        return horizontalAlign;
    }

    internal ShapeStyleKind GetVerticalAlignment()
    {
        return verticalAlign;
    }

    internal ShapeStyleKind aoso()
    {
        return verticalAlign;
    }
}
