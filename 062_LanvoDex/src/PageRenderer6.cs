/*
 * Renders a tree of visual elements onto a GDI+ Graphics by acting as a NodeVisitor. BeginPage
 * switches the surface to point units at scale 1, then lets the element walk the tree and call the
 * Enter and Exit overloads here. Path shapes are built up by a shared PathBuilder and filled or
 * stroked on Exit, while text, lines and images draw directly on Enter. Transforms and clip
 * regions are kept on two stacks, which PushState and PopState fill and drain in matching pairs.
 * MeasureScaled and ComputeFitScale wrap BeginPage with an offset and scale matrix and restore the
 * caller's transform afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class PageRenderer6 : NodeVisitor
  {
    /// <summary>
    /// Shared by every text draw: typographic layout with trailing spaces kept, so spaces at the
    /// end of a run still take up width.
    /// </summary>
    private static readonly StringFormat TextFormat;
    private readonly IWarningListener warningListener;
    private Graphics graphics;
    /// <summary>
    /// Created fresh for each BeginPage call and disposed when the traversal ends; handed to
    /// FontCatalog when fonts are resolved.
    /// </summary>
    private GraphicsState2 graphicsState;
    internal bool useTransforms;
    /// <summary>
    /// When true, ApplyState builds the clip with SetClipPath. Otherwise it builds the clip through
    /// pathBuilder.
    /// </summary>
    internal bool clipEnabled;
    /// <summary>
    /// Holds clones of the previous Graphics clip and transform. RestoreState pops them in the
    /// reverse order of ApplyState.
    /// </summary>
    private readonly Stack clipStack = new Stack();
    private readonly Stack transformStack = new Stack();
    /// <summary>
    /// Shared by path-shape drawing and by non-manual clipping. Each Path() call takes the geometry
    /// gathered so far.
    /// </summary>
    private readonly PathBuilder pathBuilder = new PathBuilder();

    static PageRenderer6()
    {
      TextFormat = new StringFormat(StringFormat.GenericTypographic);
      TextFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
    }

    public PageRenderer6()
      : this((IWarningListener) null)
    {
    }

    /// <summary>
    /// A null listener is replaced by NullWarningListener.Instance, so Warn can call the listener
    /// without a null check.
    /// </summary>
    public PageRenderer6(IWarningListener listener)
    {
      IWarningListener resolved;
      if (listener != null)
        resolved = listener;
      else
        resolved = NullWarningListener.Instance;
      this.warningListener = resolved;
    }

    public void BeginPage(VisualElement element, Graphics graphics)
    {
      if (element == null)
        throw new ArgumentNullException(PdfNamedAction.DecryptString("", 17));
      if (graphics == null)
        throw new ArgumentNullException(PdfNamedAction.DecryptString("", 17));
      // The caller's unit and scale are saved here and written back after the traversal. Rendering
      // therefore always works in points at scale 1, and the caller's settings come back
      // unchanged.
      GraphicsUnit pageUnit = graphics.PageUnit;
      graphics.PageUnit = GraphicsUnit.Point;
      float pageScale = graphics.PageScale;
      graphics.PageScale = 1f;
      this.graphics = graphics;
      using (this.graphicsState = new GraphicsState2())
        element.Accept(this);
      graphics.PageScale = pageScale;
      graphics.PageUnit = pageUnit;
    }

    /// <summary>
    /// Renders at (x, y) scaled by scale, then converts size from the caller's page units to points
    /// and multiplies it by scale. With Point units, page scale 1, size (100, 50) and scale 2, the
    /// result is (200, 100).
    /// </summary>
    public SizeF MeasureScaled(VisualElement element, SizeF size, Graphics graphics, float x, float y, float scale)
    {
      if (element == null)
        throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
      if (graphics == null)
        throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
      if (scale <= 0f)
        throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 15));
      // The scale is prepended, so it acts in the element's own space before the offset
      // translation and the existing linear part.
      Matrix matrix1 = CreateOffsetMatrix(graphics, x, y);
      matrix1.Scale(scale, scale, MatrixOrder.Prepend);
      Matrix transform = graphics.Transform;
      graphics.Transform = matrix1;
      this.BeginPage(element, graphics);
      graphics.Transform = transform;
      // This runs after the transform is restored and after BeginPage has put back the caller's
      // PageUnit, so the conversion uses the caller's units.
      PointF point = DeviceUnitsToPoints(size.ToPointF(), graphics);
      return new SizeF(point.X * scale, point.Y * scale);
    }

    /// <summary>
    /// Picks the largest uniform scale that fits size inside width by height, renders with it and
    /// returns it. With Point units, page scale 1, a box of (400, 300) and size (200, 100), min(2,
    /// 3) gives 2.
    /// </summary>
    public float ComputeFitScale(VisualElement element, SizeF size, Graphics graphics, float x, float y, float width, float height)
    {
      if (element == null)
        throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
      if (graphics == null)
        throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
      if (width <= 0f)
        throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 16));
      if (height <= 0f)
        throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 16));
      Matrix matrix1 = CreateOffsetMatrix(graphics, x, y);
      PointF point = PointsToDeviceUnits(new PointF(width, height), graphics);
      // A zero width or height in size gives an infinite ratio here. Min then takes the other
      // axis.
      float a = Math.Min(point.X / size.Width, point.Y / size.Height);
      matrix1.Scale(a, a, MatrixOrder.Prepend);
      Matrix transform = graphics.Transform;
      graphics.Transform = matrix1;
      this.BeginPage(element, graphics);
      graphics.Transform = transform;
      return a;
    }

    /// <summary>
    /// Keeps the linear part of the current transform, moves its offset through
    /// PointsToDeviceUnits, then prepends a translation by the converted (x, y). The element's
    /// origin lands at (x, y) before any existing rotation or scale takes effect.
    /// </summary>
    private static Matrix CreateOffsetMatrix(Graphics graphics, float x, float y)
    {
      Matrix transform = graphics.Transform;
      PointF p = PointsToDeviceUnits(new PointF(transform.OffsetX, transform.OffsetY), graphics);
      float[] elements = transform.Elements;
      Matrix matrix = new Matrix(elements[0], elements[1], elements[2], elements[3], p.X, p.Y);
      PointF point = PointsToDeviceUnits(new PointF(x, y), graphics);
      matrix.Translate(point.X, point.Y, MatrixOrder.Prepend);
      return matrix;
    }

    /// <summary>
    /// Scales a point value by a factor that depends on the page unit, then by PageScale. World and
    /// Point change only by PageScale, and units not listed here throw InvalidOperationException.
    /// </summary>
    private static PointF PointsToDeviceUnits(PointF point, Graphics graphics)
    {
      switch (graphics.PageUnit)
      {
        case GraphicsUnit.World:
        case GraphicsUnit.Point:
          break;
        case GraphicsUnit.Display:
          // At 300 dpi or more on both axes, Display uses a fixed ratio of 100 in place of the
          // reported dpi.
          if (graphics.DpiX >= 300f && graphics.DpiY >= 300f)
          {
            point.X = (float)Units.RatioToPoints((double)point.X, 100.0);
            point.Y = (float)Units.RatioToPoints((double)point.Y, 100.0);
          }
          else
          {
            point.X = (float)Units.RatioToPoints((double)point.X, (double)graphics.DpiX);
            point.Y = (float)Units.RatioToPoints((double)point.Y, (double)graphics.DpiY);
          }
          break;
        case GraphicsUnit.Pixel:
          point.X = (float)Units.RatioToPoints((double)point.X, (double)graphics.DpiX);
          point.Y = (float)Units.RatioToPoints((double)point.Y, (double)graphics.DpiY);
          break;
        case GraphicsUnit.Inch:
          point.X = (float)Units.InchesToPoints(point.X);
          point.Y = (float)Units.InchesToPoints(point.Y);
          break;
        case GraphicsUnit.Document:
          point.X = (float)Units.RatioToPoints((double)point.X, 300.0);
          point.Y = (float)Units.RatioToPoints((double)point.Y, 300.0);
          break;
        case GraphicsUnit.Millimeter:
          point.X = (float)Units.MillimetersToPoints((double)point.X);
          point.Y = (float)Units.MillimetersToPoints((double)point.Y);
          break;
        default:
          throw new InvalidOperationException(PdfNamedAction.DecryptString("", 14));
      }
      return new PointF(point.X * graphics.PageScale, point.Y * graphics.PageScale);
    }

    /// <summary>
    /// Inverts PointsToDeviceUnits by dividing by the factor for one unit. With Point units and
    /// PageScale 2 the factor is (2, 2), so (10, 10) becomes (5, 5).
    /// </summary>
    private static PointF DeviceUnitsToPoints(PointF point, Graphics graphics)
    {
      PointF unit = PointsToDeviceUnits(new PointF(1f, 1f), graphics);
      return new PointF(point.X / unit.X, point.Y / unit.Y);
    }

    public override void Enter(TextElement2 text)
    {
      // Text smaller than 0.1 is skipped entirely. No state is pushed, so nothing has to be
      // popped.
      if (text.FontInfo().Size() < 0.1f)
        return;
      this.PushTextState(text);
      PointF location = this.GetTextLocation(text);
      // The text's own transform is multiplied in after PushTextState saved the transform, so
      // PopTextState removes it as well.
      if (text.FontInfo().UseTransform())
      {
        using (Matrix matrix = MatrixConverter.ToMatrix(text.Transform()))
          this.graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
      }
      // Fill and stroke are each skipped when their color equals ArgbColor.PredefinedColor142.
      // Each one resolves its own Font and disposes it right after use.
      if (ArgbColor.Inequality(text.FillColor(), ArgbColor.PredefinedColor142))
      {
        using (Brush brush = BrushFactory.Create(new SolidBrush2(text.FillColor())))
        {
          using (Font font = FontCatalog.ResolveFont(text.FontInfo(), this.graphicsState))
            this.graphics.DrawString(text.Text(), font, brush, location, TextFormat);
        }
      }
      if (ArgbColor.Inequality(text.StrokeColor(), ArgbColor.PredefinedColor142))
      {
        using (GraphicsPath gp = new GraphicsPath())
        {
          using (Font font = FontCatalog.ResolveFont(text.FontInfo(), this.graphicsState))
            gp.AddString(text.GlyphText(), font.FontFamily, (int)font.Style, text.FontInfo().Size(), location, TextFormat);
          StrokeStyle objA = new StrokeStyle(text.StrokeColor());
          using (Pen pen = PenFactory.CreatePen(objA))
            this.graphics.DrawPath(pen, gp);
        }
      }
      this.PopTextState(text);
      // The font resource is released only on this path. The early return for tiny text skips the
      // release.
      text.FontInfo().Resource().Release();
    }

    private PointF GetTextLocation(TextElement2 text)
    {
      PointF location = new PointF(text.X(), text.Y());
      // For this one font name, Y is replaced by a value computed from size, descent and ascent.
      // The X coordinate is kept as given.
      if (text.FontInfo().Name() == "Acrobat_Hidden_Font")
        location.Y = -(text.FontInfo().Size() + text.FontInfo().Descent() * 2f - text.FontInfo().Ascent());
      return location;
    }

    public override void Enter(DocumentNode node)
    {
      this.PushState(node);
    }

    public override void Exit(DocumentNode node)
    {
      this.PopState(node);
    }

    public override void Enter(PathShape shape)
    {
      this.PushState(shape);
      this.pathBuilder.Enter(shape);
    }

    public override void Exit(PathShape shape)
    {
      this.pathBuilder.Exit(shape);
      // Runs after pathBuilder has closed the shape, so the path holds every figure. The fill
      // comes before the stroke, and both happen before PopState, under the shape's transform and
      // clip.
      using (GraphicsPath path = this.pathBuilder.Path())
      {
        if (shape.Style() != null)
        {
          using (Brush brush = BrushFactory.Create(shape.Style()))
            this.graphics.FillPath(brush, path);
        }
        if (shape.Options() != null)
        {
          using (Pen pen = PenFactory.CreatePen(shape.Options()))
            this.graphics.DrawPath(pen, path);
        }
      }
      this.PopState(shape);
    }

    public override void Enter(PathFigure2 figure)
    {
      this.pathBuilder.Enter(figure);
    }

    public override void Exit(PathFigure2 figure)
    {
      this.pathBuilder.Exit(figure);
    }

    public override void Enter(ElementList4 list)
    {
      this.pathBuilder.Enter(list);
    }

    public override void Enter(ArcSegment arc)
    {
      this.pathBuilder.Enter(arc);
    }

    public override void Enter(Polyline polyline)
    {
      this.pathBuilder.Enter(polyline);
    }

    public override void Enter(QuadElement quad)
    {
      this.pathBuilder.Enter(quad);
    }

    public override void Enter(LineElement line)
    {
      if (line == null)
        return;
      if (line.Stroke == null)
        return;
      // A null element or a line with no stroke draws nothing. No state is pushed for lines.
      using (Pen pen = StrokeStyle.CreatePen(line.Stroke))
        this.graphics.DrawLine(pen, line.Start, line.End);
    }

    public override void Enter(ImageElement image)
    {
      // If the first attempt throws anything, the draw is retried once on
      // ImageElement.Clone(image). An exception from the retry propagates.
      try
      {
        this.DrawImage(image);
      }
      catch
      {
        this.DrawImage(ImageElement.Clone(image));
      }
    }

    private void DrawImage(ImageElement element)
    {
      ElementWrapper.Wrap(element, element.Elements());
      // The bitmap is decoded from the element's bytes and disposed in finally, whatever the
      // outcome.
      Image image = Image.FromStream((Stream) new MemoryStream(element.Data()));
      try
      {
        CropMargins crop = element.Parent();
        ImageAttributes imageAttr = null;
        if (element.Tag() != null)
        {
          imageAttr = new ImageAttributes();
          imageAttr.SetColorKey(element.Tag().ColorLow().ToColor(), element.Tag().ColorHigh().ToColor());
        }
        GraphicsUnit pageUnit = GraphicsUnit.Pixel;
        RectangleF srcRect = image.GetBounds(ref pageUnit);
        RectangleF bounds = element.Bounds();
        // GDI+ reads three destination points as upper-left, upper-right and lower-left. The
        // source rectangle is mapped onto bounds, scaled as needed.
        PointF[] destPoints = new PointF[3]{ bounds.Location, new PointF(bounds.X + bounds.Width, bounds.Y), new PointF(bounds.X, bounds.Y + bounds.Height) };
        // Only a crop that is non-null and nonzero narrows the source rectangle, which is measured
        // in pixels.
        if (!CropMargins.IsNullOrZero(crop))
          srcRect = crop.ApplyTo(srcRect);
        this.graphics.DrawImage(image, destPoints, srcRect, pageUnit, imageAttr);
      }
      finally
      {
        image.Dispose();
      }
    }

    /// <summary>
    /// The transform flag comes from IsTerminal and the clip flag from HasContent. PopState
    /// computes the same flags, which keeps both stacks balanced.
    /// </summary>
    private void PushState(TransformedNode node) => this.ApplyState(node, NodeInspector.IsTerminal(node), NodeInspector.HasContent(node));

    /// <summary>
    /// Text always saves and applies its transform, whatever IsTerminal reports.
    /// </summary>
    private void PushTextState(TextElement2 text) => this.ApplyState(text, true, NodeInspector.HasContent((TransformedNode) text));

    private void PopTextState(TextElement2 text) => this.RestoreState(true, NodeInspector.HasContent((TransformedNode) text));

    private void ApplyState(TransformedNode node, bool applyTransform, bool applyClip)
    {
      if (applyTransform)
      {
        this.transformStack.Push(this.graphics.Transform.Clone());
        TransformMatrix objA;
        // A missing node transform becomes a default TransformMatrix, so the transform stack is
        // pushed and later popped either way.
        if (TransformMatrix.Equality(node.GetTransform(), null))
          objA = new TransformMatrix();
        else
          objA = node.GetTransform();
        using (Matrix matrix = MatrixConverter.ToMatrix(objA))
          this.graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
      }
      if (!applyClip)
        return;
      // The old clip is saved before the intersect, so RestoreState can undo exactly this node's
      // clip.
      this.clipStack.Push(this.graphics.Clip.Clone());
      if (this.clipEnabled)
      {
        this.SetClipPath(node.GetClip());
      }
      else
      {
        node.GetClip().Accept(this.pathBuilder);
        using (GraphicsPath path = this.pathBuilder.Path())
          this.graphics.SetClip(path, CombineMode.Intersect);
      }
    }

    /// <summary>
    /// Builds the clip by hand from each figure's segments, then intersects it with the current
    /// clip.
    /// </summary>
    private void SetClipPath(PathShape shape)
    {
      GraphicsPath clipPath = new GraphicsPath();
      foreach (PathFigure2 figure in shape.Figures())
      {
        foreach (VisualElement segment in figure.Segments())
        {
          if (segment is Polyline)
          {
            ArrayList linePoints = ((Polyline) segment).get_Points();
            // The point array starts with the figure's start point, followed by the polyline's
            // points, so n points become n + 1 entries.
            PointF[] points = new PointF[linePoints.Count + 1];
            points[0] = figure.get_StartPoint();
            int index1 = 0;
            while (index1 < linePoints.Count)
            {
              points[index1 + 1] = (PointF) linePoints[index1];
              ++index1;
            }
            clipPath.AddLines(points);
          }
          else if (segment is ArcSegment)
          {
            QuadPoints[] beziers = ((ArcSegment) segment).BuildBezierSegments();
            // Each cubic adds three points after the figure start. Two beziers give 2 × 3 + 1 = 7
            // points.
            PointF[] points = new PointF[beziers.Length * 3 + 1];
            points[0] = figure.get_StartPoint();
            int index1 = 0;
            while (index1 < beziers.Length)
            {
              QuadPoints quad = beziers[index1];
              points[index1 * 3 + 1] = quad.GetSecondPoint();
              points[index1 * 3 + 2] = quad.GetThirdPoint();
              points[index1 * 3 + 3] = quad.GetFourthPoint();
              ++index1;
            }
            clipPath.AddBeziers(points);
          }
          else if (segment is ElementList4)
          {
            ElementList4 list = (ElementList4) segment;
            PointF[] points2 = new PointF[list.Items().Count * 3 + 1];
            points2[0] = figure.get_StartPoint();
            int index2 = 0;
            while (index2 < list.Items().Count)
            {
              // Every item in the list is cast to QuadPoints, the same layout as the arc case. Any
              // other item type throws.
              QuadPoints quad = (QuadPoints) list.Items()[index2];
              points2[index2 * 3 + 1] = quad.GetSecondPoint();
              points2[index2 * 3 + 2] = quad.GetThirdPoint();
              points2[index2 * 3 + 3] = quad.GetFourthPoint();
              ++index2;
            }
            clipPath.AddBeziers(points2);
          }
        }
        if (figure.get_IsClosed())
          clipPath.CloseFigure();
      }
      this.graphics.SetClip(clipPath, CombineMode.Intersect);
    }

    private void PopState(TransformedNode node) => this.RestoreState(NodeInspector.IsTerminal(node), NodeInspector.HasContent(node));

    /// <summary>
    /// The clip is restored before the transform, the reverse of the order ApplyState pushes them
    /// in.
    /// </summary>
    private void RestoreState(bool restoreTransform, bool restoreClip)
    {
      if (restoreClip)
        this.graphics.Clip = (Region) this.clipStack.Pop();
      if (!restoreTransform)
        return;
      this.graphics.Transform = (Matrix) this.transformStack.Pop();
    }

    /// <summary>
    /// Forwards every warning with the Image source to the listener chosen in the constructor.
    /// </summary>
    private void Warn(WarningTypeCore type, string format, string argument)
    {
      this.warningListener.WarnFormat(type, WarningSourceCore.Image, format, argument);
    }
  }
