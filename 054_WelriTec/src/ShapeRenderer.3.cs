/*
 * Turns a shape, or a group of shapes, into drawable element groups. CollectShapes climbs from the
 * requested node to its top-level ancestor and renders that whole tree through RenderNode, which
 * sends groups to RenderGroup and single shapes to RenderSingleShape. RenderSingleShape first
 * rebuilds the shared `context` field in PrepareContext. It then walks the shape's path segments
 * with one running point index, so each helper consumes its points and returns the next index.
 * BuildShapeElements adds fills, picture, strokes, text and hyperlink. Each rendered group is
 * handed to StoreResult, and the caller's result is then read back through GetCachedGroup rather
 * than taken from RenderNode's return value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;

internal class ShapeRenderer : ShapeRendererBase
{
    /// <summary>
    /// Rebuilt by PrepareContext for every single shape. All segment, fill, stroke and picture
    /// helpers read it, so they only make sense while RenderSingleShape is working on that shape.
    /// </summary>
    private GameContext context;

    /// <summary>
    /// Built from the settings passed in, which CreateFor passes as null.
    /// </summary>
    private readonly ShapeTextLayout textLayout;

    /// <summary>
    /// Set by CollectShapes. When RenderNode meets this node's shape while walking the tree, it
    /// uses this instance instead of a fresh ShapeNode2, so the caller's node is the one whose size
    /// and flip state are used and stored.
    /// </summary>
    private ShapeNode2 rootNode;

    /// <summary>
    /// Chooses between ContextProvider and ContextFactory in ApplyWordArt.
    /// </summary>
    private readonly bool useContextProvider;

    internal ShapeRenderer(ShapeSettings settings, RenderContext renderContext, Hashtable cache, bool useContextProvider)
        : base(renderContext, cache)
    {
        textLayout = new ShapeTextLayout(settings);
        this.useContextProvider = useContextProvider;
    }

    /// <summary>
    /// Renders with no text settings, uses the owning document's CanvasCache as the cache, and
    /// takes the ContextFactory path for WordArt. RenderShape keeps the rendered entries cached.
    /// </summary>
    internal static ElementGroup CreateFor(ShapeNode2 node, RenderContext renderContext)
    {
        WelriTec.Fields.Shape.ShapeBase shapeBase = node.GetShape();
        Document document = shapeBase.Document;
        ShapeRenderer renderer = new ShapeRenderer(null, renderContext, document.CanvasCache, false);
        return renderer.RenderShape(node);
    }

    internal ElementGroup RenderShape(ShapeNode2 node)
    {
        return CollectShapes(node, true);
    }

    /// <summary>
    /// A hidden shape yields an empty group and a cached node returns at once. Otherwise the whole
    /// tree is rendered from the top-level ancestor, because a child's layout is built from its
    /// ancestors' matrices and scales. When keepCached is false, the top-level entry is removed
    /// only after the result has been read.
    /// </summary>
    internal ElementGroup CollectShapes(ShapeNode2 node, bool keepCached)
    {
        WelriTec.Fields.Shape.ShapeBase shapeBase = node.GetShape();
        rootNode = node;
        if (shapeBase.Hidden)
        {
            return new ElementGroup();
        }

        ElementGroup cached = GetCachedGroup(node, false);
        if (cached != null)
        {
            return cached;
        }

        // Each step casts ParentObject to ShapeBase, so every non-top-level shape must have a
        // ShapeBase parent or the cast throws.
        while (!shapeBase.IsTopLevel)
        {
            shapeBase = (WelriTec.Fields.Shape.ShapeBase)shapeBase.ParentObject;
        }

        // A new node is made only when the top-level shape differs from the requested one.
        // RenderNode later swaps the requested node back in when the walk reaches its shape.
        RenderNode((shapeBase != node.GetShape()) ? new ShapeNode2(shapeBase) : node, LayoutContext2.CreateDefault(), false);
        // Looked up for the requested node, which may lie deep inside the rendered tree, not for
        // the top-level node.
        ElementGroup result = GetCachedGroup(node, false);
        if (!keepCached)
        {
            RemoveFromCache(shapeBase);
        }

        return result;
    }

    /// <summary>
    /// `flipped` carries down from flipped ancestors that have no wrap polygon of their own. It
    /// controls whether BuildShapeElements collects an image for the wrap polygon.
    /// </summary>
    private ElementGroup RenderNode(ShapeNode2 node, LayoutContext2 layout, bool flipped)
    {
        if (node.GetShape() == rootNode.GetShape())
        {
            node = rootNode;
        }

        if (node.GetShape().ShapeType == ShapeType.Group)
        {
            return RenderGroup(node, layout, flipped);
        }

        return RenderSingleShape(node, layout, flipped);
    }

    /// <summary>
    /// Child content is placed through the group's content matrix, appended to the parent's matrix.
    /// Child scale is group size divided by coordinate size, times the rotated parent scale. For
    /// example, width 200, CoordSizeWidth 1000 and scaleX 1 give childScaleX 0.2. Rotation adds up
    /// along the tree.
    /// </summary>
    private ElementGroup RenderGroup(ShapeNode2 node, LayoutContext2 layout, bool flipped)
    {
        WelriTec.Fields.ShapeGroup shapeGroup = (WelriTec.Fields.ShapeGroup)node.GetShape();
        SizeF nodeSize = node.GetSize();
        // An empty node size falls back to the group's own Size.
        SizeF size = nodeSize.IsEmpty ? shapeGroup.Size : node.GetSize();

        TransformMatrix contentMatrix = ShapeLayout.CreateContentMatrix((WelriTec.Fields.Shape.ShapeBase)shapeGroup, size, false);
        contentMatrix.Multiply(layout.GetMatrix(), MatrixOrder.Append);
        TransformMatrix boundsMatrix = ShapeLayout.CreateContentMatrix((WelriTec.Fields.Shape.ShapeBase)shapeGroup, size, true);
        boundsMatrix.Multiply(layout.GetMatrix(), MatrixOrder.Append);
        SizeF scaledSize = ShapeLayout.GetRotatedSize((WelriTec.Fields.Shape.ShapeBase)shapeGroup, layout.GetScaleX(), layout.GetScaleY());
        float scaleX = scaledSize.Width;
        float scaleY = scaledSize.Height;
        float childScaleX = (float)(size.Width / shapeGroup.CoordSizeWidth) * scaleX;
        float childScaleY = (float)(size.Height / shapeGroup.CoordSizeHeight) * scaleY;
        float rotation = (float)(shapeGroup.Rotation + layout.GetRotation());
        bool isFlipped = node.IsFlipped();
        ElementList polygons = new ElementList();
        ElementGroup result = new ElementGroup();
        // Non-null only when this group node is flipped and the group has wrap vertices. In that
        // case children are told not to collect their own wrap images.
        PointF[] wrapPoints = GetGroupWrapPoints(shapeGroup, size, isFlipped, rotation);

        foreach (WelriTec.Fields.Shape.ShapeBase child in shapeGroup.ChildObjects)
        {
            // Writes the group's flip onto any child that has none. This changes the child shape
            // object itself, not just this render pass.
            if (shapeGroup.FlipOrientation != FlipOrientation.None && child.FlipOrientation == FlipOrientation.None)
            {
                child.FlipOrientation = shapeGroup.FlipOrientation;
            }

            ShapeNode2 childNode = new ShapeNode2(child);
            ElementGroup childGroup = RenderNode(childNode, new LayoutContext2(contentMatrix, childScaleX, childScaleY, rotation), wrapPoints == null && (flipped || isFlipped));
            // The child's wrap polygon is expressed in child space, so it is moved by the child
            // group's transform before being merged with its siblings.
            ElementGroup cachedChild = GetCachedGroup(childNode, false);
            PointPolygon childPolygon = childNode.GetWrapPolygon();
            if (childPolygon != null)
            {
                childPolygon.Transform(cachedChild.GetTransform());
                polygons.AddOrMerge(childPolygon);
            }

            ((ElementContainer)result).Add((IVisitable)childGroup);
        }

        ShapeWriter5 writer = new ShapeWriter5(result);
        writer.SetNode(node);
        // Explicit group wrap points take precedence. Otherwise the polygon is the merge of the
        // children's polygons.
        PointPolygon polygon = wrapPoints != null ? new PointPolygon(wrapPoints) : ElementUtil.MergePolygons(polygons);
        writer.SetWrapPolygon(polygon);
        StoreResult(node.GetShape(), writer);
        return result;
    }

    /// <summary>
    /// Vertices are scaled by size/21600 on each axis and then rotated about the centre of `size`.
    /// For example, with size 100x50 the vertex (21600, 0) becomes (100, 0) before rotation.
    /// Vertices are only read when the group is flipped.
    /// </summary>
    private static PointF[] GetGroupWrapPoints(WelriTec.Fields.ShapeGroup shapeGroup, SizeF size, bool flipped, float rotation)
    {
        PathPoint2[] vertices = flipped ? shapeGroup.WrapPolygonVertices : null;
        PointF[] points = ShapePathHelper.ToPoints(vertices);
        if (points != null)
        {
            TransformMatrix matrix = new TransformMatrix();
            matrix.Scale((float)size.Width / 21600f, (float)size.Height / 21600f);
            matrix.RotateAt(rotation, new PointF(size.Width / 2f, size.Height / 2f), MatrixOrder.Append);
            matrix.TransformPoints(points);
        }

        return points;
    }

    /// <summary>
    /// Three cases. An embedded shape gets stroke corner adjustment and a brush outline. A shape
    /// with segments is walked segment by segment. Anything else stores an empty group for the
    /// node. All three cases then build a translated group, apply WordArt and extrusion, add
    /// elements and store the result.
    /// </summary>
    private ElementGroup RenderSingleShape(ShapeNode2 node, LayoutContext2 layout, bool flipped)
    {
        WelriTec.Fields.ShapeObject shape = (WelriTec.Fields.ShapeObject)node.GetShape();
        PrepareContext(node, shape, layout);
        if (DrawingConverter.IsEmbeddedShape(shape))
        {
            if (shape.Stroked)
            {
                AdjustStrokeCorners();
            }

            AddBrushOutline(shape);
        }
        else if (context.GetSegments() != null)
        {
            // One index is shared by all segments, because the points for every segment sit one
            // after another in context.GetPoints().
            int pointIndex = 0;
            for (int i = 0; i < context.GetSegments().Length; i++)
            {
                PathSegment segment = context.GetSegments()[i];
                ProcessSegment(segment, ref pointIndex);
            }
        }
        else
        {
            ShapeWriter5 emptyWriter = new ShapeWriter5(new ElementGroup());
            emptyWriter.SetNode(node);
            StoreResult(node.GetShape(), emptyWriter);
        }

        ElementGroup group = new ElementGroup();
        // A shape inside a group is positioned by the group layout's transformed origin; other
        // shapes use their own layout's origin.
        if (shape.Owner is WelriTec.Fields.ShapeGroup)
        {
            group.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f, context.GetGroupLayout().TransformedOrigin().X, context.GetGroupLayout().TransformedOrigin().Y));
        }
        else
        {
            group.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f, context.GetLayout().TransformedOrigin().X, context.GetLayout().TransformedOrigin().Y));
        }

        if (context.GetShape().WordArt.On)
        {
            group = ApplyWordArt(group);
        }

        if (shape.ExtrusionOn)
        {
            ApplyExtrusion(shape);
        }

        ShapeWriter5 writer = new ShapeWriter5(group);
        // Elements are built before SetNode and StoreResult, so the stored writer already holds
        // the finished group and wrap polygon.
        BuildShapeElements(node, layout, writer, flipped);
        writer.SetNode(node);
        StoreResult(node.GetShape(), writer);
        return group;
    }

    /// <summary>
    /// Must run before any segment or element work, because it replaces `context`. A horizontal
    /// rule with a width percent takes that share of the available width; for example, 50 of 400
    /// gives 200. Fit-to-text measures through the first context and then builds a second one,
    /// since the context is created from the node's size.
    /// </summary>
    private void PrepareContext(ShapeNode2 node, WelriTec.Fields.ShapeObject shape, LayoutContext2 layout)
    {
        if (shape.HorizontalRule.IsEnabled())
        {
            SizeF size;
            if (shape.HorizontalRule.GetWidthPercent() > 0d)
            {
                size = new SizeF((float)(shape.HorizontalRule.GetWidthPercent() * 0.01f) * node.GetAvailableWidth(), (float)shape.Height);
            }
            else
            {
                size = new SizeF((float)shape.Width, (float)shape.Height);
            }

            node.SetSize(size);
        }

        context = new GameContext(node, layout, RenderCache);
        if (shape.CanFitText() && shape.IsFitTextboxToText && !textLayout.IsAvailable)
        {
            node.SetSize(textLayout.MeasureShape(context));
            context = new GameContext(node, layout, RenderCache);
        }
    }

    /// <summary>
    /// In provider mode the returned group replaces the caller's group and the elements become
    /// null. In factory mode the group is kept and the factory's elements are used. With null
    /// elements, BuildShapeElements skips fills, picture and strokes but still arranges text.
    /// </summary>
    private ElementGroup ApplyWordArt(ElementGroup group)
    {
        ElementGroup elements = null;
        if (useContextProvider)
        {
            group = ContextProvider.CreateGroup(context);
        }
        else
        {
            elements = ContextFactory.CreateElements(context);
        }

        context.SetElements(elements);
        return group;
    }

    /// <summary>
    /// Only wireframe render mode changes the elements, by attaching them under a PathDrawer root.
    /// </summary>
    private void ApplyExtrusion(WelriTec.Fields.ShapeObject shape)
    {
        if (shape.RenderMode == ItemKind4.WireFrame)
        {
            PathDrawer drawer = new PathDrawer(context);
            context.SetElements(drawer.AttachRoot(context.GetElements(), shape.IsParallelExtrusion));
        }
    }

    /// <summary>
    /// Fills, then picture, then strokes are added to the group in that order. A horizontal rule
    /// gets a nested group so that its alignment offset moves only the rule. A ShapeBuilder exists
    /// only when the shape or an ancestor is flipped and the shape has no explicit wrap vertices;
    /// its image then becomes the wrap polygon.
    /// </summary>
    private void BuildShapeElements(ShapeNode2 node, LayoutContext2 layout, ShapeWriter5 writer, bool flipped)
    {
        ElementGroup group = writer.GetGroup();
        WelriTec.Fields.ShapeObject shape = (WelriTec.Fields.ShapeObject)node.GetShape();
        if (context.GetElements() != null)
        {
            FillFactory fillFactory = new FillFactory();
            // The element count is read once, before AddBrushOutline or other code could change
            // the list during this pass.
            int count = ((ElementContainer)context.GetElements()).GetCount();
            if (shape.HorizontalRule.IsEnabled())
            {
                ElementGroup ruleGroup = new ElementGroup();
                ((ElementContainer)group).Add((IVisitable)ruleGroup);
                group = ruleGroup;
                ShapeHorizontalAlignment alignment = shape.HorizontalRule.GetAlignment();
                SizeF size = node.GetSize();
                AlignHorizontalRule(alignment, size.Width, node.GetAvailableWidth(), ruleGroup);
            }

            PointF[] wrapPoints = GetWrapPoints((WelriTec.Fields.Shape.ShapeBase)shape);
            ShapeBuilder builder = null;
            if (wrapPoints == null && (flipped || node.IsFlipped()))
            {
                builder = new ShapeBuilder(RenderCache);
            }

            AddFillElements(group, count, fillFactory, builder);
            AddPicture(group, shape, layout, builder);
            AddStrokeElements(group, count, fillFactory, builder);
            // Explicit wrap points win, then the builder image; otherwise there is no wrap
            // polygon.
            writer.SetWrapPolygon(wrapPoints != null ? new PointPolygon(wrapPoints, true) : builder != null ? builder.GetImage() : null);
        }

        textLayout.ArrangeShape(context, group);
        // A hyperlink is attached only to shapes whose parent is a shape group and whose HRef
        // passes HyperlinkValidator.
        if (shape.ParentObject != null && shape.ParentObject.DocumentObjectType == DocumentObjectType.ShapeGroup && HyperlinkValidator.IsValid(shape.HRef))
        {
            group.SetHyperlink(new DestinationLink(shape.BoundsInPoints, shape.HRef));
        }
    }

    /// <summary>
    /// Returns null when the shape has no wrap vertices. Otherwise the vertices are mapped through
    /// the shape's layout.
    /// </summary>
    private PointF[] GetWrapPoints(WelriTec.Fields.Shape.ShapeBase shape)
    {
        PointF[] points = null;
        if (shape.WrapPolygonVertices != null)
        {
            points = ShapePathHelper.ToPoints(shape.WrapPolygonVertices);
            context.GetLayout().TransformPoints(points, false);
        }

        return points;
    }

    /// <summary>
    /// A null transform is first replaced with the identity so the translation has a matrix to act
    /// on. For example, with availableWidth 500 and width 300, Center shifts by 100 and Right by
    /// 200. Any other alignment leaves the group in place.
    /// </summary>
    private static void AlignHorizontalRule(ShapeHorizontalAlignment alignment, float width, float availableWidth, ElementGroup group)
    {
        if (TransformMatrix.AreEqual(group.GetTransform(), null))
        {
            group.SetTransform(new TransformMatrix());
        }

        switch (alignment)
        {
        case ShapeHorizontalAlignment.Center:
            group.GetTransform().Translate((availableWidth - width) * 0.5f, 0f, MatrixOrder.Append);
            break;
        case ShapeHorizontalAlignment.Right:
            group.GetTransform().Translate(availableWidth - width, 0f, MatrixOrder.Append);
            break;
        }
    }

    /// <summary>
    /// Elements without a fill are skipped. For a FillContainer on a rotated shape whose texture
    /// does not rotate, and which is not WordArt or an image, the fill's bounds are set from the
    /// element's measured bounds. The builder is reset with each fill element added.
    /// </summary>
    private void AddFillElements(ElementGroup group, int count, FillFactory fillFactory, ShapeBuilder builder)
    {
        for (int i = 0; i < count; i++)
        {
            DrawingElement element = (DrawingElement)((ElementContainer)context.GetElements()).GetItem(i);
            if (element.GetFill() == null)
            {
                continue;
            }

            // All five conditions must hold before the bounds are measured; any one failing keeps
            // the fill's existing bounds.
            if (element.GetFill() is FillContainer && context.GetShape().Rotation != 0d && !context.GetShape().IsTextureRotated && !context.GetShape().IsWordArt && !context.GetShape().IsImage)
            {
                BoundsMeasurer measurer = new BoundsMeasurer();
                ((FillContainer)element.GetFill()).SetBounds(measurer.Measure((IVisitable)element));
            }

            DrawingElement fillElement = fillFactory.CreateElement(element, false, true);
            ((ElementContainer)group).Add((IVisitable)fillElement);
            if (builder != null)
            {
                builder.ResetWithElement(fillElement);
            }
        }
    }

    /// <summary>
    /// The picture sits in its own group carrying the shape matrix. It is drawn from the origin at
    /// the context's image size, with the picture's crop values and optional chroma key. The
    /// builder receives the same bytes and bounds.
    /// </summary>
    private void AddPicture(ElementGroup group, WelriTec.Fields.ShapeObject shape, LayoutContext2 layout, ShapeBuilder builder)
    {
        if (!shape.HasImage)
        {
            return;
        }

        ElementGroup pictureGroup = new ElementGroup();
        pictureGroup.SetTransform(ShapeLayout.CreateShapeMatrix((WelriTec.Fields.Shape.ShapeBase)shape, layout));
        WelriTec.Fields.DocPicture picture = shape.ImageData;
        byte[] imageBytes = DrawingConverter.GetPictureBytes(picture);
        ImageElement image = new ImageElement(PointF.Empty, context.GetImageSize(), imageBytes, new CropRect((double)picture.CropFromLeft, (double)picture.CropFromRight, (double)picture.CropFromTop, (double)picture.CropFromBottom), GetChromaKey(picture));
        ApplyRecolor(shape, image);
        ((ElementContainer)pictureGroup).Add((IVisitable)image);
        ((ElementContainer)group).Add((IVisitable)pictureGroup);
        if (builder != null)
        {
            builder.SetImageBytes(imageBytes, image.GetBounds());
        }
    }

    /// <summary>
    /// Adds at most one recolor effect, only when ImageRecolor is not Color.Empty. An empty effect
    /// array is still set otherwise.
    /// </summary>
    private static void ApplyRecolor(WelriTec.Fields.ShapeObject shape, ImageElement image)
    {
        ArrayList arrayList = new ArrayList();
        if (shape.ImageRecolor != Color.Empty)
        {
            arrayList.Add(new RecolorItem(ArgbColor.FromColor(shape.ImageRecolor)));
        }

        RecolorEffect[] array = new RecolorEffect[arrayList.Count];
        arrayList.CopyTo(array);
        image.SetEffects((ICollection)array);
    }

    /// <summary>
    /// Returns null when no chroma key is specified, so ImageElement gets no chroma effect.
    /// </summary>
    private static ChromaKeyEffect GetChromaKey(WelriTec.Fields.DocPicture picture)
    {
        if (!picture.IsChromaKeySpecified)
        {
            return null;
        }

        return new ChromaKeyEffect(ArgbColor.FromColor(picture.ChromaKey), 10);
    }

    /// <summary>
    /// Only stroked elements are handled. Line ends are added only when their group holds items.
    /// Each dash piece is wrapped by FillFactory with flags opposite to the fill pass: true/false
    /// here, false/true in AddFillElements.
    /// </summary>
    private void AddStrokeElements(ElementGroup group, int count, FillFactory fillFactory, ShapeBuilder builder)
    {
        for (int i = 0; i < count; i++)
        {
            DrawingElement element = (DrawingElement)((ElementContainer)context.GetElements()).GetItem(i);
            if (element.GetStroke() == null)
            {
                continue;
            }

            if (builder != null)
            {
                builder.ResetWithLinkedElement(element);
            }

            // When non-null, the result is read at indexes 0 and 1, one for each end of the line.
            DrawingElement[] lineEnds = LineEndingBuilder.CreateShapes(element, context.GetShape().Stroke.GetLineEnds());
            if (lineEnds != null)
            {
                if (((ElementContainer)lineEnds[0]).GetCount() > 0)
                {
                    ((ElementContainer)group).Add((IVisitable)lineEnds[0]);
                }

                if (((ElementContainer)lineEnds[1]).GetCount() > 0)
                {
                    ((ElementContainer)group).Add((IVisitable)lineEnds[1]);
                }
            }

            DrawingElement[] dashes = DashingVisitor.Dash(element);
            for (int j = 0; j < dashes.Length; j++)
            {
                ((ElementContainer)group).Add((IVisitable)fillFactory.CreateElement(dashes[j], true, false));
            }
        }
    }

    /// <summary>
    /// Does nothing without a brush. The corners of the coordinate-size rectangle, in the order
    /// top-left, top-right, bottom-right, bottom-left, are mapped through the layout. They become a
    /// BrushTransform on a new brush element appended to the context's elements.
    /// </summary>
    private void AddBrushOutline(WelriTec.Fields.ShapeObject shape)
    {
        if (context.GetBrush() == null)
        {
            return;
        }

        PointF[] array = new PointF[4]
        {
            PointF.Empty,
            new PointF((float)shape.CoordSize.Width, 0f),
            new PointF(shape.CoordSize.Width, (float)shape.CoordSize.Height),
            new PointF(0f, (float)shape.CoordSize.Height)
        };
        context.GetLayout().TransformPoints(array, false);
        DrawingElement element = new DrawingElement((BrushOperation)null);
        element.SetBrush(context.GetBrush());
        ((ElementContainer)element).Add((IVisitable)BrushTransform.FromPoints(array, true));
        ((ElementContainer)context.GetElements()).Add((IVisitable)element);
    }

    /// <summary>
    /// Stroke weight is divided by the layout scale to get thickness in shape coordinates. For
    /// example, weight 2 with scale.X 0.5 gives 4 for left and right. Top and bottom always share
    /// the same value.
    /// </summary>
    private void AdjustStrokeCorners()
    {
        double strokeWeight = context.GetShape().StrokeWeight;
        PointF scale = context.GetLayout().GetScaleFactor();
        float top = (float)(strokeWeight / scale.Y);
        float bottom = (float)(strokeWeight / scale.Y);
        float left = (float)(strokeWeight / scale.X);
        float right = (float)(strokeWeight / scale.X);
        PointF[] pointArray = GetCornerPoints(context.GetShape().CoordSize, top, right, bottom, left);
        context.GetLayout().TransformPoints(pointArray, false);
        // The eight points are consumed as four pairs, one pair per edge, in the order built by
        // GetCornerPoints.
        CornerAdjuster.Adjust(context, pointArray[0], pointArray[1]);
        CornerAdjuster.Adjust(context, pointArray[2], pointArray[3]);
        CornerAdjuster.Adjust(context, pointArray[4], pointArray[5]);
        CornerAdjuster.Adjust(context, pointArray[6], pointArray[7]);
    }

    /// <summary>
    /// Pairs are: top edge, stretched by the full left and right widths at half the top offset;
    /// right edge, at half the right offset; bottom edge, stretched like the top at half the bottom
    /// offset; and left edge, at half the left offset.
    /// </summary>
    private static PointF[] GetCornerPoints(Size size, float top, float right, float bottom, float left)
    {
        float num = top * 0.5f;
        float num2 = left * 0.5f;
        float num3 = right * 0.5f;
        float num4 = bottom * 0.5f;
        return new PointF[8]
        {
            new PointF(0f - left, 0f - num),
            new PointF((float)size.Width + right, 0f - num),
            new PointF((float)size.Width + num3, 0f),
            new PointF((float)size.Width + num3, size.Height),
            new PointF(0f - left, (float)size.Height + num4),
            new PointF((float)size.Width + right, (float)size.Height + num4),
            new PointF(0f - num2, 0f),
            new PointF(0f - num2, size.Height)
        };
    }

    /// <summary>
    /// Each case advances `index` past the points it consumes. MoveTo takes one point and marks a
    /// pending move. Close and End take none. The ignored types consume no points. An unlisted
    /// value throws ArgumentOutOfRangeException.
    /// </summary>
    private void ProcessSegment(PathSegment segment, ref int index)
    {
        switch (segment.GetSegmentType())
        {
        case PathSegmentType.LineTo:
            index = AddLines(segment, index);
            break;
        case PathSegmentType.CurveTo:
            index = AddCurves(segment, index, false);
            break;
        case PathSegmentType.MoveTo:
            context.StartFigure();
            context.SetCurrentPoint(context.GetPoints()[index]);
            context.SetPendingMove(true);
            index++;
            break;
        case PathSegmentType.Close:
            CloseFigure();
            break;
        case PathSegmentType.End:
            context.EndPath();
            break;
        case PathSegmentType.AngleEllipseTo:
            // Clearing the current curve makes a later LineTo start a new CurvePath instead of
            // appending to a path that ended before this arc.
            context.SetCurrentCurve((IVisitable)null);
            index = AddAngleEllipses(segment, index, context.HasPendingMove());
            break;
        case PathSegmentType.AngleEllipse:
            context.StartFigure();
            index = AddAngleEllipses(segment, index, false);
            break;
        case PathSegmentType.ArcTo:
            context.SetCurrentCurve((IVisitable)null);
            index = AddArcs(segment, index, false, context.HasPendingMove());
            break;
        case PathSegmentType.Arc:
            context.StartFigure();
            index = AddArcs(segment, index, false, false);
            break;
        case PathSegmentType.ClockwiseArcTo:
            context.SetCurrentCurve((IVisitable)null);
            index = AddArcs(segment, index, true, context.HasPendingMove());
            break;
        case PathSegmentType.ClockwiseArc:
            context.StartFigure();
            index = AddArcs(segment, index, true, false);
            break;
        case PathSegmentType.EllipticalQuadrantX:
            context.SetCurrentCurve((IVisitable)null);
            index = AddQuadrants(segment, index, true);
            break;
        case PathSegmentType.EllipticalQuadrantY:
            context.SetCurrentCurve((IVisitable)null);
            index = AddQuadrants(segment, index, false);
            break;
        case PathSegmentType.NoFill:
            context.GetPathStyle().SetBrush((Brush2)null);
            break;
        case PathSegmentType.NoLine:
            context.GetPathStyle().SetBrush((BrushOperation)null);
            break;
        case PathSegmentType.FillColor:
            // FillColor skips one point without reading it, then restores the context brush as the
            // path fill.
            index = index + 1;
            context.GetPathStyle().SetBrush(context.GetBrush());
            break;
        case PathSegmentType.None:
        case PathSegmentType.Extension:
        case PathSegmentType.QuadraticBezier:
        case PathSegmentType.AutoLine:
        case PathSegmentType.AutoCurve:
        case PathSegmentType.CornerLine:
        case PathSegmentType.CornerCurve:
        case PathSegmentType.SmoothLine:
        case PathSegmentType.SmoothCurve:
        case PathSegmentType.SymmetricLine:
        case PathSegmentType.SymmetricCurve:
        case PathSegmentType.Freeform:
        case PathSegmentType.LineColor:
            break;
        default:
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Each point adds one quarter ellipse from the current point, alternating between x-first and
    /// y-first, starting with `xFirst`.
    /// </summary>
    private int AddQuadrants(PathSegment segment, int index, bool xFirst)
    {
        for (int i = 0; i < segment.GetPointCount(); i++)
        {
            AddCurveSet(CreateQuadrant(ref index, xFirst));
            xFirst = !xFirst;
        }

        context.SetPendingMove(false);
        return index;
    }

    /// <summary>
    /// The radii are the absolute x and y distances between the current point and the next point.
    /// For example, going from (0,0) to (10,20) x-first gives radii 10 and 20, location (-10,0),
    /// size 20x40, start 270 and sweep 90: the arc runs from (0,0) to (10,20) around the centre
    /// (0,20).
    /// </summary>
    private ElementStyle[] CreateQuadrant(ref int index, bool xFirst)
    {
        PointF[] array = new PointF[2];
        array[0] = context.GetCurrentPoint();
        array[1] = context.GetPoints()[index];
        context.SetCurrentPoint(context.GetPoints()[index]);
        index++;
        float radiusX = Math.Abs(array[1].X - array[0].X);
        float radiusY = Math.Abs(array[1].Y - array[0].Y);
        PointF location = xFirst
            ? new PointF(array[0].X - radiusX, array[1].Y - radiusY)
            : new PointF(array[1].X - radiusX, array[0].Y - radiusY);
        SizeF size = new SizeF(radiusX * 2f, radiusY * 2f);
        float startAngle;
        float sweepAngle;
        if (array[0].X < array[1].X && array[0].Y < array[1].Y)
        {
            if (xFirst)
            {
                startAngle = 270f;
                sweepAngle = 90f;
            }
            else
            {
                startAngle = 180f;
                sweepAngle = -90f;
            }
        }
        else if (array[0].X < array[1].X && array[0].Y > array[1].Y)
        {
            if (xFirst)
            {
                startAngle = 90f;
                sweepAngle = -90f;
            }
            else
            {
                startAngle = 180f;
                sweepAngle = 90f;
            }
        }
        else if (array[0].X > array[1].X && array[0].Y > array[1].Y)
        {
            if (xFirst)
            {
                startAngle = 90f;
                sweepAngle = 90f;
            }
            else
            {
                startAngle = 0f;
                sweepAngle = -90f;
            }
        }
        else
        {
            if (xFirst)
            {
                startAngle = 270f;
                sweepAngle = -90f;
            }
            else
            {
                startAngle = 0f;
                sweepAngle = 90f;
            }
        }

        ArcGeometry arc = new ArcGeometry();
        arc.SetLocation(location);
        arc.SetSize(size);
        arc.SetStartAngle((double)startAngle);
        arc.SetSweepAngle((double)sweepAngle);
        return CreateCurves(arc);
    }

    /// <summary>
    /// Lines append to the current CurvePath when one exists. A new path is started with the
    /// pending move point, so the figure begins where MoveTo left it. Each point is mapped through
    /// the layout one at a time.
    /// </summary>
    private int AddLines(PathSegment segment, int index)
    {
        PointF[] array = new PointF[1]
        {
            PointF.Empty
        };
        CurvePath path = context.GetCurrentCurve() as CurvePath;
        if (path == null)
        {
            path = new CurvePath();
            ((ElementContainer)context.GetPath()).Add((IVisitable)path);
            context.SetCurrentCurve((IVisitable)path);
            if (context.HasPendingMove())
            {
                array[0] = context.GetCurrentPoint();
                context.GetLayout().TransformPoints(array, false);
                path.GetPoints().Add(array[0]);
            }
        }

        int count = segment.GetPointCount();
        for (int i = 0; i < count; i++)
        {
            context.SetCurrentPoint(context.GetPoints()[index]);
            array[0] = context.GetCurrentPoint();
            context.GetLayout().TransformPoints(array, false);
            path.GetPoints().Add(array[0]);
            index++;
        }

        return index;
    }

    /// <summary>
    /// Each arc uses four points, and `connect` applies only to the first arc of the segment. Any
    /// leftover points that do not make a group of four are not consumed.
    /// </summary>
    private int AddArcs(PathSegment segment, int index, bool clockwise, bool connect)
    {
        int count = segment.GetPointCount() / 4;
        for (int i = 0; i < count; i++)
        {
            ElementStyle[] curves = CreateArc(ref index, clockwise);
            if (connect)
            {
                ConnectToCurrent(curves);
                connect = false;
            }

            AddCurveSet(curves);
        }

        context.SetPendingMove(false);
        return index;
    }

    /// <summary>
    /// Adds a straight joining path only when the context path is still empty and the arc's first
    /// point differs from the current point.
    /// </summary>
    private void ConnectToCurrent(ElementStyle[] curves)
    {
        if (((ElementContainer)context.GetPath()).GetCount() != 0)
        {
            return;
        }

        PointF start = curves[0].GetStart();
        if (start.X == context.GetCurrentPoint().X && start.Y == context.GetCurrentPoint().Y)
        {
            return;
        }

        PointF[] array = new PointF[1]
        {
            PointF.Empty
        };
        array[0] = context.GetCurrentPoint();
        context.GetLayout().TransformPoints(array, false);
        CurvePath path = new CurvePath();
        path.GetPoints().Add(array[0]);
        path.GetPoints().Add(start);
        ((ElementContainer)context.GetPath()).Add((IVisitable)path);
    }

    /// <summary>
    /// Each Bézier piece gets its own CurveSet.
    /// </summary>
    private void AddCurveSet(ElementStyle[] curves)
    {
        for (int i = 0; i < curves.Length; i++)
        {
            CurveSet curveSet = new CurveSet();
            curveSet.AddBezier(curves[i]);
            ((ElementContainer)context.GetPath()).Add((IVisitable)curveSet);
        }
    }

    /// <summary>
    /// Each angle ellipse uses three points: centre, radius and angles. `connect` applies only to
    /// the first one.
    /// </summary>
    private int AddAngleEllipses(PathSegment segment, int index, bool connect)
    {
        int count = segment.GetPointCount() / 3;
        for (int i = 0; i < count; i++)
        {
            ElementStyle[] curves = CreateAngleEllipse(ref index);
            if (connect)
            {
                ConnectToCurrent(curves);
                connect = false;
            }

            AddCurveSet(curves);
        }

        context.SetPendingMove(false);
        return index;
    }

    /// <summary>
    /// Both angle values are divided by 65536; the start angle is taken from 360 and the sweep is
    /// negated. For example, angles.X 5898240 gives 90, so the start is 270.
    /// </summary>
    private ElementStyle[] CreateAngleEllipse(ref int index)
    {
        PointF center = context.GetPoints()[index];
        index++;
        PointF radius = context.GetPoints()[index];
        index++;
        PointF angles = context.GetPoints()[index];
        index++;
        ArcGeometry arc = new ArcGeometry();
        arc.SetStartAngle((double)(360f - angles.X / 65536f));
        arc.SetSweepAngle((double)(-angles.Y / 65536f));
        arc.SetSize(new SizeF(radius.X * 2f, radius.Y * 2f));
        arc.SetLocation(new PointF(center.X - radius.X, center.Y - radius.Y));
        return CreateCurves(arc);
    }

    /// <summary>
    /// Each curve takes three points, with the current point as its first point. With `relative`
    /// set they are offsets from the current point; the only call passes false. Afterwards the
    /// current curve is cleared so following lines start a new path.
    /// </summary>
    private int AddCurves(PathSegment segment, int index, bool relative)
    {
        for (int i = 0; i < segment.GetPointCount(); i++)
        {
            PointF[] array = new PointF[4]
            {
                PointF.Empty,
                PointF.Empty,
                PointF.Empty,
                PointF.Empty
            };
            // Array.Copy throws if fewer than three points remain after `index`.
            Array.Copy(context.GetPoints(), index, array, 1, 3);
            PointF current = context.GetCurrentPoint();
            array[0] = current;
            if (relative)
            {
                for (int j = 1; j < 4; j++)
                {
                    PointF point = array[j];
                    array[j] = new PointF(point.X + current.X, point.Y + current.Y);
                }
            }

            index += 3;
            // The current point is kept in untransformed shape coordinates before the array is
            // mapped, so the next segment starts from the right spot.
            context.SetCurrentPoint(array[3]);
            context.GetLayout().TransformPoints(array, false);
            ((ElementContainer)context.GetPath()).Add((IVisitable)new CurveSet(array));
        }

        context.SetCurrentCurve((IVisitable)null);
        return index;
    }

    private void CloseFigure()
    {
        context.GetPath().SetClosed(true);
    }

    /// <summary>
    /// The first two points are opposite corners of the bounding box in any order, and are
    /// normalised to left/top/right/bottom. The last two points give the start and end directions
    /// from the box centre.
    /// </summary>
    private ElementStyle[] CreateArc(ref int index, bool clockwise)
    {
        PointF[] array = new PointF[4]
        {
            PointF.Empty,
            PointF.Empty,
            PointF.Empty,
            PointF.Empty
        };
        Array.Copy(context.GetPoints(), index, array, 0, 4);
        index += 4;
        PointF first = array[0];
        PointF second = array[1];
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

        float halfWidth = (float)(right - left) * 0.5f;
        float halfHeight = (float)(bottom - top) * 0.5f;
        float centerX = left + halfWidth;
        float centerY = top + halfHeight;
        PointF startVector = new PointF(array[2].X - centerX, array[2].Y - centerY);
        PointF endVector = new PointF(array[3].X - centerX, array[3].Y - centerY);
        // The angle comes from acos of x over length, which covers 0 to 180, and is mirrored to
        // 360 minus that when y is negative.
        double startCos = startVector.X / Math.Sqrt((double)startVector.X * (double)startVector.X + (double)startVector.Y * (double)startVector.Y);
        double startAngle = AngleMath2.ToDegrees(Math.Acos(startCos));
        if (startVector.Y < 0f)
        {
            startAngle = 360d - startAngle;
        }

        double endCos = endVector.X / Math.Sqrt((double)endVector.X * (double)endVector.X + (double)endVector.Y * (double)endVector.Y);
        double endAngle = AngleMath2.ToDegrees(Math.Acos(endCos));
        if (endVector.Y < 0f)
        {
            endAngle = 360d - endAngle;
        }

        // For example, with box (0,0) to (100,100), start (100,50) gives angle 0 and end (50,100)
        // gives angle 90. Clockwise gives sweep 90; otherwise 90-360-0 gives -270.
        double sweepAngle;
        if (clockwise)
        {
            sweepAngle = endAngle > startAngle ? endAngle - startAngle : 360d - startAngle + endAngle;
        }
        else
        {
            sweepAngle = endAngle > startAngle ? endAngle - 360d - startAngle : endAngle - startAngle;
        }

        ArcGeometry arc = new ArcGeometry();
        arc.SetStartAngle(startAngle);
        arc.SetSweepAngle(sweepAngle);
        arc.SetSize(new SizeF(right - left, bottom - top));
        arc.SetLocation(new PointF(left, top));
        return CreateCurves(arc);
    }

    /// <summary>
    /// All Bézier points are flattened, four per curve, and mapped through the layout in one call,
    /// then written back. ElementStyle is a struct, so each rebuilt value must be stored back into
    /// the array.
    /// </summary>
    private ElementStyle[] CreateCurves(ArcGeometry arc)
    {
        ElementStyle[] curves = arc.GetBeziers();
        PointF[] points = new PointF[curves.Length * 4];
        int pointIndex = 0;
        for (int i = 0; i < curves.Length; i++)
        {
            points[pointIndex++] = curves[i].GetStart();
            points[pointIndex++] = curves[i].GetControl1();
            points[pointIndex++] = curves[i].GetControl2();
            points[pointIndex++] = curves[i].GetEnd();
        }

        context.GetLayout().TransformPoints(points, false);
        pointIndex = 0;
        for (int i = 0; i < curves.Length; i++)
        {
            ElementStyle curve = default(ElementStyle);
            curve.SetStart(points[pointIndex++]);
            curve.SetControl1(points[pointIndex++]);
            curve.SetControl2(points[pointIndex++]);
            curve.SetEnd(points[pointIndex++]);
            curves[i] = curve;
        }

        return curves;
    }
}
