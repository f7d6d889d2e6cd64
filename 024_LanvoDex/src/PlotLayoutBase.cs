/*
 * Lays out a chart plot plane with two axes and draws lines and points into a chart context. The
 * constructor decides which axis is primary. ClearBounds builds views for axes whose uyv() is
 * false and then runs the setup hooks. End updates those axes' layouts and then calls OnRender.
 * Each of these two methods does its work at most once. Margins only grow through SetBounds, and
 * GetBounds and InnerWidth/InnerHeight derive the drawable rectangle from the plot area minus
 * those margins.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
internal abstract class PlotLayoutBase : IPlaneLayout {
  protected float MarginLeft;
  protected float MarginRight;
  protected float MarginTop;
  protected float MarginBottom;

  protected readonly ChartAxis PrimaryAxis;
  protected readonly ChartAxis SecondaryAxis;
  protected readonly bool IsSwapped;
  protected readonly ChartContext ChartContext;
  protected readonly RectangleF PlotArea;
  protected readonly bool IsActive;

  private bool initialized;
  private bool finished;

  internal PlotLayoutBase(ChartAxis firstAxis, ChartAxis secondAxis, ChartContext context, RectangleF plotArea, bool isActive) {
    // Rejects an axis pair whose uyr() and uyn() results differ, before any field is set.
    if (firstAxis.uyr() != secondAxis.uyn()) {
      throw new ArgumentException(PdfNamedAction.b("", 12));
    }
    ChartContext = context;
    // When secondAxis.uzq() is true the first axis becomes primary; otherwise the roles are
    // reversed.
    IsSwapped = secondAxis.uzq();
    PrimaryAxis = IsSwapped ? firstAxis : secondAxis;
    SecondaryAxis = IsSwapped ? secondAxis : firstAxis;
    PlotArea = plotArea;
    IsActive = isActive;
  }

  public abstract PointF OffsetPoint(float x, float y);

  public abstract PointF GetAnchorPoint();

  /// <summary>
  /// Pairs the entries at the same index from aqml() and aqmm() and maps each pair through the
  /// subclass's OffsetPoint. An index is skipped when either entry is null or wtk() is true, so
  /// three points with a null middle y yield two results.
  /// </summary>
  public PointF[] ConvertPoints(ChartSeries series) {
    PointFList points = new PointFList(series.aqmo());
    for (int i = 0; i < series.aqmo(); i++) {
      DataPoint xPoint = series.aqml().atff(i);
      DataPoint yPoint = series.aqmm().atff(i);
      if (xPoint != null && yPoint != null && !xPoint.wtk() && !yPoint.wtk()) {
        points.Add(OffsetPoint(xPoint.__n6b86b273ff34fce19d6b804e(), yPoint.__n6b86b273ff34fce19d6b804e()));
      }
    }
    return points.ToArray();
  }

  public void ClearBounds() {
    // The flag keeps repeated calls from rebuilding axis views or rerunning the hooks.
    if (initialized) {
      return;
    }
    if (!PrimaryAxis.uyv()) {
      CreatePrimaryAxisView();
    }
    if (!SecondaryAxis.uyv()) {
      CreateSecondaryAxisView();
    }
    // Subclasses can rely on OnInitializing running before OnInitialized, after any axis views are
    // created.
    OnInitializing();
    OnInitialized();
    initialized = true;
  }

  public virtual void Begin() {
  }

  protected virtual void OnInitializing() {
  }

  protected virtual void OnInitialized() {
  }

  /// <summary>
  /// Draws nothing for an axis where uzt() is true, for a point with no text from its label
  /// accessor, or for a point where wtk() is true.
  /// </summary>
  protected void TryDrawElement(DataPoint point, bool secondary) {
    ChartAxis axis = secondary ? SecondaryAxis : PrimaryAxis;
    if (axis.uzt()) {
      return;
    }
    if (!GeneralUtils.HasText(point.__nd4735e3a265e16eee03f5971())) {
      return;
    }
    if (point.wtk()) {
      return;
    }
    DrawElement(point, secondary);
  }

  protected abstract LayoutElement2 CreatePrimaryAxisView();

  protected abstract LayoutElement2 CreateSecondaryAxisView();

  protected abstract void DrawElement(DataPoint point, bool secondary);

  /// <summary>
  /// Mirrors ClearBounds: per-axis updates first, then OnRender, guarded so it runs once.
  /// </summary>
  public void End() {
    if (finished) {
      return;
    }
    if (!PrimaryAxis.uyv()) {
      UpdatePrimaryLayout();
    }
    if (!SecondaryAxis.uyv()) {
      UpdateSecondaryLayout();
    }
    OnRender();
    finished = true;
  }

  protected abstract void UpdatePrimaryLayout();

  protected virtual void OnRender() {
  }

  protected abstract void UpdateSecondaryLayout();

  protected void AdjustMargins() {
    // Margins are rebuilt by the subclass first. When active, each one is then reduced by the gap
    // between the plot area and the context's ahlt() edge, floored at zero; for example,
    // MarginLeft 30 with PlotArea.X 10 gives 20.
    ResetMargins();
    if (IsActive) {
      MarginLeft = Math.Max(0f, MarginLeft - PlotArea.X);
      MarginRight = Math.Max(0f, MarginRight - (ChartContext.ahlt().Width - PlotArea.Right));
      MarginTop = Math.Max(0f, MarginTop - PlotArea.Y);
      MarginBottom = Math.Max(0f, MarginBottom - (ChartContext.ahlt().Height - PlotArea.Bottom));
    }
  }

  protected abstract void ResetMargins();

  public void SetBounds(float left, float right, float top, float bottom) {
    // Only ever enlarges a margin: with MarginLeft 12, passing 8 keeps 12.
    MarginLeft = Math.Max(MarginLeft, left);
    MarginRight = Math.Max(MarginRight, right);
    MarginTop = Math.Max(MarginTop, top);
    MarginBottom = Math.Max(MarginBottom, bottom);
    if (!IsActive) {
      return;
    }
    // When active, a still-zero right margin becomes the negated left margin. With left 20 and
    // right 0, right becomes -20, so InnerWidth equals PlotArea.Width.
    if (MarginRight == 0f) {
      MarginRight -= MarginLeft;
    }
    if (MarginBottom == 0f) {
      MarginBottom -= MarginTop;
    }
  }

  public virtual RectangleF GetBounds() {
    // The position is the margins themselves, not offset by PlotArea's origin.
    return new RectangleF(MarginLeft, MarginTop, InnerWidth(), InnerHeight());
  }

  public abstract DmlChartPlaneType PlaneType { get; }

  protected void DrawLine(PointF start, PointF end, ChartLines lines) {
    LineShape line = LineShape.izv(start, end);
    line.izr(ChartFormatHelper.BuildPlotElement(lines, (FillStyle)ChartContext.ahlq().owv(), 0));
    ChartContext.ahlp().Add3(line);
  }

  protected void DrawLineWithAxis(PointF start, PointF end, ChartLines lines, bool secondary) {
    DrawPolyline(new PointF[]{
      start,
      end
    }, lines, secondary);
  }

  protected void DrawPolyline(PointF[] points, ChartLines lines, bool secondary) {
    DrawPolylineCore(points, lines, secondary);
  }

  private void DrawPolylineCore(PointF[] points, ChartLines lines, bool secondary) {
    // Secondary lines take the oxh() style and primary lines take oxj().
    FillStyle style = secondary ? ChartContext.ahlq().oxh() : ChartContext.ahlq().oxj();
    LineShape line = LineShape.izr(points, false);
    line.izr(ChartFormatHelper.BuildPlotElement(lines, style, 0));
    ChartContext.ahlp().Add3(line);
  }

  internal float InnerWidth() {
    // Example: width 400 with margins 30 and 20 gives 350.
    return PlotArea.Width - (Left + RightMargin);
  }

  internal float InnerHeight() {
    // The Right property returns MarginTop, so this subtracts the top and bottom margins.
    return PlotArea.Height - (Right + Bottom);
  }

  public RectangleF ViewBounds {
    get { return PlotArea; }
  }

  public float Left {
    get { return MarginLeft; }
  }

  public float RightMargin {
    get { return MarginRight; }
  }

  public float Right {
    get { return MarginTop; }
  }

  public float Bottom {
    get { return MarginBottom; }
  }

  protected float GetPrimaryHalfSize() {
    // Half of the axis's vab() value, for subclasses centring elements on the primary axis.
    return PrimaryAxis.vab() / 2f;
  }

  protected float GetSecondaryHalfSize() {
    return SecondaryAxis.vab() / 2f;
  }
}
