/*
 * Lays out and draws a two-axis Cartesian chart plane. ValueToPoint turns a value pair into a page
 * point: it scales each value by the plot size over the axis span, flips it for reversed axes and
 * shifts it by the left and top margins kol and koo. ComputeLayout sets those margins from
 * measured tick-label sizes, shrinks them where an axis crosses inside the plot, then clamps them
 * to minimum padding. The overridden draw methods read the same margins for axis lines, gridlines,
 * ticks and labels. Label sizes are measured once and cached.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
	internal class CartesianPlaneRenderer : ChartPlaneBase
	{
		/// <summary>
		/// Both caches start empty so the first read of each label-size property measures the
		/// labels.
		/// </summary>
		internal CartesianPlaneRenderer(sprὑ parent, sprὑ graphicFrame, ChartPlaneInfo chartData, RectangleF bounds, bool threeD) : base(parent, graphicFrame, chartData, bounds)
		{
			this.cachedHorizontalLabelSize = SizeF.Empty;
			this.cachedVerticalLabelSize = SizeF.Empty;
			this.ᜂ(threeD);
		}

		public override DmlChartPlaneType PlaneType
		{
			get
			{
				return DmlChartPlaneType.Cartesian;
			}
		}

		/// <summary>
		/// Page units per axis unit, e.g. ᜤ() = 200 over a span of 4 gives 50; a zero span yields
		/// float infinity rather than an exception.
		/// </summary>
		private float VerticalUnitSize
		{
			get
			{
				return this.ᜤ() / (float)this.kof.gpj();
			}
		}

		private float HorizontalUnitSize
		{
			get
			{
				return this.ᜢ() / (float)this.kny.gpj();
			}
		}

		/// <summary>
		/// Axis units between the crossing value ᜆ() and the end that is nearer the page edge. With
		/// ᜋ() = 0, gpk() = 10 and ᜆ() = 3, this gives 3, or 7 when gpm() marks the axis as
		/// reversed, as in ValueToPoint.
		/// </summary>
		private float VerticalCrossDistance
		{
			get
			{
				float num;
				if (this.kof.gpm())
				{
					num = this.kof.gpk() - this.kof.ᜆ();
				}
				else
				{
					num = this.kof.ᜆ() - this.kof.ᜋ();
				}
				return Math.Abs(num);
			}
		}

		private float VerticalRemainingDistance
		{
			get
			{
				return (float)this.kof.gpj() - this.VerticalCrossDistance;
			}
		}

		private float HorizontalCrossDistance
		{
			get
			{
				float num;
				if (this.kny.gpm())
				{
					num = this.kny.gpk() - this.kny.ᜆ();
				}
				else
				{
					num = this.kny.ᜆ() - this.kny.ᜋ();
				}
				return Math.Abs(num);
			}
		}

		private float HorizontalRemainingDistance
		{
			get
			{
				return (float)this.kny.gpj() - this.HorizontalCrossDistance;
			}
		}

		/// <summary>
		/// Labels rotate when the widest one exceeds the room of one label step, e.g. spacing 20
		/// with interval 2 gives 40, so a 50-wide label rotates.
		/// </summary>
		private bool HorizontalLabelsRotated
		{
			get
			{
				return this.MaxHorizontalLabelWidth > this.HorizontalTickSpacing * (float)this.HorizontalLabelInterval;
			}
		}

		private float MaxVerticalLabelWidth
		{
			get
			{
				return this.VerticalLabelSize.Width;
			}
		}

		private float MaxHorizontalLabelWidth
		{
			get
			{
				return this.HorizontalLabelSize.Width;
			}
		}

		/// <summary>
		/// A rotated label's height is its 45-degree projection rather than its box height.
		/// </summary>
		private float HorizontalLabelHeight
		{
			get
			{
				return this.HorizontalLabelsRotated ? RotatedExtent(this.HorizontalLabelSize) : this.HorizontalLabelSize.Height;
			}
		}

		/// <summary>
		/// Plot height over the gaps between ticks, so five ticks give four gaps; a single tick
		/// divides by zero.
		/// </summary>
		private float VerticalTickSpacing
		{
			get
			{
				return this.ᜤ() / (float)(this.kof.gpi().Length - 1);
			}
		}

		/// <summary>
		/// DrawVerticalTicks labels a tick only when its index modulo this value is zero.
		/// </summary>
		private int VerticalLabelInterval
		{
			get
			{
				return spr៉.ᜀ(this.VerticalTickSpacing, this.kof.gpg(), this.koa);
			}
		}

		private float HorizontalTickSpacing
		{
			get
			{
				return this.ᜢ() / (float)(this.kny.gpi().Length - 1);
			}
		}

		private int HorizontalLabelInterval
		{
			get
			{
				return spr៉.ᜀ(this.HorizontalTickSpacing, this.kny.gpg(), this.koa);
			}
		}

		/// <summary>
		/// When ᜪ() is true, points and labels move half a tick step so they sit midway between
		/// ticks.
		/// </summary>
		private float HorizontalCategoryOffset
		{
			get
			{
				return this.kny.ᜪ() ? (this.HorizontalTickSpacing / 2f) : 0f;
			}
		}

		private float VerticalCategoryOffset
		{
			get
			{
				return this.kof.ᜪ() ? (this.VerticalTickSpacing / 2f) : 0f;
			}
		}

		/// <summary>
		/// SizeF.IsEmpty is true only for a 0×0 size, so a measurement that comes out empty is
		/// repeated on every read.
		/// </summary>
		private SizeF HorizontalLabelSize
		{
			get
			{
				if (this.cachedHorizontalLabelSize.IsEmpty)
				{
					this.cachedHorizontalLabelSize = this.MeasureLabels(this.kny.gpi(), this.kny);
				}
				return this.cachedHorizontalLabelSize;
			}
		}

		private SizeF VerticalLabelSize
		{
			get
			{
				if (this.cachedVerticalLabelSize.IsEmpty)
				{
					this.cachedVerticalLabelSize = this.MeasureLabels(this.kof.gpi(), this.kof);
				}
				return this.cachedVerticalLabelSize;
			}
		}

		public override PointF OriginPoint()
		{
			return this.ValueToPoint(this.kny.ᜆ(), this.kof.ᜆ());
		}

		/// <summary>
		/// kog decides which argument is the horizontal value. The category offsets are added to X
		/// and subtracted from Y because page Y grows downward.
		/// </summary>
		public override PointF ToPlanePoint(float first, float second)
		{
			float num;
			float num2;
			if (this.kog)
			{
				num = first;
			}
			else
			{
				num = second;
			}
			if (this.kog)
			{
				num2 = second;
			}
			else
			{
				num2 = first;
			}
			PointF pointF = this.ValueToPoint(num, num2);
			return new PointF(pointF.X + this.HorizontalCategoryOffset, pointF.Y - this.VerticalCategoryOffset);
		}

		/// <summary>
		/// Values are first made relative to each axis minimum ᜋ(). Example: minimum 0, span 10,
		/// width 200, value 3 gives 60 before kol is added, or 140 if the axis is reversed.
		/// </summary>
		private PointF ValueToPoint(float xValue, float yValue)
		{
			xValue -= this.kny.ᜋ();
			yValue -= this.kof.ᜋ();
			float x = this.kny.gpm() ? (this.ᜢ() - xValue * this.HorizontalUnitSize) : (xValue * this.HorizontalUnitSize);
			x += this.kol;
			// An unreversed vertical axis measures up from the bottom, so larger values appear
			// higher on the page.
			float y = this.kof.gpm() ? (yValue * this.VerticalUnitSize) : (this.ᜤ() - yValue * this.VerticalUnitSize);
			y += this.koo;
			return new PointF(x, y);
		}

		/// <summary>
		/// Only gridlines are drawn, each running from kof.ᜋ() to kof.gpk(). Minor lines come
		/// first, so major lines are painted over them.
		/// </summary>
		protected override void DrawHorizontalAxis()
		{
			PointF pointF = this.ValueToPoint(this.kny.ᜆ(), this.kof.ᜋ());
			PointF pointF2 = this.ValueToPoint(this.kny.ᜆ(), this.kof.gpk());
			if (this.kny.ᜩ() != null)
			{
				this.DrawGridLines(this.kny, pointF, pointF2, true, false);
			}
			if (this.kny.gpb() != null)
			{
				this.DrawGridLines(this.kny, pointF, pointF2, true, true);
			}
		}

		protected override void DrawVerticalAxis()
		{
			PointF pointF = this.ValueToPoint(this.kny.ᜋ(), this.kof.ᜆ());
			PointF pointF2 = this.ValueToPoint(this.kny.gpk(), this.kof.ᜆ());
			if (this.kof.ᜩ() != null)
			{
				this.DrawGridLines(this.kof, pointF, pointF2, false, false);
			}
			if (this.kof.gpb() != null)
			{
				this.DrawGridLines(this.kof, pointF, pointF2, false, true);
			}
		}

		/// <summary>
		/// Major lines use gpi() ticks with gpb() styling, minor lines use ᜥ() with ᜩ(). Each line
		/// takes one coordinate from the tick and the other from start or end.
		/// </summary>
		private void DrawGridLines(sprὑ axis, PointF start, PointF end, bool verticalLines, bool major)
		{
			sprṝ[] array;
			if (major)
			{
				array = axis.gpi();
			}
			else
			{
				array = axis.ᜥ();
			}
			sprṣ graphicProperties;
			if (major)
			{
				graphicProperties = axis.gpb();
			}
			else
			{
				graphicProperties = axis.ᜩ();
			}
			for (int i = 0; i < array.Length; i++)
			{
				sprṝ tick = array[i];
				PointF tickPoint = this.ValueToPoint(tick.ᜀ(), tick.ᜀ());
				PointF lineStart;
				if (verticalLines)
				{
					lineStart = new PointF(tickPoint.X, start.Y);
				}
				else
				{
					lineStart = new PointF(start.X, tickPoint.Y);
				}
				PointF lineEnd;
				if (verticalLines)
				{
					lineEnd = new PointF(tickPoint.X, end.Y);
				}
				else
				{
					lineEnd = new PointF(end.X, tickPoint.Y);
				}
				this.ᜀ(lineStart, lineEnd, graphicProperties, major);
			}
		}

		/// <summary>
		/// Draws the axis line at the vertical crossing value, then a tick of length knz, upward
		/// when the axis sits at the top. A label follows every HorizontalLabelInterval-th tick
		/// from index 0, e.g. interval 3 labels ticks 0, 3, 6.
		/// </summary>
		protected override void DrawHorizontalTicks()
		{
			PointF pointF = this.ValueToPoint(this.kny.ᜋ(), this.kof.ᜆ());
			PointF pointF2 = this.ValueToPoint(this.kny.gpk(), this.kof.ᜆ());
			this.ᜀ(pointF, pointF2, this.kny.ᜊ());
			int num = 0;
			while (num < this.kny.gpi().Length)
			{
				sprṝ tickLabelInfo = this.kny.gpi()[num];
				PointF point = this.ValueToPoint(tickLabelInfo.ᜀ(), this.kof.ᜆ());
				PointF pointF3 = new PointF(point.X, (this.kny.ᜬ() == AxisPosition.Top) ? (point.Y - this.knz) : (point.Y + this.knz));
				this.ᜀ(pointF3, point, this.kny.ᜊ());
				if (num % this.HorizontalLabelInterval == 0)
				{
					this.ᜁ(tickLabelInfo, false);
				}
				num++;
			}
		}

		/// <summary>
		/// Mirrors DrawHorizontalTicks, using koh for tick length and pointing left when the axis
		/// is on the left.
		/// </summary>
		protected override void DrawVerticalTicks()
		{
			PointF pointF = this.ValueToPoint(this.kny.ᜆ(), this.kof.ᜋ());
			PointF pointF2 = this.ValueToPoint(this.kny.ᜆ(), this.kof.gpk());
			this.ᜀ(pointF, pointF2, this.kof.ᜊ());
			int num = 0;
			while (num < this.kof.gpi().Length)
			{
				sprṝ tickLabelInfo = this.kof.gpi()[num];
				PointF point = this.ValueToPoint(this.kny.ᜆ(), tickLabelInfo.ᜀ());
				PointF pointF3 = new PointF((this.kof.ᜬ() == AxisPosition.Left) ? (point.X - this.koh) : (point.X + this.koh), point.Y);
				this.ᜀ(pointF3, point, this.kof.ᜊ());
				if (num % this.VerticalLabelInterval == 0)
				{
					this.ᜁ(tickLabelInfo, true);
				}
				num++;
			}
		}

		/// <summary>
		/// The anchor is the tick value on its own axis and the other axis's ᜐ() value. Vertical
		/// labels are centered on the tick and sit left of it by width plus koc when ᜮ() is true,
		/// else right by koc. Horizontal labels sit below by kob or above by height plus kob;
		/// centered unless rotated.
		/// </summary>
		protected override void DrawSeriesLabels(sprṝ tickLabel, bool verticalAxis)
		{
			float num;
			if (verticalAxis)
			{
				num = this.kny.ᜐ();
			}
			else
			{
				num = tickLabel.ᜀ();
			}
			float num2;
			if (verticalAxis)
			{
				num2 = tickLabel.ᜀ();
			}
			else
			{
				num2 = this.kof.ᜐ();
			}
			sprὑ axis;
			if (verticalAxis)
			{
				axis = this.kof;
			}
			else
			{
				axis = this.kny;
			}
			PointF pointF = this.ValueToPoint(num, num2);
			ShapeBounds shapeBounds = tickLabel.ᜀ(this.koa.ᜆ(), axis.gpg(), axis.ᜊ(), this.koa);
			float num3 = pointF.Y;
			float num4 = pointF.X;
			if (verticalAxis)
			{
				num3 += -this.VerticalCategoryOffset - shapeBounds.ᜁ().Height / 2f;
				num4 += axis.ᜮ() ? (-(shapeBounds.ᜁ().Width + this.koc)) : this.koc;
			}
			else
			{
				num3 += axis.ᜮ() ? this.kob : (-(shapeBounds.ᜁ().Height + this.kob));
				if (this.HorizontalLabelsRotated)
				{
					num4 += axis.ᜮ() ? (this.HorizontalCategoryOffset - shapeBounds.ᜁ().Width) : this.HorizontalCategoryOffset;
				}
				else
				{
					num4 += this.HorizontalCategoryOffset - shapeBounds.ᜁ().Width / 2f;
				}
			}
			PointF pointF2 = new PointF(num4, num3);
			shapeBounds.ᜀ().ᜀ().ᜀ(pointF2.X, pointF2.Y);
			spr᪼ spr᪼ = new spr᪼();
			spr᪼.ᜁ(shapeBounds.ᜀ());
			// Rotated labels turn -45 degrees about their top-right corner when ᜮ() is true, else
			// their bottom-left, keeping the corner near the tick fixed.
			if (!verticalAxis && this.HorizontalLabelsRotated)
			{
				float pivotX = axis.ᜮ() ? (pointF2.X + shapeBounds.ᜁ().Width) : pointF2.X;
				float pivotY = axis.ᜮ() ? pointF2.Y : (pointF2.Y + shapeBounds.ᜁ().Height);
				spr᪼.ᜀ(new TextRotation());
				spr᪼.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
			}
			this.koa.ᜄ().ᜁ(spr᪼);
		}

		/// <summary>
		/// Tick step on the axis chosen by kog, divided by count plus the gap as a fraction, e.g.
		/// 60 / (2 + 1.5) ≈ 17.14.
		/// </summary>
		internal float ComputeAxisScale(int count, int gapPercent)
		{
			float num;
			if (this.kog)
			{
				num = this.HorizontalTickSpacing;
			}
			else
			{
				num = this.VerticalTickSpacing;
			}
			return num / ((float)count + (float)gapPercent / 100f);
		}

		/// <summary>
		/// Order matters: crossing adjustment reads the margins the first two steps set, then
		/// clamps them.
		/// </summary>
		protected override void ComputeLayout()
		{
			this.ComputeHorizontalMargins();
			this.ComputeVerticalMargins();
			this.AdjustForCrossingAxes();
		}

		/// <summary>
		/// Only axes whose gpl() is true are refitted, on the side where their labels sit.
		/// </summary>
		private void AdjustForCrossingAxes()
		{
			if (this.kny.gpl())
			{
				if (this.kny.ᜮ())
				{
					this.kok = FitMargin(this.kok, this.koi.Height, this.VerticalCrossDistance, (float)this.kof.gpj(), this.koe);
				}
				else
				{
					this.koo = FitMargin(this.koo, this.koi.Height, this.VerticalRemainingDistance, (float)this.kof.gpj(), this.koe);
				}
			}
			if (this.kof.gpl())
			{
				if (this.kof.ᜮ())
				{
					this.kol = FitMargin(this.kol, this.koi.Width, this.HorizontalCrossDistance, (float)this.kny.gpj(), this.GetLabelOverhang(true));
				}
				else
				{
					this.kon = FitMargin(this.kon, this.koi.Width, this.HorizontalRemainingDistance, (float)this.kny.gpj(), this.GetLabelOverhang(false));
				}
			}
			this.ClampMargins();
		}

		/// <summary>
		/// Left and right margins never fall below kod, top and bottom never below koe, so
		/// FitMargin padding is a floor.
		/// </summary>
		private void ClampMargins()
		{
			this.kol = Math.Max(this.kol, this.kod);
			this.kon = Math.Max(this.kon, this.kod);
			this.koo = Math.Max(this.koo, this.koe);
			this.kok = Math.Max(this.kok, this.koe);
		}

		/// <summary>
		/// Compares the margin's share of the container with the axis part's share of the span.
		/// Margin 80 of 400 (0.2) against 1 of 10 (0.1) gives 0.9 × 80 = 72; margin 40 (0.1)
		/// against 3 of 10 (0.3) returns padding.
		/// </summary>
		private static float FitMargin(float chartSize, float containerSize, float axisSize, float totalCategories, float padding)
		{
			float num = chartSize / containerSize;
			float num2 = axisSize / totalCategories;
			if (num > num2)
			{
				return (1f - num2) * chartSize;
			}
			return padding;
		}

		/// <summary>
		/// Skipped when kny.goz() or kny.ᜄ() is true, leaving the top and bottom margins as they
		/// were. Otherwise the label band goes on the side ᜮ() selects and koe on the other.
		/// </summary>
		private void ComputeVerticalMargins()
		{
			if (!this.kny.goz() && !this.kny.ᜄ())
			{
				float num = this.HorizontalLabelHeight + this.kob;
				this.koo = (this.kny.ᜮ() ? this.koe : num);
				this.kok = (this.kny.ᜮ() ? num : this.koe);
			}
		}

		/// <summary>
		/// After sizing the sides for vertical labels, both side margins grow until they cover the
		/// end horizontal labels' overhangs, which are re-read after each change.
		/// </summary>
		private void ComputeHorizontalMargins()
		{
			if (!this.kof.goz() && !this.kof.ᜄ())
			{
				float num = this.MaxVerticalLabelWidth + this.koc;
				this.kol = (this.kof.ᜮ() ? num : this.kod);
				this.kon = (this.kof.ᜮ() ? this.kod : num);
			}
			float num2 = this.GetLabelOverhang(true);
			float num3 = this.GetLabelOverhang(false);
			while (this.kol < num2 || this.kon < num3)
			{
				this.kol = Math.Max(this.kol, num2);
				this.kon = Math.Max(this.kon, num3);
				num2 = this.GetLabelOverhang(true);
				num3 = this.GetLabelOverhang(false);
			}
		}

		/// <summary>
		/// Returns 0 when horizontal labels are hidden, using the same test as
		/// ComputeVerticalMargins. On a reversed axis the left side shows the last label. A rotated
		/// label overhangs only toward the side matching ᜮ(); an unrotated, tick-centered label
		/// overhangs by half its width.
		/// </summary>
		private float GetLabelOverhang(bool leadingSide)
		{
			if (this.kny.goz() || this.kny.ᜄ())
			{
				return 0f;
			}
			bool fromStart = leadingSide ? (!this.kny.gpm()) : this.kny.gpm();
			SizeF sizeF = this.GetEdgeLabelSize(fromStart);
			if (this.HorizontalLabelsRotated)
			{
				float num = RotatedExtent(sizeF);
				if (this.kny.ᜮ() != leadingSide)
				{
					return 0f;
				}
				if (this.kny.ᜪ())
				{
					return num - this.HorizontalTickSpacing / 2f;
				}
				return num;
			}
			if (this.kny.ᜪ())
			{
				return 0f;
			}
			return sizeF.Width / 2f;
		}

		/// <summary>
		/// Starts at the first or last tick label and steps inward past labels whose ᜈ() is zero.
		/// </summary>
		private SizeF GetEdgeLabelSize(bool fromStart)
		{
			int i = fromStart ? 0 : (this.kny.gpi().Length - 1);
			sprṝ label = this.kny.gpi()[i];
			if (fromStart)
			{
				while ((int)label.ᜈ() == 0 && i < this.kny.gpi().Length)
				{
					label = this.kny.gpi()[i++];
				}
			}
			else
			{
				while ((int)label.ᜈ() == 0 && i >= 0)
				{
					label = this.kny.gpi()[i--];
				}
			}
			ShapeBounds shapeBounds = label.ᜀ(this.koa.ᜆ(), this.kny.gpg(), this.kny.ᜊ(), this.koa);
			RectangleF rectangleF = shapeBounds.ᜁ();
			return rectangleF.Size;
		}

		/// <summary>
		/// Width and height maxima are taken separately, so they may come from different labels; an
		/// empty array gives 0×0, which the cache treats as unmeasured.
		/// </summary>
		private SizeF MeasureLabels(sprṝ[] labels, sprὑ axis)
		{
			float num = 0f;
			float num2 = 0f;
			for (int i = 0; i < labels.Length; i++)
			{
				ShapeBounds shapeBounds = labels[i].ᜀ(this.koa.ᜆ(), axis.gpg(), axis.ᜊ(), this.koa);
				num = Math.Max(num, shapeBounds.ᜁ().Width);
				num2 = Math.Max(num2, shapeBounds.ᜁ().Height);
			}
			return new SizeF(num, num2);
		}

		/// <summary>
		/// Extent of a box turned 45 degrees: w/√2 + h/√2, e.g. 40×10 gives about 28.28 + 7.07 =
		/// 35.36.
		/// </summary>
		private static float RotatedExtent(SizeF size)
		{
			float num = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
			float num2 = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
			return num + num2;
		}

		private SizeF cachedHorizontalLabelSize;

		private SizeF cachedVerticalLabelSize;
	}
}
