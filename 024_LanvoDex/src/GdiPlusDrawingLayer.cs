/*
 * Records drawing calls as spr᪵ page objects and picks which page receives new elements using two
 * stacks plus a stack of saved inner stacks. VirtualPage is the top of innerStack when that holds
 * clip pages, and otherwise the top of virtualPageInstances; stroke, fill, clip, shading and form
 * calls append their elements there. The sprᶢ save-style overrides push a fresh page and park
 * innerStack on sizeStack, and the matching restore-style overrides pop both, so these calls must
 * pair up in order. Stroke and fill opacity is lowered to the smallest value found along the
 * parent-state chain before the brush is stored, and the matrix override prepends a delta to the
 * device matrix with a GDI+ Matrix.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Drawing = System.Drawing;

/// <summary>
///	 A GDI+ drawing layer.
/// </summary>
internal class GdiPlusDrawingLayer : nq, IDisposable
{
    /// <summary>
    /// Gets or sets a value indicating whether alpha blending should be performed.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if alpha blending should be performed; otherwise, <c>false</c>.
    /// </value>
    public bool AlphaBlending
    {
        get { return alphaBlending; }
        set { alphaBlending = value; }
    }
    bool alphaBlending = false;
    /// <summary>
    /// Gets or sets a value indicating whether high quality mode should be used.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if high quality mode should be used otherwise, <c>false</c>.
    /// </value>
    public bool HighQuality
    {
        get { return highQuality; }
        set { highQuality = value; }
    }
    /// <summary>
    /// Defaults to true; when false, BuildShading still appends the shading but adds no per-subpath
    /// entries to it.
    /// </summary>
    bool highQuality = true;

    /// <summary>
    /// Holds the innerStack instances that were set aside by ResetInnerStack and ᜁ(); PopDrawState
    /// brings them back in last-in, first-out order.
    /// </summary>
    Stack sizeStack;
    /// <summary>
    /// One spr᪵ per open save level; the constructor always leaves at least one here, because
    /// Stack.Peek on an empty stack throws InvalidOperationException.
    /// </summary>
    Stack virtualPageInstances;
    /// <summary>
    /// Clip pages pushed by the FillMode override; while any are present, the topmost one is
    /// VirtualPage.
    /// </summary>
    Stack innerStack;
    sprᜱ ps;
    spr᫃ pendingFillContext;
    /// <summary>
    /// When set, the fill override remembers its context in pendingFillContext and the next stroke
    /// writes its pen into that context instead of adding a new element.
    /// </summary>
    bool strokeWithLastFill;

    /// <summary>
    /// Initializes a new instance of the GdiPlusDrawingLayer class.
    /// </summary>
    /// <param name="controller">The controller.</param>
    public GdiPlusDrawingLayer(sprᰠ controller)
        : this(controller, sprᴠ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        // The chained constructor has already pushed one spr᪵, so after this line
        // virtualPageInstances holds two.
        virtualPageInstances.Push(new spr᪵());
    }

    /// <summary>
    /// Initializes a new instance of the GdiPlusDrawingLayer class.
    /// </summary>
    /// <param name="controller">The controller.</param>
    /// <param name="converter">The converter.</param>
    public GdiPlusDrawingLayer(sprᰠ controller, ii converter)
        : base(
            LanvoDex.General.Render.ViewLayer.LayerType.PS, 
            controller, 
            converter)
    {
        sizeStack = new Stack();
        virtualPageInstances = new Stack();
        innerStack = new Stack();
        // The controller is assumed to be an sprᜱ; any other type throws InvalidCastException
        // here.
        ps = (sprᜱ)controller;
        virtualPageInstances.Push(new spr᪵());

        // The root page is sized from the two base values and is registered in the controller's
        // ᜀ() collection, with the current VirtualPage added beneath it.
        sprᱯ page = new sprᱯ(
        (float)__nf49f21b85715087a7275ff65(),
        (float)__n72e339a6c48df2d7f70e5ceb());
        page.ᜁ((spr᠙)VirtualPage);
        ps.ᜀ().Add(page);

        // Both ct values start as zero in all three channels.
        __n956e6de7a9f35b6174829277().ᜀ((sprᜯ)new ct((byte)0, (byte)0, (byte)0));
        __n956e6de7a9f35b6174829277().ᜁ((sprᜯ)new ct((byte)0, (byte)0, (byte)0));

    }

    #region ILayer Members

    /// <summary>
    /// save graphic state
    /// </summary>
    /// <param name="state"></param>
    public override void ᜁ(sprᶢ state)
    {
        // Starting an empty innerStack makes the new page the VirtualPage, even if clip pages were
        // active before the save.
        virtualPageInstances.Push(new spr᪵());
        ResetInnerStack();
    }

    /// <summary>
    /// restore graphic state
    /// </summary>
    /// <param name="state"></param>
    public override void ᜀ(sprᶢ state)
    {
        // The inner stack is restored first, so the popped page below is added to whatever was
        // current before the matching save. This nests the saved level's content inside it.
        PopDrawState();
        spr᪵ page = virtualPageInstances.Pop() as spr᪵;
        VirtualPage.ᜁ((spr᠙)page);
    }

    public override void ᜂ(sprᶢ state)
    {
        // Same sequence as the save override above.
        virtualPageInstances.Push(new spr᪵());            
        ResetInnerStack();
    }

    public override void ᜃ(sprᶢ state)
    {
        // Unlike the restore override, the popped page is discarded rather than added to the
        // enclosing page.
        virtualPageInstances.Pop();
        __n956e6de7a9f35b6174829277().ᜀ(state);
        PopDrawState();
    }

    /// <summary>
    ///	 apply a transformation matrix to the current transform
    /// </summary>
    /// <param name="m11">element m11</param>
    /// <param name="m12">element m12</param>
    /// <param name="m21">element m21</param>
    /// <param name="m22">element m22</param>
    /// <param name="dx">element dx</param>
    /// <param name="dy">element dy</param>
    public override void ᜀ(float m11, float m12, float m21, float m22, float dx, float dy)
    {
            // The device matrix is copied into a GDI+ Matrix so that Matrix.Multiply can combine
            // it with the delta. Multiply prepends by default, so the result is delta × device.
            ii deviceMatrix = __n956e6de7a9f35b6174829277().ᜀ();
            Matrix gmatr = new Matrix(deviceMatrix.ᜌ(),
                                  deviceMatrix.ᜍ(),
                                  deviceMatrix.ᜎ(),
                                  deviceMatrix.ᜏ(),
                                  deviceMatrix.ᜐ(),
                                  deviceMatrix.ᜑ());
            // apply the delta matrix
            gmatr.Multiply(new Matrix(m11,
                                  m12,
                                  m21,
                                  m22,
                                  dx,
                                  dy));

            // final device matrix
            float[] ma = gmatr.Elements;
            // The six combined elements are written back to the device matrix in the same m11,
            // m12, m21, m22, dx, dy order.
            __n956e6de7a9f35b6174829277().ᜀ().ᜀ(ma[0], ma[1], ma[2], ma[3], ma[4], ma[5]);
     
    }

    /// <summary>
    /// Gets the drawing controller.
    /// </summary>
    public override sprᰠ ᜉ()
    {
        Log("Unimplemented method used {0}.");
        return ps;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is active.
    /// </summary>
    public override bool ᜀ()
    {
        return true;
    }

    /// <summary>
    /// Gets the virtual page attributes.
    /// </summary>
    /// <value>The virtual page attributes.</value>
    public spr᪵ VirtualPage
    {
        get
        {
            // The cast uses as, so a non-spr᪵ entry would yield null; every push in this class is
            // an spr᪵.
            if (innerStack.Count > 0)
                return innerStack.Peek() as spr᪵;
            else
                return virtualPageInstances.Peek() as spr᪵;
        }
    }

    /// <summary>
    ///	Draws an image
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="colorSpace"></param>
    public override void ᜀ(Stream stream, sprᯱ colorSpace)
    {
        Log("Unimplemented method used {0}.");
        return;
    }

    /// <summary>
    /// Gets the GDI+ line cap style.
    /// </summary>
    internal static Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return Drawing.Drawing2D.LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return Drawing.Drawing2D.LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return Drawing.Drawing2D.LineCap.Square;
        }
        // Any value not matched above falls back to a square cap.
        return Drawing.Drawing2D.LineCap.Square;
    }
    /// <summary>
    /// Gets the DashCap line cap style.
    /// </summary>
    /// <param name="cap">The cap.</param>
    /// <returns></returns>
    internal static DashCap ToDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                // GDI+ DashCap has only Flat, Round and Triangle, so square caps use Flat.
                return DashCap.Flat;
        }
        return DashCap.Flat;
    }

    /// <summary>
    /// Gets the line join style.
    /// </summary>
    /// <param name="join">The join style.</param>
    /// <returns></returns>
    internal static Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
    {
        switch (join)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return Drawing.Drawing2D.LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return Drawing.Drawing2D.LineJoin.Bevel;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return Drawing.Drawing2D.LineJoin.Round;
        }
        // Unmatched join styles fall back to a miter join.
        return Drawing.Drawing2D.LineJoin.Miter;
    }
    
    protected override void ᜀ(sprᜋ graphicPen, ft referenceGraphicElement)
    {
        // Deferred case: the pen is stored in the last fill's context and gets its width set when
        // that context's ᜀ() is non-null, then the pending context is cleared so only one stroke
        // merges. No new element is added to the page.
        if (strokeWithLastFill && pendingFillContext != null)
        {
            pendingFillContext.ᜀ(graphicPen.ᜊ() as sprᜉ);
            if (pendingFillContext.ᜀ() != null)
            {
                pendingFillContext.ᜀ().ᜂ((float)base.ᜀ((double)__n956e6de7a9f35b6174829277().ᜈ()));
            }
            pendingFillContext = null;
            return;
        }

        // The width comes from converting the value of __n956e6de7a9f35b6174829277().ᜈ() through
        // base.ᜀ; a result of exactly 0 is then raised to 1.
        graphicPen.ᜀ((float)base.ᜀ((double)__n956e6de7a9f35b6174829277().ᜈ()));
        if (graphicPen.ᜁ() == 0f)
        {
            // Zero width pens cannot be drawn with.
            graphicPen.ᜀ(1f);
        }

        sprᜉ penToAccess;
        Drawing.Drawing2D.LineCap lineCap;

        penToAccess = graphicPen.ᜊ() as sprᜉ;
        lineCap = ToGdiLineCap(__n956e6de7a9f35b6174829277().ᜄ());

        if (__n956e6de7a9f35b6174829277().ᜆ() != null)
        {
            int dashArrayLength = __n956e6de7a9f35b6174829277().ᜆ().Length;
            // Dashes are applied only when there are at least two entries and the second one's
            // magnitude exceeds 0.01; otherwise the pen stays solid.
            if (dashArrayLength > 1 && Math.Abs(__n956e6de7a9f35b6174829277().ᜆ()[1]) > 0.01f)
            {
                penToAccess.ᜁ(1f);
                float[] dashArray = new float[dashArrayLength];
                System.Array.Copy(__n956e6de7a9f35b6174829277().ᜆ(), 0, dashArray, 0, dashArrayLength);

                for (int i = 0; i < dashArray.Length; i++)
                {
                    // Each entry is converted and then divided by the pen width, as GDI+ dash
                    // patterns are measured in pen widths. Example: with width 2, converted
                    // lengths 6 and 4 become 3 and 2.
                    dashArray[i] = (float)base.ᜀ((double)dashArray[i]) / graphicPen.ᜁ();
                }

                // For round or square caps, one unit moves from the first gap to the first dash: 3
                // and 2 become 4 and 1.
                if (lineCap != Drawing.Drawing2D.LineCap.Flat)
                {
                    dashArray[0] = dashArray[0] + 1f;
                    if (dashArray.Length > 1)
                    {
                        dashArray[1] = dashArray[1] - 1f;
                    }
                }

                // Any entry below 1 is raised to 1, so a gap taken down to 0.5 by the step above
                // ends up as 1.
                for (int j = 0; j < dashArray.Length; j++)
                {
                    if (dashArray[j] < 1f)
                    {
                        dashArray[j] = 1f;
                    }
                }

                penToAccess.ᜁ(dashArray);
                penToAccess.ᜀ(ToDashCap(__n956e6de7a9f35b6174829277().ᜄ()));
            }
        }

        penToAccess.ᜁ(lineCap);
        penToAccess.ᜀ(ToGdiLineJoin(__n956e6de7a9f35b6174829277().ᜅ()));
        penToAccess.ᜀ(__n956e6de7a9f35b6174829277().ᜇ());
        penToAccess.ᜀ(lineCap);

        // The pen's object is stored on the path's spr᫃ context, and that context is what gets
        // added to the page.
        spr᫃ gp = referenceGraphicElement.ᜊ() as spr᫃;
        gp.ᜀ(graphicPen.ᜊ() as sprᜉ);
        float alpha = __n956e6de7a9f35b6174829277().ᜊ();
        // The alpha can only go down here, to the smallest value along the parent chain.
        ApplyInheritedStrokeAlpha(ref alpha);

        // At full opacity the brush is left as it is. Otherwise an sprᢇ target gets the alpha
        // directly, and a solid brush is rebuilt with alpha × 255 truncated, so 0.5 gives 127.
        if (alpha != 1f)
        {
            sprᢇ alphaTarget = (object)gp.ᜀ().ᜌ() as sprᢇ;
            if (alphaTarget != null)
            {
                alphaTarget.ᜀ(alpha);
            }
            else
            {
                sprᩥ brushToAccessSolid = (object)gp.ᜀ().ᜌ() as sprᩥ;
                if (brushToAccessSolid != null)
                {
                    sprṸ selectedBrush = brushToAccessSolid.ᜀ();
                    brushToAccessSolid.ᜀ(sprṸ.ᜀ((int)(alpha * 255f),
                        selectedBrush.ᜃ(),
                        selectedBrush.ᜆ(),
                        selectedBrush.ᜄ()));
                }
            }
        }

        VirtualPage.ᜁ((spr᠙)gp);
    }

    public override void ᜁ()
    {
        base.ᜠ();
        // The current inner stack is saved and a shallow Stack.Clone replaces it, so the existing
        // clip pages stay visible but any clips pushed after this point are dropped when ᜂ()
        // restores it.
        sizeStack.Push(innerStack);
        innerStack = innerStack.Clone() as Stack;
    }

    void ResetInnerStack()
    {
        // The old inner stack is kept on sizeStack and restored by PopDrawState.
        sizeStack.Push(innerStack);
        innerStack = new Stack();

    }

    void PopDrawState()
    {
        // With nothing saved, innerStack is left as it is instead of throwing.
        if (sizeStack.Count != 0)
        {
            innerStack = sizeStack.Pop() as Stack;
        }
    }

    public override void ᜂ()
    {
        base.ᜡ();

        if (__n956e6de7a9f35b6174829277() != null)
        {
            PopDrawState();
        }
    }

    private void ApplyInheritedFillAlpha(ref float alpha)
    {
        spr២ state = (spr២)((sk)__n956e6de7a9f35b6174829277()).fop();

        // The starting object's own value is not read here; only the incoming alpha and each
        // object reached through dpd() are compared. Example: incoming 0.8 with ancestors at 0.5
        // and 1 gives 0.5.
        while (state.__n6235e2d6b703075f237d6e78())
        {
            state = (spr២)state.dpd();
            alpha = Math.Min(alpha, ((me)state).ᜋ());
        }
    }

    private void ApplyInheritedStrokeAlpha(ref float alpha)
    {
        spr២ state = (spr២)((sk)__n956e6de7a9f35b6174829277()).fop();

        while (state.__n6235e2d6b703075f237d6e78())
        {
            state = (spr២)state.dpd();
            alpha = Math.Min(alpha, ((me)state).ᜊ());
        }
    }

    protected override void ᜀ(spr᪀ fragment, ft referenceGraphicElement)
    {
        float fillOpacity = __n956e6de7a9f35b6174829277().ᜋ();
        ApplyInheritedFillAlpha(ref fillOpacity);

        spr᫃ gdiContext = referenceGraphicElement.ᜊ() as spr᫃;
        gdiContext.ᜀ(fragment.ᜊ() as sprᤕ);

        // An sprᢇ target always receives the fill opacity, even at 1, while a solid brush is
        // rebuilt only when the opacity differs from 1.
        sprᢇ alphaTarget = (object)gdiContext.ᜈ() as sprᢇ;
        if (alphaTarget != null)
        {
            alphaTarget.ᜀ(fillOpacity);
        }
        else
        {
            sprᩥ brushToAccessSolid;
            brushToAccessSolid = (object)gdiContext.ᜈ() as sprᩥ;
            if (brushToAccessSolid != null && fillOpacity != 1f)
            {
                sprṸ selectedBrush = brushToAccessSolid.ᜀ();
                brushToAccessSolid.ᜀ(sprṸ.ᜀ((int)(fillOpacity * 255f),
                    selectedBrush.ᜃ(),
                    selectedBrush.ᜆ(),
                    selectedBrush.ᜄ()));
            }
        }

        // The fill context is kept so the next stroke can attach to it; see the deferred branch of
        // the stroke override.
        if (strokeWithLastFill)
        {
            pendingFillContext = gdiContext;
        }

        VirtualPage.ᜁ((spr᠙)gdiContext);
    }

    protected override void ᜀ(ft path, LanvoDex.General.Render.ViewLayer.Entities.FillMode mode)
    {
        // A null path leaves both the page and the stacks unchanged.
        if (path == null)
        {
            return;
        }

        spr᪵ page = new spr᪵();
        VirtualPage.ᜁ((spr᠙)page);
        // The clip page is first added to the current page and then becomes VirtualPage itself, so
        // later elements nest under it until a pop.
        innerStack.Push(page);

        path = path.__nf49f21b85715087a7275ff65();
        path.ᜂ(__n956e6de7a9f35b6174829277().ᜀ());
        // In the m11 to dy order, the values (1, 0, 0, −1, 0, v) map (x, y) to (x, v − y); with v
        // = 800, the point (10, 100) becomes (10, 700).
        path.ᜂ(sprᴠ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)__n72e339a6c48df2d7f70e5ceb(), ᜟ()));
        spr᫃ gdiContext = path.ᜊ() as spr᫃;
        page.ᜀ(gdiContext.ᜆ());

        switch (mode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                page.ᜃ().ᜀ(Drawing.Drawing2D.FillMode.Alternate);
                break;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                page.ᜃ().ᜀ(Drawing.Drawing2D.FillMode.Winding);
                break;
            default:
                // The clip page has already been pushed by the time an unknown mode throws.
                throw new ArgumentOutOfRangeException("Fill type {0}");
        }
    }

    protected override void ᜀ(sprḦ path, out ft shadingPath)
    {
        sprᮾ gdiplusPath = (object)path as sprᮾ;
        // The result of ᜊ() is discarded here; BuildShading reads it again.
        gdiplusPath.ᜊ();
        BuildShading(path, out shadingPath);
    }

    public override void ᜀ(float x, float y)
    {
        Log(string.Format("{0} {1}", x, y));
    }

    public override void ᜀ(sprᨱ form)
    {
        // The surface starts at the origin, takes its size from form.ᜆ() and form.ᜅ(), and takes
        // its last argument from the form's sprឬ.
        sprឬ surface = new sprឬ(new PointF(0f, 0f), new SizeF((float)form.ᜆ(), (float)form.ᜅ()), ((sprឬ)form.ᜊ()).ᜉ());
        spr᪵ page = new spr᪵();
        page.ᜀ((rz)__n956e6de7a9f35b6174829277().ᜀ().ᜊ());
        page.ᜁ((spr᠙)surface);
        // Unlike a clip page, this page is not pushed onto innerStack, so later drawing does not
        // go into it.
        VirtualPage.ᜁ((spr᠙)page);
    }

    public override void ᜀ(sprῒ item)
    {
        // With AlphaBlending false, which is the default, the item gets nothing.
        if (!alphaBlending)
        {
            return;
        }

        float fillOpacity = __n956e6de7a9f35b6174829277().ᜋ();
        ApplyInheritedFillAlpha(ref fillOpacity);
        item.ᜀ((sprᦷ)VirtualPage, fillOpacity, __n72e339a6c48df2d7f70e5ceb());
    }

    private void BuildShading(sprḦ clipPath, out ft shadingPath)
    {
        // shadingPath is always returned as null, whether the method returns early or not.
        shadingPath = null;
        sprᮾ gdiplusPath = (object)clipPath as sprᮾ;
        spr᷿ shading = gdiplusPath.ᜊ() as spr᷿;
        if (shading == null)
        {
            return;
        }

        // Each entry covers the ᜂ().ᜁ values accumulated since the previous entry, plus an extra
        // from the last subpath: its ᜄ() and ᜃ() when its ᜅ() is 32, or its ᜃ() otherwise.
        if (highQuality)
        {
            sprᶈ.ᜂ shadingEnumerate = new sprᶈ.ᜂ();
            double subPathOffsetWidth = 0;
            sprᾶ lastSubPath = null;

            foreach (sprᾶ subPath in clipPath.ᜀ().ᜐ())
            {
                // An entry is emitted only when the running total is positive, so a subpath that
                // contributes 0 is merged into the next one.
                if (subPathOffsetWidth > 0)
                {
                    if (lastSubPath.ᜅ() == 32)
                    {
                        subPathOffsetWidth += lastSubPath.ᜄ() + lastSubPath.ᜃ();
                    }
                    else
                    {
                        subPathOffsetWidth += lastSubPath.ᜃ();
                    }
                    shadingEnumerate.ᜀ((sprᶈ.ᜀ)null, (float)subPathOffsetWidth, (float)lastSubPath.ᜂ().ᜃ, -(float)lastSubPath.ᜂ().ᜄ);
                    subPathOffsetWidth = 0;
                }

                // Example: subpaths A and B with ᜂ().ᜁ of 10 and 5, and A has ᜅ() not 32 and ᜃ()
                // of 2. When B is reached, 10 + 2 = 12 is emitted, and then B's 5 starts the next
                // total.
                subPathOffsetWidth += subPath.ᜂ().ᜁ;
                lastSubPath = subPath;
            }

            // For the final subpath only ᜄ() is added when its ᜅ() is 32, not ᜄ() plus ᜃ() as
            // inside the loop.
            if (lastSubPath != null)
            {
                if (lastSubPath.ᜅ() == 32)
                {
                    subPathOffsetWidth += lastSubPath.ᜄ();
                }
                else
                {
                    subPathOffsetWidth += lastSubPath.ᜃ();
                }
                shadingEnumerate.ᜀ((sprᶈ.ᜀ)null, (float)subPathOffsetWidth, (float)lastSubPath.ᜂ().ᜃ, -(float)lastSubPath.ᜂ().ᜄ);
                subPathOffsetWidth = 0;
            }

            shading.ᜀ(shadingEnumerate.ᜃ());
        }

        // The shading is appended whether or not high quality added any entries to it.
        VirtualPage.ᜁ((spr᠙)shading);
    }

    #endregion

    public override void Dispose()
    {
        Log("Unimplemented method used {0}.");
        return;
    }
    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    static void Log(string message)
    {
    }
}
