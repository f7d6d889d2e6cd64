// The 062 scrambled member names (the 062 text element, = 015 TextElement5) that compiled callers use, each onto the 015 setter of the same field.
using System.Drawing;

internal partial class TextElement5
{
    // 062 GlyphRun (a pure translation places the text) : the text origin.
    public void ᜀ(PointF value)
    {
        Location(value);
    }

    // 062 GlyphRun/PageRenderer5: the text transform.
    public void ᜀ(TransformMatrix value)
    {
        Transform(value);
    }

    // 062 HtmlWriter.2 FormatText: the text transform read (the setter is Transform(value)) and the style name written as the text's class (the element's font name).
    public TransformMatrix Transform()
    {
        return Effect();
    }

    public string StyleName()
    {
        return FontName();
    }

    // IProviderFactory: the clip path of the text (062 text element Clip, the 015 shape field).
    public PathGeometry2 Clip()
    {
        return Shape();
    }

    public PathGeometry2 ClipPath()
    {
        return Shape();
    }
}
