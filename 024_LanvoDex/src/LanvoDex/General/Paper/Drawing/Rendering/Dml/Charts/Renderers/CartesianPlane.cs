/*
 * Maps axis values to screen points for a plane with one horizontal and one vertical axis, then
 * uses that mapping to draw the axis lines, tick marks, labels, gridlines and axis title.
 * ToScreenPoint is the shared core: it shifts a value by the axis's ree() and scales it by plot
 * length over reb(). Layout must run before drawing because it sets the four insets, LabelExtent
 * and the AxisTitle that the drawing methods read. It runs a fixed sequence: Y-label insets,
 * X-label insets with label wrapping or rotation, the axis title, crossing adjustment, then
 * minimum insets.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
 	/// <summary>
 	/// Chart plane with a horizontal and a vertical axis.
 	/// </summary>
 	internal partial class CartesianPlane : ChartPlane
 	{
		public override PointF GetOrigin()
		{
			// Both coordinates come from the rei() value of each axis's ukw(), so the origin is
			// the point where those two values meet on screen.
			return this.ToScreenPoint(this.XAxis.ukw().rei(), this.YAxis.ukw().rei());
		}

		public override PointF __n4e07408562bedb8b60ce05c1(float first, float second)
		{
			// When IsReversed is set, the first value goes to X and the second to Y; otherwise
			// they are swapped. The result is then nudged by the label offsets. For example, with
			// ula() set, 5 X labels and ufb() of 400, X moves right by 50.
			float valueX = this.IsReversed ? first : second;
			float valueY = this.IsReversed ? second : first;
			PointF point = this.ToScreenPoint(valueX, valueY);
			return new PointF(point.X + this.GetXLabelOffset(), point.Y - this.GetYLabelOffset());
		}

		protected PointF ToScreenPoint(float valueX, float valueY)
		{
			// Both values are made relative to ree(), so a value equal to ree() lands at the inset
			// edge, or at the far edge if the axis is flipped.
			valueX -= this.XAxis.ukw().ree();
			valueY -= this.YAxis.ukw().ree();
			// When ule() is true, X is measured back from ufb(). For example, with ree() 0, reb()
			// 10 and ufb() 200, a value of 3 maps to 60, or to 140 when flipped. LeftInset is
			// added after the flip.
			float x = this.XAxis.ule() ? this.ufb() - valueX * this.GetXScale() : valueX * this.GetXScale();
			x += this.LeftInset;
			// Y works the other way round: it normally counts down from ufc(), so larger values
			// sit higher on screen. When ule() is true, it counts from the top instead.
			float y = this.YAxis.ule() ? valueY * this.GetYScale() : this.ufc() - valueY * this.GetYScale();
			y += this.TopInset;
			return new PointF(x, y);
		}

		protected override void DrawPrimaryGridlines()
		{
			// The start and end points run along the Y axis from ree() to rec() at the X rei()
			// value. Only their Y parts are used, so every line on the X axis spans the full plot
			// height.
			PointF start = this.ToScreenPoint(this.XAxis.ukw().rei(), this.YAxis.ukw().ree());
			PointF end = this.ToScreenPoint(this.XAxis.ukw().rei(), this.YAxis.ukw().rec());
			if (this.XAxis.ukj() != null)
			{
				this.AddGridlineSegments(this.XAxis, start, end, true, false);
			}
			if (this.XAxis.ukg() != null)
			{
				this.AddGridlineSegments(this.XAxis, start, end, true, true);
			}
		}

		protected override void DrawSecondaryGridlines()
		{
			// The start and end points run along the X axis from ree() to rec(). Each Y-axis
			// gridline uses only their X parts, so it spans the full plot width.
			PointF start = this.ToScreenPoint(this.XAxis.ukw().ree(), this.YAxis.ukw().rei());
			PointF end = this.ToScreenPoint(this.XAxis.ukw().rec(), this.YAxis.ukw().rei());
			if (this.YAxis.ukj() != null)
			{
				this.AddGridlineSegments(this.YAxis, start, end, false, false);
			}
			if (this.YAxis.ukg() != null)
			{
				this.AddGridlineSegments(this.YAxis, start, end, false, true);
			}
		}

		protected virtual void AddGridlineSegments(ChartAxis axis, PointF start, PointF end, bool isXAxis, bool isMajor)
		{
			// isMajor picks both the label set and the line style: rdz() with ukg() when true,
			// rea() with ukj() when false.
			CategoryLabel[] labels = isMajor ? axis.ukw().rdz() : axis.ukw().rea();
			AxisLine line = isMajor ? axis.ukg() : axis.ukj();
			for (int index = 0; index < labels.Length; index++)
			{
				CategoryLabel label = labels[index];
				// The label value goes into both coordinates, but only the coordinate that matches
				// the axis is kept. The other coordinate comes from start and end.
				PointF point = this.ToScreenPoint(label.weu(), label.weu());
				PointF from = isXAxis ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
				PointF to = isXAxis ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
				this.__nd4735e3a265e16eee03f5971(from, to, line, isMajor);
			}
		}

		protected override ElementNode BuildXAxisShapes()
		{
			PointF start = this.ToScreenPoint(this.XAxis.ukw().ree(), this.YAxis.ukw().rei());
			PointF end = this.ToScreenPoint(this.XAxis.ukw().rec(), this.YAxis.ukw().rei());
			ElementNode node = new ElementNode();
			// agzg is called on the new node before drawing, and agzq is called at the end.
			// Everything drawn between those two calls is meant to end up under this node.
			this.RenderContext.agzg(node);
			this.__nd4735e3a265e16eee03f5971(start, end, this.XAxis.ukp());
			for (int index = 0; index < this.XAxis.ukw().rdz().Length; index++)
			{
				CategoryLabel label = this.XAxis.ukw().rdz()[index];
				// Labels for which this check fails get no tick and no text, but they still count
				// toward the index used for tick and label spacing.
				if (!label.__nef2d127de37b942baad06145())
				{
					continue;
				}
				PointF point = this.ToScreenPoint(label.weu(), this.YAxis.ukw().rei());
				if (this.XAxis.uki() != TickMark.None)
				{
					float from = point.Y;
					float to = point.Y;
					switch (this.XAxis.uki())
					{
						// Cross extends the tick by ulj() on both sides. Inside and Outside move
						// only one end, and the direction depends on whether the axis sits at the
						// top or the bottom. A positive offset moves toward larger screen Y.
						case TickMark.Cross:
							from += this.XAxis.ulj();
							to -= this.XAxis.ulj();
							break;
						case TickMark.Inside:
							from += this.XAxis.ulc() == AxisPosition.Top ? this.XAxis.ulj() : -this.XAxis.ulj();
							break;
						case TickMark.Outside:
							from += this.XAxis.ulc() == AxisPosition.Bottom ? this.XAxis.ulj() : -this.XAxis.ulj();
							break;
					}
					// ukh() is checked for zero before the modulo, so a zero interval draws every
					// tick instead of dividing by zero. Index 0 always gets a tick.
					if (index == 0 || this.XAxis.ukh() == 0 || index % this.XAxis.ukh() == 0)
					{
						this.__nd4735e3a265e16eee03f5971(new PointF(point.X, from), new PointF(point.X, to), this.XAxis.ukp());
					}
				}
				// With an axis title present on a reversed plane, the X labels are not drawn here.
				if (this.AxisTitle != null && this.IsReversed)
				{
					continue;
				}
				// For example, an interval of 3 draws the labels at indices 0, 3, 6 and so on.
				if (index % this.GetXLabelInterval() == 0)
				{
					this.DrawAxisLabel(label, false);
				}
			}
			this.RenderContext.agzq();
			return node;
		}

		protected override ElementNode BuildYAxisShapes()
		{
			PointF start = this.ToScreenPoint(this.XAxis.ukw().rei(), this.YAxis.ukw().ree());
			PointF end = this.ToScreenPoint(this.XAxis.ukw().rei(), this.YAxis.ukw().rec());
			ElementNode node = new ElementNode();
			this.RenderContext.agzg(node);
			this.__nd4735e3a265e16eee03f5971(start, end, this.YAxis.ukp());
			for (int index = 0; index < this.YAxis.ukw().rdz().Length; index++)
			{
				CategoryLabel label = this.YAxis.ukw().rdz()[index];
				if (!label.__nef2d127de37b942baad06145())
				{
					continue;
				}
				PointF point = this.ToScreenPoint(this.XAxis.ukw().rei(), label.weu());
				if (this.YAxis.uki() != TickMark.None)
				{
					float from = point.X;
					float to = point.X;
					switch (this.YAxis.uki())
					{
						case TickMark.Cross:
							from += this.YAxis.ulj();
							to -= this.YAxis.ulj();
							break;
						case TickMark.Inside:
							from += this.YAxis.ulc() == AxisPosition.Left ? this.YAxis.ulj() : -this.YAxis.ulj();
							break;
						case TickMark.Outside:
							from += this.YAxis.ulc() == AxisPosition.Right ? this.YAxis.ulj() : -this.YAxis.ulj();
							break;
					}
					// Y-axis ticks are drawn for every shown label. Unlike the X axis, they have
					// no ukh() interval check.
					this.__nd4735e3a265e16eee03f5971(new PointF(from, point.Y), new PointF(to, point.Y), this.YAxis.ukp());
				}
				if (index % this.GetYLabelInterval() == 0)
				{
					this.DrawAxisLabel(label, true);
				}
			}
			this.RenderContext.agzq();
			return node;
		}

		protected override void DrawAxisLabel(CategoryLabel label, bool isYAxis)
		{
			// The label's own value sets the position along its axis. The crossing coordinate
			// comes from the other axis's rej().
			float valueX = isYAxis ? this.XAxis.ukw().rej() : label.weu();
			float valueY = isYAxis ? label.weu() : this.YAxis.ukw().rej();
			ChartAxis axis = isYAxis ? this.YAxis : this.XAxis;
			PointF anchor = this.ToScreenPoint(valueX, valueY);
			// Y labels are limited by GetLabelMaxWidth. X labels are limited by the LabelExtent
			// chosen in FitXAxisLabels.
			float maxWidth = isYAxis ? this.GetLabelMaxWidth() : this.LabelExtent;
			AxisLabel text = label.weu(maxWidth, axis.uku(), axis.ukp(), this.RenderContext);
			PointF position = isYAxis ? this.GetYLabelPosition(axis, text, anchor) : this.GetXLabelPosition(axis, text, anchor);
			text.amuv().Sibling().akus(position.X, position.Y);
			this.RenderContext.agzh().ikw((ChartShape)text.amuv());
		}

		protected override void LayoutChartElements()
		{
			if (this.AxisTitle == null)
			{
				return;
			}
			// The title gets the left and right insets only when the plane is reversed; otherwise
			// both are zero. This matches the values passed to ogd during layout.
			float left = this.IsReversed ? this.LeftInset : 0f;
			float right = this.IsReversed ? this.RightInset : 0f;
			ElementNode node = this.AxisTitle.oge(left, right);
			float offsetY = this.IsHorizontal ? this.PlotArea.Height - this.BottomInset : this.PlotArea.Height - this.AxisTitle.ogh();
			float offsetX = this.LeftInset - this.AxisTitle.ogg();
			// On a plane that is neither horizontal nor reversed, the title starts at the left
			// edge instead of being shifted by the inset.
			if (!this.IsHorizontal && !this.IsReversed)
			{
				offsetX = 0f;
			}
			node.Sibling(new NodeLink());
			node.Sibling().akus(offsetX, offsetY);
			this.RenderContext.agzh().ikw((ChartShape)node);
		}

		private PointF GetYLabelPosition(ChartAxis axis, AxisLabel text, PointF anchor)
		{
			float x = anchor.X;
			float y = anchor.Y;
			// The label is centred vertically on its anchor and raised by half a Y tick spacing
			// when ula() is set.
			y += -this.GetYLabelOffset() - text.amuw().Height / 2f;
			// When ulb() is set, the label sits left of the anchor, so its whole width plus the
			// ulk() gap is subtracted. Otherwise it starts ulk() to the right.
			x += axis.ulb() ? -(text.amuw().Width + this.YAxis.ulk()) : this.YAxis.ulk();
			return new PointF(x, y);
		}

		private PointF GetXLabelPosition(ChartAxis axis, AxisLabel text, PointF anchor)
		{
			float x = anchor.X;
			float y = anchor.Y;
			y += axis.ulb() ? this.XAxis.ulk() : -(text.amuw().Height + this.XAxis.ulk());
			double rotation = this.XAxis.uku().aqbf().adch().aoja();
			double angle = this.XAxis.uku().aqbf().adch().aoiz();
			float labelWidth = LayoutHelper.aima(this.XAxis.uku(), this.RenderContext, false);
			// The value from aoiz() is passed to Math.Sin, so it is used as radians. For example,
			// a label width of 80 at π/6 gives a shift of 20.
			float shift = (float)(labelWidth / 2f * Math.Sin(angle));
			// Positive rotations below 90 and negative rotations above -90 align the label by one
			// edge, on opposite sides depending on ulb(). Any other rotation, including 0, centres
			// the label on its tick.
			if (rotation > 0d && rotation < 90d)
			{
				x += axis.ulb() ? this.GetXLabelOffset() + shift : this.GetXLabelOffset() - text.amuw().Width + shift;
			}
			else if (rotation < 0d && rotation > -90d)
			{
				x += axis.ulb() ? this.GetXLabelOffset() - text.amuw().Width + shift : this.GetXLabelOffset() + shift;
			}
			else
			{
				x += this.GetXLabelOffset() - text.amuw().Width / 2f;
			}
			return new PointF(x, y);
		}

		internal float ComputeStepFactor(int seriesCount, int gapWidth, int overlap)
		{
			float spacing = this.IsReversed ? this.GetTickSpacing() : this.GetYTickSpacing();
			// The divisor counts series widths plus the gap, minus the overlap between
			// neighbouring series. For example, 3 series with a gap of 150 and an overlap of 50
			// give 3 + 1.5 − 0.5·2 = 3.5, so the spacing is divided by 3.5.
			return spacing / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
		}

		protected override void Layout()
		{
			// The order matters. The X-axis and title steps overwrite or add to insets set
			// earlier, the crossing step scales the results, and the minimums are applied last.
			this.ComputeInitialInsets();
			this.ComputeAxisInsets();
			this.LayoutAxisTitle();
			this.AdjustInsetsToCrossing();
			this.ApplyMinimumInsets();
		}

		private void AdjustInsetsToCrossing()
		{
			if (this.XAxis.uld())
			{
				if (this.XAxis.ulb())
				{
					this.BottomInset = ScaleInset(this.BottomInset, this.PlotArea.Height, this.GetYCrossDistance(), this.YAxis.ukw().reb(), this.ufd());
				}
				else
				{
					this.TopInset = ScaleInset(this.TopInset, this.PlotArea.Height, this.GetYCrossRemainder(), this.YAxis.ukw().reb(), this.ufd());
				}
			}
			if (this.YAxis.uld())
			{
				if (this.YAxis.ulb())
				{
					this.LeftInset = ScaleInset(this.LeftInset, this.PlotArea.Width, this.GetXCrossDistance(), this.XAxis.ukw().reb(), this.GetLabelOverhang(true));
				}
				else
				{
					this.RightInset = ScaleInset(this.RightInset, this.PlotArea.Width, this.GetXCrossRemainder(), this.XAxis.ukw().reb(), this.GetLabelOverhang(false));
				}
			}
		}

		private void ApplyMinimumInsets()
		{
			this.ApplyMinimumHorizontalInsets();
			this.ApplyMinimumVerticalInsets();
		}

		private void ApplyMinimumHorizontalInsets()
		{
			this.LeftInset = Math.Max(this.LeftInset, this.ufe());
			this.RightInset = Math.Max(this.RightInset, this.ufe());
		}

		private void ApplyMinimumVerticalInsets()
		{
			this.TopInset = Math.Max(this.TopInset, this.ufd());
			this.BottomInset = Math.Max(this.BottomInset, this.ufd());
		}

		private static float ScaleInset(float inset, float length, float value, float range, float minimum)
		{
			// The inset as a share of the plot length is compared with the crossing distance as a
			// share of reb(). For example, inset 80, length 400, value 1 and range 10 give 0.2 >
			// 0.1, so the result is 0.9·80 = 72. If the ratio is not larger, the minimum is
			// returned.
			float ratio = inset / length; 
			value /= range;
			if (ratio > value)
			{
				return (1f - value) * inset;
			}
			return minimum;
		}

		protected virtual void ComputeInitialInsets()
		{
			// When the Y axis reports ukc() or ujs(), its label width is skipped and only the
			// minimum horizontal insets apply.
			if (!this.YAxis.ukc() && !this.YAxis.ujs())
			{
				// The label width plus the ulk() gap goes on the side chosen by ulb(). The
				// opposite side gets the ufe() minimum.
				float width = this.GetYLabelsWidth() + this.YAxis.ulk();
				this.LeftInset = this.YAxis.ulb() ? width : this.ufe();
				this.RightInset = this.YAxis.ulb() ? this.ufe() : width;
			}
			this.ApplyMinimumHorizontalInsets();
		}

		protected virtual void ComputeAxisInsets()
		{
			if (this.XAxis.ukc() || this.XAxis.ujs())
			{
				return;
			}
			this.FitXAxisLabels();
			SizeF size = this.MeasureXLabels(this.LabelExtent);
			float height = size.Height + this.XAxis.ulk();
			this.TopInset = this.XAxis.ulb() ? this.ufd() : height;
			this.BottomInset = this.XAxis.ulb() ? height : this.ufd();
		}

		private void LayoutAxisTitle()
		{
			if (this.ChartOwner.ahan().aqax() == null)
			{
				return;
			}
			ChartAxis axis = this.IsReversed ? this.XAxis : this.YAxis;
			// The title follows the X axis on a reversed plane and the Y axis otherwise.
			this.AxisTitle = new AxisTitleLayout(this.ChartOwner.ahan(), axis, this.RenderContext, this.PlotArea, this.IsHorizontal);
			if (this.IsReversed)
			{
				this.LeftInset = Math.Max(this.LeftInset, this.AxisTitle.ogg());
			}
			float left = this.IsReversed ? this.LeftInset : 0f;
			float right = this.IsReversed ? this.RightInset : 0f;
			this.AxisTitle.ogd(left, right);
			if (!this.IsReversed)
			{
				// Without reversal, the title's height and a ulk() gap are added below the X-axis
				// labels. With reversal, the top resets to the minimum and the bottom becomes
				// exactly the title height.
				this.BottomInset += this.AxisTitle.ogh() + this.XAxis.ulk();
				return;
			}
			this.TopInset = this.ufd();
			this.BottomInset = this.AxisTitle.ogh();
		}

		private void FitXAxisLabels()
		{
			this.LabelExtent = this.ufb();
			// If ajek fails for the rotation value, the labels are not fitted. The extent is
			// simply capped at the smaller of the two plot lengths.
			if (!FloatConverter.ajek(this.XAxis.uku().aqbf().adch().aoja()))
			{
				this.LabelExtent = Math.Min(this.ufb(), this.ufc());
				return;
			}
			// Fitting tries three steps in order: the labels as they are, then labels wrapped to
			// one slot's width, then rotation to -45 and finally -90 degrees.
			float available = this.GetLabelSlotWidth();
			SizeF size = this.MeasureXLabels(this.LabelExtent);
			if (size.Width <= available)
			{
				this.EnsureLabelOverhang();
				return;
			}
			this.LabelExtent = available;
			SizeF wrappedSize = this.MeasureXLabels(this.LabelExtent);
			if (wrappedSize.Width <= available)
			{
				this.EnsureLabelOverhang();
				return;
			}
			this.LabelExtent = this.ufb();
			if (this.IsHorizontal)
			{
				float space = this.XAxis.ulb() ? this.RenderContext.agzl().Height - this.PlotArea.Bottom : this.PlotArea.Top;
				// This is the vertical extent of a label rotated 45 degrees, w/√2. For example, a
				// width of 100 needs about 70.7. If the space outside the plot is smaller, no
				// rotation is applied.
				float diagonal = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
				if (space < diagonal)
				{
					return;
				}
			}
			// This holds on this path, because the unwrapped width already exceeded the slot
			// width.
			if (size.Width >= available)
			{
				this.XAxis.uku().aqbf().adbx(new ColorValueNode(AngleConverter.alkf(-45d)));
			}
			// The insets are saved because the overhang widening below is undone if the labels end
			// up vertical.
			float savedLeft = this.LeftInset;
			float savedRight = this.RightInset;
			this.EnsureLabelOverhang();
			available = this.GetLabelSlotWidth();
			float rotatedWidth = LayoutHelper.aima(this.XAxis.uku(), this.RenderContext, false);
			if (rotatedWidth >= available)
			{
				this.XAxis.uku().aqbf().adbx(new ColorValueNode(AngleConverter.alkf(-90d)));
				this.LeftInset = savedLeft;
				this.RightInset = savedRight;
			}
		}

		private void EnsureLabelOverhang()
		{
			float left = this.GetLabelOverhang(true);
			float right = this.GetLabelOverhang(false);
			// The overhang is measured again after each widening, and the loop stops only when
			// both insets cover the latest measurement.
			while (this.LeftInset < left || this.RightInset < right)
			{
				this.LeftInset = Math.Max(this.LeftInset, left);
				this.RightInset = Math.Max(this.RightInset, right);
				left = this.GetLabelOverhang(true);
				right = this.GetLabelOverhang(false);
			}
		}

		private float GetLabelSlotWidth()
		{
			int slots;
			if (this.GetXLabelInterval() > 1)
			{
				// For example, 12 points with an interval of 3 give 4 slots. Without an interval,
				// 12 points give 11 gaps, so a plot width of 440 yields 40 per slot.
				slots = (int)Math.Round((double)this.XAxis.ukw().reh() / (double)this.GetXLabelInterval());
			}
			else
			{
				slots = this.XAxis.ukw().reh() - 1;
			}
			if (this.IsHorizontal)
			{
				return this.PlotArea.Width / slots;
			}
			return this.ufb() / slots;
		}

		private SizeF MeasureXLabels(float maxWidth)
		{
			float width = 0f;
			float height = 0f;
			CategoryLabel[] labels = this.XAxis.ukw().rdz();
			for (int index = 0; index < labels.Length; index++)
			{
				AxisLabel text = labels[index].weu(maxWidth, this.XAxis.uku(), this.XAxis.ukp(), this.RenderContext);
				width = Math.Max(text.amuw().Width, width);
				height = Math.Max(text.amuw().Height, height);
			}
			return new SizeF(width, height);
		}

		private float GetLabelOverhang(bool left)
		{
			if (this.XAxis.ukc() || this.XAxis.ujs())
			{
				return 0f;
			}
			// ule() swaps which end of the label list lies at the left edge.
			bool fromStart = left ? !this.XAxis.ule() : this.XAxis.ule();
			SizeF size = this.MeasureEdgeLabel(fromStart);
			double rotation = this.XAxis.uku().aqbf().adch().aoja();
			if (rotation > 0d && rotation < 90d)
			{
				if (this.XAxis.ulb() == left)
				{
					return 0f;
				}
				// A tilted label overhangs only on the side opposite its anchored edge. When ula()
				// is set, half a tick spacing of that overhang is already absorbed.
				return this.XAxis.ula() ? size.Width - this.GetTickSpacing() / 2f : size.Width;
			}
			if (rotation < 0d && rotation > -90d)
			{
				if (this.XAxis.ulb() != left)
				{
					return 0f;
				}
				return this.XAxis.ula() ? size.Width - this.GetTickSpacing() / 2f : size.Width;
			}
			if (this.XAxis.ula())
			{
				return 0f;
			}
			// An unrotated label centred on an edge tick overhangs by half its width. For example,
			// a width of 60 gives 30. When ula() is set, labels sit between ticks and do not
			// overhang.
			return size.Width / 2f;
		}

		private SizeF MeasureEdgeLabel(bool fromStart)
		{
			int index = fromStart ? 0 : this.XAxis.ukw().rdz().Length - 1;
			CategoryLabel label = this.XAxis.ukw().rdz()[index];
			if (fromStart)
			{
				// Labels whose wes() is 0 are skipped, so the measured label is the first one
				// toward the middle whose wes() is not 0.
				while (label.wes() == 0 && index < this.XAxis.ukw().rdz().Length)
				{
					label = this.XAxis.ukw().rdz()[index++];
				}
			}
			else
			{
				while (label.wes() == 0 && index >= 0)
				{
					label = this.XAxis.ukw().rdz()[index--];
				}
			}
			AxisLabel text = label.weu(this.LabelExtent, this.XAxis.uku(), this.XAxis.ukp(), this.RenderContext);
			return text.amuw().Size;
		}

		private SizeF MeasureLabels(CategoryLabel[] labels, ChartAxis axis)
		{
			float width = 0f;
			float height = 0f;
			for (int index = 0; index < labels.Length; index++)
			{
				AxisLabel text = labels[index].weu(this.GetLabelMaxWidth(), axis.uku(), axis.ukp(), this.RenderContext);
				width = Math.Max(width, text.amuw().Width);
				height = Math.Max(height, text.amuw().Height);
			}
			return new SizeF(width, height);
		}

		public override DmlChartPlaneType __n0e17daca5f3e175f448bacac()
		{
			return DmlChartPlaneType.Cartesian;
		}

		private float GetLabelMaxWidth()
		{
			if (!this.IsHorizontal)
			{
				return this.RenderContext.agzo();
			}
			if (this.YAxis.ulb())
			{
				// On a horizontal plane, Y labels may use the space between the plot and the page
				// edge on their side.
				return this.PlotArea.Left + this.ufe();
			}
			return this.RenderContext.agzl().Width - this.PlotArea.Right;
		}

		private float GetYScale()
		{
			return this.ufc() / this.YAxis.ukw().reb();
		}

		private float GetXScale()
		{
			return this.ufb() / this.XAxis.ukw().reb();
		}

		private float GetYCrossDistance()
		{
			float distance;
			if (this.YAxis.ule())
			{
				// The distance is taken from rei() to whichever end the ule() flag puts first. It
				// is made absolute so ScaleInset receives a non-negative length.
				distance = this.YAxis.ukw().rec() - this.YAxis.ukw().rei();
			}
			else
			{
				distance = this.YAxis.ukw().rei() - this.YAxis.ukw().ree();
			}
			return Math.Abs(distance);
		}

		private float GetYCrossRemainder()
		{
			return this.YAxis.ukw().reb() - this.GetYCrossDistance();
		}

		private float GetXCrossDistance()
		{
			float distance;
			if (this.XAxis.ule())
			{
				distance = this.XAxis.ukw().rec() - this.XAxis.ukw().rei();
			}
			else
			{
				distance = this.XAxis.ukw().rei() - this.XAxis.ukw().ree();
			}
			return Math.Abs(distance);
		}

		private float GetXCrossRemainder()
		{
			return this.XAxis.ukw().reb() - this.GetXCrossDistance();
		}

		private float GetYLabelsWidth()
		{
			return this.GetYLabelsSize().Width;
		}

		private float GetYTickSpacing()
		{
			// For example, with ufc() of 300 and 4 labels, there are 3 gaps, so the spacing is
			// 100.
			return this.ufc() / (this.YAxis.ukw().rdz().Length - 1);
		}

		private float GetYPointSpacing()
		{
			return this.ufc() / (this.YAxis.ukw().reh() - 1);
		}

		private int GetYLabelInterval()
		{
			return LayoutHelper.aima(this.GetYPointSpacing(), this.YAxis.uku(), this.RenderContext);
		}

		protected float GetTickSpacing()
		{
			return this.ufb() / (this.XAxis.ukw().rdz().Length - 1);
		}

		private float GetXPointSpacing()
		{
			return this.ufb() / (this.XAxis.ukw().reh() - 1);
		}

		private int GetXLabelInterval()
		{
			// A positive ukt() is used as a fixed label interval. Otherwise, LayoutHelper works
			// one out from the point spacing and label style.
			if (this.XAxis.ukt() <= 0)
			{
				return LayoutHelper.aima(this.GetXPointSpacing(), this.XAxis.uku(), this.RenderContext);
			}
			return this.XAxis.ukt();
		}

		private float GetXLabelOffset()
		{
			if (!this.XAxis.ula())
			{
				return 0f;
			}
			return this.GetTickSpacing() / 2f;
		}

		private float GetYLabelOffset()
		{
			if (!this.YAxis.ula())
			{
				return 0f;
			}
			return this.GetYTickSpacing() / 2f;
		}

		private SizeF GetYLabelsSize()
		{
			// SizeF.IsEmpty is true only when both width and height are zero, so a zero-size
			// measurement is never cached and is measured again on each call.
			if (this.CachedSize.IsEmpty)
			{
				this.CachedSize = this.MeasureLabels(this.YAxis.ukw().rdz(), this.YAxis);
			}
			return this.CachedSize;
		}
 	}
}
