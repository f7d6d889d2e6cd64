internal partial class CartesianChartPlane : sprḯ
	{
		/// <summary>
		/// Both label-size caches start as SizeF.Empty, which the label-size getters treat as "not
		/// measured yet", so the first request measures the tick labels; the reset happens before ᜂ
		/// is called with layoutFlag.
		/// </summary>
		internal CartesianChartPlane(ChartAxis horizontalAxis, ChartAxis verticalAxis, sprᤠ owner, System.Drawing.RectangleF bounds, bool layoutFlag) : base(horizontalAxis, verticalAxis, owner, bounds)
		{
			horizontalLabelSize = System.Drawing.SizeF.Empty;
			verticalLabelSize = System.Drawing.SizeF.Empty;
			ᜂ(layoutFlag);
		}
		public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
		}
		/// <summary>
		/// MapToPlane multiplies a vertical value's distance from ᜋ() by this ratio; for example,
		/// ᜤ() of 200 over gcl() of 50 gives 4 plane units per axis unit.
		/// </summary>
		private float GetVerticalScale()
		{
			return ᜤ() / VerticalAxis.gcl();
		}
		private float GetHorizontalScale()
		{
			return ᜢ() / HorizontalAxis.gcl();
		}
		/// <summary>
		/// When gco() is true this is the distance from ᜆ() to gcm(), otherwise from ᜋ() to ᜆ();
		/// with ᜋ=0, ᜆ=20 and gcm=100 that is 80 or 20, and the remaining span for gcl()=100 is
		/// then 20 or 80.
		/// </summary>
		private float GetVerticalCrossingSpan()
		{
			return System.Math.Abs(VerticalAxis.gco() ? VerticalAxis.gcm() - VerticalAxis.ᜆ() : VerticalAxis.ᜆ() - VerticalAxis.ᜋ());
		}
		private float GetVerticalRemainingSpan()
		{
			return VerticalAxis.gcl() - GetVerticalCrossingSpan();
		}
		private float GetHorizontalCrossingSpan()
		{
			return System.Math.Abs(HorizontalAxis.gco() ? HorizontalAxis.gcm() - HorizontalAxis.ᜆ() : HorizontalAxis.ᜆ() - HorizontalAxis.ᜋ());
		}
		private float GetHorizontalRemainingSpan()
		{
			return HorizontalAxis.gcl() - GetHorizontalCrossingSpan();
		}
		/// <summary>
		/// Labels are rotated when the widest label does not fit the room between labelled ticks;
		/// for example, width 60 against spacing 25 times interval 2 (50) rotates them.
		/// </summary>
		private bool AreHorizontalLabelsRotated()
		{
			return GetHorizontalLabelWidth() > GetHorizontalTickSpacing() * GetHorizontalLabelInterval();
		}
		private float GetVerticalLabelWidth()
		{
			return GetVerticalLabelSize().Width;
		}
		private float GetHorizontalLabelWidth()
		{
			return GetHorizontalLabelSize().Width;
		}
		/// <summary>
		/// Rotated labels take the vertical extent of a 45-degree box, so layout reserves more
		/// height than the plain label height.
		/// </summary>
		private float GetHorizontalLabelHeight()
		{
			if (!AreHorizontalLabelsRotated())
			{
				return GetHorizontalLabelSize().Height;
			}
			return GetRotatedHeight(GetHorizontalLabelSize());
		}
		private float GetVerticalTickSpacing()
		{
			// Spacing between tick marks; with n ticks there are n - 1 gaps, and a single tick
			// counts as one gap.
			return ᜤ() / System.Math.Max(VerticalAxis.gck().Length - 1, 1);
		}
		/// <summary>
		/// DrawVerticalTicks labels only ticks whose index is a multiple of this interval, which
		/// sprῸ.ᜀ derives from the tick spacing.
		/// </summary>
		private int GetVerticalLabelInterval()
		{
			return sprῸ.ᜀ(GetVerticalTickSpacing(), VerticalAxis.gci(), RenderContext);
		}
		private float GetHorizontalTickSpacing()
		{
			return ᜢ() / System.Math.Max(HorizontalAxis.gck().Length - 1, 1);
		}
		private int GetHorizontalLabelInterval()
		{
			return sprῸ.ᜀ(GetHorizontalTickSpacing(), HorizontalAxis.gci(), RenderContext);
		}
		/// <summary>
		/// When ᜪ() is true, points move by half a tick gap, so they land between tick marks rather
		/// than on them.
		/// </summary>
		private float GetHorizontalCenterOffset()
		{
			return (!HorizontalAxis.ᜪ()) ? 0f : (GetHorizontalTickSpacing() / 2f);
		}
		private float GetVerticalCenterOffset()
		{
			return (!VerticalAxis.ᜪ()) ? 0f : (GetVerticalTickSpacing() / 2f);
		}
		private System.Drawing.SizeF GetHorizontalLabelSize()
		{
			// A cached size that is still empty, including one measured as 0 by 0, is measured
			// again on every call.
			if (horizontalLabelSize.IsEmpty)
			{
				horizontalLabelSize = MeasureLabels(HorizontalAxis.gck(), HorizontalAxis);
			}
			return horizontalLabelSize;
		}
		private System.Drawing.SizeF GetVerticalLabelSize()
		{
			if (verticalLabelSize.IsEmpty)
			{
				verticalLabelSize = MeasureLabels(VerticalAxis.gck(), VerticalAxis);
			}
			return verticalLabelSize;
		}
		public override System.Drawing.PointF Origin()
		{
			// The origin is where both axes' ᜆ() values meet on the plane.
			return MapToPlane(HorizontalAxis.ᜆ(), VerticalAxis.ᜆ());
		}
		public override System.Drawing.PointF TransformPoint(float x, float y)
		{
			float planeX;
			float planeY;
			// When jvc is false, the axes swap, so the first argument is placed along the vertical
			// axis and the second along the horizontal one.
			if (jvc)
			{
				planeX = x;
				planeY = y;
			}
			else
			{
				planeY = x;
				planeX = y;
			}
			System.Drawing.PointF pointF = MapToPlane(planeX, planeY);
			// The center offset is added to X but subtracted from Y, because plane Y is measured
			// in the opposite direction from vertical values unless gco() flips it.
			return new System.Drawing.PointF(pointF.X + GetHorizontalCenterOffset(), pointF.Y - GetVerticalCenterOffset());
		}
		/// <summary>
		/// Values are shifted by each axis's ᜋ(), scaled, optionally mirrored, then offset by jvh
		/// and jvk; for example, with ᜋ=0, ᜢ()=400 and gcl()=100, x=25 gives 100, or 300 when gco()
		/// is true, before jvh is added.
		/// </summary>
		private System.Drawing.PointF MapToPlane(float x, float y)
		{
			x -= HorizontalAxis.ᜋ();
			y -= VerticalAxis.ᜋ();
			float planeX = (HorizontalAxis.gco() ? (ᜢ() - x * GetHorizontalScale()) : (x * GetHorizontalScale()));
			planeX += jvh;
			// Unlike the horizontal axis, the vertical axis is mirrored by default: with ᜤ()=200
			// and scale 4, y=10 gives 160, or 40 when gco() is true.
			float planeY = (VerticalAxis.gco() ? (y * GetVerticalScale()) : (ᜤ() - y * GetVerticalScale()));
			planeY += jvk;
			return new System.Drawing.PointF(planeX, planeY);
		}
		protected override void DrawHorizontalGridLines()
		{
			// The line runs across the full vertical range at the horizontal ᜆ(); DrawGridLines
			// keeps only its Y ends and takes X from each tick.
			System.Drawing.PointF lineStart = MapToPlane(HorizontalAxis.ᜆ(), VerticalAxis.ᜋ());
			System.Drawing.PointF lineEnd = MapToPlane(HorizontalAxis.ᜆ(), VerticalAxis.gcm());
			// Each grid set is drawn only when its style exists: ᜩ() goes with the ᜥ() ticks and
			// gcc() with the gck() ticks.
			if (HorizontalAxis.ᜩ() != null)
			{
				DrawGridLines(HorizontalAxis, lineStart, lineEnd, true, false);
			}
			if (HorizontalAxis.gcc() != null)
			{
				DrawGridLines(HorizontalAxis, lineStart, lineEnd, true, true);
			}
		}
		protected override void DrawVerticalGridLines()
		{
			System.Drawing.PointF lineStart = MapToPlane(HorizontalAxis.ᜋ(), VerticalAxis.ᜆ());
			System.Drawing.PointF lineEnd = MapToPlane(HorizontalAxis.gcm(), VerticalAxis.ᜆ());
			if (VerticalAxis.ᜩ() != null)
			{
				DrawGridLines(VerticalAxis, lineStart, lineEnd, false, false);
			}
			if (VerticalAxis.gcc() != null)
			{
				DrawGridLines(VerticalAxis, lineStart, lineEnd, false, true);
			}
		}
		/// <summary>
		/// The tick value is mapped as both coordinates, but only the component along this axis is
		/// used, so the other value has no effect on the line.
		/// </summary>
		private void DrawGridLines(ChartAxis axis, System.Drawing.PointF lineStart, System.Drawing.PointF lineEnd, bool verticalLines, bool secondary)
		{
			AxisTick[] ticks;
			sprỮ style;
			if (secondary)
			{
				ticks = axis.gck();
				style = axis.gcc();
			}
			else
			{
				ticks = axis.ᜥ();
				style = axis.ᜩ();
			}
			for (int i = 0; i < ticks.Length; i++)
			{
				AxisTick tick = ticks[i];
				System.Drawing.PointF tickPoint = MapToPlane(tick.ᜀ(), tick.ᜀ());
				System.Drawing.PointF start;
				System.Drawing.PointF end;
				if (verticalLines)
				{
					start = new System.Drawing.PointF(tickPoint.X, lineStart.Y);
					end = new System.Drawing.PointF(tickPoint.X, lineEnd.Y);
				}
				else
				{
					start = new System.Drawing.PointF(lineStart.X, tickPoint.Y);
					end = new System.Drawing.PointF(lineEnd.X, tickPoint.Y);
				}
				ᜀ(start, end, style, secondary);
			}
		}
		protected override void DrawHorizontalTicks()
		{
			// The axis line is drawn at the vertical axis's ᜆ() value, and each tick mark hangs
			// from it.
			System.Drawing.PointF axisStart = MapToPlane(HorizontalAxis.ᜋ(), VerticalAxis.ᜆ());
			System.Drawing.PointF axisEnd = MapToPlane(HorizontalAxis.gcm(), VerticalAxis.ᜆ());
			ᜀ(axisStart, axisEnd, HorizontalAxis.ᜊ());
			for (int i = 0; i < HorizontalAxis.gck().Length; i++)
			{
				AxisTick tick = HorizontalAxis.gck()[i];
				System.Drawing.PointF tickPoint = MapToPlane(tick.ᜀ(), VerticalAxis.ᜆ());
				// Tick marks extend juv upward for a Top axis and downward otherwise.
				float tickEndY = ((HorizontalAxis.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top) ? (tickPoint.Y - juv) : (tickPoint.Y + juv));
				System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickPoint.X, tickEndY);
				ᜀ(tickEnd, tickPoint, HorizontalAxis.ᜊ());
				if (i % GetHorizontalLabelInterval() == 0)
				{
					ᜁ(tick, false);
				}
			}
		}
		protected override void DrawVerticalTicks()
		{
			System.Drawing.PointF axisStart = MapToPlane(HorizontalAxis.ᜆ(), VerticalAxis.ᜋ());
			System.Drawing.PointF axisEnd = MapToPlane(HorizontalAxis.ᜆ(), VerticalAxis.gcm());
			ᜀ(axisStart, axisEnd, VerticalAxis.ᜊ());
			for (int i = 0; i < VerticalAxis.gck().Length; i++)
			{
				AxisTick tick = VerticalAxis.gck()[i];
				System.Drawing.PointF tickPoint = MapToPlane(HorizontalAxis.ᜆ(), tick.ᜀ());
				// Tick marks extend jvd leftward for a Left axis and rightward otherwise.
				float tickEndX = ((VerticalAxis.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left) ? (tickPoint.X - jvd) : (tickPoint.X + jvd));
				System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickEndX, tickPoint.Y);
				ᜀ(tickEnd, tickPoint, VerticalAxis.ᜊ());
				if (i % GetVerticalLabelInterval() == 0)
				{
					ᜁ(tick, true);
				}
			}
		}
		protected override void DrawAxisLabel(AxisTick tick, bool vertical)
		{
			// A vertical-axis label is anchored at the horizontal axis's ᜐ() value and the tick
			// value; a horizontal-axis label is anchored the other way round.
			float valueX = (vertical ? HorizontalAxis.ᜐ() : tick.ᜀ());
			float valueY = (vertical ? tick.ᜀ() : VerticalAxis.ᜐ());
			ChartAxis axis = (vertical ? VerticalAxis : HorizontalAxis);
			System.Drawing.PointF anchor = MapToPlane(valueX, valueY);
			TextElement label = tick.ᜀ(RenderContext.ᜆ(), axis.gci(), axis.ᜊ(), RenderContext);
			float y = anchor.Y;
			float x = anchor.X;
			if (vertical)
			{
				// Vertical labels are centred on the tick, go juy to the right, or, when ᜮ() is
				// true, sit a full width plus juy to the left.
				y += -GetVerticalCenterOffset() - label.ᜁ().Height / 2f;
				x += (!axis.ᜮ()) ? juy : (-(label.ᜁ().Width + juy));
			}
			else
			{
				// Horizontal labels sit a label height plus jux above the anchor unless ᜮ() is
				// true, in which case they start jux below it.
				y += (!axis.ᜮ()) ? (-(label.ᜁ().Height + jux)) : jux;
				if (!AreHorizontalLabelsRotated())
				{
					x += GetHorizontalCenterOffset() - label.ᜁ().Width / 2f;
				}
				else
				{
					x += (!axis.ᜮ()) ? GetHorizontalCenterOffset() : (GetHorizontalCenterOffset() - label.ᜁ().Width);
				}
			}
			System.Drawing.PointF position = new System.Drawing.PointF(x, y);
			// The position is written into the label before it is wrapped, so the rotation pivot
			// below can be computed from the same coordinates.
			label.ᜀ().ᜀ().ᜀ(position.X, position.Y);
			ElementStyle group = new ElementStyle();
			group.ᜁ((DrawingCommand)label.ᜀ());
			// The same rotation test drives margin layout, so reserved space and drawn labels
			// agree; the pivot is the corner nearest the axis.
			if (!vertical && AreHorizontalLabelsRotated())
			{
				float pivotX = (axis.ᜮ() ? (position.X + label.ᜁ().Width) : position.X);
				float pivotY = (axis.ᜮ() ? position.Y : (position.Y + label.ᜁ().Height));
				group.ᜀ(new RotationTransform());
				group.ᜀ().ᜀ(-45f, new System.Drawing.PointF(pivotX, pivotY));
			}
			RenderContext.ᜄ().ᜁ((DrawingCommand)group);
		}
		/// <summary>
		/// The tick spacing of the axis chosen by jvc is divided by a decimal built from two
		/// integers; for example, whole 2 and hundredths 50 give 2.5, so a spacing of 50 yields 20.
		/// </summary>
		internal float ComputeScaleFactor(int whole, int hundredths)
		{
			return ((jvc ? GetHorizontalTickSpacing() : GetVerticalTickSpacing()) / (whole + hundredths / 100f));
		}
		protected override void LayoutPlane()
		{
			// Vertical margins come first because they already take horizontal label overhang into
			// account; the crossing adjustment then reads margins set by both passes.
			LayoutVerticalAxisMargins();
			LayoutHorizontalAxisMargins();
			AdjustMarginsForCrossing();
		}
		private void AdjustMarginsForCrossing()
		{
			// When gcn() is true, the margin on the side chosen by ᜮ() is rescaled according to
			// how much of the other axis's range lies beyond the crossing point.
			if (HorizontalAxis.gcn())
			{
				if (!HorizontalAxis.ᜮ())
				{
					jvk = ComputeMarginAdjustment(jvk, jve.Height, GetVerticalRemainingSpan(), VerticalAxis.gcl(), jva);
				}
				else
				{
					jvg = ComputeMarginAdjustment(jvg, jve.Height, GetVerticalCrossingSpan(), VerticalAxis.gcl(), jva);
				}
			}
			if (VerticalAxis.gcn())
			{
				if (!VerticalAxis.ᜮ())
				{
					jvj = ComputeMarginAdjustment(jvj, jve.Width, GetHorizontalRemainingSpan(), HorizontalAxis.gcl(), GetHorizontalLabelOverhang(false));
				}
				else
				{
					jvh = ComputeMarginAdjustment(jvh, jve.Width, GetHorizontalCrossingSpan(), HorizontalAxis.gcl(), GetHorizontalLabelOverhang(true));
				}
			}
			EnsureMinimumMargins();
		}
		private void EnsureMinimumMargins()
		{
			// jvh and jvj never fall below juz, and jvk and jvg never fall below jva, whatever the
			// adjustments produced.
			jvh = System.Math.Max(jvh, juz);
			jvj = System.Math.Max(jvj, juz);
			jvk = System.Math.Max(jvk, jva);
			jvg = System.Math.Max(jvg, jva);
		}
		/// <summary>
		/// With margin 30 and extent 300 the ratio is 0.1; a span of 20 over 100 (0.2) returns the
		/// fallback, while a span of 5 (0.05) returns 0.95 × 30 = 28.5.
		/// </summary>
		private static float ComputeMarginAdjustment(float margin, float extent, float span, float range, float fallback)
		{
			float marginRatio = margin / extent;
			float spanRatio = span / range;
			return (!(marginRatio <= spanRatio)) ? ((1f - spanRatio) * margin) : fallback;
		}
		private void LayoutHorizontalAxisMargins()
		{
			// Label space is reserved only when both gca() and ᜄ() are false; otherwise the
			// margins stay as they are.
			if (!HorizontalAxis.gca() && !HorizontalAxis.ᜄ())
			{
				float labelSpace = GetHorizontalLabelHeight() + jux;
				jvk = ((!HorizontalAxis.ᜮ()) ? labelSpace : jva);
				jvg = ((!HorizontalAxis.ᜮ()) ? jva : labelSpace);
			}
		}
		private void LayoutVerticalAxisMargins()
		{
			if (!VerticalAxis.gca() && !VerticalAxis.ᜄ())
			{
				float labelSpace = GetVerticalLabelWidth() + juy;
				// The label side gets the label width plus juy, and the opposite side gets the
				// minimum juz.
				jvh = (VerticalAxis.ᜮ() ? labelSpace : juz);
				jvj = (VerticalAxis.ᜮ() ? juz : labelSpace);
			}
			float leftOverhang = GetHorizontalLabelOverhang(true);
			float rightOverhang = GetHorizontalLabelOverhang(false);
			// The overhangs are re-read after each raise, and the loop ends only when neither
			// margin is below its overhang; if the overhangs do not change, one pass suffices.
			while (jvh < leftOverhang || jvj < rightOverhang)
			{
				jvh = System.Math.Max(jvh, leftOverhang);
				jvj = System.Math.Max(jvj, rightOverhang);
				leftOverhang = GetHorizontalLabelOverhang(true);
				rightOverhang = GetHorizontalLabelOverhang(false);
			}
		}
		private float GetHorizontalLabelOverhang(bool leftSide)
		{
			if (HorizontalAxis.gca() || HorizontalAxis.ᜄ())
			{
				return 0f;
			}
			// gco() decides whether the first or the last labelled tick sits at the left edge.
			bool fromStart = (leftSide ? (!HorizontalAxis.gco()) : HorizontalAxis.gco());
			System.Drawing.SizeF sizeF = MeasureEdgeLabel(fromStart);
			if (!AreHorizontalLabelsRotated())
			{
				// Unrotated centred labels (ᜪ()) stay inside the plane; otherwise half of the edge
				// label sticks out.
				return HorizontalAxis.ᜪ() ? 0f : (sizeF.Width / 2f);
			}
			float overhang = GetRotatedHeight(sizeF);
			// Rotated labels hang out on only one side, the one matching ᜮ(), and a half-gap
			// centre offset absorbs part of that overhang.
			if (HorizontalAxis.ᜮ() != leftSide)
			{
				return 0f;
			}
			return HorizontalAxis.ᜪ() ? (overhang - GetHorizontalTickSpacing() / 2f) : overhang;
		}
		private System.Drawing.SizeF MeasureEdgeLabel(bool fromStart)
		{
			int index;
			AxisTick tick;
			// The search walks inward from the chosen end, past ticks whose ᜈ() is 0, to find the
			// edge label that is actually measured.
			if (fromStart)
			{
				index = 0;
				tick = HorizontalAxis.gck()[index];
				while (tick.ᜈ() == 0 && index < HorizontalAxis.gck().Length)
				{
					tick = HorizontalAxis.gck()[index++];
				}
			}
			else
			{
				index = HorizontalAxis.gck().Length - 1;
				tick = HorizontalAxis.gck()[index];
				while (tick.ᜈ() == 0 && index >= 0)
				{
					tick = HorizontalAxis.gck()[index--];
				}
			}
			TextElement label = tick.ᜀ(RenderContext.ᜆ(), HorizontalAxis.gci(), HorizontalAxis.ᜊ(), RenderContext);
			return label.ᜁ().Size;
		}
		/// <summary>
		/// Width and height are maxima taken separately, so they can come from different labels; an
		/// empty tick array yields 0 by 0.
		/// </summary>
		private System.Drawing.SizeF MeasureLabels(AxisTick[] ticks, ChartAxis axis)
		{
			float width = 0f;
			float height = 0f;
			for (int i = 0; i < ticks.Length; i++)
			{
				TextElement label = ticks[i].ᜀ(RenderContext.ᜆ(), axis.gci(), axis.ᜊ(), RenderContext);
				width = System.Math.Max(width, label.ᜁ().Width);
				height = System.Math.Max(height, label.ᜁ().Height);
			}
			return new System.Drawing.SizeF(width, height);
		}
		/// <summary>
		/// A box rotated 45 degrees spans w/√2 + h/√2 along each axis; for example, a 60 by 14
		/// label gives 42.43 + 9.90 = 52.33.
		/// </summary>
		private static float GetRotatedHeight(System.Drawing.SizeF size)
		{
			float widthPart = (float)System.Math.Sqrt(size.Width * size.Width / 2f);
			float heightPart = (float)System.Math.Sqrt(size.Height * size.Height / 2f);
			return widthPart + heightPart;
		}
	}
