/*
 * Maps a shape's coordinate-space points onto a target size for drawing. Each constructor builds
 * two matrices through SetupStretch, and TransformPoints later runs point arrays through one of
 * them. Before the matrix is applied, points past a threshold can be shifted along one axis, so
 * one axis can grow without distorting the rest. The static helpers build related matrices
 * straight from a shape: rotation tests, size orientation, scale factors, flips and fit
 * transforms.
 */
using System;
using System.Drawing;

using WelriTec.Fields.Shape.Ps;
using System.Drawing.Drawing2D;
using WelriTec.Documents;
using WelriTec.Core.DataStreamParser.Escher;

internal partial class ImageLayout
{
  #region Data

  private readonly TransformMatrix transform;
  private readonly float sizeScaleX;
  private readonly float sizeScaleY;
  private readonly float rotation;
  /// <summary>
  /// X threshold in coordinate units; points right of it are pushed by stretchAmount. A non-zero
  /// value in either threshold turns on stretching.
  /// </summary>
  private readonly int stretchX;
  private readonly int stretchY;
  private LimoStretchType stretchType;
  /// <summary>
  /// Extra coordinate units added to points past the threshold, set in SetupStretch.
  /// </summary>
  private float stretchAmount;
  private TransformMatrix pathMatrix;
  /// <summary>
  /// Same as pathMatrix but without rotation or flip.
  /// </summary>
  private TransformMatrix winPathMatrix;
  private SizeF totalSize;
  /// <summary>
  /// Result of SetTransformationMatrices, exposed through CurrentPoint.
  /// </summary>
  private PointF currentPoint;

  #endregion

  #region Constructor

  internal ImageLayout(ShapeObject limo, SizeF totalSize, LayoutSettings settings)
  {
    this.totalSize = SizeF.Empty;
    this.limo = limo;
    // An empty size falls back to the shape's own TotalSize.
    this.totalSize = totalSize.IsEmpty ? this.limo.TotalSize() : totalSize;
    this.transform = settings.GetTransform();
    // Scale factors are swapped when the shape is rotated a quarter turn.
    SizeF size = OrientSize(limo, settings.ScaleX(), settings.ScaleY());
    this.sizeScaleX = size.Width;
    this.sizeScaleY = size.Height;
    this.rotation = settings.Rotation();

    this.stretchType = LimoStretchType.None;
    this.stretchAmount = 0F;
    this.pathMatrix = null;
    this.stretchX = limo.ZIndex();
    this.stretchY = limo.RelativeHeight();
    this.SetupStretch(false);
  }

  internal ImageLayout(ShapeObject limo, SizeF totalSize, LayoutSettings settings, bool isOptionalScaledPath)
  {
    this.totalSize = SizeF.Empty;
    this.limo = limo;
    this.totalSize = totalSize.IsEmpty ? this.limo.TotalSize() : totalSize;
    this.transform = settings.GetTransform();
    SizeF size = OrientSize(limo, settings.ScaleX(), settings.ScaleY());
    this.sizeScaleX = size.Width;
    this.sizeScaleY = size.Height;
    this.rotation = settings.Rotation();

    this.stretchType = LimoStretchType.None;
    this.stretchAmount = 0F;
    this.pathMatrix = null;
    this.stretchX = limo.ZIndex();
    this.stretchY = limo.RelativeHeight();
    this.SetupStretch(isOptionalScaledPath);
  }

  #endregion

  #region Method

  internal static SizeF OrientSize(ShapeObject2 shape, float width, float height)
  {
    if (IsSideways(shape))
      return new SizeF(height, width);

    return new SizeF(width, height);
  }

  internal static bool IsSideways(ShapeObject2 shape)
  {
    return IsQuarterTurn((float)shape.RotationAngle());
  }

  /// <summary>
  /// True for normalized angles in [45,135) or [225,315). For example, -90 becomes 270 and returns
  /// true, and 360 stays 360 and returns false.
  /// </summary>
  internal static bool IsQuarterTurn(float rotationAngle)
  {
    rotationAngle = NormalizeAngle(rotationAngle);
    if (rotationAngle >= 45f && rotationAngle < 135f)
      return true;
    if (rotationAngle >= 225f)
      return rotationAngle < 315f;
    return false;
  }

  /// <summary>
  /// Gives a value in [0,360]. Only magnitudes above 360 are reduced, so 360 stays 360 and -360
  /// becomes 0. For example, -400 becomes -40, then 320.
  /// </summary>
  internal static float NormalizeAngle(float rotationAngle)
  {
    if (Math.Abs(rotationAngle) > 360f)
    {
      rotationAngle %= 360f;
    }
    if (rotationAngle < 0f)
    {
      rotationAngle += 360f;
    }
    return rotationAngle;
  }

  internal PointF GetScaleFactor()
  {
    return GetScale(this.limo, this.totalSize, this.sizeScaleX, this.sizeScaleY);
  }

  /// <summary>
  /// Scale is target size over coordinate size per axis, made uniform (the smaller of the two) when
  /// stretching applies, then multiplied by width and height. For example, 200x100 over 100x100
  /// gives (2,1), which becomes (1,1) with stretching, and (1.5,1) after width 1.5. A zero factor
  /// is returned as 1.
  /// </summary>
  private static PointF GetScale(ShapeObject2 limo, SizeF shapeSize, float width, float height)
  {
    int limoSizeWidth = limo.CoordWidth();
    int limoSizeHeight = limo.CoordHeight();
    float fx = shapeSize.Width / limoSizeWidth;
    float fy = shapeSize.Height / limoSizeHeight;
    ShapeObject shape = limo as ShapeObject;
    if (shape != null && (shape.ZIndex() != 0 || shape.RelativeHeight() != 0))
    {
      float min = Math.Min(fx, fy);
      fx = min;
      fy = min;
    }

    fx *= width;
    fy *= height;

    float xOrigin = fx != 0f ? fx : 1f;
    float yOrigin = fy != 0f ? fy : 1f;

    return new PointF(xOrigin, yOrigin);
  }

  /// <summary>
  /// Reverses GetScale by dividing by it. An empty size is returned unchanged.
  /// </summary>
  internal static SizeF UnscaleSize(SizeF parentSize, ShapeObject2 parentLimo, float width, float height)
  {
    if (parentSize.IsEmpty)
      return parentSize;

    PointF scale = GetScale(parentLimo, parentLimo.TotalSize(), width, height);
    return new SizeF(parentSize.Width / scale.X, parentSize.Height / scale.Y);
  }

  /// <summary>
  /// Changes the array in place. The stretch shift happens in coordinate space before the matrix.
  /// For example, with AlongX, threshold 500 and amount 100, (600,20) becomes (700,20), while
  /// (400,20) is not changed.
  /// </summary>
  internal void TransformPoints(PointF[] points, bool winPath)
  {
    if (this.stretchType != LimoStretchType.None)
    {
      for (int index = 0; index < points.Length; ++index)
      {
        PointF point = points[index];
        float x = point.X;
        float y = point.Y;
        if (this.stretchType == LimoStretchType.AlongX)
        {
          if (x > this.stretchX)
            x += this.stretchAmount;
        }
        else if (y > this.stretchY)
        {
          y += this.stretchAmount;
        }
        points[index] = new PointF(x, y);
      }
    }

    if (winPath)
    {
      this.winPathMatrix.TransformPoints(points);
    }
    else
    {
      this.pathMatrix.TransformPoints(points);
    }
  }

  /// <summary>
  /// Runs the four corners of the coordinate box through pathMatrix and takes their bounds. The
  /// bounds size divided by the target size gives the scale, and the bounds origin gives the
  /// translation.
  /// </summary>
  internal TransformMatrix BuildFitMatrix(Size size, bool isOptionalScaledPath)
  {
    PointF[] points = new PointF[4]
                               {
                                  PointF.Empty,
                                  new PointF((float)this.limo.CoordWidth(), 0.0f),
                                  new PointF((float)this.limo.CoordWidth(), (float)this.limo.CoordHeight()),
                                  new PointF(0.0f, (float)this.limo.CoordHeight())
                               };
    this.TransformPoints(points, false);
    RectangleF boundingRectangle = ImageLayout.GetBounds(points);
    float x = boundingRectangle.X;
    float y = boundingRectangle.Y;
    float width = boundingRectangle.Width;
    float height = boundingRectangle.Height;
    // For shapes behind text, the size comes from the shape's bounding rectangle over totalSize
    // rather than from the transformed corners.
    if (this.limo.IsBehindText())
    {
      RectangleF shapeBounds = this.limo.GetBoundingRectangle(new RectangleF(0f, 0f, this.totalSize.Width, this.totalSize.Height));
      width = shapeBounds.Width;
      height = shapeBounds.Height;
    }

    float sx = width / size.Width;
    float sy = height / size.Height;
    // Both axes take the larger factor so the aspect ratio is kept.
    if (isOptionalScaledPath)
    {
      if (sx > sy)
        sy = sx;
      else
        sx = sy;
    }

    TransformMatrix matrix = new TransformMatrix();
    matrix.ScaleMatrix(sx, sy, MatrixOrder.Prepend);
    double defaultAngle = this.rotation + this.limo.RotationAngle();
    // With rotation, the origin becomes the first transformed corner instead of the bounds'
    // top-left.
    if (this.limo.IsBehindText() && defaultAngle != 0.0)
    {
      x = points[0].X;
      y = points[0].Y;
      matrix.RotateAt((float)defaultAngle, MatrixOrder.Append);
    }

    matrix.TranslateMatrix(x, y, MatrixOrder.Append);
    return matrix;
  }

  /// <summary>
  /// Needs at least one point; the first one seeds all four edges. A single point gives an empty
  /// rectangle at that point.
  /// </summary>
  internal static RectangleF GetBounds(PointF[] points)
  {
    PointF point = points[0];
    float leftXCoord = point.X;
    float rightXCoord = leftXCoord;
    float topYCoord = point.Y;
    float bottomYCoord = topYCoord;
    for (int index = 1; index < points.Length; ++index)
    {
      point = points[index];
      if (point.X > rightXCoord)
        rightXCoord = point.X;
      else if (point.X < leftXCoord)
        leftXCoord = point.X;
      if (point.Y > bottomYCoord)
        bottomYCoord = point.Y;
      else if (point.Y < topYCoord)
        topYCoord = point.Y;
    }

    return RectangleF.FromLTRB(leftXCoord, topYCoord, rightXCoord, bottomYCoord);
  }

  /// <summary>
  /// Scale is totalSize over coordinate size per axis. When stretching applies, the larger axis is
  /// stretched by enough units that a uniform scale fills it, and the center moves by half the
  /// stretch. For example, totalSize 300x100 over 100x100 gives scales (3,1), AlongX, amount 200,
  /// centerX 150 and uniform scale 1.
  /// </summary>
  private void SetupStretch(bool isOptionalScaledPath)
  {
    // With the optional scaled path, the coordinate origin is not subtracted.
    int stretchedWidth = isOptionalScaledPath ? 0 : this.limo.CoordOriginX();
    int stretchedHeight = isOptionalScaledPath ? 0 : this.limo.CoordOriginY();
    int coordWidth = this.limo.CoordWidth();
    int coordHeight = this.limo.CoordHeight();
    float centerX = coordWidth * 0.5f;
    float centerY = coordHeight * 0.5f;
    float scaleX = this.totalSize.Width / coordWidth;
    float scaleY = this.totalSize.Height / coordHeight;
    float shapeRotation = (float)this.limo.RotationAngle();

    if (this.stretchX != 0 || this.stretchY != 0)
    {
      if (scaleX > scaleY)
      {
        this.stretchType = LimoStretchType.AlongX;
        this.stretchAmount = coordWidth * (scaleX / scaleY - 1f);
        centerX += this.stretchAmount * 0.5f;
      }
      else
      {
        this.stretchType = LimoStretchType.AlongY;
        this.stretchAmount = coordHeight * (scaleY / scaleX - 1f);
        centerY += this.stretchAmount * 0.5f;
      }

      float min = Math.Min(scaleX, scaleY);
      scaleX = min;
      scaleY = min;
    }

    // Must run before scaleX and scaleY are multiplied by the size scales below, because it
    // applies those itself.
    this.SetTransformationMatrices(scaleX, scaleY, centerX, centerY, stretchedWidth, stretchedHeight);

    this.pathMatrix = new TransformMatrix();
    this.pathMatrix.TranslateMatrix(-stretchedWidth, -stretchedHeight, MatrixOrder.Append);
    this.pathMatrix.TranslateMatrix(-centerX, -centerY, MatrixOrder.Append);

    scaleX *= this.sizeScaleX;
    scaleY *= this.sizeScaleY;
    // Cloned before scaling, so winPathMatrix gets the origin shifts, scale and re-centering but
    // neither rotation nor flip.
    this.winPathMatrix = this.pathMatrix.CloneMatrix();
    this.pathMatrix.ScaleMatrix(scaleX, scaleY, MatrixOrder.Append);
    this.winPathMatrix.ScaleMatrix(scaleX, scaleY, MatrixOrder.Append);
    // Each step is appended, so points move to the center, scale, rotate by the shape angle, flip,
    // rotate by the settings angle, then move back by the scaled center.
    this.pathMatrix.RotateAt(shapeRotation, MatrixOrder.Append);
    ImageLayout.SetFlipTransform(this.limo, this.pathMatrix);
    this.pathMatrix.RotateAt(this.rotation, MatrixOrder.Append);
    this.pathMatrix.TranslateMatrix(centerX * scaleX, centerY * scaleY, MatrixOrder.Append);
    this.winPathMatrix.TranslateMatrix(centerX * scaleX, centerY * scaleY, MatrixOrder.Append);
  }

  /// <summary>
  /// Maps the center point through the origin shift, the scale, the shape's Left/Top placement
  /// (skipped when it has text) and the settings transform. Then it subtracts the fully scaled
  /// center, and the result is stored as currentPoint.
  /// </summary>
  private void SetTransformationMatrices(float scaleX, float scaleY, float scaleOriginX, float scaleOriginY, float stretchedOriginX, float stretchedOriginY)
  {
    PointF[] points = new PointF[1] { new PointF(scaleOriginX, scaleOriginY) };
    TransformMatrix matrix1 = new TransformMatrix();
    matrix1.TranslateMatrix(-stretchedOriginX, -stretchedOriginY, MatrixOrder.Append);
    matrix1.ScaleMatrix(scaleX, scaleY, MatrixOrder.Append);

    if (!this.limo.HasText())
      matrix1.TranslateMatrix((float)this.limo.Left(), (float)this.limo.Top(), MatrixOrder.Append);

    matrix1.MultiplyCurrentMatrix(this.transform, MatrixOrder.Append);
    matrix1.TranslateMatrix(-scaleOriginX * scaleX * this.sizeScaleX, -scaleOriginY * scaleY * this.sizeScaleY, MatrixOrder.Append);
    matrix1.TransformPoints(points);
    this.currentPoint = points[0];
  }

  /// <summary>
  /// Mirrors the axes for the flip orientation; any other value leaves the matrix unchanged.
  /// </summary>
  private static void SetFlipTransform(ShapeObject2 limo, TransformMatrix matrix)
  {
    switch (limo.GetFlipOrientation())
    {
      case FlipOrientation.Horizontal:
        matrix.ScaleMatrix(-1F, 1F, MatrixOrder.Append);
        break;

      case FlipOrientation.Vertical:
        matrix.ScaleMatrix(1F, -1F, MatrixOrder.Append);
        break;

      case FlipOrientation.Both:
        matrix.ScaleMatrix(-1F, -1F, MatrixOrder.Append);
        break;
    }
  }

  /// <summary>
  /// Built like pathMatrix, but from the shape's Width/Height and the settings scales, with both
  /// rotations combined into one angle.
  /// </summary>
  internal static TransformMatrix CreateTransform(ShapeObject2 limo, LayoutSettings settings)
  {
    int originX = limo.CoordOriginX();
    int originY = limo.CoordOriginY();
    float width = (float)limo.Width();
    float height = (float)limo.Height();
    float centerX = width * 0.5F;
    float centerY = height * 0.5F;

    TransformMatrix wordPath = new TransformMatrix();
    wordPath.TranslateMatrix(-originX, -originY, MatrixOrder.Append);
    wordPath.TranslateMatrix(-centerX, -centerY, MatrixOrder.Append);
    ImageLayout.SetFlipTransform(limo, wordPath);

    float angle = (float)limo.RotationAngle() + settings.Rotation();
    wordPath.ScaleMatrix(settings.ScaleX(), settings.ScaleY(), MatrixOrder.Append);
    wordPath.RotateAt(angle, MatrixOrder.Append);

    // Exact quarter turns (for example 90, 270 or -90, since the absolute remainder is taken) swap
    // the re-centering offsets. This does not happen for inline shapes or for shapes whose parent
    // is a ShapeGroup3. A near miss such as 90.5 does not swap.
    bool swapped = false;
    if (Math.Abs(angle % 180f) == 90f && !limo.IsInline())
      swapped = !(limo.ParentObject is ShapeGroup3);

    float offsetX = swapped ? centerY : centerX;
    float offsetY = swapped ? centerX : centerY;
    wordPath.TranslateMatrix(offsetX * settings.ScaleX(), offsetY * settings.ScaleY(), MatrixOrder.Append);
    return wordPath;
  }

  /// <summary>
  /// Fits the coordinate box to size, flipped and rotated about its center, then placed at Left/Top
  /// unless the shape has text. An empty size falls back to TotalSize.
  /// </summary>
  internal static TransformMatrix CreateFitTransform(ShapeObject2 limo, SizeF size, bool swapAxes)
  {
    int originX = limo.CoordOriginX();
    int originY = limo.CoordOriginY();
    int coordWidth = limo.CoordWidth();
    int coordHeight = limo.CoordHeight();
    float centerX = coordWidth * 0.5F;
    float centerY = coordHeight * 0.5F;

    if (size.IsEmpty)
      size = limo.TotalSize();

    float scaleX = size.Width / coordWidth;
    float scaleY = size.Height / coordHeight;
    // With swapped axes, X takes the height ratio and Y takes the width ratio.
    if (swapAxes)
    {
      scaleX = size.Height / coordHeight;
      scaleY = size.Width / coordWidth;
    }

    TransformMatrix matrix = new TransformMatrix();
    matrix.TranslateMatrix(-originX, -originY, MatrixOrder.Append);
    matrix.TranslateMatrix(-centerX, -centerY, MatrixOrder.Append);
    ImageLayout.SetFlipTransform(limo, matrix);

    matrix.ScaleMatrix(scaleX, scaleY, MatrixOrder.Append);
    matrix.RotateAt((float)limo.RotationAngle(), MatrixOrder.Append);
    matrix.TranslateMatrix(centerX * scaleX, centerY * scaleY, MatrixOrder.Append);

    if (!limo.HasText())
      matrix.TranslateMatrix((float)limo.Left(), (float)limo.Top(), MatrixOrder.Append);

    return matrix;
  }

  #endregion

  #region Properties

  /// <summary>
  /// Fixed at construction, since only SetupStretch sets it.
  /// </summary>
  internal PointF CurrentPoint
  {
    get { return currentPoint; }
  }

  #endregion
}
