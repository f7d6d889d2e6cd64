/*
 * Records drawing commands as a tree of spr᪰ state objects, using the PS layer type, instead of
 * painting pixels. Every shape, stroke, fill, rectangle and glyph outline is appended to
 * CurrentState. CurrentState is the top of the clip stack kjr when that stack has entries,
 * otherwise the top of the container stack kjm. SaveState/RestoreState and BeginLayer/EndLayer
 * push and pop a kjm container together with a kjr stack saved on kjl, so they must be called in
 * matching pairs. Stroke and fill styling read the graphics state returned by
 * __n956e6de7a9f35b6174829277(), and their opacity is lowered to the smallest value found in the
 * enclosing groups.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class PsRenderLayer : sprᝂ, IDisposable
{
    /// <summary>
    /// When false, PaintContent returns without drawing anything.
    /// </summary>
    public bool IsClipped
    {
        get { return kjq; }
        set { kjq = value; }
    }

    /// <summary>
    /// When true, BuildGlyphPath rebuilds the text outline from per-glyph advances before adding
    /// it; when false, the outline is added unchanged.
    /// </summary>
    public bool IsStroked
    {
        get { return kjp; }
        set { kjp = value; }
    }

    /// <summary>
    /// Uses a transform obtained from sprᴓ.ᜂ for the GDIPlus layer type, then pushes one more spr᪰,
    /// so kjm holds two containers after this constructor.
    /// </summary>
    public PsRenderLayer(sprᰔ target)
        : this(target, sprᴓ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        kjm.Push(new spr᪰());
    }

    public PsRenderLayer(sprᰔ target, mc transform)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, target, transform)
    {
        kjl = new Stack();
        kjm = new Stack();
        kjr = new Stack();
        // The target must be an sprᜳ, or this cast throws InvalidCastException.
        kjs = (sprᜳ)target;

        // Must come before the writer is created: kjr is still empty here, so CurrentState
        // resolves to this root container.
        kjm.Push(new spr᪰());

        // The writer is sized from two base-class values, bound to the root state and registered
        // in the target's collection.
        IFlowWriter writer = new IFlowWriter((float)__nf49f21b85715087a7275ff65(), (float)__n72e339a6c48df2d7f70e5ceb());
        writer.ᜁ((ez)CurrentState);
        kjs.ᜀ().Add(writer);

        // Sets both sprᜱ slots of the graphics state to qz(0, 0, 0).
        __n956e6de7a9f35b6174829277().ᜀ((sprᜱ)new qz(0, 0, 0));
        __n956e6de7a9f35b6174829277().ᜁ((sprᜱ)new qz(0, 0, 0));
    }

    public override sprᰔ Target
    {
        get { return kjs; }
    }

    public override bool CanRender
    {
        get { return true; }
    }

    public spr᪰ CurrentState
    {
        get
        {
            // Entries inside a clip scope shadow the container stack. If kjm is also empty, Peek
            // throws InvalidOperationException.
            if (kjr.Count > 0)
            {
                return kjr.Peek() as spr᪰;
            }

            return kjm.Peek() as spr᪰;
        }
    }

    public override void RenderStream(Stream output, sprᯣ options)
    {
    }

    public override void SaveState(sprᶏ state)
    {
        // Opens a new container and starts an empty clip stack for it, so clip entries from the
        // outer level stop applying until RestoreState.
        kjm.Push(new spr᪰());
        PushClipStack();
    }

    public override void RestoreState(sprᶏ state)
    {
        // The clip stack is restored first, so the popped container is appended to the state that
        // was current before SaveState.
        PopClipStack();
        spr᪰ saved = kjm.Pop() as spr᪰;
        CurrentState.ᜁ((ez)saved);
    }

    public override void BeginLayer(sprᶏ state)
    {
        kjm.Push(new spr᪰());
        PushClipStack();
    }

    public override void EndLayer(sprᶏ state)
    {
        // Unlike RestoreState, the popped container is discarded instead of appended to its
        // parent, and the given state is passed to the graphics state's ᜀ.
        kjm.Pop();
        __n956e6de7a9f35b6174829277().ᜀ(state);
        PopClipStack();
    }

    public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        mc current = __n956e6de7a9f35b6174829277().ᜀ();
        Matrix matrix = new Matrix(current.ᜆ(), current.ᜇ(), current.ᜈ(), current.ᜉ(), current.ᜋ(), current.ᜌ());
        // Matrix.Multiply uses MatrixOrder.Prepend by default, so the given matrix is applied
        // before the current one. For example, a current translation of (10, 0) combined with a
        // scale of 2 gives elements [2, 0, 0, 2, 10, 0].
        matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        // The product is written back into the graphics state's existing mc.
        __n956e6de7a9f35b6174829277().ᜀ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public override void Translate(float dx, float dy)
    {
    }

    /// <summary>
    /// Saves the current graphics state.
    /// </summary>
    public override void BeginClipScope()
    {
        base.ᜠ();
        // The outer stack is kept on kjl and work continues on a shallow copy. Entries pushed
        // inside the scope disappear when it ends, while entries from before the scope stay
        // visible inside it.
        kjl.Push(kjr);
        kjr = kjr.Clone() as Stack;
    }

    /// <summary>
    /// Restores the graphics state.
    /// </summary>
    public override void EndClipScope()
    {
        base.ᜡ();
        // The clip stack is popped only when the graphics state accessor returns an object.
        if (__n956e6de7a9f35b6174829277() != null)
        {
            PopClipStack();
        }
    }

    private void PushClipStack()
    {
        kjl.Push(kjr);
        // With an empty stack, CurrentState falls back to the top of kjm until something is
        // pushed.
        kjr = new Stack();
    }

    private void PopClipStack()
    {
        // When nothing is saved, kjr stays as it is, so an unmatched pop does not throw.
        if (kjl.Count > 0)
        {
            kjr = kjl.Pop() as Stack;
        }
    }

    internal static LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return LineCap.Square;
            default:
                // Unknown cap values are treated as square caps.
                return LineCap.Square;
        }
    }

    internal static DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                // GDI+ DashCap has no square member, so square and unknown caps map to Flat.
                return DashCap.Flat;
            default:
                return DashCap.Flat;
        }
    }

    internal static LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return LineJoin.Bevel;
            default:
                // Unknown join values fall back to Miter.
                return LineJoin.Miter;
        }
    }

    /// <summary>
    /// Applies the specified parameters to the PDF pen.
    /// </summary>
    protected override void ApplyStrokeStyle(sprᜋ pen, sprᭌ shape)
    {
        // When jjo is set and ApplyBrush has recorded a fill path, the stroke goes onto that same
        // path. kjt is then cleared, so the path is reused only once, and the rest of the styling
        // is skipped.
        if (jjo && kjt != null)
        {
            kjt.ᜀ(pen.ᜊ() as sprᜉ);
            if (kjt.ᜀ() != null)
            {
                kjt.ᜀ().ᜂ((float)base.ᜀ((double)__n956e6de7a9f35b6174829277().ᜈ()));
            }

            kjt = null;
            return;
        }

        pen.ᜀ((float)base.ᜀ((double)__n956e6de7a9f35b6174829277().ᜈ()));
        // A computed width of zero is replaced with 1.
        if (pen.ᜁ() == 0f)
        {
            pen.ᜀ(1f);
        }

        sprᜉ gdiPen = pen.ᜊ() as sprᜉ;
        LineCap lineCap = ToGdiLineCap(__n956e6de7a9f35b6174829277().ᜄ());
        if (__n956e6de7a9f35b6174829277().ᜆ() != null)
        {
            int count = __n956e6de7a9f35b6174829277().ᜆ().Length;
            // Dashes are applied only when the array has at least two entries and the second entry
            // is larger than 0.01 in magnitude; otherwise the line stays solid.
            if (count > 1 && Math.Abs(__n956e6de7a9f35b6174829277().ᜆ()[1]) > 0.01f)
            {
                gdiPen.ᜁ(1f);
                float[] dashArray = new float[count];
                Array.Copy(__n956e6de7a9f35b6174829277().ᜆ(), 0, dashArray, 0, count);
                for (int i = 0; i < dashArray.Length; i++)
                {
                    // Each dash length is scaled by base.ᜀ and then divided by the pen width. For
                    // example, a scaled dash of 6 with a width of 2 becomes 3.
                    dashArray[i] = (float)base.ᜀ((double)dashArray[i]) / pen.ᜁ();
                }

                // For round and square caps, the first dash grows by 1 and the first gap shrinks
                // by 1, so [3, 3] becomes [4, 2].
                if (lineCap != LineCap.Flat)
                {
                    dashArray[0] = dashArray[0] + 1f;
                    if (dashArray.Length > 1)
                    {
                        dashArray[1] = dashArray[1] - 1f;
                    }
                }

                // Any entry below 1, including a gap reduced by the cap adjustment, is raised to
                // 1. For example, [4, 0.5] becomes [4, 1].
                for (int i = 0; i < dashArray.Length; i++)
                {
                    if (dashArray[i] < 1f)
                    {
                        dashArray[i] = 1f;
                    }
                }

                gdiPen.ᜁ(dashArray);
                gdiPen.ᜀ(ToGdiDashCap(__n956e6de7a9f35b6174829277().ᜄ()));
            }
        }

        gdiPen.ᜁ(lineCap);
        gdiPen.ᜀ(ToGdiLineJoin(__n956e6de7a9f35b6174829277().ᜅ()));
        gdiPen.ᜀ(__n956e6de7a9f35b6174829277().ᜇ());
        gdiPen.ᜀ(lineCap);

        spr᪻ path = shape.ᜊ() as spr᪻;
        path.ᜀ(pen.ᜊ() as sprᜉ);
        // Stroke opacity is lowered to the smallest stroke opacity among the enclosing groups.
        float opacity = __n956e6de7a9f35b6174829277().ᜊ();
        ClampStrokeAlpha(ref opacity);
        // A gradient brush takes the opacity directly. A solid brush is recolored with alpha =
        // (int)(opacity × 255), so 0.5 gives 127.
        if (opacity != 1f)
        {
            sprᢎ gradient = path.ᜀ().ᜌ() as sprᢎ;
            if (gradient != null)
            {
                gradient.ᜀ(opacity);
            }
            else
            {
                sprᩩ solid = path.ᜀ().ᜌ() as sprᩩ;
                if (solid != null)
                {
                    sprṠ color = solid.ᜀ();
                    solid.ᜀ(sprṠ.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
                }
            }
        }

        CurrentState.ᜁ((ez)path);
    }

    protected override void ApplyBrush(sprᡋ brush, sprᭌ shape)
    {
        // Gradients always receive the clamped fill opacity, even when it is 1. Solid colors are
        // changed only when it differs from 1.
        float opacity = __n956e6de7a9f35b6174829277().ᜋ();
        ClampFillAlpha(ref opacity);
        spr᪻ path = shape.ᜊ() as spr᪻;
        path.ᜀ(brush.ᜊ() as sprᤝ);
        sprᢎ gradient = path.ᜈ() as sprᢎ;
        if (gradient != null)
        {
            gradient.ᜀ(opacity);
        }
        else
        {
            sprᩩ solid = path.ᜈ() as sprᩩ;
            if (solid != null && opacity != 1f)
            {
                sprṠ color = solid.ᜀ();
                solid.ᜀ(sprṠ.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
            }
        }

        // Remembering the path lets the next ApplyStrokeStyle stroke this same fill path instead
        // of a separate one.
        if (jjo)
        {
            kjt = path;
        }

        CurrentState.ᜁ((ez)path);
    }

    private void ClampFillAlpha(ref float alpha)
    {
        // Starts at cct() and moves to ccx() while __n6235e2d6b703075f237d6e78() is true. Only
        // groups reached by a move are read, not the starting one. For example, 0.8 inside groups
        // with 0.9 and 0.5 ends as 0.5.
        sprᨢ group = (sprᨢ)((sprᳲ)__n956e6de7a9f35b6174829277()).cct();
        while (group.__n6235e2d6b703075f237d6e78())
        {
            group = (sprᨢ)group.ccx();
            alpha = Math.Min(alpha, ((am)group).ᜋ());
        }
    }

    private void ClampStrokeAlpha(ref float alpha)
    {
        // Same walk as ClampFillAlpha, but it reads each group's ᜊ value instead of ᜋ.
        sprᨢ group = (sprᨢ)((sprᳲ)__n956e6de7a9f35b6174829277()).cct();
        while (group.__n6235e2d6b703075f237d6e78())
        {
            group = (sprᨢ)group.ccx();
            alpha = Math.Min(alpha, ((am)group).ᜊ());
        }
    }

    protected override void BuildPath(sprḒ content, out sprᭌ shape)
    {
        // content must be an spr᮲; otherwise textContent is null and this call throws
        // NullReferenceException.
        spr᮲ textContent = content as spr᮲;
        textContent.ᜊ();
        BuildGlyphPath(content, out shape);
    }

    public override void DrawRectangle(sprẤ rectangle)
    {
        // The rectangle is rebuilt at the origin with the source's two size values, wrapped in its
        // own state carrying the current transform's ᜊ, and nested in CurrentState.
        rj shape = new rj(new PointF(0f, 0f), new SizeF((float)rectangle.ᜟ(), (float)rectangle.__n7e6de8310002e8a3b1672ab1()), ((rj)rectangle.ᜊ()).ᜉ());
        spr᪰ state = new spr᪰();
        state.ᜀ((sprỖ)__n956e6de7a9f35b6174829277().ᜀ().ᜊ());
        state.ᜁ((ez)shape);
        CurrentState.ᜁ((ez)state);
    }

    public override void PaintContent(eb content)
    {
        if (!kjq)
        {
            return;
        }

        float opacity = __n956e6de7a9f35b6174829277().ᜋ();
        ClampFillAlpha(ref opacity);
        // The content draws itself into CurrentState using the clamped fill opacity and a
        // base-class value.
        content.ᜀ((sprᯕ)CurrentState, opacity, __n72e339a6c48df2d7f70e5ceb());
    }

    protected override void SetFillMode(sprᭌ shape, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        if (shape == null)
        {
            return;
        }

        // The new state is appended to CurrentState and then pushed on kjr, so later drawing goes
        // into it until the clip stack is popped.
        spr᪰ state = new spr᪰();
        CurrentState.ᜁ((ez)state);
        kjr.Push(state);
        // Reassigning the parameter does not change the caller's shape.
        shape = shape.__n6235e2d6b703075f237d6e78();
        shape.ᜂ(__n956e6de7a9f35b6174829277().ᜀ());
        // After the current transform, a flip (1, 0, 0, -1, 0, h) maps y to h − y, where h is the
        // base value __n72e339a6c48df2d7f70e5ceb(). With h = 100, y = 30 becomes 70.
        shape.ᜂ(sprᴓ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)__n72e339a6c48df2d7f70e5ceb(), ᜟ()));
        spr᪻ path = shape.ᜊ() as spr᪻;
        state.ᜀ(path.ᜆ());
        switch (fillMode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                state.ᜃ().ᜀ(FillMode.Alternate);
                return;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                state.ᜃ().ᜀ(FillMode.Winding);
                return;
            default:
                // Any other fill mode throws after the new state has already been appended and
                // pushed on kjr.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void BuildGlyphPath(sprḒ content, out sprᭌ shape)
    {
        // shape is always returned as null. When the outline is missing, nothing is appended.
        shape = null;
        spr᮲ textContent = content as spr᮲;
        sprᳫ outline = textContent.ᜊ() as sprᳫ;
        if (outline == null)
        {
            return;
        }

        if (kjp)
        {
            sprᣇ.ᜁ builder = new sprᣇ.ᜁ();
            double advance = 0d;
            sprᾮ previous = null;
            foreach (sprᾮ glyph in content.ᜀ().ᜐ())
            {
                // A glyph's entry is emitted only when the next glyph arrives. The entry adds the
                // previous glyph's ᜃ, plus ᜄ when its ᜅ() is 32. A glyph whose ᜂ().ᜁ is 0 gets no
                // entry of its own. For example, glyphs with ᜁ 5 and 6 and ᜃ 1 emit advances 6 and
                // 7.
                if (advance > 0d)
                {
                    if (previous.ᜅ() == 32)
                    {
                        advance += previous.ᜄ() + previous.ᜃ();
                    }
                    else
                    {
                        advance += previous.ᜃ();
                    }

                    builder.ᜀ((sprᣇ.ᜀ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                    advance = 0d;
                }

                advance += glyph.ᜂ().ᜁ;
                previous = glyph;
            }

            if (previous != null)
            {
                // For the last glyph, a ᜅ() of 32 adds ᜄ alone instead of ᜄ plus ᜃ.
                if (previous.ᜅ() == 32)
                {
                    advance += previous.ᜄ();
                }
                else
                {
                    advance += previous.ᜃ();
                }

                builder.ᜀ((sprᣇ.ᜀ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                advance = 0d;
            }

            // The outline's content is replaced with the rebuilt glyph run before it is appended.
            outline.ᜀ(builder.ᜃ());
        }

        CurrentState.ᜁ((ez)outline);
    }

    public override void Dispose()
    {
    }

    void IDisposable.Dispose()
    {
        ((sprᝂ)this).Dispose();
    }
}
