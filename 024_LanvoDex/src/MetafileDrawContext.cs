/// <summary>
/// Holds the per-playback state for drawing metafile content into a target area of fixed width and
/// height: the view extent, the scale factors derived from it, a current point, a pen flag and a
/// shared graphics state. SetViewExtent must run before TransformPoint or GetScaledCoordinate,
/// because scaleX and scaleY stay zero until then and every scaled coordinate comes out as 0.
/// TransformPoint scales and rounds each axis through GetScaledCoordinate. BuildSnapshot asks the
/// pen factory for a pen. RenderWithState swaps filter, group and bounds on the shared state while
/// the item builds a brush, then puts them back.
/// </summary>
internal class MetafileDrawContext : IShapeGeometry
{
  private readonly GraphicsStateStore graphicsState;
  private readonly ChartItem item;
  private readonly TransformMatrix transform;
  private readonly PenFactory penFactory;
  private readonly double height;
  private readonly double width;
  private System.Drawing.PointF currentPoint = System.Drawing.PointF.Empty;
  private double viewHeight;
  private double viewWidth;
  private double scaleX;
  private double scaleY;
  /// <summary>
  /// Read back through IsVisible, so BuildSnapshot changes pen alignment only after
  /// SetPenCreated(true).
  /// </summary>
  private bool penCreated;
  
  public MetafileDrawContext(double width, double height, PenFactory penFactory, ChartItem item, GraphicsStateStore graphicsState, TransformMatrix transform)
  {
    this.width = width;
    this.height = height;
    this.penFactory = penFactory;
    this.item = item;
    this.graphicsState = graphicsState;
    this.transform = transform;
  }
  
  public double GetViewWidth()
  {
    return viewWidth;
  }
  
  public double GetViewHeight()
  {
    return viewHeight;
  }
  
  public GraphicsStateStore GetGraphicsState()
  {
    return graphicsState;
  }
  
  public void SetViewExtent(double extentWidth, double extentHeight)
  {
    // An extent of -1 means "use the target size", which makes that axis scale 1.
    viewWidth = extentWidth == -1d ? width : extentWidth;
    viewHeight = extentHeight == -1d ? height : extentHeight;
    // A zero or negative extent gives scale 0 instead of dividing by zero; for example width 200
    // and extent 400 give scaleX 0.5.
    scaleX = GetViewWidth() > 0d ? Width() / GetViewWidth() : 0d;
    scaleY = GetViewHeight() > 0d ? Height() / GetViewHeight() : 0d;
    // Every extent change resets the current point to the origin.
    SetCurrentPoint(System.Drawing.PointF.Empty);
  }
  
  public System.Drawing.PointF TransformPoint(MetafilePoint point)
  {
    System.Drawing.PointF result = new System.Drawing.PointF((float)GetScaledCoordinate(point.apph(), true), (float)GetScaledCoordinate(point.appi(), false));
    
    if (point.apph().akgt() == LanvoDex.Actions.PdfNamedAction.b("", 16))
    {
      // Under the condition above, a scaled point that lands inside the target rectangle is
      // replaced by the current point; RectangleF.Contains includes the left and top edges but
      // excludes the right and bottom ones.
      System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0f, 0f, (float)width, (float)height);
      if (bounds.Contains(result))
      {
        result = GetCurrentPoint();
      }
    }
    
    return result;
  }
  
  public double GetScaledCoordinate(CoordinateSource source, bool horizontal)
  {
    double value = source.akgt(Bounds());
    double scale = horizontal ? scaleX : scaleY;
    // Math.Round rounds midpoints to even, so a source value of 5 at scale 0.5 gives 2, not 3.
    return System.Math.Round(value * scale);
  }
  
  public PenStyle BuildSnapshot()
  {
    PenStyle pen = penFactory.__n5feceb66ffc86f38d952786c(GetGraphicsState());
    
    if (IsVisible() && pen != null)
    {
      // Outset alignment is applied only when a pen came back and the pen flag is set.
      pen.Alignment(System.Drawing.Drawing2D.PenAlignment.Outset);
    }
    
    return pen;
  }
  
  public BrushBase2 RenderWithState(IColorFilter filter, AxisShapeGroup group)
  {
    // The three values are captured first so the finally block can restore them whether or not the
    // item throws.
    IColorFilter savedFilter = GetGraphicsState().akhg();
    AxisShapeGroup savedGroup = GetGraphicsState().akhl();
    System.Drawing.RectangleF savedBounds = GetGraphicsState().akhh();
    BrushBase2 brush;
    
    try
    {
      GetGraphicsState().akhh(filter);
      GetGraphicsState().akhh(group);
      // Moves the bounds to the origin while keeping their size, so the item builds its brush
      // relative to (0,0).
      GetGraphicsState().akhh(new System.Drawing.RectangleF(0f, 0f, savedBounds.Width, savedBounds.Height));
      brush = item.__ne629fa6598d732768f7c726b(GetGraphicsState());
    }
    finally
    {
      GetGraphicsState().akhh(savedFilter);
      GetGraphicsState().akhh(savedGroup);
      GetGraphicsState().akhh(savedBounds);
    }
    
    return brush;
  }
  
  public double Width()
  {
    return width;
  }
  
  public double Height()
  {
    return height;
  }
  
  public System.Drawing.PointF GetCurrentPoint()
  {
    return currentPoint;
  }
  
  public void SetCurrentPoint(System.Drawing.PointF point)
  {
    currentPoint = point;
  }
  
  public TransformMatrix Bounds()
  {
    return transform;
  }
  
  public bool IsVisible()
  {
    return penCreated;
  }
  
  public void SetPenCreated(bool value)
  {
    penCreated = value;
  }
}
