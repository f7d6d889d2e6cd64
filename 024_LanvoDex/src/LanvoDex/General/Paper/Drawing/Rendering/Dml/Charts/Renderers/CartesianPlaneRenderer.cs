/*
 * Maps data values onto a rectangular plot area and lays out, draws and labels two axes around it.
 * TransformPoint is the core mapping. It subtracts each axis's ᜋ() value, multiplies by a
 * pixels-per-unit scale, flips direction when ᜣ() is set, and adds the margins lbi and lbk; the
 * drawing, gridline and label code all place points through it. LayoutChart computes the four
 * margins lbi, lbj, lbk, lbl and the label width lbx, which the later drawing reads. The flag lbo
 * decides which argument ConvertPoint plots on which axis and which axis AxisLayout (lca) is built
 * for.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Schema;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
	internal class CartesianPlaneRenderer : sprᡝ
	{
		public override PointF GetOriginPoint()
		{
			// The origin is where both axes' ᜄ() values meet, passed through the same mapping as
			// data points.
			return TransformPoint(lbm.ᜬ().ᜄ(), lbn.ᜬ().ᜄ());
		}

		public override PointF ConvertPoint(float first, float second)
		{
			// When lbo is false the arguments are swapped, so first is plotted along lbn and
			// second along lbm.
			float x = lbo ? first : second;
			float y = lbo ? second : first;
			PointF pointF = TransformPoint(x, y);
			// The category offsets shift the point half a step right and up when an axis has ᜨ()
			// set. Y is subtracted because screen Y grows downward.
			return new PointF(pointF.X + XCategoryOffset(), pointF.Y - YCategoryOffset());
		}

		protected PointF TransformPoint(float x, float y)
		{
			x -= lbm.ᜬ().ᜋ();
			y -= lbn.ᜬ().ᜋ();
			// Example: ᜯ()=400 over a range of 10 gives a scale of 40, so x=2.5 maps to 100+lbi,
			// or to 300+lbi when ᜣ() is set. Y is flipped by default (lbu() - y*scale) because
			// screen Y grows downward, and it is left unflipped when ᜣ() is set.
			float pointX = (lbm.ᜣ() ? ᜯ() - x * XScale() : x * XScale()) + lbi;
			float pointY = (lbn.ᜣ() ? y * YScale() : lbu() - y * YScale()) + lbk;
			return new PointF(pointX, pointY);
		}

		protected override void DrawXAxis()
		{
			// The gridline span runs along lbn from its ᜋ() to its ᜈ() value, at lbm's ᜄ()
			// position.
			PointF pointF = TransformPoint(lbm.ᜬ().ᜄ(), lbn.ᜬ().ᜋ());
			PointF pointF2 = TransformPoint(lbm.ᜬ().ᜄ(), lbn.ᜬ().ᜈ());
			if (lbm.ᜧ() != null)
			{
				DrawAxisGridlines(lbm, pointF, pointF2, true, false);
			}
			if (lbm.lff() != null)
			{
				DrawAxisGridlines(lbm, pointF, pointF2, true, true);
			}
		}

		protected override void DrawYAxis()
		{
			PointF pointF = TransformPoint(lbm.ᜬ().ᜋ(), lbn.ᜬ().ᜄ());
			PointF pointF2 = TransformPoint(lbm.ᜬ().ᜈ(), lbn.ᜬ().ᜄ());
			if (lbn.ᜧ() != null)
			{
				DrawAxisGridlines(lbn, pointF, pointF2, false, false);
			}
			if (lbn.lff() != null)
			{
				DrawAxisGridlines(lbn, pointF, pointF2, false, true);
			}
		}

		protected virtual void DrawAxisGridlines(ChartAxis axis, PointF start, PointF end, bool verticalLines, bool minor)
		{
			// Minor lines use the ᜇ() labels and the lff() style; major lines use ᜊ() and ᜧ().
			CategoryLabel[] labels = minor ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
			PlotSegment pathStyle = minor ? axis.lff() : axis.ᜧ();
			for (int index = 0; index < labels.Length; index++)
			{
				CategoryLabel label = labels[index];
				// Only X of this point is kept for vertical lines and only Y for horizontal ones,
				// so the same value is passed for both coordinates.
				PointF point = TransformPoint(label.ᜀ(), label.ᜀ());
				PointF from = verticalLines ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
				PointF to = verticalLines ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
				this.ᜀ(from, to, pathStyle, minor);
			}
		}

		protected override ChartShapeGroup BuildXAxisElements()
		{
			PointF pointF = TransformPoint(lbm.ᜬ().ᜋ(), lbn.ᜬ().ᜄ());
			PointF pointF2 = TransformPoint(lbm.ᜬ().ᜈ(), lbn.ᜬ().ᜄ());
			ChartShapeGroup group = new ChartShapeGroup();
			// Everything drawn between this call and lbp.ᜂ() below goes into group, which is then
			// returned.
			lbp.ᜀ(group);
			ᜀ(pointF, pointF2, lbm.ᜅ());
			for (int index = 0; index < lbm.ᜬ().ᜇ().Length; index++)
			{
				CategoryLabel label = lbm.ᜬ().ᜇ()[index];
				// Labels whose ᜃ() is false get neither a tick nor text.
				if (!label.ᜃ())
				{
					continue;
				}
				PointF point = TransformPoint(label.ᜀ(), lbn.ᜬ().ᜄ());
				if (lbm.lfg() != TickMark.None)
				{
					float tickStart = point.Y;
					float tickEnd = point.Y;
					// Example: a tick at Y=200 with ᜑ()=5 spans 195 to 205 for Cross. Inside
					// extends it downward only when the axis is at Top, and Outside extends it
					// downward only when the axis is at Bottom; otherwise each goes upward.
					switch (lbm.lfg())
					{
					case TickMark.Cross:
						tickStart += lbm.ᜑ();
						tickEnd -= lbm.ᜑ();
						break;
					case TickMark.Inside:
						tickStart += ((lbm.ᜍ() == AxisPosition.Top) ? lbm.ᜑ() : (0f - lbm.ᜑ()));
						break;
					case TickMark.Outside:
						tickStart += ((lbm.ᜍ() == AxisPosition.Bottom) ? lbm.ᜑ() : (0f - lbm.ᜑ()));
						break;
					}
					// Ticks are drawn on the first label and on every ᜁ()-th label. A ᜁ() of 0
					// means every label and also keeps the modulo from dividing by zero.
					if (index == 0 || lbm.ᜁ() == 0 || index % lbm.ᜁ() == 0)
					{
						ᜀ(new PointF(point.X, tickStart), new PointF(point.X, tickEnd), lbm.ᜅ());
					}
				}
				// When lca exists and lbo is set, no label text is drawn here; LayoutPlotArea adds
				// lca's group for that case.
				if (lca != null && lbo)
				{
					continue;
				}
				// Example: an interval of 3 labels indices 0, 3, 6 and so on.
				if (index % XLabelInterval() == 0)
				{
					ᜁ(label, false);
				}
			}
			lbp.ᜂ();
			return group;
		}

		protected override ChartShapeGroup BuildYAxisElements()
		{
			PointF pointF = TransformPoint(lbm.ᜬ().ᜄ(), lbn.ᜬ().ᜋ());
			PointF pointF2 = TransformPoint(lbm.ᜬ().ᜄ(), lbn.ᜬ().ᜈ());
			ChartShapeGroup group = new ChartShapeGroup();
			lbp.ᜀ(group);
			ᜀ(pointF, pointF2, lbn.ᜅ());
			for (int index = 0; index < lbn.ᜬ().ᜇ().Length; index++)
			{
				CategoryLabel label = lbn.ᜬ().ᜇ()[index];
				if (!label.ᜃ())
				{
					continue;
				}
				PointF point = TransformPoint(lbm.ᜬ().ᜄ(), label.ᜀ());
				if (lbn.lfg() != TickMark.None)
				{
					float tickStart = point.X;
					float tickEnd = point.X;
					switch (lbn.lfg())
					{
					case TickMark.Cross:
						tickStart += lbn.ᜑ();
						tickEnd -= lbn.ᜑ();
						break;
					case TickMark.Inside:
						tickStart += ((lbn.ᜍ() == AxisPosition.Left) ? lbn.ᜑ() : (0f - lbn.ᜑ()));
						break;
					case TickMark.Outside:
						tickStart += ((lbn.ᜍ() == AxisPosition.Right) ? lbn.ᜑ() : (0f - lbn.ᜑ()));
						break;
					}
					// Unlike the horizontal axis, every shown Y label gets a tick, with no ᜁ()
					// thinning.
					ᜀ(new PointF(tickStart, point.Y), new PointF(tickEnd, point.Y), lbn.ᜅ());
				}
				if (index % YLabelInterval() == 0)
				{
					ᜁ(label, true);
				}
			}
			lbp.ᜂ();
			return group;
		}

		protected override void DrawAxisLabel(CategoryLabel label, bool vertical)
		{
			// Each label is anchored at the other axis's ᜆ() value. Vertical labels are limited to
			// LabelWidthLimit, and horizontal ones to the lbx width chosen by FitXAxisLabels.
			float x = vertical ? lbm.ᜬ().ᜆ() : label.ᜀ();
			float y = vertical ? label.ᜀ() : lbn.ᜬ().ᜆ();
			ChartAxis axis = vertical ? lbn : lbm;
			PointF anchor = TransformPoint(x, y);
			float maxWidth = vertical ? LabelWidthLimit() : lbx;
			sprỚ text = label.ᜀ(maxWidth, axis.lfl(), axis.ᜅ(), lbp);
			PointF position = vertical ? OffsetYAxisLabel(axis, text, anchor) : OffsetXAxisLabel(axis, text, anchor);
			text.ᜃ().ᜀ().ᜀ(position.X, position.Y);
			lbp.ᜅ().ᜁ((ChartLayer)text.ᜃ());
		}

		protected override void LayoutPlotArea()
		{
			if (lca == null)
			{
				return;
			}
			// The width and height limits passed to lca are the margins lbi and lbj only when lbo
			// is set, otherwise 0.
			float widthLimit = lbo ? lbi : 0f;
			float heightLimit = lbo ? lbj : 0f;
			ChartShapeGroup group = lca.ᜁ(widthLimit, heightLimit);
			float top = lbr ? (lbq.Height - lbl) : (lbq.Height - lca.ᜅ());
			float left = lbi - lca.ᜆ();
			// Without lbr or lbo the group starts flush at the left edge.
			if (!lbr && !lbo)
			{
				left = 0f;
			}
			group.ᜀ(new TransformMatrix());
			group.ᜀ().ᜀ(left, top);
			lbp.ᜅ().ᜁ((ChartLayer)group);
		}

		private PointF OffsetYAxisLabel(ChartAxis axis, sprỚ text, PointF anchor)
		{
			float x = anchor.X;
			float y = anchor.Y;
			// Centres the text vertically on the anchor. It is placed left of the anchor, by its
			// width plus the lbn.ᜆ() gap, when ᜮ() is set, and right of it otherwise.
			y += -YCategoryOffset() - text.ᜂ().Height / 2f;
			x += (axis.ᜮ() ? (0f - (text.ᜂ().Width + lbn.ᜆ())) : lbn.ᜆ());
			return new PointF(x, y);
		}

		private PointF OffsetXAxisLabel(ChartAxis axis, sprỚ text, PointF anchor)
		{
			float x = anchor.X;
			float y = anchor.Y;
			y += (axis.ᜮ() ? lbm.ᜆ() : (0f - (text.ᜂ().Height + lbm.ᜆ())));
			double angle = lbm.lfl().ᜁ().ᜃ().ᜂ();
			double radians = lbm.lfl().ᜁ().ᜃ().ᜃ();
			float lineHeight = AxisMath.ᜀ(lbm.lfl(), lbp, false);
			// Example: a line height of 12 at -45 degrees gives a shift of 6*sin(-45°) ≈ -4.24.
			// Angles of 0 or ±90 fall to the else branch, which centres the text on the anchor.
			float shift = (float)(lineHeight / 2f * System.Math.Sin(radians));
			if (angle > 0.0 && angle < 90.0)
			{
				x += (axis.ᜮ() ? (XCategoryOffset() + shift) : (XCategoryOffset() - text.ᜂ().Width + shift));
			}
			else if (angle < 0.0 && angle > -90.0)
			{
				x += (axis.ᜮ() ? (XCategoryOffset() - text.ᜂ().Width + shift) : (XCategoryOffset() + shift));
			}
			else
			{
				x += XCategoryOffset() - text.ᜂ().Width / 2f;
			}
			return new PointF(x, y);
		}

		internal float ComputeCategoryWidth(int seriesCount, int gapWidth, int overlap)
		{
			float step = lbo ? ComputeStepX() : StepY();
			// Example: step 60, 3 series, gap 150 and overlap 0 give 60/(3+1.5)=13.33. With
			// overlap 100 it becomes 60/(3+1.5-2)=24.
			return step / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
		}

		protected override void LayoutChart()
		{
			// Label-driven margins come first, then AxisLayout adjusts them, then the crossing
			// scaling, and finally the minimums are enforced.
			MeasureLeftMargin();
			MeasureBottomMargin();
			ApplyAxisLayout();
			ScaleMarginsToCrossing();
			EnsureMinimumMargins();
		}

		private void ScaleMarginsToCrossing()
		{
			// Only an axis with ᜏ() set scales the margin on the side chosen by its ᜮ(), using how
			// far along the other axis the crossing value lies.
			if (lbm.ᜏ())
			{
				if (lbm.ᜮ())
				{
					lbl = ScaleMargin(lbl, lbq.Height, YAxisCrossOffset(), lbn.ᜬ().ᜅ(), lbv());
				}
				else
				{
					lbk = ScaleMargin(lbk, lbq.Height, YAxisRemainder(), lbn.ᜬ().ᜅ(), lbv());
				}
			}
			if (lbn.ᜏ())
			{
				if (lbn.ᜮ())
				{
					lbi = ScaleMargin(lbi, lbq.Width, XAxisCrossOffset(), lbm.ᜬ().ᜅ(), ComputeLabelOverhang(true));
				}
				else
				{
					lbj = ScaleMargin(lbj, lbq.Width, XAxisRemainder(), lbm.ᜬ().ᜅ(), ComputeLabelOverhang(false));
				}
			}
		}

		private void EnsureMinimumMargins()
		{
			EnsureMinimumHorizontalMargins();
			EnsureMinimumVerticalMargins();
		}

		private void EnsureMinimumHorizontalMargins()
		{
			lbi = System.Math.Max(lbi, ᜰ());
			lbj = System.Math.Max(lbj, ᜰ());
		}

		private void EnsureMinimumVerticalMargins()
		{
			lbk = System.Math.Max(lbk, lbv());
			lbl = System.Math.Max(lbl, lbv());
		}

		private static float ScaleMargin(float margin, float length, float offset, float range, float minimum)
		{
			// Example: margin 80 on length 400 is 0.2 and offset 10 of range 100 is 0.1, so
			// 0.9*80=72 is returned. With margin 40 the ratio is 0.1 <= 0.1, so minimum is
			// returned.
			float marginRatio = margin / length;
			float offsetRatio = offset / range;
			if (marginRatio <= offsetRatio)
			{
				return minimum;
			}
			return (1f - offsetRatio) * margin;
		}

		protected virtual void MeasureLeftMargin()
		{
			// Skipped when lbn.lfd() or lbn.ᜀ() is set. The label width plus the gap goes on the
			// side chosen by ᜮ(), and the other side gets the ᜰ() minimum.
			if (!lbn.lfd() && !lbn.ᜀ())
			{
				float width = YLabelsWidth() + lbn.ᜆ();
				lbi = (lbn.ᜮ() ? width : ᜰ());
				lbj = (lbn.ᜮ() ? ᜰ() : width);
			}
			EnsureMinimumHorizontalMargins();
		}

		protected virtual void MeasureBottomMargin()
		{
			if (lbm.lfd() || lbm.ᜀ())
			{
				return;
			}
			FitXAxisLabels();
			SizeF labelsSize = MeasureXAxisLabels(lbx);
			float height = labelsSize.Height + lbm.ᜆ();
			lbk = (lbm.ᜮ() ? lbv() : height);
			lbl = (lbm.ᜮ() ? height : lbv());
		}

		private void ApplyAxisLayout()
		{
			// Without lbz.ᜈ().ᜂ() no AxisLayout is built and lca stays null, which later disables
			// LayoutPlotArea.
			if (lbz.ᜈ().ᜂ() == null)
			{
				return;
			}
			ChartAxis axis = lbo ? lbm : lbn;
			lca = new AxisLayout(lbz.ᜈ(), axis, lbp, lbq, lbr);
			if (lbo)
			{
				lbi = System.Math.Max(lbi, lca.ᜆ());
			}
			float left = lbo ? lbi : 0f;
			float right = lbo ? lbj : 0f;
			lca.ᜂ(left, right);
			// With lbo set, the vertical margins are replaced outright by lbv() and lca's height.
			// Otherwise lca's height and the lbm gap are added to lbl.
			if (lbo)
			{
				lbk = lbv();
				lbl = lca.ᜅ();
				return;
			}
			lbl += lca.ᜅ() + lbm.ᜆ();
		}

		private void FitXAxisLabels()
		{
			lbx = ᜯ();
			// When AngleConverter.ᜀ rejects the label angle, no fitting or rotation happens, and
			// the width is capped at the smaller of ᜯ() and lbu().
			if (!AngleConverter.ᜀ(lbm.lfl().ᜁ().ᜃ().ᜂ()))
			{
				lbx = System.Math.Min(ᜯ(), lbu());
				return;
			}
			// The fitting escalates in steps: labels at full width, then wrapped to one slot, then
			// rotated -45°, and then -90° if a line still exceeds the slot.
			float slotWidth = LabelSlotWidth();
			SizeF labelsSize = MeasureXAxisLabels(lbx);
			if (labelsSize.Width <= slotWidth)
			{
				EnsureLabelOverhang();
				return;
			}
			lbx = slotWidth;
			SizeF wrappedSize = MeasureXAxisLabels(lbx);
			if (wrappedSize.Width <= slotWidth)
			{
				EnsureLabelOverhang();
				return;
			}
			lbx = ᜯ();
			if (lbr)
			{
				float space = lbm.ᜮ() ? (lbp.ᜃ().Height - lbq.Bottom) : lbq.Top;
				// sqrt(w²/2) is w/√2, the extent of a 45° label. For example, w=100 needs about
				// 70.7. If that doesn't fit in the space outside lbq, the labels stay unrotated.
				float diagonal = (float)System.Math.Sqrt(labelsSize.Width * labelsSize.Width / 2f);
				if (space < diagonal)
				{
					return;
				}
			}
			if (labelsSize.Width >= slotWidth)
			{
				lbm.lfl().ᜁ().ᜀ(new bgz(sprὁ.ᜁ(-45.0)));
			}
			float left = lbi;
			float right = lbj;
			EnsureLabelOverhang();
			slotWidth = LabelSlotWidth();
			float lineHeight = AxisMath.ᜀ(lbm.lfl(), lbp, false);
			if (lineHeight >= slotWidth)
			{
				lbm.lfl().ᜁ().ᜀ(new bgz(sprὁ.ᜁ(-90.0)));
				// Restores the margins saved before EnsureLabelOverhang widened them for the -45°
				// layout.
				lbi = left;
				lbj = right;
			}
		}

		private void EnsureLabelOverhang()
		{
			float left = ComputeLabelOverhang(true);
			float right = ComputeLabelOverhang(false);
			// Repeats until both margins cover the overhang as measured again after the last
			// widening.
			while (lbi < left || lbj < right)
			{
				lbi = System.Math.Max(lbi, left);
				lbj = System.Math.Max(lbj, right);
				left = ComputeLabelOverhang(true);
				right = ComputeLabelOverhang(false);
			}
		}

		private float LabelSlotWidth()
		{
			// Example: 10 ᜌ() labels with an interval of 3 give round(3.33)=3 slots. With an
			// interval of 1 or less the count is ᜌ()-1.
			int count = (XLabelInterval() > 1) ? ((int)System.Math.Round((double)lbm.ᜬ().ᜌ() / (double)XLabelInterval())) : (lbm.ᜬ().ᜌ() - 1);
			if (lbr)
			{
				return lbq.Width / count;
			}
			return ᜯ() / count;
		}

		private SizeF MeasureXAxisLabels(float maxWidth)
		{
			float width = 0f;
			float height = 0f;
			CategoryLabel[] labels = lbm.ᜬ().ᜇ();
			for (int index = 0; index < labels.Length; index++)
			{
				sprỚ text = labels[index].ᜀ(maxWidth, lbm.lfl(), lbm.ᜅ(), lbp);
				width = System.Math.Max(text.ᜂ().Width, width);
				height = System.Math.Max(text.ᜂ().Height, height);
			}
			return new SizeF(width, height);
		}

		private float ComputeLabelOverhang(bool atStart)
		{
			if (lbm.lfd() || lbm.ᜀ())
			{
				return 0f;
			}
			// ᜣ() swaps which end of the label list sits at the start side.
			bool fromStart = atStart ? (!lbm.ᜣ()) : lbm.ᜣ();
			SizeF edgeSize = MeasureEdgeLabel(fromStart);
			double angle = lbm.lfl().ᜁ().ᜃ().ᜂ();
			if (angle > 0.0 && angle < 90.0)
			{
				if (atStart == lbm.ᜮ())
				{
					return 0f;
				}
				return lbm.ᜨ() ? (edgeSize.Width - ComputeStepX() / 2f) : edgeSize.Width;
			}
			if (angle < 0.0 && angle > -90.0)
			{
				if (atStart != lbm.ᜮ())
				{
					return 0f;
				}
				return lbm.ᜨ() ? (edgeSize.Width - ComputeStepX() / 2f) : edgeSize.Width;
			}
			// For 0 or ±90 degrees, half the edge label hangs over unless ᜨ() is set, in which
			// case the label fits inside its category.
			return lbm.ᜨ() ? 0f : (edgeSize.Width / 2f);
		}

		private SizeF MeasureEdgeLabel(bool fromStart)
		{
			// Walks inward from the chosen end past labels whose ᜉ() is default, to measure the
			// first non-default one.
			int index = fromStart ? 0 : (lbm.ᜬ().ᜇ().Length - 1);
			CategoryLabel label = lbm.ᜬ().ᜇ()[index];
			if (fromStart)
			{
				while (label.ᜉ() == default && index < lbm.ᜬ().ᜇ().Length)
				{
					label = lbm.ᜬ().ᜇ()[index++];
				}
			}
			else
			{
				while (label.ᜉ() == default && index >= 0)
				{
					label = lbm.ᜬ().ᜇ()[index--];
				}
			}
			sprỚ text = label.ᜀ(lbx, lbm.lfl(), lbm.ᜅ(), lbp);
			return text.ᜂ().Size;
		}

		private SizeF MeasureLabels(CategoryLabel[] labels, ChartAxis axis)
		{
			float width = 0f;
			float height = 0f;
			for (int index = 0; index < labels.Length; index++)
			{
				sprỚ text = labels[index].ᜀ(LabelWidthLimit(), axis.lfl(), axis.ᜅ(), lbp);
				width = System.Math.Max(width, text.ᜂ().Width);
				height = System.Math.Max(height, text.ᜂ().Height);
			}
			return new SizeF(width, height);
		}

		[SpecialName]
		public override DmlChartPlaneType PlaneType()
		{
			return DmlChartPlaneType.Cartesian;
		}

		[SpecialName]
		private float LabelWidthLimit()
		{
			// Without lbr the limit comes from lbp.ᜈ(). With lbr it is the space outside lbq on
			// the side given by lbn.ᜮ().
			if (!lbr)
			{
				return lbp.ᜈ();
			}
			if (lbn.ᜮ())
			{
				return lbq.Left + ᜰ();
			}
			return lbp.ᜃ().Width - lbq.Right;
		}

		[SpecialName]
		private float YScale()
		{
			return lbu() / lbn.ᜬ().ᜅ();
		}

		[SpecialName]
		private float XScale()
		{
			return ᜯ() / lbm.ᜬ().ᜅ();
		}

		[SpecialName]
		private float YAxisCrossOffset()
		{
			float distance = lbn.ᜣ() ? (lbn.ᜬ().ᜈ() - lbn.ᜬ().ᜄ()) : (lbn.ᜬ().ᜄ() - lbn.ᜬ().ᜋ());
			return System.Math.Abs(distance);
		}

		[SpecialName]
		private float YAxisRemainder()
		{
			return lbn.ᜬ().ᜅ() - YAxisCrossOffset();
		}

		[SpecialName]
		private float XAxisCrossOffset()
		{
			float distance = lbm.ᜣ() ? (lbm.ᜬ().ᜈ() - lbm.ᜬ().ᜄ()) : (lbm.ᜬ().ᜄ() - lbm.ᜬ().ᜋ());
			return System.Math.Abs(distance);
		}

		[SpecialName]
		private float XAxisRemainder()
		{
			return lbm.ᜬ().ᜅ() - XAxisCrossOffset();
		}

		[SpecialName]
		private float YLabelsWidth()
		{
			return YLabelsSize().Width;
		}

		[SpecialName]
		private float StepY()
		{
			// Spacing between consecutive labels. For example, lbu()=300 with 7 labels gives 50.
			return lbu() / (lbn.ᜬ().ᜇ().Length - 1);
		}

		[SpecialName]
		private float MajorStepY()
		{
			return lbu() / (lbn.ᜬ().ᜌ() - 1);
		}

		[SpecialName]
		private int YLabelInterval()
		{
			return AxisMath.ᜀ(MajorStepY(), lbn.lfl(), lbp);
		}

		[SpecialName]
		protected float ComputeStepX()
		{
			return ᜯ() / (lbm.ᜬ().ᜇ().Length - 1);
		}

		[SpecialName]
		private float MajorStepX()
		{
			return ᜯ() / (lbm.ᜬ().ᜌ() - 1);
		}

		[SpecialName]
		private int XLabelInterval()
		{
			// A positive ᜯ() on lbm overrides the interval that AxisMath computes from the major
			// step.
			if (lbm.ᜯ() > 0)
			{
				return lbm.ᜯ();
			}
			return AxisMath.ᜀ(MajorStepX(), lbm.lfl(), lbp);
		}

		[SpecialName]
		private float XCategoryOffset()
		{
			if (!lbm.ᜨ())
			{
				return 0f;
			}
			return ComputeStepX() / 2f;
		}

		[SpecialName]
		private float YCategoryOffset()
		{
			if (!lbn.ᜨ())
			{
				return 0f;
			}
			return StepY() / 2f;
		}

		[SpecialName]
		private SizeF YLabelsSize()
		{
			// lbw caches the measured Y label size. Empty means it has not been measured yet, so
			// the measurement runs at most once while lbw stays non-empty.
			if (lbw.IsEmpty)
			{
				lbw = MeasureLabels(lbn.ᜬ().ᜇ(), lbn);
			}
			return lbw;
		}
	}
}
