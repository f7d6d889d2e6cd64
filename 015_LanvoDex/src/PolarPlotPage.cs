/*
 * Lays out and draws a polar chart plane by mapping each category to an angle (from phv's span)
 * and each value to a distance from the center (from pid's span). The center is offset by the
 * margins pij and pim. LayoutLabels widens the margins so category labels fit, and centerPlot then
 * evens them out. The drawing methods all place spokes, gridline polygons and labels through
 * getPoint.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
internal class PolarPlotPage : ChartRendererBase
{
#region Constructors
internal PolarPlotPage(ChartAxis plot, ChartAxis chart, ThemeSource context, System.Drawing.RectangleF allocatedRectangle, bool isDoughnut)
: base(plot, chart, context, allocatedRectangle)
{
ᜂ(isDoughnut);
}
public override DmlChartPlaneType PlaneKind
{
get
{
return DmlChartPlaneType.Polar;
}
}
/// <summary>
/// Half the smaller of ᜢ() and ᜤ(), so the circle fits both ways; for example, 300 and 200 give
/// 100.
/// </summary>
internal float Radius
{
get
{
if (ᜢ() <= ᜤ())
{
return ᜢ() / 2;
}
else
{
return ᜤ() / 2;
}
}
}
private float planePointDegress
{
get
{
return Radius / (pid.SortedSeries.Length - 1);
}
}
private int planePointDegreeSkipLines
{
get
{
return ElementWriter.ᜀ(planePointDegress, pid.TextProperties, phx);
}
}
private float radialGridRate
{
get
{
return Radius / pid.ValueSpan;
}
}
/// <summary>
/// Degrees per category unit; for example, a span of 4 gives 90.
/// </summary>
private float angleRate
{
get
{
return 360f / phv.ValueSpan;
}
}
#endregion Constructors
#region Methods
/// <summary>
/// Converts a logical point to a point
/// </summary>
/// <param name="x">X-Koordinate</param>
/// <param name="y">Y-Koordinate</param>
/// <returns>Converted point</returns>
public override System.Drawing.PointF ToPoint(float x, float y)
{
// When pie is set, x and y swap roles, so the angle is taken from y.
float degree = pie ? x : y;
float value = pie ? y : x;
return getPoint(degree, value);
}
private System.Drawing.PointF getPoint(float x, float y)
{
// Both inputs are shifted by their axis minimum, so the minimum sits at angle 0 and at the center.
x -= phv.MinValue;
y -= pid.MinValue;
// When AngleMath.ᜀ holds for the offset value, the center is returned directly and no arc is
// built.
if (AngleMath.ᜀ(y))
{
return Center();
}
var degree = x * angleRate;
var distance = y * radialGridRate;
var point = Center();
var ellipse = new System.Drawing.RectangleF(point.X - distance, point.Y - distance, distance * 2, distance * 2);
// The arc starts at -90 degrees and sweeps by the scaled angle on a circle whose radius is the
// scaled value.
var excircle = new ArcSegment(ellipse, -90.0, degree);
return excircle.ᜀ();
}
/// <summary>
/// Returns the center point of the plot
/// </summary>
/// <returns>Center</returns>
public override System.Drawing.PointF Center()
{
return new System.Drawing.PointF(pij + ᜢ() / 2f, pim + ᜤ() / 2f);
}
/// <summary>
/// Draws the spokes with their category labels
/// </summary>
protected override void DrawSeries()
{
var originPoint = Center();
foreach (var item in phv.SortedSeries)
{
var end = getPoint(item.ᜀ(), pid.MaxValue);
ᜀ(originPoint, end, pid.ShapeProperties);
DrawItem(item, false);
}
}
/// <summary>
/// Draws the value labels, skipping lines
/// </summary>
protected override void DrawSeriesLabels()
{
for (int i = 0; i < pid.SortedSeries.Length; i++)
{
// Draws only every planePointDegreeSkipLines-th value label, as computed from the spacing and text
// properties.
if (i % planePointDegreeSkipLines == 0)
{
DrawItem(pid.SortedSeries[i], true);
}
}
}
/// <summary>
/// Draws the text for line
/// </summary>
/// <param name="item">Degree item</param>
/// <param name="valueLabel">If <c>true</c> the item is a value label.</param>
protected override void DrawItem(ChartItem item, bool valueLabel)
{
var axis = valueLabel ? pid : phv;
var degree = valueLabel ? phv.MaxValue : item.ᜀ();
var value = valueLabel ? item.ᜀ() : pid.MaxValue;
var point = getPoint(degree, value);
var end = point;
var text = item.ᜀ(phx.ᜆ(), axis.TextProperties, axis.ShapeProperties, phx);
if (valueLabel)
{
// A value label sits to the left of its point, vertically centered, with a gap of phz.
end = new System.Drawing.PointF(point.X - (text.ᜁ().Width + phz), point.Y - text.ᜁ().Height / 2f);
}
else
{
var angle = (item.ᜀ() - phv.MinValue) * angleRate;
// At 0 the label is centered above the point, below 0–180 it is to the right, at 180 it is
// centered below, and below 180–360 it is to the left. Any other angle leaves it on the point.
if (angle == 0f)
{
end = new System.Drawing.PointF(point.X - text.ᜁ().Width / 2f, point.Y - (text.ᜁ().Height + phy));
}
else if (angle > 0f && angle < 180f)
{
end = new System.Drawing.PointF(point.X + phy, point.Y - text.ᜁ().Height / 2f);
}
else if (angle == 180f)
{
end = new System.Drawing.PointF(point.X - text.ᜁ().Width / 2f, point.Y + phy);
}
else if (angle > 180f && angle < 360f)
{
end = new System.Drawing.PointF(point.X - text.ᜁ().Width - phy, point.Y - text.ᜁ().Height / 2f);
}
}
// draw degree text
text.ᜀ().ᜀ().ᜀ(end.X, end.Y);
phx.ᜄ().ᜁ((sprΩ)text.ᜀ());
}
protected override void ResetLayout()
{
}
/// <summary>
/// Draws the minor and major gridlines
/// </summary>
protected override void DrawPasses()
{
if (pid.MinorGridlines != null)
{
DrawGridlines(false);
}
if (pid.MajorGridlines != null)
{
DrawGridlines(true);
}
}
private void DrawGridlines(bool major)
{
// Major gridlines use the value items and minor gridlines use the computed ticks.
var values = major ? pid.SortedSeries : pid.ComputedTicks;
var lines = major ? pid.MajorGridlines : pid.MinorGridlines;
foreach (var value in values)
{
// Each value becomes one polygon, with one vertex on every category spoke.
var points = new System.Drawing.PointF[phv.SortedSeries.Length];
for (int i = 0; i < phv.SortedSeries.Length; i++)
{
var item = phv.SortedSeries[i];
points[i] = getPoint(item.ᜀ(), value.ᜀ());
}
ᜁ(points, lines, major);
}
}
/// <summary>
/// Reserves the margins needed by the labels
/// </summary>
protected override void LayoutLabels()
{
float top = pih + phy;
pim = top;
foreach (var item in phv.SortedSeries)
{
float angle = (item.ᜀ() - phv.MinValue) * angleRate;
double radians = AngleMath.ᜄ(angle);
var text = item.ᜀ(phx.ᜆ(), phv.TextProperties, phv.ShapeProperties, phx);
float width = text.ᜁ().Width + phy;
if (angle == 0f || angle == 180f)
{
pij = Math.Max(pij, width / 2f - Radius);
pil = Math.Max(pil, width / 2f - Radius);
}
// This is how far the label width reaches past the space beside the circle at this angle; for
// example, at 90 degrees with Radius 100, a width of 30 overflows by 30.
float overflow = width - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);
if (angle > 0f && angle < 180f)
{
pil = Math.Max(pil, overflow);
}
else if (angle > 180f && angle < 360f)
{
pij = Math.Max(pij, overflow);
}
float bottom = top - (Radius + (float)Math.Cos(radians) * Radius);
pii = Math.Max(pii, bottom);
}
centerPlot();
}
/// <summary>
/// Centers the plot when the margins leave room for it
/// </summary>
private void centerPlot()
{
float width = (pig.Width - Radius * 2f) / 2f;
float height = (pig.Height - Radius * 2f) / 2f;
// When both side margins are below half the spare width, both are set to that half so the circle
// is centered. The vertical margins are handled the same way.
if (pij < width && pil < width)
{
pij = width;
pil = width;
}
if (pim < height && pii < height)
{
pim = height;
pii = height;
}
}
#endregion Methods
}
