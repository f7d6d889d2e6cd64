/*
 * Wraps a single layer object and exposes path, color, line-style, text-state and image operations
 * that each forward to that layer, to its graphics state from Compression() or to its text
 * settings from Filter(). The rendering constructor creates the layer: ComputeTransform turns the
 * page bounds and rotation into a page-to-device matrix and pixel size, that size is registered as
 * a PageCoordinate, and the layer is seeded with a closed rectangle over the page bounds. Without
 * rendering, and until SetLayer is called, the layer is null and every forwarding call throws
 * NullReferenceException.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Find;
internal class PageContentWriter
{
  /// <summary>
  /// Used by every forwarding method; stays null unless the constructor runs with render true or
  /// SetLayer is called.
  /// </summary>
  private sprἙ layer;
  /// <summary>
  /// Only read and written through Visible and SetVisible; nothing else in this class consults it.
  /// </summary>
  private bool visible;
  internal sprἙ Layer()
  {
    return layer;
  }

  internal void SetLayer(sprἙ value)
  {
    layer = value;
  }

  /// <summary>
  /// Returns the layer's graphics state, the same object that the color, paint and line-style
  /// methods below modify.
  /// </summary>
  internal IGraphicsState Content()
  {
    return Layer().Compression();
  }

  internal FilterSettings Filter()
  {
    return Layer().Filter();
  }

  internal bool Visible()
  {
    return visible;
  }

  internal void SetVisible(bool value)
  {
    visible = value;
  }

  internal PDFColorSpace StrokeColorSpace()
  {
    return (PDFColorSpace) Layer().Compression().StrokeColorSpace();
  }

  internal void SetStrokeColorSpace(PDFColorSpace colorSpace)
  {
    Layer().Compression().StrokeColorSpace(colorSpace);
  }

  internal PDFColorSpace FillColorSpace()
  {
    return (PDFColorSpace) Layer().Compression().FillColorSpace();
  }

  internal void SetFillColorSpace(PDFColorSpace colorSpace)
  {
    Layer().Compression().FillColorSpace(colorSpace);
  }

  public PageContentWriter(DocumentContext page, ILayerRegistry registry, bool render)
  {
    // Fixed at 1, so the multiplications below leave the matrix diagonal and the pixel size
    // unchanged.
    float scale = 1f;
    if (render)
    {
      double width;
      double height;
      AffineMatrix2 pageMatrix;
      // A 72 by 72 resolution gives one device unit per page unit, and an extra rotation of 0
      // leaves the page's own rotation as the only turn.
      ComputeTransform(page, registry, new SizeF(72f, 72f), 0.0f, 0.0f, true, 0, out width, out height, out pageMatrix);
      AffineMatrix2 matrix = RenderObjectFactory.LayoutGlyphs((float) pageMatrix.M11() * scale, pageMatrix.M12(), pageMatrix.M21(), (float) pageMatrix.M22() * scale, pageMatrix.OffsetX(), pageMatrix.OffsetY(), registry.LayerType());
      // Width and height are truncated to ints, so a 612.7-wide page registers as 612.
      registry.Register((spr᷵) new PageCoordinate((int) (width * scale), (int) (height * scale)));
      // Falls back to an identity matrix when the factory returns null.
      if (matrix == null)
        matrix = RenderObjectFactory.LayoutGlyphs(1f, 0.0f, 0.0f, 1f, 0.0f, 0.0f, registry.LayerType());
      SetLayer(RenderObjectFactory.LayoutGlyphs(registry, matrix));
      RectangleF clipRect = page.GetBounds();
      // Traces the page bounds as a closed rectangle: top-left, bottom-left, bottom-right,
      // top-right and back to the start.
      spr᷹ graphicsPath = RenderObjectFactory.CreatePath(registry.LayerType());
      graphicsPath.MoveTo((float) clipRect.Left, (float) clipRect.Top);
      graphicsPath.LineTo((float) clipRect.Left, (float) clipRect.Bottom);
      graphicsPath.LineTo((float) clipRect.Right, (float) clipRect.Bottom);
      graphicsPath.LineTo((float) clipRect.Right, (float) clipRect.Top);
      graphicsPath.LineTo((float) clipRect.Left, (float) clipRect.Top);
      graphicsPath.CloseFigure();
      Layer().Scale((float) clipRect.Left, (float) clipRect.Top);
      Layer().Resources().AddPath(graphicsPath);
      Layer().FillSubpaths();
    }
  }

  /// <summary>
  /// Outputs the page's pixel width and height at the given resolution and a matrix built from a
  /// scale of resolution/72, the offsets, a translation and the rotation.
  /// </summary>
  private void ComputeTransform(DocumentContext page, ILayerRegistry registry, SizeF resolution, float offsetX, float offsetY, bool landscape, int extraRotation, out double width, out double height, out AffineMatrix2 matrix)
  {
    double angle = 0.0;
    RectangleF cropBox = page.GetBounds();
    // Taking min and max per axis handles a box given with inverted corners, so boxWidth and
    // boxHeight are never negative.
    float right = (float) Math.Max(cropBox.Right, cropBox.Left);
    float bottom = (float) Math.Max(cropBox.Bottom, cropBox.Top);
    float left = (float) Math.Min(cropBox.Left, cropBox.Right);
    float top = (float) Math.Min(cropBox.Top, cropBox.Bottom);
    float boxWidth = right - left;
    float boxHeight = bottom - top;
    PdfPageRotateAngle rotation = page.GetRotation();
    if (rotation != PdfPageRotateAngle.RotateAngle0)
    {
      // The rotation enum's integer value times 90, normalized into [0, 360); a product of -90
      // becomes 270.
      angle = (int) rotation * 90;
      while (angle < 0.0)
        angle += 360.0;
      while (angle >= 360.0)
        angle -= 360.0;
    }
    if (extraRotation != 0)
    {
      // Runs once per started quarter turn (1 for 90, 2 for 180, 3 for 270), so width and height
      // end swapped only for 90 and 270.
      for (int index = 0; index < angle / 90.0; ++index)
      {
        float swap = boxWidth;
        boxWidth = boxHeight;
        boxHeight = swap;
      }
      // The extra rotation is added only when the rotated box matches the requested orientation:
      // wider than tall for landscape, taller than wide otherwise. The sum is not normalized here
      // because GetRotationMatrix normalizes it.
      if (landscape ? boxWidth > boxHeight : boxHeight > boxWidth)
        angle += extraRotation;
    }
    AffineMatrix2 rotationMatrix;
    // A zero angle takes an identity matrix; CreateRotationMatrix receives the box's right and
    // bottom edges as its width and height.
    if (angle != 0.0)
      rotationMatrix = CreateRotationMatrix(angle, right, bottom, registry.LayerType());
    else
      rotationMatrix = RenderObjectFactory.LayoutGlyphs(1f, 0.0f, 0.0f, 1f, 0.0f, 0.0f, registry.LayerType());
    // Only two opposite corners are mapped; for quarter-turn angles their min and max give the
    // rotated box.
    rotationMatrix.TransformPoint(left, top, out left, out top);
    rotationMatrix.TransformPoint(right, bottom, out right, out bottom);
    float maxX = Math.Max(right, left);
    float maxY = Math.Max(bottom, top);
    float minX = Math.Min(left, right);
    float minY = Math.Min(top, bottom);
    double extentX = (double) maxX - (double) minX;
    double extentY = (double) maxY - (double) minY;
    // Converts page units at 72 per inch into pixels: a 612-unit extent at 144 dpi gives 1224.
    width = resolution.Width * extentX / 72.0;
    height = resolution.Height * extentY / 72.0;
    // Works out to resolution/72 per axis; a zero extent makes this 0/0, which is NaN.
    float scaleX = (float) (width / extentX);
    float scaleY = (float) (height / extentY);
    // Starts from the scale and offsets, then applies Translate by the negated rotated minimum
    // corner and Concatenate with the rotation, in that order.
    matrix = RenderObjectFactory.LayoutGlyphs(scaleX, 0.0f, 0.0f, scaleY, offsetX, offsetY, registry.LayerType());
    matrix.Translate(-minX, -minY);
    matrix.Concatenate(rotationMatrix);
  }

  private AffineMatrix2 CreateRotationMatrix(double angle, float width, float height, LayerType layerType)
  {
    double[] numArray = PageContentWriter.GetRotationMatrix(angle, width, height);
    return RenderObjectFactory.LayoutGlyphs((float) numArray[0], (float) numArray[1], (float) numArray[2], (float) numArray[3], (float) numArray[4], (float) numArray[5], layerType);
  }

  /// <summary>
  /// Returns six values in the order m11, m12, m21, m22, offsetX, offsetY as cos, -sin, sin, cos
  /// and a shift chosen by the quarter turn; each trigonometric value is rounded through float.
  /// </summary>
  internal static double[] GetRotationMatrix(double angle, float width, float height)
  {
    while (angle < 0.0)
      angle += 360.0;
    while (angle >= 360.0)
      angle -= 360.0;
    double radians = angle * Math.PI / 180.0;
    float offsetX = 0.0f;
    float offsetY = 0.0f;
    // The cast truncates, so 90.5 takes the 90 case; 0 and any angle not truncating to 90, 180 or
    // 270 gets no shift. For 90 the result is about [0, -1, 1, 0, 0, width].
    switch ((int) angle)
    {
      case 90:
        offsetY = width;
        break;
      case 180:
        offsetX = width;
        offsetY = height;
        break;
      case 270:
        offsetX = height;
        break;
    }
    return new double[6]
    {
      (float) Math.Cos(radians),
      -(double) (float) Math.Sin(radians),
      (float) Math.Sin(radians),
      (float) Math.Cos(radians),
      offsetX,
      offsetY
    };
  }

  public void EndPath()
  {
    Layer().FillSubpaths();
  }

  public void ClosePath()
  {
    Layer().CurveTo();
  }

  /// <summary>
  /// Wraps the System.Drawing color in an RgbColor before storing it as the stroke paint;
  /// SetFillColor does the same for the fill paint.
  /// </summary>
  public void SetStrokeColor(Color color)
  {
    IByteProperty paint = new RgbColor(color);
    Layer().Compression().StrokePaint(paint);
  }

  public void SetFillColor(Color color)
  {
    IByteProperty paint = new RgbColor(color);
    Layer().Compression().FillPaint(paint);
  }

  internal PDFColorSpace GetColorSpace()
  {
    return (PDFColorSpace) Layer().Compression().FillColorSpace();
  }

  internal void ApplyFillColorSpace(IColorSpace colorSpace)
  {
    Layer().Compression().FillColorSpace(colorSpace);
  }

  /// <summary>
  /// Returns the stroke color space, the same value as StrokeColorSpace() and the one
  /// ApplyStrokeColorSpace sets.
  /// </summary>
  internal PDFColorSpace GetFillColorSpace()
  {
    return (PDFColorSpace) Layer().Compression().StrokeColorSpace();
  }

  internal void ApplyStrokeColorSpace(IColorSpace colorSpace)
  {
    Layer().Compression().StrokeColorSpace(colorSpace);
  }

  /// <summary>
  /// Passes Matrix.Elements in the order m11, m12, m21, m22, dx, dy.
  /// </summary>
  public void SetMatrix(Matrix matrix)
  {
    Layer().SetMatrix(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
  }

  internal void SetClipRect(float x, float y, float width, float height)
  {
    Layer().SetClipRect(x, y, width, height);
  }

  internal void WriteImage(IColorSpaceInfo image)
  {
    Layer().WriteImage(image);
  }

  internal void WriteForm(IColorSpaceInfo form)
  {
    Layer().WriteForm(form);
  }

  /// <summary>
  /// Forwards to the layer's EndPage; Fill below forwards to BeginPage.
  /// </summary>
  public void Stroke()
  {
    Layer().EndPage();
  }

  public void Fill()
  {
    Layer().BeginPage();
  }

  public void SetFlatness(float tolerance)
  {
    Layer().Compression().FlatnessTolerance(tolerance);
  }

  /// <summary>
  /// The int is cast to the enum with no range check, so undefined values pass through; SetLineJoin
  /// does the same.
  /// </summary>
  public void SetLineCap(int lineCap)
  {
    Layer().Compression().LineCapStyle((LanvoDex.General.Render.ViewLayer.Entities.LineCap) lineCap);
  }

  /// <summary>
  /// An empty array clears the dash pattern by passing null; a null array throws
  /// NullReferenceException on Length.
  /// </summary>
  public void SetDashPattern(float[] pattern)
  {
    if (pattern.Length > 0)
      Layer().Compression().DashPattern(pattern);
    else
      Layer().Compression().DashPattern(null);
  }

  public void SetLineJoin(int lineJoin)
  {
    Layer().Compression().LineJoinStyle((LanvoDex.General.Render.ViewLayer.Entities.LineJoin) lineJoin);
  }

  /// <summary>
  /// Besides the miter limit, switches the graphics state's Stroking flag on; SetNoFill switches it
  /// off.
  /// </summary>
  public void SetMiterLimit(float limit)
  {
    Layer().Compression().MiterLimit(limit);
    Layer().Compression().Stroking(true);
  }

  public void SetLineWidth(float width)
  {
    Layer().Compression().LineWidth(width);
  }

  /// <summary>
  /// Reads only the first two elements; a shorter array throws IndexOutOfRangeException.
  /// </summary>
  public void Scale(float[] values)
  {
    Layer().Scale(values[0], values[1]);
  }

  public void Save()
  {
    Layer().SaveState();
  }

  /// <summary>
  /// Like BeginText, EndText, the parameterless SetFontSize, ShowText, ApplyDashPattern, SetDash
  /// and SetTextMatrix, follows the layer call with Commit; Save does not commit.
  /// </summary>
  public void Restore()
  {
    Layer().RestoreState();
    Layer().Commit();
  }

  public void BeginText()
  {
    Layer().ClosePath();
    Layer().Commit();
  }

  public void EndText()
  {
    Layer().StrokePath();
    Layer().Commit();
  }

  public void BeginClip()
  {
    Layer().FillRectangle();
  }

  public void SetFontSize()
  {
    Layer().DrawEllipse();
    Layer().Commit();
  }

  public void ShowText()
  {
    Layer().ClipToRect();
    Layer().Commit();
  }

  public void ApplyDashPattern()
  {
    Layer().SetDashPattern();
    Layer().Commit();
  }

  public void SetDash()
  {
    Layer().MoveTo();
    Layer().Commit();
  }

  public void SetTextMatrix()
  {
    Layer().ShowText();
    Layer().Commit();
  }

  public void SetNoFill()
  {
    Layer().ResetTransform();
    Layer().Compression().Stroking(false);
  }

  public void NewPath()
  {
    Layer().ApplyRenderMode();
  }

  /// <summary>
  /// Moves the text position by the first two values without touching the leading, unlike
  /// MoveTextPosition.
  /// </summary>
  public void Translate(float[] values)
  {
    Layer().MoveTextPosition(values[0], values[1]);
  }

  /// <summary>
  /// Stores the negated y as the leading before moving, so a move of (0, -14) sets a leading of 14.
  /// </summary>
  public void MoveTextPosition(float[] values)
  {
    float x = values[0];
    float y = values[1];
    Layer().Filter().SetLeading(-(double) y);
    Layer().MoveTextPosition(x, y);
  }

  /// <summary>
  /// Treats the number returned by the text settings' TextMatrix as the leading and moves down by
  /// it: a value of 12 gives a move of (0, -12).
  /// </summary>
  public void MoveToOrigin()
  {
    float leading = (float) Layer().Filter().TextMatrix();
    Layer().MoveTextPosition(0.0f, -leading);
  }

  /// <summary>
  /// Needs at least six values, passed to the layer in order.
  /// </summary>
  public void ConcatMatrix(float[] values)
  {
    Layer().ConcatMatrix(values[0], values[1], values[2], values[3], values[4], values[5]);
  }

  public void SetCharacterSpacing(double spacing)
  {
    Layer().Filter().SetCharacterSpacing(spacing);
  }

  public void SetFontSize(double size)
  {
    Layer().Filter().SetFontSize(size);
  }

  internal void SetRenderingMode(int mode)
  {
    Layer().Filter().SetRenderingMode((TextRenderingMode) mode);
  }

  /// <summary>
  /// A numeric name is cast straight to the enum; int.TryParse fails on null, so null reaches the
  /// next check and gets RelativeColorimetric.
  /// </summary>
  internal void SetRenderingIntent(string intentName)
  {
    int intent;
    if (int.TryParse(intentName, out intent))
    {
      Layer().Compression().RenderingIntent((RenderingIntents) intent);
      return;
    }
    // Non-numeric names are compared in turn with strings from DecryptString, the first match
    // choosing the intent; a name matching none falls back to RelativeColorimetric.
    if (intentName == null)
      Layer().Compression().RenderingIntent(RenderingIntents.RelativeColorimetric);
    else if (intentName == LanvoDex.Actions.PdfNamedAction.DecryptString("远所红待开刻府胖能", 12))
      Layer().Compression().RenderingIntent(RenderingIntents.AbsoluteColorimetric);
    else if (intentName == LanvoDex.Actions.PdfNamedAction.DecryptString("远所红待开刻府胖能", 12))
      Layer().Compression().RenderingIntent(RenderingIntents.RelativeColorimetric);
    else if (intentName == LanvoDex.Actions.PdfNamedAction.DecryptString("远所红待开刻府胖能", 12))
      Layer().Compression().RenderingIntent(RenderingIntents.Saturation);
    else if (intentName == LanvoDex.Actions.PdfNamedAction.DecryptString("远所红待开刻府胖能", 12))
      Layer().Compression().RenderingIntent(RenderingIntents.Perceptual);
    else
      Layer().Compression().RenderingIntent(RenderingIntents.RelativeColorimetric);
  }

  /// <summary>
  /// Stores the font through SetTag and passes size to SetWordSpacing.
  /// </summary>
  public void SetFont(sprἊ font, float size)
  {
    Layer().Filter().SetTag(font);
    Layer().Filter().SetWordSpacing((double) size);
  }

  public void SetLeading(float leading)
  {
    Layer().Filter().SetLeading((double) leading);
  }

  public void SetRise(float rise)
  {
    Layer().Filter().SetRise((double) rise);
  }

  public void SetHorizontalScaling(float scaling)
  {
    Layer().Filter().SetHorizontalScaling((double) scaling);
  }

  /// <summary>
  /// Wraps the bitmap together with the layer's own Layer() value and the alpha flag, then hands
  /// the source to SetColor.
  /// </summary>
  public void DrawBitmap(Bitmap bitmap, bool preserveAlpha)
  {
    IBitmapSource source = RenderObjectFactory.LayoutGlyphs(Layer().Layer(), bitmap, preserveAlpha);
    Layer().SetColor(source);
  }

  public void DrawImage(Image image, bool preserveAlpha)
  {
    // The as cast yields null for an Image that is not a Bitmap, and the factory receives that
    // null.
    IBitmapSource source = RenderObjectFactory.LayoutGlyphs(Layer().Layer(), image as Bitmap, preserveAlpha);
    Layer().SetColor(source);
  }
}
