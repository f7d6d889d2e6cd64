/*
 * Records page drawing commands as a tree of drawing elements under a RenderContext in the target
 * image, converting caps, joins, dashes, matrices and alpha into GDI+ terms along the way.
 * Containers live on two stacks: groups, which the scope and layer calls push and pop, and layers,
 * which holds the nested groups that SetFillMode adds. CurrentState picks the innermost container,
 * and every draw and append method adds its element there. savedLayers keeps the layers stack of
 * each open scope, state save or matrix push so that the matching close, restore or reset can
 * bring it back, which makes balanced calls a requirement.
 */
using System;
using System.IO;
using LanvoDex;

internal class PageCanvas : ViewLayerBase, IDisposable
{
    #region member
    /// <summary>
    /// Defaults to false, so DrawText emits nothing until SetVisible(true) is called.
    /// </summary>
    private bool visible;
    /// <summary>
    /// When true, BuildPath rebuilds the segment list before attaching the path source; when false,
    /// the source is attached as it came.
    /// </summary>
    private bool clipped = true;
    private bool suspended;
    /// <summary>
    /// When set, RenderShape keeps its fill in pendingFill and the next RenderStroke gives that
    /// fill a pen instead of adding a separate stroke element.
    /// </summary>
    private bool mergeFillStroke;
    private ElementKey pendingFill;
    /// <summary>
    /// Stack of earlier layers stacks; each push onto it is undone by one PopLayerStack.
    /// </summary>
    private System.Collections.Stack savedLayers;
    /// <summary>
    /// Stack of AxisTicks containers; the two-argument constructor attaches its first entry to the
    /// RenderContext.
    /// </summary>
    private System.Collections.Stack groups;
    /// <summary>
    /// Innermost containers pushed by SetFillMode; while it is non-empty, its top takes priority
    /// over groups in CurrentState.
    /// </summary>
    private System.Collections.Stack layers;
    private sprḧ targetImage;
    #endregion

    #region property
    internal bool IsSuspended()
    {
        return suspended;
    }

    internal void SetSuspended(bool value)
    {
        suspended = value;
    }

    public bool IsVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public bool IsClipped()
    {
        return clipped;
    }

    public void SetClipped(bool value)
    {
        clipped = value;
    }
    #endregion

    #region constructor
    /// <summary>
    /// Initialize instance by dataset.
    /// </summary>
    /// <param name="target">the image.</param>
    public PageCanvas(sprᩚ target)
        : this(target, MatrixFactory.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        // Runs after the two-argument constructor has already pushed and attached a group, so
        // groups now holds two entries and CurrentState returns this second one.
        groups.Push(new AxisTicks());
    }

    /// <summary>
    /// Initialize instance by dataset.
    /// </summary>
    /// <param name="target">the image.</param>
    /// <param name="matrix">the matrix.</param>
    public PageCanvas(sprᩚ target, TransformMatrix matrix)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, target, matrix)
    {
        // The stacks must exist before the first group is pushed and before CurrentState is read
        // below.
        savedLayers = new System.Collections.Stack();
        groups = new System.Collections.Stack();
        layers = new System.Collections.Stack();
        targetImage = (sprḧ)target;

        groups.Push(new AxisTicks());

        // The context is built from ᜥ() and ᜤ() as floats and takes the current group as its
        // child, then joins the target image's collection, so everything appended to that group
        // ends up below it.
        RenderContext o4 = new RenderContext((float)ᜥ(), (float)ᜤ());
        o4.ᜁ((DrawingElement)CurrentState());
        targetImage.ᜀ().Add(o4);

        // Both setters on the object from ᜩ() start with black (0, 0, 0).
        ᜩ().ᜀ(new RgbColor(0, 0, 0));
        ᜩ().ᜁ(new RgbColor(0, 0, 0));
    }

    #endregion

    #region contrary
    /// <summary>
    /// Marks the beginning of a new group.
    /// </summary>
    /// <param name="parameters">The group parameters.</param>
    public override void OpenScope(IRenderCommand parameters)
    {
        // A fresh group plus an empty layers stack make this group the target of every append
        // until CloseScope.
        groups.Push(new AxisTicks());
        PushLayerStack();
    }

    /// <summary>
    /// Marks the end of a group.
    /// </summary>
    /// <param name="parameters">The group parameters.</param>
    public override void CloseScope(IRenderCommand parameters)
    {
        // The outer layers stack is restored and the group is popped before CurrentState is read,
        // so the finished group goes into the enclosing container and not into itself.
        PopLayerStack();
        AxisTicks group = groups.Pop() as AxisTicks;
        CurrentState().ᜁ((DrawingElement)group);
    }

    /// <summary>
    /// Marks the beginning of a text object.
    /// </summary>
    /// <param name="parameters">The text parameters.</param>
    public override void OpenLayer(IRenderCommand parameters)
    {
        // Uses the same stacking as OpenScope, so text elements collect in their own group.
        groups.Push(new AxisTicks());
        PushLayerStack();
    }

    /// <summary>
    /// Marks the end of a text object.
    /// </summary>
    /// <param name="parameters">The text parameters.</param>
    public override void CloseLayer(IRenderCommand parameters)
    {
        // Unlike CloseScope, nothing here appends the popped group; parameters go to the object
        // from ᜩ() before the outer layers stack is restored.
        groups.Pop();
        ᜩ().ᜀ(parameters);
        PopLayerStack();
    }

    /// <summary>
    /// Concatenate matrix.
    /// </summary>
    /// <param name="a">value for matrix.</param>
    /// <param name="b">value for matrix.</param>
    /// <param name="c">value for matrix.</param>
    /// <param name="d">value for matrix.</param>
    /// <param name="e">value for matrix.</param>
    /// <param name="f">value for matrix.</param>
    public override void ConcatMatrix(float a, float b, float c, float d, float e, float f)
    {
        /// get ctm.
        TransformMatrix matrix = ᜩ().ᜏ();
        // The existing matrix is copied into a GDI+ Matrix in element order m11, m12, m21, m22,
        // dx, dy.
        System.Drawing.Drawing2D.Matrix imgMatrix = new System.Drawing.Drawing2D.Matrix(
            matrix.ᜀ(), matrix.ᜁ(), matrix.ᜂ(), matrix.ᜃ(), matrix.ᜄ(), matrix.ᜅ());
        System.Drawing.Drawing2D.Matrix newma = new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f);

        /// 1. new line matrix.
        imgMatrix.Multiply(newma);
        float[] elements = imgMatrix.Elements;

        /// 2. new ctm 
        ᜩ().ᜏ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// Get image.
    /// </summary>
    public override sprᩚ ᜊ()
    {
        WriteStatus(LanvoDex.Actions.PdfNamedAction.b("ᝃ", 6));

        // Returns the image given to the constructor, which holds the RenderContext tree.
        return targetImage;
    }

    #endregion

    #region virtual contrary

    public override bool ᜀ()
    {
        return true;
    }

    /// <summary>
    /// Group Layer Manager.
    /// </summary>
    public AxisTicks CurrentState()
    {
        // Peek throws InvalidOperationException on an empty groups stack, so each CloseScope or
        // CloseLayer must match an earlier open.
        if (layers.Count > 0)
            return layers.Peek() as AxisTicks;

        return groups.Peek() as AxisTicks;

    }

    public override void ᜀ(System.IO.Stream stream, IResourceContext background)
    {
        WriteStatus(LanvoDex.Actions.PdfNamedAction.b("ᝃ", 11));
    }
    #endregion


    #region 转换LineCap对象的函数
    /// <summary>
    /// Convert the LineCap object to its corresponding StartCap object.
    /// </summary>
    /// <param name="lineCap">Object of type LineCap</param>
    /// <returns>The corresponding object of type StartCap</returns>
    internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        // Any unlisted cap falls back to Square.
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
            default:
                return System.Drawing.Drawing2D.LineCap.Square;
        }
    }

    /// <summary>
    /// Convert the LineCap object to its corresponding DashCap object.
    /// </summary>
    /// <param name="lineCap">Object of type LineCap</param>
    /// <returns>The corresponding object of type DashCap</returns>
    internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        // GDI+ DashCap has no square member, so SquareCap and unlisted values map to Flat.
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            default:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
    }

    #endregion

    #region 转换LineJoin对象的函数

    /// <summary>
    /// Convert the LineJoin object to its corresponding LineJoin object.
    /// </summary>
    /// <param name="lineJoin">Object of type LineJoin</param>
    /// <returns>The corresponding object of type LineJoin</returns>
    internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
    {
        // MitterJoin and any unlisted join become Miter.
        switch (lineJoin)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
            default:
                return System.Drawing.Drawing2D.LineJoin.Miter;
        }
    }
    #endregion

    protected override void RenderStroke(azz styles, IRenderOptions brush)
    {
        float[] pattern;
        System.Drawing.Drawing2D.LineCap startCap;
        int i;
        int length;
        PenSettings imageAttributes;
        ElementKey strokeKey;
        float value;
        IAlphaBrush alphaBrush;
        IColorSource iSolidBrush;
        ArgbColor color;

        // With merging on and a fill waiting, the pen goes onto that fill element and the stroke
        // adds nothing of its own; clearing pendingFill stops a later stroke from merging into the
        // same fill.
        if (mergeFillStroke && pendingFill != null)
        {
            pendingFill.ᜀ(styles.ᜍ() as PenSettings);
            if (pendingFill.ᜀ() != null)
                pendingFill.ᜀ().ᜂ((float)base.ᜀ((double)ᜩ().__ne22aa5195d3e052c35b9387e()));
            pendingFill = null;
            return;
        }

        // The width passes through base.ᜀ; if ᜊ() then reads 0, ᜀ(1f) is applied before the dash
        // entries are divided by ᜊ().
        styles.ᜀ((float)base.ᜀ((double)ᜩ().__ne22aa5195d3e052c35b9387e()));
        if (styles.ᜊ() == 0f)
            styles.ᜀ(1f);

        imageAttributes = styles.ᜍ() as PenSettings;
        startCap = ToGdiLineCap(ᜩ().__ndaa8f60f065c43639695d66b());

        if (ᜩ().__n6235e2d6b703075f237d6e78() != null)
        {
            length = ᜩ().__n6235e2d6b703075f237d6e78().Length;

            // A dash pattern is set only for arrays of two or more entries whose second entry
            // exceeds 0.01 in magnitude.
            if (length > 1 && System.Math.Abs(ᜩ().__n6235e2d6b703075f237d6e78()[1]) > 0.01f)
            {
                imageAttributes.ᜁ(1.0f);

                pattern = new float[length];

                System.Array.Copy(ᜩ().__n6235e2d6b703075f237d6e78(), 0, pattern, 0, length);

                for (i = 0; i < pattern.Length; i++)
                {
                    // GDI+ dash lengths are multiples of the pen width, so each converted entry is
                    // divided by the width: converted entries 6 and 3 with width 2 become 3 and
                    // 1.5.
                    pattern[i] = (float)base.ᜀ((double)pattern[i]) / styles.ᜊ();
                }

                // For non-flat caps, one pen width moves from the first gap to the first dash, so
                // 3 and 1.5 become 4 and 0.5.
                if (startCap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    pattern[0] += 1;

                    if (pattern.Length > 1)
                        pattern[1] -= 1;
                }

                for (i = 0; i < pattern.Length; i++)
                {
                    /// Because The minimum number of dot used for dotted line is "2".
                    /// When displaying PDF file which has a black solid line(thickness:0.05mm), like this.
                    /// It is possibile that the minimum value will be less than "1".
                    /// So it is necessary to set the number as the same as the mininum number for displaying.
                    if (pattern[i] < 1.0f)
                        pattern[i] = 1.0f;
                }

                // After clamping, the example pattern is 4 and 1, and the dash cap comes from the
                // same line cap through ToGdiDashCap.
                imageAttributes.ᜁ(pattern);
                imageAttributes.ᜀ(ToGdiDashCap(ᜩ().__ndaa8f60f065c43639695d66b()));
            }
        }

        // The cap, join and the value from __n8e460346e8391531988bbcb9 are set on every stroke,
        // dashed or not.
        imageAttributes.ᜁ(startCap);
        imageAttributes.ᜀ(ToGdiLineJoin(ᜩ().__n9ba8e90e2376b82eff7294a5()));
        imageAttributes.ᜀ(ᜩ().__n8e460346e8391531988bbcb9());
        imageAttributes.ᜀ(startCap);

        // brush.ᜍ() must be an ElementKey, because the cast result is used without a null check.
        strokeKey = brush.ᜍ() as ElementKey;
        strokeKey.ᜀ(styles.ᜍ() as PenSettings);

        value = ᜩ().__n72e339a6c48df2d7f70e5ceb();
        this.LimitStrokeAlpha(ref value);

        // Alpha is first capped by LimitStrokeAlpha, and a value of exactly 1 leaves the brush
        // untouched.
        if (value != 1f)
        {
            alphaBrush = strokeKey.ᜀ().ᜌ() as IAlphaBrush;
            if (alphaBrush != null)
            {
                // A brush with its own alpha setter takes the value directly; a colour source gets
                // a new ARGB colour whose alpha is value × 255 truncated, so 0.5 gives 127, with
                // the other channels copied.
                alphaBrush.ᜀ(value);
            }
            else
            {
                iSolidBrush = strokeKey.ᜀ().ᜌ() as IColorSource;
                if (iSolidBrush != null)
                {
                    color = iSolidBrush.ᜀ();
                    iSolidBrush.ᜀ(ArgbColor.ᜀ((int)(value * 255f), color.ᜃ(), color.ᜇ(), color.ᜄ()));
                }
            }
        }

        CurrentState().ᜁ((DrawingElement)strokeKey);
    }

    #region operate the Graphic states
    /// <summary>
    /// Saves the layers stack before passing ctm on, so RestoreState must follow to bring the outer
    /// stack back.
    /// </summary>
    public void SetMatrix(IRenderOptions ctm)
    {
        PushLayerStack();
        ᜩ().ᜀ(ctm);
    }

    public void RestoreState()
    {
        PopLayerStack();
    }

    /// <summary>
    /// Do some basic operation before "Draw a string" function.
    /// </summary>
    public override void SaveGraphicsState()
    {
        base.ᜬ();

        // Unlike PushLayerStack, the work continues on a shallow clone, so open layer groups stay
        // current while any pushed after the save vanish at the matching pop.
        savedLayers.Push(layers);
        layers = (System.Collections.Stack)layers.Clone();
    }

    private void PushLayerStack()
    {
        savedLayers.Push(layers);
        layers = new System.Collections.Stack();
    }

    private void PopLayerStack()
    {
        // Restores only the most recent saved stack, because the loop breaks after one pop; with
        // nothing saved, the current layers stack is kept.
        while (savedLayers.Count > 0)
        {
            layers = (System.Collections.Stack)savedLayers.Pop();
            break;
        }
    }

    #endregion

    #region Canvas actions
    public override void ResetState()
    {
        base.ᜭ();

        // One saved layers stack is popped after base.ᜭ(), but only when ᜩ() is not null.
        if (ᜩ() != null)
        {
            PopLayerStack();
        }
    }

    #endregion

    #region operate the canvas
    protected override void RenderShape(bm gc, IRenderOptions brush)
    {
        float alpha;
        ElementKey iBrush;
        IAlphaBrush iPen;
        IColorSource iSolidBrush;
        ArgbColor temp;

        alpha = ᜩ().__nf49f21b85715087a7275ff65();
        this.LimitFillAlpha(ref alpha);

        // brush.ᜍ() must be an ElementKey, because the cast result is used unchecked.
        iBrush = brush.ᜍ() as ElementKey;

        iBrush.ᜀ(gc.ᜍ() as IBrushSpec);
        iPen = iBrush.ᜈ() as IAlphaBrush;
        // An alpha-capable brush always gets the capped fill alpha, even 1; a colour source is
        // rewritten only when alpha differs from 1, so 0.25 gives alpha 63.
        if (iPen != null)
        {
            iPen.ᜀ(alpha);
        }
        else
        {
            iSolidBrush = iBrush.ᜈ() as IColorSource;
            if (iSolidBrush != null && alpha != 1f)
            {
                temp = iSolidBrush.ᜀ();
                iSolidBrush.ᜀ(ArgbColor.ᜀ((int)(alpha * 255), temp.ᜃ(), temp.ᜇ(), temp.ᜄ()));
            }
        }

        if (mergeFillStroke)
        {
            // Kept so that the next RenderStroke can add its pen to this element instead of adding
            // a new one.
            pendingFill = iBrush;
        }

        CurrentState().ᜁ((DrawingElement)iBrush);
    }

    private void LimitFillAlpha(ref float alphaStroking)
    {
        IShapeNode iGraph;

        // The object from ᜩ() must cast to IDrawable and its jvw() to IShapeNode, or these casts
        // throw.
        iGraph = (IShapeNode)((IDrawable)ᜩ()).jvw();

        // When ᜌ() is true, alpha drops to the same property on the node from hmq(), so 0.8 under
        // a node holding 0.5 becomes 0.5; otherwise it is left unchanged.
        if (iGraph.ᜌ())
        {
            iGraph = (IShapeNode)iGraph.hmq();
            alphaStroking = System.Math.Min(alphaStroking, ((IMeasurable)(iGraph))
                .__nf49f21b85715087a7275ff65());
            return;
        }

    }

    private void LimitStrokeAlpha(ref float alphaNonStroking)
    {
        IShapeNode iGraph;

        iGraph = (IShapeNode)((IDrawable)ᜩ()).jvw();

        // Clamps the same way as LimitFillAlpha, but uses the alpha property that RenderStroke
        // reads.
        if (iGraph.ᜌ())
        {
            iGraph = (IShapeNode)iGraph.hmq();
            alphaNonStroking = System.Math.Min(alphaNonStroking, ((IMeasurable)(iGraph))
                .__n72e339a6c48df2d7f70e5ceb());
            return;
        }

    }
    protected override void CreateContext(IRenderPath vg, out IRenderOptions brush)
    {
        // vg must be an sprᶈ: the as-cast result is called directly, so any other type throws
        // NullReferenceException; BuildPath always returns a null brush.
        sprᶈ iVg2d = vg as sprᶈ;
        iVg2d.ᜍ();
        this.BuildPath(vg, out brush);

    }

    public override void WriteCoordinates(float x, float y)
    {
        WriteStatus(string.Format(LanvoDex.Actions.PdfNamedAction.b("ᝂ", 12), x, y));

    }

    public override void DrawRectangle(sprᩳ path)
    {
        sprὐ rect;
        AxisTicks group;

        // The rectangle is rebuilt at (0, 0) with a size from path.ᜌ() and path.ᜋ(), and keeps ᜊ()
        // from path.ᜍ(), which must be an sprὐ.
        rect = new sprὐ(new System.Drawing.PointF(0, 0), new System.Drawing.SizeF(path.ᜌ(), path.ᜋ()), ((sprὐ)path.ᜍ()).ᜊ());
        // The wrapping group carries the style from ᜩ().ᜏ().ᜍ() without changing the enclosing
        // container.
        group = new AxisTicks();
        group.ᜀ((IStrokeStyle)(ᜩ().ᜏ().ᜍ()));
        group.ᜁ((DrawingElement)rect);

        CurrentState().ᜁ((DrawingElement)group);
    }

    public override void DrawText(ITextRenderer fram)
    {
        if (!visible)
            return;
        float lineWidth;

        // lineWidth actually holds the fill alpha after LimitFillAlpha caps it.
        lineWidth = ᜩ().__nf49f21b85715087a7275ff65();
        this.LimitFillAlpha(ref lineWidth);

        // The cast throws if the current container is not an sprἝ.
        fram.ᜀ((sprἝ)(CurrentState()), lineWidth, ᜤ());
    }


    protected override void SetFillMode(IRenderOptions br, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillType)
    {
        AxisTicks group;
        ElementKey brushKey;
        LanvoDex.General.Render.ViewLayer.Entities.FillMode imageType;

        // A null br adds nothing and pushes no layer.
        if (br == null)
            return;

        group = new AxisTicks();
        CurrentState().ᜁ((DrawingElement)group);

        // The group is both appended to the current container and pushed on layers, so later
        // elements nest inside it until a PopLayerStack restores the outer stack.
        layers.Push(group);

        br = br.__n72e339a6c48df2d7f70e5ceb();

        br.ᜂ(ᜩ().ᜏ());
        // After the current matrix, br receives (1, 0, 0, -1, 0, ᜤ()), which mirrors y and shifts
        // it, so y = 0 maps to ᜤ() and y = ᜤ() maps to 0.
        br.ᜂ(MatrixFactory.ᜀ(1f, 0f, 0f, -1f, 0f, (float)ᜤ(), ᜫ()));

        brushKey = br.ᜍ() as ElementKey;
        group.ᜀ(brushKey.ᜅ());

        imageType = fillType;
        switch (imageType)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                group.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
                break;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                group.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
                break;
            default:
                // Any mode other than Alternate or Winding throws, after the group has already
                // been appended and pushed.
                throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("ᝂ", 19));
        }
    }

    private void BuildPath(IRenderPath vg, out IRenderOptions buffer)
    {
        PathWriter iPath;
        double offset;
        IPathElement seg;
        IPathElement lastSegment;
        System.Collections.IEnumerator ie;
        System.IDisposable disposable;
        sprᶈ iVg2d;
        IImageSource iPathOrigin;

        buffer = null;

        iVg2d = vg as sprᶈ;
        iPathOrigin = iVg2d.ᜍ() as IImageSource;

        // Without an IImageSource from vg, nothing is appended and buffer stays null.
        if (iPathOrigin == null)
            return;

        if (this.clipped)
        {
            iPath = new PathWriter();

            offset = 0d;
            lastSegment = null;

            /// add path.
            ie = vg.ᜐ().GetEnumerator();
            try
            {
                while (ie.MoveNext())
                {
                    seg = (IPathElement)ie.Current;

                    // A segment is written only when the next segment arrives with a nonzero
                    // running offset: one with ᜂ().ᜁ 10, ᜃ() 2 and ᜅ() not 32 is written at offset
                    // 12, with ᜄ() also added when ᜅ() is 32; its y is negated.
                    if (offset != 0d)
                    {
                        if (lastSegment.ᜅ() != 32)
                            offset += lastSegment.ᜃ();
                        else
                            offset += lastSegment.ᜄ() + lastSegment.ᜃ();

                        iPath.ᜀ((PathOperator)null, (float)offset, (float)lastSegment.ᜂ().ᜃ, -(float)lastSegment.ᜂ().ᜄ);
                        offset = 0d;
                    }

                    // A segment whose ᜂ().ᜁ is 0 leaves the offset at 0, so no entry is written
                    // for it unless it is the last one.
                    offset += seg.ᜂ().ᜁ;
                    lastSegment = seg;
                }
            }
            finally
            {
                // The enumerator is disposed in finally even if a segment cast throws.
                disposable = ie as System.IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }

            // The final segment is written whenever any segment exists; when its ᜅ() is 32 it adds
            // only ᜄ(), not ᜄ() plus ᜃ() as in the loop.
            if (lastSegment != null)
            {
                if (lastSegment.ᜅ() != 32)
                    offset += lastSegment.ᜃ();
                else
                    offset += lastSegment.ᜄ();

                iPath.ᜀ((PathOperator)null, (float)offset, (float)lastSegment.ᜂ().ᜃ, -(float)lastSegment.ᜂ().ᜄ);
            }

            iPathOrigin.ᜀ(iPath.ᜃ());
        }

        // The path source is appended whether or not clipped is set.
        CurrentState().ᜁ((DrawingElement)iPathOrigin);
    }
    #endregion

    #region Drawing methods
    internal void AppendState(AxisTicks gp)
    {
        // AppendState, AppendRectangle and AppendImage tag a group with the style from ᜩ().ᜏ().ᜍ()
        // before appending it to the current container.
        gp.ᜀ((IStrokeStyle)(ᜩ().ᜏ().ᜍ()));
        CurrentState().ᜁ((DrawingElement)gp);
    }

    internal void AppendRectangle(sprὐ rect)
    {
        AxisTicks group;

        group = new AxisTicks();
        group.ᜀ((IStrokeStyle)(ᜩ().ᜏ().ᜍ()));
        group.ᜁ((DrawingElement)rect);

        CurrentState().ᜁ((DrawingElement)group);
    }

    internal void AppendImage(IImageSource iPath)
    {
        AxisTicks group;

        group = new AxisTicks();
        group.ᜀ((IStrokeStyle)(ᜩ().ᜏ().ᜍ()));
        // AppendImage also gives its group the ElementKey from
        // ᜩ().__n844e20388dd97f9e974f1348().ᜍ().
        group.ᜀ((ElementKey)(ᜩ().__n844e20388dd97f9e974f1348().ᜍ()));
        group.ᜁ((DrawingElement)iPath);

        CurrentState().ᜁ((DrawingElement)group);
    }

    internal void AppendBrush(PenSettings image, ElementKey brush)
    {
        // The pen settings go onto the given key, which is then appended itself.
        brush.ᜀ(image);
        CurrentState().ᜁ((DrawingElement)brush);
    }
    #endregion
    #region IDisposable virtual
    public override void Dispose()
    {
        WriteStatus(LanvoDex.Actions.PdfNamedAction.b("ᝂ", 9));
    }
    #endregion

    /// <summary>
    /// The explicit interface call dispatches to the virtual override, so both Dispose paths end in
    /// the public override.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((ViewLayerBase)this).Dispose();
    }

    private static void WriteStatus(string message)
    {
    }
}
