/*
 * Lays out and draws the depth (series) axis of a 3-D chart. It derives a per-series depth step
 * (deltaX, deltaY) from the plot size, the depth percent and the model's two rotations, then
 * widens the plot margins to make room for that depth. It draws walls, floor, depth gridlines,
 * tick marks and series-name labels by shifting front-plane points from ScalePoint back by
 * multiples of that step. Every shape it builds goes into the context's shape list. The base
 * renderer's layout hooks ComputeAxisBounds and ComputeHeights drive the scaling, and the full
 * depth offset and the widest label width are each cached after their first use.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Drawing;
using LanvoDex.General.Paper.Common;
using LanvoDex.General.Paper.Drawing.Drawing2D;
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts
{
	internal class AxisView : AxisRenderer
	{
		/// <summary>
		/// Total shift from the front plane to the back plane: deltaX and -deltaY times
		/// GetCategoryCount. GetDepthOffset builds it once, so changes to the step made after that
		/// first call never reach it.
		/// </summary>
		private PointOffset depthOffset;
		/// <summary>
		/// Horizontal shift per series step. Its sign follows the sine of GetSeriesCount in
		/// SetScale, so values between 180 and 360 push depth to the left.
		/// </summary>
		private float deltaX;
		/// <summary>
		/// Vertical shift per series step; positive means upward, because every offset built from
		/// it applies -deltaY.
		/// </summary>
		private float deltaY;
		/// <summary>
		/// Width of the widest series-name label, filled on first use by GetMaxLabelWidth.
		/// </summary>
		private float maxLabelWidth;
		private bool maxLabelWidthMeasured;
		/// <summary>
		/// Normalizes the model before any rotation is read, then raises each margin to the minimum
		/// given by EnsureMinimumMargins.
		/// </summary>
		internal AxisView(ChartContext context, ChartStyle style, ChartLayout layout, RectangleF bounds, bool horizontal) : base(context, style, layout, bounds, horizontal)
		{
			this.GetChartModel().Normalize();
			this.EnsureMinimumMargins();
		}
		/// <summary>
		/// Builds the back wall, side wall and floor as quads joining front points to their
		/// back-plane copies, and shades each by a different amount (100, 50, 75). The walls are
		/// added before the floor check, so a missing floor skips only the floor.
		/// </summary>
		public override void LayoutLabels()
		{
			// The four front corners, in scale order min/min, max/min, min/max and max/max;
			// pointF5 to pointF8 are their back-plane copies in the same order.
			PointF pointF = this.ScalePoint(this.horizontalAxis.GetScale().GetMinimum(), this.verticalAxis.GetScale().GetMinimum());
			PointF pointF2 = this.ScalePoint(this.horizontalAxis.GetScale().GetMaximum(), this.verticalAxis.GetScale().GetMinimum());
			PointF pointF3 = this.ScalePoint(this.horizontalAxis.GetScale().GetMinimum(), this.verticalAxis.GetScale().GetMaximum());
			PointF pointF4 = this.ScalePoint(this.horizontalAxis.GetScale().GetMaximum(), this.verticalAxis.GetScale().GetMaximum());
			PointF pointF5 = this.GetDepthOffset().Apply(pointF);
			PointF pointF6 = this.GetDepthOffset().Apply(pointF2);
			PointF pointF7 = this.GetDepthOffset().Apply(pointF3);
			PointF pointF8 = this.GetDepthOffset().Apply(pointF4);
			if (this.GetBackWall() != null)
			{
				ChartShape backWall = this.CreateWall(pointF5, pointF6, pointF8, pointF7, this.GetBackWall().GetOutline(), this.GetBackWall().GetStyle(), true);
				backWall.SetStyle(ShapeTransform.Shade(backWall.GetStyle(), 100f));
			}
			if (this.GetSideWall() != null)
			{
				// The side wall stands on the horizontal minimum edge: both front points at that x
				// plus their back copies.
				ChartShape sideWall = this.CreateWall(pointF, pointF3, pointF7, pointF5, this.GetSideWall().GetOutline(), this.GetSideWall().GetStyle(), true);
				sideWall.SetStyle(ShapeTransform.Shade(sideWall.GetStyle(), 50f));
			}
			PointF floorStart;
			// The floor edge lies on the cross value of the other scale rather than at its
			// minimum, so it follows where the axes cross.
			if (this.isHorizontal)
			{
				floorStart = this.ScalePoint(this.horizontalAxis.GetScale().GetMinimum(), this.verticalAxis.GetScale().GetCrossValue());
			}
			else
			{
				floorStart = this.ScalePoint(this.horizontalAxis.GetScale().GetCrossValue(), this.verticalAxis.GetScale().GetMinimum());
			}
			PointF floorEnd;
			if (this.isHorizontal)
			{
				floorEnd = this.ScalePoint(this.horizontalAxis.GetScale().GetMaximum(), this.verticalAxis.GetScale().GetCrossValue());
			}
			else
			{
				floorEnd = this.ScalePoint(this.horizontalAxis.GetScale().GetCrossValue(), this.verticalAxis.GetScale().GetMaximum());
			}
			PointF p = this.GetDepthOffset().Apply(floorStart);
			PointF p2 = this.GetDepthOffset().Apply(floorEnd);
			if (this.GetFloor() == null)
			{
				return;
			}
			ChartShape floor = this.CreateWall(floorStart, floorEnd, p2, p, this.GetFloor().GetOutline(), this.GetFloor().GetStyle(), true);
			floor.SetStyle(ShapeTransform.Shade(floor.GetStyle(), 75f));
		}
		/// <summary>
		/// Grows the plot rectangle by the depth extent toward the side the depth moves. For
		/// example, with left 10, deltaX -5 and 4 categories, x becomes -10 and the width grows by
		/// 20. A positive deltaY instead raises the top by deltaY times the count.
		/// </summary>
		public override RectangleF GetBounds()
		{
			float x;
			if (this.deltaX < 0f)
			{
				x = this.left + this.deltaX * (float)this.GetCategoryCount();
			}
			else
			{
				x = this.left;
			}
			float y;
			if (this.deltaY > 0f)
			{
				y = this.top - this.deltaY * (float)this.GetCategoryCount();
			}
			else
			{
				y = this.top;
			}
			return new RectangleF(x, y, this.GetPlotWidth() + Math.Abs(this.deltaX) * (float)this.GetCategoryCount(), this.GetPlotHeight() + Math.Abs(this.deltaY) * (float)this.GetCategoryCount());
		}
		/// <summary>
		/// Gives the offset of the centre of slot index. Each step is split into one part body and
		/// gapPercent/100 parts gap, and the result is whole steps for the index plus half of the
		/// gap part.
		/// </summary>
		internal PointOffset OffsetPoint(int index, int gapPercent)
		{
			// gapPercent / 100f keeps the fraction. With deltaX 10, gapPercent 150 and index 2, the
			// divisor is 2.5 and the result is 10 / 2.5 * 0.75 + 20 = 23.
			float d_ = this.deltaX / (float)(1 + gapPercent / 100f) * ((float)gapPercent / 200f) + this.deltaX * (float)index;
			float d_2 = this.deltaY / (float)(1 + gapPercent / 100f) * ((float)gapPercent / 200f) + this.deltaY * (float)index;
			PointOffset pointOffset = new PointOffset();
			pointOffset.Set(d_, -d_2);
			return pointOffset;
		}
		/// <summary>
		/// Gives the body part of one step, which is the step divided by 1 + gapPercent/100. With
		/// deltaX 10 and gapPercent 150 it is 4, so a half gap of 3, the body of 4 and another half
		/// gap of 3 fill the step.
		/// </summary>
		internal PointOffset ScaledVector(int gapPercent)
		{
			float num = this.deltaX / (float)(1 + gapPercent / 100f);
			float num2 = this.deltaY / (float)(1 + gapPercent / 100f);
			PointOffset pointOffset = new PointOffset();
			pointOffset.Set(num, -num2);
			return pointOffset;
		}
		protected override void ComputeAxisBounds()
		{
			base.ComputeAxisBounds();
			this.ApplyScale();
			this.ExpandHorizontalMargins();
		}
		/// <summary>
		/// ShrinkHorizontalMargins must run before ApplyScale, because it removes the earlier
		/// expansion using the old deltaX. Expanding again then counts only the new depth and keeps
		/// the margins from growing on every pass.
		/// </summary>
		protected override void ComputeHeights()
		{
			base.ComputeHeights();
			this.ShrinkHorizontalMargins();
			this.ApplyScale();
			this.ExpandHorizontalMargins();
			this.ExpandVerticalMargins();
		}
		/// <summary>
		/// Resets the title when GetStartIndex is negative and the axis sits at the bottom. An axis
		/// at the top has its title moved back by the full depth offset.
		/// </summary>
		protected override AxisTitle BuildTickMarks()
		{
			AxisTitle axisTitle = base.BuildTickMarks();
			if (this.GetStartIndex() < 0 && this.horizontalAxis.GetPosition() == AxisPosition.Bottom)
			{
				axisTitle.ResetPosition();
			}
			if (this.horizontalAxis.GetPosition() == AxisPosition.Top)
			{
				axisTitle.SetOffset(new PointOffset());
				axisTitle.GetOffset().Add(this.GetDepthOffset());
			}
			return axisTitle;
		}
		protected override AxisTitle BuildVerticalTickMarks()
		{
			AxisTitle axisTitle = base.BuildVerticalTickMarks();
			// The same test as IsFrontFacing. The title moves back only when the vertical axis
			// sits on the far side for the current facing.
			bool facesFront = this.GetSeriesCount() < 180;
			if ((facesFront && this.verticalAxis.GetPosition() == AxisPosition.Right) || (!facesFront && this.verticalAxis.GetPosition() == AxisPosition.Left))
			{
				axisTitle.SetOffset(new PointOffset());
				axisTitle.GetOffset().Add(this.GetDepthOffset());
			}
			return axisTitle;
		}
		protected override void DrawGridLine(AxisData axis, PointF start, PointF end, bool isVertical, bool isMajor)
		{
			PathSegment[] ticks;
			if (isMajor)
			{
				ticks = axis.GetScale().GetMajorTicks();
			}
			else
			{
				ticks = axis.GetScale().GetMinorTicks();
			}
			AxisGuide guide;
			if (isMajor)
			{
				guide = axis.GetMajorGridlines();
			}
			else
			{
				guide = axis.GetMinorGridlines();
			}
			for (int i = 0; i < ticks.Length; i++)
			{
				PathSegment tick = ticks[i];
				// The tick value goes in for both coordinates, but only the coordinate that
				// matches the line direction is kept; the other comes from start or end.
				PointF tickPoint = this.ScalePoint(tick.GetValue(), tick.GetValue());
				PointF pointF;
				if (isVertical)
				{
					pointF = new PointF(tickPoint.X, start.Y);
				}
				else
				{
					pointF = new PointF(start.X, tickPoint.Y);
				}
				PointF pointF2;
				if (isVertical)
				{
					pointF2 = new PointF(tickPoint.X, end.Y);
				}
				else
				{
					pointF2 = new PointF(end.X, tickPoint.Y);
				}
				PointF pointF3 = this.GetDepthOffset().Apply(pointF);
				PointF pointF4 = this.GetDepthOffset().Apply(pointF2);
				// When GetSeriesCount is 180 or more the line runs back along the far plane and
				// returns to the front end. Otherwise it runs from the front point to the back and
				// across it. A value of exactly 180 takes the first branch.
				if (axis.IsPerpendicular() && this.GetSeriesCount() >= 180)
				{
					this.DrawPolyline(new PointF[]
					{
						pointF3,
						pointF4,
						pointF2
					}, guide, isMajor);
				}
				else
				{
					this.DrawPolyline(new PointF[]
					{
						pointF,
						pointF3,
						pointF4
					}, guide, isMajor);
				}
			}
		}
		/// <summary>
		/// Draws one tick per depth step, count + 1 in all, going back from the front baseline at
		/// the cross value. It places a series label between consecutive ticks on every
		/// label-interval step.
		/// </summary>
		protected override void DrawTickMarks()
		{
			if (this.GetStartIndex() < 0)
			{
				return;
			}
			if (this.GetAxis() == null || this.GetAxis().IsDeleted())
			{
				return;
			}
			PointF pointF = this.ScalePoint(this.horizontalAxis.GetScale().GetMinimum(), this.verticalAxis.GetScale().GetCrossValue());
			PointF pointF2 = this.ScalePoint(this.horizontalAxis.GetScale().GetMaximum(), this.verticalAxis.GetScale().GetCrossValue());
			// Orders the two baseline ends by x. The walk starts at the right end when facing
			// front, otherwise at the left end.
			PointF leftPoint = (pointF.X < pointF2.X) ? pointF : pointF2;
			PointF rightPoint = (pointF.X > pointF2.X) ? pointF : pointF2;
			PointF current = this.IsFrontFacing() ? rightPoint : leftPoint;
			PointOffset step = new PointOffset();
			step.Set(this.deltaX, -this.deltaY);
			for (int i = 0; i <= this.GetCategoryCount(); i++)
			{
				if (this.GetAxis().GetMajorTickMark() != TickMark.None)
				{
					float from = current.X;
					float to = current.X;
					float tickLength = this.verticalAxis.GetTickLength();
					switch (this.GetAxis().GetMajorTickMark())
					{
					case TickMark.Cross:
						from += tickLength;
						to -= tickLength;
						break;
					case TickMark.Inside:
						// Inside points toward the plot: leftward from the right-hand start when
						// facing front, rightward otherwise. Outside is the opposite, and Cross
						// spans both sides.
						from += (this.IsFrontFacing() ? (-tickLength) : tickLength);
						break;
					case TickMark.Outside:
						from += (this.IsFrontFacing() ? tickLength : (-tickLength));
						break;
					}
					this.DrawLine(new PointF(from, current.Y), new PointF(to, current.Y), this.verticalAxis.GetShapeProperties());
				}
				PointF previous = current;
				current = step.Apply(current);
				if (i % this.GetLabelInterval() == 0)
				{
					int index;
					// With an undefined orientation the labels run in reverse series order. With 3
					// series, step 0 labels series 2; on the last step the index is -1, which
					// DrawDepthLabel skips.
					if (this.GetAxis().GetScaling().GetOrientation() == STYLE.STYLE_UNDEFINE)
					{
						index = this.chartGroup.GetSeries().Count - (i + 1);
					}
					else
					{
						index = i;
					}
					this.DrawDepthLabel(index, previous, current);
				}
			}
		}
		protected override void DrawAxisGuides()
		{
			if (this.GetAxis() == null || this.GetAxis().IsDeleted())
			{
				return;
			}
			// A missing major unit falls back to 1 category, and a missing minor unit falls back
			// to half the major unit.
			double num;
			if (double.IsNaN(this.GetAxis().GetMajorUnit()))
			{
				num = 1.0;
			}
			else
			{
				num = this.GetAxis().GetMajorUnit();
			}
			double num2;
			if (double.IsNaN(this.GetAxis().GetMinorUnit()))
			{
				num2 = num / 2.0;
			}
			else
			{
				num2 = this.GetAxis().GetMinorUnit();
			}
			// Minor lines are added before major ones, so the major shapes come later in the shape
			// list.
			if (this.GetAxis().GetMinorGridlines() != null)
			{
				this.DrawDepthGridlines(this.GetAxis().GetMinorGridlines(), num2, false);
			}
			if (this.GetAxis().GetMajorGridlines() != null)
			{
				this.DrawDepthGridlines(this.GetAxis().GetMajorGridlines(), num, true);
			}
			base.DrawAxisGuides();
		}
		/// <summary>
		/// Draws two lines at the cross values, one along each scale, and repeats them shifted back
		/// by unit steps. The repeat count is the category count divided by unit, truncated, plus
		/// one for the front: 5 categories with unit 2 give positions 0, 2 and 4.
		/// </summary>
		private void DrawDepthGridlines(AxisGuide guide, double unit, bool isMajor)
		{
			if (guide == null)
			{
				return;
			}
			PointOffset pointOffset = new PointOffset();
			pointOffset.Set(this.deltaX * (float)unit, -this.deltaY * (float)unit);
			PointF pointF = this.ScalePoint(this.horizontalAxis.GetScale().GetMinimum(), this.verticalAxis.GetScale().GetCrossValue());
			PointF pointF2 = this.ScalePoint(this.horizontalAxis.GetScale().GetMaximum(), this.verticalAxis.GetScale().GetCrossValue());
			PointF pointF3 = this.ScalePoint(this.horizontalAxis.GetScale().GetCrossValue(), this.verticalAxis.GetScale().GetMinimum());
			PointF pointF4 = this.ScalePoint(this.horizontalAxis.GetScale().GetCrossValue(), this.verticalAxis.GetScale().GetMaximum());
			int num = (int)((float)this.GetCategoryCount() / unit);
			for (int i = 0; i <= num; i++)
			{
				this.DrawGuideLine(pointF, pointF2, guide, isMajor);
				this.DrawGuideLine(pointF3, pointF4, guide, isMajor);
				pointF = pointOffset.Apply(pointF);
				pointF2 = pointOffset.Apply(pointF2);
				pointF3 = pointOffset.Apply(pointF3);
				pointF4 = pointOffset.Apply(pointF4);
			}
		}
		protected virtual void ApplyScale()
		{
			float num;
			if (this.isHorizontal)
			{
				num = this.GetPlotWidth();
			}
			else
			{
				num = this.GetPlotHeight();
			}
			// The band for one point along the axis is the plot width (or height) divided by the
			// point count, with at least 1 point so that an empty group does not divide by zero.
			float a_ = num / (float)Math.Max(1, this.chartGroup.GetPointCount());
			float f = ChartMath.ComputeDepth(this.chartGroup, a_, this.GetChartModel().GetDepthPercent());
			this.SetScale(f);
		}
		/// <summary>
		/// Splits the depth into screen components using the sines of the two rotations, given in
		/// degrees to AngleHelper.ToRadians. If |deltaY| passes GetMaxDepthStep, both components
		/// are scaled by the same factor to keep their ratio. For example, plot height 200 and 3
		/// categories give a cap of 50, so deltaY 80 and deltaX 40 become 50 and 25.
		/// </summary>
		protected void SetScale(float depth)
		{
			this.deltaX = depth * (float)Math.Sin((double)AngleHelper.ToRadians(this.GetSeriesCount()));
			this.deltaY = depth * (float)Math.Sin((double)AngleHelper.ToRadians(this.GetStartIndex()));
			if (Math.Abs(this.GetMaxDepthStep()) < Math.Abs(this.deltaY))
			{
				float num = this.GetMaxDepthStep() / Math.Abs(this.deltaY);
				this.deltaY *= num;
				this.deltaX *= num;
			}
		}
		/// <summary>
		/// Adds the widest label width on the side the labels are drawn, then the whole depth
		/// extent on the side deltaX points to. A negative deltaX adds to left through the
		/// subtraction.
		/// </summary>
		private void ExpandHorizontalMargins()
		{
			float num = 0f;
			if (this.HasDepthLabels())
			{
				num = this.GetMaxLabelWidth();
			}
			if (this.IsFrontFacing())
			{
				this.right += num;
			}
			else
			{
				this.left += num;
			}
			if (this.deltaX > 0f)
			{
				this.right += this.deltaX * (float)this.GetCategoryCount();
				return;
			}
			this.left -= this.deltaX * (float)this.GetCategoryCount();
		}
		/// <summary>
		/// Exact reverse of ExpandHorizontalMargins. It gives back the same amounts only while
		/// deltaX is unchanged, and the cached label width keeps the label part constant.
		/// </summary>
		private void ShrinkHorizontalMargins()
		{
			float num = 0f;
			if (this.HasDepthLabels())
			{
				num = this.GetMaxLabelWidth();
			}
			if (this.IsFrontFacing())
			{
				this.right -= num;
			}
			else
			{
				this.left -= num;
			}
			if (this.deltaX > 0f)
			{
				this.right -= this.deltaX * (float)this.GetCategoryCount();
				return;
			}
			this.left += this.deltaX * (float)this.GetCategoryCount();
		}
		/// <summary>
		/// Adds the vertical depth extent to top when deltaY is positive, otherwise to bottom; a
		/// zero deltaY adds nothing.
		/// </summary>
		private void ExpandVerticalMargins()
		{
			if (this.deltaY > 0f)
			{
				this.top += this.deltaY * (float)this.GetCategoryCount();
				return;
			}
			this.bottom -= this.deltaY * (float)this.GetCategoryCount();
		}
		/// <summary>
		/// Raises each margin to at least the depth extent on the side depth moves toward, or to
		/// label space on the other side. With a delta of exactly zero, both opposite sides take
		/// the zero-extent branch.
		/// </summary>
		private void EnsureMinimumMargins()
		{
			this.left = Math.Max(this.left, this.GetMinLeftMargin());
			this.right = Math.Max(this.right, this.GetMinRightMargin());
			this.top = Math.Max(this.top, this.GetMinTopMargin());
			this.bottom = Math.Max(this.bottom, this.GetMinBottomMargin());
		}
		/// <summary>
		/// Builds a four-point polygon and styles it with the wall options (the default options
		/// when isWall is false). It adds the shape to the context, and returns it so the caller
		/// can shade it; every call in this class passes true.
		/// </summary>
		private ChartShape CreateWall(PointF p1, PointF p2, PointF p3, PointF p4, AxisGuide outline, ShapeStyle style, bool isWall)
		{
			ChartShape shape = ChartShape.CreatePolygon(new PointF[]
			{
				p1,
				p2,
				p3,
				p4
			}, true);
			if (isWall)
			{
				ChartMath.ApplyStyle(shape, outline, style, this.context.GetSettings().GetWallOptions(), 0);
			}
			else
			{
				ChartMath.ApplyStyle(shape, outline, style, this.context.GetSettings().GetDefaultOptions(), 0);
			}
			this.context.GetShapes().Add(shape);
			return shape;
		}
		/// <summary>
		/// Places the series-name label beside the depth step. Facing front, it starts the label
		/// offset past the point; otherwise it shifts the label left by its width plus that offset,
		/// so it ends there. It centres the label vertically on the point.
		/// </summary>
		private void DrawDepthLabel(int index, PointF start, PointF end)
		{
			if (!this.HasDepthLabels())
			{
				return;
			}
			if (index < 0 || index >= this.chartGroup.GetSeries().Count)
			{
				return;
			}
			LabelItem labelItem = this.CreateLabel((SeriesItem)this.chartGroup.GetSeries()[index]);
			float offset;
			if (this.IsFrontFacing())
			{
				offset = this.GetAxis().GetLabelOffset();
			}
			else
			{
				offset = -(labelItem.GetBounds().Width + this.GetAxis().GetLabelOffset());
			}
			PointF position;
			// With a secondary axis the label sits at the start tick; otherwise it sits at the
			// midpoint between the two ticks.
			if (this.HasSecondaryAxis())
			{
				position = new PointF(start.X + offset, start.Y);
			}
			else
			{
				position = new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);
			}
			PointOffset labelOffset = labelItem.GetShape().GetOffset();
			float x = position.X;
			float y = position.Y;
			RectangleF rectangleF = labelItem.GetBounds();
			labelOffset.Set(x, y - rectangleF.Height / 2f);
			this.context.GetShapes().Add(labelItem.GetShape());
		}
		/// <summary>
		/// Builds a label for each series to measure it, and returns 0 when the group has no
		/// series.
		/// </summary>
		private float MeasureMaxLabelWidth()
		{
			float num = 0f;
			foreach (SeriesItem current in this.chartGroup.GetSeries())
			{
				LabelItem labelItem = this.CreateLabel(current);
				num = Math.Max(num, labelItem.GetBounds().Width);
			}
			return num;
		}
		private LabelItem CreateLabel(SeriesItem series)
		{
			TextFormat textFormat = ChartMath.CreateTextFormat(series.GetName());
			return LabelItem.Create(textFormat, this.GetAxis().GetTextProperties(), this.GetAxis().GetShapeProperties(), this.context.GetSettings().GetTheme().GetFontScheme(), this.context.GetSettings().GetTheme().GetColorScheme(), this.context.GetGraphics(), this.context, this.context.GetSettings().GetTextOptions(), false);
		}
		internal float GetDeltaX()
		{
			return this.deltaX;
		}
		internal float GetDeltaY()
		{
			return this.deltaY;
		}
		/// <summary>
		/// Finds the axis whose id matches the group's AxIdZ attribute; callers check the result
		/// for null.
		/// </summary>
		internal AxisData GetAxis()
		{
			return this.chart.GetAxes().FindById((int)this.chartGroup.GetAttributes().GetValue(DmlChartAttrs.AxIdZ));
		}
		private PointOffset GetDepthOffset()
		{
			if (PointOffset.AreEqual(this.depthOffset, null))
			{
				this.depthOffset = new PointOffset();
				this.depthOffset.Set(this.deltaX * (float)this.GetCategoryCount(), -this.deltaY * (float)this.GetCategoryCount());
			}
			return this.depthOffset;
		}
		/// <summary>
		/// Falls back to 1 when there is no depth axis, so the depth still spans one step.
		/// </summary>
		protected virtual int GetCategoryCount()
		{
			if (this.GetAxis() == null)
			{
				return 1;
			}
			return this.chartGroup.GetSeries().Count;
		}
		protected virtual bool HasSecondaryAxis()
		{
			return false;
		}
		/// <summary>
		/// By default this is the model's X rotation; a negative value turns off the depth labels
		/// and tick marks.
		/// </summary>
		protected virtual int GetStartIndex()
		{
			return this.GetChartModel().GetRotationX();
		}
		/// <summary>
		/// By default this is the model's Y rotation; it drives deltaX and which side faces front.
		/// </summary>
		protected virtual int GetSeriesCount()
		{
			return this.GetChartModel().GetRotationY();
		}
		protected ChartModel GetChartModel()
		{
			return this.chart.GetModel();
		}
		/// <summary>
		/// Limits one step's vertical shift so that the whole depth uses at most three quarters of
		/// the plot height. For example, height 200 and 4 categories give 37.5.
		/// </summary>
		private float GetMaxDepthStep()
		{
			return this.GetPlotHeight() * 3f / 4f / (float)this.GetCategoryCount();
		}
		/// <summary>
		/// When the depth goes left (or there is none) the left margin must hold its extent;
		/// otherwise the left side needs the horizontal label space.
		/// </summary>
		private float GetMinLeftMargin()
		{
			if (this.deltaX <= 0f)
			{
				return Math.Abs(this.deltaX * (float)this.GetCategoryCount());
			}
			return this.GetHorizontalLabelSpace();
		}
		private float GetMinRightMargin()
		{
			if (this.deltaX >= 0f)
			{
				return Math.Abs(this.deltaX * (float)this.GetCategoryCount());
			}
			return this.GetHorizontalLabelSpace();
		}
		private float GetMinTopMargin()
		{
			if (this.deltaY >= 0f)
			{
				return Math.Abs(this.deltaY * (float)this.GetCategoryCount());
			}
			return this.GetVerticalLabelSpace();
		}
		private float GetMinBottomMargin()
		{
			if (this.deltaY <= 0f)
			{
				return Math.Abs(this.deltaY * (float)this.GetCategoryCount());
			}
			return this.GetVerticalLabelSpace();
		}
		private LineStyle GetFloor()
		{
			return this.chart.GetFloor();
		}
		private LineStyle GetBackWall()
		{
			return this.chart.GetBackWall();
		}
		private LineStyle GetSideWall()
		{
			return this.chart.GetSideWall();
		}
		private bool IsFrontFacing()
		{
			return this.GetSeriesCount() < 180;
		}
		private float GetMaxLabelWidth()
		{
			if (!this.maxLabelWidthMeasured)
			{
				this.maxLabelWidth = this.MeasureMaxLabelWidth();
				this.maxLabelWidthMeasured = true;
			}
			return this.maxLabelWidth;
		}
		private bool HasDepthLabels()
		{
			if (this.GetStartIndex() >= 0)
			{
				return this.GetAxis() != null && !this.GetAxis().IsLabelsHidden() && !this.GetAxis().IsDeleted();
			}
			return false;
		}
		/// <summary>
		/// The interval depends on the vertical step and the axis text properties; DrawTickMarks
		/// labels only steps that are multiples of it.
		/// </summary>
		private int GetLabelInterval()
		{
			return ChartMath.ComputeLabelInterval(this.deltaY, this.GetAxis().GetTextProperties(), this.context);
		}
	}
}
