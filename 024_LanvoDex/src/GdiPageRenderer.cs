/*
 * Draws a tree of chart content onto a GDI+ Graphics by acting as the visitor the content calls
 * back into. RenderPage switches the target to point units at scale 1, opens a font cache for the
 * pass and hands itself to the root element, which then calls the Visit and Accept overloads. Path
 * segments are forwarded to one shared PathBuilder2, and the path it finishes is filled and
 * stroked in Accept(ChartPath). Containers, paths and text save the current transform and clip on
 * two stacks before drawing and restore them afterwards, so each opening call must be matched by
 * its closing call. GetScaledSize and GetFitScale wrap RenderPage with an offset and scale matrix
 * expressed in points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class GdiPageRenderer : ContentVisitor
{
  /// <summary>
  /// Shared by every instance: a copy of GenericTypographic with MeasureTrailingSpaces added, used
  /// for both filled and outlined text.
  /// </summary>
  private static readonly StringFormat typographicFormat;
  private readonly WarningReporter warningReporter;
  private Graphics graphics;
  private FontCache fontCache;
  internal bool isSuppressed;
  /// <summary>
  /// Chooses how PushState builds a clip: directly from the path's figures through ApplyClip, or by
  /// running the clip element through pathRecorder.
  /// </summary>
  internal bool isRecording;
  /// <summary>
  /// Holds cloned Region objects; each push in PushState is undone by exactly one pop in PopState.
  /// </summary>
  private readonly Stack clipStack = new Stack();
  private readonly Stack transformStack = new Stack();
  /// <summary>
  /// Collects segments between Visit(ChartPath) and Accept(ChartPath), and is also reused to build
  /// clip paths.
  /// </summary>
  internal readonly PathBuilder2 pathRecorder = new PathBuilder2();

  static GdiPageRenderer()
  {
    GdiPageRenderer.typographicFormat = new StringFormat(StringFormat.GenericTypographic);
    GdiPageRenderer.typographicFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
  }

  public GdiPageRenderer()
    : this((WarningReporter) null)
  {
  }

  /// <summary>
  /// A null reporter falls back to a value from Defaults, so warningReporter is never null after
  /// construction.
  /// </summary>
  public GdiPageRenderer(WarningReporter reporter) => this.warningReporter = reporter ?? Defaults.abpb;

  public void RenderPage(ChartElement content, Graphics parentGraphic)
  {
    if (content == null)
      throw new ArgumentNullException("content");
    if (parentGraphic == null)
      throw new ArgumentNullException("parentGraphic");
    // The unit and scale are saved here and put back after the pass, so the caller's Graphics
    // keeps its settings while the content is drawn in points.
    GraphicsUnit pageUnit = parentGraphic.PageUnit;
    parentGraphic.PageUnit = GraphicsUnit.Point;
    float pageScale = parentGraphic.PageScale;
    parentGraphic.PageScale = 1f;
    this.graphics = parentGraphic;
    // The font cache lives only for this pass and is disposed when the root element returns.
    using (this.fontCache = new FontCache())
      content.__n454f63ac30c8322997ef025e((ContentVisitor) this);
    parentGraphic.PageScale = pageScale;
    parentGraphic.PageUnit = pageUnit;
  }

  public SizeF GetScaledSize(ChartElement content, SizeF size, Graphics parentGraphic, float offsetX, float offsetY, float scale)
  {
    if (content == null)
      throw new ArgumentNullException("content");
    if (parentGraphic == null)
      throw new ArgumentNullException("parentGraphic");
    if ((double) scale <= 0.0)
      throw new ArgumentOutOfRangeException("neegativ?");
    // The scale is prepended, so content coordinates are scaled first and the offset and existing
    // transform apply afterwards.
    Matrix matrix = GdiPageRenderer.CreateOffsetMatrix(parentGraphic, offsetX, offsetY);
    matrix.Scale(scale, scale, MatrixOrder.Prepend);
    Matrix transform = parentGraphic.Transform;
    parentGraphic.Transform = matrix;
    this.RenderPage(content, parentGraphic);
    parentGraphic.Transform = transform;
    // The size is converted from points back to the target's units and then scaled; with PageUnit
    // Point and PageScale 1, a 100x50 size at scale 2 returns 200x100.
    PointF extent = GdiPageRenderer.FromPagePoints(size.ToPointF(), parentGraphic);
    return new SizeF(extent.X * scale, extent.Y * scale);
  }

  public float GetFitScale(
    ChartElement content,
    SizeF size,
    Graphics parentGraphic,
    float offsetX,
    float offsetY,
    float width,
    float height)
  {
    if (content == null)
      throw new ArgumentNullException("content");
    if (parentGraphic == null)
      throw new ArgumentNullException("parentGraphic");
    if ((double) width <= 0.0)
      throw new ArgumentOutOfRangeException("negativ?");
    if ((double) height <= 0.0)
      throw new ArgumentOutOfRangeException("negativ?");
    Matrix matrix = GdiPageRenderer.CreateOffsetMatrix(parentGraphic, offsetX, offsetY);
    // The available width and height are converted to points so they can be compared with the
    // content size.
    PointF extent = GdiPageRenderer.ToPagePoints(new PointF(width, height), parentGraphic);
    float num1 = extent.X / size.Width;
    float num2 = extent.Y / size.Height;
    // The smaller ratio keeps the aspect and fits both axes: an extent of 200x300 against a
    // 100x100 size gives ratios 2 and 3, so 2 is used and returned.
    float num3 = Math.Min(num1, num2);
    matrix.Scale(num3, num3, MatrixOrder.Prepend);
    Matrix transform = parentGraphic.Transform;
    parentGraphic.Transform = matrix;
    this.RenderPage(content, parentGraphic);
    parentGraphic.Transform = transform;
    return num3;
  }

  private static Matrix CreateOffsetMatrix(Graphics target, float x, float y)
  {
    Matrix transform = target.Transform;
    // The translation is converted to points because RenderPage switches PageUnit to Point while
    // the transform stays as it is; only the linear part in elements 0 to 3 is kept unchanged.
    PointF offset = GdiPageRenderer.ToPagePoints(new PointF(transform.OffsetX, transform.OffsetY), target);
    float[] elements = transform.Elements;
    Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], offset.X, offset.Y);
    PointF translation = GdiPageRenderer.ToPagePoints(new PointF(x, y), target);
    // Prepending applies the caller's offset in content space, before the existing transform.
    matrix.Translate(translation.X, translation.Y, MatrixOrder.Prepend);
    return matrix;
  }

  private static PointF ToPagePoints(PointF point, Graphics target)
  {
    // World and Point need no conversion; the other units go through UnitConverter, and any unit
    // not listed throws InvalidOperationException.
    switch (target.PageUnit)
    {
      case GraphicsUnit.World:
      case GraphicsUnit.Point:
        break;
      case GraphicsUnit.Display:
        // For Display, the device DPI is used only when either axis is below 300; otherwise the
        // fixed value 100 replaces it on both axes.
        if (target.DpiX >= 300f && target.DpiY >= 300f)
        {
          point.X = (float) UnitConverter.alwy((double) point.X, 100.0);
          point.Y = (float) UnitConverter.alwy((double) point.Y, 100.0);
        }
        else
        {
          point.X = (float) UnitConverter.alwy((double) point.X, (double) target.DpiX);
          point.Y = (float) UnitConverter.alwy((double) point.Y, (double) target.DpiY);
        }
        break;
      case GraphicsUnit.Pixel:
        point.X = (float) UnitConverter.alwy((double) point.X, (double) target.DpiX);
        point.Y = (float) UnitConverter.alwy((double) point.Y, (double) target.DpiY);
        break;
      case GraphicsUnit.Inch:
        point.X = (float) UnitConverter.alxa(point.X);
        point.Y = (float) UnitConverter.alxa(point.Y);
        break;
      case GraphicsUnit.Document:
        point.X = (float) UnitConverter.alwy((double) point.X, 300.0);
        point.Y = (float) UnitConverter.alwy((double) point.Y, 300.0);
        break;
      case GraphicsUnit.Millimeter:
        point.X = (float) UnitConverter.alxc((double) point.X);
        point.Y = (float) UnitConverter.alxc((double) point.Y);
        break;
      default:
        throw new InvalidOperationException();
    }
    // PageScale is applied last, after the unit conversion.
    return new PointF(point.X * target.PageScale, point.Y * target.PageScale);
  }

  private static PointF FromPagePoints(PointF point, Graphics target)
  {
    // Each axis is divided by the conversion of one unit, which inverts ToPagePoints because it
    // only multiplies each axis by a factor.
    PointF unit = GdiPageRenderer.ToPagePoints(new PointF(1f, 1f), target);
    return new PointF(point.X / unit.X, point.Y / unit.Y);
  }

  public override void Visit(TextElement text)
  {
    // jaw().zal() is the value later passed as the em size to AddString; text where it is below
    // 0.1 is skipped before any state is pushed.
    if (text.jaw().zal() < 0.1f)
      return;
    // Text always pushes a transform, matched by PopTextState, which always pops one.
    this.PushTextState(text);
    PointF origin = this.GetTextOrigin(text);
    if (text.jaw().zaj())
    {
      using (Matrix matrix = MatrixFactory.wub(text.jbo()))
        this.graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
    }
    // Fill and outline are independent: each is drawn only when ColorValue.abhk accepts its colour
    // against ColorValue.abhf, so text may get neither, either or both.
    if (ColorValue.abhk(text.jax(), ColorValue.abhf))
    {
      using (System.Drawing.Brush brush = BrushBuilder.yyj((Brush2) new BrushHandle(text.jax())))
      {
        using (Font font = FontFactory2.aqox(text.jaw(), this.fontCache))
          this.graphics.DrawString(text.jba(), font, brush, origin, GdiPageRenderer.typographicFormat);
      }
    }
    if (ColorValue.abhk(text.jay(), ColorValue.abhf))
    {
      using (GraphicsPath path = new GraphicsPath())
      {
        using (Font font = FontFactory2.aqox(text.jaw(), this.fontCache))
          path.AddString(text.__n482d9673cfee5de391f97fde(), font.FontFamily, (int) font.Style, text.jaw().zal(), origin, GdiPageRenderer.typographicFormat);
        using (Pen pen = PenBuilder.jiw(new Pen2(text.jay())))
          this.graphics.DrawPath(pen, path);
      }
    }
    this.PopTextState(text);
    text.jaw().zae().wyl();
  }

  private PointF GetTextOrigin(TextElement text)
  {
    PointF pointF = new PointF(text.jbf(), text.jbd());
    // Only the exact string "Y-down" moves the origin: with zal 10, zan 2 and zam 3, Y becomes
    // -(10 + 4 - 3) = -11; X is always jbf().
    if (text.jaw().zak() == "Y-down")
      pointF.Y = -(text.jaw().zal() + text.jaw().zan() * 2f - text.jaw().zam());
    return pointF;
  }

  public override void Visit(LayoutNode node)
  {
    // Paired with Visit2, which pops what this pushes using the same tests on the node.
    this.PushState((IDataProvider) node);
  }

  public override void Visit2(LayoutNode node)
  {
    this.PopState((IDataProvider) node);
  }

  public override void Visit(ChartPath path)
  {
    // State is pushed before recording starts so the clip and transform cover the fill and stroke
    // done in Accept.
    this.PushState((IDataProvider) path);
    this.pathRecorder.Visit(path);
  }

  public override void Accept(ChartPath path)
  {
    this.pathRecorder.Accept(path);
    // Filling happens before stroking so the outline stays on top; either step is skipped when its
    // brush or pen is null.
    using (GraphicsPath recordedPath = this.pathRecorder.Path())
    {
      if (path.izy() != null)
      {
        using (System.Drawing.Brush b = BrushBuilder.yyj(path.izy()))
          this.graphics.FillPath(b, recordedPath);
      }
      if (path.izw() != null)
      {
        using (Pen pen = PenBuilder.jiw(path.izw()))
          this.graphics.DrawPath(pen, recordedPath);
      }
    }
    this.PopState((IDataProvider) path);
  }

  public override void Visit(PathFigure2 figure)
  {
    // The figure and segment visits below only feed the recorder; nothing is drawn until
    // Accept(ChartPath).
    this.pathRecorder.Visit(figure);
  }

  public override void Visit2(PathFigure2 figure)
  {
    this.pathRecorder.Visit2(figure);
  }

  public override void Visit(BezierList bezierList)
  {
    this.pathRecorder.Visit(bezierList);
  }

  public override void Visit(ArcCommand arc)
  {
    this.pathRecorder.Visit(arc);
  }

  public override void Visit(PathElement polyline) => this.pathRecorder.Visit(polyline);

  public override void Visit(BezierCommand bezier)
  {
    this.pathRecorder.Visit(bezier);
  }

  public override void Visit(BorderElement border)
  {
    // Borders with no element or no pen draw nothing; otherwise a single line joins wnn and wno.
    if (border == null || border.wnp == null)
      return;
    using (Pen pen = Pen2.yzf(border.wnp))
      this.graphics.DrawLine(pen, border.wnn, border.wno);
  }

  public override void Visit(ImageElement2 image)
  {
    try
    {
      this.DrawImageCore(image);
    }
    catch
    {
      // Any exception from the first attempt triggers one retry with the element from
      // ImageElement2.ahex; an exception from the retry propagates.
      this.DrawImageCore(ImageElement2.ahex(image));
    }
  }

  private void DrawImageCore(ImageElement2 element)
  {
    ImagePreparer.jcx((ChartElement) element, element.ahfi());
    using (Image image = Image.FromStream((Stream) new MemoryStream(element.ahfd())))
    {
      ColorSpace2 colorSpace = element.ahff();
      ImageAttributes imageAttrs = (ImageAttributes) null;
      if (element.ahfh() != null)
      {
        imageAttrs = new ImageAttributes();
        // A colour key makes pixels between the two colours transparent; without it imageAttrs
        // stays null.
        imageAttrs.SetColorKey(element.ahfh().ozj().abhn(), element.ahfh().ozk().abhn());
      }
      GraphicsUnit pageUnit = GraphicsUnit.Pixel;
      RectangleF rectSrc = image.GetBounds(ref pageUnit);
      // The source rectangle, in pixels, is adjusted by the colour space unless ColorSpace2.adsy
      // reports it should be left as is.
      if (!ColorSpace2.adsy(colorSpace))
        rectSrc = colorSpace.adsv(rectSrc);
      RectangleF destRect = element.ahfc();
      // GDI+ takes the upper-left, upper-right and lower-left corners and maps the image onto that
      // parallelogram, so the current transform applies as well.
      PointF[] destPoints = new PointF[3]
      {
        destRect.Location,
        new PointF(destRect.X + destRect.Width, destRect.Y),
        new PointF(destRect.X, destRect.Y + destRect.Height)
      };
      this.graphics.DrawImage(image, destPoints, rectSrc, pageUnit, imageAttrs);
    }
  }

  private void PushState(IDataProvider provider)
  {
    // A transform is pushed when the provider has a non-empty value and a clip when it has
    // children; PopState(provider) repeats the same tests to pop the same entries.
    this.PushState(provider, ValueTests.HasNonEmptyValue(provider), ValueTests.HasChildren(provider));
  }

  private void PushTextState(TextElement text)
  {
    this.PushState((IDataProvider) text, true, ValueTests.HasChildren((IDataProvider) text));
  }

  private void PopTextState(TextElement text) => this.PopState(true, ValueTests.HasChildren((IDataProvider) text));

  private void PushState(IDataProvider provider, bool pushTransform, bool pushClip)
  {
    if (pushTransform)
    {
      this.transformStack.Push((object) this.graphics.Transform.Clone());
      // When TransformMatrix.alhx returns true for Primary() against null, an identity
      // TransformMatrix is used, so the push still happens and the pop stays balanced.
      TransformMatrix transformMatrix = !TransformMatrix.alhx(provider.Primary(), (TransformMatrix) null) ? provider.Primary() : new TransformMatrix();
      using (Matrix matrix = MatrixFactory.wub(transformMatrix))
        this.graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
    }
    if (!pushClip)
      return;
    this.clipStack.Push((object) this.graphics.Clip.Clone());
    if (this.isRecording)
    {
      this.ApplyClip(provider.__n4e07408562bedb8b60ce05c1());
      return;
    }
    ((ChartElement) provider.__n4e07408562bedb8b60ce05c1()).__n454f63ac30c8322997ef025e((ContentVisitor) this.pathRecorder);
    using (GraphicsPath clipPath = this.pathRecorder.Path())
      this.graphics.SetClip(clipPath, CombineMode.Intersect);
  }

  private void ApplyClip(ChartPath path)
  {
    GraphicsPath graphicsPath = new GraphicsPath();
    // Each segment is added with the figure's start point olh() in front; segment types other than
    // the three handled are ignored.
    foreach (PathFigure2 figure in path.izp())
    {
      foreach (ChartElement segment in figure.izp())
      {
        switch (segment)
        {
          case PathElement polyline:
            ArrayList linePoints = polyline.adle();
            PointF[] points = new PointF[linePoints.Count + 1];
            points[0] = figure.olh();
            for (int index = 0; index < linePoints.Count; ++index)
              points[index + 1] = (PointF) linePoints[index];
            graphicsPath.AddLines(points);
            break;
          case ArcCommand arc:
            BezierPoint[] arcPoints = arc.uok();
            // AddBeziers needs 3n+1 points: the start point, then two control points and an end
            // point per BezierPoint, so two arc points give 7.
            PointF[] pointFArray = new PointF[arcPoints.Length * 3 + 1];
            pointFArray[0] = figure.olh();
            for (int index = 0; index < arcPoints.Length; ++index)
            {
              BezierPoint bezierPoint = arcPoints[index];
              pointFArray[index * 3 + 1] = bezierPoint.akuf();
              pointFArray[index * 3 + 2] = bezierPoint.akug();
              pointFArray[index * 3 + 3] = bezierPoint.akuh();
            }
            graphicsPath.AddBeziers(pointFArray);
            break;
          case BezierList bezierList:
            PointF[] points1 = new PointF[bezierList.aewg().Count * 3 + 1];
            points1[0] = figure.olh();
            for (int index = 0; index < bezierList.aewg().Count; ++index)
            {
              BezierPoint bezierPoint = (BezierPoint) bezierList.aewg()[index];
              points1[index * 3 + 1] = bezierPoint.akuf();
              points1[index * 3 + 2] = bezierPoint.akug();
              points1[index * 3 + 3] = bezierPoint.akuh();
            }
            graphicsPath.AddBeziers(points1);
            break;
        }
      }
      // Only figures flagged by olg() are closed.
      if (figure.olg())
        graphicsPath.CloseFigure();
    }
    this.graphics.SetClip(graphicsPath, CombineMode.Intersect);
  }

  private void PopState(IDataProvider provider)
  {
    this.PopState(ValueTests.HasNonEmptyValue(provider), ValueTests.HasChildren(provider));
  }

  private void PopState(bool popTransform, bool popClip)
  {
    // The clip is restored before the transform, the reverse of the push order.
    if (popClip)
      this.graphics.Clip = (Region) this.clipStack.Pop();
    if (!popTransform)
      return;
    this.graphics.Transform = (Matrix) this.transformStack.Pop();
  }
}
