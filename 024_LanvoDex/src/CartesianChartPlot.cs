using System;
using System.Linq;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Defines the Cartesian plane implementation.
/// </summary>
internal class CartesianChartPlot : ChartPlotBase
{
	#region Retrieving layout

	/// <summary>
	/// Gets the origin of the plane.
	/// </summary>
	/// <returns>The origin of the plane.</returns>
	public override PointF OriginPoint()
	{
		// The origin is where the two axes' ᜄ() values meet, so it moves when an axis crosses away
		// from its minimum.
		return ToPlotPoint(lsi.ᜬ().ᜄ(), lsj.ᜬ().ᜄ());
	}

	/// <summary>
	/// Maps a value pair to the centered position of a data point.
	/// </summary>
	/// <param name="first">The first value.</param>
	/// <param name="second">The second value.</param>
	/// <returns>The centered position of the data point.</returns>
	public override PointF OffsetLabelPoint(float first, float second)
	{
		float x = lsk ? first : second;
		float y = lsk ? second : first;
		PointF point = ToPlotPoint(x, y);
		point.X += GetXCenterOffset();
		point.Y -= GetYCenterOffset();
		return point;
	}

	/// <summary>
	/// Maps axis values to plot coordinates.
	/// </summary>
	/// <param name="x">The value on the X axis.</param>
	/// <param name="y">The value on the Y axis.</param>
	/// <returns>The position of the values on the plot.</returns>
	protected PointF ToPlotPoint(float x, float y)
	{
		float plotX, plotY;
		x -= lsi.ᜬ().ᜋ();
		y -= lsj.ᜬ().ᜋ();
		// A reversed horizontal axis is measured back from the far edge of the plot width, so
		// larger values land further left.
		plotX = lsi.ᜣ() ? (ᜯ() - x * GetXScale()) : x * GetXScale();
		// Screen Y grows downward, so a normal vertical axis subtracts from the plot height; only
		// a reversed one measures down from the top.
		plotY = lsj.ᜣ() ? y * GetYScale() : (lsq() - y * GetYScale());
		// The left and top margins are added last, after scaling, so they shift the whole plot
		// without being scaled themselves.
		plotX += lse;
		plotY += lsg;
		return new PointF(plotX, plotY);
	}

	/// <summary>
	/// Renders the grid lines of the X axis.
	/// </summary>
	protected override void DrawGridLinesX()
	{
		PointF start = ToPlotPoint(lsi.ᜬ().ᜄ(), lsj.ᜬ().ᜋ());
		PointF end = ToPlotPoint(lsi.ᜬ().ᜄ(), lsj.ᜬ().ᜈ());
		if (lsi.ᜧ() != null)
		{
			DrawAxisSegment(lsi, start, end, true, false);
		}
		if (lsi.lvu() != null)
		{
			DrawAxisSegment(lsi, start, end, true, true);
		}
	}

	/// <summary>
	/// Renders the grid lines of the Y axis.
	/// </summary>
	protected override void DrawGridLinesY()
	{
		PointF start = ToPlotPoint(lsi.ᜬ().ᜋ(), lsj.ᜬ().ᜄ());
		PointF end = ToPlotPoint(lsi.ᜬ().ᜈ(), lsj.ᜬ().ᜄ());
		if (lsj.ᜧ() != null)
		{
			DrawAxisSegment(lsj, start, end, false, false);
		}
		if (lsj.lvu() != null)
		{
			DrawAxisSegment(lsj, start, end, false, true);
		}
	}

	/// <summary>
	/// Performs rendering of the grid lines of the specified axis.
	/// </summary>
	/// <param name="axis">The source axis.</param>
	/// <param name="start">The initial position of the lines.</param>
	/// <param name="end">The final position of the lines.</param>
	/// <param name="horizontal">
	/// <c>true</c> to specify that the related axis is horizontal; otherwise, <c>false</c>.
	/// </param>
	/// <param name="minor">
	/// <c>true</c> to specify that the related grid is minor; otherwise, <c>false</c>.
	/// </param>
	protected virtual void DrawAxisSegment(AxisModel axis, PointF start, PointF end, bool horizontal, bool minor)
	{
		DataSeries[] values = minor ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
		AxisSeries lines = minor ? axis.lvu() : axis.ᜧ();
		for (int i = 0; i < values.Length; i++)
		{
			DataSeries value = values[i];
			// One value goes in as both coordinates; each branch below keeps only the component
			// along the axis being drawn and takes the other from start or end.
			PointF point = ToPlotPoint(value.ᜀ(), value.ᜀ());
			PointF from = horizontal ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF to = horizontal ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			this.ᜀ(from, to, lines, minor);
		}
	}

	/// <summary>
	/// Renders the X axis ticks.
	/// </summary>
	/// <returns>The graphic path of the X axis ticks.</returns>
	protected override AxisTicks BuildXAxisTicks()
	{
		PointF start = ToPlotPoint(lsi.ᜬ().ᜋ(), lsj.ᜬ().ᜄ());
		PointF end = ToPlotPoint(lsi.ᜬ().ᜈ(), lsj.ᜬ().ᜄ());

		AxisTicks ticks = new AxisTicks();
		// Every segment drawn until the matching lsl.ᜂ() call belongs to this ticks object, so
		// nothing may return between the two calls.
		lsl.ᜀ(ticks);

		this.ᜀ(start, end, lsi.ᜅ());

		for (int index = 0; index < lsi.ᜬ().ᜇ().Length; index++)
		{
			DataSeries value = lsi.ᜬ().ᜇ()[index];

			if (value.ᜃ())
			{
				PointF point = ToPlotPoint(value.ᜀ(), lsj.ᜬ().ᜄ());

				if (lsi.lvv() != TickMark.None)
				{
					float from = point.Y;
					float to = point.Y;

					switch (lsi.lvv())
					{
						case TickMark.Cross:
							from += lsi.ᜑ();
							to -= lsi.ᜑ();
							break;

						case TickMark.Inside:
							from += (lsi.ᜍ() == AxisPosition.Top ? lsi.ᜑ() : -lsi.ᜑ());
							break;

						case TickMark.Outside:
							from += (lsi.ᜍ() == AxisPosition.Bottom ? lsi.ᜑ() : -lsi.ᜑ());
							break;
					}

					// The zero test sits before the modulo, so a zero interval draws every tick
					// instead of dividing by zero; index 0 always gets a tick.
					if (index == 0 || lsi.ᜁ() == 0 || index % lsi.ᜁ() == 0)
					{
						this.ᜀ(new PointF(point.X, from), new PointF(point.X, to), lsi.ᜅ());
					}
				}

				// When a legend exists and lsk is set, the legend takes the place of these labels,
				// so they are skipped.
				if ((lsx == null || !lsk) && index % GetXLabelInterval() == 0)
				{
					ᜁ(value, false);
				}
			}
		}

		lsl.ᜂ();
		return ticks;
	}

	/// <summary>
	/// Renders the Y axis ticks.
	/// </summary>
	/// <returns>The graphic path of the Y axis ticks.</returns>
	protected override AxisTicks BuildYAxisTicks()
	{
		PointF start = ToPlotPoint(lsi.ᜬ().ᜄ(), lsj.ᜬ().ᜋ());
		PointF end = ToPlotPoint(lsi.ᜬ().ᜄ(), lsj.ᜬ().ᜈ());

		AxisTicks ticks = new AxisTicks();
		lsl.ᜀ(ticks);

		this.ᜀ(start, end, lsj.ᜅ());

		for (int index = 0; index < lsj.ᜬ().ᜇ().Length; index++)
		{
			DataSeries value = lsj.ᜬ().ᜇ()[index];

			if (value.ᜃ())
			{
				PointF point = ToPlotPoint(lsi.ᜬ().ᜄ(), value.ᜀ());

				if (lsj.lvv() != TickMark.None)
				{
					float from = point.X;
					float to = point.X;

					switch (lsj.lvv())
					{
						case TickMark.Cross:
							from += lsj.ᜑ();
							to -= lsj.ᜑ();
							break;

						case TickMark.Inside:
							from += (lsj.ᜍ() == AxisPosition.Left ? lsj.ᜑ() : -lsj.ᜑ());
							break;

						case TickMark.Outside:
							from += (lsj.ᜍ() == AxisPosition.Right ? lsj.ᜑ() : -lsj.ᜑ());
							break;
					}

					this.ᜀ(new PointF(from, point.Y), new PointF(to, point.Y), lsj.ᜅ());
				}

				if (index % GetYLabelInterval() == 0)
				{
					ᜁ(value, true);
				}
			}
		}

		lsl.ᜂ();
		return ticks;
	}

	/// <summary>
	/// Renders the label of the specified value.
	/// </summary>
	/// <param name="value">The value to label.</param>
	/// <param name="isYAxis">
	/// <c>true</c> to specify that the value belongs to the Y axis; otherwise, <c>false</c>.
	/// </param>
	protected override void DrawLabel(DataSeries value, bool isYAxis)
	{
		float x = isYAxis ? lsi.ᜬ().ᜆ() : value.ᜀ();
		float y = isYAxis ? value.ᜀ() : lsj.ᜬ().ᜆ();
		AxisModel axis = isYAxis ? lsj : lsi;
		PointF anchor = ToPlotPoint(x, y);
		// Vertical-axis labels wrap to the side space from GetLabelWrapWidth; horizontal-axis
		// labels use the width chosen in FitXAxisLabels.
		float width = isYAxis ? GetLabelWrapWidth() : lsu;
		TextLabel label = value.ᜀ(width, axis.lwa(), axis.ᜅ(), lsl);
		PointF position = isYAxis ? PlaceYLabel(axis, label, anchor) : PlaceXLabel(axis, label, anchor);
		label.ᜃ().ᜀ().ᜀ(position.X, position.Y);
		lsl.ᜅ().ᜁ((DrawingElement)label.ᜃ());
	}

	/// <summary>
	/// Positions the legend on the plot.
	/// </summary>
	protected override void ArrangeLegend()
	{
		if (lsx == null)
		{
			return;
		}
		float left = lsk ? lse : 0f;
		float top = lsk ? lsf : 0f;
		AxisTicks legend = lsx.ᜁ(left, top);
		// The vertical offset depends on lsn: either the page height less the bottom margin, or
		// less the legend's own ᜅ() value.
		float offsetY = lsn ? lsm.Height - lsh : lsm.Height - lsx.ᜅ();
		float offsetX = lse - lsx.ᜆ();
		if (!lsn && !lsk)
		{
			offsetX = 0f;
		}
		legend.ᜀ(new IStrokeStyle());
		legend.ᜀ().ᜀ(offsetX, offsetY);
		lsl.ᜅ().ᜁ((DrawingElement)legend);
	}

	#endregion

	#region Helpers

	private PointF PlaceYLabel(AxisModel axis, TextLabel label, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		y += -GetYCenterOffset() - label.ᜂ().Height / 2f;
		x += (!axis.ᜮ() ? lsj.ᜆ() : -(label.ᜂ().Width + lsj.ᜆ()));
		return new PointF(x, y);
	}

	private PointF PlaceXLabel(AxisModel axis, TextLabel label, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		y += (!axis.ᜮ() ? -(label.ᜂ().Height + lsi.ᜆ()) : lsi.ᜆ());
		double angle = lsi.lwa().ᜁ().ᜃ().ᜂ();
		double radians = lsi.lwa().ᜁ().ᜃ().ᜃ();
		float labelHeight = ChartMath.ᜀ(lsi.lwa(), lsl, false);
		// Rotated labels are moved sideways by half the label height times the sine of the angle,
		// so the text edge, not its corner, meets the tick.
		float shift = (float)(labelHeight / 2f * System.Math.Sin(radians));
		if (angle > 0 && angle < 90)
		{
			x += (!axis.ᜮ() ? (GetXCenterOffset() - label.ᜂ().Width + shift) : (GetXCenterOffset() + shift));
		}
		else if (angle < 0 && angle > -90)
		{
			x += (!axis.ᜮ() ? (GetXCenterOffset() + shift) : (GetXCenterOffset() - label.ᜂ().Width + shift));
		}
		else
		{
			// At 0 degrees, at ±90 degrees and outside that range the label is centered on its
			// anchor.
			x += (GetXCenterOffset() - label.ᜂ().Width / 2f);
		}
		return new PointF(x, y);
	}

	internal float ComputeInterval(int count, int gapWidth, int overlap)
	{
		float spacing = lsk ? GetStepSpacing() : GetYStepSpacing();
		// Divides the step into bar slots. For count 3, gap 150 and overlap 0 the step is split
		// into 3 + 1.5 - 0 = 4.5 parts.
		return spacing / (count + gapWidth / 100f - overlap / 100f * (count - 1));
	}
	
	#endregion

	#region Performing layout

	/// <summary>
	/// Performs the actual layout.
	/// </summary>
	protected override void Layout()
	{
		// The order matters: side margins come first because the horizontal-axis label fit depends
		// on the plot width they leave. The legend then adds to those margins, axis crossing
		// rescales them, and the clamp comes last.
		ApplyLayoutMargins();
		LayoutLabels();
		CreateLegendLayout();
		AdjustMarginsForCrossing();
		ClampMargins();
	}

	private void AdjustMarginsForCrossing()
	{
		if (lsi.ᜏ())
		{
			if (lsi.ᜮ())
			{
				lsh = ScaleMargin(lsh, lsm.Height, GetUpperExtent(), lsj.ᜬ().ᜅ(), lss());
			}
			else
			{
				lsg = ScaleMargin(lsg, lsm.Height, GetLowerExtent(), lsj.ᜬ().ᜅ(), lss());
			}
		}
		if (lsj.ᜏ())
		{
			if (lsj.ᜮ())
			{
				lse = ScaleMargin(lse, lsm.Width, GetLeftExtent(), lsi.ᜬ().ᜅ(), GetLabelOverhang(true));
			}
			else
			{
				lsf = ScaleMargin(lsf, lsm.Width, GetRightExtent(), lsi.ᜬ().ᜅ(), GetLabelOverhang(false));
			}
		}
	}

	private void ClampMargins()
	{
		ClampHorizontalMargins();
		ClampVerticalMargins();
	}

	private void ClampHorizontalMargins()
	{
		lse = System.Math.Max(lse, ᜰ());
		lsf = System.Math.Max(lsf, ᜰ());
	}

	private void ClampVerticalMargins()
	{
		lsg = System.Math.Max(lsg, lss());
		lsh = System.Math.Max(lsh, lss());
	}

	/// <summary>
	/// Shrinks a margin when the axis crosses inside the plot and the labels can hang into the plot
	/// area. For example, margin 40 over extent 400 gives 0.1, and distance 5 over range 100 gives
	/// 0.05, so the result is 0.95 * 40 = 38. With distance 20 the ratio is 0.2 and the fallback is
	/// returned.
	/// </summary>
	private static float ScaleMargin(float margin, float extent, float distance, float range, float fallback)
	{
		var marginRatio = margin / extent;
		var distanceRatio = distance / range;
		if (!(marginRatio <= distanceRatio))
		{
			return (1 - distanceRatio) * margin;
		}
		
		return fallback;
	}

	/// <summary>
	/// Reserves the horizontal space taken by the Y axis labels.
	/// </summary>
	protected virtual void ApplyLayoutMargins()
	{
		float width;
		if (!lsj.lvs() && !lsj.ᜀ())
		{
			// The label width is measured once and cached in lst, so changing the labels
			// afterwards will not update this margin.
			width = GetYLabelWidth() + lsj.ᜆ();
			lse = (lsj.ᜮ() ? width : ᜰ());
			lsf = (lsj.ᜮ() ? ᜰ() : width);
		}
		ClampHorizontalMargins();
	}

	/// <summary>
	/// Reserves the vertical space taken by the X axis labels.
	/// </summary>
	protected virtual void LayoutLabels()
	{
		float height;
		SizeF size;
		if (!lsi.lvs() && !lsi.ᜀ())
		{
			FitXAxisLabels();
			size = MeasureXAxisLabels(lsu);
			height = size.Height + lsi.ᜆ();
			lsg = (lsi.ᜮ() ? lss() : height);
			lsh = (lsi.ᜮ() ? height : lss());
		}
	}

	private void CreateLegendLayout()
	{
		if (lsw.ᜈ().ᜂ() == null)
		{
			return;
		}
		AxisModel axis = lsk ? lsi : lsj;
		lsx = new LabelLayout(lsw.ᜈ(), axis, lsl, lsm, lsn);
		if (lsk)
		{
			lse = System.Math.Max(lse, lsx.ᜆ());
		}
		float left = lsk ? lse : 0f;
		float top = lsk ? lsf : 0f;
		lsx.ᜂ(left, top);
		if (!lsk)
		{
			lsh += lsx.ᜅ() + lsi.ᜆ();
		}
		else
		{
			lsg = lss();
			lsh = lsx.ᜅ();
		}
	}

	private void FitXAxisLabels()
	{
		lsu = ᜯ();
		// Labels that already have a rotation are not refitted; their wrap width is capped at the
		// smaller plot dimension.
		if (!GeometryUtil2.ᜀ(lsi.lwa().ᜁ().ᜃ().ᜂ()))
		{
			lsu = System.Math.Min(ᜯ(), lsq());
			return;
		}
		float slotWidth = GetLabelSlotWidth();
		SizeF size = MeasureXAxisLabels(lsu);
		if (size.Width <= slotWidth)
		{
			ExpandMarginsForLabels();
			return;
		}
		// The second attempt wraps each label to the slot width before rotation is considered.
		lsu = slotWidth;
		SizeF wrappedSize = MeasureXAxisLabels(lsu);
		if (wrappedSize.Width <= slotWidth)
		{
			ExpandMarginsForLabels();
			return;
		}
		// After both fits fail, labels are laid out unwrapped at full width before any rotation.
		lsu = ᜯ();
		if (lsn)
		{
			float space = lsi.ᜮ() ? lsl.ᜃ().Height - lsm.Bottom : lsm.Top;
			// A label rotated 45 degrees takes up w / √2 vertically; for w = 100 that is about
			// 70.7. If the page cannot hold it, the labels are left unrotated.
			float diagonal = (float)System.Math.Sqrt(size.Width * size.Width / 2f);
			if (space < diagonal)
			{
				return;
			}
		}
		if (size.Width >= slotWidth)
		{
			lsi.lwa().ᜁ().ᜀ(new RotationTransform(AngleUtil.ᜁ(-45d)));
		}
		// These margins are saved so the 90-degree fallback can undo the widening done for the
		// 45-degree layout.
		float left = lse, right = lsf;
		ExpandMarginsForLabels();
		slotWidth = GetLabelSlotWidth();
		float labelHeight = ChartMath.ᜀ(lsi.lwa(), lsl, false);
		// If even the rotated label height cannot fit in a slot, the labels stand vertical.
		// Vertical labels do not reach past the plot sides the same way, so the saved margins are
		// restored.
		if (labelHeight >= slotWidth)
		{
			lsi.lwa().ᜁ().ᜀ(new RotationTransform(AngleUtil.ᜁ(-90d)));
			lse = left;
			lsf = right;
		}
	}

	private void ExpandMarginsForLabels()
	{
		float left = GetLabelOverhang(true);
		float right = GetLabelOverhang(false);
		// Widening a margin shrinks the plot and its step spacing, which changes the overhang. The
		// loop repeats until both margins cover the overhang. Margins only grow, so each pass
		// moves toward a stable result.
		while (lse < left || lsf < right)
		{
			lse = System.Math.Max(lse, left);
			lsf = System.Math.Max(lsf, right);
			left = GetLabelOverhang(true);
			right = GetLabelOverhang(false);
		}
	}

	private float GetLabelSlotWidth()
	{
		// For 10 values, an interval of 1 gives 9 slots, and an interval of 3 gives round(10 / 3)
		// = 3 slots.
		int slots = (GetXLabelInterval() > 1 ? (int)System.Math.Round((double)lsi.ᜬ().ᜌ() / (double)GetXLabelInterval()) : (lsi.ᜬ().ᜌ() - 1));
		return (lsn ? lsm.Width / slots : ᜯ() / slots);
	}

	private SizeF MeasureXAxisLabels(float wrapWidth)
	{
		float width = 0, height = 0;
		DataSeries[] values = lsi.ᜬ().ᜇ();
		for (int i = 0; i < values.Length; i++)
		{
			TextLabel label = values[i].ᜀ(wrapWidth, lsi.lwa(), lsi.ᜅ(), lsl);
			width = System.Math.Max(label.ᜂ().Width, width);
			height = System.Math.Max(label.ᜂ().Height, height);
		}
		return new SizeF(width, height);
	}

	private float GetLabelOverhang(bool leading)
	{
		if (lsi.lvs() || lsi.ᜀ())
		{
			return 0f;
		}
		// On a reversed axis the leading side shows the last label, so the measured edge swaps.
		bool fromStart = leading ? !lsi.ᜣ() : lsi.ᜣ();
		SizeF size = MeasureEdgeLabel(fromStart);
		double angle = lsi.lwa().ᜁ().ᜃ().ᜂ();
		if (angle > 0 && angle < 90)
		{
			// A label tilted one way hangs out on one side only. Which side depends on whether the
			// axis is positioned at the far edge.
			if (leading == lsi.ᜮ())
			{
				return 0f;
			}
			// When values sit between ticks, half a step of the plot already absorbs part of the
			// label.
			return lsi.ᜨ() ? size.Width - GetStepSpacing() / 2f : size.Width;
		}
		if (angle < 0 && angle > -90)
		{
			if (leading != lsi.ᜮ())
			{
				return 0f;
			}
			return lsi.ᜨ() ? size.Width - GetStepSpacing() / 2f : size.Width;
		}
		// An unrotated centered label overhangs by half its width, or not at all when values sit
		// between ticks.
		return lsi.ᜨ() ? 0f : size.Width / 2f;
	}

	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		int index = fromStart ? 0 : lsi.ᜬ().ᜇ().Length - 1;
		DataSeries value = lsi.ᜬ().ᜇ()[index];
		if (fromStart)
		{
			while (value.ᜉ() == 0 && index < lsi.ᜬ().ᜇ().Length)
			{
				value = lsi.ᜬ().ᜇ()[index++];
			}
		}
		else
		{
			while (value.ᜉ() == 0 && index >= 0)
			{
				value = lsi.ᜬ().ᜇ()[index--];
			}
		}
		TextLabel label = value.ᜀ(lsu, lsi.lwa(), lsi.ᜅ(), lsl);
		RectangleF bounds = label.ᜂ();
		return bounds.Size;
	}

	private SizeF MeasureLabels(DataSeries[] values, AxisModel axis)
	{
		float width = 0, height = 0;
		for (int i = 0; i < values.Length; i++)
		{
			TextLabel label = values[i].ᜀ(GetLabelWrapWidth(), axis.lwa(), axis.ᜅ(), lsl);
			width = System.Math.Max(width, label.ᜂ().Width);
			height = System.Math.Max(height, label.ᜂ().Height);
		}
		return new SizeF(width, height);
	}
	#endregion

	#region Properties

	#region Base strcuture retrieval

	/// <summary>
	/// Gets the plane type.
	/// </summary>
	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType() { return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian; }
	
	/// <summary>
	/// Gets the width available to the axis labels.
	/// </summary>
	private float GetLabelWrapWidth()
	{
		// Without lsn the wrap width comes from lsl. Otherwise it is the page space outside the
		// plot on the side where the vertical axis sits.
		return (!lsn ? lsl.ᜈ() : (lsj.ᜮ() ? (lsm.Left + ᜰ()) : (lsl.ᜃ().Width - lsm.Right)));
	}

	/// <summary>
	/// Gets the Y axis scaling factor.
	/// </summary>
	private float GetYScale() { return lsq() / lsj.ᜬ().ᜅ(); }

	/// <summary>
	/// Gets the X axis scaling factor.
	/// </summary>
	private float GetXScale() { return ᜯ() / lsi.ᜬ().ᜅ(); }

	/// <summary>
	/// Gets the upper scale value.
	/// </summary>
	private float GetUpperExtent() { return System.Math.Abs(!lsj.ᜣ() ? (lsj.ᜬ().ᜄ() - lsj.ᜬ().ᜋ()) : (lsj.ᜬ().ᜈ() - lsj.ᜬ().ᜄ())); }

	/// <summary>
	/// Gets the lower scale value.
	/// </summary>
	private float GetLowerExtent() { return lsj.ᜬ().ᜅ() - GetUpperExtent(); }

	/// <summary>
	/// Gets the leftmost scale value
	/// </summary>
	private float GetLeftExtent() { return System.Math.Abs(!lsi.ᜣ() ? (lsi.ᜬ().ᜄ() - lsi.ᜬ().ᜋ()) : (lsi.ᜬ().ᜈ() - lsi.ᜬ().ᜄ())); }

	/// <summary>
	/// Gets the rightmost scale value
	/// </summary>
	private float GetRightExtent() { return lsi.ᜬ().ᜅ() - GetLeftExtent(); }

	/// <summary>
	/// Gets the width of the Y axis labels.
	/// </summary>
	private float GetYLabelWidth() { return GetYLabelSize().Width; }

	/// <summary>
	/// Gets the Y axis step value in pixels.
	/// </summary>
	private float GetYStepSpacing() { return lsq() / (lsj.ᜬ().ᜇ().Length - 1); }

	/// <summary>
	/// Gets the Y axis interval value in pixels.
	/// </summary>
	private float GetYTickSpacing() { return lsq() / (lsj.ᜬ().ᜌ() - 1); }

	/// <summary>
	/// Gets the effective Y axis ticks interval.
	/// </summary>
	private int GetYLabelInterval()
	{
		return ChartMath.ᜀ(GetYTickSpacing(), lsj.lwa(), lsl);
	}

	#endregion

	/// <summary>
	/// Gets interval value.
	/// </summary>
	protected float GetStepSpacing() { return ᜯ() / (lsi.ᜬ().ᜇ().Length - 1); }

	/// <summary>
	/// Gets interval value.
	/// </summary>
	private float GetXTickSpacing() { return ᜯ() / (lsi.ᜬ().ᜌ() - 1); }

	/// <summary>
	/// Gets the effective X axis ticks interval.
	/// </summary>
	private int GetXLabelInterval()
	{
		if (lsi.ᜯ() <= 0)
		{
			// A non-positive fixed interval means the interval is computed from the tick spacing
			// and label size.
			return ChartMath.ᜀ(GetXTickSpacing(), lsi.lwa(), lsl);
		}
		return lsi.ᜯ();
	}

	private float GetXCenterOffset()
	{
		// When values sit between ticks, points are moved half a step so they land in the middle
		// of their category.
		return (lsi.ᜨ() ? GetStepSpacing() / 2f : 0f);
	}

	private float GetYCenterOffset()
	{
		return (lsj.ᜨ() ? GetYStepSpacing() / 2f : 0f);
	}

	private SizeF GetYLabelSize()
	{
		// An empty size marks the cache as not yet filled. A measurement that really is empty is
		// redone on every call.
		if (lst.IsEmpty) lst = MeasureLabels(lsj.ᜬ().ᜇ(), lsj);
		return lst;
	}

	#endregion
}
