/*
 * Wraps a drawing canvas for one page and turns page-content drawing calls into calls on that
 * canvas and on its graphics and text state. The constructor works out a transform from the page's
 * content bounds and rotation, creates the canvas with it, clips to the content rectangle and
 * saves that state. All the other members forward to Canvas, GraphicsState or TextState, some
 * adding a small conversion or a fixed follow-up call such as EndPath. Canvas is read on every
 * call, so it must be set, by the constructor or the setter, before anything else is used.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class PageGraphicsContext {
  private Canvas3 canvas;
  private bool interleaveBackground = false;
  /// <summary>
  /// 当前图形状态上下文
  /// </summary>
  /// <value>The canvas.</value>
  internal Canvas3 Canvas {
    get {
      return canvas;
    }
    set {
      canvas = value;
    }
  }
  /// <summary>
  /// 当前图形状态
  /// </summary>
  /// <value>The graphics state.</value>
  internal ContentStream GraphicsState {
    get {
      return Canvas.GraphicsState;
    }
  }
  /// <summary>
  /// 当前绘图状态
  /// </summary>
  /// <value>The plot state.</value>
  internal IRenderState TextState {
    get {
      return Canvas.TextState;
    }
  }
  /// <summary>
  /// 是否穿插背景
  /// </summary>
  /// <value><c>true</c> if the background is interleaved.</value>
  internal bool InterleaveBackground {
    get {
      return this.interleaveBackground;
    }
    set {
      this.interleaveBackground = value;
    }
  }
  /// <summary>
  /// 当前非轮廓颜色空间
  /// </summary>
  /// <value>The non stroking color space.</value>
  internal LanvoDex.General.Render.ColorSpace.PDFColorSpace NonStrokingColorSpace {
    get {
      // The value from the graphics state is cast to PDFColorSpace, so a state holding some other
      // IColorSpace type throws InvalidCastException here; the same holds for the getter methods
      // below.
      return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)this.Canvas.GraphicsState.GetNonStrokingColorSpace();
    }
    set {
      this.Canvas.GraphicsState.SetNonStrokingColorSpace((LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)value);
    }
  }
  /// <summary>
  /// 当前轮廓颜色空间
  /// </summary>
  /// <value>The stroking color space.</value>
  internal LanvoDex.General.Render.ColorSpace.PDFColorSpace StrokingColorSpace {
    get {
      return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)this.Canvas.GraphicsState.GetStrokingColorSpace();
    }
    set {
      this.Canvas.GraphicsState.SetStrokingColorSpace((LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)value);
    }
  }
  /// <summary>Initializes a new instance of the <see cref="PageGraphicsContext"/> class.</summary>
  /// <param name="page">The page.</param>
  /// <param name="pageInfo">The page info.</param>
  /// <param name="creatingFrame">if set to <c>true</c> [creating frame].</param>
  public PageGraphicsContext(PdfPageRenderer page, PageInfo2 pageInfo, bool creatingFrame) {
    // When creatingFrame is false none of this runs, so Canvas must be assigned through the Canvas
    // property before any other member is used.
    AffineMatrix matrix;
    AffineMatrix pageTransform;
    double width;
    double height;
    float scale = 1f;
    if (creatingFrame)
    {
      PageSize2 resolution = new PageSize2(72f, 72f);
      // A resolution of 72 by 72 makes the output size equal the content span in points, because
      // ComputePageTransform scales by dpi/72; extraRotation 0 skips the automatic landscape turn.
      this.ComputePageTransform(page, pageInfo, resolution, 0f, 0f, true, 0, out width, out height, out pageTransform);
      // The scale multiplies only the diagonal terms, so with scale 1 the matrix keeps the
      // computed transform's values unchanged.
      matrix = MatrixFactory.CreateMatrix((float)pageTransform.M11 * scale, pageTransform.M12, pageTransform.M21, (float)pageTransform.M22 * scale, pageTransform.OffsetX, pageTransform.OffsetY, pageInfo.Layer);
      // Width and height are truncated to whole units, e.g. 612.7 becomes 612.
      pageInfo.SetSize(new Dimensions2((int)(width * scale), (int)(height * scale)));
      if (matrix == null)
        matrix = MatrixFactory.CreateMatrix(1f, 0f, 0f, 1f, 0f, 0f, pageInfo.Layer);
      this.Canvas = MatrixFactory.CreateCanvas(pageInfo, matrix);
      RectangleF bounds = page.GetContentBounds();
      // The clip is the content rectangle traced as a closed figure from the top-left corner down,
      // across, up and back to the start.
      IPathSource clipPath = MatrixFactory.CreatePath(pageInfo.Layer);
      clipPath.MoveTo((float)bounds.Left, (float)bounds.Top);
      clipPath.LineTo((float)bounds.Left, (float)bounds.Bottom);
      clipPath.LineTo((float)bounds.Right, (float)bounds.Bottom);
      clipPath.LineTo((float)bounds.Right, (float)bounds.Top);
      clipPath.LineTo((float)bounds.Left, (float)bounds.Top);
      clipPath.CloseFigure();
      this.Canvas.MoveTo((float)bounds.Left, (float)bounds.Top);
      this.Canvas.ClipRegion.Intersect(clipPath);
      // Saving after the clip is set means a later RestoreState returns to this clipped starting
      // state.
      this.Canvas.SaveState();
    }
  }
  private void ComputePageTransform(PdfPageRenderer page, PageInfo2 pageInfo, PageSize2 resolution, float offsetX, float offsetY, bool rotateIfWide, int extraRotation, out double width, out double height, out AffineMatrix transform)
  {
    // Stays 0 when the page has no rotation, so the identity branch below is taken.
    double angle = 0.0;
    RectangleF bounds = page.GetContentBounds();
    // Min and max put the corners in order, so a box given with left greater than right still
    // yields positive spans.
    float right = (float)System.Math.Max(bounds.Right, bounds.Left);
    float bottom = (float)System.Math.Max(bounds.Bottom, bounds.Top);
    float left = (float)System.Math.Min(bounds.Left, bounds.Right);
    float top = (float)System.Math.Min(bounds.Top, bounds.Bottom);
    float boxWidth = right - left;
    float boxHeight = bottom - top;
    LanvoDex.PdfPageRotateAngle rotation = page.GetRotation();
    AffineMatrix rotationMatrix;
    if (rotation != LanvoDex.PdfPageRotateAngle.RotateAngle0)
    {
      // The enum's integer value times 90 is brought into the range 0 to less than 360; e.g. a
      // value of 5 gives 450, reduced to 90.
      angle = (int)rotation * 90;
      while (angle < 0.0)
        angle += 360.0;
      while (angle >= 360.0)
        angle -= 360.0;
    }
    if (extraRotation != 0)
    {
      // Swaps width and height once per quarter turn: 90 and 270 degrees leave them swapped, 180
      // swaps twice and restores them.
      for (int index = 0; (double)index < angle / 90.0; ++index)
      {
        float swap = boxWidth;
        boxWidth = boxHeight;
        boxHeight = swap;
      }
      // With rotateIfWide the extra rotation is added only when the turned box is wider than tall,
      // otherwise only when taller than wide.
      if (rotateIfWide ? boxWidth > boxHeight : boxHeight > boxWidth)
        angle += extraRotation;
    }
    if (angle == 0.0)
    {
      rotationMatrix = MatrixFactory.CreateMatrix(1f, 0f, 0f, 1f, 0f, 0f, pageInfo.Layer);
    }
    else
    {
      // The rotation is built from the maximum corner coordinates (right, bottom), not from the
      // spans.
      rotationMatrix = this.CreateRotationMatrix(angle, right, bottom, pageInfo.Layer);
    }
    // Both corners are rotated and then put back in min/max order, since a rotation can swap which
    // corner is smallest.
    rotationMatrix.TransformPoint(left, top, out left, out top);
    rotationMatrix.TransformPoint(right, bottom, out right, out bottom);
    float maxX = System.Math.Max(right, left);
    float maxY = System.Math.Max(bottom, top);
    float minX = System.Math.Min(left, right);
    float minY = System.Math.Min(top, bottom);
    double spanX = maxX - minX;
    double spanY = maxY - minY;
    double targetWidth = spanX;
    double targetHeight = spanY;
    // At 72 dpi the output width equals the span, so scaleX is 1; at 144 dpi a 612 span gives
    // width 1224 and scaleX 2.
    width = (double)resolution.DpiX * targetWidth / 72.0;
    height = (double)resolution.DpiY * targetHeight / 72.0;
    // A zero span makes this 0/0, so the scale becomes NaN.
    float scaleX = (float)(width / spanX);
    float scaleY = (float)(height / spanY);
    // The result combines the dpi scale and offset, a translation moving the rotated box's minimum
    // corner to the origin, and the rotation; e.g. unrotated bounds 0,0 to 612,792 give scale 1,
    // no translation and the identity rotation.
    transform = MatrixFactory.CreateMatrix(scaleX, 0f, 0f, scaleY, offsetX, offsetY, pageInfo.Layer);
    transform.Translate(-(float)minX, -(float)minY);
    transform.Multiply(rotationMatrix);
  }
  private AffineMatrix CreateRotationMatrix(double angle, float width, float height, LanvoDex.General.Render.ViewLayer.LayerType layer)
  {
    // Returns the six elements in the order M11, M12, M21, M22, OffsetX, OffsetY expected by
    // CreateMatrix.
    double[] elements = PageGraphicsContext.GetRotationMatrix(angle, width, height);
    AffineMatrix matrix = MatrixFactory.CreateMatrix((float)elements[0], (float)elements[1], (float)elements[2], (float)elements[3], (float)elements[4], (float)elements[5], layer);
    return matrix;
  }
  /// <summary>
  /// 计算逆时针变换矩阵
  /// </summary>
  /// <param name="rotationAngle"></param>
  /// <param name="rotatingWidth"></param>
  /// <param name="rotatingHeight"></param>
  /// <returns></returns>
  internal static double[] GetRotationMatrix(double rotationAngle, float rotatingWidth, float rotatingHeight)
  {
    // The angle is normalized into 0 to less than 360 so the whole-degree checks below match, e.g.
    // -90 becomes 270.
    while (rotationAngle < 0.0)
      rotationAngle += 360.0;
    while (rotationAngle >= 360.0)
      rotationAngle -= 360.0;
    double radians = rotationAngle * System.Math.PI / 180.0;
    float translateX = 0.0f;
    float translateY = 0.0f;
    // Truncation to whole degrees means only exactly 0, 90, 180 and 270 pick a translation; any
    // other angle, such as 45 or 135, keeps a zero offset.
    int degrees = (int)rotationAngle;
    if (degrees > 90)
    {
      if (degrees == 180)
      {
        // For 180 the offset is (width, height), giving elements about [-1, 0, 0, -1, width,
        // height].
        translateX = rotatingWidth;
        translateY = rotatingHeight;
      }
      else if (degrees == 270)
      {
        // For 270 the offset is (height, 0), giving elements about [0, 1, -1, 0, height, 0].
        translateX = rotatingHeight;
        translateY = 0.0f;
      }
    }
    else if (degrees == 0)
    {
      translateX = 0.0f;
      translateY = 0.0f;
    }
    else if (degrees == 90)
    {
      translateX = 0.0f;
      // For 90 the offset is (0, width), giving elements about [0, -1, 1, 0, 0, width]; cos is
      // passed through float, so the near-zero terms stay tiny rather than exactly zero.
      translateY = rotatingWidth;
    }
    return new double[6]{ (double) (float) System.Math.Cos(radians), (double) -(float) System.Math.Sin(radians), (double) (float) System.Math.Sin(radians), (double) (float) System.Math.Cos(radians), (double) translateX, (double) translateY };
  }
  /// <summary>
  /// 保存图形状态
  /// </summary>
  public void SaveState()
  {
    this.Canvas.SaveState();
  }
  /// <summary>
  /// 恢复图形状态
  /// </summary>
  public void RestoreState()
  {
    this.Canvas.RestoreState();
  }
  /// <summary>
  /// 颜色填充
  /// </summary>
  /// <param name="color">The color.</param>
  public void SetFillColor(System.Drawing.Color color)
  {
    // The color is wrapped in a solid brush and set as the non-stroking brush, so it applies to
    // later fills.
    Brush2 brush = new BmpOptions(color);
    this.Canvas.GraphicsState.SetNonStrokingBrush(brush);
  }
  /// <summary>
  /// 笔迹
  /// </summary>
  /// <param name="color">The color.</param>
  public void SetStrokeColor(System.Drawing.Color color)
  {
    Brush2 brush = new BmpOptions(color);
    this.Canvas.GraphicsState.SetStrokingBrush(brush);
  }
  /// <summary>
  /// 当前颜色空间
  /// </summary>
  /// <returns>The color space obj.</returns>
  internal LanvoDex.General.Render.ColorSpace.PDFColorSpace GetStrokingColorSpace()
  {
    return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)this.Canvas.GraphicsState.GetStrokingColorSpace();
  }
  /// <summary>
  /// 添加颜色
  /// </summary>
  /// <param name="colorSpace">The obj.</param>
  internal void SetStrokingColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace)
  {
    this.Canvas.GraphicsState.SetStrokingColorSpace(colorSpace);
  }
  /// <summary>
  /// 当前非轮廓颜色空间
  /// </summary>
  /// <returns>The non stroking color space.</returns>
  internal LanvoDex.General.Render.ColorSpace.PDFColorSpace GetNonStrokingColorSpace()
  {
    return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)this.Canvas.GraphicsState.GetNonStrokingColorSpace();
  }
  internal void SetNonStrokingColorSpace(LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace)
  {
    this.Canvas.GraphicsState.SetNonStrokingColorSpace(colorSpace);
  }
  public void Transform(Matrix matrix)
  {
    // Matrix.Elements yields the six values in the order M11, M12, M21, M22, OffsetX, OffsetY,
    // which Canvas.Transform takes in that order.
    this.Canvas.Transform(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
  }
  internal void AddRectangle(float x, float y, float width, float height)
  {
    this.Canvas.AddRectangle(x, y, width, height);
  }
  internal void AddPath(GraphicsPath2 path)
  {
    this.Canvas.AddPath(path);
  }
  internal void SetPath(GraphicsPath2 path)
  {
    this.Canvas.SetPath(path);
  }
  /// <summary>
  /// 填充
  /// </summary>
  public void Fill()
  {
    this.Canvas.Fill();
  }
  /// <summary>
  /// 描边
  /// </summary>
  public void Stroke()
  {
    this.Canvas.Stroke();
  }
  /// <summary>
  /// 设置轮廓样式的宽度。
  /// </summary>
  /// <param name="width">The width.</param>
  public void SetLineWidth(float width)
  {
    this.Canvas.GraphicsState.SetLineWidth(width);
  }
  /// <summary>设置轮廓线条样式.</summary>
  /// <param name="lineCap">The line cap.</param>
  public void SetLineCap(int lineCap)
  {
    // The integer is cast straight to the enum with no range check, so an out-of-range value is
    // passed on as is; SetLineJoin does the same.
    this.Canvas.GraphicsState.SetLineCap((LanvoDex.General.Render.ViewLayer.Entities.LineCap) lineCap);
  }
  /// <summary>设置线条样式.</summary>
  /// <param name="patarn">The patarn.</param>
  public void SetDashPattern(float[] patarn)
  {
    // An empty array is passed on as null rather than as a zero-length pattern; a null array
    // throws on Length.
    if (patarn.Length > 0)
      this.Canvas.GraphicsState.SetDashPattern(patarn);
    else
      this.Canvas.GraphicsState.SetDashPattern((float[]) null);
  }
  /// <summary>
  /// 设置线组合样式
  /// </summary>
  /// <param name="lineJoin">The line join.</param>
  public void SetLineJoin(int lineJoin)
  {
    this.Canvas.GraphicsState.SetLineJoin((LanvoDex.General.Render.ViewLayer.Entities.LineJoin) lineJoin);
  }
  public void SetPosition(float yPosition)
  {
    // Setting the Y position also turns the positioned flag on; EndPositioned is the matching call
    // that turns it off.
    this.Canvas.GraphicsState.SetYPosition(yPosition);
    this.Canvas.GraphicsState.SetPositioned(true);
  }
  public void SetDiameter(float diameter)
  {
    this.Canvas.GraphicsState.SetDiameter(diameter);
  }
  public void MoveTo(float[] points)
  {
    // Only the first two elements are read as x and y, so the array needs at least two entries.
    this.Canvas.MoveTo(points[0], points[1]);
  }
  public void ClosePath()
  {
    this.Canvas.ClosePath();
  }
  public void FillAndEndPath()
  {
    // Each fill or stroke variant here is followed by EndPath, while DiscardPath calls DiscardPath
    // alone.
    this.Canvas.FillPath();
    this.Canvas.EndPath();
  }
  public void FillEvenOddAndEndPath()
  {
    this.Canvas.FillPathEvenOdd();
    this.Canvas.EndPath();
  }
  public void FillStrokeAndEndPath()
  {
    this.Canvas.FillAndStrokePath();
    this.Canvas.EndPath();
  }
  public void DiscardPath()
  {
    this.Canvas.DiscardPath();
  }
  public void FillStrokeEvenOddAndEndPath()
  {
    this.Canvas.FillAndStrokePathEvenOdd();
    this.Canvas.EndPath();
  }
  public void CloseFillStrokeAndEndPath()
  {
    this.Canvas.CloseFillAndStrokePath();
    this.Canvas.EndPath();
  }
  public void CloseFillStrokeEvenOddAndEndPath()
  {
    this.Canvas.CloseFillAndStrokePathEvenOdd();
    this.Canvas.EndPath();
    // Unlike the other variants, this one also flushes the path after ending it.
    this.Canvas.FlushPath();
  }
  public void CloseStrokeAndEndPath()
  {
    this.Canvas.CloseAndStrokePath();
    this.Canvas.EndPath();
  }
  public void ClipAndEndPath()
  {
    this.Canvas.ClipPath();
    this.Canvas.EndPath();
  }
  public void EndPositioned()
  {
    // The canvas is told first and the flag is cleared afterwards, reversing the two steps done in
    // SetPosition.
    this.Canvas.EndPositioned();
    this.Canvas.GraphicsState.SetPositioned(false);
  }
  public void Flush()
  {
    this.Canvas.Flush();
  }
  public void MoveText(float[] offset)
  {
    this.Canvas.MoveText(offset[0], offset[1]);
  }
  public void MoveTextAndSetLeading(float[] offset)
  {
    float offsetX = offset[0];
    float offsetY = offset[1];
    // The leading is the negated y offset, e.g. an offset of (0, -14) sets line spacing 14 before
    // moving the text position down by 14.
    this.Canvas.TextState.SetLineSpacing((double) -offsetY);
    this.Canvas.MoveText(offsetX, offsetY);
  }
  public void MoveToNextLine()
  {
    // Moves down by the current Leading value, which SetLeading sets, with no horizontal offset.
    float leading = (float) this.Canvas.TextState.Leading;
    this.Canvas.MoveText(0.0f, -leading);
  }
  public void SetTextMatrix(float[] transform)
  {
    // The six array entries are passed in order as the text matrix a, b, c, d, e, f.
    this.Canvas.SetTextMatrix(transform[0], transform[1], transform[2], transform[3], transform[4], transform[5]);
  }
  public void SetCharacterSpacing(double length)
  {
    this.Canvas.TextState.SetCharacterSpacing(length);
  }
  public void SetWordSpacing(double length)
  {
    this.Canvas.TextState.SetWordSpacing(length);
  }
  /// <summary>
  /// 设置文本的渲染模式。
  /// </summary>
  /// <param name="mode">The mode.</param>
  internal void SetTextRenderingMode(int mode)
  {
    this.Canvas.TextState.SetRenderingMode((LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode) mode);
  }
  /// <summary>
  /// 设置渲染信息
  /// </summary>
  /// <param name="intent"></param>
  internal void SetRenderingIntent(string intent)
  {
    int result;
    // A numeric string is cast straight to RenderingIntents; a null intent gives
    // RelativeColorimetric.
    if (int.TryParse(intent, out result))
      this.Canvas.GraphicsState.SetRenderingIntent((RenderingIntents) result);
    else if (intent == null)
      this.Canvas.GraphicsState.SetRenderingIntent(RenderingIntents.RelativeColorimetric);
    else if (intent == "")
      this.Canvas.GraphicsState.SetRenderingIntent(RenderingIntents.AbsoluteColorimetric);
    else if (intent == "")
      this.Canvas.GraphicsState.SetRenderingIntent(RenderingIntents.RelativeColorimetric);
    else if (intent == "")
      this.Canvas.GraphicsState.SetRenderingIntent(RenderingIntents.Saturation);
    else if (intent == "")
      this.Canvas.GraphicsState.SetRenderingIntent(RenderingIntents.Perceptual);
    else
      this.Canvas.GraphicsState.SetRenderingIntent(RenderingIntents.RelativeColorimetric);
  }
  public void SetFont(Font2 font, float size)
  {
    // Font and size are set together; the font is passed to the text state as a plain object.
    this.Canvas.TextState.SetFont((object) font);
    this.Canvas.TextState.SetFontSize((double) size);
  }
  public void SetLineSpacing(float spacing)
  {
    this.Canvas.TextState.SetLineSpacing((double) spacing);
  }
  public void SetLeading(float leading)
  {
    this.Canvas.TextState.Leading = (double) leading;
  }
  public void SetHorizontalScaling(float scaling)
  {
    this.Canvas.TextState.SetHorizontalScaling((double) scaling);
  }
  public void DrawImage(Bitmap bitmap, bool interpolate)
  {
    // The image is built against the canvas's image context, with interpolate passed through, and
    // then drawn with the current transform.
    IChartAxis image = MatrixFactory.CreateImage(this.Canvas.GetImageContext(), bitmap, interpolate);
    this.Canvas.DrawImage(image);
  }
  public void DrawImage(Image picture, bool interpolate)
  {
    // An Image that is not a Bitmap, such as a metafile, becomes null through the as cast and is
    // passed to CreateImage as null.
    IChartAxis image = MatrixFactory.CreateImage(this.Canvas.GetImageContext(), picture as Bitmap, interpolate);
    this.Canvas.DrawImage(image);
  }
}
