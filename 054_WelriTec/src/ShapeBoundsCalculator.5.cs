/*
 * Computes the axis-aligned bounding rectangle of a picture shape, with a new instance made for
 * each call. GetCorners builds four corner points from the shape rectangle, widened by line or
 * border widths. When the container is a group, it instead clips the rotated rectangle to the
 * context bounds. CalculateBounds rotates the corners about their centre unless the container is a
 * group, and FindExtents stores their min and max coordinates in the fields the result is built
 * from.
 */
using System.Drawing;


internal class ShapeBoundsCalculator
{
  #region Instance fields
  /// <summary>
  /// Extents written by FindExtents and read straight afterwards by CalculateBounds; each instance
  /// serves one computation only.
  /// </summary>
  private float minX;
  private float maxX;
  private float minY;
  private float maxY;
  #endregion

  #region Production
  internal static RectangleF ComputeBounds(PictureShape2 shape, RenderContext context)
  {
    return new ShapeBoundsCalculator().CalculateBounds(shape, context);
  }
  #endregion

  #region Methods
  private RectangleF CalculateBounds(PictureShape2 shape, RenderContext context)
  {
    PointF[] pointFArray = GetCorners(shape, context);
    // Group corners come back from GetCorners already rotated and clipped, so a second rotation is
    // skipped here.
    if (shape.GetContainer().GetShapeType() != WelriTec.Fields.Shape.ShapeType.Group)
      Rotate(shape, pointFArray);
    this.FindExtents(pointFArray);
    return new RectangleF(this.minX, this.minY, this.maxX - this.minX, this.maxY - this.minY);
  }
  private static PointF[] GetCorners(
    PictureShape2 shape,
    RenderContext context)
  {
    // For a group container, the bounding box of the rotated shape rectangle is clipped to the
    // context bounds; when the context bounds are empty, the unrotated shape rectangle is used
    // instead.
    if (shape.GetContainer().GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
    {
      RectangleF contextBounds = GetBounds(context);
      PointF[] pointFArray = GeometryHelper2.ToPoints(GetShapeRectangle(shape));
      Rotate(shape, pointFArray);
      RectangleF bounds = contextBounds == RectangleF.Empty
        ? GetShapeRectangle(shape)
        : GeometryHelper2.Intersect(contextBounds, GeometryHelper2.GetBounds(pointFArray));
      return GeometryHelper2.ToPoints(bounds);
    }

    RectangleF rectangle = GetShapeRectangle(shape);
    ShapeObject shapeObject = (ShapeObject) shape.GetContainer();
    float left = rectangle.Left;
    float top = rectangle.Top;
    float right = rectangle.Right;
    float bottom = rectangle.Bottom;
    float topWidth = 0.0f;
    float bottomWidth = 0.0f;
    float leftWidth = 0.0f;
    float rightWidth = 0.0f;
    LineFormat line = shapeObject.Line();
    bool hasTextFrame = FillUtil.HasTextFrame(shapeObject);
    // A visible line outline takes precedence over text-frame borders and widens all four sides by
    // the same width.
    if (line.IsVisible())
    {
      topWidth = (float) line.GetWidth();
      bottomWidth = topWidth;
      leftWidth = topWidth;
      rightWidth = topWidth;
    }
    else if (hasTextFrame)
    {
      BorderSet borders = shapeObject.TextFrame().GetBorders();
      BorderLine topBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Top);
      BorderLine leftBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Left);
      BorderLine rightBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Right);
      BorderLine bottomBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Bottom);
      // Each border adds its width only when it is visible and the matching shape flag is false;
      // otherwise that side stays at 0.
      topWidth = topBorder.IsVisible() && !shape.IsCompressed() ? topBorder.GetWidth() : 0.0f;
      bottomWidth = bottomBorder.IsVisible() && !shape.IsMirrored() ? bottomBorder.GetWidth() : 0.0f;
      leftWidth = leftBorder.IsVisible() && !shape.IsLocked() ? leftBorder.GetWidth() : 0.0f;
      rightWidth = rightBorder.IsVisible() && !shape.IsHidden() ? rightBorder.GetWidth() : 0.0f;
    }
    // Line widths add only half their width per side, while text-frame borders add their full
    // width. Example: a rectangle 0,0,100,50 with a visible line of width 4 gives corners -2,-2 to
    // 102,52; with four borders of width 4 it gives -4,-4 to 104,54.
    float factor = hasTextFrame ? 1f : 0.5f;
    left -= leftWidth * factor;
    top -= topWidth * factor;
    right += rightWidth * factor;
    bottom += bottomWidth * factor;
    // Corner order is top-left, top-right, bottom-right, bottom-left; Rotate relies on points 0
    // and 2 being opposite corners.
    return new PointF[4]
    {
      new PointF(left, top),
      new PointF(right, top),
      new PointF(right, bottom),
      new PointF(left, bottom)
    };
  }
  private static RectangleF GetBounds(RenderContext context)
  {
    return new BoundsCalculator().GetBounds((ShapeElement) context);
  }
  private static RectangleF GetShapeRectangle(PictureShape2 shape)
  {
    // An empty shape size falls back to the container size. Otherwise the size is mapped through
    // the container and only its width and height are kept, so the rectangle starts at the origin.
    if (shape.GetSize().IsEmpty)
    {
      SizeF sizeF = shape.GetContainer().GetSize();
      return new RectangleF(0.0f, 0.0f, sizeF.Width, sizeF.Height);
    }
    RectangleF clientRectangle = shape.GetContainer().MapRectangle(new RectangleF(0.0f, 0.0f, shape.GetSize().Width, shape.GetSize().Height));
    return new RectangleF(0.0f, 0.0f, clientRectangle.Width, clientRectangle.Height);
  }
  private static void Rotate(PictureShape2 shape, PointF[] points)
  {
    TransformMatrix matrix = new TransformMatrix();
    double num = shape.GetContainer().GetRotation();
    PointF pointF1 = points[0];
    PointF pointF2 = points[2];
    // The pivot is the midpoint of points 0 and 2, which is the rectangle centre. With zero
    // rotation no rotation is added before the points are transformed in place.
    if (num != 0.0)
      matrix.RotateAt((float) num, new PointF(pointF1.X + (pointF2.X - pointF1.X) * 0.5f, pointF1.Y + (pointF2.Y - pointF1.Y) * 0.5f));
    matrix.TransformPoints(points);
  }
  private void FindExtents(PointF[] points)
  {
    PointF pointF;
    this.minX = points[0].X;
    this.minY = points[0].Y;
    this.maxX = this.minX;
    this.maxY = this.minY;
    // Reads exactly four points. Starting min and max at point 0 makes the else-if correct, since
    // no value can be both below the min and above the max.
    for (int index = 0; index < 4; ++index)
    {
      pointF = points[index];
      if (pointF.X < this.minX)
        this.minX = pointF.X;
      else if (pointF.X > this.maxX)
        this.maxX = pointF.X;
      if (pointF.Y < this.minY)
        this.minY = pointF.Y;
      else if (pointF.Y > this.maxY)
        this.maxY = pointF.Y;
    }
  }
  #endregion
}
