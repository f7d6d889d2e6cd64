/*
 * Builds a tree of GDI+ drawing objects from render calls instead of painting directly. Layers and
 * groups push a fresh ChildList onto a layer stack, and drawn items go to CurrentLayer.
 * CurrentLayer is the newest clip list pushed by FillPath if one exists, otherwise the top of the
 * layer stack. A second stack saves whole clip stacks, so layers, groups and saved states can drop
 * clips opened inside them and return to the enclosing ones. Stroke and fill settings from the
 * current graphics state are copied into pen and brush objects, and alpha is limited by every
 * enclosing state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal partial class GdiRenderLayer : RenderLayerBase, IDisposable
{
    public bool IsEnabled()
    {
        return nkk;
    }

    /// <summary>
    /// The flag set here is read only by DrawImage, which returns without drawing when it is false.
    /// </summary>
    public void IsEnabled(bool value)
    {
        nkk = value;
    }

    public bool IsVisible()
    {
        return ᜄ;
    }

    /// <summary>
    /// The flag set here is read only by AddTextLayer, which builds per-glyph path entries only
    /// when it is true.
    /// </summary>
    public void IsVisible(bool value)
    {
        ᜄ = value;
    }

    /// <summary>
    /// The chained constructor has already pushed one ChildList, and that list is the one handed to
    /// the sink. This push leaves a second list on top, and CurrentLayer returns the second list.
    /// </summary>
    public GdiRenderLayer(sprᴘ document)
        : this(document, sprᜒ.ᜂ(LayerType.GDIPlus))
    {
        nkh.Push(new ChildList());
    }

    public GdiRenderLayer(sprᴘ document, TransformMatrix transform)
    :    base(LayerType.PS, document, transform)
    {
        // nkg holds saved clip stacks, nkh holds open layers and nkl holds the clip lists that are
        // open in the current scope.
        nkg = new Stack();
        nkh = new Stack();
        nkl = new Stack();
        nkm = (sprᶖ)document;

        nkh.Push(new ChildList());
        // The sink wraps the root ChildList and is added to the document's collection, so the
        // document can reach everything that is drawn into that root list.
        ILayoutSink sink = new ILayoutSink(ᜑ(), ᜐ());
        sink.ᜁ(CurrentLayer());
        nkm.ᜀ().Add(sink);

        __n9ba8e90e2376b82eff7294a5().ᜀ(new sprỡ(0, 0, 0));
        __n9ba8e90e2376b82eff7294a5().ᜁ(new sprỡ(0, 0, 0));
    }

    public override void BeginLayer(zh element)
    {
        // A new clip scope starts for each layer, so clips opened before the layer do not receive
        // its content until EndLayer restores them.
        nkh.Push(new ChildList());
        PushClipStack();
    }

    public override void EndLayer(zh element)
    {
        // The clip stack is restored before the pop, so CurrentLayer() then returns the enclosing
        // target that receives the finished layer.
        PopClipStack();
        ChildList layer = nkh.Pop() as ChildList;
        CurrentLayer().ᜁ(layer);
    }

    public override void BeginGroup(zh element)
    {
        nkh.Push(new ChildList());
        PushClipStack();
    }

    public override void EndGroup(zh element)
    {
        nkh.Pop();
        __n9ba8e90e2376b82eff7294a5().ᜄ(element);
        PopClipStack();
    }

    public override void MultiplyTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        TransformMatrix current = __n9ba8e90e2376b82eff7294a5().ᜫ();
        // Copies the state's six matrix values into a GDI+ Matrix so that it can do the
        // multiplication.
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.__n72e339a6c48df2d7f70e5ceb(), current.__nf49f21b85715087a7275ff65(), current.__n31947bfb9e0da96472aaac41(), current.__n844e20388dd97f9e974f1348(), current.__n956e6de7a9f35b6174829277(), current.__n7e6de8310002e8a3b1672ab1());
        // Matrix.Multiply uses MatrixOrder.Prepend by default, so the new matrix is applied before
        // the existing transform.
        matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
        // Elements returns the six values in the order m11, m12, m21, m22, dx, dy, and they are
        // written back to the state's matrix in that order.
        float[] elements = matrix.Elements;
        __n9ba8e90e2376b82eff7294a5().ᜫ().ᜁ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public override sprᴘ GetDocument()
    {
        var messageKey = 15;
        LogMessage(PdfNamedAction.b("", messageKey));
        return nkm;
    }

    public override bool IsSupported()
    {
        return true;
    }

    public ChildList CurrentLayer()
    {
        // Any open clip list takes priority, so content drawn after FillPath is nested inside that
        // clip.
        if (nkl.Count <= 0)
        {
            return nkh.Peek() as ChildList;
        }
        return nkl.Peek() as ChildList;
    }

    public override void WriteContent(System.IO.Stream stream, oj options)
    {
        var messageKey = 1;
        LogMessage(PdfNamedAction.b("", messageKey));
    }

    /// <summary>
    /// Any cap value that is not listed falls back to Square.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LineCap lineCap)
    {
        switch (lineCap)
        {
            case LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;
            case LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
            default:
                return System.Drawing.Drawing2D.LineCap.Square;
        }
    }

    /// <summary>
    /// GDI+ DashCap has no square member, so SquareCap and any other unlisted cap map to Flat.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LineCap lineCap)
    {
        switch (lineCap)
        {
            case LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;
            default:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
    }

    internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;
            case LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
            default:
                return System.Drawing.Drawing2D.LineJoin.Miter;
        }
    }

    protected override void ApplyStroke(aif pen, om content)
    {
        // When the previous fill stored its brush in nkn, the stroke is merged into that brush
        // rather than added as a separate one. nkn is cleared, so only one stroke can merge with
        // each fill.
        if (nke && nkn != null)
        {
            nkn.ᜀ(pen.__n9ba8e90e2376b82eff7294a5() as PenStyle);
            if (nkn.ᜀ() != null)
            {
                nkn.ᜀ().ᜂ((float)base.ᜀ(__n9ba8e90e2376b82eff7294a5().__nf1d07b80994e46a0992108fb()));
            }
            nkn = null;
            return;
        }

        pen.ᜀ((float)base.ᜀ(__n9ba8e90e2376b82eff7294a5().__nf1d07b80994e46a0992108fb()));
        // A width of zero is replaced by 1 so the pen never has zero width.
        if (pen.ᜃ() == 0f)
        {
            pen.ᜀ(1f);
        }

        PenStyle penStyle = pen.__n9ba8e90e2376b82eff7294a5() as PenStyle;
        System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(__n9ba8e90e2376b82eff7294a5().ᜯ());
        if (__n9ba8e90e2376b82eff7294a5().ᜱ() != null)
        {
            int dashCount = __n9ba8e90e2376b82eff7294a5().ᜱ().Length;
            // The dash pattern is applied only when the array has at least two entries and the
            // second one is not close to zero.
            if (dashCount > 1 && Math.Abs(__n9ba8e90e2376b82eff7294a5().ᜱ()[1]) > 0.01f)
            {
                penStyle.ᜁ(1f);
                float[] dashes = new float[dashCount];
                Array.Copy(__n9ba8e90e2376b82eff7294a5().ᜱ(), 0, dashes, 0, dashCount);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // GDI+ measures dash lengths in multiples of pen width, so each length is
                    // divided by the width. For example, width 2 and dashes [6, 3] give [3, 1.5],
                    // assuming base.ᜀ leaves the values unchanged.
                    dashes[i] = (float)base.ᜀ(dashes[i]) / pen.ᜃ();
                }
                // With a non-flat cap, the first dash grows by one unit and the first gap shrinks
                // by one unit. Continuing the example, [3, 1.5] becomes [4, 0.5].
                if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }
                // Every entry is raised to at least 1, so the example ends as [4, 1].
                for (int j = 0; j < dashes.Length; j++)
                {
                    if (dashes[j] < 1f)
                    {
                        dashes[j] = 1f;
                    }
                }
                penStyle.ᜁ(dashes);
                penStyle.ᜀ(ToGdiDashCap(__n9ba8e90e2376b82eff7294a5().ᜯ()));
            }
        }

        penStyle.ᜁ(lineCap);
        penStyle.ᜀ(ToGdiLineJoin(__n9ba8e90e2376b82eff7294a5().ᜰ()));
        penStyle.ᜀ(__n9ba8e90e2376b82eff7294a5().__n9d088a6996e792cf3545a42f());
        penStyle.ᜀ(lineCap);

        ChildKey brush = content.__n9ba8e90e2376b82eff7294a5() as ChildKey;
        brush.ᜀ(pen.__n9ba8e90e2376b82eff7294a5() as PenStyle);
        float alpha = __n9ba8e90e2376b82eff7294a5().__ne73de782351f36465f8d7c26();
        // The alpha ends as the smallest stroke alpha found in this state and every enclosing
        // state.
        ClampStrokeAlpha(ref alpha);
        if (alpha != 1f)
        {
            sprᝠ gradient = brush.ᜀ().ᜌ() as sprᝠ;
            if (gradient != null)
            {
                gradient.ᜀ(alpha);
            }
            else
            {
                aeg solid = brush.ᜀ().ᜌ() as aeg;
                if (solid != null)
                {
                    Color color = solid.ᜀ();
                    // The colour is rebuilt with the new alpha and its other three components
                    // unchanged. Alpha 0.5 gives 127, because the cast truncates 127.5.
                    solid.ᜀ(Color.ᜀ((int)(alpha * 255), color.ᜃ(), color.ᜆ(), color.ᜄ()));
                }
            }
        }
        CurrentLayer().ᜁ(brush);
    }

    public void RenderWithState(om content)
    {
        PushClipStack();
        __n9ba8e90e2376b82eff7294a5().ᜀ(content);
    }

    public void RestoreState()
    {
        PopClipStack();
    }

    public override void SaveState()
    {
        base.__ne22aa5195d3e052c35b9387e();
        // Unlike PushClipStack, this keeps a shallow copy of the open clips. Clips that were open
        // before the save stay active, and clips pushed afterwards are dropped when the saved
        // stack is restored.
        nkg.Push(nkl);
        nkl = nkl.Clone() as Stack;
    }

    private void PushClipStack()
    {
        nkg.Push(nkl);
        nkl = new Stack();
    }

    private void PopClipStack()
    {
        // With nothing saved, the call does nothing and the current clip stack stays as it is.
        if (nkg.Count > 0)
        {
            nkl = nkg.Pop() as Stack;
        }
    }

    public override void ResetState()
    {
        base.__nb90eea43b1018d208bd0d121();
        if (__n9ba8e90e2376b82eff7294a5() != null)
        {
            PopClipStack();
        }
    }

    protected override void ApplyFill(sprὢ fill, om content)
    {
        float alpha = __n9ba8e90e2376b82eff7294a5().__nd1d331877692f8f41256dc49();
        ClampFillAlpha(ref alpha);
        ChildKey brush = content.__n9ba8e90e2376b82eff7294a5() as ChildKey;
        brush.ᜀ(fill.__n9ba8e90e2376b82eff7294a5() as sprᢘ);
        sprᝠ gradient = brush.ᜈ() as sprᝠ;
        // A gradient always receives the alpha, while a solid colour changes only when the alpha
        // differs from 1.
        if (gradient != null)
        {
            gradient.ᜀ(alpha);
        }
        else
        {
            aeg solid = brush.ᜈ() as aeg;
            if (solid != null && alpha != 1f)
            {
                Color color = solid.ᜀ();
                solid.ᜀ(Color.ᜀ((int)(alpha * 255), color.ᜃ(), color.ᜆ(), color.ᜄ()));
            }
        }
        // The brush is kept so that the next ApplyStroke can attach its pen to this fill.
        if (nke)
        {
            nkn = brush;
        }
        CurrentLayer().ᜁ(brush);
    }

    private void ClampFillAlpha(ref float alpha)
    {
        // Walks up the state chain while ᜌ() returns true, keeping the smallest fill alpha found.
        sprᶉ state = (sprᶉ)((sprᯌ)__n9ba8e90e2376b82eff7294a5()).ick();
        while (state.ᜌ())
        {
            state = (sprᶉ)state.fxi();
            alpha = Math.Min(alpha, ((afm)state).__nd1d331877692f8f41256dc49());
        }
    }

    private void ClampStrokeAlpha(ref float alpha)
    {
        sprᶉ state = (sprᶉ)((sprᯌ)__n9ba8e90e2376b82eff7294a5()).ick();
        while (state.ᜌ())
        {
            state = (sprᶉ)state.fxi();
            alpha = Math.Min(alpha, ((afm)state).__ne73de782351f36465f8d7c26());
        }
    }

    protected override void ExtractContent(sprᥑ content, out om result)
    {
        var textContent = content as sprᴄ;
        textContent.__n9ba8e90e2376b82eff7294a5();
        // result is always null afterwards, because AddTextLayer sets it to null and never assigns
        // it again.
        this.AddTextLayer(content, out result);
    }

    public override void ShowPoint(float x, float y)
    {
        var messageKey = 3;
        LogMessage(string.Format(PdfNamedAction.b("", messageKey), x, y));
    }

    public override void DrawBounds(sprᲆ bounds)
    {
        var path = new sprᦼ(
            new PointF(0, 0),
            new SizeF(bounds.ᜋ(), bounds.ᜊ()),
            ((sprᦼ)bounds.__n9ba8e90e2376b82eff7294a5()).ᜉ());
        var layer = new ChildList();
        layer.ᜀ((sprẉ)__n9ba8e90e2376b82eff7294a5().ᜫ().__n9ba8e90e2376b82eff7294a5());
        layer.ᜁ(path);
        CurrentLayer().ᜁ(layer);
    }

    public override void DrawImage(sprᡇ image)
    {
        if (!nkk)
        {
            return;
        }
        var alpha = __n9ba8e90e2376b82eff7294a5().__nd1d331877692f8f41256dc49();
        this.ClampFillAlpha(ref alpha);
        image.ᜀ((di)CurrentLayer(), alpha, ᜐ());
    }

    protected override void FillPath(om path, FillMode fillMode)
    {
        var messageKey = 5;
        if (path == null)
        {
            return;
        }
        // The clip list is added to the current target first and then becomes the target itself,
        // so later drawing nests inside it until the clip scope is popped.
        ChildList clipLayer = new ChildList();
        CurrentLayer().ᜁ(clipLayer);
        nkl.Push(clipLayer);
        path = path.ᜐ();
        path.ᜀ(__n9ba8e90e2376b82eff7294a5().ᜫ());
        path.ᜀ(sprᜒ.ᜀ(1, 0, 0, -1, 0, ᜐ(), __n8e460346e8391531988bbcb9()));
        ChildKey brush = path.__n9ba8e90e2376b82eff7294a5() as ChildKey;
        clipLayer.ᜀ(brush.ᜆ());
        switch (fillMode)
        {
            case FillMode.Alternate:
                clipLayer.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case FillMode.Winding:
                clipLayer.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                // An unlisted fill mode throws here, after the clip list has already been added
                // and pushed.
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", messageKey));
        }
    }

    private void AddTextLayer(sprᥑ content, out om result)
    {
        result = null;
        var textContent = content as sprᴄ;
        var image = textContent.__n9ba8e90e2376b82eff7294a5() as sprᡞ;
        if (image == null)
        {
            return;
        }
        // Each glyph's entry is written only when the next glyph arrives, or after the loop for
        // the last glyph. This way the offset includes the glyph's own advance. Character code 32
        // (space) also adds ᜄ. Example: glyph A has ᜁ=2 and ᜃ=5, and glyph B has ᜁ=1 and ᜃ=4. The
        // entry for A gets 2+5=7, and the entry for B gets 1+4=5.
        if (ᜄ)
        {
            dj.ᜁ pathBuilder = new dj.ᜁ();
            double offset = 0d;
            sprᥐ previous = null;
            IEnumerator glyphs = content.ᜀ().ᜐ().GetEnumerator();
            try
            {
                while (glyphs.MoveNext())
                {
                    sprᥐ glyph = (sprᥐ)glyphs.Current;
                    // When the offset is still zero, the previous glyph gets no entry of its own,
                    // and its values are carried into the next glyph's offset.
                    if (offset > 0d)
                    {
                        if (previous.ᜅ() == 32)
                        {
                            offset += previous.ᜄ() + previous.ᜃ();
                        }
                        else
                        {
                            offset += previous.ᜃ();
                        }
                        pathBuilder.ᜀ((dj.ᜀ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                        offset = 0d;
                    }
                    offset += glyph.ᜂ().ᜁ;
                    previous = glyph;
                }
            }
            finally
            {
                // Disposes the enumerator when it supports it, which matches what foreach would
                // do.
                IDisposable disposable = glyphs as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (previous != null)
            {
                // For a trailing space, only ᜄ is added, without the ᜃ that spaces inside the run
                // also add.
                if (previous.ᜅ() == 32)
                {
                    offset += previous.ᜄ();
                }
                else
                {
                    offset += previous.ᜃ();
                }
                pathBuilder.ᜀ((dj.ᜀ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
            }
            image.ᜀ(pathBuilder.ᜃ());
        }
        // The text item is added whether or not glyph entries were built, but only when the
        // content is an sprᡞ.
        CurrentLayer().ᜁ(image);
    }

    internal void AddLayer(ChildList layer)
    {
        // Gives the caller's layer the current transform before attaching it to the active target.
        layer.ᜀ((sprẉ)__n9ba8e90e2376b82eff7294a5().ᜫ().__n9ba8e90e2376b82eff7294a5());
        CurrentLayer().ᜁ(layer);
    }

    internal void AddPathLayer(sprᦼ path)
    {
        var layer = new ChildList();
        layer.ᜀ((sprẉ)__n9ba8e90e2376b82eff7294a5().ᜫ().__n9ba8e90e2376b82eff7294a5());
        layer.ᜁ(path);
        CurrentLayer().ᜁ(layer);
    }

    internal void AddImageLayer(sprᡞ image)
    {
        var layer = new ChildList();
        layer.ᜀ((sprẉ)__n9ba8e90e2376b82eff7294a5().ᜫ().__n9ba8e90e2376b82eff7294a5());
        // Unlike AddPathLayer, this also gives the layer a brush taken from the current state.
        layer.ᜀ((ChildKey)__n9ba8e90e2376b82eff7294a5().__n7d47d6f177ecfcc035affa0d().__n9ba8e90e2376b82eff7294a5());
        layer.ᜁ(image);
        CurrentLayer().ᜁ(layer);
    }

    internal void ApplyBrush(PenStyle penStyle, ChildKey brush)
    {
        brush.ᜀ(penStyle);
        CurrentLayer().ᜁ(brush);
    }

    public override void Dispose()
    {
        var messageKey = 12;
        LogMessage(PdfNamedAction.b("", messageKey));
    }

    void IDisposable.Dispose()
    {
        // The explicit interface call goes to the public override.
        Dispose();
    }

    private static void LogMessage(string message)
    {
    }
}
