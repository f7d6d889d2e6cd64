/*
 * Holds one drawing state of the PDF renderer: stroke and fill colors, their color spaces, the
 * current font and the path being built. A new state starts with DefaultColor for both colors and
 * an empty path, and its font and color spaces stay null until set. Clone copies every field
 * shallowly but gives the copy its own empty path.
 */
using System.Windows.Media;
using Spire.PdfViewer.SL.Graphics;
using Spire.PdfViewer.Colorspace;
using Spire.PdfViewer.SL.SLSystem.Drawing;

internal class GraphicsState
{
    private Color strokeColor;

    private Color fillColor;

    public static Color DefaultColor;

    private PDFColorSpace fillColorSpace;

    private PDFColorSpace strokeColorSpace;

    private WPFGraphicsPath path;

    private XFont font;

    internal GraphicsState()
    {
        path = new WPFGraphicsPath();
        // DefaultColor is read at construction time, so changing it affects only states created
        // afterwards.
        strokeColor = DefaultColor;
        fillColor = DefaultColor;
    }

    internal XFont GetFont()
    {
        return font;
    }

    internal void SetFont(XFont value)
    {
        font = value;
    }

    internal Color GetStrokeColor()
    {
        return strokeColor;
    }

    internal void SetStrokeColor(Color value)
    {
        strokeColor = value;
    }

    internal Color GetFillColor()
    {
        return fillColor;
    }

    internal void SetFillColor(Color value)
    {
        fillColor = value;
    }

    internal PDFColorSpace GetFillColorSpace()
    {
        return fillColorSpace;
    }

    internal void SetFillColorSpace(PDFColorSpace value)
    {
        fillColorSpace = value;
    }

    internal PDFColorSpace GetStrokeColorSpace()
    {
        return strokeColorSpace;
    }

    internal void SetStrokeColorSpace(PDFColorSpace value)
    {
        strokeColorSpace = value;
    }

    internal WPFGraphicsPath GetPath()
    {
        return path;
    }

    internal void SetPath(WPFGraphicsPath value)
    {
        path = value;
    }

    public GraphicsState Clone()
    {
        // The shallow copy shares the font and color space objects with the original, while the
        // Color values are copied as structs.
        GraphicsState clone = (GraphicsState)base.MemberwiseClone();
        // Replacing the path keeps segments added to the clone from appearing in the original.
        clone.SetPath(new WPFGraphicsPath());
        return clone;
    }

    static GraphicsState()
    {
        DefaultColor = default(Color);
    }
}
