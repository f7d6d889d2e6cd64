/*
 * Lays out a two-axis chart: it maps data values to page points, draws axis lines, tick marks,
 * gridlines and tick labels, and sizes the four margins around the plot. RecalculateLayout sets
 * the margins in a fixed order. The drawing methods then go through ComputeDataPoint, which reads
 * those margins, so layout must run before drawing. The margin fields, labelMaxWidth,
 * axisLabelBlock and the cached yLabelSize are shared between the layout and drawing methods.
 * FitXLabels can change the x-axis text rotation in place, and that rotation later steers
 * PositionXLabel and GetEdgeLabelOverflow.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
internal  class CartesianChartLayout : ChartLayoutBase
{
/// <summary>
/// The crossing point of the two axes: each axis's CrossesAt value goes through ComputeDataPoint,
/// with no category offset added.
/// </summary>
public override PointF GetOrigin()
{
return this.ComputeDataPoint(xAxis.GetScale().GetCrossesAt(),yAxis.GetScale().GetCrossesAt());
}
/// <summary>
/// When isVertical is false the arguments swap, so first feeds y. Category offsets then move x
/// right and y up by half a step, because page y grows downward. For example, a step of 40 adds 20
/// to x.
/// </summary>
public override PointF MapPoint(float first, float second)
{
float x;
x=isVertical?first:second;
float y;
y=isVertical?second:first;
PointF p;
p=this.ComputeDataPoint(x,y);
float q;
q=p.X+GetXCategoryOffset();
float i;
i=p.Y-GetYCategoryOffset();
return new PointF(q,i);
}
/// <summary>
/// Each value is shifted by its axis minimum and scaled by plot size over range, and the margin is
/// added last. Y is flipped unless reversed. For example, with min 0, range 100, plot height 200,
/// top margin 10 and y 25, the result is 200-25*2+10 = 160.
/// </summary>
protected PointF ComputeDataPoint(float xValue, float yValue)
{
xValue-=xAxis.GetScale().GetMinimum();
yValue-=yAxis.GetScale().GetMinimum();
float x;
if(xAxis.IsReversed())
x=GetPlotWidth()-xValue*GetXScaleFactor();
else
x=xValue*GetXScaleFactor();
x+=leftMargin;
float y;
if(yAxis.IsReversed())
y=yValue*GetYScaleFactor();
else
y=GetPlotHeight()-yValue*GetYScaleFactor();
y+=topMargin;
return new PointF(x,y);
}
/// <summary>
/// X gridlines are vertical, so only the Y parts of start and end are used, spanning the y axis
/// from minimum to maximum. Major lines are drawn before minor ones.
/// </summary>
protected override void DrawXAxis()
{
PointF start = this.ComputeDataPoint(xAxis.GetScale().GetCrossesAt(),yAxis.GetScale().GetMinimum());
PointF end = this.ComputeDataPoint(xAxis.GetScale().GetCrossesAt(),yAxis.GetScale().GetMaximum());
if(xAxis.GetMajorGridLines()!=null)
this.DrawAxisSegments(xAxis,start,end,true,false);
if(xAxis.GetMinorGridLines()!=null)
this.DrawAxisSegments(xAxis,start,end,true,true);
}
protected override void DrawYAxis()
{
PointF start = this.ComputeDataPoint(xAxis.GetScale().GetMinimum(),yAxis.GetScale().GetCrossesAt());
PointF end = this.ComputeDataPoint(xAxis.GetScale().GetMaximum(),yAxis.GetScale().GetCrossesAt());
if(yAxis.GetMajorGridLines()!=null)
this.DrawAxisSegments(yAxis,start,end,false,false);
if(yAxis.GetMinorGridLines()!=null)
this.DrawAxisSegments(yAxis,start,end,false,true);
}
/// <summary>
/// Minor lines walk every scale item, and major lines walk only the major items.
/// </summary>
protected virtual void DrawAxisSegments(ChartAxis axis, PointF start, PointF end, bool isXAxis, bool isMinor)
{
ChartTextItem[] points;
if(isMinor)
points=axis.GetScale().GetItems();
else
points=axis.GetScale().GetMajorItems();
AxisSeries data;
if(isMinor)
data=axis.GetMinorGridLines();
else
data=axis.GetMajorGridLines();
for(int i=0;i<points.Length;i++)
{
ChartTextItem point = points[i];
PointF location;
// The same value is passed for both coordinates, but only this axis's component is kept. The other
// end of each line comes from start and end.
location=this.ComputeDataPoint(point.GetValue(),point.GetValue());
PointF from;
if(isXAxis)
from=new PointF(location.X,start.Y);
else
from=new PointF(start.X,location.Y);
PointF to;
if(isXAxis)
to=new PointF(location.X,end.Y);
else
to=new PointF(end.X,location.Y);
this.DrawGridLine(from,to,data,isMinor);
}
}
/// <summary>
/// The axis line runs along the y crossing value from the x minimum to the maximum. Ticks and
/// labels are drawn inside a renderer group that EndGroup closes before returning.
/// </summary>
protected override AxisLabelElement BuildXAxisTicks()
{
PointF p1out;
PointF p2out;
p1out=this.ComputeDataPoint(xAxis.GetScale().GetMinimum(),yAxis.GetScale().GetCrossesAt());
p2out=this.ComputeDataPoint(xAxis.GetScale().GetMaximum(),yAxis.GetScale().GetCrossesAt());
AxisLabelElement g = new AxisLabelElement();
renderer.BeginGroup(g);
this.DrawLine(p1out,p2out,xAxis.GetLineFormat());
for(int i=0;i<xAxis.GetScale().GetItems().Length;i++)
{
ChartTextItem point = xAxis.GetScale().GetItems()[i];
// An invisible item gets neither a tick nor a label, but it still counts toward the index i used
// for skipping.
if(!point.IsVisible())
continue;
PointF p;
p=this.ComputeDataPoint(point.GetValue(),yAxis.GetScale().GetCrossesAt());
if(xAxis.GetMajorTickMark()!=TickMark.None)
{
float p3;
p3=p.Y;
float p4;
p4=p.Y;
TickMark mark = xAxis.GetMajorTickMark();
// Cross extends the tick on both sides. Inside and Outside move only p3 by the tick length, with
// the sign set by the axis position, while p4 stays on the axis.
switch(mark)
{
case TickMark.Cross:
p3+= xAxis.GetTickLength();
p4-= xAxis.GetTickLength();
break;
case TickMark.Inside:
p3+=xAxis.GetPosition()==AxisPosition.Top ?xAxis.GetTickLength():-xAxis.GetTickLength();
break;
case TickMark.None:
break;
case TickMark.Outside:
p3+=xAxis.GetPosition()==AxisPosition.Bottom ?xAxis.GetTickLength():-xAxis.GetTickLength();
break;
default:
break;
}
// For example, a skip of 3 draws ticks at i = 0, 3, 6, and a skip of 0 draws a tick at every
// index.
if(i==0||xAxis.GetTickMarkSkip()==0||i%xAxis.GetTickMarkSkip()==0)
this.DrawLine(new PointF(p.X,p3),new PointF(p.X,p4),xAxis.GetLineFormat());
}
// When a category label block exists on a vertical layout, the x tick labels are left to that
// block, which LayoutAxisTitle renders.
if(axisLabelBlock!=null&&isVertical)
continue;
if(i%GetXLabelInterval()==0)
AddTickLabel(point,false);
}
renderer.EndGroup();
return g;
}
protected override AxisLabelElement BuildYAxisTicks()
{
PointF p1out;
PointF p2out;
p1out=this.ComputeDataPoint(xAxis.GetScale().GetCrossesAt(),yAxis.GetScale().GetMinimum());
p2out=this.ComputeDataPoint(xAxis.GetScale().GetCrossesAt(),yAxis.GetScale().GetMaximum());
AxisLabelElement g = new AxisLabelElement();
renderer.BeginGroup(g);
this.DrawLine(p1out,p2out,yAxis.GetLineFormat());
for(int i=0;i<yAxis.GetScale().GetItems().Length;i++)
{
ChartTextItem point = yAxis.GetScale().GetItems()[i];
if(!point.IsVisible())
continue;
PointF p;
p=this.ComputeDataPoint(xAxis.GetScale().GetCrossesAt(),point.GetValue());
// Unlike the x axis, y ticks have no skip setting, so every visible item with a tick mark gets
// one.
if(yAxis.GetMajorTickMark()!=TickMark.None)
{
float p3;
p3=p.X;
float p4;
p4=p.X;
TickMark mark = yAxis.GetMajorTickMark();
switch(mark)
{
case TickMark.Cross:
p3+= yAxis.GetTickLength();
p4-= yAxis.GetTickLength();
break;
case TickMark.Inside:
p3+=yAxis.GetPosition()==AxisPosition.Left ?yAxis.GetTickLength():-yAxis.GetTickLength();
break;
case TickMark.None:
break;
case TickMark.Outside:
p3+=yAxis.GetPosition()==AxisPosition.Right ?yAxis.GetTickLength():-yAxis.GetTickLength();
break;
default:
break;
}
this.DrawLine(new PointF(p3,p.Y),new PointF(p4,p.Y),yAxis.GetLineFormat());
}
if(i%GetYLabelInterval()==0)
AddTickLabel(point,true);
}
renderer.EndGroup();
return g;
}
/// <summary>
/// The anchor takes the item value on its own axis and the other axis's label anchor on the cross
/// axis. The label is then positioned, its clip region offset to that spot, and added as a draw
/// command.
/// </summary>
protected override void DrawLabel(ChartTextItem item, bool isYAxis)
{
float x1;
float y1;
if(isYAxis)
{
x1=xAxis.GetScale().GetLabelAnchor();
y1=item.GetValue();
}
else
{
x1=item.GetValue();
y1=yAxis.GetScale().GetLabelAnchor();
}
ChartAxis axis;
if(isYAxis)
axis=yAxis;
else
axis=xAxis;
PointF _p_;
_p_=this.ComputeDataPoint(x1,y1);
float maxWidth;
if(isYAxis)
maxWidth=GetYLabelMaxWidth();
else
maxWidth=labelMaxWidth;
TextLabel label;
label=item.CreateLabel(maxWidth,axis.GetTextProperties(),axis.GetLineFormat(),renderer);
PointF labelOut;
if(isYAxis)
labelOut=PositionYLabel(axis,label,_p_);
else
labelOut=PositionXLabel(axis,label,_p_);
label.GetElement().GetClipRegion().Offset(labelOut.X,labelOut.Y);
renderer.GetCommands().Add((DrawCommand)label.GetElement());
}
/// <summary>
/// The category block spans the margins only in vertical layouts. With automatic layout it sits at
/// the bottom of the plot bounds, at the left edge when not vertical.
/// </summary>
protected override void LayoutAxisTitle()
{
if(axisLabelBlock==null)
return;
float left;
if(isVertical)
left=leftMargin;
else
left=0f;
float right;
if(isVertical)
right=rightMargin;
else
right=0f;
AxisLabelElement g;
g=axisLabelBlock.Render(left,right);
float ypos;
if(useManualLayout)
ypos=plotBounds.Height-bottomMargin;
else
ypos=plotBounds.Height-axisLabelBlock.GetHeight();
float xpos;
xpos=leftMargin-axisLabelBlock.GetWidth();
if(!useManualLayout&&!isVertical)
xpos=0f;
// A fresh clip region is set so that the offset below starts from zero.
g.SetClipRegion(new ClipRegion());
g.GetClipRegion().Offset(xpos,ypos);
renderer.GetCommands().Add((DrawCommand)g);
}
/// <summary>
/// The label is centred vertically on the anchor and raised by the y category offset. A
/// low-positioned axis places it to the left by its width plus the label offset, and otherwise to
/// the right by the offset.
/// </summary>
private PointF PositionYLabel(ChartAxis axis, TextLabel label, PointF anchor)
{
float xValue;
float yValue;
xValue=anchor.X;
yValue=anchor.Y;
yValue+=-GetYCategoryOffset()-label.GetBounds().Height/2f;
float x1;
if(axis.IsLowPosition())
x1=-(label.GetBounds().Width+yAxis.GetLabelOffset());
else
x1=yAxis.GetLabelOffset();
xValue+=x1;
return new PointF(xValue,yValue);
}
/// <summary>
/// A low axis puts the label below the anchor by the offset, and any other axis puts it above by
/// its height plus the offset. The horizontal shift depends on the rotation angle.
/// </summary>
private PointF PositionXLabel(ChartAxis axis, TextLabel label, PointF anchor)
{
float xValue;
float yValue;
xValue=anchor.X;
yValue=anchor.Y;
float loc2;
if(!axis.IsLowPosition())
loc2=-(label.GetBounds().Height+xAxis.GetLabelOffset());
else
loc2=xAxis.GetLabelOffset();
yValue+=loc2;
double labelAngle;
labelAngle=xAxis.GetTextProperties().GetBodyProperties().GetRotation().GetDegrees();
double radians;
radians=xAxis.GetTextProperties().GetBodyProperties().GetRotation().GetRadians();
float lineHeight;
lineHeight=ChartHelper.GetLineHeight(xAxis.GetTextProperties(),renderer,false);
float shift;
// Half a line height times the sine of the angle, which moves a rotated label sideways by the
// rotated half-line.
shift=(float)(lineHeight/2f*System.Math.Sin(radians));
if(labelAngle>0&&labelAngle<90)
{
float loc4;
if(!axis.IsLowPosition())
loc4=GetXCategoryOffset()-label.GetBounds().Width+shift;
else
loc4=GetXCategoryOffset()+shift;
xValue+=loc4;
}
else
if(labelAngle<0&&labelAngle>-90)
{
float loc5;
if(!axis.IsLowPosition())
loc5=GetXCategoryOffset()+shift;
else
loc5=GetXCategoryOffset()-label.GetBounds().Width+shift;
xValue+=loc5;
}
else
{
// Angles of 0, 90, -90 and any angle outside both open ranges land here, centring the label. For
// example, width 30 with no category offset gives -15.
xValue+=GetXCategoryOffset()-label.GetBounds().Width/2f;
}
return new PointF(xValue,yValue);
}
/// <summary>
/// Divides the step by count plus overlap/100 minus gap/100 per inner gap. For example, step 60,
/// count 2, overlap 0 and gap 50 give 60/(2-0.5) = 40.
/// </summary>
internal float CalculateStep(int count, int overlap, int gapWidth)
{
float innerWidth = default;
if(isVertical)
{
innerWidth=GetXStepWidth();
}
else
{
innerWidth=GetYStepHeight();
}
return innerWidth/(count+overlap/100f-gapWidth/100f*(count-1));
}
/// <summary>
/// The order matters. Y labels set left and right, x labels set top and bottom and may rotate, the
/// category block may overwrite top and bottom, crossing shrinks margins, and the minimums clamp
/// last.
/// </summary>
protected override void RecalculateLayout()
{
ComputeMargins();
ComputeTitleArea();
LayoutCategoryLabels();
AdjustMarginsForCrossing();
EnsureMinimumMargins();
}
/// <summary>
/// Applies only to axes whose labels sit next to the axis. Each margin is compared with how far the
/// crossing lies from that edge.
/// </summary>
private void AdjustMarginsForCrossing()
{
if(xAxis.IsLabelNextToAxis())
{
if(xAxis.IsLowPosition())
bottomMargin=AdjustMargin(bottomMargin,plotBounds.Height,GetYOriginDistance(),yAxis.GetScale().GetRange(),GetMinVerticalMargin());
else
topMargin=AdjustMargin(topMargin,plotBounds.Height,GetYRemainingDistance(),yAxis.GetScale().GetRange(),GetMinVerticalMargin());
}
if(yAxis.IsLabelNextToAxis())
{
if(yAxis.IsLowPosition())
leftMargin=AdjustMargin(leftMargin,plotBounds.Width,GetXOriginDistance(),xAxis.GetScale().GetRange(),GetEdgeLabelOverflow(true));
else
rightMargin=AdjustMargin(rightMargin,plotBounds.Width,GetXRemainingDistance(),xAxis.GetScale().GetRange(),GetEdgeLabelOverflow(false));
}
}
private void EnsureMinimumMargins()
{
EnsureHorizontalMargins();
EnsureVerticalMargins();
}
private void EnsureHorizontalMargins()
{
leftMargin=System.Math.Max(leftMargin,GetMinHorizontalMargin());
rightMargin=System.Math.Max(rightMargin,GetMinHorizontalMargin());
}
private void EnsureVerticalMargins()
{
topMargin=System.Math.Max(topMargin,GetMinVerticalMargin());
bottomMargin=System.Math.Max(bottomMargin,GetMinVerticalMargin());
}
/// <summary>
/// If the margin's share of the extent is no larger than the crossing's share of the range, the
/// minimum is used. Otherwise the margin is scaled. For example, margin 160 on extent 400 is 0.4,
/// crossing 30 of 100 is 0.3, and the result is 0.7*160 = 112.
/// </summary>
private static float AdjustMargin(float margin, float extent, float distance, float range, float minimum)
{
float marginRatio = margin/extent;
float distanceRatio = distance/range;
if(marginRatio<=distanceRatio)
return minimum;
return (1f-distanceRatio)*margin;
}
/// <summary>
/// Y label width plus offset goes on the side where the y axis sits, with the minimum on the other
/// side. A deleted or label-less y axis keeps the earlier margins, which are only clamped.
/// </summary>
protected virtual void ComputeMargins()
{
float lPadding = default;
if(!yAxis.IsDeleted()&&!yAxis.HasNoTickLabels())
{
lPadding=GetYLabelWidth()+yAxis.GetLabelOffset();
leftMargin=yAxis.IsLowPosition()?lPadding:GetMinHorizontalMargin();
rightMargin=yAxis.IsLowPosition()?GetMinHorizontalMargin():lPadding;
}
EnsureHorizontalMargins();
}
protected virtual void ComputeTitleArea()
{
float lPadding = default;
if(!xAxis.IsDeleted()&&!xAxis.HasNoTickLabels())
{
FitXLabels();
SizeF s;
s=this.MeasureXLabels(labelMaxWidth);
lPadding=s.Height+xAxis.GetLabelOffset();
topMargin=xAxis.IsLowPosition()?GetMinVerticalMargin():lPadding;
bottomMargin=xAxis.IsLowPosition()?lPadding:GetMinVerticalMargin();
}
}
/// <summary>
/// With no category labels this returns early and leaves axisLabelBlock untouched.
/// </summary>
private void LayoutCategoryLabels()
{
if(chart.GetCategoryAxisData().GetLabels()==null)
return;
ChartAxis axis;
if(isVertical)
axis=xAxis;
else
axis=yAxis;
axisLabelBlock=new AxisLabelBlock(chart.GetCategoryAxisData(),axis,renderer,plotBounds,useManualLayout);
if(isVertical)
leftMargin=System.Math.Max(leftMargin,axisLabelBlock.GetWidth());
float left;
if(isVertical)
left=leftMargin;
else
left=0f;
float right;
if(isVertical)
right=rightMargin;
else
right=0f;
axisLabelBlock.SetOffsets(left,right);
// In horizontal layouts the block adds to the x-label bottom padding. In vertical layouts it
// replaces top and bottom outright.
if(!isVertical)
{
bottomMargin+=axisLabelBlock.GetHeight()+xAxis.GetLabelOffset();
return;
}
topMargin=GetMinVerticalMargin();
bottomMargin=axisLabelBlock.GetHeight();
}
/// <summary>
/// Labels that are already rotated are only width-limited. Otherwise it tries the full plot width,
/// then wrapping at the label spacing. If neither fits, it rotates to -45 and, when a line is still
/// taller than the spacing, to -90.
/// </summary>
private void FitXLabels()
{
labelMaxWidth=GetPlotWidth();
if(!MathHelper2.IsZero(xAxis.GetTextProperties().GetBodyProperties().GetRotation().GetDegrees()))
{
labelMaxWidth=System.Math.Min(GetPlotWidth(),GetPlotHeight());
return;
}
float spacing;
spacing=GetXLabelSpacing();
SizeF msize;
msize=this.MeasureXLabels(labelMaxWidth);
if(msize.Width<=spacing)
{
AdjustSideMargins();
return;
}
labelMaxWidth=spacing;
SizeF msize1;
msize1=this.MeasureXLabels(labelMaxWidth);
if(msize1.Width<=spacing)
{
AdjustSideMargins();
return;
}
labelMaxWidth=GetPlotWidth();
if(useManualLayout)
{
float space;
if(xAxis.IsLowPosition())
space=renderer.GetPageSize().Height-plotBounds.Bottom;
else
space=plotBounds.Top;
// A label of width w turned 45 degrees is w/√2 tall, so 100 needs about 70.7. With too little page
// space the labels stay unrotated.
if(space<(float)System.Math.Sqrt((double)(msize.Width*msize.Width/2f)))
return;
}
if(msize.Width>=spacing)
xAxis.GetTextProperties().GetBodyProperties().SetRotation(new ChartRotation(RotationFactory.FromDegrees(-45.0)));
// Margins are saved before widening so the -90 branch can restore them, because a vertical label
// no longer overhangs the sides.
float xMid = leftMargin;
float yMid = rightMargin;
AdjustSideMargins();
spacing=GetXLabelSpacing();
float xExtend;
xExtend=ChartHelper.GetLineHeight(xAxis.GetTextProperties(),renderer,false);
if(xExtend>=spacing)
{
xAxis.GetTextProperties().GetBodyProperties().SetRotation(new ChartRotation(RotationFactory.FromDegrees(-90.0)));
leftMargin=xMid;
rightMargin=yMid;
}
}
/// <summary>
/// The overflow is measured again after each widening, and the loop ends once neither margin is
/// below its overflow.
/// </summary>
private void AdjustSideMargins()
{
float xMid = default;float yMid = default;
xMid=GetEdgeLabelOverflow(true);
yMid=GetEdgeLabelOverflow(false);
while(leftMargin<xMid||rightMargin<yMid)
{
leftMargin=System.Math.Max(leftMargin,xMid);
rightMargin=System.Math.Max(rightMargin,yMid);
xMid=GetEdgeLabelOverflow(true);
yMid=GetEdgeLabelOverflow(false);
}
}
/// <summary>
/// The slot count is round(count/interval) when labels are skipped, or else count-1 gaps. For
/// example, 10 items at interval 3 give 3 slots. Manual layout divides the plot bounds width
/// instead.
/// </summary>
private float GetXLabelSpacing()
{
int max;
if(GetXLabelInterval()>1)
max=(int)System.Math.Round((double)xAxis.GetScale().GetItemCount()/(double)GetXLabelInterval());
else
max=xAxis.GetScale().GetItemCount()-1;
if(useManualLayout)
return plotBounds.Width/max;
return GetPlotWidth()/max;
}
/// <summary>
/// Width and height maxima are tracked separately, so they can come from different labels.
/// </summary>
private SizeF MeasureXLabels(float maxWidth)
{
float maxH = 0f;float maxW = 0f;
ChartTextItem[] points;
points=xAxis.GetScale().GetItems();
for(int i=0;i<points.Length;i++)
{
ChartTextItem point = points[i];
TextLabel label = point.CreateLabel(maxWidth,xAxis.GetTextProperties(),xAxis.GetLineFormat(),renderer);
maxW=System.Math.Max(label.GetBounds().Width,maxW);
maxH=System.Math.Max(label.GetBounds().Height,maxH);
}
return new SizeF(maxW,maxH);
}
/// <summary>
/// How far the first or last x label sticks out past the plot edge. The left edge uses the first
/// item unless the axis is reversed.
/// </summary>
private float GetEdgeLabelOverflow(bool isLeft)
{
if(xAxis.IsDeleted())
return 0f;
if(xAxis.HasNoTickLabels())
return 0f;
bool fromStart;
if(isLeft)
fromStart= !xAxis.IsReversed();
else
fromStart= xAxis.IsReversed();
SizeF labelDim;
labelDim=this.MeasureEdgeLabel(fromStart);
double rotation;
rotation=xAxis.GetTextProperties().GetBodyProperties().GetRotation().GetDegrees();
// A rotated label overhangs only one side, set by the angle's sign and the axis position. When
// labels sit between categories, half a step of that overhang is already inside the plot.
if(rotation>0&&rotation<90)
{
if(xAxis.IsLowPosition()==isLeft)
return 0f;
if(xAxis.IsBetweenCategories())
return labelDim.Width-GetXStepWidth()/2f;
return labelDim.Width;
}
if(rotation<0&&rotation>-90)
{
if(xAxis.IsLowPosition()!=isLeft)
return 0f;
if(xAxis.IsBetweenCategories())
return labelDim.Width-GetXStepWidth()/2f;
return labelDim.Width;
}
// An unrotated centred label overhangs by half its width, and by nothing when labels sit between
// categories.
if(xAxis.IsBetweenCategories())
return 0f;
return labelDim.Width/2f;
}
private SizeF MeasureEdgeLabel(bool fromStart)
{
ChartTextItem[] points = xAxis.GetScale().GetItems();
int index;
if(fromStart)
index=0;
else
index=points.Length-1;
ChartTextItem point = points[index];
// Items with empty text are skipped, walking inward from the chosen end.
if(fromStart)
{
while(point.GetTextLength()==0&&index<points.Length)
point=points[index++];
}
else
{
while(point.GetTextLength()==0&&index>=0)
point=points[index--];
}
TextLabel liv;
liv=point.CreateLabel(labelMaxWidth,xAxis.GetTextProperties(),xAxis.GetLineFormat(),renderer);
return liv.GetBounds().Size;
}
private SizeF MeasureLabels(ChartTextItem[] items, ChartAxis axis)
{
float maxW = 0f;float maxH = 0f;
for(int a=0;a<items.Length;a++)
{
TextLabel label;
label=items[a].CreateLabel(GetYLabelMaxWidth(),axis.GetTextProperties(),axis.GetLineFormat(),renderer);
maxW=System.Math.Max(maxW,label.GetBounds().Width);
maxH=System.Math.Max(maxH,label.GetBounds().Height);
}
return new SizeF(maxW,maxH);
}
public override DmlChartPlaneType GetPlaneType()
{
return DmlChartPlaneType.Cartesian;
}
/// <summary>
/// Automatic layout uses the renderer default. Manual layout uses the page space left of the plot
/// plus the minimum margin, or right of the plot for a high axis.
/// </summary>
private float GetYLabelMaxWidth()
{
if(!useManualLayout)
{
return renderer.GetDefaultLabelWidth();
}
if(yAxis.IsLowPosition())
{
return plotBounds.Left+GetMinHorizontalMargin();
}
SizeF s;
s=renderer.GetPageSize();
return s.Width-plotBounds.Right;
}
private float GetYScaleFactor()
{
return GetPlotHeight()/yAxis.GetScale().GetRange();
}
private float GetXScaleFactor()
{
return GetPlotWidth()/xAxis.GetScale().GetRange();
}
/// <summary>
/// The data distance from the axis's starting edge to the crossing, measured from the maximum when
/// the axis is reversed. For example, min 0, max 100 and crossing 30 give 30, or 70 when reversed.
/// </summary>
private float GetYOriginDistance()
{
float range = default;
float p = default;
if(yAxis.IsReversed())
p=yAxis.GetScale().GetMaximum()-yAxis.GetScale().GetCrossesAt();
else
p=yAxis.GetScale().GetCrossesAt()-yAxis.GetScale().GetMinimum();
range=p;
return System.Math.Abs(range);
}
private float GetYRemainingDistance()
{
return yAxis.GetScale().GetRange()-GetYOriginDistance();
}
private float GetXOriginDistance()
{
float range = default;
float p = default;
if(xAxis.IsReversed())
p=xAxis.GetScale().GetMaximum()-xAxis.GetScale().GetCrossesAt();
else
p=xAxis.GetScale().GetCrossesAt()-xAxis.GetScale().GetMinimum();
range=p;
return System.Math.Abs(range);
}
private float GetXRemainingDistance()
{
return xAxis.GetScale().GetRange()-GetXOriginDistance();
}
private float GetYLabelWidth()
{
return this.GetYLabelSize().Width;
}
private float GetYStepHeight()
{
// Item count minus one gives the number of gaps. Fewer than two keep the divisor at one.
return GetPlotHeight()/ Math.Max(yAxis.GetScale().GetItems().Length - 1, 1);
}
/// <summary>
/// Unlike GetYStepHeight, this divides by the item count minus one with no floor. Its result only
/// feeds the label interval.
/// </summary>
private float GetYDivisionHeight()
{
return GetPlotHeight()/(yAxis.GetScale().GetItemCount()-1);
}
private int GetYLabelInterval()
{
return ChartHelper.CalculateLabelInterval(GetYDivisionHeight(),yAxis.GetTextProperties(),renderer);
}
protected float GetXStepWidth()
{
return GetPlotWidth()/ Math.Max(xAxis.GetScale().GetItems().Length - 1, 1);
}
private float GetXDivisionWidth()
{
return GetPlotWidth()/(xAxis.GetScale().GetItemCount()-1);
}
/// <summary>
/// A positive tick-label skip wins. Otherwise the interval is derived from the division width and
/// the text properties.
/// </summary>
private int GetXLabelInterval()
{
int majorDistance = default;
majorDistance=xAxis.GetTickLabelSkip();
if(majorDistance<=0)
{
majorDistance=ChartHelper.CalculateLabelInterval(GetXDivisionWidth(),xAxis.GetTextProperties(),renderer);
}
return majorDistance;
}
/// <summary>
/// Half a step centres points inside categories. For example, plot width 300 with 4 items gives a
/// step of 100 and an offset of 50.
/// </summary>
private float GetXCategoryOffset()
{
if(xAxis.IsBetweenCategories())
return GetXStepWidth()/2f;
else
{
return 0f;
}
}
private float GetYCategoryOffset()
{
if(yAxis.IsBetweenCategories())
return GetYStepHeight()/2f;
else
{
return 0f;
}
}
/// <summary>
/// The y labels are measured only while the cache is empty, and later calls reuse that size.
/// </summary>
private SizeF GetYLabelSize()
{
if(yLabelSize.IsEmpty)
{
yLabelSize=this.MeasureLabels(yAxis.GetScale().GetItems(),yAxis);
}
return yLabelSize;
}
}
