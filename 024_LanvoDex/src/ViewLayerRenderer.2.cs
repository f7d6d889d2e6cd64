/*
 * Turns drawing calls into a tree of sprᷘ group nodes held by a Document inside the PageContainer,
 * instead of drawing pixels. jtb holds the groups opened by BeginGroup and BeginClip, jtg holds
 * groups pushed by FillPath, and jta saves earlier jtg stacks so each scope can restore them.
 * CurrentState is the top of jtg if it has any entries, otherwise the top of jtb, and every draw
 * method appends its node there. Fill and stroke opacities are capped by walking a region chain
 * from the state. Render, WritePoint and Dispose only pass messages to Log, whose body is empty.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal partial class ViewLayerRenderer : RendererBase, IDisposable
{
    /// <summary>
    /// Backed by jtf; when false, ApplyClip returns without calling the visitor.
    /// </summary>
    public bool IsTransparent
    {
        get
        {
            return jtf;
        }
        set
        {
            jtf = value;
        }
    }

    /// <summary>
    /// Backed by jte; when true, ResolveText computes glyph positions for the text block.
    /// </summary>
    public bool IsAntialiased
    {
        get
        {
            return jte;
        }
        set
        {
            jte = value;
        }
    }

    /// <summary>
    /// After the chained constructor has given the Document the first group, this pushes a second
    /// group on jtb, so later content collects in that new group.
    /// </summary>
    public ViewLayerRenderer(ContentSource content) : this(content, sprᴘ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        jtb.Push(new sprᷘ());
    }

    public ViewLayerRenderer(ContentSource content, TransformState transform) : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, content, transform)
    {
        jta = new Stack();
        jtb = new Stack();
        jtg = new Stack();
        // The cast throws InvalidCastException when content is not a PageContainer.
        jth = (PageContainer)content;
        jtb.Push(new sprᷘ());
        Document document = new Document((float)__n72e339a6c48df2d7f70e5ceb(), (float)__nb90eea43b1018d208bd0d121());
        // At this point jtg is empty, so CurrentState is the group just pushed on jtb, and that
        // group becomes the Document's content.
        document.ᜁ((Node)CurrentState);
        jth.ᜀ().Add(document);
        // Both paints of the state start as black.
        __n844e20388dd97f9e974f1348().ᜀ((IPaint)new RgbColor(0, 0, 0));
        __n844e20388dd97f9e974f1348().ᜁ((IPaint)new RgbColor(0, 0, 0));
    }

    public override void BeginGroup(sprᶙ group)
    {
        jtb.Push(new sprᷘ());
        PushClipScope();
    }

    public override void EndGroup(sprᶙ group)
    {
        // The clip scope is restored before the group is popped, so CurrentState resolves against
        // the outer scope and the finished group is attached there.
        PopClipScope();
        sprᷘ node = jtb.Pop() as sprᷘ;
        CurrentState.ᜁ((Node)node);
    }

    public override void BeginClip(sprᶙ clip)
    {
        jtb.Push(new sprᷘ());
        PushClipScope();
    }

    public override void EndClip(sprᶙ clip)
    {
        // The group opened by BeginClip is discarded, so nodes drawn into it are dropped, and only
        // the clip is handed to the state.
        jtb.Pop();
        __n844e20388dd97f9e974f1348().ᜀ(clip);
        PopClipScope();
    }

    public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        TransformState state = __n844e20388dd97f9e974f1348().ᜀ();
        Matrix matrix = new Matrix(state.ᜌ(), state.ᜍ(), state.ᜎ(), state.ᜏ(), state.ᜐ(), state.ᜑ());
        // GDI+ Matrix.Multiply prepends by default, so the new matrix applies before the current
        // one; for example, a current translation of dx = 10 combined with a scale of 2 yields
        // elements [2, 0, 0, 2, 10, 0].
        matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        __n844e20388dd97f9e974f1348().ᜀ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public override ContentSource Content
    {
        get
        {
            // Nothing uses the log text, because Log has an empty body.
            int key = 0;
            Log(LanvoDex.Actions.PdfNamedAction.b("iPhone OS undefined ", key));
            return jth;
        }
    }

    public override bool IsComposite
    {
        get
        {
            return true;
        }
    }

    public sprᷘ CurrentState
    {
        get
        {
            // Groups pushed by FillPath take priority; if jtb is empty as well, Stack.Peek throws
            // InvalidOperationException.
            if (jtg.Count > 0)
            {
                return jtg.Peek() as sprᷘ;
            }
            return jtb.Peek() as sprᷘ;
        }
    }

    public override void Render(Stream stream, sprᯩ options)
    {
        // Nothing is written to the stream.
        Log(LanvoDex.Actions.PdfNamedAction.b("iPhone OS undefined ", 7));
    }

    internal static LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return LineCap.Square;
        }
        // Any unlisted cap value falls back to Square.
        return LineCap.Square;
    }

    internal static DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                // The GDI+ DashCap enum has no square member, so SquareCap maps to Flat.
                return DashCap.Flat;
        }
        return DashCap.Flat;
    }

    internal static LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
    {
        switch (join)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return LineJoin.Bevel;
        }
        return LineJoin.Miter;
    }

    protected override void DrawShape(DrawableItem item, Canvas canvas)
    {
        // When jsz is set and DrawPath has just stored a shape in jti, this stroke's style is
        // attached to that filled shape instead of creating a new node, and jti is cleared so only
        // one stroke is merged.
        if (jsz && jti != null)
        {
            jti.ᜀ(item.ᜊ() as StrokeStyle);
            if (jti.ᜀ() != null)
            {
                jti.ᜀ().ᜂ((float)base.ᜀ((double)__n844e20388dd97f9e974f1348().ᜈ()));
            }
            jti = null;
            return;
        }
        item.ᜀ((float)base.ᜀ((double)__n844e20388dd97f9e974f1348().ᜈ()));
        // A zero width becomes 1, which also keeps the dash division below finite.
        if (item.ᜁ() == 0f)
        {
            item.ᜀ(1f);
        }
        StrokeStyle style = item.ᜊ() as StrokeStyle;
        LineCap cap = ToGdiLineCap(__n844e20388dd97f9e974f1348().ᜄ());
        if (__n844e20388dd97f9e974f1348().ᜆ() != null)
        {
            int length = __n844e20388dd97f9e974f1348().ᜆ().Length;
            // A pattern with fewer than two entries, or a second entry whose magnitude is 0.01 or
            // less, leaves the line solid.
            if (length > 1 && Math.Abs(__n844e20388dd97f9e974f1348().ᜆ()[1]) > 0.01f)
            {
                style.ᜁ(1f);
                float[] pattern = new float[length];
                Array.Copy(__n844e20388dd97f9e974f1348().ᜆ(), 0, pattern, 0, length);
                for (int i = 0; i < pattern.Length; i++)
                {
                    // GDI+ dash lengths are multiples of pen width, so each length is divided by
                    // the width; for example, converted values 6 and 3 with width 2 give [3, 1.5].
                    pattern[i] = (float)base.ᜀ((double)pattern[i]) / item.ᜁ();
                }
                // For a non-flat cap, the first dash grows by one width and the first gap shrinks
                // by one; for example, [3, 1.5] becomes [4, 0.5].
                if (cap != LineCap.Flat)
                {
                    pattern[0] += 1f;
                    if (pattern.Length > 1)
                    {
                        pattern[1] -= 1f;
                    }
                }
                for (int i = 0; i < pattern.Length; i++)
                {
                    // No entry may drop below one pen width, so [4, 0.5] ends as [4, 1].
                    if (pattern[i] < 1f)
                    {
                        pattern[i] = 1f;
                    }
                }
                style.ᜁ(pattern);
                style.ᜀ(ToGdiDashCap(__n844e20388dd97f9e974f1348().ᜄ()));
            }
        }
        style.ᜁ(cap);
        style.ᜀ(ToGdiLineJoin(__n844e20388dd97f9e974f1348().ᜅ()));
        style.ᜀ(__n844e20388dd97f9e974f1348().ᜇ());
        style.ᜀ(cap);
        spr᪻ shape = canvas.ᜊ() as spr᪻;
        shape.ᜀ(item.ᜊ() as StrokeStyle);
        float opacity = __n844e20388dd97f9e974f1348().ᜊ();
        LimitStrokeAlpha(ref opacity);
        // The alpha byte is truncated; for example, opacity 0.5 gives (int)127.5 = 127.
        if (opacity != 1f)
        {
            StrokeWidth width = shape.ᜀ().ᜌ() as StrokeWidth;
            if (width != null)
            {
                width.ᜀ(opacity);
            }
            else
            {
                spr᩠ brush = shape.ᜀ().ᜌ() as spr᩠;
                if (brush != null)
                {
                    sprṭ color = brush.ᜀ();
                    brush.ᜀ(sprṭ.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
                }
            }
        }
        CurrentState.ᜁ((Node)shape);
    }

    public override void SaveState()
    {
        base.ᜟ();
        jta.Push(jtg);
        // Stack.Clone is shallow, so both stacks share the same group objects; pushes after this
        // point change only the copy, and the saved stack stays as it was.
        jtg = (jtg.Clone() as Stack);
    }

    private void PushClipScope()
    {
        jta.Push(jtg);
        // An empty jtg makes CurrentState fall back to the top of jtb.
        jtg = new Stack();
    }

    private void PopClipScope()
    {
        // An unmatched pop leaves jtg unchanged.
        if (jta.Count > 0)
        {
            jtg = (jta.Pop() as Stack);
        }
    }

    public override void FinishPage()
    {
        base.ᜠ();
        if (__n844e20388dd97f9e974f1348() != null)
        {
            PopClipScope();
        }
    }

    protected override void DrawPath(spr᩼ path, Canvas canvas)
    {
        float opacity = __n844e20388dd97f9e974f1348().ᜋ();
        LimitFillAlpha(ref opacity);
        spr᪻ shape = canvas.ᜊ() as spr᪻;
        shape.ᜀ(path.ᜊ() as PathSource);
        StrokeWidth width = shape.ᜈ() as StrokeWidth;
        if (width != null)
        {
            width.ᜀ(opacity);
        }
        else
        {
            spr᩠ brush = shape.ᜈ() as spr᩠;
            // A StrokeWidth paint receives the opacity even at 1, but a brush color is rebuilt
            // only when the opacity is below 1.
            if (brush != null && opacity != 1f)
            {
                sprṭ color = brush.ᜀ();
                brush.ᜀ(sprṭ.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
            }
        }
        // The shape is remembered so that the next DrawShape can merge its stroke into it.
        if (jsz)
        {
            jti = shape;
        }
        CurrentState.ᜁ((Node)shape);
    }

    private void LimitFillAlpha(ref float alpha)
    {
        ClipRegion region = (ClipRegion)((spr᳴)__n844e20388dd97f9e974f1348()).fly();
        // The walk moves to dmu() before reading, so the starting region's own value is skipped.
        // The result is the minimum along the chain; for example, alpha 0.8 with values 0.5 and
        // 0.9 becomes 0.5.
        while (region.__n9ba8e90e2376b82eff7294a5())
        {
            region = (ClipRegion)region.dmu();
            alpha = Math.Min(alpha, ((Dimension)region).ᜋ());
        }
    }

    private void LimitStrokeAlpha(ref float alpha)
    {
        // Works like LimitFillAlpha but reads ᜊ() instead of ᜋ().
        ClipRegion region = (ClipRegion)((spr᳴)__n844e20388dd97f9e974f1348()).fly();
        while (region.__n9ba8e90e2376b82eff7294a5())
        {
            region = (ClipRegion)region.dmu();
            alpha = Math.Min(alpha, ((Dimension)region).ᜊ());
        }
    }

    protected override void ResolveShape(sprḚ element, out Canvas canvas)
    {
        // The as-cast yields null for anything that is not a TextSource, so the next call then
        // throws NullReferenceException; its result is discarded, and ResolveText reads it again.
        TextSource text = element as TextSource;
        text.ᜊ();
        ResolveText(element, out canvas);
    }

    public override void WritePoint(float x, float y)
    {
        Log(string.Format(LanvoDex.Actions.PdfNamedAction.b("iPhone OS undefined ", 19), x, y));
    }

    public override void DrawRectangle(ClipSource source)
    {
        // The cast throws when source.ᜊ() is not an ImageElement. The image is placed at the
        // origin with a size taken from source.ᜆ() and source.ᜅ().
        ImageElement image = new ImageElement(new PointF(0f, 0f), new SizeF((float)source.ᜆ(), (float)source.ᜅ()), ((ImageElement)source.ᜊ()).ᜉ());
        sprᷘ group = new sprᷘ();
        group.ᜀ((sprΆ)__n844e20388dd97f9e974f1348().ᜀ().ᜊ());
        group.ᜁ((Node)image);
        CurrentState.ᜁ((Node)group);
    }

    public override void ApplyClip(ContentVisitor visitor)
    {
        if (!jtf)
        {
            return;
        }
        float alpha = __n844e20388dd97f9e974f1348().ᜋ();
        LimitFillAlpha(ref alpha);
        // The visitor receives the current group, the capped fill alpha and the same value used as
        // the Document's second size argument.
        visitor.ᜀ((ElementCollection)CurrentState, alpha, __nb90eea43b1018d208bd0d121());
    }

    protected override void FillPath(Canvas canvas, LanvoDex.General.Render.ViewLayer.Entities.FillMode mode)
    {
        if (canvas == null)
        {
            return;
        }
        // The group is appended and pushed on jtg, so later nodes nest inside it until
        // PopClipScope replaces jtg.
        sprᷘ group = new sprᷘ();
        CurrentState.ᜁ((Node)group);
        jtg.Push(group);
        canvas = canvas.__nf49f21b85715087a7275ff65();
        canvas.ᜂ(__n844e20388dd97f9e974f1348().ᜀ());
        // The matrix (1, 0, 0, −1, 0, h) maps y to h − y; for example, with h = 792, y = 100
        // becomes 692.
        canvas.ᜂ(sprᴘ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)__nb90eea43b1018d208bd0d121(), __n7e6de8310002e8a3b1672ab1()));
        spr᪻ shape = canvas.ᜊ() as spr᪻;
        group.ᜀ(shape.ᜆ());
        switch (mode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                group.ᜃ().ᜀ(FillMode.Alternate);
                return;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                group.ᜃ().ᜀ(FillMode.Winding);
                return;
        }
        // When this throws, the group has already been added and pushed.
        throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("iPhone OS undefined ", 15));
    }

    private void ResolveText(sprḚ element, out Canvas canvas)
    {
        // The output canvas is always null on return.
        canvas = null;
        TextSource text = element as TextSource;
        sprᷳ block = text.ᜊ() as sprᷳ;
        if (block == null)
        {
            return;
        }
        if (jte)
        {
            TextPosition position = new TextPosition();
            double advance = 0.0;
            sprᾤ previous = null;
            foreach (sprᾤ glyph in element.ᜀ().ᜐ())
            {
                // Accumulated advance is flushed only when it is positive, so zero-advance glyphs
                // merge into the next entry.
                if (advance > 0.0)
                {
                    // For example, glyph A with advance 10 and ᜃ 1 followed by glyph B records an
                    // entry of 11 when B is reached, and advance restarts at B's value.
                    if (previous.ᜅ() == 32)
                    {
                        advance += previous.ᜄ() + previous.ᜃ();
                    }
                    else
                    {
                        advance += previous.ᜃ();
                    }
                    position.ᜀ((GlyphHandler)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                    advance = 0.0;
                }
                advance += glyph.ᜂ().ᜁ;
                previous = glyph;
            }
            if (previous != null)
            {
                // When ᜅ() is 32, the final glyph adds only ᜄ(), whereas inside the loop both ᜄ()
                // and ᜃ() are added.
                if (previous.ᜅ() == 32)
                {
                    advance += previous.ᜄ();
                }
                else
                {
                    advance += previous.ᜃ();
                }
                position.ᜀ((GlyphHandler)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                advance = 0.0;
            }
            block.ᜀ(position.ᜃ());
        }
        CurrentState.ᜁ((Node)block);
    }

    public override void Dispose()
    {
        // The same message-only behaviour applies as in Render, so no resources are released here.
        Log(LanvoDex.Actions.PdfNamedAction.b("iPhone OS undefined ", 16));
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Messages are discarded because the body is empty.
    /// </summary>
    private static void Log(string message)
    {
    }
}
