/*
 * Draws pie or doughnut slices from the chart's first data series. Render shrinks the slice radius
 * to leave room for explosion and builds a hole rectangle only for the doughnut chart type. It
 * turns each value into a sweep angle proportional to the series total. For each point it builds a
 * closed arc path, styles it, adds it to the context and creates its label, advancing the start
 * angle by each sweep so the slices sit end to end. RenderLabels adds one data label per item
 * text.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DoughnutChartRenderer
: ChartRendererBase
{
private ChartData chartData;

#region Constructors

public DoughnutChartRenderer(ChartHost owner)
: base(owner)
{
chartData = (ChartData)(object)owner;
}

#endregion
#region Properties

private ChartSeriesData SeriesData
{
get
{
return (ChartSeriesData)chartData.ikq()[0];
}
}

private bool IsDoughnutChart
{
get
{
return chartData.__n5feceb66ffc86f38d952786c()
== DmlChartType.DoughnutChart;
}
}

#endregion
#region Methods

internal override void Render(
ChartCanvas canvas,
ChartContext context)
{
ChartSlice slice;
PointF pointLocation;
float radius;
RectangleF bounds, holeBounds;
float[] arcPiece;
float factor, startAngle;

int i;
float sweepAngle;
DataPoint point;
LabelOffset offset;
RectangleF rect, holeRect;
BarShape shape;
BarLabel label;

slice = (ChartSlice)(object)canvas;
pointLocation = slice.__naea92132c4cbeb263e6ac2bf();
radius = GetRadius(slice);
bounds = GetBounds(
pointLocation,
radius);
holeBounds = GetHoleBounds(
pointLocation,
radius);

arcPiece = GetArcPiece(SeriesData);
factor = GetFactor(arcPiece);

// The chart's angle value is shifted by -90 degrees before the first slice is drawn.
startAngle = chartData.__n6b86b273ff34fce19d6b804e() - 90;

for (i = 0; i < arcPiece.Length; i++)
{
// Example: values 1, 1 and 2 total 4, which gives a factor of 90 and sweeps of 90, 90 and 180
// degrees.
sweepAngle = (arcPiece[i] * factor);
point = SeriesData.aots().qrt(i);
offset = GetOffset(startAngle, sweepAngle, radius, point.xph(), slice);

// The same offset moves both rectangles, so an exploded slice keeps its hole concentric.
rect = offset.ajso(bounds);
holeRect = offset.ajso(holeBounds);

shape = CreateShape(rect, holeRect, startAngle, sweepAngle);
MathHelper.ahmk(shape, point.xpm(), (ChartStyle)context.agah().nxe(), i);
context.agag().iex((IRenderable)shape);

label = BarLabel.aosi(i, SeriesData, (ChartHost)chartData, context, rect, holeRect, startAngle, sweepAngle);
this.__n5feceb66ffc86f38d952786c(label);

startAngle += sweepAngle;
}
}

protected override void RenderLabels(
ChartLabelCollection labels, ChartContext context)
{
int i;

string[] itemsText = ChartRendererBase.__n5feceb66ffc86f38d952786c((ChartHost)chartData, SeriesData);
for (i = 0; i < itemsText.Length; i++)
{
LayoutResult item = DataLabelFactory.vke(
i,
SeriesData.aots().qrt(i),
labels.aorj(),
context);
labels.aorw((IRenderable)item, itemsText[i]);
}
}

private RectangleF GetBounds(PointF p, float radius)
{
return new RectangleF(
p.X - radius,
p.Y - radius,
radius * 2,
radius * 2);
}

private RectangleF GetHoleBounds(PointF p, float radius)
{
float holeSize;
if (IsDoughnutChart == true)
{
DoughnutChartSettings doughnutChart
= (DoughnutChartSettings)(object)chartData;
// The hole is a percentage of the radius: radius 100 with value 50 gives a 50-unit hole radius in
// a 100x100 rectangle.
holeSize = radius * doughnutChart.adpw() / 100;
return new RectangleF(
p.X - holeSize,
p.Y - holeSize,
holeSize * 2,
holeSize * 2);
}
else
{
// An empty rectangle makes CreateShape draw a solid wedge instead of a ring segment.
return RectangleF.Empty;
}
}

private float GetRadius(ChartSlice slice)
{
float radius = slice.ajoe();

if (SeriesData.aotr().xph() >= 0)
{
radius /= 1f + SeriesData.aotr().xph() / 100f;
}

return radius;
}

private static LabelOffset GetOffset(float startAngle, float sweepAngle, float radius, int explosion, ChartSlice slice)
{
float angle, distance, dx, dy;
double middleAngle;
SizeF extent;
RectangleF area;
LabelOffset offset;

// A point with no explosion gets a LabelOffset on which ajso is never called.
if (explosion <= 0)
{
return new LabelOffset();
}

angle = startAngle + 90f;
middleAngle = ColorMath.aiel(angle + sweepAngle / 2f);
// The shift runs along the slice's bisector at explosion percent of the radius; the sine and
// cosine of the middle angle split it into dx and a negated dy.
distance = radius * (explosion / 100f);
dx = distance * (float)Math.Sin(middleAngle);
dy = -distance * (float)Math.Cos(middleAngle);

extent = GetExtent(angle, sweepAngle, radius);
area = slice.__n4fc82b26aecb47d2868c4efb();

// If the extent plus the shift passes half the area width, dx is clamped to the remaining room
// with its sign kept, and dy is recomputed from the tangent so the shift stays on the bisector;
// the height check below does the same for dy.
if (extent.Width + Math.Abs(dx) > area.Width / 2f)
{
dx = (area.Width / 2f - extent.Width) * (dx < 0f ? -1 : 1);
dy = -dx / (float)Math.Tan(middleAngle);
}

if (extent.Height + Math.Abs(dy) > area.Height / 2f)
{
dy = (area.Height / 2f - extent.Height) * (dy < 0f ? -1 : 1);
dx = -dy * (float)Math.Tan(middleAngle);
}

offset = new LabelOffset();
offset.ajso(dx, dy);
return offset;
}

private static SizeF GetExtent(float startAngle, float sweepAngle, float radius)
{
float endAngle, middleAngle, width, height;
double start, end;

endAngle = startAngle + sweepAngle;
middleAngle = startAngle + sweepAngle / 2f;
// Whole turns are removed so the middle angle lies in [0, 360): a middle angle of 450 gives turns
// 360 and becomes 90, and -30 gives turns -360 and becomes 330.
float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
startAngle -= turns;
endAngle -= turns;
middleAngle -= turns;

// Start and end are clipped to the quadrant that holds the middle angle, so only that part of the
// slice is measured.
if (middleAngle >= 0f && middleAngle <= 90f)
{
if (startAngle < 0f)
startAngle = 0f;
if (endAngle > 90f)
endAngle = 90f;
}
else if (middleAngle > 90f && middleAngle <= 180f)
{
if (startAngle < 90f)
startAngle = 90f;
if (endAngle > 180f)
endAngle = 180f;
}
else if (middleAngle > 180f && middleAngle <= 270f)
{
if (startAngle < 180f)
startAngle = 180f;
if (endAngle > 270f)
endAngle = 270f;
}
else if (middleAngle > 270f && middleAngle <= 360f)
{
if (startAngle < 270f)
startAngle = 270f;
if (endAngle > 360f)
endAngle = 360f;
}

start = ColorMath.aiel(startAngle);
end = ColorMath.aiel(endAngle);
width = GetMaxAbs(radius * (float)Math.Sin(start), radius * (float)Math.Sin(end));
height = GetMaxAbs(radius * (float)Math.Cos(start), radius * (float)Math.Cos(end));
return new SizeF(width, height);
}

private static float GetMaxAbs(float a, float b)
{
return Math.Max(Math.Abs(a), Math.Abs(b));
}

private static BarShape CreateShape(RectangleF rect, RectangleF holeRect, float startAngle, float sweepAngle)
{
BarShape shape = new BarShape();
PathBuilder path = new PathBuilder();
ArcGeometry outerArc = new ArcGeometry(rect, startAngle, sweepAngle);
path.nmw(outerArc);

// Without a hole, the outer arc is closed through three of its own points; with a hole, the inner
// arc runs backwards with a negative sweep and two lines join it to the outer arc, forming a ring
// segment.
if (holeRect.IsEmpty)
{
path.nmy(new PointF[] { outerArc.allv(), outerArc.almb(), outerArc.almc() });
}
else
{
ArcGeometry innerArc = new ArcGeometry(holeRect, startAngle + sweepAngle, -sweepAngle);
path.nmv(outerArc.allv(), innerArc.almc());
path.nmw(innerArc);
path.nmv(innerArc.allv(), outerArc.almc());
}

path.nmw(true);
shape.iex((IRenderable)path);
return shape;
}

private static float[] GetArcPiece(ChartSeriesData seriesData)
{
int i;

float[] arcPiece
= new float[seriesData.aotl()];

for (i = 0; i < seriesData.aotl(); i++)
{
arcPiece[i] = (float)((NumberValue)(object)seriesData.aotj().arkq(i)).ahmt();
}

return arcPiece;
}

private static float GetFactor(float[] arcPiece)
{
float total = 0;

int i;
for (i = 0; i < arcPiece.Length; i++)
total += arcPiece[i];

// A zero total yields factor 0, so every sweep is 0 and no division by zero occurs.
return (total == 0f) ? 0f : 360f / total;
}

#endregion
}
