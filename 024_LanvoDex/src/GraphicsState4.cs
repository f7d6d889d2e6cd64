/*
 * Holds one drawing state: fill and stroke colors with their PDF color spaces, a current
 * GraphicsPath and a font. Copy yields a snapshot whose path can change without altering the
 * original.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ColorSpace;

internal class GraphicsState4 {
    private Color fillColor;
    private Color strokeColor;
    public static Color DefaultColor;
    private PDFColorSpace fillColorSpace;
    private PDFColorSpace strokeColorSpace;
    private GraphicsPath path;
    private Font font;
    internal GraphicsState4() {
        path = new GraphicsPath();
        // Both colors start as Color.Empty, while the color spaces and font stay null until set.
        fillColor = Color.Empty;
        strokeColor = Color.Empty;
    }

    internal Font Font {
        get { return font; }
        set { font = value; }
    }

    internal Color FillColor {
        get { return fillColor; }
        set { fillColor = value; }
    }

    internal Color StrokeColor {
        get { return strokeColor; }
        set { strokeColor = value; }
    }

    internal PDFColorSpace FillColorSpace {
        get { return fillColorSpace; }
        set { fillColorSpace = value; }
    }

    internal PDFColorSpace StrokeColorSpace {
        get { return strokeColorSpace; }
        set { strokeColorSpace = value; }
    }

    internal GraphicsPath Path {
        get { return path; }
        set { path = value; }
    }

    public GraphicsState4 Copy() {
        // MemberwiseClone shares the font and color space objects, so only the path is cloned;
        // without this both states would add figures to one path.
        GraphicsState4 copy = (GraphicsState4)MemberwiseClone();
        copy.Path = (GraphicsPath)Path.Clone();
        return copy;
    }

    static GraphicsState4() {
        DefaultColor = default(Color);
    }
}
