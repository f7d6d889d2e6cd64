internal partial class GdiLayer : LayerBase, System.IDisposable
{
    /// <summary>
    /// Only ᜀ(ImageDrawer) reads this flag. When it is false, images are skipped entirely.
    /// </summary>
    public bool ClipActive
    {
        get
        {
            return clipActive;
        }
        set
        {
            clipActive = value;
        }
    }

    /// <summary>
    /// BuildTextPath reads this flag. When it is false, no glyph path is built, but the text item
    /// is still handed to CurrentState.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }

    /// <summary>
    /// Chains to the two-argument constructor using the transform from sprᜒ.ᜂ, then pushes a second
    /// DrawingGroup. The stack ends up with two groups: the canvas received the lower one, and
    /// later drawing reaches the upper one through CurrentState.
    /// </summary>
    public GdiLayer(sprᴗ content)
        : this(content, sprᜒ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        stateStack.Push(new DrawingGroup());
    }

    public GdiLayer(sprᴗ content, Transform transform)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, content, transform)
    {
        // stateStack holds one DrawingGroup per open scope. clipStack holds the groups created by
        // clip calls in the current scope. savedClipStacks keeps the outer clipStack while an
        // inner scope is open.
        savedClipStacks = new System.Collections.Stack();
        stateStack = new System.Collections.Stack();
        clipStack = new System.Collections.Stack();
        pageContent = (sprᶕ)content;
        stateStack.Push(new DrawingGroup());
        // The canvas takes the values of ᜑ() and ᜐ() cast to float, and is given the group just
        // pushed.
        IPageCanvas canvas = new IPageCanvas((float)ᜑ(), (float)ᜐ());
        canvas.ᜁ(CurrentState);
        pageContent.ᜀ().Add(canvas);
        // Both calls are given the same sprỠ(0, 0, 0) value.
        __n9ba8e90e2376b82eff7294a5().ᜀ(new sprỠ(0, 0, 0));
        __n9ba8e90e2376b82eff7294a5().ᜁ(new sprỠ(0, 0, 0));
    }

    /// <summary>
    /// Opens a scope. Pairs with ᜀ(RenderContext), which undoes both pushes in reverse order.
    /// </summary>
    public override void ᜁ(RenderContext context)
    {
        stateStack.Push(new DrawingGroup());
        PushClipScope();
    }

    public override void ᜀ(RenderContext context)
    {
        // The clip stack is restored before the pop so that CurrentState, read on the next line,
        // resolves against the enclosing scope's clip groups. The popped group is passed to that
        // enclosing group or clip group.
        PopClipScope();
        DrawingGroup group = stateStack.Pop() as DrawingGroup;
        CurrentState.ᜁ(group);
    }

    public override void ᜂ(RenderContext context)
    {
        stateStack.Push(new DrawingGroup());
        PushClipScope();
    }

    /// <summary>
    /// Unlike ᜀ(RenderContext), the popped group is discarded rather than passed to CurrentState.
    /// The context goes to ᜄ before the clip scope is restored.
    /// </summary>
    public override void ᜃ(RenderContext context)
    {
        stateStack.Pop();
        __n9ba8e90e2376b82eff7294a5().ᜄ(context);
        PopClipScope();
    }

    /// <summary>
    /// Builds a GDI+ matrix from the current transform and multiplies it with the given one.
    /// Matrix.Multiply prepends by default, so the new matrix acts first. For example, a current
    /// translate of (10,0) combined with a scale of 2 gives elements {2,0,0,2,10,0}, which are
    /// written back through ᜁ.
    /// </summary>
    public override void ᜀ(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        Transform current = __n9ba8e90e2376b82eff7294a5().ᜫ();
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.__n72e339a6c48df2d7f70e5ceb(), current.__nf49f21b85715087a7275ff65(), current.__n31947bfb9e0da96472aaac41(), current.__n844e20388dd97f9e974f1348(), current.__n956e6de7a9f35b6174829277(), current.__n7e6de8310002e8a3b1672ab1());
        matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        __n9ba8e90e2376b82eff7294a5().ᜫ().ᜁ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public override sprᴗ GetContent()
    {
        // Log has an empty body, so this call has no effect. The result is the object passed to
        // the constructor, cast to sprᶕ.
        Log(LanvoDex.Actions.PdfNamedAction.b("", 17));
        return pageContent;
    }

    public override bool ᜀ()
    {
        return true;
    }

    /// <summary>
    /// The top clip group wins over the top state group, so drawing after a clip call lands inside
    /// that clip group. Stack.Peek throws InvalidOperationException if stateStack is empty.
    /// </summary>
    public DrawingGroup CurrentState
    {
        get
        {
            if (clipStack.Count > 0)
            {
                return clipStack.Peek() as DrawingGroup;
            }
            return stateStack.Peek() as DrawingGroup;
        }
    }

    /// <summary>
    /// Nothing is written to the stream.
    /// </summary>
    public override void ᜀ(System.IO.Stream stream, WriteContext context)
    {
        Log(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }

    /// <summary>
    /// Any value not listed falls back to Square.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineCap ToLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
        }
        return System.Drawing.Drawing2D.LineCap.Square;
    }

    /// <summary>
    /// GDI+ DashCap has no square member, so SquareCap and any unlisted value map to Flat.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap ToDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
        return System.Drawing.Drawing2D.DashCap.Flat;
    }

    /// <summary>
    /// Any value not listed falls back to Miter.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineJoin ToLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
    {
        switch (join)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
        }
        return System.Drawing.Drawing2D.LineJoin.Miter;
    }

    protected override void ᜀ(StrokeSource stroke, DrawTarget target)
    {
        // A preceding fill stored its anchor in currentPath. Here that same anchor receives the
        // stroke style and line width, and currentPath is cleared, so a fill followed by a stroke
        // produces one anchor instead of two.
        if (hasPendingPath && currentPath != null)
        {
            currentPath.ᜀ(stroke.__n9ba8e90e2376b82eff7294a5() as ShapeStyle);
            if (currentPath.ᜀ() != null)
            {
                currentPath.ᜀ().ᜂ((float)base.ᜀ((double)__n9ba8e90e2376b82eff7294a5().__nf1d07b80994e46a0992108fb()));
            }
            currentPath = null;
            return;
        }

        // A ᜃ() of zero is replaced by 1. This also keeps the divisions in the dash loop below
        // from dividing by zero.
        stroke.ᜀ((float)base.ᜀ((double)__n9ba8e90e2376b82eff7294a5().__nf1d07b80994e46a0992108fb()));
        if (stroke.ᜃ() == 0f)
        {
            stroke.ᜀ(1f);
        }

        ShapeStyle style = stroke.__n9ba8e90e2376b82eff7294a5() as ShapeStyle;
        System.Drawing.Drawing2D.LineCap lineCap = ToLineCap(__n9ba8e90e2376b82eff7294a5().ᜯ());
        if (__n9ba8e90e2376b82eff7294a5().ᜱ() != null)
        {
            int dashCount = __n9ba8e90e2376b82eff7294a5().ᜱ().Length;
            // Dashes are applied only when there are at least two entries and the second has a
            // magnitude above 0.01. Otherwise the line stays solid.
            if (dashCount > 1 && System.Math.Abs(__n9ba8e90e2376b82eff7294a5().ᜱ()[1]) > 0.01f)
            {
                style.ᜁ(1f);
                float[] dashes = new float[dashCount];
                System.Array.Copy(__n9ba8e90e2376b82eff7294a5().ᜱ(), 0, dashes, 0, dashCount);
                for (int index = 0; index < dashes.Length; index++)
                {
                    // Each dash is scaled by base.ᜀ, then divided by stroke.ᜃ(). For example, a
                    // dash of 6 scaled to 6 with ᜃ() of 2 becomes 3.
                    dashes[index] = (float)base.ᜀ((double)dashes[index]) / stroke.ᜃ();
                }
                // With a round or square cap, the first dash grows by 1 and the second shrinks by
                // 1. For example, [3,3] becomes [4,2].
                if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }
                // Every entry is clamped to at least 1. For example, a gap reduced to 0.5 becomes
                // 1.
                for (int index = 0; index < dashes.Length; index++)
                {
                    if (dashes[index] < 1f)
                    {
                        dashes[index] = 1f;
                    }
                }
                style.ᜁ(dashes);
                style.ᜀ(ToDashCap(__n9ba8e90e2376b82eff7294a5().ᜯ()));
            }
        }
        // The same cap is passed through both the ᜁ and ᜀ overloads.
        style.ᜁ(lineCap);
        style.ᜀ(ToLineJoin(__n9ba8e90e2376b82eff7294a5().ᜰ()));
        style.ᜀ(__n9ba8e90e2376b82eff7294a5().__n9d088a6996e792cf3545a42f());
        style.ᜀ(lineCap);

        Anchor anchor = target.__n9ba8e90e2376b82eff7294a5() as Anchor;
        anchor.ᜀ(stroke.__n9ba8e90e2376b82eff7294a5() as ShapeStyle);
        float opacity = __n9ba8e90e2376b82eff7294a5().__ne73de782351f36465f8d7c26();
        // The result is the minimum of this opacity and those of the enclosing elements.
        ApplyStrokeOpacity(ref opacity);
        // LineDash receives the opacity directly. A SolidBrush gets its alpha replaced by
        // (int)(opacity*255), with the other channels kept. For example, 0.5 gives 127, because
        // the cast truncates 127.5.
        if (opacity != 1f)
        {
            LineDash dash = anchor.ᜀ().ᜌ() as LineDash;
            if (dash != null)
            {
                dash.ᜀ(opacity);
            }
            else
            {
                SolidBrush brush = anchor.ᜀ().ᜌ() as SolidBrush;
                if (brush != null)
                {
                    ArgbColor color = brush.ᜀ();
                    brush.ᜀ(ArgbColor.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
                }
            }
        }
        CurrentState.ᜁ(anchor);
    }

    /// <summary>
    /// Opens an empty clip scope before passing the target on. PopClip restores the previous
    /// clipStack.
    /// </summary>
    public void PushClip(DrawTarget target)
    {
        PushClipScope();
        __n9ba8e90e2376b82eff7294a5().ᜀ(target);
    }

    public void PopClip()
    {
        PopClipScope();
    }

    public override void ᜁ()
    {
        // The current clipStack is saved and the layer continues with a shallow clone. Groups
        // pushed afterwards disappear when the saved stack is restored, while earlier clip groups
        // stay shared.
        base.__ne22aa5195d3e052c35b9387e();
        savedClipStacks.Push(clipStack);
        clipStack = clipStack.Clone() as System.Collections.Stack;
    }

    /// <summary>
    /// A fresh empty stack makes CurrentState fall back to the top of stateStack until a clip group
    /// is pushed.
    /// </summary>
    private void PushClipScope()
    {
        savedClipStacks.Push(clipStack);
        clipStack = new System.Collections.Stack();
    }

    private void PopClipScope()
    {
        // With nothing saved, an unmatched pop leaves clipStack unchanged.
        if (savedClipStacks.Count > 0)
        {
            clipStack = savedClipStacks.Pop() as System.Collections.Stack;
        }
    }

    public override void ᜂ()
    {
        base.__nb90eea43b1018d208bd0d121();
        // When __n9ba8e90e2376b82eff7294a5() returns null after the base call, the clip stack is
        // not restored.
        if (__n9ba8e90e2376b82eff7294a5() == null)
        {
            return;
        }
        PopClipScope();
    }

    protected override void ᜀ(sprὢ fill, DrawTarget target)
    {
        // Unlike the stroke path, LineDash receives the opacity even when it is 1. A SolidBrush
        // alpha is rewritten only for opacities other than 1.
        float opacity = __n9ba8e90e2376b82eff7294a5().__nd1d331877692f8f41256dc49();
        ApplyFillOpacity(ref opacity);
        Anchor anchor = target.__n9ba8e90e2376b82eff7294a5() as Anchor;
        anchor.ᜀ(fill.__n9ba8e90e2376b82eff7294a5() as PaintSource);
        LineDash dash = anchor.ᜈ() as LineDash;
        if (dash != null)
        {
            dash.ᜀ(opacity);
        }
        else
        {
            SolidBrush brush = anchor.ᜈ() as SolidBrush;
            if (brush != null && opacity != 1f)
            {
                ArgbColor color = brush.ᜀ();
                brush.ᜀ(ArgbColor.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
            }
        }
        // Remembers the anchor so that the following stroke styles it instead of adding a new one.
        if (hasPendingPath)
        {
            currentPath = anchor;
        }
        CurrentState.ᜁ(anchor);
    }

    private void ApplyFillOpacity(ref float opacity)
    {
        // Starts at iej() and moves up through fyy() while ᜌ() is true, keeping the minimum fill
        // opacity. The start node itself is never read. For example, an opacity of 0.8 with later
        // nodes at 0.5 and 1 yields 0.5.
        sprᶈ node = (sprᶈ)((Container2)__n9ba8e90e2376b82eff7294a5()).iej();
        while (node.ᜌ())
        {
            node = (sprᶈ)node.fyy();
            opacity = System.Math.Min(opacity, ((Element)(object)node).__nd1d331877692f8f41256dc49());
        }
    }

    private void ApplyStrokeOpacity(ref float opacity)
    {
        // Same walk as ApplyFillOpacity, but over the stroke opacity values.
        sprᶈ node = (sprᶈ)((Container2)__n9ba8e90e2376b82eff7294a5()).iej();
        while (node.ᜌ())
        {
            node = (sprᶈ)node.fyy();
            opacity = System.Math.Min(opacity, ((Element)(object)node).__ne73de782351f36465f8d7c26());
        }
    }

    protected override void ᜀ(Painter painter, out DrawTarget target)
    {
        sprᴃ textPainter = painter as sprᴃ;
        // The result of this call is discarded. BuildTextPath reads the same value again.
        textPainter.__n9ba8e90e2376b82eff7294a5();
        BuildTextPath(painter, out target);
    }

    public override void ᜀ(float x, float y)
    {
        // Formats x and y into a message that Log discards.
        Log(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 17), x, y));
    }

    public override void ᜀ(sprᲅ source)
    {
        // The rectangle is placed at the origin, sized ᜋ() by ᜊ(), and keeps the source
        // rectangle's ᜉ() value. It is wrapped in a new group carrying the current transform's
        // value.
        RectItem rect = new RectItem(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)source.ᜋ(), (float)source.ᜊ()), ((RectItem)source.__n9ba8e90e2376b82eff7294a5()).ᜉ());
        DrawingGroup group = new DrawingGroup();
        group.ᜀ((sprẈ)__n9ba8e90e2376b82eff7294a5().ᜫ().__n9ba8e90e2376b82eff7294a5());
        group.ᜁ(rect);
        CurrentState.ᜁ(group);
    }

    public override void ᜀ(ImageDrawer drawer)
    {
        if (!clipActive)
        {
            return;
        }
        // Images get the minimum fill opacity of themselves and their enclosing elements, and are
        // drawn with CurrentState cast to FillStyle.
        float opacity = __n9ba8e90e2376b82eff7294a5().__nd1d331877692f8f41256dc49();
        ApplyFillOpacity(ref opacity);
        drawer.ᜀ((FillStyle)CurrentState, opacity, ᜐ());
    }

    protected override void ᜀ(DrawTarget target, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        if (target == null)
        {
            return;
        }
        // The new group is handed to the current target and then pushed onto clipStack. It becomes
        // CurrentState for all later drawing until the clip scope is popped.
        DrawingGroup group = new DrawingGroup();
        CurrentState.ᜁ(group);
        clipStack.Push(group);
        // Works on the copy returned by ᜐ(). It applies the current transform, then the matrix
        // (1,0,0,-1,0,ᜐ()), which maps y to ᜐ()−y. For example, with ᜐ() at 792, y of 100 becomes
        // 692.
        target = target.ᜐ();
        target.ᜀ(__n9ba8e90e2376b82eff7294a5().ᜫ());
        target.ᜀ(sprᜒ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)ᜐ(), __n8e460346e8391531988bbcb9()));
        Anchor anchor = target.__n9ba8e90e2376b82eff7294a5() as Anchor;
        group.ᜀ(anchor.ᜆ());

        switch (fillMode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                group.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
                break;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                group.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
                break;
            default:
                // Fill modes other than Alternate and Winding throw.
                throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
    }

    private void BuildTextPath(Painter painter, out DrawTarget target)
    {
        // target is never assigned a value other than null, so callers always receive null.
        target = null;
        sprᴃ textPainter = painter as sprᴃ;
        ImageItem item = textPainter.__n9ba8e90e2376b82eff7294a5() as ImageItem;
        if (item == null)
        {
            return;
        }
        if (visible)
        {
            PathBuilder.PathBuilderState builder = new PathBuilder.PathBuilderState();
            double width = 0;
            PathPoint previous = null;
            // Each point's ᜂ().ᜁ is accumulated. When the next point arrives with a positive
            // total, the previous point is emitted with its extra width added and a negated y. For
            // example, an advance of 5 with ᜃ() of 1 emits a width of 6. Points whose total stays
            // at zero or below are never emitted.
            foreach (PathPoint point in painter.ᜀ().ᜐ())
            {
                if (width > 0)
                {
                    if (previous.ᜅ() == 32)
                    {
                        width += previous.ᜄ() + previous.ᜃ();
                    }
                    else
                    {
                        width += previous.ᜃ();
                    }
                    builder.ᜀ((PathBuilder.PointKind)null, (float)width, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                    width = 0;
                }
                width += point.ᜂ().ᜁ;
                previous = point;
            }
            // The last point is always emitted. When ᜅ() is 32 it adds only ᜄ(), unlike the loop,
            // which adds ᜄ() plus ᜃ().
            if (previous != null)
            {
                if (previous.ᜅ() == 32)
                {
                    width += previous.ᜄ();
                }
                else
                {
                    width += previous.ᜃ();
                }
                builder.ᜀ((PathBuilder.PointKind)null, (float)width, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
            }
            item.ᜀ(builder.ᜃ());
        }
        // Runs whether or not a path was built.
        CurrentState.ᜁ(item);
    }

    internal void AddGroup(DrawingGroup group)
    {
        // Tags the group with the current transform's value before handing it on.
        group.ᜀ((sprẈ)__n9ba8e90e2376b82eff7294a5().ᜫ().__n9ba8e90e2376b82eff7294a5());
        CurrentState.ᜁ(group);
    }

    internal void AddRect(RectItem rect)
    {
        DrawingGroup group = new DrawingGroup();
        group.ᜀ((sprẈ)__n9ba8e90e2376b82eff7294a5().ᜫ().__n9ba8e90e2376b82eff7294a5());
        group.ᜁ(rect);
        CurrentState.ᜁ(group);
    }

    internal void AddImage(ImageItem image)
    {
        DrawingGroup group = new DrawingGroup();
        group.ᜀ((sprẈ)__n9ba8e90e2376b82eff7294a5().ᜫ().__n9ba8e90e2376b82eff7294a5());
        // Besides the transform value, the image group also gets an Anchor taken from
        // __n7d47d6f177ecfcc035affa0d().
        group.ᜀ((Anchor)__n9ba8e90e2376b82eff7294a5().__n7d47d6f177ecfcc035affa0d().__n9ba8e90e2376b82eff7294a5());
        group.ᜁ(image);
        CurrentState.ᜁ(group);
    }

    internal void AddShape(ShapeStyle style, Anchor anchor)
    {
        // Attaches the style to the anchor, which then goes straight to CurrentState without a
        // wrapping group.
        anchor.ᜀ(style);
        CurrentState.ᜁ(anchor);
    }

    public override void Dispose()
    {
        // Disposal only logs, and the explicit IDisposable implementation forwards here.
        Log(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }

    void System.IDisposable.Dispose()
    {
        Dispose();
    }

    /// <summary>
    /// Has an empty body, so every message passed to it is discarded.
    /// </summary>
    private static void Log(string message)
    {
    }
}
