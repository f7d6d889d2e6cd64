// Written from its declaration: TextEffectRenderer declares that it implements IGraphicsCanvas
// (generated_0.cs), whose members stand in the class under other names. Each is the only class member of its shape once
// the members named alike (DrawLine, DrawLineBrush, SetClip, the two drawing DrawText) are set aside: the out twin
// TextEffectLayer has the same members in the same order. Nothing calls through the interface yet.
// Left out: DrawMarker(Color, int, Point), which three members fit (SetShadow, SetBlurShadow, SetOffsetShadow).
using System.Drawing;

internal partial class TextEffectRenderer
{
    void IGraphicsCanvas.SetAntialias(bool enabled) { SetGlowEnabled(enabled); }

    void IGraphicsCanvas.DrawBorder(Color firstColor, Color secondColor, int size) { SetOutlineStyle(firstColor, secondColor, size); }

    void IGraphicsCanvas.DrawBorderBrush(Brush brush, Color color, int size) { SetOutlineStyle(brush, color, size); }

    void IGraphicsCanvas.DrawGradient(Color firstColor, Color secondColor, Color thirdColor, int firstSize, int secondSize) { SetOutlinedTextStyle(firstColor, secondColor, thirdColor, firstSize, secondSize); }

    void IGraphicsCanvas.DrawGradientBrush(Brush brush, Color firstColor, Color secondColor, int firstSize, int secondSize) { SetOutlinedTextStyle(brush, firstColor, secondColor, firstSize, secondSize); }

    void IGraphicsCanvas.DrawBitmap(Bitmap bitmap) { SetCanvas(bitmap); }

    void IGraphicsCanvas.DrawPoint(Color color, int firstSize, int secondSize) { CreateCanvas(color, firstSize, secondSize); }

    void IGraphicsCanvas.Flush() { ClearShadow(); }

    bool IGraphicsCanvas.DrawText(Canvas canvas, FontFamily family, FontStyle style, int size, string text, Point location, StringFormat format, ref float width, ref float height)
    {
        return MeasureText(canvas, family, style, size, text, location, format, ref width, ref height);
    }

    bool IGraphicsCanvas.DrawText(Canvas canvas, FontFamily family, FontStyle style, int size, string text, Rectangle bounds, StringFormat format, ref float width, ref float height)
    {
        return MeasureText(canvas, family, style, size, text, bounds, format, ref width, ref height);
    }
}
