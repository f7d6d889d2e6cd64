/*
 * Turns a document shape, or a shape group with all its children, into nested CompositeShape
 * drawing trees. A request first climbs to the top-level ancestor and converts that whole tree,
 * registering one ShapeRecord3 per shape. The requested shape's geometry is then read back from
 * that registry. Single shapes build their outline by replaying path commands against the shared
 * context field, through a point cursor that each command advances. Fills, the image, strokes,
 * text, hyperlinks and wrap polygons are then added to the shape's record in that order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ShapeFactory2 : ShapeLayoutBase
{
    /// <summary>
    /// Working state for the single shape being converted: its mapper, points, current path,
    /// current point and result. CreateContext replaces it for every shape, so the segment methods
    /// only ever see the shape currently in ConvertSingleShape.
    /// </summary>
    private IShapeContext context;
    private readonly ShapeTextLayout textLayout;
    /// <summary>
    /// The context the caller asked for. ConvertNode substitutes it for the freshly built context
    /// of the same shape, so a size set on the caller's context is used when the tree reaches that
    /// shape.
    /// </summary>
    private ShapeContext rootContext;
    /// <summary>
    /// When set, ApplyWordArt takes the shape from GroupSelector instead of converting WordArt.
    /// </summary>
    private readonly bool selectGroups;

    internal ShapeFactory2(IShapeStyle style, ShapeParent parent, Hashtable cache, bool selectGroups)
        : base(parent, cache)
    {
        textLayout = new ShapeTextLayout(style);
        this.selectGroups = selectGroups;
    }

    /// <summary>
    /// Static entry point: builds a factory with no text style, the shape document's canvas cache
    /// and group selection off, then converts the shape as a top-level request that stays
    /// registered.
    /// </summary>
    internal static CompositeShape ConvertShape(ShapeContext shapeContext, ShapeParent parent)
    {
        WelriTec.Fields.Shape.ShapeBase shapeBase = shapeContext.GetShape();
        Document document = shapeBase.Document;
        ShapeFactory2 factory = new ShapeFactory2(null, parent, document.CanvasCache, false);
        return factory.ConvertTopLevelShape(shapeContext);
    }

    internal CompositeShape ConvertTopLevelShape(ShapeContext shapeContext)
    {
        return this.ConvertShapeTree(shapeContext, true);
    }

    /// <summary>
    /// Converts the shape's whole tree and returns the requested shape's geometry. A hidden shape
    /// yields an empty CompositeShape without touching the registry. If ResolveGeometry already has
    /// the shape, that result is returned without conversion.
    /// </summary>
    internal CompositeShape ConvertShapeTree(ShapeContext shapeContext, bool keepRegistered)
    {
        WelriTec.Fields.Shape.ShapeBase shapeBase = shapeContext.GetShape();
        rootContext = shapeContext;
        if (shapeBase.Hidden)
        {
            return new CompositeShape();
        }
        CompositeShape existing = ResolveGeometry(shapeContext, false);
        if (existing != null)
        {
            return existing;
        }
        // Walks up ParentObject links so that group transforms, scales and rotations above the
        // requested shape are applied while descending. Without this, a child shape would be
        // placed in its group's coordinate space, not the page's.
        while (!shapeBase.IsTopLevel)
        {
            shapeBase = (WelriTec.Fields.Shape.ShapeBase)shapeBase.ParentObject;
        }
        // A new context is made only when an ancestor was found. When the requested shape is
        // itself top-level, the caller's context is passed through unchanged.
        this.ConvertNode((shapeBase != shapeContext.GetShape()) ? new ShapeContext(shapeBase) : shapeContext, SpriteTransform.CreateDefault(), false);
        // The descent registered every node, so the requested shape's geometry is now read from
        // the registry and not from ConvertNode's return value, which belongs to the top-level
        // ancestor.
        CompositeShape result = ResolveGeometry(shapeContext, false);
        if (!keepRegistered)
        {
            // When the caller does not keep registrations, the top-level ancestor's entry is
            // removed once the result has been fetched.
            UnregisterShape(shapeBase);
        }
        return result;
    }

    /// <summary>
    /// Dispatches on shape type. Groups recurse into their children, and every other shape is
    /// converted as a single shape. The root-context swap happens here, so it applies at any depth.
    /// </summary>
    private CompositeShape ConvertNode(ShapeContext shapeContext, SpriteTransform transform, bool computeWrap)
    {
        if (shapeContext.GetShape() == rootContext.GetShape())
        {
            shapeContext = rootContext;
        }
        CompositeShape result;
        if (shapeContext.GetShape().ShapeType == WelriTec.Documents.ShapeType.Group)
        {
            result = this.ConvertGroup(shapeContext, transform, computeWrap);
        }
        else
        {
            result = this.ConvertSingleShape(shapeContext, transform, computeWrap);
        }
        return result;
    }

    /// <summary>
    /// Converts a group by converting each child under a transform built from the group's own
    /// placement. The results are added in ChildObjects order, so later children end up on top.
    /// </summary>
    private CompositeShape ConvertGroup(ShapeContext groupContext, SpriteTransform transform, bool computeWrap)
    {
        WelriTec.Fields.ShapeGroup shapeGroup = (WelriTec.Fields.ShapeGroup)groupContext.GetShape();
        SizeF contextSize = groupContext.GetSize();
        SizeF size;
        // An empty context size means no size was set on the context, so the group's own stored
        // size is used.
        if (contextSize.IsEmpty)
        {
            size = shapeGroup.Size;
        }
        else
        {
            size = groupContext.GetSize();
        }
        TransformMatrix childMatrix = ImageFillMapper.CreateImageMatrix(shapeGroup, size, false);
        // The parent's position is appended after the group's image matrix, so each child is
        // placed in the group first and then carried by the parent.
        childMatrix.Multiply(transform.Position(), MatrixOrder.Append);
        SizeF scale = ImageFillMapper.GetRotatedSize(shapeGroup, transform.ScaleX(), transform.ScaleY());
        // Scale from the group's coordinate space to its size, times the inherited scale adjusted
        // for rotation. For example, size 200 by 100 over coord size 1000 by 1000 with an
        // inherited scale of 1 gives scaleX 0.2 and scaleY 0.1.
        float scaleX = (float)(size.Width / shapeGroup.CoordSizeWidth) * scale.Width;
        float scaleY = (float)(size.Height / shapeGroup.CoordSizeHeight) * scale.Height;
        // Rotations accumulate down the tree, so a child of a 30 degree group inside a 15 degree
        // group is converted at 45 degrees.
        float rotation = (float)(shapeGroup.Rotation + transform.Rotation());
        bool needsWrap = groupContext.NeedsWrapPolygon();
        ChainResult chains = new ChainResult();
        CompositeShape result = new CompositeShape();
        // Explicit wrap vertices on the group take precedence. Only when there are none are the
        // children asked to build wrap polygons, either because the caller needs them or because
        // this group does.
        PointF[] wrapPoints = ShapeFactory2.GetGroupWrapPoints(shapeGroup, size, needsWrap, rotation);
        foreach (WelriTec.Fields.Shape.ShapeBase child in shapeGroup.ChildObjects)
        {
            // Children with no flip of their own take the group's flip. This writes to the child
            // shape object itself, not to a copy held by the converter.
            if (shapeGroup.FlipOrientation != FlipOrientation.None && child.FlipOrientation == FlipOrientation.None)
            {
                child.FlipOrientation = shapeGroup.FlipOrientation;
            }
            ShapeContext childContext = new ShapeContext(child);
            CompositeShape childShape = this.ConvertNode(childContext, new SpriteTransform(childMatrix, scaleX, scaleY, rotation), wrapPoints == null && (computeWrap || needsWrap));
            // The child's registered geometry supplies the transform used to carry its wrap
            // polygon into the group's space before it joins the chain set.
            CompositeShape geometry = ResolveGeometry(childContext, false);
            PageContent childWrap = childContext.GetWrapPolygon();
            if (childWrap != null)
            {
                childWrap.Transform(geometry.GetTransform());
                chains.Add(childWrap);
            }
            ((BrushSettings)result).Add((IShapeElement)childShape);
        }
        ShapeRecord3 record = new ShapeRecord3(result);
        record.SetContext(groupContext);
        PageContent wrapPolygon;
        if (wrapPoints != null)
        {
            // Explicit group wrap points win. Otherwise the first chain from the merged child wrap
            // polygons is used.
            wrapPolygon = new PageContent(wrapPoints);
        }
        else
        {
            wrapPolygon = PolygonClipper2.FirstChain(chains);
        }
        record.SetWrapPolygon(wrapPolygon);
        // Registered after all children, so the group's record holds the finished composite and
        // wrap polygon.
        RegisterShape(groupContext.GetShape(), record);
        return result;
    }

    /// <summary>
    /// Returns null when wrapping is not wanted or the group has no vertices. Otherwise the
    /// vertices are scaled from a 21600-unit square to the group size and rotated about its centre.
    /// For a size of 216 by 108, the vertex (10800, 10800) maps to (108, 54), the centre, which
    /// rotation leaves in place.
    /// </summary>
    private static PointF[] GetGroupWrapPoints(WelriTec.Fields.ShapeGroup shapeGroup, SizeF size, bool useWrapPolygon, float rotation)
    {
        AttributePair[] wrapPolygonVertices = useWrapPolygon ? shapeGroup.WrapPolygonVertices : null;
        PointF[] result = PointArrayConverter.ToPoints(wrapPolygonVertices);
        if (result != null)
        {
            TransformMatrix matrix = new TransformMatrix();
            matrix.Scale(size.Width / 21600f, size.Height / 21600f);
            matrix.RotateAt(rotation, new PointF(size.Width / 2f, size.Height / 2f), MatrixOrder.Append);
            matrix.TransformPoints(result);
        }
        return result;
    }

    /// <summary>
    /// Builds one shape in three phases. First a per-shape context is set up. Then geometry goes
    /// into the context result: an image frame, outline segments, or nothing. Finally that result
    /// is wrapped with transforms and content into the shape's record.
    /// </summary>
    private CompositeShape ConvertSingleShape(ShapeContext shapeContext, SpriteTransform transform, bool computeWrap)
    {
        WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)shapeContext.GetShape();
        this.CreateContext(shapeContext, shapeObject, transform);
        if (FormatMapper.IsImageShape(shapeObject))
        {
            if (shapeObject.Stroked)
            {
                this.AddStrokeBounds();
            }
            this.AddFillFrame(shapeObject);
        }
        else if (context.GetSegments() != null)
        {
            int pointIndex = 0;
            for (int i = 0; i < context.GetSegments().Length; i++)
            {
                ScoreCalculator segment = context.GetSegments()[i];
                this.ProcessSegment(segment, ref pointIndex);
            }
        }
        else
        {
            // Shapes with neither image nor segments get an empty record registered at once. A
            // full record is registered for the same shape further down.
            ShapeRecord3 emptyRecord = new ShapeRecord3(new CompositeShape());
            emptyRecord.SetContext(shapeContext);
            RegisterShape(shapeContext.GetShape(), emptyRecord);
        }
        CompositeShape result = new CompositeShape();
        // A shape inside a group is offset by its group mapper's fill offset, and any other shape
        // by its own mapper's fill offset.
        if (shapeObject.Owner is WelriTec.Fields.ShapeGroup)
        {
            result.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f, context.GetGroupMapper().FillOffset().X, context.GetGroupMapper().FillOffset().Y));
        }
        else
        {
            result.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f, context.GetMapper().FillOffset().X, context.GetMapper().FillOffset().Y));
        }
        if (context.GetShapeInfo().WordArt.On)
        {
            result = this.ApplyWordArt(result);
        }
        if (shapeObject.ExtrusionOn)
        {
            this.ApplyExtrusion(shapeObject);
        }
        ShapeRecord3 record = new ShapeRecord3(result);
        // Content is built before the context is attached and before registration, so the registry
        // only ever receives the finished record.
        this.BuildShapeContent(shapeContext, transform, record, computeWrap);
        record.SetContext(shapeContext);
        RegisterShape(shapeContext.GetShape(), record);
        return result;
    }

    /// <summary>
    /// Builds the per-shape context. Horizontal rules are resized first, because the context reads
    /// its size from the shape context when it is constructed.
    /// </summary>
    private void CreateContext(ShapeContext shapeContext, WelriTec.Fields.ShapeObject shapeObject, SpriteTransform transform)
    {
        if (shapeObject.HorizontalRule.IsHorizontalRule())
        {
            ShapeContext ruleContext = shapeContext;
            SizeF sizeValue;
            // A positive width percent sizes the rule against its container. For example, 50
            // percent of a 600-wide container gives a rule 300 wide. Otherwise the shape's stored
            // width is used.
            if (shapeObject.HorizontalRule.GetWidthPercent() > 0.0)
            {
                sizeValue = new SizeF((float)(shapeObject.HorizontalRule.GetWidthPercent() * 0.01f) * shapeContext.GetContainerWidth(), (float)shapeObject.Height);
            }
            else
            {
                sizeValue = new SizeF((float)shapeObject.Width, (float)shapeObject.Height);
            }
            ruleContext.SetSize(sizeValue);
        }
        context = new IShapeContext(shapeContext, transform, parentGroup);
        // Fit-to-text frames are sized from the measured rotated text. The context is then built a
        // second time so that its mapper uses the new size.
        if (shapeObject.HasTextFrame() && shapeObject.IsFitTextboxToText && !textLayout.IsMeasurerReady())
        {
            shapeContext.SetSize(textLayout.GetRotatedTextSize(context));
            context = new IShapeContext(shapeContext, transform, parentGroup);
        }
    }

    /// <summary>
    /// In group-selection mode the returned shape comes from GroupSelector and the context result
    /// is set to null. Otherwise the incoming shape is returned unchanged and the context result
    /// becomes the converted WordArt.
    /// </summary>
    private CompositeShape ApplyWordArt(CompositeShape shape)
    {
        CompositeShape wordArt = null;
        if (selectGroups)
        {
            shape = GroupSelector.Select(context);
        }
        else
        {
            wordArt = WordArtConverter.ConvertWordArt(context);
        }
        context.SetResult(wordArt);
        return shape;
    }

    private void ApplyExtrusion(WelriTec.Fields.ShapeObject shapeObject)
    {
        // Extrusion is added only in wireframe render mode. Its builder wraps the current context
        // result, which is then replaced with the extruded group.
        if (shapeObject.RenderMode == FillType2.Wireframe)
        {
            ExtrusionBuilder builder = new ExtrusionBuilder(context);
            context.SetResult(builder.AddGroup(context.GetResult(), shapeObject.IsParallelExtrusion));
        }
    }

    /// <summary>
    /// Adds fills, image and strokes from the context result into the record's composite, in that
    /// order, so strokes paint over the image and the image over the fills. It also sets the
    /// record's wrap polygon. The text frame is attached even when there is no result.
    /// </summary>
    private void BuildShapeContent(ShapeContext shapeContext, SpriteTransform transform, ShapeRecord3 record, bool computeWrap)
    {
        CompositeShape target = record.GetComposite();
        WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)shapeContext.GetShape();
        if (context.GetResult() != null)
        {
            ShapeFactory3 factory = new ShapeFactory3();
            // Counted before anything is added, so the fill and stroke passes walk the same items.
            int count = ((BrushSettings)context.GetResult()).GetCount();
            if (shapeObject.HorizontalRule.IsHorizontalRule())
            {
                // Horizontal rules get a nested composite so that alignment can shift the rule
                // alone, without touching the outer transform set in ConvertSingleShape.
                CompositeShape ruleShape = new CompositeShape();
                ((BrushSettings)target).Add((IShapeElement)ruleShape);
                target = ruleShape;
                WelriTec.ShapeHorizontalAlignment alignment = shapeObject.HorizontalRule.GetAlignment();
                SizeF size = shapeContext.GetSize();
                ShapeFactory2.AlignHorizontalRule(alignment, size.Width, shapeContext.GetContainerWidth(), ruleShape);
            }
            PointF[] wrapPoints = this.GetWrapPoints(shapeObject);
            ShapeBuilder builder;
            // A wrap builder exists only when no explicit wrap vertices are set and a wrap is
            // needed by the caller or the shape. It collects fill content, image data and stroke
            // drawings as they are added.
            if (wrapPoints == null && (computeWrap || shapeContext.NeedsWrapPolygon()))
            {
                builder = new ShapeBuilder(parentGroup);
            }
            else
            {
                builder = null;
            }
            this.AddFills(target, count, factory, builder);
            this.AddImage(target, shapeObject, transform, builder);
            this.AddStrokes(target, count, factory, builder);
            // Precedence: explicit vertices, marked with true, then the builder's collected page,
            // then no wrap polygon.
            record.SetWrapPolygon((wrapPoints != null) ? new PageContent(wrapPoints, true) : ((builder != null) ? builder.Page() : null));
        }
        textLayout.AttachTextFrame(context, target);
        // A hyperlink area covering the shape's bounds in points is added only for shapes whose
        // parent is a shape group and whose HRef is not empty.
        if (shapeObject.ParentObject != null && shapeObject.ParentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup && FileHelper.IsNotEmpty(shapeObject.HRef))
        {
            target.Add(new HyperlinkInfo(shapeObject.BoundsInPoints, shapeObject.HRef));
        }
    }

    /// <summary>
    /// Converts the shape's wrap vertices and maps them in place through the current context mapper
    /// into output space. Returns null when the shape has none.
    /// </summary>
    private PointF[] GetWrapPoints(WelriTec.Fields.Shape.ShapeBase shapeBase)
    {
        PointF[] array = null;
        if (shapeBase.WrapPolygonVertices != null)
        {
            array = PointArrayConverter.ToPoints(shapeBase.WrapPolygonVertices);
            context.GetMapper().TransformPoints(array, false);
        }
        return array;
    }

    /// <summary>
    /// Shifts the rule inside its container by appending a translation to the transform, first
    /// creating an identity transform if none is set. For a 300-wide rule in a 600-wide container,
    /// Center moves it 150 and Right moves it 300. Any other alignment leaves it where it is.
    /// </summary>
    private static void AlignHorizontalRule(WelriTec.ShapeHorizontalAlignment alignment, float width, float containerWidth, CompositeShape shape)
    {
        if (TransformMatrix.AreEqual(shape.GetTransform(), null))
        {
            shape.SetTransform(new TransformMatrix());
        }
        switch (alignment)
        {
            case WelriTec.ShapeHorizontalAlignment.Center:
                shape.GetTransform().Translate((containerWidth - width) * 0.5f, 0f, MatrixOrder.Append);
                return;
            case WelriTec.ShapeHorizontalAlignment.Right:
                shape.GetTransform().Translate(containerWidth - width, 0f, MatrixOrder.Append);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Adds one group per result item that has a fill. Items with no fill are skipped here and may
    /// still be drawn by AddStrokes.
    /// </summary>
    private void AddFills(CompositeShape target, int count, ShapeFactory3 factory, ShapeBuilder builder)
    {
        for (int i = 0; i < count; i++)
        {
            GeometryHelper3 item = (GeometryHelper3)((BrushSettings)context.GetResult()).GetItem(i);
            if (item.GetFill() == null)
            {
                continue;
            }
            // For rotated shapes whose texture does not rotate, and which are neither WordArt nor
            // images, the fill target's bounds are recalculated from the item's geometry before
            // grouping.
            if (item.GetFill() is ShapeFillTarget && context.GetShapeInfo().Rotation != 0.0 && !context.GetShapeInfo().IsTextureRotated && !context.GetShapeInfo().IsWordArt && !context.GetShapeInfo().IsImage)
            {
                BoundsCalculator calculator = new BoundsCalculator();
                ((ShapeFillTarget)item.GetFill()).SetBounds(calculator.Calculate((IShapeElement)item));
            }
            GeometryHelper3 group = factory.CreateGroup(item, false, true);
            ((BrushSettings)target).Add((IShapeElement)group);
            if (builder != null)
            {
                builder.SetContent(group);
            }
        }
    }

    /// <summary>
    /// Adds the picture as its own group, placed by the shape matrix, with the picture's crop,
    /// chroma key and recolor settings. Returns without change when the shape has no image.
    /// </summary>
    private void AddImage(CompositeShape target, WelriTec.Fields.ShapeObject shapeObject, SpriteTransform transform, ShapeBuilder builder)
    {
        if (!shapeObject.HasImage)
        {
            return;
        }
        CompositeShape imageGroup = new CompositeShape();
        imageGroup.SetTransform(ImageFillMapper.CreateShapeMatrix(shapeObject, transform));
        DocPicture imageData = shapeObject.ImageData;
        byte[] imageBytes;
        // This always returns false as written, so the bytes always come from the picture data.
        if (ShapeFactory2.IsSignatureImage(shapeObject))
        {
            imageBytes = ShapeFactory2.GetSignatureImage(shapeObject);
        }
        else
        {
            imageBytes = FormatMapper.GetPictureBytes(imageData);
        }
        EmbeddedImageShape image = new EmbeddedImageShape(PointF.Empty, context.GetSize(), imageBytes, new CropRectangle(imageData.CropFromLeft, imageData.CropFromRight, imageData.CropFromTop, imageData.CropFromBottom), ShapeFactory2.CreateChromaKey(imageData));
        ShapeFactory2.ApplyRecolor(shapeObject, image);
        ((BrushSettings)imageGroup).Add((IShapeElement)image);
        ((BrushSettings)target).Add((IShapeElement)imageGroup);
        if (builder != null)
        {
            builder.SetImageData(imageBytes, image.GetBounds());
        }
    }

    private static bool IsSignatureImage(WelriTec.Fields.ShapeObject shapeObject)
    {
        return false;
    }

    /// <summary>
    /// Returns the signature line's image bytes, or null when the shape has no signature line.
    /// </summary>
    private static byte[] GetSignatureImage(WelriTec.Fields.ShapeObject shapeObject)
    {
        if (shapeObject.SignatureLine != null)
        {
            return shapeObject.SignatureLine.GetImageBytes();
        }
        return null;
    }

    /// <summary>
    /// Always sets a recolor array on the image: empty when the recolor colour is Color.Empty, and
    /// otherwise holding one RecolorEffect.
    /// </summary>
    private static void ApplyRecolor(WelriTec.Fields.ShapeObject shapeObject, EmbeddedImageShape image)
    {
        ArrayList arrayList = new ArrayList();
        if (shapeObject.ImageRecolor != Color.Empty)
        {
            arrayList.Add(new RecolorEffect(ArgbColor.FromColor(shapeObject.ImageRecolor)));
        }
        RecolorEntry[] array = new RecolorEntry[arrayList.Count];
        arrayList.CopyTo(array);
        image.SetRecolors(array);
    }

    /// <summary>
    /// Returns null when the picture has no chroma key. Otherwise the effect is built from the key
    /// colour and the constant 10.
    /// </summary>
    private static ChromaKeyEffect CreateChromaKey(DocPicture picture)
    {
        ChromaKeyEffect result;
        if (!picture.IsChromaKeySpecified)
        {
            result = null;
        }
        else
        {
            result = new ChromaKeyEffect(ArgbColor.FromColor(picture.ChromaKey), 10);
        }
        return result;
    }

    /// <summary>
    /// Adds stroke output for each result item that has a pen. Line-end decorations are added
    /// first, then each split part of the item. Each part's group is created with the two flags in
    /// the opposite order to AddFills.
    /// </summary>
    private void AddStrokes(CompositeShape target, int count, ShapeFactory3 factory, ShapeBuilder builder)
    {
        for (int i = 0; i < count; i++)
        {
            GeometryHelper3 item = (GeometryHelper3)((BrushSettings)context.GetResult()).GetItem(i);
            if (item.GetPen() == null)
            {
                continue;
            }
            if (builder != null)
            {
                builder.SetDrawing(item);
            }
            // Two decoration groups are produced from the stroke's line style. Each is added only
            // when it holds at least one element.
            GeometryHelper3[] decorations = NodeHelper.CreateDecorations(item, context.GetShapeInfo().Stroke.GetLineStyle());
            if (decorations != null)
            {
                if (((BrushSettings)decorations[0]).GetCount() > 0)
                {
                    ((BrushSettings)target).Add((IShapeElement)decorations[0]);
                }
                if (((BrushSettings)decorations[1]).GetCount() > 0)
                {
                    ((BrushSettings)target).Add((IShapeElement)decorations[1]);
                }
            }
            GeometryHelper3[] parts = GeometryHelper2.Split(item);
            for (int j = 0; j < parts.Length; j++)
            {
                ((BrushSettings)target).Add((IShapeElement)factory.CreateGroup(parts[j], true, false));
            }
        }
    }

    /// <summary>
    /// Image shapes get a filled rectangle covering their whole coordinate space. Its four corners
    /// are mapped into output space, closed, and appended to the context result. Nothing happens
    /// when the context has no fill.
    /// </summary>
    private void AddFillFrame(WelriTec.Fields.ShapeObject shapeObject)
    {
        if (context.GetFill() == null)
        {
            return;
        }
        PointF[] corners = new PointF[4];
        corners[0] = PointF.Empty;
        corners[1] = new PointF((float)shapeObject.CoordSize.Width, 0f);
        corners[2] = new PointF(shapeObject.CoordSize.Width, (float)shapeObject.CoordSize.Height);
        corners[3] = new PointF(0f, (float)shapeObject.CoordSize.Height);
        context.GetMapper().TransformPoints(corners, false);
        GeometryHelper3 frame = new GeometryHelper3((Highlight)null);
        frame.SetFill(context.GetFill());
        ((BrushSettings)frame).Add((IShapeElement)ElementGroup.FromPoints(corners, true));
        ((BrushSettings)context.GetResult()).Add((IShapeElement)frame);
    }

    /// <summary>
    /// Widens the context bounds by the stroke weight around an image frame. The weight is
    /// converted into coordinate units by dividing by the mapper's scaled offset: the Y component
    /// for the first and third values, the X component for the others.
    /// </summary>
    private void AddStrokeBounds()
    {
        double statedStrokeWeight = context.GetShapeInfo().StrokeWeight;
        PointF point = context.GetMapper().GetScaledOffset();
        float widthRunit = (float)(statedStrokeWeight / point.Y);
        float heightRunit = (float)(statedStrokeWeight / point.Y);
        float widthLunit = (float)(statedStrokeWeight / point.X);
        float heightLunit = (float)(statedStrokeWeight / point.X);
        PointF[] array = ShapeFactory2.GetStrokeBoundsPoints(context.GetShapeInfo().CoordSize, widthRunit, widthLunit, heightRunit, heightLunit);
        context.GetMapper().TransformPoints(array, false);
        // The eight points form four edge lines, top, right, bottom and left, each included
        // separately in the bounds.
        ShapeBoundsHelper.IncludeLine(context, array[0], array[1]);
        ShapeBoundsHelper.IncludeLine(context, array[2], array[3]);
        ShapeBoundsHelper.IncludeLine(context, array[4], array[5]);
        ShapeBoundsHelper.IncludeLine(context, array[6], array[7]);
    }

    /// <summary>
    /// Builds four edge segments around the coordinate rectangle, pushed outward by the given
    /// stroke amounts. For coord size 100 by 50, top 4, right 2, bottom 4 and left 2, the top edge
    /// runs from (-2, -2) to (102, -2). The right edge runs from (101, 0) to (101, 50), the bottom
    /// from (-2, 52) to (102, 52), and the left from (-1, 0) to (-1, 50).
    /// </summary>
    private static PointF[] GetStrokeBoundsPoints(Size coordSize, float top, float right, float bottom, float left)
    {
        float num = top * 0.5f;
        float num2 = left * 0.5f;
        float num3 = right * 0.5f;
        float num4 = bottom * 0.5f;
        return new PointF[]
        {
            new PointF(-left, -num),
            new PointF(coordSize.Width + right, -num),
            new PointF(coordSize.Width + num3, 0f),
            new PointF(coordSize.Width + num3, coordSize.Height),
            new PointF(-left, coordSize.Height + num4),
            new PointF(coordSize.Width + right, coordSize.Height + num4),
            new PointF(-num2, 0f),
            new PointF(-num2, coordSize.Height)
        };
    }

    /// <summary>
    /// Executes one path command and advances the point cursor by the number of points it reads.
    /// MoveTo and the quadrant commands read one point per step, and LineTo one per level. CurveTo
    /// reads three per level, arcs four each and angle ellipses three each. The "To" commands clear
    /// the current element and continue from the current point. Their standalone forms start a new
    /// figure instead.
    /// </summary>
    private void ProcessSegment(ScoreCalculator segment, ref int pointIndex)
    {
        switch (segment.GetState())
        {
            case CharacterCode2.LineTo:
                pointIndex = this.AddLines(segment, pointIndex);
                return;
            case CharacterCode2.CurveTo:
                pointIndex = this.AddBezierCurves(segment, pointIndex, false);
                return;
            case CharacterCode2.MoveTo:
                context.StartFigure();
                context.SetCurrentPoint(context.GetPoints()[pointIndex]);
                // The start point is only recorded here. It is written into the path by the next
                // line or connected curve, which lets a MoveTo followed by an arc produce one
                // continuous figure.
                context.SetPendingStart(true);
                pointIndex++;
                return;
            case CharacterCode2.Close:
                this.CloseFigure();
                return;
            case CharacterCode2.End:
                context.EndPath();
                return;
            case CharacterCode2.AngleEllipseTo:
                context.SetCurrentElement(null);
                pointIndex = this.AddAngleEllipses(segment, pointIndex, context.HasPendingStart());
                return;
            case CharacterCode2.AngleEllipse:
                context.StartFigure();
                pointIndex = this.AddAngleEllipses(segment, pointIndex, false);
                return;
            case CharacterCode2.ArcTo:
                context.SetCurrentElement(null);
                pointIndex = this.AddArcSegments(segment, pointIndex, false, context.HasPendingStart());
                return;
            case CharacterCode2.Arc:
                context.StartFigure();
                pointIndex = this.AddArcSegments(segment, pointIndex, false, false);
                return;
            case CharacterCode2.ClockwiseArcTo:
                context.SetCurrentElement(null);
                pointIndex = this.AddArcSegments(segment, pointIndex, true, context.HasPendingStart());
                return;
            case CharacterCode2.ClockwiseArc:
                context.StartFigure();
                pointIndex = this.AddArcSegments(segment, pointIndex, true, false);
                return;
            case CharacterCode2.EllipticalQuadrantX:
                context.SetCurrentElement(null);
                pointIndex = this.AddQuadrants(segment, pointIndex, true);
                return;
            case CharacterCode2.EllipticalQuadrantY:
                context.SetCurrentElement(null);
                pointIndex = this.AddQuadrants(segment, pointIndex, false);
                return;
            case CharacterCode2.NoFill:
                context.GetPathStyle().SetFill(null);
                return;
            case CharacterCode2.NoLine:
                context.GetPathStyle().SetPen(null);
                return;
            case CharacterCode2.FillColor:
                // The fill colour command occupies one point, which is skipped so later commands
                // read their own points.
                pointIndex++;
                context.GetPathStyle().SetFill(context.GetFill());
                return;
            // These commands are accepted and ignored, and they consume no points. Any code not
            // listed throws.
            case CharacterCode2.None:
            case CharacterCode2.Extension:
            case CharacterCode2.QuadraticBezier:
            case CharacterCode2.AutoLine:
            case CharacterCode2.AutoCurve:
            case CharacterCode2.CornerLine:
            case CharacterCode2.CornerCurve:
            case CharacterCode2.SmoothLine:
            case CharacterCode2.SmoothCurve:
            case CharacterCode2.SymmetricLine:
            case CharacterCode2.SymmetricCurve:
            case CharacterCode2.Freeform:
            case CharacterCode2.LineColor:
                return;
            default:
                throw new ArgumentOutOfRangeException("");
        }
    }

    /// <summary>
    /// Adds one elliptical quadrant per level, switching between the X-first and Y-first direction
    /// each time. With level 2 and alongX true, the first quadrant runs along X and the second
    /// along Y.
    /// </summary>
    private int AddQuadrants(ScoreCalculator segment, int pointIndex, bool alongX)
    {
        int num = 0;
        while (num < segment.GetLevel())
        {
            this.AddCurves(this.BuildQuadrant(ref pointIndex, alongX));
            alongX = !alongX;
            num++;
        }
        context.SetPendingStart(false);
        return pointIndex;
    }

    /// <summary>
    /// Builds a quarter ellipse from the current point to the next point. For current (0, 0) and
    /// next (10, 5) along X, the radii are 10 and 5 and the box is at (-10, 0) with size 20 by 10.
    /// That gives start 270 and sweep 90, which runs from (0, 0) to (10, 5) around the centre (0,
    /// 5).
    /// </summary>
    private Curve[] BuildQuadrant(ref int pointIndex, bool alongX)
    {
        PointF[] array = new PointF[]
        {
            context.GetCurrentPoint(),
            context.GetPoints()[pointIndex]
        };
        // The current point is kept in unmapped shape coordinates. TransformEllipse maps the
        // finished curves.
        context.SetCurrentPoint(context.GetPoints()[pointIndex]);
        pointIndex++;
        float num = Math.Abs(array[1].X - array[0].X);
        float num2 = Math.Abs(array[1].Y - array[0].Y);
        PointF location;
        if (alongX)
        {
            location = new PointF(array[0].X - num, array[1].Y - num2);
        }
        else
        {
            location = new PointF(array[1].X - num, array[0].Y - num2);
        }
        SizeF size = new SizeF(num * 2f, num2 * 2f);
        float startAngle;
        float sweepAngle;
        // The four branches cover the quadrant by the direction from start to end. Equal X or Y
        // values fall through to the last branch.
        if (array[0].X < array[1].X && array[0].Y < array[1].Y)
        {
            if (alongX)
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
            if (alongX)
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
            if (alongX)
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
            if (alongX)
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
        EllipseShape ellipse = new EllipseShape();
        ellipse.SetLocation(location);
        ellipse.SetSize(size);
        ellipse.SetStartAngle((double)startAngle);
        ellipse.SetSweepAngle((double)sweepAngle);
        return this.TransformEllipse(ellipse);
    }

    /// <summary>
    /// Extends the current polyline when the previous command was also a line. Otherwise it starts
    /// a new Line2 in the current path, seeded with the pending MoveTo point. Every point is mapped
    /// into output space, while the current point stays unmapped.
    /// </summary>
    private int AddLines(ScoreCalculator segment, int pointIndex)
    {
        PointF[] array = new PointF[]
        {
            PointF.Empty
        };
        Line2 line = context.GetCurrentElement() as Line2;
        if (line == null)
        {
            line = new Line2();
            ((BrushSettings)context.GetCurrentPath()).Add((IShapeElement)line);
            context.SetCurrentElement((IShapeElement)line);
            if (context.HasPendingStart())
            {
                array[0] = context.GetCurrentPoint();
                context.GetMapper().TransformPoints(array, false);
                line.GetPoints().Add(array[0]);
            }
        }
        int i = 0;
        int count = segment.GetLevel();
        while (i < count)
        {
            context.SetCurrentPoint(context.GetPoints()[pointIndex]);
            array[0] = context.GetCurrentPoint();
            context.GetMapper().TransformPoints(array, false);
            line.GetPoints().Add(array[0]);
            pointIndex++;
            i++;
        }
        return pointIndex;
    }

    /// <summary>
    /// Draws level divided by 4 arcs, each from four points. Level 8 gives two arcs, and any
    /// remainder is ignored by the integer division. Only the first arc may be connected to the
    /// pending start point.
    /// </summary>
    private int AddArcSegments(ScoreCalculator segment, int pointIndex, bool clockwise, bool connect)
    {
        int num = segment.GetLevel() / 4;
        int num2 = 0;
        while (num2 < num)
        {
            Curve[] curves = this.BuildArc(ref pointIndex, clockwise);
            if (connect)
            {
                this.ConnectToCurves(curves);
                connect = false;
            }
            this.AddCurves(curves);
            num2++;
        }
        context.SetPendingStart(false);
        return pointIndex;
    }

    /// <summary>
    /// Adds a joining line only when the current path is still empty and the arc does not start
    /// exactly at the current point. The line runs from the mapped current point to the curve
    /// start, which TransformEllipse has already mapped.
    /// </summary>
    private void ConnectToCurves(Curve[] curves)
    {
        if (((BrushSettings)context.GetCurrentPath()).GetCount() != 0)
        {
            return;
        }
        PointF start = curves[0].GetStart();
        if (start.X != context.GetCurrentPoint().X || start.Y != context.GetCurrentPoint().Y)
        {
            PointF[] array = new PointF[]
            {
                PointF.Empty
            };
            array[0] = context.GetCurrentPoint();
            context.GetMapper().TransformPoints(array, false);
            Line2 item = new Line2();
            item.GetPoints().Add(array[0]);
            item.GetPoints().Add(start);
            ((BrushSettings)context.GetCurrentPath()).Add((IShapeElement)item);
        }
    }

    /// <summary>
    /// Wraps each curve in its own ArcData element in the current path, in order.
    /// </summary>
    private void AddCurves(Curve[] curves)
    {
        for (int i = 0; i < curves.Length; i++)
        {
            ArcData item = new ArcData();
            item.SetCurve(curves[i]);
            ((BrushSettings)context.GetCurrentPath()).Add((IShapeElement)item);
        }
    }

    /// <summary>
    /// Draws level divided by 3 ellipse pieces, each from three points: centre, radii and angles.
    /// As with arcs, only the first piece may connect to the pending start, and the pending start
    /// is cleared afterwards.
    /// </summary>
    private int AddAngleEllipses(ScoreCalculator segment, int pointIndex, bool connect)
    {
        int num = segment.GetLevel() / 3;
        int num2 = 0;
        while (num2 < num)
        {
            Curve[] curves = this.BuildAngleEllipse(ref pointIndex);
            if (connect)
            {
                this.ConnectToCurves(curves);
                connect = false;
            }
            this.AddCurves(curves);
            num2++;
        }
        context.SetPendingStart(false);
        return pointIndex;
    }

    /// <summary>
    /// Reads the centre, radii and angle points from the cursor. Each angle component is divided by
    /// 65536. The start is mirrored as 360 minus that value and the sweep is negated. For example,
    /// an X of 5898240 gives 90 and so a start angle of 270.
    /// </summary>
    private Curve[] BuildAngleEllipse(ref int pointIndex)
    {
        PointF[] array = new PointF[]
        {
            context.GetPoints()[pointIndex]
        };
        PointF center = array[0];
        pointIndex++;
        array[0] = context.GetPoints()[pointIndex];
        PointF radius = array[0];
        pointIndex++;
        PointF angles = context.GetPoints()[pointIndex];
        pointIndex++;
        EllipseShape ellipse = new EllipseShape();
        ellipse.SetStartAngle((double)(360f - (float)(angles.X / 65536f)));
        ellipse.SetSweepAngle((double)(-angles.Y / 65536f));
        ellipse.SetSize(new SizeF(radius.X * 2f, radius.Y * 2f));
        ellipse.SetLocation(new PointF(center.X - radius.X, center.Y - radius.Y));
        return this.TransformEllipse(ellipse);
    }

    /// <summary>
    /// Adds level cubic curves. Each uses the current point as its start and three more points from
    /// the cursor, which are offset by the current point when relative is true. The current point
    /// moves to the unmapped end before the four points are mapped in place.
    /// </summary>
    private int AddBezierCurves(ScoreCalculator segment, int pointIndex, bool relative)
    {
        int num = 0;
        while (num < segment.GetLevel())
        {
            PointF[] array = new PointF[]
            {
                PointF.Empty,
                PointF.Empty,
                PointF.Empty,
                PointF.Empty
            };
            Array.Copy(context.GetPoints(), pointIndex, array, 1, 3);
            PointF point = context.GetCurrentPoint();
            array[0] = point;
            if (relative)
            {
                for (int i = 1; i < 4; i++)
                {
                    array[i] = new PointF(array[i].X + point.X, array[i].Y + point.Y);
                }
            }
            pointIndex += 3;
            context.SetCurrentPoint(array[3]);
            context.GetMapper().TransformPoints(array, false);
            ((BrushSettings)context.GetCurrentPath()).Add((IShapeElement)new ArcData(array));
            num++;
        }
        // Clearing the current element makes a following LineTo start a new Line2, not extend one
        // drawn before the curves.
        context.SetCurrentElement(null);
        return pointIndex;
    }

    private void CloseFigure()
    {
        context.GetCurrentPath().SetClosed(true);
    }

    /// <summary>
    /// Reads four points: two opposite corners of the ellipse box, then the start and end points
    /// whose directions from the centre give the angles. The corners are sorted, so either diagonal
    /// order gives the same box.
    /// </summary>
    private Curve[] BuildArc(ref int pointIndex, bool clockwise)
    {
        PointF[] array = new PointF[]
        {
            PointF.Empty,
            PointF.Empty,
            PointF.Empty,
            PointF.Empty
        };
        Array.Copy(context.GetPoints(), pointIndex, array, 0, 4);
        pointIndex += 4;
        PointF pointF = array[0];
        PointF pointF2 = array[1];
        float left = pointF.X;
        float top = pointF.Y;
        float right = pointF2.X;
        float bottom = pointF2.Y;
        if (pointF.X > pointF2.X)
        {
            left = pointF2.X;
            right = pointF.X;
        }
        if (pointF.Y > pointF2.Y)
        {
            top = pointF2.Y;
            bottom = pointF.Y;
        }
        float halfWidth = (right - left) * 0.5f;
        float halfHeight = (bottom - top) * 0.5f;
        float centerX = left + halfWidth;
        float centerY = top + halfHeight;
        PointF startVector = new PointF(array[2].X - centerX, array[2].Y - centerY);
        PointF endVector = new PointF(array[3].X - centerX, array[3].Y - centerY);
        // The arccosine gives 0 to 180 degrees. A negative Y mirrors it to 180 to 360, so every
        // direction gets a unique angle in screen orientation.
        double startCos = startVector.X / Math.Sqrt((double)startVector.X * (double)startVector.X + (double)startVector.Y * (double)startVector.Y);
        double startAngle = AngleConverter.ToDegrees(Math.Acos(startCos));
        if (startVector.Y < 0f)
        {
            startAngle = 360.0 - startAngle;
        }
        double endCos = endVector.X / Math.Sqrt((double)endVector.X * (double)endVector.X + (double)endVector.Y * (double)endVector.Y);
        double endAngle = AngleConverter.ToDegrees(Math.Acos(endCos));
        if (endVector.Y < 0f)
        {
            endAngle = 360.0 - endAngle;
        }
        double sweepAngle;
        // Clockwise sweeps are positive and the others negative. For box (0, 0) to (10, 10) with
        // start (10, 5) at 0 degrees and end (5, 10) at 90, clockwise gives 90 and
        // counterclockwise gives -270. Equal angles give 360 clockwise and 0 otherwise.
        if (clockwise)
        {
            if (endAngle > startAngle)
            {
                sweepAngle = endAngle - startAngle;
            }
            else
            {
                sweepAngle = 360.0 - startAngle + endAngle;
            }
        }
        else
        {
            if (endAngle > startAngle)
            {
                sweepAngle = endAngle - 360.0 - startAngle;
            }
            else
            {
                sweepAngle = endAngle - startAngle;
            }
        }
        EllipseShape ellipse = new EllipseShape();
        ellipse.SetStartAngle(startAngle);
        ellipse.SetSweepAngle(sweepAngle);
        ellipse.SetSize(new SizeF(right - left, bottom - top));
        ellipse.SetLocation(new PointF(left, top));
        return this.TransformEllipse(ellipse);
    }

    /// <summary>
    /// Flattens the ellipse's curves into four points each, maps them all in one mapper call, then
    /// rebuilds each curve from its four mapped points in the same order.
    /// </summary>
    private Curve[] TransformEllipse(EllipseShape ellipse)
    {
        Curve[] curves = ellipse.ToCurves();
        PointF[] points = new PointF[curves.Length * 4];
        int num = 0;
        for (int i = 0; i < curves.Length; i++)
        {
            points[num] = curves[i].GetStart();
            num++;
            points[num] = curves[i].GetControl1();
            num++;
            points[num] = curves[i].GetControl2();
            num++;
            points[num] = curves[i].GetEnd();
            num++;
        }
        context.GetMapper().TransformPoints(points, false);
        num = 0;
        for (int i = 0; i < curves.Length; i++)
        {
            // A new curve value is filled in and stored back into the array, so the returned
            // curves hold the mapped points.
            Curve curve = default(Curve);
            curve.SetStart(points[num]);
            num++;
            curve.SetControl1(points[num]);
            num++;
            curve.SetControl2(points[num]);
            num++;
            curve.SetEnd(points[num]);
            num++;
            curves[i] = curve;
        }
        return curves;
    }
}
