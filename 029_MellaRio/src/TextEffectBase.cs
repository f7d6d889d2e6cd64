// Written from its callers: the base of the text-effect painters, declared nowhere (the out twin
// TextEffectLayer names it TextBase, also declared nowhere). TextEffectRenderer holds OutlinedTextStyle, TextPainter,
// TextPathRenderer, OutlinedTextRenderer, TextPathPainter and ShadowedTextRenderer in its PrimaryEffect, ShadowLayer,
// MaskLayer and GlowLayer fields and draws and measures through them (TextEffectRenderer.DrawText/MeasureText; reached from
// TextLabelShape.Render). Each painter has exactly one member of each shape, which overrides these.
using System.Drawing;

internal abstract class TextEffectBase
{
    public abstract bool DrawText(Canvas canvas, FontFamily family, FontStyle style, int emSize, string text, Point origin, StringFormat format);

    public abstract bool DrawText(Canvas canvas, FontFamily family, FontStyle style, int emSize, string text, Rectangle layout, StringFormat format);

    public abstract bool MeasureText(Canvas canvas, FontFamily family, FontStyle style, int emSize, string text, Point origin, StringFormat format, ref float width, ref float height);

    public abstract bool MeasureText(Canvas canvas, FontFamily family, FontStyle style, int emSize, string text, Rectangle layout, StringFormat format, ref float width, ref float height);
}
