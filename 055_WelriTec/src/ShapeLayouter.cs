/*
 * Turns shape nodes into Element2 layout trees and registers one ShapeWrapper per laid-out shape
 * through the base registry. LayoutNode climbs from the requested shape to its top-level ancestor,
 * lays out that whole tree, then reads the requested node's result back with ResolveLayout. Groups
 * recurse into their children with a combined transform, scale and rotation, and merge the
 * children's wrap polygons. Single shapes build a fresh IHost. They then draw either frame borders
 * or the shape's path commands into it, and BuildDrawing copies the fill paths, the image and the
 * stroke paths into the element. The host field is shared state that is replaced per shape, so
 * every path helper is only meaningful after InitializeHost in the same LayoutSingleShape call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;

internal class ShapeLayouter : LayoutRegistry
{
  /// <summary>
  /// Drawing context for the shape currently being laid out. InitializeHost replaces it for each
  /// single shape, and the command handlers read points, the transform, the current figure, contour
  /// and point from it.
  /// </summary>
  private IHost host;
  private readonly WrapCalculator wrapCalculator;
  /// <summary>
  /// Node passed to the latest LayoutNode call. LayoutElement swaps it back in when recursion
  /// reaches the same shape, so the caller's node, with its size and wrap flags, is the one laid
  /// out and registered.
  /// </summary>
  private ShapeNode rootNode;
  /// <summary>
  /// Chooses in LayoutText between ShapeLayoutReader.Read, which replaces the element, and
  /// ShapeLayoutFactory.Create, which sets the host paths.
  /// </summary>
  private readonly bool useLayoutReader;

  internal ShapeLayouter(WrapContext context, RenderSettings settings, Hashtable cache, bool useLayoutReader)
    : base(settings, cache)
  {
    this.wrapCalculator = new WrapCalculator(context);
    this.useLayoutReader = useLayoutReader;
  }

  /// <summary>
  /// Builds a layouter with no wrap context, the document's canvas cache and the factory text path,
  /// then lays out while keeping the results registered.
  /// </summary>
  internal static Element2 LayoutShape(ShapeNode node, RenderSettings settings)
  {
    ShapeCore parentObject = node.GetShape();
    Document document = parentObject.Document;
    return new ShapeLayouter((WrapContext) null, settings, document.CanvasCache, false).Layout(node);
  }

  /// <summary>
  /// Keeps the registration, so later lookups against the same cache reuse the computed layout.
  /// </summary>
  internal Element2 Layout(ShapeNode node) => this.LayoutNode(node, true);

  /// <summary>
  /// An invisible shape yields an empty element and registers nothing. A cached layout is returned
  /// as is. Otherwise the whole top-level tree is laid out once and the requested node's wrapper is
  /// looked up from the registry; with keepCached false, the top-level shape's entry is removed
  /// after the result has been read.
  /// </summary>
  internal Element2 LayoutNode(ShapeNode node, bool keepCached)
  {
    ShapeCore shape = node.GetShape();
    // Set before the visibility and cache checks, so LayoutElement can recognise the caller's
    // shape anywhere in the tree.
    this.rootNode = node;
    if (shape.IsInvisible())
      return new Element2();
    Element2 cached = this.ResolveLayout(node, false);
    if (cached != null)
      return cached;
    // Relies on every shape that is not top level having a ShapeCore parent, otherwise the cast
    // throws.
    while (!shape.IsTopLevel())
      shape = (ShapeCore) shape.ParentObject;
    // When the requested shape is already top level, the caller's node is passed so its size and
    // flags apply; otherwise a new node wraps the ancestor.
    this.LayoutElement(shape != node.GetShape() ? new ShapeNode(shape) : node, LayoutOptions.CreateDefault(), false);
    // The requested node's shape was registered during the recursive layout above, so this lookup
    // retrieves it even when the layout started at an ancestor.
    Element2 element = this.ResolveLayout(node, false);
    if (!keepCached)
      this.UnregisterLayout(shape);
    return element;
  }

  private Element2 LayoutElement(ShapeNode node, LayoutOptions options, bool needsOutline)
  {
    Element2 element;
    // Reference comparison on the shape objects: child nodes are always fresh ShapeNode instances,
    // so only the shape identity can match the root.
    if ((object) node.GetShape() == (object) this.rootNode.GetShape())
      node = this.rootNode;
    if (node.GetShape().GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
      element = this.LayoutGroup(node, options, needsOutline);
    else
      element = this.LayoutSingleShape(node, options, needsOutline);
    return element;
  }

  /// <summary>
  /// Node size falls back to the group's coordinate size when empty. Child scale is node size over
  /// coordinate size times the inherited scale: width 200 over coordinate width 1000 with inherited
  /// scale 1 gives scaleX 0.2. Rotation accumulates: a group at 30 inside a parent passing 15 hands
  /// 45 to its children.
  /// </summary>
  private Element2 LayoutGroup(ShapeNode node, LayoutOptions options, bool needsOutline)
  {
    GroupShape group = (GroupShape) node.GetShape();
    SizeF size = node.GetSize();
    if (size.IsEmpty)
      size = group.GetCoordSize();
    TransformMatrix transform = ShapeGeometryHelper.GetTransform((ShapeCore) group, size, false);
    // Append applies the group's own transform first and the inherited one after, so child
    // coordinates go from group space into parent space.
    transform.Multiply(options.GetTransform(), MatrixOrder.Append);
    SizeF scale = ShapeGeometryHelper.GetScale((ShapeCore) group, options.GetScaleX(), options.GetScaleY());
    float scaleX = (float) (size.Width / group.GetCoordWidth()) * scale.Width;
    float scaleY = (float) (size.Height / group.GetCoordHeight()) * scale.Height;
    float rotation = (float) (group.GetRotation() + options.GetRotation());
    bool nodeNeedsOutline = node.NeedsWrapOutline();
    ClipResult clip = new ClipResult();
    Element2 element = new Element2();
    // Explicit group wrap points, when requested and present, make child outlines unnecessary,
    // which is why the child flag below also requires wrapPoints to be null.
    PointF[] wrapPoints = ShapeLayouter.GetGroupWrapPoints(group, size, nodeNeedsOutline, rotation);
    foreach (ShapeCore child in group.GetChildShapes())
    {
      // A child whose edit mode is 0 takes the group's non-zero mode; this changes the child shape
      // object itself, not just this layout pass.
      if ((int) group.GetEditMode() != 0 && (int) child.GetEditMode() == 0)
        child.SetEditMode(group.GetEditMode());
      ShapeNode childNode = new ShapeNode(child);
      Element2 childElement = this.LayoutElement(childNode, new LayoutOptions(transform, scaleX, scaleY, rotation), wrapPoints == null && (needsOutline || nodeNeedsOutline));
      // The child's registered layout supplies the transform that moves its wrap polygon into
      // group space before it joins the clip union.
      Element2 childLayout = this.ResolveLayout(childNode, false);
      Polygon childPolygon = childNode.GetWrapPolygon();
      if (childPolygon != null)
      {
        childPolygon.Transform(childLayout.GetTransform());
        clip.AddPolygon(childPolygon);
      }
      ((Container2) element).Add((IPathNode) childElement);
    }
    ShapeWrapper wrapper = new ShapeWrapper(element);
    wrapper.SetNode(node);
    // Explicit points take precedence; otherwise the polygon is extracted from the union of the
    // child polygons gathered above.
    wrapper.SetWrapPolygon(wrapPoints != null ? new Polygon(wrapPoints) : PolygonClipper.ExtractPolygon(clip));
    this.RegisterLayout(node.GetShape(), wrapper);
    return element;
  }

  /// <summary>
  /// Wrap points are divided by 21600 per axis and multiplied by the size, so for a 432 by 216 size
  /// the point (21600, 0) becomes (432, 0). They are then rotated about the size's centre. Returns
  /// null when no outline is needed or the group has no points, which tells the caller to derive
  /// the polygon from the children.
  /// </summary>
  private static PointF[] GetGroupWrapPoints(GroupShape group, SizeF size, bool needsOutline, float rotation)
  {
    PointF[] pointFArray = needsOutline ? group.GetWrapPoints() : (PointF[]) null;
    if (pointFArray == null)
      return pointFArray;
    TransformMatrix matrix = new TransformMatrix();
    matrix.Scale((float) size.Width / 21600f, (float) size.Height / 21600f);
    matrix.RotateAt(rotation, new PointF(size.Width / 2f, size.Height / 2f), MatrixOrder.Append);
    // Transforms the array returned by the group in place and returns that same array.
    matrix.TransformPoints(pointFArray);
    return pointFArray;
  }

  /// <summary>
  /// There are three outcomes. A frame shape draws its line or box borders and frame rectangle into
  /// the host paths. A shape with path commands interprets them in order. A shape with neither
  /// registers an empty wrapper and returns at once, skipping text, drawing and the wrap
  /// calculator.
  /// </summary>
  private Element2 LayoutSingleShape(ShapeNode node, LayoutOptions options, bool needsOutline)
  {
    ShapeObject2 shape = (ShapeObject2) node.GetShape();
    this.ReadShapeProperties(shape);
    this.InitializeHost(node, shape, options);
    if (ShapeImageCodec.IsFrameShape(shape))
    {
      if (shape.GetIsLineVisible())
        this.AddLineBorders();
      else
        this.AddBoxBorders(node);
      this.AddFrameRectangle(shape);
    }
    else if (this.host.GetPathCommands() != null)
    {
      // Cursor into host.GetPoints(). Each handler consumes its own number of points and returns
      // the advanced index, so the commands must appear in the same order as the points they use.
      int pointIndex = 0;
      for (int index = 0; index < this.host.GetPathCommands().Length; ++index)
        this.ProcessCommand(this.host.GetPathCommands()[index], ref pointIndex);
    }
    else
    {
      ShapeWrapper emptyWrapper = new ShapeWrapper(new Element2());
      emptyWrapper.SetNode(node);
      this.RegisterLayout(node.GetShape(), emptyWrapper);
      return emptyWrapper.GetElement();
    }
    Element2 element = new Element2();
    // The element carries only a translation, taken from the host transform or, for shapes owned
    // by a group, from the group transform; the path points themselves are already run through the
    // host transform by the helpers.
    if (!((object) shape.Owner is GroupShape))
      element.SetTransform(new TransformMatrix(1f, 0.0f, 0.0f, 1f, this.host.GetTransform().GetOffset().X, this.host.GetTransform().GetOffset().Y));
    else
      element.SetTransform(new TransformMatrix(1f, 0.0f, 0.0f, 1f, this.host.GetGroupTransform().GetOffset().X, this.host.GetGroupTransform().GetOffset().Y));
    // In reader mode the element is replaced by the read result; in factory mode it is kept and
    // the created paths go to the host.
    if (this.host.GetShape().GetWrapFormat().HasTextLayout())
      element = this.LayoutText(element);
    if (shape.GetIsHorizontal())
      this.ApplyWireframe(shape);
    ShapeWrapper wrapper = new ShapeWrapper(element);
    // The drawing is built before registration so the wrapper's wrap polygon is already set when
    // others resolve it.
    this.BuildDrawing(node, options, wrapper, needsOutline);
    wrapper.SetNode(node);
    this.RegisterLayout(node.GetShape(), wrapper);
    return element;
  }

  /// <summary>
  /// With a positive relative width the node width is percent times 0.01 times the container width,
  /// so 50 percent of 600 gives 300; the height stays the box height. Otherwise the box size is
  /// used. The host is built from that node size. For wrapped, flipped shapes, when the wrap
  /// calculator is not enabled, the size is recalculated from the first host and the host is
  /// rebuilt, so later steps see the new size.
  /// </summary>
  private void InitializeHost(ShapeNode node, ShapeObject2 shape, LayoutOptions options)
  {
    if (shape.GetAnchorFormat().HasRelativeWidth())
    {
      SizeF size;
      if (shape.GetAnchorFormat().GetWidthPercent() > 0.0)
        size = new SizeF((float) (shape.GetAnchorFormat().GetWidthPercent() * 0.01f) * node.GetContainerWidth(), (float) shape.GetBoxHeight());
      else
        size = new SizeF((float) shape.GetBoxWidth(), (float) shape.GetBoxHeight());
      node.SetSize(size);
    }
    this.host = new IHost(node, options, this.renderContext);
    if (shape.IsTextWrapped() && shape.GetIsFlipped() && !this.wrapCalculator.IsEnabled())
    {
      node.SetSize(this.wrapCalculator.CalculateSize(this.host));
      this.host = new IHost(node, options, this.renderContext);
    }
  }

  /// <summary>
  /// Reader mode leaves paths null and passes that null to SetPaths; factory mode keeps the
  /// incoming element and stores the created paths.
  /// </summary>
  private Element2 LayoutText(Element2 element)
  {
    Element2 paths = (Element2) null;
    if (this.useLayoutReader)
      element = ShapeLayoutReader.Read(this.host);
    else
      paths = ShapeLayoutFactory.Create(this.host);
    this.host.SetPaths(paths);
    return element;
  }

  /// <summary>
  /// Only wireframe 3D render mode changes anything; the builder's output built on the current
  /// paths replaces them on the host.
  /// </summary>
  private void ApplyWireframe(ShapeObject2 shape)
  {
    if (shape.GetThreeDRenderMode() != WelriTec.Fields.Shape.ThreeDRenderMode.Wireframe)
      return;
    WireframeBuilder builder = new WireframeBuilder(this.host);
    this.host.SetPaths(builder.Attach(this.host.GetPaths(), shape.GetIsLayoutInCell()));
  }

  private void ReadShapeProperties(ShapeObject2 shape)
  {
    shape.GetIsAspectLocked();
    if (shape.GetIsHorizontal())
      shape.GetThreeDRenderMode();
  }

  /// <summary>
  /// Children are added in the order fills, image, strokes, so strokes come after fills and the
  /// image in the element. The wrap polygon is chosen in order: explicit points, then the collected
  /// outline, then null. The wrap calculator runs even when the host has no paths. Shapes directly
  /// inside a shape group with a positive group extent also get group dimensions.
  /// </summary>
  private void BuildDrawing(ShapeNode node, LayoutOptions options, ShapeWrapper wrapper, bool needsOutline)
  {
    Element2 element = wrapper.GetElement();
    ShapeObject2 shape = (ShapeObject2) node.GetShape();
    if (this.host.GetPaths() != null)
    {
      PathCloner cloner = new PathCloner();
      // The count is taken once, so the fill and stroke passes walk the same range of host paths.
      int pathCount = ((Container2) this.host.GetPaths()).Count();
      if (shape.GetAnchorFormat().HasRelativeWidth())
      {
        // With relative width, all drawing goes into a nested element that carries the alignment
        // translation, leaving the outer element's transform untouched.
        Element2 alignedElement = new Element2();
        ((Container2) element).Add((IPathNode) alignedElement);
        element = alignedElement;
        ShapeLayouter.AlignHorizontally(shape.GetAnchorFormat().GetHorizontalAlignment(), node.GetSize().Width, node.GetContainerWidth(), alignedElement);
      }
      PointF[] wrapPoints = this.GetTransformedWrapPoints((ShapeCore) shape);
      // An outline collector is only created when no explicit wrap points exist and an outline was
      // requested by the caller or the node.
      ShapeTextFrame outline = wrapPoints == null && (needsOutline || node.NeedsWrapOutline()) ? new ShapeTextFrame(this.renderContext) : (ShapeTextFrame) null;
      this.AddFillPaths(element, pathCount, cloner, outline);
      this.AddImage(element, shape, options, outline);
      this.AddStrokePaths(element, pathCount, cloner, outline);
      wrapper.SetWrapPolygon(wrapPoints != null ? new Polygon(wrapPoints, true) : (outline != null ? outline.GetOutline() : (Polygon) null));
    }
    this.wrapCalculator.Apply(this.host, element);
    if (shape.ParentObject != null && shape.ParentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup && ArgumentValidator.IsPositive(shape.GetGroupExtent()))
      element.SetDimensions(new ShapeDimensions(shape.GetGroupOrigin(), shape.GetGroupExtent()));
  }

  /// <summary>
  /// The shape's wrap points are run through the host transform in the array the shape returned;
  /// null when the shape has none.
  /// </summary>
  private PointF[] GetTransformedWrapPoints(ShapeCore shape)
  {
    PointF[] pointFArray = (PointF[]) null;
    if (shape.GetWrapPoints() != null)
    {
      pointFArray = shape.GetWrapPoints();
      this.host.GetTransform().TransformPoints(pointFArray, false);
    }
    return pointFArray;
  }

  /// <summary>
  /// Creates an identity transform when the element has none, then appends a horizontal shift. With
  /// container 600 and shape 200, Center shifts by 200 and Right by 400; any other alignment adds
  /// no shift.
  /// </summary>
  private static void AlignHorizontally(ShapeHorizontalAlignment alignment, float shapeWidth, float containerWidth, Element2 element)
  {
    if (TransformMatrix.AreEqual(element.GetTransform(), (TransformMatrix) null))
      element.SetTransform(new TransformMatrix());
    switch (alignment)
    {
      case ShapeHorizontalAlignment.Center:
        element.GetTransform().Translate((containerWidth - shapeWidth) * 0.5f, 0.0f, MatrixOrder.Append);
        break;
      case ShapeHorizontalAlignment.Right:
        element.GetTransform().Translate(containerWidth - shapeWidth, 0.0f, MatrixOrder.Append);
        break;
    }
  }

  /// <summary>
  /// Paths without a fill are skipped. A text-body fill on a rotated shape that is not behind the
  /// document and not flipped on either axis first gets its bounds from measuring the path. Each
  /// fill path is cloned with the flag pair (false, true), the mirror of the pair used for stroke
  /// segments, and also handed to the outline collector when present.
  /// </summary>
  private void AddFillPaths(Element2 element, int pathCount, PathCloner cloner, ShapeTextFrame outline)
  {
    for (int index = 0; index < pathCount; ++index)
    {
      Drawing2 path = (Drawing2) ((Container2) this.host.GetPaths()).GetItem(index);
      if (path.GetFill() == null)
        continue;
      if (path.GetFill() is TextBodyList && this.host.GetShape().GetRotation() != 0.0 && !this.host.GetShape().GetIsBehindDocument() && !this.host.GetShape().IsFlippedHorizontal() && !this.host.GetShape().IsFlippedVertical())
      {
        TextRun run = new TextRun();
        ((TextBodyList) path.GetFill()).ApplyBounds(run.Measure((IPathNode) path));
      }
      Drawing2 fillPath = cloner.CloneSelective(path, false, true);
      ((Container2) element).Add((IPathNode) fillPath);
      if (outline != null)
        outline.AddFillPath(fillPath);
    }
  }

  /// <summary>
  /// Runs only for shapes with text content. The image sits in its own element whose transform
  /// comes from the shape and the inherited options, and its bytes and bounds are also handed to
  /// the outline collector.
  /// </summary>
  private void AddImage(Element2 element, ShapeObject2 shape, LayoutOptions options, ShapeTextFrame outline)
  {
    if (!shape.HasTextContent())
      return;
    Element2 imageElement = new Element2();
    imageElement.SetTransform(ShapeGeometryHelper.GetTransform((ShapeCore) shape, options));
    FillFormat fill = shape.GetTextFrame();
    byte[] imageData = ShapeLayouter.UsePictureData(shape) ? ShapeLayouter.GetPictureData(shape) : ShapeImageCodec.GetImageBytes(fill);
    RectangleShape rectangle = new RectangleShape(PointF.Empty, this.host.GetRenderState(), imageData, fill.GetImageFormat(), ShapeLayouter.CreateFillBrush(fill));
    ShapeLayouter.ApplyBorderColors(shape, rectangle);
    ((Container2) imageElement).Add((IPathNode) rectangle);
    ((Container2) element).Add((IPathNode) imageElement);
    if (outline != null)
      outline.AddImage(imageData, rectangle.GetBounds());
  }

  private static bool UsePictureData(ShapeObject2 shape)
  {
    return false;
  }

  private static byte[] GetPictureData(ShapeObject2 shape)
  {
    if (shape.GetPictureFormat() == null)
      return (byte[]) null;
    return shape.GetPictureFormat().GetData();
  }

  /// <summary>
  /// Produces an array of zero or one entries: one ColorStop when a border colour is set, otherwise
  /// an empty array, which is still passed to the rectangle.
  /// </summary>
  private static void ApplyBorderColors(ShapeObject2 shape, RectangleShape rectangle)
  {
    ArrayList colors = new ArrayList();
    if (shape.GetBorderColor() != Color.Empty)
      colors.Add((object) new ColorStop(ColorConverter.Convert(shape.GetBorderColor())));
    ColorEntry[] entries = new ColorEntry[colors.Count];
    colors.CopyTo((Array) entries);
    rectangle.SetBorderColors(entries);
  }

  /// <summary>
  /// Returns null when the fill is off, so the rectangle then gets no brush.
  /// </summary>
  private static ShapeFillBrush CreateFillBrush(FillFormat fill)
  {
    if (!fill.IsOn())
      return (ShapeFillBrush) null;
    return new ShapeFillBrush(ColorConverter.Convert(fill.GetColor()), 10);
  }

  /// <summary>
  /// For each stroked path the original goes to the outline collector. Non-empty line-end halves
  /// are added before the path's dash segments, and each segment is cloned with the flag pair
  /// (true, false).
  /// </summary>
  private void AddStrokePaths(Element2 element, int pathCount, PathCloner cloner, ShapeTextFrame outline)
  {
    for (int index = 0; index < pathCount; ++index)
    {
      Drawing2 path = (Drawing2) ((Container2) this.host.GetPaths()).GetItem(index);
      if (path.GetStroke() == null)
        continue;
      if (outline != null)
        outline.AddStrokePath(path);
      Drawing2[] lineEnds = LineEndRenderer.CreateLineEndPaths(path, this.host.GetShape().GetLineFormat().GetLineEnds());
      if (lineEnds != null)
      {
        if (((Container2) lineEnds[0]).Count() > 0)
          ((Container2) element).Add((IPathNode) lineEnds[0]);
        if (((Container2) lineEnds[1]).Count() > 0)
          ((Container2) element).Add((IPathNode) lineEnds[1]);
      }
      Drawing2[] segments = DashedPathSplitter.Split(path);
      for (int index2 = 0; index2 < segments.Length; ++index2)
        ((Container2) element).Add((IPathNode) cloner.CloneSelective(segments[index2], true, false));
    }
  }

  /// <summary>
  /// Adds a filled rectangle covering the box, with corners (0,0), (w,0), (w,h), (0,h), so a 100 by
  /// 50 box maps those four corners through the host transform. It does nothing when the host has
  /// no fill. It is appended to the host paths, so BuildDrawing later copies it like any other
  /// path.
  /// </summary>
  private void AddFrameRectangle(ShapeObject2 shape)
  {
    if (this.host.GetFill() == null)
      return;
    PointF[] pointFArray = new PointF[4];
    pointFArray[0] = PointF.Empty;
    pointFArray[1] = new PointF((float) shape.GetBoxSize().Width, 0.0f);
    pointFArray[2] = new PointF((float) shape.GetBoxSize().Width, (float) shape.GetBoxSize().Height);
    pointFArray[3] = new PointF(0.0f, (float) shape.GetBoxSize().Height);
    this.host.GetTransform().TransformPoints(pointFArray, false);
    Drawing2 drawing = new Drawing2((DashSource) null);
    drawing.SetFill(this.host.GetFill());
    ((Container2) drawing).Add((IPathNode) PathFigure.FromPoints(pointFArray, true));
    ((Container2) this.host.GetPaths()).Add((IPathNode) drawing);
  }

  /// <summary>
  /// The line weight is divided by the transform scale so the offsets end up at the weight's size
  /// once transformed: weight 2 at scale 0.5 gives 4 box units. The eight points form four lines
  /// drawn pairwise: top, right, bottom, left.
  /// </summary>
  private void AddLineBorders()
  {
    double weight = this.host.GetShape().GetLineWeight();
    PointF scale = this.host.GetTransform().GetScale();
    float top = (float) (weight / (double) scale.Y);
    float bottom = (float) (weight / (double) scale.Y);
    float left = (float) (weight / (double) scale.X);
    float right = (float) (weight / (double) scale.X);
    PointF[] pointFArray = ShapeLayouter.GetBorderLinePoints(this.host.GetShape().GetBoxSize(), top, right, bottom, left);
    this.host.GetTransform().TransformPoints(pointFArray, false);
    ShapeBorderHelper.DrawLine(this.host, pointFArray[0], pointFArray[1]);
    ShapeBorderHelper.DrawLine(this.host, pointFArray[2], pointFArray[3]);
    ShapeBorderHelper.DrawLine(this.host, pointFArray[4], pointFArray[5]);
    ShapeBorderHelper.DrawLine(this.host, pointFArray[6], pointFArray[7]);
  }

  /// <summary>
  /// Each side's render width is divided by the transform scale, and a side the node marks as
  /// skipped contributes 0. The box is grown outward by those widths, its two corners are
  /// transformed, and the border grid renderer draws the four borders into the host paths.
  /// </summary>
  private void AddBoxBorders(ShapeNode node)
  {
    ShapeBorders borders = this.host.GetShape().GetTextFrame().GetBorders();
    Border2 topBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Top);
    Border2 leftBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Left);
    Border2 rightBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Right);
    Border2 bottomBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Bottom);
    PointF scale = this.host.GetTransform().GetScale();
    float top = node.SkipTop() ? 0.0f : topBorder.RenderWidth() / scale.Y;
    float bottom = node.SkipBottom() ? 0.0f : bottomBorder.RenderWidth() / scale.Y;
    float left = node.SkipLeft() ? 0.0f : leftBorder.RenderWidth() / scale.X;
    float right = node.SkipRight() ? 0.0f : rightBorder.RenderWidth() / scale.X;
    PointF[] corners = new PointF[2];
    corners[0] = new PointF(-left, -top);
    corners[1] = new PointF(this.host.GetShape().GetBoxSize().Width + right, this.host.GetShape().GetBoxSize().Height + bottom);
    this.host.GetTransform().TransformPoints(corners, false);
    RectangleF rect = new RectangleF(corners[0], new SizeF(corners[1].X - corners[0].X, corners[1].Y - corners[0].Y));
    BorderGridRenderer renderer = new BorderGridRenderer(WelriTec.Fields.Shape.Ps.BorderGridType.Page);
    renderer.Reset();
    renderer.SetBorders(rect, leftBorder, rightBorder, topBorder, bottomBorder);
    renderer.Render(this.host.GetPaths());
  }

  /// <summary>
  /// The top and bottom lines run from -left to width plus right, so they span past both corners.
  /// They sit half their own width outside the box, and the side lines sit half theirs outside and
  /// span only 0 to height. With a 100 by 50 box and all widths 4, the top line runs from (-4,-2)
  /// to (104,-2).
  /// </summary>
  private static PointF[] GetBorderLinePoints(
    Size size,
    float top,
    float right,
    float bottom,
    float left)
  {
    float num1 = top * 0.5f;
    float num2 = left * 0.5f;
    float num3 = right * 0.5f;
    float num4 = bottom * 0.5f;
    return new PointF[8]
    {
      new PointF(-left, -num1),
      new PointF(size.Width + right, -num1),
      new PointF(size.Width + num3, 0.0f),
      new PointF(size.Width + num3, (float) size.Height),
      new PointF(-left, size.Height + num4),
      new PointF(size.Width + right, size.Height + num4),
      new PointF(-num2, 0.0f),
      new PointF(-num2, (float) size.Height)
    };
  }

  /// <summary>
  /// MoveTo starts a figure, stores its point untransformed and sets a pending move that the next
  /// line or To-arc connects from; it consumes one point. The To variants clear the current contour
  /// and honour the pending move, while the plain variants start a new figure without connecting.
  /// The escape and colour codes listed together consume nothing; FillColor consumes one point and
  /// restores the host fill; unlisted kinds throw.
  /// </summary>
  private void ProcessCommand(PathCommand command, ref int pointIndex)
  {
    switch (command.Kind())
    {
      case WelriTec.Fields.Shape.PathType.Unknown:
        break;
      case WelriTec.Fields.Shape.PathType.LineTo:
        pointIndex = this.AddLines(command, pointIndex);
        break;
      case WelriTec.Fields.Shape.PathType.CurveTo:
        pointIndex = this.AddCurves(command, pointIndex, false);
        break;
      case WelriTec.Fields.Shape.PathType.MoveTo:
        this.host.BeginFigure();
        this.host.SetCurrentPoint(this.host.GetPoints()[pointIndex]);
        this.host.SetPendingMove(true);
        ++pointIndex;
        break;
      case WelriTec.Fields.Shape.PathType.Close:
        this.CloseFigure();
        break;
      case WelriTec.Fields.Shape.PathType.End:
        this.host.EndPath();
        break;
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
      case WelriTec.Fields.Shape.PathType.AngleEllipseTo:
        this.host.SetCurrentContour((IPathNode) null);
        pointIndex = this.AddAngleEllipses(command, pointIndex, this.host.HasPendingMove());
        break;
      case WelriTec.Fields.Shape.PathType.AngleEllipse:
        this.host.BeginFigure();
        pointIndex = this.AddAngleEllipses(command, pointIndex, false);
        break;
      case WelriTec.Fields.Shape.PathType.ArcTo:
        this.host.SetCurrentContour((IPathNode) null);
        pointIndex = this.AddArcs(command, pointIndex, false, this.host.HasPendingMove());
        break;
      case WelriTec.Fields.Shape.PathType.Arc:
        this.host.BeginFigure();
        pointIndex = this.AddArcs(command, pointIndex, false, false);
        break;
      case WelriTec.Fields.Shape.PathType.ClockwiseArcTo:
        this.host.SetCurrentContour((IPathNode) null);
        pointIndex = this.AddArcs(command, pointIndex, true, this.host.HasPendingMove());
        break;
      case WelriTec.Fields.Shape.PathType.ClockwiseArc:
        this.host.BeginFigure();
        pointIndex = this.AddArcs(command, pointIndex, true, false);
        break;
      case WelriTec.Fields.Shape.PathType.EllipticalQuadrantX:
        this.host.SetCurrentContour((IPathNode) null);
        pointIndex = this.AddEllipticalQuadrants(command, pointIndex, true);
        break;
      case WelriTec.Fields.Shape.PathType.EllipticalQuadrantY:
        this.host.SetCurrentContour((IPathNode) null);
        pointIndex = this.AddEllipticalQuadrants(command, pointIndex, false);
        break;
      case WelriTec.Fields.Shape.PathType.NoFill:
        this.host.GetCurrentDrawing().SetFill((ContentNode) null);
        break;
      case WelriTec.Fields.Shape.PathType.NoLine:
        this.host.GetCurrentDrawing().SetStroke((DashSource) null);
        break;
      case WelriTec.Fields.Shape.PathType.FillColor:
        ++pointIndex;
        this.host.GetCurrentDrawing().SetFill(this.host.GetFill());
        break;
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  /// <summary>
  /// Draws Value() quarter ellipses, each consuming one point, and flips the starting direction
  /// after each so consecutive quadrants alternate between horizontal and vertical starts.
  /// </summary>
  private int AddEllipticalQuadrants(PathCommand command, int pointIndex, bool startsHorizontal)
  {
    for (int index = 0; index < command.Value(); ++index)
    {
      this.AddBeziers(this.CreateQuadrant(ref pointIndex, startsHorizontal));
      startsHorizontal = !startsHorizontal;
    }
    this.host.SetPendingMove(false);
    return pointIndex;
  }

  /// <summary>
  /// Goes from the current point to the next point, which becomes the new current point
  /// untransformed. Starting horizontally from (0,0) to (10,20) gives radii 10 and 20, a box at
  /// (-10,0) of size 20 by 40, start 270 and sweep 90, so the arc leaves the top of the ellipse at
  /// (0,0) and ends at its right side (10,20). Equal X or Y values fall through to the last branch.
  /// </summary>
  private BezierSegment[] CreateQuadrant(ref int pointIndex, bool startsHorizontal)
  {
    PointF[] a = new PointF[2]
    {
      this.host.GetCurrentPoint(),
      this.host.GetPoints()[pointIndex]
    };
    this.host.SetCurrentPoint(this.host.GetPoints()[pointIndex]);
    ++pointIndex;
    float radiusX = Math.Abs(a[1].X - a[0].X);
    float radiusY = Math.Abs(a[1].Y - a[0].Y);
    PointF location = startsHorizontal ? new PointF(a[0].X - radiusX, a[1].Y - radiusY) : new PointF(a[1].X - radiusX, a[0].Y - radiusY);
    SizeF size = new SizeF(radiusX * 2f, radiusY * 2f);
    float startAngle;
    float sweepAngle;
    if ((double) a[0].X < (double) a[1].X && (double) a[0].Y < (double) a[1].Y)
    {
      startAngle = startsHorizontal ? 270f : 180f;
      sweepAngle = startsHorizontal ? 90f : -90f;
    }
    else if ((double) a[0].X < (double) a[1].X && (double) a[0].Y > (double) a[1].Y)
    {
      startAngle = startsHorizontal ? 90f : 180f;
      sweepAngle = startsHorizontal ? -90f : 90f;
    }
    else if ((double) a[0].X > (double) a[1].X && (double) a[0].Y > (double) a[1].Y)
    {
      startAngle = startsHorizontal ? 90f : 0.0f;
      sweepAngle = startsHorizontal ? 90f : -90f;
    }
    else
    {
      startAngle = startsHorizontal ? 270f : 0.0f;
      sweepAngle = startsHorizontal ? -90f : 90f;
    }
    ArcGeometry arc = new ArcGeometry();
    arc.SetLocation(location);
    arc.SetSize(size);
    arc.SetStartAngle((double) startAngle);
    arc.SetSweepAngle((double) sweepAngle);
    return this.ToBeziers(arc);
  }

  /// <summary>
  /// An existing Contour is extended. Otherwise a new one is added to the figure and seeded with
  /// the transformed pending-move point, so consecutive LineTo commands keep one contour until a
  /// curve or arc clears it. Each of Value() points becomes the current point untransformed and is
  /// appended transformed.
  /// </summary>
  private int AddLines(PathCommand command, int pointIndex)
  {
    PointF[] point = new PointF[1]{ PointF.Empty };
    Contour contour = (object) this.host.GetCurrentContour() as Contour;
    if (contour == null)
    {
      contour = new Contour();
      ((Container2) this.host.GetCurrentFigure()).Add((IPathNode) contour);
      this.host.SetCurrentContour((IPathNode) contour);
      if (this.host.HasPendingMove())
      {
        point[0] = this.host.GetCurrentPoint();
        this.host.GetTransform().TransformPoints(point, false);
        contour.GetPoints().Add((object) point[0]);
      }
    }
    int count = command.Value();
    for (int index = 0; index < count; ++index)
    {
      this.host.SetCurrentPoint(this.host.GetPoints()[pointIndex]);
      point[0] = this.host.GetCurrentPoint();
      this.host.GetTransform().TransformPoints(point, false);
      contour.GetPoints().Add((object) point[0]);
      ++pointIndex;
    }
    return pointIndex;
  }

  /// <summary>
  /// Each arc consumes four points, so Value() 8 draws two arcs and any remainder below four is
  /// dropped. Only the first arc may connect to the pending move; the pending move is cleared
  /// afterwards.
  /// </summary>
  private int AddArcs(PathCommand command, int pointIndex, bool clockwise, bool connect)
  {
    int count = command.Value() / 4;
    for (int index = 0; index < count; ++index)
    {
      BezierSegment[] segments = this.CreateArc(ref pointIndex, clockwise);
      if (connect)
      {
        this.ConnectToArc(segments);
        connect = false;
      }
      this.AddBeziers(segments);
    }
    this.host.SetPendingMove(false);
    return pointIndex;
  }

  /// <summary>
  /// Adds a straight contour from the transformed current point to the first segment's start, but
  /// only while the current figure is still empty and the two points differ.
  /// </summary>
  private void ConnectToArc(BezierSegment[] segments)
  {
    if (((Container2) this.host.GetCurrentFigure()).Count() != 0)
      return;
    PointF start = segments[0].GetStart();
    if (start.X == this.host.GetCurrentPoint().X && start.Y == this.host.GetCurrentPoint().Y)
      return;
    PointF[] pointFArray = new PointF[1]{ PointF.Empty };
    pointFArray[0] = this.host.GetCurrentPoint();
    this.host.GetTransform().TransformPoints(pointFArray, false);
    Contour contour = new Contour();
    contour.GetPoints().Add((object) pointFArray[0]);
    contour.GetPoints().Add((object) start);
    ((Container2) this.host.GetCurrentFigure()).Add((IPathNode) contour);
  }

  private void AddBeziers(BezierSegment[] segments)
  {
    for (int index = 0; index < segments.Length; ++index)
    {
      AnimationContext segment = new AnimationContext();
      segment.SetSegment(segments[index]);
      ((Container2) this.host.GetCurrentFigure()).Add((IPathNode) segment);
    }
  }

  /// <summary>
  /// Each ellipse consumes three points: centre, radii and angles, so Value() 6 draws two.
  /// </summary>
  private int AddAngleEllipses(PathCommand command, int pointIndex, bool connect)
  {
    int count = command.Value() / 3;
    for (int index = 0; index < count; ++index)
    {
      BezierSegment[] segments = this.CreateAngleEllipse(ref pointIndex);
      if (connect)
      {
        this.ConnectToArc(segments);
        connect = false;
      }
      this.AddBeziers(segments);
    }
    this.host.SetPendingMove(false);
    return pointIndex;
  }

  /// <summary>
  /// Both angle values are divided by 65536: an X value of 5898240 gives 90, so the start is 360 -
  /// 90 = 270, and the sweep is the negated Y quotient. The bounding box is centre minus radius
  /// with twice the radius as its size.
  /// </summary>
  private BezierSegment[] CreateAngleEllipse(ref int pointIndex)
  {
    PointF center = this.host.GetPoints()[pointIndex];
    ++pointIndex;
    PointF radius = this.host.GetPoints()[pointIndex];
    ++pointIndex;
    PointF angles = this.host.GetPoints()[pointIndex];
    ++pointIndex;
    ArcGeometry arc = new ArcGeometry();
    arc.SetStartAngle((double) (360f - angles.X / 65536f));
    arc.SetSweepAngle((double) (-angles.Y / 65536f));
    arc.SetSize(new SizeF(radius.X * 2f, radius.Y * 2f));
    arc.SetLocation(new PointF(center.X - radius.X, center.Y - radius.Y));
    return this.ToBeziers(arc);
  }

  /// <summary>
  /// Each curve takes three points after the current point, which serves as its start, and advances
  /// the cursor by 3. The end becomes the new current point before transformation, so later
  /// commands keep working in untransformed coordinates. Clearing the contour afterwards makes the
  /// next LineTo start a new contour.
  /// </summary>
  private int AddCurves(PathCommand command, int pointIndex, bool relative)
  {
    for (int index1 = 0; index1 < command.Value(); ++index1)
    {
      PointF[] points = new PointF[4]
      {
        PointF.Empty,
        PointF.Empty,
        PointF.Empty,
        PointF.Empty
      };
      Array.Copy((Array) this.host.GetPoints(), pointIndex, (Array) points, 1, 3);
      PointF current = this.host.GetCurrentPoint();
      points[0] = current;
      if (relative)
      {
        for (int index2 = 1; index2 < 4; ++index2)
          points[index2] = new PointF(points[index2].X + current.X, points[index2].Y + current.Y);
      }
      pointIndex += 3;
      this.host.SetCurrentPoint(points[3]);
      this.host.GetTransform().TransformPoints(points, false);
      ((Container2) this.host.GetCurrentFigure()).Add((IPathNode) new AnimationContext(points));
    }
    this.host.SetCurrentContour((IPathNode) null);
    return pointIndex;
  }

  private void CloseFigure()
  {
    this.host.GetCurrentFigure().SetClosed(true);
  }

  /// <summary>
  /// The four points are two box corners, a start ray point and an end ray point, and the corners
  /// are normalised to left/top and right/bottom. Each ray's angle is acos of x over length,
  /// mirrored to 360 minus it when y is negative. For box (0,0)-(100,100), start (100,50) gives 0
  /// and end (50,100) gives 90, so clockwise sweeps 90 and counter-clockwise sweeps 90 - 360 - 0 =
  /// -270.
  /// </summary>
  private BezierSegment[] CreateArc(ref int pointIndex, bool clockwise)
  {
    PointF[] points = new PointF[4]
    {
      PointF.Empty,
      PointF.Empty,
      PointF.Empty,
      PointF.Empty
    };
    Array.Copy((Array) this.host.GetPoints(), pointIndex, (Array) points, 0, 4);
    pointIndex += 4;
    PointF corner1 = points[0];
    PointF corner2 = points[1];
    float left = corner1.X;
    float top = corner1.Y;
    float right = corner2.X;
    float bottom = corner2.Y;
    if ((double) corner1.X > (double) corner2.X)
    {
      left = corner2.X;
      right = corner1.X;
    }
    if ((double) corner1.Y > (double) corner2.Y)
    {
      top = corner2.Y;
      bottom = corner1.Y;
    }
    float halfWidth = (right - left) * 0.5f;
    float halfHeight = (bottom - top) * 0.5f;
    float centerX = left + halfWidth;
    float centerY = top + halfHeight;
    PointF startVector = new PointF(points[2].X - centerX, points[2].Y - centerY);
    PointF endVector = new PointF(points[3].X - centerX, points[3].Y - centerY);
    double startCos = (double) startVector.X / Math.Sqrt((double) startVector.X * (double) startVector.X + (double) startVector.Y * (double) startVector.Y);
    double startAngle = MathUtil.ToDegrees(Math.Acos(startCos));
    if ((double) startVector.Y < 0.0)
      startAngle = 360.0 - startAngle;
    double endCos = (double) endVector.X / Math.Sqrt((double) endVector.X * (double) endVector.X + (double) endVector.Y * (double) endVector.Y);
    double endAngle = MathUtil.ToDegrees(Math.Acos(endCos));
    if ((double) endVector.Y < 0.0)
      endAngle = 360.0 - endAngle;
    double sweepAngle;
    if (clockwise)
      sweepAngle = endAngle > startAngle ? endAngle - startAngle : 360.0 - startAngle + endAngle;
    else
      sweepAngle = endAngle > startAngle ? endAngle - 360.0 - startAngle : endAngle - startAngle;
    ArcGeometry arc = new ArcGeometry();
    arc.SetStartAngle(startAngle);
    arc.SetSweepAngle(sweepAngle);
    arc.SetSize(new SizeF(right - left, bottom - top));
    arc.SetLocation(new PointF(left, top));
    return this.ToBeziers(arc);
  }

  /// <summary>
  /// All segment points are flattened four per segment, transformed through the host transform in
  /// one call, and written back in the same order. Every arc helper therefore returns segments
  /// already in transformed coordinates, stored in the same array.
  /// </summary>
  private BezierSegment[] ToBeziers(ArcGeometry arc)
  {
    BezierSegment[] segments = arc.GetSegments();
    PointF[] points = new PointF[segments.Length * 4];
    int pointIndex = 0;
    for (int index = 0; index < segments.Length; ++index)
    {
      points[pointIndex++] = segments[index].GetStart();
      points[pointIndex++] = segments[index].GetControl1();
      points[pointIndex++] = segments[index].GetControl2();
      points[pointIndex++] = segments[index].GetEnd();
    }
    this.host.GetTransform().TransformPoints(points, false);
    pointIndex = 0;
    for (int index = 0; index < segments.Length; ++index)
    {
      BezierSegment segment = default (BezierSegment);
      segment.SetStart(points[pointIndex++]);
      segment.SetControl1(points[pointIndex++]);
      segment.SetControl2(points[pointIndex++]);
      segment.SetEnd(points[pointIndex++]);
      segments[index] = segment;
    }
    return segments;
  }
}
