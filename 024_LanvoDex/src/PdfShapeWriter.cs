/*
 * Builds the content stream and page dictionary for one page. Shapes, paths, curves and images
 * become operators written through a ContentStreamWriter2, while the context's shared graphics
 * state pushes and pops transforms around each element. Path drawing follows a set order:
 * ApplyNamedAction starts a figure and sets figureStarted, the next path or curve call moves to
 * the start point and clears that flag, and EndGraphic appends paint operators chosen from the
 * element that DrawGraphic stored. DrawContent writes the dictionary header and then the stream,
 * and the link, marker and region methods record destinations and outlines in the context.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.IO;
using LanvoDex.Graphics;

internal partial class PdfShapeWriter : PdfObject
{
  /// <summary>
  /// Width and height set the page rectangle written by WriteHeader. The height also feeds the flip
  /// matrix, so it must be set before the last constructor line runs.
  /// </summary>
  public PdfShapeWriter(PdfWriterContext context, float width, float height)
    : base(context)
  {
    pageWidth = width;
    pageHeight = height;
    streamWriter = new ContentStreamWriter2(Context, false);
    shapeRenderer = new ShapeRenderer(Context, streamWriter);

    this.imageDrawer = new ImageDrawer(this.Context, this.Context.GetResources(), this.streamWriter);
    this.Context.GetGraphicsState().Restore();
    // The matrix (1, 0, 0, -1, 0, height) maps y to height minus y, which puts the origin at the
    // top left with y growing downward. For example, with a height of 792, y = 0 becomes 792 and y
    // = 792 becomes 0.
    this.Context.GetGraphicsState().Apply(new Matrix(1f, 0.0f, 0.0f, -1f, 0.0f, this.pageHeight), this.streamWriter);
  }

  public void Reset()
  {
  }

  /// <summary>
  /// Only pushes and applies the element's transform. The matching RestoreState call must come from
  /// the caller, for example DrawElementTree.
  /// </summary>
  public void DrawElement(PageObject element)
  {
      ApplyTransform((BaseAnnotation)element);
  }

  /// <summary>
  /// Pops this element's state, then applies its parent's transform through DrawElement. This goes
  /// up only one level, because DrawElement never visits parents.
  /// </summary>
  public void DrawElementTree(PageObject element)
  {
      RestoreState((BaseAnnotation)element);
      if (element.GetParent() != null)
          DrawElement(element.GetParent());
  }

  /// <summary>
  /// The transform wraps both the shape and its content, so the content is drawn in the shape's
  /// coordinates, and the closing RestoreState keeps the push and pop balanced.
  /// </summary>
  public void DrawShape(FormFieldInfo shape)
  {
      ApplyTransform((BaseAnnotation)shape);
      shapeRenderer.Render(shape);
      if (shape.GetContent() != null)
          DrawElement(shape.GetContent());
      RestoreState((BaseAnnotation)shape);
  }

  /// <summary>
  /// Opens a graphic that EndGraphic must close. The fill and stroke values read here default to 0
  /// when the fill is not a Brush2 or there is no stroke.
  /// </summary>
  public void DrawGraphic(TextElement element)
  {
    Brush2 brush = element.GetFill() as Brush2;
    float fillOpacity = 0.0f;
    float strokeAlpha = 0.0f;
    if (brush != null)
        fillOpacity = brush.GetSettings().GetOpacity();
    if (element.GetStroke() != null)
    {
      System.Drawing.Color color = element.GetStroke().GetColor();
      // Color.A is a byte, so this value ranges from 0 to 255 and is not scaled to 0 to 1.
      strokeAlpha = (float) color.A;
    }
    this.ApplyTransform((BaseAnnotation) element);
    if (element.GetFill() != null)
      this.imageDrawer.Draw(element.GetFill(), false, strokeAlpha);
    if (element.GetStroke() != null)
      this.imageDrawer.Draw(element.GetStroke(), this.Context.GetOptions().EnableStroke, fillOpacity);
    // GetPaintOperators reads this element later to choose the paint operators.
    this.currentElement = element;
  }

  public void EndGraphic(TextElement element)
  {
    // The paint operators are written before currentFigure is cleared, because IsFigureClosed,
    // which GetPaintOperators uses, reads that figure.
    this.streamWriter.WriteRaw(this.GetPaintOperators());
    this.currentFigure = (FigurePath) null;
    this.RestoreState((BaseAnnotation) element);
  }

  /// <summary>
  /// When the previous figure reports closed, an extra operator is written first. Setting
  /// figureStarted makes the next DrawPathPoints, DrawPath or DrawCurve call emit the initial
  /// MoveTo.
  /// </summary>
  public void ApplyNamedAction(FigurePath figure)
  {
    int num = 18;
    if (this.IsFigureClosed())
      this.streamWriter.WriteRaw(PdfNamedAction.b("", num));
    this.streamWriter.WriteOperator2(PdfNamedAction.b("", num), (object) PdfNumberFormatter.Format(figure.StartPoint()));
    this.currentFigure = figure;
    this.figureStarted = true;
  }

  public void ClearAction(FigurePath figure)
  {
  }

  /// <summary>
  /// On the first segment of a figure, this moves to the figure's start point. PointF.IsEmpty is
  /// true only at (0, 0), so a figure that starts at the origin falls back to the path's first
  /// point. After that, every point, including the first, is written with operator key 2.
  /// </summary>
  public void DrawPathPoints(PathElement path)
  {
    int num = 2;
    if (this.figureStarted)
    {
      FigurePath figure = path.GetFigure() as FigurePath;
      PointF startPoint = PointF.Empty;
      if (figure != null)
        startPoint = figure.StartPoint();
      if (!startPoint.IsEmpty)
        this.MoveTo(figure.StartPoint());
      else
        this.MoveTo((PointF) path.GetPoints()[0]);
      this.figureStarted = false;
    }
    for (int index = 0; index < path.GetPoints().Count; ++index)
    {
      PointF point = (PointF) path.GetPoints()[index];
      this.streamWriter.WriteOperator2(PdfNamedAction.b("", num), (object) PdfNumberFormatter.Format(point));
    }
  }

  /// <summary>
  /// With figureStarted set, the first point is used by MoveTo and the rest by LineTo. For example,
  /// three points give MoveTo p0, LineTo p1 and LineTo p2. An empty path writes nothing and leaves
  /// the flag unchanged.
  /// </summary>
  public void DrawPath(PathElement path)
  {
      if (path.GetPoints().Count <= 0)
          return;
      int index = 0;
      if (this.figureStarted)
      {
          this.MoveTo((PointF)path.GetPoints()[0]);
          this.figureStarted = false;
          ++index;
      }
      for (; index < path.GetPoints().Count; ++index)
          this.LineTo((PointF)path.GetPoints()[index]);
  }

  /// <summary>
  /// The curve joins the current path by moving to its start when the figure is new, or by drawing
  /// a line to its start otherwise. CurveTo then receives control1, control2 and the end point, in
  /// that order.
  /// </summary>
  public void DrawCurve(BezierSegment segment)
  {
    PointF[] points;
    if (this.figureStarted)
    {
      this.MoveTo(segment.GetCurve().GetStart());
      this.figureStarted = false;
    }
    else
      this.LineTo(segment.GetCurve().GetStart());
    points = new PointF[3];
    points[0] = segment.GetCurve().GetControl1();
    points[1] = segment.GetCurve().GetControl2();
    points[2] = segment.GetCurve().GetEnd();
    this.CurveTo(points);
  }

  /// <summary>
  /// Writes the point first and then the operator, the postfix order that content streams use.
  /// </summary>
  private void MoveTo(PointF point)
  {
    int num = 1;
    this.streamWriter.WritePoint(point);
    this.streamWriter.WriteOperator(PdfNamedAction.b("", num));
  }

  private void CurveTo(PointF[] points)
  {
    int num = 6;
    int index = 0;
 
        for (; index < points.Length; ++index)
          this.streamWriter.WritePoint(points[index]);
        this.streamWriter.WriteOperator(PdfNamedAction.b("", num));
 
  }

  /// <summary>
  /// Each coordinate is divided by the scale, and the scaled pair is written scale times. For
  /// example, (40000, 100) gives a scale of 2, so "20000 50" plus the operator is written twice.
  /// </summary>
  private void LineTo(PointF point)
  {
    int scale = PdfShapeWriter.GetScale(point.X, point.Y);
    string x = NumberFormat2.Format(point.X / (float) scale);
    string y = NumberFormat2.Format(point.Y / (float) scale);

    for (int num = 0; num < scale; ++num)
    {
      this.streamWriter.WriteRaw(x);
      this.streamWriter.WriteRaw(y);
      this.streamWriter.WriteOperator(PdfNamedAction.b("", 7));
    }
  }

  /// Returns scale factor for converting real coordinates to integers
  internal static int GetScale(float x, float y) {
    // 32767 is the largest signed 16-bit value. The largest absolute coordinate divided by it,
    // truncated and plus one, gives 1 for anything below 32767 and 2 for values from 32767 up to
    // 65533.
    return (int) ((double) Math.Max(Math.Abs(x), Math.Abs(y)) / 32767.0) + 1;
  }

  /// <summary>
  /// Clears figureStarted without writing a MoveTo and returns on an empty list. Each BezierPoint
  /// then writes its two control points and end point with operator key 10, using one array that is
  /// reused on every iteration.
  /// </summary>
  public void DrawPoints(NodeList nodes)
  {
    this.figureStarted = false;
    PointF[] points = new PointF[3];
    if (nodes.Items().Count <= 0)
      return;
    foreach (BezierPoint point in nodes.Items())
    {
      points[0] = point.GetControlPoint1();
      points[1] = point.GetControlPoint2();
      points[2] = point.GetEndPoint();
      this.streamWriter.WriteOperator2(PdfNamedAction.b("", 10), (object) PdfNumberFormatter.Format(points));
    }
  }

  /// <summary>
  /// Works like DrawPoints but uses operator key 1 and a new three-point array for each
  /// BezierPoint. An empty array writes nothing.
  /// </summary>
  public void DrawBezier(BezierPath path)
  {
    int actionFlag = 1;
    this.figureStarted = false;
    BezierPoint[] bezierPoints = path.GetPoints();
    for (int index = 0; index < bezierPoints.Length; ++index)
    {
      PointF[] points = new PointF[3];
      points[0] = bezierPoints[index].GetControlPoint1();
      points[1] = bezierPoints[index].GetControlPoint2();
      points[2] = bezierPoints[index].GetEndPoint();
      this.streamWriter.WriteOperator2(PdfNamedAction.b("", actionFlag), (object) PdfNumberFormatter.Format(points));
    }
  }

  /// <summary>
  /// JPEG data goes to the drawer unchanged, and the Unknown format is skipped. EMF and WMF are
  /// rasterized by saving them as BMP into a second stream and loading that stream back. 32-bit
  /// ARGB or RGB bitmaps are drawn directly, and other pixel formats pass through
  /// ImageReader.Convert first.
  /// </summary>
  public void DrawImage(PaperImage image)
  {
    System.IO.MemoryStream memoryStream;
    System.Drawing.Bitmap bitmap;
    if (image.Format == LanvoDex.General.Paper.Base.FileFormat.Jpeg)
    {
      this.imageDrawer.Draw(image.Data, image.Location, image.Size, image.ByteLength);
      return;
    }
    if (image.Format == LanvoDex.General.Paper.Base.FileFormat.Unknown)
      return;
    memoryStream = new System.IO.MemoryStream(image.Data);
    bitmap = (System.Drawing.Bitmap) null;
    if (image.Format == LanvoDex.General.Paper.Base.FileFormat.Emf || image.Format == LanvoDex.General.Paper.Base.FileFormat.Wmf)
    {
      System.IO.MemoryStream stream = new System.IO.MemoryStream();
      // GDI+ requires the stream behind Image.FromStream to stay open for the image's lifetime, so
      // these streams are left undisposed while the bitmaps are in use.
      System.Drawing.Image.FromStream((System.IO.Stream) memoryStream).Save((System.IO.Stream) stream, ImageFormat.Bmp);
      bitmap = (System.Drawing.Bitmap) System.Drawing.Image.FromStream((System.IO.Stream) stream);
    }
    else
      bitmap = (System.Drawing.Bitmap) System.Drawing.Image.FromStream((System.IO.Stream) memoryStream);
    if (bitmap.PixelFormat == PixelFormat.Format32bppArgb || bitmap.PixelFormat == PixelFormat.Format32bppRgb)
    {
      this.imageDrawer.Draw(bitmap, image.Location, image.Size, image.ByteLength);
    }
    else
    {
      Bitmap converted = ImageReader.Convert(bitmap);
      memoryStream.Position = 0L;
      this.imageDrawer.Draw((System.Drawing.Bitmap) converted, image.Location, image.Size, image.ByteLength);
    }
    // Resources only get their transform applied through DrawElement. No matching restore happens
    // here.
    if (image.Resources != null)
      this.DrawElement(image.Resources);
  }

  /// <summary>
  /// The dictionary header must come before the stream body, because it references the stream
  /// writer.
  /// </summary>
  public override void DrawContent(ContentWriter writer)
  {
    this.WriteHeader(writer);
    this.streamWriter.WriteContent(writer);
  }

  /// <summary>
  /// Writes the page dictionary: a fixed key and value pair, the page tree reference, the content
  /// stream reference, a rectangle from (0, 0) to the page width and height, and the annotation
  /// references when any links were added.
  /// </summary>
  private void WriteHeader(ContentWriter writer)
  {
    int num = 18;
    writer.BeginObject((PdfObject)this);
    writer.BeginDictionary();
    writer.WriteEntry(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
    writer.WriteEntry(PdfNamedAction.b("", num), this.Context.GetPageTree().GetReference());
    writer.WriteEntry(PdfNamedAction.b("", num), this.streamWriter.GetReference());
    writer.WriteRectangle(PdfNamedAction.b("", num), new RectangleF(0.0f, 0.0f, this.pageWidth, this.pageHeight));
    if (this.annotations != null)
    {
        writer.Write(PdfNamedAction.b("", num));
        this.annotations.WriteTo(writer);
    }
    writer.EndDictionary();
    writer.EndObject();
  }

  /// <summary>
  /// Nothing is pushed for an untransformed annotation. RestoreState uses the same IsTransformed
  /// test, which keeps every push paired with exactly one pop.
  /// </summary>
  private void ApplyTransform(BaseAnnotation annotation)
  {
    Matrix matrix;
    if (!AnnotationChecks.IsTransformed(annotation))
      return;
    this.Context.GetGraphicsState().Apply(this.streamWriter);
    if (AnnotationChecks.HasOwnTransform(annotation))
      this.Context.GetGraphicsState().Apply(annotation.GetTarget().GetMatrix(), this.streamWriter);
    // The owner's own matrix is applied, then the owner's state, then the inverse of that matrix.
    // The net effect keeps the owner's state without leaving the owner's own matrix in the current
    // transform.
    if (AnnotationChecks.HasOwnerTransform(annotation))
    {
      if (AnnotationChecks.HasOwnTransform(annotation.GetOwner()))
        this.Context.GetGraphicsState().Apply(annotation.GetOwner().GetTarget().GetMatrix(), this.streamWriter);
      this.Context.GetGraphicsState().Apply(annotation.GetOwner(), this.streamWriter);
      if (AnnotationChecks.HasOwnTransform(annotation.GetOwner()))
      {
        matrix = annotation.GetOwner().GetTarget().GetMatrix();
        matrix.Invert();
        this.Context.GetGraphicsState().Apply(matrix, this.streamWriter);
        matrix = (Matrix) null;
      }
    }
  }

  private void RestoreState(BaseAnnotation annotation)
  {
    if (AnnotationChecks.IsTransformed(annotation))
      this.Context.GetGraphicsState().Restore(this.streamWriter);
  }

  /// <summary>
  /// Chooses operators by which parts exist: both fill and stroke, fill only, or stroke only. When
  /// there is neither, an empty string is returned. In the fill cases, the Alternate fill mode
  /// appends one extra operator.
  /// </summary>
  private string GetPaintOperators()
  {
    StringBuilder stringBuilder = new StringBuilder();
    int num = 18;
    if (this.currentElement.GetFill() != null && this.currentElement.GetStroke() != null)
    {
        stringBuilder.Append(this.IsFigureClosed() ? PdfNamedAction.b("", num) : PdfNamedAction.b("", num));
        if (this.currentElement.GetFillMode() == FillMode.Alternate)
            stringBuilder.Append(PdfNamedAction.b("", num));
    }
    else if (this.currentElement.GetFill() != null)
    {
      if (this.currentElement.GetFill() is ArcElement)
      {
        stringBuilder.Append(PdfNamedAction.b("", num));
        // The fill is registered as a page resource, and its generated name is placed between the
        // two operator strings.
        ResourceWriter resource = this.Context.GetResources().Register(this.currentElement.GetFill());
        stringBuilder.Append(PdfNamedAction.b("", num) + resource.GetName() + PdfNamedAction.b("", num));
      }
      else if (this.currentElement.GetFill() is FrameElement)
      {
        FrameElement frame = this.currentElement.GetFill() as FrameElement;
        // A FrameElement with fewer than two stops is painted like a plain fill.
        if (frame.GetStops().Length >= 2)
        {
          stringBuilder.Append(PdfNamedAction.b("", num));
          RectangleF bounds1 = frame.GetBounds();
          PointF location = bounds1.Location;
          RectangleF bounds2 = frame.GetBounds();
          float left = bounds2.Left;
          RectangleF bounds3 = frame.GetBounds();
          float bottom = bounds3.Bottom;
          PointF endPoint = new PointF(left, bottom);
          // The new ArcElement runs from the top-left corner of the bounds to the bottom-left
          // corner and uses the first and last stop colors. For example, bounds of (10, 20, 100,
          // 50) give a start of (10, 20) and an end of (10, 70).
          ResourceWriter resource = this.Context.GetResources().Register((BrushRecord) new ArcElement(location, endPoint, frame.GetStops()[0].GetColor().GetValue(), frame.GetStops()[frame.GetStops().Length - 1].GetColor().GetValue(), 1f));
          stringBuilder.Append(PdfNamedAction.b("", num) + resource.GetName() + PdfNamedAction.b("", num));
        }
        else
        {
          stringBuilder.Append(PdfNamedAction.b("", num));
          if (this.currentElement.GetFillMode() == FillMode.Alternate)
            stringBuilder.Append(PdfNamedAction.b("", num));
        }
      }
      else
      {
        stringBuilder.Append(PdfNamedAction.b("", num));
        if (this.currentElement.GetFillMode() == FillMode.Alternate)
          stringBuilder.Append(PdfNamedAction.b("", num));
      }
    }
    else if (this.currentElement.GetStroke() != null)
      stringBuilder.Append(this.IsFigureClosed() ? PdfNamedAction.b("", num) : PdfNamedAction.b("", num));
    return stringBuilder.ToString();
  }

  /// <summary>
  /// The annotation list is created on first use. Its references end up in the array that
  /// WriteHeader writes, and the link is also registered in the context under its destination.
  /// </summary>
  public void InitializeLayer(HyperlinkAnnotation hyperlink)
  {
    if (this.annotations == null)
    {
      this.annotations = new AnnotationList();
    }
    LinkAnnotation link = new LinkAnnotation(this.Context, this.Context.GetGraphicsState().Apply(hyperlink.Bounds), hyperlink.Destination, hyperlink.IsInternal);
    this.annotations.Add(link.GetReference());
    this.Context.GetLinks().Add(link);
    this.Context.GetLinks().Add(hyperlink.Destination, link.Destination);
  }

  internal void AddLink(string name, RectangleF bounds, int pageIndex, RectangleF targetBounds)
  {
    if (this.annotations == null)
      this.annotations = new AnnotationList();
    // Bounds and target location are both mapped through the current graphics state, so they
    // follow any transform that is active.
    LinkAnnotation link = new LinkAnnotation(this.Context, this.Context.GetGraphicsState().Apply(bounds), name, true);
    link.Destination = new DestinationRef(pageIndex, this.Context.GetGraphicsState().Apply(targetBounds.Location));
    this.annotations.Add(link.GetReference());
    this.Context.GetLinks().Add(link);
    this.Context.GetLinks().Add(name, link.Destination);
  }

  public void AddMarker(MarkerElement marker)
  {
    // The page index is the page tree count minus one, which is the last page added. With an empty
    // page tree it becomes -1.
    DestinationRef destination = new DestinationRef(this.Context.GetPageTree().GetCount() - 1, this.Context.GetGraphicsState().Apply(marker.GetLocation()));
    this.Context.GetLinks().Add(marker.GetName(), destination);
  }

  public void AddRegion(Reference reference)
  {
    this.AddRegionAt(reference, this.Context.GetPageTree().GetCount() - 1);
  }


  /// <summary>
  /// The outline entry is created with the reference's title, level and parent id, and the
  /// reference's color and style are then copied onto the returned record.
  /// </summary>
  public void AddRegionAt(Reference reference, int pageIndex)
  {
    DestinationRef destination = new DestinationRef(pageIndex, this.Context.GetGraphicsState().Apply(reference.GetLocation()));
    AnnotationRecord record = this.Context.GetOutlines().AddOutline(reference.GetTitle(), reference.GetLevel(), destination, reference.GetParentId());
    record.Color = reference.GetColor();
    record.Style = reference.GetStyle();
  }

  /// <summary>
  /// Returns false when no figure is active, for example after EndGraphic.
  /// </summary>
  private bool IsFigureClosed()
  {
    if (this.currentFigure != null)
      return this.currentFigure.IsClosed();
    return false;
  }

  /// <summary>
  /// Self-contained: it pushes the state, sets the line style, writes the start and end points and
  /// a final operator, then pops, so the graphics state is left as it was.
  /// </summary>
  internal void RenderFrame(LineSegment3 line)
  {
    int num = 5;
    this.Context.GetGraphicsState().Apply(this.streamWriter);
    this.imageDrawer.SetStyle(line.Style);
    this.streamWriter.WriteOperator2(PdfNamedAction.b("", num), (object) PdfNumberFormatter.Format(line.Start));
    this.streamWriter.WriteOperator2(PdfNamedAction.b("", num), (object) PdfNumberFormatter.Format(line.End));
    this.streamWriter.WriteRaw(PdfNamedAction.b("", num));
    this.Context.GetGraphicsState().Restore(this.streamWriter);
  }
}
