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

    // How the shape is mirrored, as the converter (ImageRecordFactory ApplyOrientation) sets it from the drawing's
    // flips and rotation: 1 none, 2 mirrored top to bottom, 3 both ways, 4 mirrored left to right (FlipLayer's
    // matrices); the preset renderers read it also as aora and Flip.
    internal int FlipMode;

    internal int aora
    {
        get { return FlipMode; }
    }

    internal int Flip
    {
        get { return FlipMode; }
        set { FlipMode = value; }
    }

    // The drawing's own horizontal and vertical flips (set by the converter from the shape's transform).
    private bool flipHorizontal;
    private bool flipVertical;

    internal void SetFlipHorizontal(bool value)
    {
        flipHorizontal = value;
    }

    internal void SetFlipVertical(bool value)
    {
        flipVertical = value;
    }

    internal bool IsFlippedHorizontally()
    {
        return flipHorizontal;
    }

    internal bool IsFlipHorizontal()
    {
        return flipHorizontal;
    }

    internal bool IsFlippedVertically()
    {
        return flipVertical;
    }

    internal bool IsFlipVertical()
    {
        return flipVertical;
    }

    // Set on an unrotated child that Render turns against a rotated ancestor (ShapeStyle5.cs).
    internal bool IsFlipped()
    {
        return flipped;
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
