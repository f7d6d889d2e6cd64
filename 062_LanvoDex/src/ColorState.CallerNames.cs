// The colour and path state of the page renderer under the method names the 024 GraphicsRenderer files call;
// each member forwards to the property of this class doing that work ("RG" sets the stroke colour through SetColor).
using System.Drawing;
using LanvoDex.General.Render.ColorSpace;

internal partial class ColorState
{
    internal Color GetColor() { return StrokeColor; }
    internal void SetColor(Color value) { StrokeColor = value; }
    internal Color GetStrokeColor() { return StrokeColor; }
    internal void SetStrokeColor(Color value) { StrokeColor = value; }
    internal Color GetFillColor() { return FillColor; }
    internal void SetFillColor(Color value) { FillColor = value; }
    internal PDFColorSpace GetStrokeColorSpace() { return StrokeColorSpace; }
    internal void SetStrokeColorSpace(PDFColorSpace value) { StrokeColorSpace = value; }
    internal PDFColorSpace GetFillColorSpace() { return FillColorSpace; }
    internal void SetFillColorSpace(PDFColorSpace value) { FillColorSpace = value; }
    internal ColorState Clone() { return Copy(); }
    internal System.Drawing.Drawing2D.GraphicsPath GetPath() { return Path; }
    internal void SetPath(System.Drawing.Drawing2D.GraphicsPath value) { Path = value; }
    internal ColorState ᜀ() { return Copy(); }
    // The fill colour space (GraphicsRenderer.StrokeAndFill FillWithBrush: the pattern brush fills only when none is set).
    internal PDFColorSpace ᜁ() { return FillColorSpace; }
}
