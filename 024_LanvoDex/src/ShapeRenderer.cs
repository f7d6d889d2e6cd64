/*
 * Turns a text element into drawable content. Render first asks the fill brush for a brush fitted
 * to the element's frame. If that brush is solid, there is no outline pen and no effects are set,
 * the element comes back unchanged or as a recolored copy. Otherwise each non-space character
 * becomes a scaled, offset glyph path carrying the pen and brush. These paths are grouped with a
 * colorless copy of the text, and the effect renderer processes the group. LightRigSettings only
 * stores a light rig with its direction and type.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D;

internal class ShapeRenderer {
    private readonly OutlineStyle outlineStyle;
    private readonly BaseBrush fillBrush;
    private readonly EffectRenderer effects;
    private readonly ContextProvider contextProvider;

    internal ShapeRenderer(OutlineStyle outlineStyle, BaseBrush fillBrush, EffectRenderer effects, ContextProvider contextProvider) {
        this.outlineStyle = outlineStyle;
        this.fillBrush = fillBrush;
        this.effects = effects;
        this.contextProvider = contextProvider;
    }

    internal ContentElement Render(TextElement2 element) {
        BrushBase brush = RenderBitmap(element);
        PenDefinition pen = GetOutlinePen();
        // Only a solid brush with no pen and no effects can become the text's own fill color, and
        // the cast below depends on the Solid check.
        if (brush.BrushType == BrushKind.Solid && pen == null && effects.Count == 0) {
            ColorFill colorFill = (ColorFill)brush;
            // A copy is made only when the color differs, so an unchanged element is returned as
            // the same instance.
            if (ColorValue2.IsNotEqual(colorFill.Value, element.FillColor)) {
                return Clone(element, colorFill.Value, ColorValue2.Empty);
            }
            return element;
        }
        ShapeGroup2 group = BuildGlyphShapes(element, pen, brush);
        // The text is kept in the group as a copy with empty fill and stroke colors, added after
        // every glyph path.
        group.Add(Clone(element, ColorValue2.Empty, ColorValue2.Empty));
        return effects.ApplyEffects(group, contextProvider.EffectSettings);
    }

    private PenDefinition GetOutlinePen() {
        // A missing outline fill yields a null pen, which Render reads as having no outline.
        if (outlineStyle.Fill == null) {
            return null;
        }
        return outlineStyle.CreatePen(contextProvider.RenderState.Context);
    }

    public BrushBase RenderBitmap(TextElement2 element) {
        Context context = contextProvider.RenderState.Context;
        PdfPath2 framePath = PdfPath2.FromRectangle(element.Frame);
        PdfPath2 savedPath = context.ClipPath;
        RectangleF savedBounds = context.Bounds;
        BrushBase result;
        // Clip path and bounds are shared context state, so they are set to the frame only while
        // the brush is created. They are restored in finally even if CreateBrush throws.
        try {
            context.ClipPath = framePath;
            context.Bounds = element.Frame;
            result = fillBrush.CreateBrush(context);
        } finally {
            context.ClipPath = savedPath;
            context.Bounds = savedBounds;
        }
        return result;
    }

    private static TextElement2 Clone(TextElement2 source, ColorValue2 fillColor, ColorValue2 strokeColor) {
        TextElement2 copy = new TextElement2(source.Page, fillColor, strokeColor, source.Location, source.Text, source.Size, source.Angle);
        copy.Transform = source.Transform;
        return copy;
    }

    private static ShapeGroup2 BuildGlyphShapes(TextElement2 element, PenDefinition pen, BrushBase brush) {
        ShapeGroup2 group = new ShapeGroup2();
        ActionContext fontContext = element.Page.GetActionContext();
        GlyphMap glyphMap = fontContext.CreateGlyphMap(false);
        string text = element.Text;
        // GetGlyphIndex is called here only for its effect on the map, so GetGlyphs covers every
        // character before any path is built.
        for (int i = 0; i < text.Length; i++) {
            glyphMap.GetGlyphIndex((int)text[i]);
        }
        AttributeMap glyphPaths = new AttributeMap();
        Hashtable glyphs = glyphMap.GetGlyphs();
        foreach (DictionaryEntry entry in glyphs) {
            glyphPaths.Set((int)entry.Key, entry.Value);
        }
        float offset = 0f;
        string chars = element.Text;
        for (int i = 0; i < chars.Length; i++) {
            char ch = chars[i];
            // Spaces get no path but still move the offset.
            if (ch != ' ') {
                int glyphIndex = glyphMap.GetGlyphIndex((int)ch);
                PdfPath2 path = ((PathBuilder3)glyphPaths.Get(glyphIndex)).Build();
                ApplyScale(path, element.Page.FontSize);
                ApplyTranslation(path, offset, 0f);
                path.Pen = pen;
                path.Brush = brush;
                group.Add(path);
            }
            // The offset is a running sum of advances, so each glyph starts where the previous one
            // ended; advances of 5 and 7 put the third glyph at 12.
            offset += fontContext.GetAdvance((int)ch, element.Page.FontSize);
        }
        if (TransformMatrix3.IsEqual(group.Transform, null)) {
            group.Transform = new TransformMatrix3();
        }
        PointF location = element.Location;
        // The translation to the location comes first, and the element's own transform is appended
        // after it.
        group.Transform.Translate(location.X, location.Y);
        if (TransformMatrix3.IsNotEqual(element.Transform, null)) {
            group.Transform.Multiply(element.Transform, MatrixOrder.Append);
        }
        return group;
    }

    private static void ApplyScale(PdfPath2 path, float fontSize) {
        TransformMatrix3 matrix = new TransformMatrix3();
        // Outlines are scaled by fontSize/20480, so with fontSize 12 a coordinate of 20480 becomes
        // 12.
        matrix.Scale(fontSize / 20480f, fontSize / 20480f);
        ApplyTransform(path, matrix);
    }

    private static void ApplyTranslation(PdfPath2 path, float x, float y) {
        TransformMatrix3 matrix = new TransformMatrix3();
        matrix.Translate(x, y);
        ApplyTransform(path, matrix);
    }

    private static void ApplyTransform(PdfPath2 path, TransformMatrix3 matrix) {
        TransformApplier applier = new TransformApplier(matrix);
        applier.Apply(path);
    }
}

/// <summary>
/// Holds a light rig, its direction and its type as settable properties, with no checks.
/// </summary>
internal class LightRigSettings {
    private LightRig lightRig;
    private DmlLightRigDirection lightDirection;
    private DmlLightRigType lightType;

    internal LightRig LightRig {
        get { return lightRig; }
        set { lightRig = value; }
    }

    internal DmlLightRigDirection LightDirection {
        get { return lightDirection; }
        set { lightDirection = value; }
    }

    internal DmlLightRigType LightType {
        get { return lightType; }
        set { lightType = value; }
    }

    public LightRigSettings() {
    }
}
