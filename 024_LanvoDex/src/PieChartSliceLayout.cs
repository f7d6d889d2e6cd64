/*
 * Lays out a pie plot inside a bounds rectangle by keeping four insets, with the plot region being
 * whatever the insets leave over. The constructor sets the insets once, and IncludeBounds can
 * later grow them to make room for an overhanging area. The radii are cached lazily and use NaN to
 * mean stale, so every inset change must reset them to NaN before the next read.
 */
using System;
using System.Drawing;

internal class PieChartSliceLayout:ChartElement {

 internal PieChartSliceLayout(ChartHost chartHost, RenderContext3 renderContext, RectangleF plotBounds, SizeF size, bool fit) {
  host=chartHost;
  context=renderContext;
  // A null owner is tolerated; the rotation and radial offset then fall back to zero.
  if ( GetChartOwner()!=null ) {
   GetChartOwner().aayc();

  }

  contentSize=size;
  bounds=plotBounds;
  defaultInset=MathUtil.alym(10.0);
  fitToBounds=fit;
  InitializeInsets();
 }

 /// <summary>
 /// Returns false with nothing changed when fitting to bounds, when area is empty, or when the
 /// mapped area lies wholly inside bounds. Otherwise each overhanging side adds its overhang to
 /// that inset; for example, bounds Left 0 and area Left -5 add 5 to leftInset.
 /// </summary>
 internal bool IncludeBounds(RectangleF area) {
  if ( fitToBounds ) {
   return false;

  }
  if ( area.IsEmpty ) {
   return false;

  }
  float left, right, top, bottom;
  AffineMatrix3 matrix=new AffineMatrix3();
  matrix.aliq(bounds.X, bounds.Y);
  area=matrix.aliq(area);
  left=bounds.Left-area.Left;
  right=area.Right-bounds.Right;
  top=bounds.Top-area.Top;
  bottom=area.Bottom-bounds.Bottom;
  if ( left<=0.0f&&right<=0.0f&&top<=0.0f&&bottom<=0.0f ) {
   return false;

  }
  if ( left>0.0f ) {
   leftInset+=left;

  }
  if ( right>0.0f ) {
   rightInset+=right;

  }
  if ( top>0.0f ) {
   topInset+=top;

  }
  if ( bottom>0.0f ) {
   bottomInset+=bottom;

  }
  // Left and right are forced equal to the larger value so the pie stays horizontally centred.
  leftInset=Math.Max(leftInset, rightInset);
  rightInset=leftInset;
  if ( AngleMath.ajsi(ComputeRadialOffset()) ) {
   topInset=Math.Max(topInset, bottomInset);
   bottomInset=topInset;
  }
  // Clears the cached radii so they are recomputed from the new insets.
  radiusX=float.NaN;
  radiusY=float.NaN;
  return true;
 }

 private void InitializeInsets() {
  if ( !fitToBounds ) {
   ExpandInsets(defaultInset, defaultInset, defaultInset, defaultInset);

  }
  // Reading RadiusY here computes and caches radii from the current insets, which is why the cache
  // is cleared at the end. Half the width left over beyond the diameter goes to each side; for
  // example, plot width 200 and radius 80 add 20.
  leftInset+=(PlotWidth()-2.0f*RadiusY())/2.0f;
  rightInset=leftInset;
  topInset+=(PlotHeight()-2.0f*RadiusX())/2.0f;
  // Top and bottom are shifted by the same offset in opposite directions, which moves the plot
  // without changing its height.
  bottomInset=topInset+ComputeRadialOffset();
  topInset-=ComputeRadialOffset();
  radiusX=float.NaN;
  radiusY=float.NaN;
 }

 internal float RadiusX() {
  if ( float.IsNaN(radiusX) ) {
   ComputeRadii();

  }
  return radiusX;
 }

 internal float RadiusY() {
  if ( float.IsNaN(radiusY) ) {
   ComputeRadii();

  }
  return radiusY;
 }

 /// <summary>
 /// With zero rotation the radii are equal, at half the smaller side. Otherwise radiusX = d,
 /// radiusY = b when d ≤ a, else both are scaled down; for example, a=50, b=100 and sine 0.8 give
 /// d=80, so radiusX=50 and radiusY=62.5.
 /// </summary>
 private void ComputeRadii() {
  if ( GetRotationX()==0 ) {
   radiusX=Math.Min(PlotHeight()/2.0f, PlotWidth()/2.0f);
   radiusY=radiusX;
  }
  else {
   float a, b, d;
   a=PlotHeight()/2.0f;
   b=PlotWidth()/2.0f;
   float c=Math.Max(a, b);
   d=c*(float)Math.Sin(AngleMath.ajsj(GetRotationX()));
   if ( d<=a ) {
    radiusX=d;
    radiusY=b;
   }
   else {
    radiusX=a;
    radiusY=b*(a/d);
   }
  }
 }

 public PointF ConvertPoint(float x, float y) {
   throw new NotSupportedException();
 }

 public PointF[] TransformPoints(DataPoint2 point) {
   throw new NotSupportedException();
 }

 /// <summary>
 /// Gives the centre relative to bounds' own origin, because bounds.X and bounds.Y are not added.
 /// </summary>
 public PointF GetCenter() {
  return new PointF(PlotWidth()/2.0f+leftInset, PlotHeight()/2.0f+topInset);
 }

 /// <summary>
 /// Insets can only grow here, never shrink.
 /// </summary>
 public void ExpandInsets(float left, float right, float top, float bottom) {
  leftInset=Math.Max(leftInset, left);
  rightInset=Math.Max(rightInset, right);
  topInset=Math.Max(topInset, top);
  bottomInset=Math.Max(bottomInset, bottom);
 }

 public RectangleF GetEmptyBounds() {
  return RectangleF.Empty;
 }

 public void Refresh() {

 }

 public void Invalidate() {

 }

 public void Flush() {

 }

 public LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType() {
  return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Pie;
 }

 private float PlotWidth() {
  return bounds.Width-(leftInset+rightInset);
 }

 private float PlotHeight() {
  return bounds.Height-(topInset+bottomInset);
 }

 public float LeftInset() {
  return leftInset;
 }

 public float RightInset() {
  return rightInset;
 }

 public float TopInset() {
  return topInset;
 }

 public float BottomInset() {
  return bottomInset;
 }

 public RectangleF Bounds() {
  return bounds;
 }

 internal bool FitToBounds() {
  return fitToBounds;
 }

 internal SizeF ContentSize() {
  return contentSize;
 }

 /// <summary>
 /// For example, plot width 200, cosine 0.5 and aaya() 100 give 10.
 /// </summary>
 internal float ComputeRadialOffset() {
  if ( GetChartOwner()==null ) {
   return 0.0f;

  }
  return PlotWidth()*(float)Math.Cos(AngleMath.ajsj(GetRotationX()))*GetChartOwner().aaya()/1000.0f;
 }

 internal ChartData GetChartOwner() {
  return host.ahoi();
 }

 private int GetRotationX() {
  if ( GetChartOwner()!=null ) {
   return GetChartOwner().aayd();
  }
  return 0;
 }
 private float radiusX=float.NaN, radiusY=float.NaN;
 private float leftInset, rightInset, topInset, bottomInset;
 private readonly bool fitToBounds;
 private RectangleF bounds;
 private readonly ChartHost host;
 private readonly float defaultInset;
 private readonly RenderContext3 context;
 private readonly SizeF contentSize;
}
