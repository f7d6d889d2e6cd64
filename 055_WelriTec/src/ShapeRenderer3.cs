/// <summary>
/// Turns a drawing shape, or a whole group tree, into a GeometryNode tree and records a layout
/// entry for each rendered shape through the base class's RegisterLayout. RenderShapeCore finds the
/// topmost ancestor and renders down from it: RenderNode sends groups to RenderGroup, which
/// recurses into each child, and other shapes to RenderSingleShape. RenderSingleShape builds a
/// RenderState, turns the shape's path segments or frame into elements, and then BuildContent adds
/// fills, text-frame content and strokes. The state field is rebuilt for each single shape and
/// shared by all path helpers, which consume points from one point array through an index passed by
/// ref. Every generated point passes through state.ᜈ().ᜀ before it is stored.
/// </summary>
internal class ShapeRenderer3 : sprỾ
{
    /// <summary>
    /// Rebuilt by InitializeState for every non-group shape and read by every path, fill and stroke
    /// helper afterwards, so it is only valid while that one shape is being rendered.
    /// </summary>
    private RenderState state;
    private readonly LayoutHelper layoutHelper;
    /// <summary>
    /// The cursor the caller passed to RenderShapeCore; RenderNode swaps it in whenever the walk
    /// reaches the same shape again.
    /// </summary>
    private LayoutCursor rootCursor;
    /// <summary>
    /// When true, ApplyEffects takes its node from sprᠼ.ᜀ instead of passing lu.ᜀ's result to the
    /// state.
    /// </summary>
    private readonly bool useFallbackEffects;

    /// <summary>
    /// The owner is only handed to the LayoutHelper; warnings and the canvas cache go to the base
    /// class.
    /// </summary>
    internal ShapeRenderer3(spr᪹ owner, IWarningReporter warningReporter, System.Collections.Hashtable canvasCache, bool useFallbackEffects) : base(warningReporter, canvasCache)
    {
        layoutHelper = new LayoutHelper(owner);
        this.useFallbackEffects = useFallbackEffects;
    }

    /// <summary>
    /// Builds a one-off renderer with no owner, the shape document's canvas cache and fallback
    /// effects off, then renders through RenderShape so the layout entries are kept.
    /// </summary>
    internal static GeometryNode CreateRender(LayoutCursor cursor, IWarningReporter warningReporter)
    {
        DrawingShape shape = cursor.ᜁ();
        WelriTec.Document document = shape.Document;
        ShapeRenderer3 renderer = new ShapeRenderer3(null, warningReporter, document.CanvasCache, false);
        return renderer.RenderShape(cursor);
    }

    internal GeometryNode RenderShape(LayoutCursor cursor)
    {
        return RenderShapeCore(cursor, true);
    }

    /// <summary>
    /// Returns the GeometryNode registered for the cursor's shape. When LayoutBlock already holds
    /// one, it is returned without rendering anything. Otherwise rendering starts at the first
    /// ancestor for which ᝐ() is true, because the shape's own layout is produced as a side effect
    /// of rendering its parent chain. The result is then read back through LayoutBlock. With
    /// keepLayout false, the layout of that ancestor is unregistered after the result has been
    /// read.
    /// </summary>
    internal GeometryNode RenderShapeCore(LayoutCursor cursor, bool keepLayout)
    {
        DrawingShape shape = cursor.ᜁ();
        // Stored before anything else so that RenderNode can replace fresh cursors for this shape
        // with the caller's own cursor during the walk.
        rootCursor = cursor;
        if (shape.ᝑ())
        {
            return new GeometryNode();
        }
        GeometryNode cached = LayoutBlock(cursor, false);
        if (cached != null)
        {
            return cached;
        }
        while (!shape.ᝐ())
        {
            shape = (DrawingShape)shape.ParentObject;
        }
        // An ancestor gets a new cursor. When the shape itself qualifies, the caller's cursor is
        // passed so its settings apply from the start.
        RenderNode(shape != cursor.ᜁ() ? new LayoutCursor(shape) : cursor, RenderContext.ᜀ(), false);
        // RenderNode's return value is ignored: the result for the requested shape is whatever it
        // registered, which may be nested deep inside the ancestor's tree.
        GeometryNode result = LayoutBlock(cursor, false);
        if (!keepLayout)
        {
            base.UnregisterLayout(shape);
        }
        return result;
    }

    /// <summary>
    /// Dispatches on the shape type. Any type other than Group is treated as a single shape, so it
    /// must cast to ShapeObject2.
    /// </summary>
    private GeometryNode RenderNode(LayoutCursor cursor, RenderContext context, bool clip)
    {
        // Cursors created for children in RenderGroup are new objects. Swapping in rootCursor
        // makes the requested shape use, and register under, the caller's cursor.
        if (cursor.ᜁ() == rootCursor.ᜁ())
        {
            cursor = rootCursor;
        }
        if (cursor.ᜁ().dsl() == WelriTec.Fields.Shape.ShapeType.Group)
        {
            return RenderGroup(cursor, context, clip);
        }
        return RenderSingleShape(cursor, context, clip);
    }

    /// <summary>
    /// Renders every child of the group under a combined child transform, collects the children's
    /// wrap outlines, and registers one layout entry for the group itself. The group's outline is
    /// its own clip polygon when there is one, otherwise an outline combined from the children's
    /// wrap data.
    /// </summary>
    private GeometryNode RenderGroup(LayoutCursor cursor, RenderContext context, bool clipChildren)
    {
        ParentShape group = (ParentShape)cursor.ᜁ();
        System.Drawing.SizeF size;
        // An empty size on the cursor falls back to the group's own value from ᝣ().
        if (cursor.ᜇ().IsEmpty)
        {
            size = group.ᝣ();
        }
        else
        {
            size = cursor.ᜇ();
        }
        TransformMatrix childTransform = cb.ᜀ((DrawingShape)group, size, false);
        // The parent context's transform is appended, so each nesting level stacks on top of the
        // transforms of its ancestors.
        childTransform.ᜀ(context.ᜂ(), System.Drawing.Drawing2D.MatrixOrder.Append);
        TransformMatrix rotatedTransform = cb.ᜀ((DrawingShape)group, size, true);
        rotatedTransform.ᜀ(context.ᜂ(), System.Drawing.Drawing2D.MatrixOrder.Append);
        System.Drawing.SizeF scale = cb.ᜀ((DrawingShape)group, context.ᜃ(), context.ᜁ());
        float scaleX = scale.Width;
        float scaleY = scale.Height;
        // The size is divided by the group's dtg() and ឍ() values and multiplied by the scale from
        // cb.ᜀ. For example, a width of 200, a dtg() of 100 and a scaleX of 1.5 give a child
        // context width of 3.
        float scaledWidth = (float)(size.Width / group.dtg()) * scaleX;
        float scaledHeight = (float)(size.Height / group.ឍ()) * scaleY;
        // Rotation accumulates down the tree: the group's dte() is added to the rotation already
        // in the parent context.
        float rotation = (float)(group.dte() + context.ᜄ());
        bool clip = cursor.ᜀ();
        LayoutInfo wrapInfo = new LayoutInfo();
        GeometryNode node = new GeometryNode();
        System.Drawing.PointF[] clipPoints = GetGroupClipPoints(group, size, clip, rotation);
        foreach (DrawingShape child in group.ᝰ())
        {
            // A child whose dsy() is zero takes the group's nonzero value before it is rendered. A
            // child with its own nonzero value keeps it.
            if (group.dsy() != 0 && child.dsy() == 0)
            {
                child.ᜀ(group.dsy());
            }
            LayoutCursor childCursor = new LayoutCursor(child);
            // Children are told to clip only when the group has no clip polygon of its own and
            // either this group clips or an outer caller asked for clipping.
            GeometryNode childNode = RenderNode(childCursor, new RenderContext(childTransform, scaledWidth, scaledHeight, rotation), clipPoints == null && (clipChildren || clip));
            // The child's recursive call has already registered its layout, so it can be read back
            // here straight away to get its wrap data.
            GeometryNode childLayout = LayoutBlock(childCursor, false);
            sprᬂ childWrap = childCursor.ᜃ();
            if (childWrap != null)
            {
                // The wrap object is given data from the child's layout block before being merged
                // into the group's wrap info.
                childWrap.ᜀ(childLayout.ᜀ());
                wrapInfo.ᜂ(childWrap);
            }
            ((ElementCollection)node).ᜁ((IGraphicsNode)childNode);
        }
        LayoutState2 layoutState = new LayoutState2(node);
        layoutState.ᜀ(cursor);
        sprᬂ outline;
        if (clipPoints != null)
        {
            outline = new sprᬂ(clipPoints);
        }
        else
        {
            outline = sprἻ.ᜁ(wrapInfo);
        }
        layoutState.ᜀ(outline);
        base.RegisterLayout(cursor.ᜁ(), layoutState);
        return node;
    }

    /// <summary>
    /// Returns null unless clipping is requested and the group supplies points through ᝥ(). The
    /// returned points are transformed in place: scaled by size/21600 on each axis, then rotated
    /// about the centre of the size. For example, with a size of 200x100 and no rotation, the point
    /// (10800, 21600) becomes (100, 100).
    /// </summary>
    private static System.Drawing.PointF[] GetGroupClipPoints(ParentShape group, System.Drawing.SizeF size, bool clip, float rotation)
    {
        System.Drawing.PointF[] points = clip ? group.ᝥ() : null;
        if (points != null)
        {
            TransformMatrix matrix = new TransformMatrix();
            matrix.ᜁ(size.Width / 21600f, size.Height / 21600f);
            matrix.ᜀ(rotation, new System.Drawing.PointF(size.Width / 2f, size.Height / 2f), System.Drawing.Drawing2D.MatrixOrder.Append);
            matrix.ᜀ(points);
        }
        return points;
    }

    /// <summary>
    /// Renders one non-group shape. It first builds the render state, then produces its elements
    /// either from a frame (when ShapeMath.ᜀ is true) or from the path segments. It wraps them in a
    /// node translated by the state's offset, applies optional effects and wireframe, adds the
    /// content, and registers the layout.
    /// </summary>
    private GeometryNode RenderSingleShape(LayoutCursor cursor, RenderContext context, bool clip)
    {
        ShapeObject2 shape = (ShapeObject2)cursor.ᜁ();
        EnsureShapeProperties(shape);
        InitializeState(cursor, shape, context);
        if (ShapeMath.ᜀ(shape))
        {
            // A visible line gives a four-stroke frame built from the line weight. Otherwise the
            // text frame's individual borders are drawn. Both cases then get the fill rectangle.
            if (shape.GetLineVisible())
            {
                AddLineFrame();
            }
            else
            {
                AddBorders(cursor);
            }
            AddFillRectangle(shape);
        }
        else
        {
            // With no segment array there is nothing to draw. An empty node is still registered so
            // that LayoutBlock finds an entry for this shape.
            if (state.ᜋ() == null)
            {
                LayoutState2 emptyState = new LayoutState2(new GeometryNode());
                emptyState.ᜀ(cursor);
                base.RegisterLayout(cursor.ᜁ(), emptyState);
                return emptyState.ᜀ();
            }
            // One point index is shared across all segments, so each segment starts reading where
            // the previous one stopped.
            int pointIndex = 0;
            for (int i = 0; i < state.ᜋ().Length; i++)
            {
                spr᩶ segment = state.ᜋ()[i];
                ProcessPathSegment(segment, ref pointIndex);
            }
        }
        GeometryNode node = new GeometryNode();
        // The translation-only matrix (1,0,0,1,dx,dy) takes its offset from ᜈ() for shapes not
        // owned by a ParentShape and from ᜐ() for group members.
        if (!(shape.Owner is ParentShape))
        {
            node.ᜀ(new TransformMatrix(1f, 0f, 0f, 1f, state.ᜈ().ᜀ().X, state.ᜈ().ᜀ().Y));
        }
        else
        {
            node.ᜀ(new TransformMatrix(1f, 0f, 0f, 1f, state.ᜐ().ᜀ().X, state.ᜐ().ᜀ().Y));
        }
        if (state.ᜉ().GetShapeAnchor().ᜃ())
        {
            node = ApplyEffects(node);
        }
        if (shape.GetIsGroupChild())
        {
            ApplyWireframe(shape);
        }
        LayoutState2 layoutState = new LayoutState2(node);
        // BuildContent must run before the layout is registered, because it sets the wrap outline
        // on layoutState.
        BuildContent(cursor, context, layoutState, clip);
        layoutState.ᜀ(cursor);
        base.RegisterLayout(cursor.ᜁ(), layoutState);
        return node;
    }

    /// <summary>
    /// Creates the RenderState for the shape. When shape effects apply, it first sets the cursor
    /// size. A positive ᜁ() is treated as a percentage of cursor.ᜅ(): 50 with a cursor value of 400
    /// gives a width of 200. Otherwise dsq() is used. The height always comes from ន().
    /// </summary>
    private void InitializeState(LayoutCursor cursor, ShapeObject2 shape, RenderContext context)
    {
        if (shape.GetShapeEffects().ᜀ())
        {
            System.Drawing.SizeF size;
            if (shape.GetShapeEffects().ᜁ() > 0d)
            {
                size = new System.Drawing.SizeF((float)((float)(shape.GetShapeEffects().ᜁ() * 0.01f) * cursor.ᜅ()), (float)shape.ន());
            }
            else
            {
                size = new System.Drawing.SizeF((float)shape.dsq(), (float)shape.ន());
            }
            cursor.ᜀ(size);
        }
        state = new RenderState(cursor, context, brh);
        if (shape.ᝢ() && shape.GetIsHidden() && !layoutHelper.ᜀ())
        {
            // The helper's result changes the cursor, and the state built just before was made
            // from the old cursor. It is therefore constructed again so that every later step sees
            // the updated cursor.
            cursor.ᜀ(layoutHelper.ᜁ(state));
            state = new RenderState(cursor, context, brh);
        }
    }

    /// <summary>
    /// Without fallback, the node is returned unchanged and lu.ᜀ's result is handed to the state.
    /// With fallback, the node is replaced by sprᠼ.ᜀ's result and the state receives null.
    /// </summary>
    private GeometryNode ApplyEffects(GeometryNode node)
    {
        GeometryNode effectNode = null;
        if (!useFallbackEffects)
        {
            effectNode = lu.ᜀ(state);
        }
        else
        {
            node = sprᠼ.ᜀ(state);
        }
        state.ᜀ(effectNode);
        return node;
    }

    /// <summary>
    /// Only the Wireframe render mode replaces the state's element collection. It replaces it with
    /// a wireframe built from the current elements and the shape's shadow flag.
    /// </summary>
    private void ApplyWireframe(ShapeObject2 shape)
    {
        if (shape.GetThreeDRenderMode() == WelriTec.Fields.Shape.ThreeDRenderMode.Wireframe)
        {
            sprṙ wireframe = new sprṙ(state);
            state.ᜀ(wireframe.ᜀ(state.ᜏ(), shape.GetIsShadowed()));
        }
    }

    private void EnsureShapeProperties(ShapeObject2 shape)
    {
        shape.GetIsLayoutInCell();
        if (shape.GetIsGroupChild())
        {
            shape.GetThreeDRenderMode();
        }
    }

    /// <summary>
    /// Adds the shape's elements to the layout node in a fixed order: fills first, then text-frame
    /// content, then strokes, so strokes are added after everything they outline. It also sets the
    /// wrap outline: an explicit wrap polygon wins, then a WrapShape outline, otherwise null. When
    /// the state has no element collection, only the layout helper and group-child steps run.
    /// </summary>
    private void BuildContent(LayoutCursor cursor, RenderContext context, LayoutState2 layoutState, bool allowWrap)
    {
        GeometryNode target = layoutState.ᜀ();
        ShapeObject2 shape = (ShapeObject2)cursor.ᜁ();
        if (state.ᜏ() != null)
        {
            sprẒ builder = new sprẒ();
            int elementCount = ((ElementCollection)state.ᜏ()).ᜋ();
            if (shape.GetShapeEffects().ᜀ())
            {
                // With shape effects, content goes into an extra child node so that the horizontal
                // alignment translation affects only this content, not the parent's transform.
                GeometryNode alignedNode = new GeometryNode();
                ((ElementCollection)target).ᜁ((IGraphicsNode)alignedNode);
                target = alignedNode;
                WelriTec.ShapeHorizontalAlignment alignment = shape.GetShapeEffects().ᜃ();
                System.Drawing.SizeF size = cursor.ᜇ();
                AlignNode(alignment, size.Width, cursor.ᜅ(), alignedNode);
            }
            System.Drawing.PointF[] wrapPolygon = GetWrapPolygon(shape);
            WrapShape wrap = null;
            // A WrapShape is only collected when the shape has no explicit polygon and wrapping is
            // allowed either by the caller or by the cursor's own flag.
            if (wrapPolygon == null && (allowWrap || cursor.ᜀ()))
            {
                wrap = new WrapShape(brh);
            }
            AddFillElements(target, elementCount, builder, wrap);
            AddTextFrameContent(target, shape, context, wrap);
            AddStrokeElements(target, elementCount, builder, wrap);
            layoutState.ᜀ(wrapPolygon != null ? new sprᬂ(wrapPolygon, true) : wrap != null ? wrap.Outline() : null);
        }
        layoutHelper.ᜀ(state, target);
        // This extra node is only added for members of a shape group, and only when
        // ArgumentChecker.ᜋ accepts ᝬ().
        if (shape.ParentObject != null && shape.ParentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup && ArgumentChecker.ᜋ(shape.ᝬ()))
        {
            target.ᜀ(new sprᱠ(shape.ᝏ(), shape.ᝬ()));
        }
    }

    /// <summary>
    /// Returns the shape's ᝥ() points after transforming them in place through the state, or null
    /// when the shape has none. The transformed array is also what BuildContent stores as the wrap
    /// polygon.
    /// </summary>
    private System.Drawing.PointF[] GetWrapPolygon(DrawingShape shape)
    {
        System.Drawing.PointF[] points = null;
        if (shape.ᝥ() != null)
        {
            points = shape.ᝥ();
            state.ᜈ().ᜀ(points, false);
        }
        return points;
    }

    /// <summary>
    /// Shifts the node horizontally inside the available width, creating an identity transform
    /// first if the node has none. With availableWidth 400 and width 200, Center moves it by 100
    /// and Right by 200. Any other alignment leaves it in place.
    /// </summary>
    private static void AlignNode(WelriTec.ShapeHorizontalAlignment alignment, float width, float availableWidth, GeometryNode node)
    {
        if (TransformMatrix.ᜁ(node.ᜀ(), (TransformMatrix)null))
        {
            node.ᜀ(new TransformMatrix());
        }
        switch (alignment)
        {
            case WelriTec.ShapeHorizontalAlignment.Center:
                node.ᜀ().ᜀ((availableWidth - width) * 0.5f, 0f, System.Drawing.Drawing2D.MatrixOrder.Append);
                break;
            case WelriTec.ShapeHorizontalAlignment.Right:
                node.ᜀ().ᜀ(availableWidth - width, 0f, System.Drawing.Drawing2D.MatrixOrder.Append);
                break;
        }
    }

    /// <summary>
    /// Adds a fill copy of every element whose ᜈ() is set, building it through the builder with the
    /// flags (false, true). Elements without one are skipped entirely, including for wrapping.
    /// </summary>
    private void AddFillElements(GeometryNode target, int elementCount, sprẒ builder, WrapShape wrap)
    {
        for (int i = 0; i < elementCount; i++)
        {
            ShapeElement element = (ShapeElement)((ElementCollection)state.ᜏ()).ᜀ(i);
            if (element.ᜈ() == null)
            {
                continue;
            }
            // The gradient receives the element's bounds only when dte() is nonzero and the shape
            // is not behind the document and neither ᝉ() nor ឃ() holds. In every other case the
            // gradient is used as it is.
            if (element.ᜈ() is __nc6b4c5b463fa30e982c8b70d gradientFill
                && state.ᜉ().dte() != 0d
                && !state.ᜉ().GetIsBehindDocument()
                && !state.ᜉ().ᝉ()
                && !state.ᜉ().ឃ())
            {
                BoundsCalculator calculator = new BoundsCalculator();
                gradientFill.ᜀ(calculator.ᜁ((IGraphicsNode)element));
            }
            ShapeElement fillElement = builder.ᜀ(element, false, true);
            ((ElementCollection)target).ᜁ((IGraphicsNode)fillElement);
            if (wrap != null)
            {
                wrap.SetFillItem(fillElement);
            }
        }
    }

    /// <summary>
    /// Does nothing unless the shape has text-frame content. Otherwise it adds a node, transformed
    /// by cb.ᜀ for this shape and context, that holds one embedded element built from the frame's
    /// data. The same data is passed to the wrap so that wrapping can follow the image.
    /// </summary>
    private void AddTextFrameContent(GeometryNode target, ShapeObject2 shape, RenderContext context, WrapShape wrap)
    {
        if (!shape.HasTextFrameContent())
        {
            return;
        }
        GeometryNode frameNode = new GeometryNode();
        frameNode.ᜀ(cb.ᜀ((DrawingShape)shape, context));
        spr᫋ textFrame = shape.GetTextFrame();
        byte[] data;
        if (UsesShapeDrawing(shape))
        {
            data = GetShapeDrawingData(shape);
        }
        else
        {
            data = ShapeMath.ᜁ(textFrame);
        }
        EmbeddedObjectElement element = new EmbeddedObjectElement(System.Drawing.PointF.Empty, state.ᜌ(), data, textFrame.ᜃ(), CreateFrameFill(textFrame));
        ApplyBackColor(shape, element);
        ((ElementCollection)frameNode).ᜁ((IGraphicsNode)element);
        ((ElementCollection)target).ᜁ((IGraphicsNode)frameNode);
        if (wrap != null)
        {
            wrap.SetImageFill(data, element.ᜂ());
        }
    }

    private static bool UsesShapeDrawing(ShapeObject2 shape)
    {
        return false;
    }

    private static byte[] GetShapeDrawingData(ShapeObject2 shape)
    {
        if (shape.GetShapeDrawing() == null)
        {
            return null;
        }
        return shape.GetShapeDrawing().ᜁ();
    }

    /// <summary>
    /// Sets a fill array with one solid fill in the shape's back colour, or an empty array when the
    /// back colour is Color.Empty.
    /// </summary>
    private static void ApplyBackColor(ShapeObject2 shape, EmbeddedObjectElement element)
    {
        System.Collections.ArrayList fills = new System.Collections.ArrayList();
        if (shape.GetBackColor() != System.Drawing.Color.Empty)
        {
            fills.Add(new sprᨪ(ColorKind.ᜀ(shape.GetBackColor())));
        }
        sprὊ[] fillArray = new sprὊ[fills.Count];
        fills.CopyTo(fillArray);
        element.ᜀ(fillArray);
    }

    /// <summary>
    /// No fill object is made unless the frame's hxf() is true. In that case the fill uses the
    /// frame colour from ᜋ() and the value 10.
    /// </summary>
    private static sprᮩ CreateFrameFill(spr᫋ textFrame)
    {
        if (!textFrame.hxf())
        {
            return null;
        }
        return new sprᮩ(ColorKind.ᜀ(textFrame.ᜋ()), 10);
    }

    /// <summary>
    /// For every element with a stroke (ᜀ() set), it registers the element with the wrap and adds
    /// its line endings. It then adds each stroke piece from sprᜓ.ᜃ, built with the flags (true,
    /// false), which are the reverse of the fill pass.
    /// </summary>
    private void AddStrokeElements(GeometryNode target, int elementCount, sprẒ builder, WrapShape wrap)
    {
        for (int i = 0; i < elementCount; i++)
        {
            ShapeElement element = (ShapeElement)((ElementCollection)state.ᜏ()).ᜀ(i);
            if (element.ᜀ() == null)
            {
                continue;
            }
            if (wrap != null)
            {
                wrap.SetStrokeItem(element);
            }
            // The endings come back as a pair; each half is added only if it has children, and a
            // null result adds neither.
            ShapeElement[] lineEndings = LineEndingPainter.ᜁ(element, state.ᜉ().GetLineFormat().ᜎ());
            if (lineEndings != null)
            {
                if (((ElementCollection)lineEndings[0]).ᜋ() > 0)
                {
                    ((ElementCollection)target).ᜁ((IGraphicsNode)lineEndings[0]);
                }
                if (((ElementCollection)lineEndings[1]).ᜋ() > 0)
                {
                    ((ElementCollection)target).ᜁ((IGraphicsNode)lineEndings[1]);
                }
            }
            ShapeElement[] strokes = sprᜓ.ᜃ(element);
            for (int j = 0; j < strokes.Length; j++)
            {
                ((ElementCollection)target).ᜁ((IGraphicsNode)builder.ᜀ(strokes[j], true, false));
            }
        }
    }

    /// <summary>
    /// Appends a closed rectangle covering the shape's ព() size to the element collection, but only
    /// when the state has a fill. The corners are transformed through the state before the polygon
    /// is built.
    /// </summary>
    private void AddFillRectangle(ShapeObject2 shape)
    {
        if (state.ᜎ() == null)
        {
            return;
        }
        System.Drawing.PointF[] points = new System.Drawing.PointF[4];
        points[0] = System.Drawing.PointF.Empty;
        points[1] = new System.Drawing.PointF((float)shape.ព().Width, 0f);
        points[2] = new System.Drawing.PointF(shape.ព().Width, (float)shape.ព().Height);
        points[3] = new System.Drawing.PointF(0f, (float)shape.ព().Height);
        state.ᜈ().ᜀ(points, false);
        ShapeElement element = new ShapeElement((CurveProfile)null);
        element.ᜀ(state.ᜎ());
        ((ElementCollection)element).ᜁ((IGraphicsNode)sprṸ.ᜁ(points, true));
        ((ElementCollection)state.ᜏ()).ᜁ((IGraphicsNode)element);
    }

    /// <summary>
    /// Draws the outline as four separate strokes, top, right, bottom and left, each offset by half
    /// the line weight. The weight is divided by the state's scale on each axis so that it keeps
    /// its size after scaling.
    /// </summary>
    private void AddLineFrame()
    {
        double lineWeight = state.ᜉ().GetLineWeight();
        System.Drawing.PointF scale = state.ᜈ().ᜁ();
        float top = (float)(lineWeight / scale.Y);
        float bottom = (float)(lineWeight / scale.Y);
        float left = (float)(lineWeight / scale.X);
        float right = (float)(lineWeight / scale.X);
        System.Drawing.PointF[] points = GetLineFramePoints(state.ᜉ().ព(), top, right, bottom, left);
        state.ᜈ().ᜀ(points, false);
        sprἽ.ᜀ(state, points[0], points[1]);
        sprἽ.ᜀ(state, points[2], points[3]);
        sprἽ.ᜀ(state, points[4], points[5]);
        sprἽ.ᜀ(state, points[6], points[7]);
    }

    /// <summary>
    /// Draws the text frame's four borders around the shape. A side whose cursor flag is set gets
    /// width zero, so it does not push the box outward.
    /// </summary>
    private void AddBorders(LayoutCursor cursor)
    {
        sprṵ borders = state.ᜉ().GetTextFrame().ᜊ();
        BorderEdge top = borders.ᜁ(WelriTec.Fields.Shape.BorderType.Top);
        BorderEdge left = borders.ᜁ(WelriTec.Fields.Shape.BorderType.Left);
        BorderEdge right = borders.ᜁ(WelriTec.Fields.Shape.BorderType.Right);
        BorderEdge bottom = borders.ᜁ(WelriTec.Fields.Shape.BorderType.Bottom);
        System.Drawing.PointF scale = state.ᜈ().ᜁ();
        float topWidth = cursor.ᜈ() ? 0f : top.hpp() / scale.Y;
        float bottomWidth = cursor.ᜄ() ? 0f : bottom.hpp() / scale.Y;
        float leftWidth = cursor.ᜆ() ? 0f : left.hpp() / scale.X;
        float rightWidth = cursor.ᜋ() ? 0f : right.hpp() / scale.X;
        System.Drawing.PointF[] corners = new System.Drawing.PointF[2];
        // The box grows outward by each border width: with a size of 100x50 and every width 2, the
        // corners are (-2,-2) and (102,52), before they are transformed.
        corners[0] = new System.Drawing.PointF(-leftWidth, -topWidth);
        float cornerX = state.ᜉ().ព().Width + rightWidth;
        corners[1] = new System.Drawing.PointF(cornerX, state.ᜉ().ព().Height + bottomWidth);
        state.ᜈ().ᜀ(corners, false);
        // The rectangle is measured from the transformed corners, so its size is in the same space
        // as the rest of the path.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(corners[0], new System.Drawing.SizeF(corners[1].X - corners[0].X, corners[1].Y - corners[0].Y));
        sprṆ grid = new sprṆ(WelriTec.Fields.Shape.Ps.BorderGridType.Page);
        grid.ᜄ();
        grid.ᜁ(bounds, left, right, top, bottom);
        grid.ᜀ(state.ᜏ());
    }

    /// <summary>
    /// Returns four point pairs in the order top, right, bottom, left. The horizontal edges run
    /// past the corners by the full side widths, while the vertical edges sit half a width outside.
    /// For example, a size of 100x50 with every width 2 gives a top edge from (-2,-1) to (102,-1)
    /// and a right edge from (101,0) to (101,50).
    /// </summary>
    private static System.Drawing.PointF[] GetLineFramePoints(System.Drawing.Size size, float top, float right, float bottom, float left)
    {
        float halfTop = top * 0.5f;
        float halfLeft = left * 0.5f;
        float halfRight = right * 0.5f;
        float halfBottom = bottom * 0.5f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[8];
        points[0] = new System.Drawing.PointF(-left, -halfTop);
        points[1] = new System.Drawing.PointF(size.Width + right, -halfTop);
        points[2] = new System.Drawing.PointF(size.Width + halfRight, 0f);
        points[3] = new System.Drawing.PointF(size.Width + halfRight, (float)size.Height);
        points[4] = new System.Drawing.PointF(-left, size.Height + halfBottom);
        points[5] = new System.Drawing.PointF(size.Width + right, size.Height + halfBottom);
        points[6] = new System.Drawing.PointF(-halfLeft, 0f);
        points[7] = new System.Drawing.PointF(-halfLeft, (float)size.Height);
        return points;
    }

    /// <summary>
    /// Applies one path command and advances the shared point index by exactly the points that
    /// command reads. MoveTo and FillColor each advance it by one, and the listed escape and colour
    /// types are skipped without consuming anything. Any value not listed throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void ProcessPathSegment(spr᩶ segment, ref int index)
    {
        WelriTec.Fields.Shape.PathType pathType = segment.ᜀ();
        switch (pathType)
        {
            case WelriTec.Fields.Shape.PathType.Unknown:
            case WelriTec.Fields.Shape.PathType.EscapeBase:
            case WelriTec.Fields.Shape.PathType.QuadraticBezier:
            case WelriTec.Fields.Shape.PathType.EscapeAutoLine:
            case WelriTec.Fields.Shape.PathType.EscapeAutoCurve:
            case WelriTec.Fields.Shape.PathType.EscapeCornerLine:
            case WelriTec.Fields.Shape.PathType.EscapeCornerCurve:
            case WelriTec.Fields.Shape.PathType.EscapeSmoothLine:
            case WelriTec.Fields.Shape.PathType.EscapeSmoothCurve:
            case WelriTec.Fields.Shape.PathType.EscapeSymmetricLine:
            case WelriTec.Fields.Shape.PathType.EscapeSymmetricCurve:
            case WelriTec.Fields.Shape.PathType.EscapeFreeForm:
            case WelriTec.Fields.Shape.PathType.LineColor:
                break;
            case WelriTec.Fields.Shape.PathType.LineTo:
                index = AddLines(segment, index);
                break;
            case WelriTec.Fields.Shape.PathType.CurveTo:
                index = AddCurves(segment, index, false);
                break;
            case WelriTec.Fields.Shape.PathType.MoveTo:
                state.esw();
                state.ᜀ(state.ᜆ()[index]);
                state.ᜀ(true);
                index = index + 1;
                break;
            case WelriTec.Fields.Shape.PathType.Close:
                ClosePath();
                break;
            case WelriTec.Fields.Shape.PathType.End:
                state.esv();
                break;
            case WelriTec.Fields.Shape.PathType.AngleEllipseTo:
                // The arc-style "To" commands clear the node that AddLines records, so a later
                // LineTo starts a new polyline. They pass esy() so that the arc can be joined to
                // the earlier point by a line.
                state.ᜀ((IGraphicsNode)null);
                index = AddAngleEllipses(segment, index, state.esy());
                break;
            case WelriTec.Fields.Shape.PathType.AngleEllipse:
                state.esw();
                index = AddAngleEllipses(segment, index, false);
                break;
            case WelriTec.Fields.Shape.PathType.ArcTo:
                state.ᜀ((IGraphicsNode)null);
                index = AddArcs(segment, index, false, state.esy());
                break;
            case WelriTec.Fields.Shape.PathType.Arc:
                state.esw();
                index = AddArcs(segment, index, false, false);
                break;
            case WelriTec.Fields.Shape.PathType.ClockwiseArcTo:
                state.ᜀ((IGraphicsNode)null);
                index = AddArcs(segment, index, true, state.esy());
                break;
            case WelriTec.Fields.Shape.PathType.ClockwiseArc:
                state.esw();
                index = AddArcs(segment, index, true, false);
                break;
            case WelriTec.Fields.Shape.PathType.EllipticalQuadrantX:
                state.ᜀ((IGraphicsNode)null);
                index = AddEllipticalQuadrants(segment, index, true);
                break;
            case WelriTec.Fields.Shape.PathType.EllipticalQuadrantY:
                state.ᜀ((IGraphicsNode)null);
                index = AddEllipticalQuadrants(segment, index, false);
                break;
            case WelriTec.Fields.Shape.PathType.NoFill:
                state.ᜊ().ᜀ((BrushData)null);
                break;
            case WelriTec.Fields.Shape.PathType.NoLine:
                state.ᜊ().ᜀ((CurveProfile)null);
                break;
            case WelriTec.Fields.Shape.PathType.FillColor:
                // The point slot for this command is skipped without being read, and the state's
                // fill is put back on the current element.
                index = index + 1;
                state.ᜊ().ᜀ(state.ᜎ());
                break;
            default:
                throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("▱⧯䫫⅋❩⓶ず▯☉", 6));
        }
    }

    /// <summary>
    /// Adds one quarter-ellipse for each of segment.ᜅ() passes, consuming one point per pass. The
    /// horizontal-first flag alternates between quarters, so consecutive quarters turn in
    /// alternating directions.
    /// </summary>
    private int AddEllipticalQuadrants(spr᩶ segment, int index, bool horizontalFirst)
    {
        for (int i = 0; i < segment.ᜅ(); i++)
        {
            AddBezierSegments(CreateQuadrant(ref index, horizontalFirst));
            horizontalFirst = !horizontalFirst;
        }
        state.ᜀ(false);
        return index;
    }

    /// <summary>
    /// Builds the quarter ellipse that joins esx() to the next point and records that point through
    /// state.ᜀ. Its bounding box is twice the distance between the two points on each axis, placed
    /// so that the ellipse centre lies on one of the points' shared corner. For example, with esx()
    /// at (0,0), the next point at (10,20) and horizontal first, width is 10 and height is 20. The
    /// origin is (-10,0), the size is 20x40, and the angles are start 270 and sweep 90.
    /// </summary>
    private BezierSegment2[] CreateQuadrant(ref int index, bool horizontalFirst)
    {
        System.Drawing.PointF[] points = new System.Drawing.PointF[2];
        points[0] = state.esx();
        points[1] = state.ᜆ()[index];
        state.ᜀ(state.ᜆ()[index]);
        index = index + 1;
        float width = System.Math.Abs(points[1].X - points[0].X);
        float height = System.Math.Abs(points[1].Y - points[0].Y);
        System.Drawing.PointF origin;
        if (horizontalFirst)
        {
            origin = new System.Drawing.PointF(points[0].X - width, points[1].Y - height);
        }
        else
        {
            origin = new System.Drawing.PointF(points[1].X - width, points[0].Y - height);
        }
        System.Drawing.SizeF size = new System.Drawing.SizeF(width * 2f, height * 2f);
        double startAngle;
        double sweepAngle;
        // The four branches follow the direction from the first point to the second. When the X or
        // Y values are equal, the code falls through to the final branch.
        if (points[0].X < points[1].X && points[0].Y < points[1].Y)
        {
            if (horizontalFirst)
            {
                startAngle = 270d;
                sweepAngle = 90d;
            }
            else
            {
                startAngle = 180d;
                sweepAngle = -90d;
            }
        }
        else if (points[0].X < points[1].X && points[0].Y > points[1].Y)
        {
            if (horizontalFirst)
            {
                startAngle = 90d;
                sweepAngle = -90d;
            }
            else
            {
                startAngle = 180d;
                sweepAngle = 90d;
            }
        }
        else if (points[0].X > points[1].X && points[0].Y > points[1].Y)
        {
            if (horizontalFirst)
            {
                startAngle = 90d;
                sweepAngle = 90d;
            }
            else
            {
                startAngle = 0d;
                sweepAngle = -90d;
            }
        }
        else
        {
            if (horizontalFirst)
            {
                startAngle = 270d;
                sweepAngle = -90d;
            }
            else
            {
                startAngle = 0d;
                sweepAngle = 90d;
            }
        }
        ArcGeometry arc = new ArcGeometry();
        arc.ᜀ(origin);
        arc.ᜀ(size);
        arc.ᜃ(startAngle);
        arc.ᜂ(sweepAngle);
        return CreateBezierSegments(arc);
    }

    /// <summary>
    /// Appends the next segment.ᜅ() points to a polyline, transforming each through the state. If
    /// state.esz() is already a BorderElement, that element is extended, so consecutive LineTo
    /// commands form one polyline.
    /// </summary>
    private int AddLines(spr᩶ segment, int index)
    {
        System.Drawing.PointF[] points = new System.Drawing.PointF[1];
        points[0] = System.Drawing.PointF.Empty;
        BorderElement line = state.esz() as BorderElement;
        if (line == null)
        {
            line = new BorderElement();
            ((ElementCollection)state.ᜅ()).ᜁ((IGraphicsNode)line);
            state.ᜀ((IGraphicsNode)line);
            // A new polyline starts with the esx() point only when esy() is true. Otherwise its
            // first stored point is the first target point.
            if (state.esy())
            {
                points[0] = state.esx();
                state.ᜈ().ᜀ(points, false);
                line.ᜀ().Add(points[0]);
            }
        }
        int count = segment.ᜅ();
        for (int i = 0; i < count; i++)
        {
            state.ᜀ(state.ᜆ()[index]);
            points[0] = state.esx();
            state.ᜈ().ᜀ(points, false);
            line.ᜀ().Add(points[0]);
            index++;
        }
        return index;
    }

    /// <summary>
    /// Consumes four points per arc, so a segment.ᜅ() of 8 gives two arcs reading eight points.
    /// Only the first arc may be joined to the earlier point by a line.
    /// </summary>
    private int AddArcs(spr᩶ segment, int index, bool clockwise, bool connectToStart)
    {
        int count = segment.ᜅ() / 4;
        for (int i = 0; i < count; i++)
        {
            BezierSegment2[] segments = CreateArc(ref index, clockwise);
            if (connectToStart)
            {
                ConnectToStart(segments);
                connectToStart = false;
            }
            AddBezierSegments(segments);
        }
        state.ᜀ(false);
        return index;
    }

    /// <summary>
    /// Adds a straight line from esx() to the arc's first point. It does this only when the path
    /// collection is still empty and the two points differ, which avoids a zero-length line. The
    /// esx() point is transformed here because the arc points were already transformed in
    /// CreateBezierSegments.
    /// </summary>
    private void ConnectToStart(BezierSegment2[] segments)
    {
        if (((ElementCollection)state.ᜅ()).ᜋ() != 0)
        {
            return;
        }
        System.Drawing.PointF start = segments[0].ᜂ();
        if (start.X == state.esx().X && start.Y == state.esx().Y)
        {
            return;
        }
        System.Drawing.PointF[] points = new System.Drawing.PointF[1];
        points[0] = state.esx();
        state.ᜈ().ᜀ(points, false);
        BorderElement line = new BorderElement();
        line.ᜀ().Add(points[0]);
        line.ᜀ().Add(start);
        ((ElementCollection)state.ᜅ()).ᜁ((IGraphicsNode)line);
    }

    private void AddBezierSegments(BezierSegment2[] segments)
    {
        for (int i = 0; i < segments.Length; i++)
        {
            CubicBezierCommand command = new CubicBezierCommand();
            command.ᜀ(segments[i]);
            ((ElementCollection)state.ᜅ()).ᜁ((IGraphicsNode)command);
        }
    }

    /// <summary>
    /// Consumes three points per ellipse (centre, radius and angles), so segment.ᜅ() is divided by
    /// three. Only the first ellipse may be joined to the earlier point.
    /// </summary>
    private int AddAngleEllipses(spr᩶ segment, int index, bool connectToStart)
    {
        int count = segment.ᜅ() / 3;
        for (int i = 0; i < count; i++)
        {
            BezierSegment2[] segments = CreateAngleEllipse(ref index);
            if (connectToStart)
            {
                ConnectToStart(segments);
                connectToStart = false;
            }
            AddBezierSegments(segments);
        }
        state.ᜀ(false);
        return index;
    }

    private BezierSegment2[] CreateAngleEllipse(ref int index)
    {
        System.Drawing.PointF center = state.ᜆ()[index];
        index = index + 1;
        System.Drawing.PointF radius = state.ᜆ()[index];
        index = index + 1;
        System.Drawing.PointF angles = state.ᜆ()[index];
        index = index + 1;
        // Both angles are divided by 65536, the start is measured back from 360, and the sweep is
        // negated. For example, a stored X of 5898240 gives a start of 270.
        double startAngle = 360f - angles.X / 65536f;
        double sweepAngle = -angles.Y / 65536f;
        ArcGeometry arc = new ArcGeometry();
        arc.ᜃ(startAngle);
        arc.ᜂ(sweepAngle);
        arc.ᜀ(new System.Drawing.SizeF(radius.X * 2f, radius.Y * 2f));
        arc.ᜀ(new System.Drawing.PointF(center.X - radius.X, center.Y - radius.Y));
        return CreateBezierSegments(arc);
    }

    /// <summary>
    /// Reads three points per curve and uses esx() as the first control point, then advances the
    /// index by 3. The end point is recorded through state.ᜀ, so the next curve starts where this
    /// one ended. When relative is true, the three points are offset by esx() first.
    /// </summary>
    private int AddCurves(spr᩶ segment, int index, bool relative)
    {
        for (int i = 0; i < segment.ᜅ(); i++)
        {
            System.Drawing.PointF[] points = new System.Drawing.PointF[4];
            points[0] = System.Drawing.PointF.Empty;
            points[1] = System.Drawing.PointF.Empty;
            points[2] = System.Drawing.PointF.Empty;
            points[3] = System.Drawing.PointF.Empty;
            System.Array.Copy(state.ᜆ(), index, points, 1, 3);
            System.Drawing.PointF current = state.esx();
            points[0] = current;
            if (relative)
            {
                for (int j = 1; j < 4; j++)
                {
                    System.Drawing.PointF point = points[j];
                    points[j] = new System.Drawing.PointF(point.X + current.X, point.Y + current.Y);
                }
            }
            index += 3;
            state.ᜀ(points[3]);
            state.ᜈ().ᜀ(points, false);
            ((ElementCollection)state.ᜅ()).ᜁ((IGraphicsNode)new CubicBezierCommand(points));
        }
        // The recorded node is cleared after the curves, so a following LineTo starts a new
        // polyline.
        state.ᜀ((IGraphicsNode)null);
        return index;
    }

    private void ClosePath()
    {
        state.ᜅ().ᜀ(true);
    }

    /// <summary>
    /// Reads four points: two opposite corners of the bounding box, in any order, and two points
    /// whose directions from the box centre give the start and end angles. Each angle comes from
    /// acos of the normalised X and is mirrored to 360 minus itself when Y is negative.
    /// </summary>
    private BezierSegment2[] CreateArc(ref int index, bool clockwise)
    {
        System.Drawing.PointF[] points = new System.Drawing.PointF[4];
        points[0] = System.Drawing.PointF.Empty;
        points[1] = System.Drawing.PointF.Empty;
        points[2] = System.Drawing.PointF.Empty;
        points[3] = System.Drawing.PointF.Empty;
        System.Array.Copy(state.ᜆ(), index, points, 0, 4);
        index = index + 4;
        System.Drawing.PointF first = points[0];
        System.Drawing.PointF second = points[1];
        float left = first.X;
        float top = first.Y;
        float right = second.X;
        float bottom = second.Y;
        if (first.X > second.X)
        {
            left = second.X;
            right = first.X;
        }
        if (first.Y > second.Y)
        {
            top = second.Y;
            bottom = first.Y;
        }
        float halfWidth = (right - left) * 0.5f;
        float halfHeight = (bottom - top) * 0.5f;
        float centerX = left + halfWidth;
        float centerY = top + halfHeight;
        System.Drawing.PointF startVector = new System.Drawing.PointF(points[2].X - centerX, points[2].Y - centerY);
        System.Drawing.PointF endVector = new System.Drawing.PointF(points[3].X - centerX, points[3].Y - centerY);
        double startCos = startVector.X / System.Math.Sqrt((double)startVector.X * startVector.X + (double)startVector.Y * startVector.Y);
        double startAngle = AngleConverter.ᜃ(System.Math.Acos(startCos));
        if (startVector.Y < 0f)
        {
            startAngle = 360d - startAngle;
        }
        double endCos = endVector.X / System.Math.Sqrt((double)endVector.X * endVector.X + (double)endVector.Y * endVector.Y);
        double endAngle = AngleConverter.ᜃ(System.Math.Acos(endCos));
        if (endVector.Y < 0f)
        {
            endAngle = 360d - endAngle;
        }
        double sweepAngle;
        if (!clockwise)
        {
            // For example, with start 0 and end 270, counterclockwise gives 270-360-0 = -90 and
            // clockwise gives 270. With start 270 and end 0, counterclockwise gives -270 and
            // clockwise gives 360-270+0 = 90.
            sweepAngle = endAngle > startAngle ? endAngle - 360d - startAngle : endAngle - startAngle;
        }
        else
        {
            sweepAngle = endAngle > startAngle ? endAngle - startAngle : 360d - startAngle + endAngle;
        }
        ArcGeometry arc = new ArcGeometry();
        arc.ᜃ(startAngle);
        arc.ᜂ(sweepAngle);
        arc.ᜀ(new System.Drawing.SizeF(right - left, bottom - top));
        arc.ᜀ(new System.Drawing.PointF(left, top));
        return CreateBezierSegments(arc);
    }

    /// <summary>
    /// Flattens the four points of each Bezier segment into one array so that all of them are
    /// transformed in a single call. It then rebuilds the segments from the transformed array, each
    /// point going back to the position it was read from. For example, two segments give an array
    /// of eight points.
    /// </summary>
    private BezierSegment2[] CreateBezierSegments(ArcGeometry arc)
    {
        BezierSegment2[] segments = arc.ᜃ();
        System.Drawing.PointF[] points = new System.Drawing.PointF[segments.Length * 4];
        int pointIndex = 0;
        for (int i = 0; i < segments.Length; i++)
        {
            points[pointIndex] = segments[i].ᜂ();
            pointIndex++;
            points[pointIndex] = segments[i].ᜄ();
            pointIndex++;
            points[pointIndex] = segments[i].ᜃ();
            pointIndex++;
            points[pointIndex] = segments[i].ᜀ();
            pointIndex++;
        }
        state.ᜈ().ᜀ(points, false);
        pointIndex = 0;
        for (int i = 0; i < segments.Length; i++)
        {
            BezierSegment2 segment = default(BezierSegment2);
            segment.ᜁ(points[pointIndex]);
            pointIndex++;
            segment.ᜃ(points[pointIndex]);
            pointIndex++;
            segment.ᜂ(points[pointIndex]);
            pointIndex++;
            segment.ᜀ(points[pointIndex]);
            pointIndex++;
            segments[i] = segment;
        }
        return segments;
    }
}
