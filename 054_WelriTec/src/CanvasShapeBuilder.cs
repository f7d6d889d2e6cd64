/// <summary>
/// Turns a picture shape, or the group tree it belongs to, into a tree of RenderContext nodes and
/// records a layout builder for every container it visits. Build first asks the base layout store
/// for an existing result; if there is none, it walks up to the top-level container and rebuilds
/// that whole tree through BuildNode. BuildNode recurses through groups and sends plain shapes to
/// BuildShape. BuildShape creates a fresh ShapeRenderer in the renderer field, and the segment and
/// curve helpers then feed that one renderer through a shared running index into its point list.
/// BuildPaths finally copies the renderer's fill paths, text frame and stroke paths into the output
/// context.
/// </summary>
internal class CanvasShapeBuilder : ShapeLayoutBase {
    /// <summary>
    /// Holds the renderer for the shape currently being built. CreateRenderer replaces it for each
    /// shape, and every path helper below reads and mutates it, so the helpers are only valid
    /// during one BuildShape call.
    /// </summary>
    private ShapeRenderer renderer;
    /// <summary>
    /// Wraps the host layout passed to the constructor. HasHost decides whether auto-size measuring
    /// runs, and LayoutShape is applied to each shape's finished context.
    /// </summary>
    private readonly ShapeLayout layout;
    /// <summary>
    /// Set by Build to the picture that was asked for. BuildNode swaps it back in whenever the tree
    /// walk reaches the same container again.
    /// </summary>
    private PictureShape2 root;
    /// <summary>
    /// When true, ApplyTextLayout replaces the shape context with a text layout. Otherwise it
    /// converts the renderer to shape paths and keeps the context it was given.
    /// </summary>
    private readonly bool convertText;

    /// <summary>
    /// Passes the options and the shared cache to the base layout store. The host layout is wrapped
    /// in a ShapeLayout, and Create passes null for it.
    /// </summary>
    internal CanvasShapeBuilder(IShapeLayout shapeLayout, RenderOptions options, System.Collections.Hashtable cache, bool convertText) : base(options, cache) {
        this.layout = new ShapeLayout(shapeLayout);
        this.convertText = convertText;
    }

    /// <summary>
    /// Static entry point that builds with no host layout, the document's canvas cache and text
    /// conversion off. Because the cache comes from the document, layouts recorded by one call can
    /// be found by a later Build on the same document.
    /// </summary>
    internal static RenderContext Create(PictureShape2 picture, RenderOptions options) {
        ShapeObject2 ret = picture.GetContainer();

        WelriTec.Document doc = ret.Document;

        CanvasShapeBuilder trans = new CanvasShapeBuilder(null, options, doc.CanvasCache, false);
        return trans.Build(picture);
    }

    internal RenderContext Build(PictureShape2 picture) {
        // Keeps the recorded layouts after building, so later lookups through LayoutShape can
        // reuse them.
        return this.Build(picture, true);
    }

    /// <summary>
    /// Returns the cached layout when one exists. Otherwise it builds the whole top-level tree
    /// containing the picture and then looks the picture's layout up again. When keepLayout is
    /// false, the layouts recorded under the top-level container are removed afterwards, but the
    /// result that was already looked up is still returned.
    /// </summary>
    internal RenderContext Build(PictureShape2 picture, bool keepLayout) {
        ShapeObject2 current = picture.GetContainer();
        this.root = picture;

        // An invisible container produces an empty context and records nothing.
        if (current.IsInvisible())
        {
            return new RenderContext();
        }

        // A non-null result means this container was already laid out, either earlier or as part
        // of a sibling's tree, so no rebuild is needed.
        RenderContext ret = this.LayoutShape(picture, false);

        if (ret != null)
        {
            return ret;
        }

        // Climbs parent links until the top-level object is reached. Siblings and enclosing groups
        // then get built with consistent transforms.
        while (!current.IsTopLevel())
        {
            current = (ShapeObject2)current.ParentObject;
        }

        // When the top-level container is the picture's own container, the original picture is
        // reused so its size and state are kept. Otherwise a new wrapper is made for the ancestor.
        // Either way the walk starts with default settings and no dynamic layout.
        this.BuildNode(current != picture.GetContainer() ? new PictureShape2(current) : picture, LayoutSettings.CreateDefault(), false);
        // BuildNode registers every visited container through SetLayout, so this second lookup
        // finds the picture's layout even when the build started from an ancestor.
        RenderContext innerPs = this.LayoutShape(picture, false);

        if (!keepLayout)
        {
            this.RemoveLayout(current);
        }

        return innerPs;
    }

    /// <summary>
    /// Returns the context for one node and registers its layout as a side effect. A group recurses
    /// into its children through BuildGroup, and every other shape type goes to BuildShape.
    /// </summary>
    private RenderContext BuildNode(PictureShape2 picture, LayoutSettings settings, bool dynamicLayout) {
        RenderContext curResult;

        // Swaps in the root picture when the walk reaches it, so the caller's size and flags are
        // used instead of a fresh wrapper made by a parent group.
        if (picture.GetContainer() == this.root.GetContainer())
        {
            picture = this.root;
        }

        if (picture.GetContainer().GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
        {
            curResult = this.BuildGroup(picture, settings, dynamicLayout);
        }
        else
        {
            curResult = this.BuildShape(picture, settings, dynamicLayout);
        }

        return curResult;
    }

    /// <summary>
    /// Builds every child of the group into a single found context. The clip is taken from the
    /// group's own path points when they exist; otherwise it is the flattened union of the
    /// children's tag polygons. The builder is recorded under the group's container.
    /// </summary>
    private RenderContext BuildGroup(PictureShape2 picture, LayoutSettings settings, bool dynamicLayout) { 
        ShapeGroup3 ps = (ShapeGroup3)picture.GetContainer();
        // An empty picture size falls back to the group's extent, so a group wrapper created by
        // the tree walk still gets a size.
        System.Drawing.SizeF groupRendererBmpSize = picture.GetSize().IsEmpty ? ps.GetExtent() : picture.GetSize();

        // The group fit transform comes first, and the parent settings transform is appended after
        // it, so parent offsets and rotation apply on top of this group's mapping.
        TransformMatrix m = ImageLayout.CreateFitTransform(ps, groupRendererBmpSize, false);
        m.Multiply(settings.GetTransform(), System.Drawing.Drawing2D.MatrixOrder.Append);

        TransformMatrix im = ImageLayout.CreateFitTransform(ps, groupRendererBmpSize, true);
        im.Multiply(settings.GetTransform(), System.Drawing.Drawing2D.MatrixOrder.Append);

        System.Drawing.SizeF scaled = ImageLayout.OrientSize(ps, settings.GetScaleX(), settings.GetScaleY());
        float scaledWidth = scaled.Width;
        float scaledHeight = scaled.Height;
        // transX and transY are the ratio of render size to the group's coordinate size,
        // multiplied by the oriented scale. For example, a width of 200, a coordinate width of
        // 1000 and a scale of 1 give 0.2.
        float transX = ((float)(groupRendererBmpSize.Width / ps.GetCoordWidth())) * scaledWidth;
        float transY = ((float)(groupRendererBmpSize.Height / ps.GetCoordHeight())) * scaledHeight;
        // Rotation accumulates down the tree: each child receives its parent's angle plus its own
        // group's rotation.
        float angle = (float)(ps.GetRotation() + settings.GetRotation());
        // A picture without a tag enables dynamic layout for this group's path points and for its
        // children.
        bool dynamicLayoutViewCtxCalHelper = picture.HasNoTag();

        var innerShapesContext = new ClipResult();

        RenderContext found = new RenderContext();

        // This is non-null only when dynamic layout is on and the group has path points. In that
        // case those points become the group clip, and the children are built without dynamic
        // layout.
        System.Drawing.PointF[] transformedPath = TransformGroupPoints(ps, groupRendererBmpSize, dynamicLayoutViewCtxCalHelper, angle);

        var ds = ps.GetChildShapes().GetEnumerator();

        // The enumerator is disposed when it implements IDisposable, which matches what a foreach
        // loop does.
        using (System.IDisposable _ = ds as System.IDisposable) {
            while (ds.MoveNext()) {
                ShapeObject2 child = (ShapeObject2)ds.Current;

                // A child whose wrap style is zero inherits a non-zero wrap style from the group.
                // This changes the child object itself.
                if (ps.GetWrapStyle() != 0 && child.GetWrapStyle() == 0)
                {
                    child.SetWrapStyle(ps.GetWrapStyle());
                }

                PictureShape2 childPicture = new PictureShape2(child);
                
                // Each child receives the group matrix, the scale ratios and the accumulated
                // angle. Dynamic layout passes down only when the group contributed no clip path
                // of its own.
                RenderContext result = this.BuildNode(childPicture, new LayoutSettings(m, transX, transY, angle), transformedPath == null ? (dynamicLayout || dynamicLayoutViewCtxCalHelper) : false);
                // The child's layout is read back after it is built so its transform can be
                // applied to the child's tag polygon.
                RenderContext inner = this.LayoutShape(childPicture, false);
                PolygonPath innerShapeTransformation = childPicture.GetShapeTag();

                // Children without a tag polygon add nothing to the union clip, but their rendered
                // result is still added to the group.
                if (innerShapeTransformation != null)
                {
                    innerShapeTransformation.ApplyTransform(inner.GetTransform());
                    innerShapesContext.Add(innerShapeTransformation);
                }

                ((IContentGroup)found).Add((ShapeElement)result);
            }
        }

        var bmp = new ShapeGroupBuilder(found);

        bmp.Attach(picture);

        // If no child had a tag and there are no group path points, the clip comes from flattening
        // an empty ClipResult.
        PolygonPath transformationRule = transformedPath != null ? new PolygonPath(transformedPath) : PolygonWrapper.FlattenResult(innerShapesContext);

        bmp.SetClip(transformationRule);

        this.SetLayout(picture.GetContainer(), bmp);

        return found;
    }

    /// <summary>
    /// Returns null unless dynamic layout is requested and the group has path points. Otherwise the
    /// points are scaled by size/21600 on each axis and then rotated by the angle around the center
    /// of the size. For a 432x216 size, the scale is 0.02 by 0.01, so (21600,21600) maps to
    /// (432,216) before rotation about (216,108).
    /// </summary>
    private static System.Drawing.PointF[] TransformGroupPoints(ShapeGroup3 group, System.Drawing.SizeF size, bool dynamicLayout, float angle) {
        System.Drawing.PointF[] p = dynamicLayout ? group.GetPathPoints() : null;

        if (p != null)
        {
            TransformMatrix matrix = new TransformMatrix();

            float x = (float)size.Width / 21600f;
            float y = (float)size.Height / 21600f;
            // Scale down coordinates
            matrix.Scale(x, y);

            matrix.RotateAt(angle,
                new System.Drawing.PointF(size.Width / 2f, size.Height / 2f), System.Drawing.Drawing2D.MatrixOrder.Append);

            // TransformPoints writes the results back into p, so the returned array holds the
            // transformed coordinates.
            matrix.TransformPoints(p);
        }

        return p;
    }

    /// <summary>
    /// Produces the context for a single shape. Picture-filled shapes get borders and a background
    /// rectangle. Other shapes replay their path segments into the renderer. The returned context
    /// is translated to the current point of the geometry, and a builder holding the shape's paths
    /// is registered for its container.
    /// </summary>
    private RenderContext BuildShape(PictureShape2 picture, LayoutSettings settings, bool dynamicLayout) {
        ShapeObject ps = (ShapeObject)picture.GetContainer();

        // Reads layout-in-cell and, for shapes behind the document, the 3D mode before the
        // renderer is created.
        this.TouchShapeState(ps);
        this.CreateRenderer(picture, ps, settings);

        if (FillUtil.IsPictureFill(ps))
        {
            // A visible line draws four border lines from the line width. Otherwise the text
            // frame's formatter supplies per-side page borders.
            if (ps.IsLineVisible())
            {
                this.AddLineBorder();
            }
            else
            {
                this.AddPageBorder(picture);
            }

            this.AddBackground(ps);
        }
        else
        {
            // A shape with no segments records an empty builder and returns its context, skipping
            // the text, 3D and path steps below.
            if (this.renderer.GetSegments() == null)
            {
                var backgroundImageShape = new ShapeGroupBuilder(new RenderContext());
                backgroundImageShape.Attach(picture);

                this.SetLayout(picture.GetContainer(), backgroundImageShape);

                return backgroundImageShape.GetContext();
            }

            // pathsLen is the running index into the renderer's points. Each segment handler
            // consumes as many points as its type needs and advances this index for the next
            // segment.
            int pathsLen = 0;

            for (var counter = 0; counter < this.renderer.GetSegments().Length; counter++) {
                var rawPath = this.renderer.GetSegments()[counter];
                this.ProcessSegment(rawPath, ref pathsLen);
            }
        }

        var returnShape = new RenderContext();

        // Shapes owned by a group are placed by the secondary geometry's current point, and all
        // others by the primary geometry's. Only the translation part of the matrix is set.
        if (ps.Owner is ShapeGroup3)
        {
            returnShape.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f,
                this.renderer.GetSecondaryGeometry().CurrentPoint().X,
                this.renderer.GetSecondaryGeometry().CurrentPoint().Y));
        }
        else
        {
            returnShape.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f,
                this.renderer.GetPrimaryGeometry().CurrentPoint().X,
                this.renderer.GetPrimaryGeometry().CurrentPoint().Y));
        }

        // Text layout runs only when the shape has a valid anchor.
        if (this.renderer.GetShape().Anchor().IsValid())
        {
            returnShape = this.ApplyTextLayout(returnShape);
        }

        // ApplyThreeD itself returns early unless the 3D mode is wireframe.
        if (ps.IsBehindDocument())
        {
            this.ApplyThreeD(ps);
        }

        var builder = new ShapeGroupBuilder(returnShape);
        // BuildPaths must run after the text and 3D steps, because both may replace the renderer
        // context that it reads.
        this.BuildPaths(picture, settings, builder, dynamicLayout);
        builder.Attach(picture);

        this.SetLayout(picture.GetContainer(), builder);

        return returnShape;
    }

    /// <summary>
    /// Sizes the picture for horizontal rules, then creates the renderer. For an auto-sizing,
    /// overlap-allowed shape with no host layout, it measures the shape and creates the renderer a
    /// second time, because the first one was built with the old size.
    /// </summary>
    private void CreateRenderer(PictureShape2 picture, ShapeObject shape, LayoutSettings settings) {
        var ret = picture;

        if (shape.Border().IsHorizontalRule())
        {
            if (shape.Border().GetWidthPercent() > 0d)
            {
                // The width is the percentage times 0.01 times the picture scale, and the height
                // is the shape height. For example, 50 percent at a scale of 600 gives a width of
                // 300.
                ret.SetSize(new System.Drawing.SizeF((float)((float)(shape.Border().GetWidthPercent() * 0.009999999776482582) * picture.GetScale()), (float)(shape.GetHeight())));
            }
            else {
                ret.SetSize(new System.Drawing.SizeF((float)shape.GetWidth(), (float)(shape.GetHeight())));
            }
        }

        this.renderer = new ShapeRenderer(picture, settings, this.document);

        if (shape.IsAutoSize() && shape.IsAllowOverlap() && !this.layout.HasHost())
        {
            picture.SetSize(this.layout.MeasureShape(this.renderer));
            this.renderer = new ShapeRenderer(picture, settings, this.document);
        }
    }

    /// <summary>
    /// With convertText on, the returned context is replaced by the text layout, and m2 stays null,
    /// so the renderer context is set to null. With it off, the incoming context is returned
    /// unchanged and the renderer context becomes the converted shape.
    /// </summary>
    private RenderContext ApplyTextLayout(RenderContext context) {
        RenderContext m2 = null;

        if (convertText)
        {
            context = TextLayoutFactory.BuildLayout(this.renderer);
        }
        else
        {
            m2 = ShapeConverter.ConvertToShape(this.renderer);
        }

        this.renderer.SetContext(m2);

        return context;
    }

    private void ApplyThreeD(ShapeObject shape) {
        if (shape.ThreeDMode() != WelriTec.Fields.Shape.ThreeDRenderMode.Wireframe)
        {
            return;
        }

        // Wraps the current renderer context in a scene node, using the shape's anchor-locked
        // flag, and stores the result back on the renderer.
        var d = new SceneBuilder(this.renderer);
        this.renderer.SetContext(d.AttachNode(this.renderer.GetContext(), shape.AnchorLocked));
    }

    private void TouchShapeState(ShapeObject shape) {
        shape.IsLayoutInCell();

        if (shape.IsBehindDocument()) {
            shape.ThreeDMode();
        }
    }

    /// <summary>
    /// Fills, the text frame and strokes are added in that order into the current context. The clip
    /// comes from the shape's own path points when present, otherwise from the fill state. The host
    /// layout is applied even when the renderer has no context.
    /// </summary>
    private void BuildPaths(PictureShape2 picture, LayoutSettings settings, ShapeGroupBuilder builder, bool dynamicLayout) {
        var curResult = builder.GetContext();
        ShapeObject ps = (ShapeObject)picture.GetContainer();

        if (this.renderer.GetContext() != null) {
            var shapePathContext = new ShapeCollector();
            // pathCount is taken before any new items are added, so the fill and stroke loops only
            // visit the items that existed at this point.
            var pathCount = ((IContentGroup)this.renderer.GetContext()).Count();

            if (ps.Border().IsHorizontalRule()) {
                // A horizontal rule gets an extra child context carrying the alignment offset.
                // Everything added afterwards goes under that child instead of the builder's root
                // context.
                var sHead = new RenderContext();

                ((IContentGroup)curResult).Add((ShapeElement)sHead);
                curResult = sHead;

                // Adjust alignment
                WelriTec.ShapeHorizontalAlignment horizontalAlignment = ps.Border().GetAlignment();
                var dcExentFromAutoShapeSetUp = picture.GetSize();
                // The picture width goes in as the shape width and the picture scale as the canvas
                // width, so the offset is computed from the scale minus the width.
                AlignHorizontally(horizontalAlignment, dcExentFromAutoShapeSetUp.Width, picture.GetScale(), sHead);
            }

            System.Drawing.PointF[] path = this.GetTransformedPoints(ps);

            // The fill state is collected only when the shape has no path points and layout is
            // dynamic or the picture has no tag. It is the fallback clip in that case.
            ShapeFillState fillState = path == null && (dynamicLayout || picture.HasNoTag()) ? new ShapeFillState(this.document) : null;

            this.AddFillPaths(curResult, pathCount, shapePathContext, fillState);
            this.AddTextFrame(curResult, ps, settings, fillState);
            this.AddStrokePaths(curResult, pathCount, shapePathContext, fillState);

            // Uses the path points when present, otherwise the fill state's path data, otherwise
            // no clip.
            builder.SetClip(path != null ? new PolygonPath(path, true) : fillState != null ? fillState.GetPathData() : null);
        }

        this.layout.LayoutShape(this.renderer, curResult);

        // A shape inside a group that has non-empty text also records a line-info entry for that
        // text.
        if (ps.ParentObject != null && ps.ParentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup) {
            if (TextHelper.IsNotEmpty(ps.GetTextContent())) {
                curResult.AddLineInfo(new ShapeLineInfo(ps.GetTextBox(), ps.GetTextContent()));
            }
        }
    }

    /// <summary>
    /// Returns the shape's path points mapped through the primary geometry, or null when it has
    /// none.
    /// </summary>
    private System.Drawing.PointF[] GetTransformedPoints(ShapeObject2 shape) {
        if (shape.GetPathPoints() != null)
        {

            System.Drawing.PointF[] dcPathTran = shape.GetPathPoints();
            this.renderer.GetPrimaryGeometry().TransformPoints(dcPathTran, false);

            return dcPathTran;
        }

        return null;
    }

    /// <summary>
    /// Ensures the context has a transform, then appends a horizontal translation. Center moves by
    /// half of canvasWidth minus shapeWidth, and Right moves by the full difference. For 600 and
    /// 300 that is 150 or 300; any other alignment leaves the transform as it is.
    /// </summary>
    private static void AlignHorizontally(WelriTec.ShapeHorizontalAlignment alignment, float shapeWidth, float canvasWidth, RenderContext context) {
        if (TransformMatrix.AreEqual(context.GetTransform(), (TransformMatrix)null)) {
            context.SetTransform(new TransformMatrix());
        }

        switch (alignment) {
            case WelriTec.ShapeHorizontalAlignment.Center:
                context.GetTransform().Translate((canvasWidth - shapeWidth) * 0.5f, 0f, System.Drawing.Drawing2D.MatrixOrder.Append);
                break;

            case WelriTec.ShapeHorizontalAlignment.Right:
                context.GetTransform().Translate((canvasWidth - shapeWidth), 0f, System.Drawing.Drawing2D.MatrixOrder.Append);
                break;
        }
    }

    /// <summary>
    /// Copies every item in the first count positions that has a brush into the context. Each item
    /// is wrapped by the collector first and also fed to the fill state when one exists.
    /// </summary>
    private void AddFillPaths(
        RenderContext context,
        int count,
        ShapeCollector collector,
        ShapeFillState fillState
    ) {
        for (int i = 0; i < count; ++i) {
            var shapePath = (GraphicsPath2)((IContentGroup)this.renderer.GetContext()).GetItem(i);

            if (shapePath.GetBrush() == null) {
                continue;
            }

            // A custom brush gets bounds computed from its own path only when the shape is
            // rotated, is not behind text and is flipped on neither axis.
            if (shapePath.GetBrush() is CustomShapeBrush && 
                this.renderer.GetShape().GetRotation() != 0d && 
                !this.renderer.GetShape().IsBehindText() && 
                !this.renderer.GetShape().IsVerticallyFlipped() && 
                !this.renderer.GetShape().IsHorizontallyFlipped()) {

                var setPath = new BoundsCalculator();

                ((CustomShapeBrush)shapePath.GetBrush()).SetBounds(setPath.Calculate((ShapeElement)shapePath));
            }

            var transformedPath = collector.Wrap(shapePath, false, true);
            ((IContentGroup)context).Add((ShapeElement)transformedPath);

            if (fillState != null) {
                fillState.ApplyGroupFill(transformedPath);
            }
        }
    }

    /// <summary>
    /// Adds a rectangle from the origin to the renderer's outer size, filled with the text frame's
    /// image bytes, fill type, back color and optional line run. It is nested in its own context
    /// that carries the shape's transform. Shapes without a text frame add nothing.
    /// </summary>
    private void AddTextFrame(
        RenderContext context,
        ShapeObject shape,
        LayoutSettings settings,
        ShapeFillState fillState
    ) {
        if (!shape.HasTextFrame())
        {
            return;
        }

        RenderContext found = new RenderContext();
        found.SetTransform(ImageLayout.CreateTransform(shape, settings));

        ShapeImage fillFormat = shape.TextFrame();

        byte[] mippValues = IsOleFrame(shape) ? GetOleBytes(shape) : FillUtil.GetImageBytes(fillFormat);

        var polygon = new BorderSegment(System.Drawing.PointF.Empty, this.renderer.GetOuterSize(), mippValues, fillFormat.GetFillType(), CreateLineRun(fillFormat));

        ApplyBackColor(shape, polygon);

        ((IContentGroup)found).Add((ShapeElement)polygon);

        ((IContentGroup)context).Add((ShapeElement)found);

        if (fillState != null)
        {
            // The fill state records the same image bytes with the rectangle's bounds so it can
            // serve as a clip later.
            fillState.SetImageFill(mippValues, polygon.GetBounds());
        }
    }

    private static bool IsOleFrame(ShapeObject shape) {
        return false;
    }

    private static byte[] GetOleBytes(ShapeObject shape) {
        // Returns null when the shape has no OLE data.
        return shape.OleData() == null ? null : shape.OleData().GetBytes();
    }

    /// <summary>
    /// Sets either one color entry from the back color or an empty array when the back color is
    /// Color.Empty.
    /// </summary>
    private static void ApplyBackColor(ShapeObject shape, BorderSegment segment) {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

        if (shape.BackColor() != System.Drawing.Color.Empty) {
            arrayList.Add((new ColorEntryWriter(ArgbColor.FromColor(shape.BackColor()))));
        }

        ColorEntry[] array = new ColorEntry[arrayList.Count];
        arrayList.CopyTo(array);
        segment.SetColors(array);
    }

    /// <summary>
    /// Returns null when the frame has no line color. Otherwise it makes a run with the raw line
    /// color and the value 10.
    /// </summary>
    private static TextRun CreateLineRun(ShapeImage frame) {
        if (!frame.HasLineColor()) {
            return null;
        }

        return new TextRun(ArgbColor.FromColor(frame.RawLineColor()), 10);
    }

    /// <summary>
    /// For every item in the first count positions that has a stroke, it adds any non-empty
    /// arrowhead paths first. Then the stroke is split into pieces, and each piece is added wrapped
    /// by the collector in stroke mode.
    /// </summary>
    private void AddStrokePaths(RenderContext context, int count, ShapeCollector collector, ShapeFillState fillState) {
        for (int i = 0; i < count; ++i)
        {
            GraphicsPath2 current = (GraphicsPath2)((IContentGroup)this.renderer.GetContext()).GetItem(i);

            if (current.GetStroke() == null)
            {
                continue;
            }

            if (fillState != null)
            {
                fillState.ApplyStrokeFill(current);
            }

            // LineEndRenderer may return null. When it does not, index 0 and index 1 are the two
            // line ends, and an empty one is skipped.
            GraphicsPath2[] lineEnds = LineEndRenderer.Create(current, this.renderer.GetShape().Line().GetArrowStyle());

            if (lineEnds != null)
            {
                if (((IContentGroup)lineEnds[0]).Count() > 0)
                {
                    ((IContentGroup)context).Add((ShapeElement)lineEnds[0]);
                }

                if (((IContentGroup)lineEnds[1]).Count() > 0)
                {
                    ((IContentGroup)context).Add((ShapeElement)lineEnds[1]);
                }
            }

            GraphicsPath2[] array = CompareOp.Split(current);

            for (int j = 0; j < array.Length; ++j)
            {
                ((IContentGroup)context).Add((ShapeElement)collector.Wrap(array[j], true, false));
            }
        }
    }

    /// <summary>
    /// Adds a rectangle covering the shape's canvas size, filled with the renderer's fill brush, to
    /// the renderer context. Nothing happens without a brush.
    /// </summary>
    private void AddBackground(ShapeObject shape) {
        if (this.renderer.GetFillBrush() == null) {
            return;
        }

        var path = new System.Drawing.PointF[4] {
            System.Drawing.PointF.Empty,
            new System.Drawing.PointF((float)shape.GetCanvasSize().Width, 0f),
            new System.Drawing.PointF(shape.GetCanvasSize().Width, (float)shape.GetCanvasSize().Height),
            new System.Drawing.PointF(0f, (float)shape.GetCanvasSize().Height)};

        // The corners are given in shape coordinates and mapped through the primary geometry
        // before the path is built.
        this.renderer.GetPrimaryGeometry().TransformPoints(path, false);

        var path2 = new GraphicsPath2((StrokeStyle)null);

        path2.SetBrush(this.renderer.GetFillBrush());
        ((IContentGroup)path2).Add((ShapeElement)ClipRegion.FromPoints(path, true));

        ((IContentGroup)this.renderer.GetContext()).Add((ShapeElement)path2);
    }

    /// <summary>
    /// Divides the line width by the geometry scale factor to get the border thickness, then adds
    /// four line shapes from consecutive point pairs of GetBorderPoints.
    /// </summary>
    private void AddLineBorder() {
        double pixelWidth = this.renderer.GetShape().LineWidth();
        var pixelInInch = this.renderer.GetPrimaryGeometry().GetScaleFactor();

        float bX1 = (float)(pixelWidth / pixelInInch.Y);
        float bX2 = (float)(pixelWidth / pixelInInch.Y);
        float bY1 = (float)(pixelWidth / pixelInInch.X);
        float bY2 = (float)(pixelWidth / pixelInInch.X);

        // The arguments fill GetBorderPoints' top, right, bottom and left parameters in this
        // order, so top and bottom use the Y-scale value and left and right use the X-scale value.
        var pointFs = GetBorderPoints(this.renderer.GetShape().GetCanvasSize(), bX1, bY2, bX2, bY1);

        this.renderer.GetPrimaryGeometry().TransformPoints(pointFs, false);

        ShapeUtils.AddShape(this.renderer, pointFs[0], pointFs[1]);
        ShapeUtils.AddShape(this.renderer, pointFs[2], pointFs[3]);
        ShapeUtils.AddShape(this.renderer, pointFs[4], pointFs[5]);
        ShapeUtils.AddShape(this.renderer, pointFs[6], pointFs[7]);
    }

    /// <summary>
    /// Builds a page border grid from the text frame's four borders. It offsets the border
    /// rectangle outward by each border width divided by the scale factor, maps it through the
    /// primary geometry and writes the borders into the renderer context.
    /// </summary>
    private void AddPageBorder(PictureShape2 picture) {
        var borders = this.renderer.GetShape().TextFrame().GetFormatter();

        var top = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Top);
        var left = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Left);
        var right = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Right);
        var bottom = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Bottom);
        var pixelsForInch = this.renderer.GetPrimaryGeometry().GetScaleFactor();

        // Each flag on the picture zeroes one side's offset: compressed for the top, mirrored for
        // the bottom, locked for the left and hidden for the right.
        float topOffset = picture.IsCompressed() ? 0f : top.GetWidth() / pixelsForInch.Y;
        float bottomOffset = picture.IsMirrored() ? 0f : bottom.GetWidth() / pixelsForInch.Y;
        float leftOffset = picture.IsLocked() ? 0f : left.GetWidth() / pixelsForInch.X;
        float rightOffset = picture.IsHidden() ? 0f : right.GetWidth() / pixelsForInch.X;

        var pointFs = new System.Drawing.PointF[2] {
                new System.Drawing.PointF(-leftOffset, -topOffset),
                new System.Drawing.PointF(
                    this.renderer.GetShape().GetCanvasSize().Width + rightOffset,
                    this.renderer.GetShape().GetCanvasSize().Height + bottomOffset)
        };

        this.renderer.GetPrimaryGeometry().TransformPoints(pointFs, false);

        System.Drawing.RectangleF borderRect = new System.Drawing.RectangleF(
            pointFs[0],
            new System.Drawing.SizeF(
                pointFs[1].X - pointFs[0].X,
                pointFs[1].Y - pointFs[0].Y));

        var grid = new BorderGridLayout(WelriTec.Fields.Shape.Ps.BorderGridType.Page);

        // A segment is committed before the borders are arranged, and the grid is written out
        // last.
        grid.CommitNewSegment();
        grid.ArrangeBorders(borderRect, left, right, top, bottom);
        grid.WriteShape(this.renderer.GetContext());
    }

    /// <summary>
    /// Returns four point pairs: the top line, the right line, the bottom line and the left line.
    /// The horizontal lines sit half their width outside the canvas and span from minus the left
    /// value to the width plus the right value, so they cover the corners. The vertical lines sit
    /// half their width outside and span only the canvas height. With every value 4 and a size of
    /// 100x50, the top line runs from (-4,-2) to (104,-2) and the left line is at x = -2.
    /// </summary>
    private static System.Drawing.PointF[] GetBorderPoints(System.Drawing.Size size, float top, float right, float bottom, float left) {
        float xOffset;
        {
            float data_w_x_R;

            data_w_x_R = top * 0.5f;

            xOffset = data_w_x_R;
        }
        float dashedXOffset;
        {
            float data_w_h_R;

            data_w_h_R = left * 0.5f;

            dashedXOffset = data_w_h_R;
        }
        float yOffset;
        {
            float data_h_x_R;

            data_h_x_R = right * 0.5f;

            yOffset = data_h_x_R;
        }
        float dashedYOffset;
        {
            float data_h_y_R;

            data_h_y_R = bottom * 0.5f;

            dashedYOffset = data_h_y_R;
        }

        var pointFs = new System.Drawing.PointF[8] {
                new System.Drawing.PointF(-left, -xOffset),
                new System.Drawing.PointF(
                    size.Width + right,
                    -xOffset),
                new System.Drawing.PointF(
                    size.Width + yOffset,
                    0f),
                new System.Drawing.PointF(
                    size.Width + yOffset,
                    size.Height),
                new System.Drawing.PointF(
                    -left,
                    size.Height + dashedYOffset),
                new System.Drawing.PointF(
                    size.Width + right,
                    size.Height+ dashedYOffset),
                new System.Drawing.PointF(
                    -dashedXOffset,
                    0f),
                new System.Drawing.PointF(
                    -dashedXOffset,
                    size.Height)
        };

        return pointFs;
    }

    /// <summary>
    /// Handles one segment and advances the shared point index by the number of points that type
    /// consumes. LineTo takes count points; CurveTo takes three per count; MoveTo, FillColor and
    /// each quadrant take one; angle ellipses take count/3 sets of three; arcs take count/4 sets of
    /// four. Close, End, NoFill and NoLine consume none.
    /// </summary>
    private void ProcessSegment(PathSegment segment, ref int index) {
        switch (segment.PathType()) {
            case WelriTec.Fields.Shape.PathType.LineTo:
                index = this.AddLines(segment, index);
                break;

            case WelriTec.Fields.Shape.PathType.CurveTo:
                index = this.AddCurveTo(segment, index, false);
                break;

            case WelriTec.Fields.Shape.PathType.MoveTo:
                // MoveTo starts a new figure at the next point. The reversed flag is set so that
                // the next line or connecting arc starts from this location.
                this.renderer.ResetPaintState();
                this.renderer.SetLocation(this.renderer.GetPoints()[index]);
                this.renderer.SetIsReversed(true);
                ++index;
                break;

            case WelriTec.Fields.Shape.PathType.Close:
                this.CloseFigure();
                break;

            case WelriTec.Fields.Shape.PathType.End:
                this.renderer.ResetRenderState();
                break;

            case WelriTec.Fields.Shape.PathType.AngleEllipseTo:
                // The "To" variants clear the paint and connect from the current location when the
                // reversed flag is set. The standalone variants reset the paint state and never
                // connect.
                this.renderer.SetPaint((ShapeElement)null);
                index = this.AddAngleEllipses(segment, index, this.renderer.GetIsReversed());
                break;

            case WelriTec.Fields.Shape.PathType.AngleEllipse:
                this.renderer.ResetPaintState();
                index = this.AddAngleEllipses(segment, index, false);
                break;

            case WelriTec.Fields.Shape.PathType.ArcTo:
                this.renderer.SetPaint((ShapeElement)null);
                index = this.AddArcs(segment, index, false, this.renderer.GetIsReversed());
                break;

            case WelriTec.Fields.Shape.PathType.Arc:
                this.renderer.ResetPaintState();
                index = this.AddArcs(segment, index, false, false);
                break;

            case WelriTec.Fields.Shape.PathType.ClockwiseArcTo:
                this.renderer.SetPaint((ShapeElement)null);
                index = this.AddArcs(segment, index, true, this.renderer.GetIsReversed());
                break;

            case WelriTec.Fields.Shape.PathType.ClockwiseArc:
                this.renderer.ResetPaintState();
                index = this.AddArcs(segment, index, true, false);
                break;

            case WelriTec.Fields.Shape.PathType.EllipticalQuadrantX:
                this.renderer.SetPaint((ShapeElement)null);
                index = this.AddQuadrants(segment, index, true);
                break;

            case WelriTec.Fields.Shape.PathType.EllipticalQuadrantY:
                this.renderer.SetPaint((ShapeElement)null);
                index = this.AddQuadrants(segment, index, false);
                break;

            case WelriTec.Fields.Shape.PathType.NoFill:
                // NoFill and NoLine remove the brush or the stroke from the renderer's fill path.
                this.renderer.GetFillPath().SetBrush((ColorBrush)null);
                break;

            case WelriTec.Fields.Shape.PathType.NoLine:
                this.renderer.GetFillPath().SetStroke((StrokeStyle)null);
                break;

            case WelriTec.Fields.Shape.PathType.FillColor:
                ++index;
                this.renderer.GetFillPath().SetBrush(this.renderer.GetFillBrush());
                break;

            // These types are accepted but do nothing and advance no points. Any value not listed
            // throws ArgumentOutOfRangeException.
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

            default:
                throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 2));
        }
    }

    /// <summary>
    /// Draws one quarter ellipse per point, alternating between x-first and y-first after each one,
    /// then clears the reversed flag.
    /// </summary>
    private int AddQuadrants(PathSegment segment, int index, bool xFirst) {
        for (var counter = 0; counter < segment.Count(); ++counter)
        {
            this.AddCurves(this.CreateQuadrant(ref index, xFirst));
            xFirst = !xFirst;
        }

        this.renderer.SetIsReversed(false);

        return index;
    }

    /// <summary>
    /// Builds a quarter ellipse from the current location to the next point, with radii equal to
    /// the absolute coordinate differences, and moves the location to that point. From (0,0) to
    /// (10,20) with xFirst, the radii are 10 and 20, the box is at (-10,0) with size 20x40, the
    /// start angle is 270 and the sweep is 90.
    /// </summary>
    private CurvePoints[] CreateQuadrant(ref int index, bool xFirst) {
        var pointFs = new System.Drawing.PointF[] {
            this.renderer.GetLocation(),
            this.renderer.GetPoints()[index] };
        this.renderer.SetLocation(this.renderer.GetPoints()[index]);
        ++index;

        float a12 = System.Math.Abs(pointFs[1].X - pointFs[0].X);
        float a22 = System.Math.Abs(pointFs[1].Y - pointFs[0].Y);

        System.Drawing.PointF offset = xFirst
            ? new System.Drawing.PointF(pointFs[0].X - a12, pointFs[1].Y - a22)
            : new System.Drawing.PointF(pointFs[1].X - a12, pointFs[0].Y - a22);
        System.Drawing.SizeF size = new System.Drawing.SizeF(a12 * 2f, a22 * 2f);

        float startAngle, sweepAngle;

        // The quadrant is chosen from the direction of travel, and xFirst flips both the start
        // angle and the sign of the sweep. Equal X or Y values fall through to the last branch.
        if (pointFs[0].X < pointFs[1].X && pointFs[0].Y < pointFs[1].Y) {
            startAngle = xFirst ? 270f : 180f;
            sweepAngle = xFirst ? 90f : -90f;
        }
        else if (pointFs[0].X < pointFs[1].X && pointFs[0].Y > pointFs[1].Y) {
            startAngle = xFirst ? 90f : 180f;
            sweepAngle = xFirst ? -90f : 90f;
        }
        else if (pointFs[0].X > pointFs[1].X && pointFs[0].Y > pointFs[1].Y) {
            startAngle = xFirst ? 90f : 0f;
            sweepAngle = xFirst ? 90f : -90f;
        }
        else {
            startAngle = xFirst ? 270f : 0f;
            sweepAngle = xFirst ? -90f : 90f;
        }

        ArcPathBuilder angleEllipse = new ArcPathBuilder();

        angleEllipse.SetLocation(offset);
        angleEllipse.SetSize(size);
        angleEllipse.SetStartAngle((double)startAngle);
        angleEllipse.SetSweepAngle((double)sweepAngle);

        return this.BuildCurves(angleEllipse);
    }

    /// <summary>
    /// Reuses the renderer's current paint when it is a PointPath, so consecutive LineTo segments
    /// extend one polyline. A new polyline is added to the outline and begins at the current
    /// location when the reversed flag is set.
    /// </summary>
    private int AddLines(PathSegment segment, int index) {
        System.Drawing.PointF[] lastStartPt;
        PointPath lastShape;

        lastStartPt = new System.Drawing.PointF[1] { System.Drawing.PointF.Empty };
        lastShape = this.renderer.GetPaint() as PointPath;

        if (lastShape == null) {
            lastShape = new PointPath();
            ((IContentGroup)this.renderer.GetOutlinePath()).Add((ShapeElement)lastShape);
            this.renderer.SetPaint((ShapeElement)lastShape);

            if (this.renderer.GetIsReversed()) {
                lastStartPt[0] = this.renderer.GetLocation();
                this.renderer.GetPrimaryGeometry().TransformPoints(lastStartPt, false);

                lastShape.GetPoints().Add(lastStartPt[0]);
            }
        }

        int count = segment.Count();

        for (int counter = 0; counter < count; ++counter)
        {
            // The location stays in shape coordinates, while the copy in lastStartPt is mapped
            // through the primary geometry before it is stored in the polyline.
            this.renderer.SetLocation(this.renderer.GetPoints()[index]);
            lastStartPt[0] = this.renderer.GetLocation();
            this.renderer.GetPrimaryGeometry().TransformPoints(lastStartPt, false);

            lastShape.GetPoints().Add(lastStartPt[0]);
            index++;
        }

        return index;
    }

    /// <summary>
    /// Builds count/4 arcs. Only the first arc may connect to the current location, and the
    /// reversed flag is cleared afterwards.
    /// </summary>
    private int AddArcs(PathSegment segment, int index, bool clockwise, bool connect) {
        var count = segment.Count() / 4;

        for (var i = 0; i < count; ++i)
        {
            var ellipse = this.CreateArc(ref index, clockwise);

            if (connect)
            {
                this.ConnectToArc(ellipse);
                connect = false;
            }

            this.AddCurves(ellipse);
        }

        this.renderer.SetIsReversed(false);

        return index;
    }

    /// <summary>
    /// Adds a straight line from the mapped current location to the start of the arc, but only
    /// while the outline path is still empty and only when the arc start differs from the location.
    /// </summary>
    private void ConnectToArc(CurvePoints[] curves) {
        if (((IContentGroup)this.renderer.GetOutlinePath()).Count() != 0)
        {
            return;
        }

        System.Drawing.PointF arcStart = curves[0].GetStart();

        if (arcStart.X == this.renderer.GetLocation().X && arcStart.Y == this.renderer.GetLocation().Y)
        {
            return;
        }

        var start = new System.Drawing.PointF[1] { System.Drawing.PointF.Empty };
        start[0] = this.renderer.GetLocation();
        this.renderer.GetPrimaryGeometry().TransformPoints(start, false);

        var line = new PointPath();
        line.GetPoints().Add(start[0]);
        line.GetPoints().Add(arcStart);

        ((IContentGroup)this.renderer.GetOutlinePath()).Add((ShapeElement)line);
    }

    /// <summary>
    /// Each cubic curve becomes its own element in the outline path.
    /// </summary>
    private void AddCurves(CurvePoints[] curves) {
        for (var i = 0; i < curves.Length; ++i) {
            var path = new AnimationFrame();

            path.SetCurve(curves[i]);
            ((IContentGroup)this.renderer.GetOutlinePath()).Add((ShapeElement)path);
        }
    }

    /// <summary>
    /// Builds count/3 ellipse pieces. Only the first may connect to the current location, and the
    /// reversed flag is cleared afterwards.
    /// </summary>
    private int AddAngleEllipses(PathSegment segment, int index, bool connect) {
        var count = segment.Count() / 3;

        for (var i = 0; i < count; ++i)
        {
            var curves = this.CreateAngleEllipse(ref index);

            if (connect)
            {
                this.ConnectToArc(curves);
                connect = false;
            }

            this.AddCurves(curves);
        }

        this.renderer.SetIsReversed(false);

        return index;
    }

    /// <summary>
    /// Reads three points: the center, the radii, and a packed angle pair with X as the start and Y
    /// as the sweep, each divided by 65536. The start becomes 360 minus X and the sweep becomes
    /// minus Y. With X and Y both 5898240, that gives a start of 270 and a sweep of -90. The box is
    /// the center minus the radii, with size twice the radii.
    /// </summary>
    private CurvePoints[] CreateAngleEllipse(ref int index) {
        var pointFs = new System.Drawing.PointF[] { 
            this.renderer.GetPoints()[index] };
        
        pointFs[0] = this.renderer.GetPoints()[index];
        ++index;
        System.Drawing.PointF pointF = pointFs[0];

        pointFs[0] = this.renderer.GetPoints()[index];
        ++index;
        System.Drawing.PointF pointF2 = pointFs[0];

        System.Drawing.PointF pointF3 = this.renderer.GetPoints()[index];
        ++index;

        ArcPathBuilder angleEllipse = new ArcPathBuilder();

        angleEllipse.SetStartAngle((double)(360f - (float)(pointF3.X / 65536f)));
        angleEllipse.SetSweepAngle((double)(-pointF3.Y / 65536f));
        angleEllipse.SetSize(new System.Drawing.SizeF(pointF2.X * 2f, pointF2.Y * 2f));
        angleEllipse.SetLocation(new System.Drawing.PointF(pointF.X - pointF2.X, pointF.Y - pointF2.Y));

        return this.BuildCurves(angleEllipse);
    }

    /// <summary>
    /// Each count reads three points after the current location and forms a cubic with the location
    /// as its first point. Afterwards the paint is cleared, so a following LineTo starts a new
    /// polyline.
    /// </summary>
    private int AddCurveTo(PathSegment segment, int index, bool relative) {
        for (int counter = 0; counter < segment.Count(); ++counter)
        {
            var bezier = new System.Drawing.PointF[4] {
                System.Drawing.PointF.Empty,
                System.Drawing.PointF.Empty,
                System.Drawing.PointF.Empty,
                System.Drawing.PointF.Empty };

            System.Array.Copy(this.renderer.GetPoints(), index, bezier, 1, 3);

            System.Drawing.PointF current = this.renderer.GetLocation();
            bezier[0] = current;

            if (relative)
            {
                for (int i = 1; i < 4; ++i)
                {
                    bezier[i] = new System.Drawing.PointF(bezier[i].X + current.X, bezier[i].Y + current.Y);
                }
            }

            index += 3;
            // The end point is stored before the array is transformed, so the location stays in
            // shape coordinates. PointF is a value type, so the later in-place transform does not
            // affect the stored location.
            this.renderer.SetLocation(bezier[3]);
            this.renderer.GetPrimaryGeometry().TransformPoints(bezier, false);

            ((IContentGroup)this.renderer.GetOutlinePath()).Add((ShapeElement)new AnimationFrame(bezier));
        }

        this.renderer.SetPaint((ShapeElement)null);

        return index;
    }

    private void CloseFigure() {
        // Marks the whole outline path as closed.
        this.renderer.GetOutlinePath().SetClosed(true);
    }

    /// <summary>
    /// Reads four points: two opposite corners of the bounding box, then a start point and an end
    /// point whose directions from the center give the angles. The corners are sorted so the box
    /// always has its smaller coordinates first.
    /// </summary>
    private CurvePoints[] CreateArc(ref int index, bool clockwise) {
        var array = new System.Drawing.PointF[4] {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        };

        System.Array.Copy(this.renderer.GetPoints(), index, array, 0, 4);

        index += 4;

        var temp0 = array[0];
        var temp1 = array[1];

        float BX1 = temp0.X;
        float Y1 = temp0.Y;
        float BX2 = temp1.X;
        float Y2 = temp1.Y;

        if (temp0.X > temp1.X) {
            BX1 = temp1.X;
            BX2 = temp0.X;
        }

        if (temp0.Y > temp1.Y) {
            Y1 = temp1.Y;
            Y2 = temp0.Y;
        }

        var distX = (BX2 - BX1) * 0.5f;
        var distY = (Y2 - Y1) * 0.5f;

        var centerX = BX1 + distX;
        var centerY = Y1 + distY;

        var startVector = new System.Drawing.PointF(array[2].X - centerX, array[2].Y - centerY);
        var endVector = new System.Drawing.PointF(array[3].X - centerX, array[3].Y - centerY);

        double startX = startVector.X;
        // The angle is the arccosine of x over the vector length, mirrored to 360 minus that angle
        // when y is negative, so the result falls in the range 0 to 360.
        double startCos = startX / System.Math.Sqrt((double)startVector.X * (double)startVector.X + (double)startVector.Y * (double)startVector.Y);
        double startAngle = AngleHelper.ToDegrees(System.Math.Acos(startCos));

        if (startVector.Y < 0f) {
            startAngle = 360d - startAngle;
        }

        double endX = endVector.X;
        double endCos = endX / System.Math.Sqrt((double)endVector.X * (double)endVector.X + (double)endVector.Y * (double)endVector.Y);
        double endAngle = AngleHelper.ToDegrees(System.Math.Acos(endCos));

        if (endVector.Y < 0f) {
            endAngle = 360d - endAngle;
        }

        double sweepAngle;

        // For a box from (0,0) to (100,50), a start at (100,25) gives 0 degrees and an end at
        // (50,50) gives 90 degrees. The clockwise sweep is then 90, and the counter-clockwise
        // sweep is 90 - 360 - 0 = -270.
        if (clockwise) {
            sweepAngle = endAngle > startAngle ? endAngle - startAngle : 360d - startAngle + endAngle;
        }
        else {
            sweepAngle = endAngle > startAngle ? endAngle - 360d - startAngle : endAngle - startAngle;
        }

        var geometry = new ArcPathBuilder();

        geometry.SetStartAngle(startAngle);
        geometry.SetSweepAngle(sweepAngle);
        geometry.SetSize(new System.Drawing.SizeF(BX2 - BX1, Y2 - Y1));
        geometry.SetLocation(new System.Drawing.PointF(BX1, Y1));

        return this.BuildCurves(geometry);
    }

    /// <summary>
    /// Flattens the builder's cubics into four points each, maps all of them through the primary
    /// geometry in one call, and writes new CurvePoints values back into the same array. The result
    /// has the same number of curves as the builder produced.
    /// </summary>
    private CurvePoints[] BuildCurves(ArcPathBuilder builder) {
        var ellipses = builder.GetCurves();
        var points = new System.Drawing.PointF[ellipses.Length * 4];

        int counter = 0;
        int index = 0;

        for (int i = 0; i < ellipses.Length; ++i) {
            points[counter] = ellipses[index].GetStart();
            ++counter;

            points[counter] = ellipses[index].GetControl1();
            ++counter;

            points[counter] = ellipses[index].GetControl2();
            ++counter;

            points[counter] = ellipses[index].GetEnd();
            ++counter;

            ++index;
        }

        this.renderer.GetPrimaryGeometry().TransformPoints(points, false);
        counter = 0;

        for (int i = 0; i < ellipses.Length; ++i) {
            // CurvePoints is a value type, so the filled copy must be stored back into the array
            // at index i.
            CurvePoints path = default(CurvePoints);

            path.SetStart(points[counter]);
            ++counter;

            path.SetControl1(points[counter]);
            ++counter;

            path.SetControl2(points[counter]);
            ++counter;

            path.SetEnd(points[counter]);
            ++counter;

            ellipses[i] = path;
        }

        return ellipses;
    }
}
