/// <summary>
/// Gathers chart geometry: points computed for a ChartSeries, a current point and a midpoint from x
/// and y, bounds and content bounds, four float insets that ExpandInsets takes as four values, the
/// separate Initialize, Reset and Layout calls, and the DmlChartPlaneType.
/// </summary>
internal interface IGraphicsPath
{
    System.Drawing.PointF ComputeMidpoint(float x, float y);
    System.Drawing.PointF[] GetPoints(ChartSeries series);
    System.Drawing.PointF CurrentPoint();
    void ExpandInsets(float left, float top, float right, float bottom);
    void Initialize();
    void Reset();
    void Layout();
    System.Drawing.RectangleF GetContentBounds();
    [System.Runtime.CompilerServices.SpecialName]
    System.Drawing.RectangleF Bounds();
    [System.Runtime.CompilerServices.SpecialName]
    float LeftInset();
    [System.Runtime.CompilerServices.SpecialName]
    float RightInset();
    [System.Runtime.CompilerServices.SpecialName]
    float TopInset();
    [System.Runtime.CompilerServices.SpecialName]
    float BottomInset();
    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType();
}
