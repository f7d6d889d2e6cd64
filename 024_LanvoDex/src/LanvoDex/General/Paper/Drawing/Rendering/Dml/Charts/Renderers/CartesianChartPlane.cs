/*
 * Lays out and draws a rectangular two-axis chart plane: it turns axis values into page points,
 * draws axis lines, tick marks, gridlines and tick labels, and sizes the four margins around the
 * plot. MapToPlane is the shared conversion that nearly every drawing and label method goes
 * through, and it reads MarginLeft and MarginTop, so ResetMargins must settle the margins before
 * anything is drawn. ResetMargins runs its steps in a fixed order: label spacing, vertical
 * spacing, data table, origin adjustment, then minimum margins. IsSwapped exchanges the roles of
 * the two inputs of GetLabelLocation and picks the axis the data table uses. Tick labels are
 * measured through DataPoint.wtl at a wrap width held in uua, and the secondary label size is
 * cached in utz.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
	internal class CartesianChartPlane : PlotLayoutBase
	{
		/// <summary>
		/// Maps the uzo().rta() values of both axes to a single plane point.
		/// </summary>
		public override PointF __n0e17daca5f3e175f448bacac()
		{
			return this.MapToPlane(this.PrimaryAxis.uzo().rta(), this.SecondaryAxis.uzo().rta());
		}

		/// <summary>
		/// When IsSwapped the first value is horizontal; otherwise the second is. The point then
		/// moves right by the primary offset and has the secondary offset subtracted from Y, both
		/// zero unless the axis's uzs() is set.
		/// </summary>
		public override PointF GetLabelLocation(float first, float second)
		{
			float x = this.IsSwapped ? first : second;
			float y = this.IsSwapped ? second : first;
			PointF point = this.MapToPlane(x, y);
			return new PointF(point.X + this.GetPrimaryOffset(), point.Y - this.GetSecondaryOffset());
		}

		/// <summary>
		/// Subtracts each axis's uzo().rsx() value and scales by inner size over uzo().rsv().
		/// Example: InnerWidth 400, rsv 100, rsx 0, x 25 gives 25 * 4 = 100, or 400 - 100 = 300
		/// when uzx() is set, before MarginLeft is added.
		/// </summary>
		protected PointF MapToPlane(float x, float y)
		{
			x = x - this.PrimaryAxis.uzo().rsx();
			y = y - this.SecondaryAxis.uzo().rsx();

			float left = this.PrimaryAxis.uzx() ? this.InnerWidth() - x * this.GetPrimaryScale() : x * this.GetPrimaryScale();
			left = left + this.MarginLeft;

			// The flip here is the reverse of the horizontal one: without uzx() the value is
			// measured up from the bottom. Example: InnerHeight 300, rsv 50, y 10 gives 300 - 60 =
			// 240.
			float top = this.SecondaryAxis.uzx() ? y * this.GetSecondaryScale() : this.InnerHeight() - y * this.GetSecondaryScale();
			top = top + this.MarginTop;

			return new PointF(left, top);
		}

		/// <summary>
		/// The two endpoints span the secondary range from rsx to rsw at the primary rta value.
		/// DrawTickSegments keeps their Y values and takes each line's X from a tick, so the lines
		/// are vertical. The uym set is drawn before the uza set.
		/// </summary>
		protected override void UpdatePrimaryLayout()
		{
			PointF point = this.MapToPlane(this.PrimaryAxis.uzo().rta(), this.SecondaryAxis.uzo().rsx());
			PointF point1 = this.MapToPlane(this.PrimaryAxis.uzo().rta(), this.SecondaryAxis.uzo().rsw());
			if (this.PrimaryAxis.uym() != null)
			{
				this.DrawTickSegments(this.PrimaryAxis, point, point1, true, false);
			}
			if (this.PrimaryAxis.uza() != null)
			{
				this.DrawTickSegments(this.PrimaryAxis, point, point1, true, true);
			}
		}

		/// <summary>
		/// Mirror of UpdatePrimaryLayout: the endpoints span the primary range, and with isPrimary
		/// false each line is horizontal at a tick's Y.
		/// </summary>
		protected override void UpdateSecondaryLayout()
		{
			PointF point = this.MapToPlane(this.PrimaryAxis.uzo().rsx(), this.SecondaryAxis.uzo().rta());
			PointF point1 = this.MapToPlane(this.PrimaryAxis.uzo().rsw(), this.SecondaryAxis.uzo().rta());
			if (this.SecondaryAxis.uym() != null)
			{
				this.DrawTickSegments(this.SecondaryAxis, point, point1, false, false);
			}
			if (this.SecondaryAxis.uza() != null)
			{
				this.DrawTickSegments(this.SecondaryAxis, point, point1, false, true);
			}
		}

		/// <summary>
		/// isMajor selects both the point list (rst or rsu) and the line style (uza or uym), so
		/// they always match. The tick value is mapped on both coordinates, but only X (primary) or
		/// Y (secondary) is kept; the other coordinate comes from the endpoints.
		/// </summary>
		protected virtual void DrawTickSegments(ChartAxis axis, PointF from, PointF to, bool isPrimary, bool isMajor)
		{
			DataPoint[] points = isMajor ? axis.uzo().rst() : axis.uzo().rsu();
			ChartLines lines = isMajor ? axis.uza() : axis.uym();

			foreach (DataPoint point in points)
			{
				PointF location = this.MapToPlane(point.__n6b86b273ff34fce19d6b804e(), point.__n6b86b273ff34fce19d6b804e());
				PointF start = isPrimary ? new PointF(location.X, from.Y) : new PointF(from.X, location.Y);
				PointF end = isPrimary ? new PointF(location.X, to.Y) : new PointF(to.X, location.Y);
				this.DrawLineWithAxis(start, end, lines, isMajor);
			}
		}

		/// <summary>
		/// ahlo opens the element and ahly closes it after the loop, so any early return added
		/// between them would leave it open. The axis line runs along the primary range at the
		/// secondary rta value. Ticks whose __nef2d127de37b942baad06145() is false get neither a
		/// mark nor a label.
		/// </summary>
		protected override LayoutElement2 CreatePrimaryAxisView()
		{
			PointF point = this.MapToPlane(this.PrimaryAxis.uzo().rsx(), this.SecondaryAxis.uzo().rta());
			PointF point1 = this.MapToPlane(this.PrimaryAxis.uzo().rsw(), this.SecondaryAxis.uzo().rta());
			LayoutElement2 element = new LayoutElement2();
			this.ChartContext.ahlo(element);
			this.DrawLine(point, point1, this.PrimaryAxis.uzk());
			int num = 0;
			while (num < this.PrimaryAxis.uzo().rst().Length)
			{
				DataPoint tickMark = this.PrimaryAxis.uzo().rst()[num];
				if (tickMark.__nef2d127de37b942baad06145())
				{
					PointF pointF = this.MapToPlane(tickMark.__n6b86b273ff34fce19d6b804e(), this.SecondaryAxis.uzo().rta());
					if (this.PrimaryAxis.uzc() != TickMark.None)
					{
						float y = pointF.Y;
						float single = pointF.Y;
						switch (this.PrimaryAxis.uzc())
						{
							// Cross reaches vac() to both sides of the axis; Inside and Outside
							// reach one side only, with the sign chosen from uzv().
							case TickMark.Cross:
								y = y + this.PrimaryAxis.vac();
								single = single - this.PrimaryAxis.vac();
								break;
							case TickMark.Inside:
								y = y + (this.PrimaryAxis.uzv() == AxisPosition.Top ? this.PrimaryAxis.vac() : -this.PrimaryAxis.vac());
								break;
							case TickMark.None:
								break;
							case TickMark.Outside:
								y = y + (this.PrimaryAxis.uzv() == AxisPosition.Bottom ? this.PrimaryAxis.vac() : -this.PrimaryAxis.vac());
								break;
						}

						// Example: uzl() of 3 draws marks at indices 0, 3, 6. The zero test comes
						// before the modulo, so num % 0 is never evaluated.
						if (num == 0 || this.PrimaryAxis.uzl() == 0 || num % this.PrimaryAxis.uzl() == 0)
						{
							this.DrawLine(new PointF(pointF.X, y), new PointF(pointF.X, single), this.PrimaryAxis.uzk());
						}
					}

					// When a data table (uud) exists and the plane is swapped, primary labels are
					// skipped.
					if ((this.uud == null || !this.IsSwapped) && num % this.GetLabelInterval() == 0)
					{
						this.__n4e07408562bedb8b60ce05c1(tickMark, false);
					}
				}

				num++;
			}

			this.ChartContext.ahly();
			return element;
		}

		/// <summary>
		/// Same structure as the primary view, turned a quarter: marks are horizontal. Every
		/// visible tick gets a mark, with no uzl() spacing. Labels follow
		/// GetSecondaryLabelInterval, with no check on the data table.
		/// </summary>
		protected override LayoutElement2 CreateSecondaryAxisView()
		{
			PointF point = this.MapToPlane(this.PrimaryAxis.uzo().rta(), this.SecondaryAxis.uzo().rsx());
			PointF point1 = this.MapToPlane(this.PrimaryAxis.uzo().rta(), this.SecondaryAxis.uzo().rsw());
			LayoutElement2 element = new LayoutElement2();
			this.ChartContext.ahlo(element);
			this.DrawLine(point, point1, this.SecondaryAxis.uzk());
			int num = 0;
			while (num < this.SecondaryAxis.uzo().rst().Length)
			{
				DataPoint tickMark = this.SecondaryAxis.uzo().rst()[num];
				if (tickMark.__nef2d127de37b942baad06145())
				{
					PointF pointF = this.MapToPlane(this.PrimaryAxis.uzo().rta(), tickMark.__n6b86b273ff34fce19d6b804e());
					if (this.SecondaryAxis.uzc() != TickMark.None)
					{
						float x = pointF.X;
						float single = pointF.X;
						switch (this.SecondaryAxis.uzc())
						{
							case TickMark.Cross:
								x = x + this.SecondaryAxis.vac();
								single = single - this.SecondaryAxis.vac();
								break;
							case TickMark.Inside:
								x = x + (this.SecondaryAxis.uzv() == AxisPosition.Left ? this.SecondaryAxis.vac() : -this.SecondaryAxis.vac());
								break;
							case TickMark.None:
								break;
							case TickMark.Outside:
								x = x + (this.SecondaryAxis.uzv() == AxisPosition.Right ? this.SecondaryAxis.vac() : -this.SecondaryAxis.vac());
								break;
						}

						this.DrawLine(new PointF(x, pointF.Y), new PointF(single, pointF.Y), this.SecondaryAxis.uzk());
					}

					if (num % this.GetSecondaryLabelInterval() == 0)
					{
						this.__n4e07408562bedb8b60ce05c1(tickMark, true);
					}
				}

				num++;
			}

			this.ChartContext.ahly();
			return element;
		}

		/// <summary>
		/// A secondary label sits at the primary rtb value, and a primary label at the secondary
		/// rtb value. Primary labels wrap at uua from FitPrimaryLabels; secondary ones wrap at
		/// GetLabelWrapWidth. The label group is translated with alhe and added to the ahlp()
		/// collection.
		/// </summary>
		protected override void DrawElement(DataPoint point, bool isSecondary)
		{
			float x = isSecondary ? this.PrimaryAxis.uzo().rtb() : point.__n6b86b273ff34fce19d6b804e();
			float y = isSecondary ? point.__n6b86b273ff34fce19d6b804e() : this.SecondaryAxis.uzo().rtb();
			ChartAxis axis = isSecondary ? this.SecondaryAxis : this.PrimaryAxis;
			PointF location = this.MapToPlane(x, y);
			float width = isSecondary ? this.GetLabelWrapWidth() : this.uua;
			LabelLayout2 label = point.wtl(width, axis.uzm(), axis.uzk(), this.ChartContext);
			PointF position = isSecondary
				? this.GetSecondaryLabelPosition(axis, label, location)
				: this.GetPrimaryLabelPosition(axis, label, location);
			label.Group().Page().alhe(position.X, position.Y);
			this.ChartContext.ahlp().Add3((TreeNode)label.Group());
		}

		/// <summary>
		/// Does nothing without a data table. The table gets the side margins only when swapped.
		/// When active it sits just above the bottom margin; otherwise it ends at the plot area's
		/// bottom. It is shifted left by its widest entry, except when neither active nor swapped,
		/// where it starts at 0.
		/// </summary>
		protected override void OnInitialized()
		{
			if (this.uud == null)
			{
				return;
			}

			float left = this.IsSwapped ? this.MarginLeft : 0f;
			float right = this.IsSwapped ? this.MarginRight : 0f;
			LayoutElement2 layout = this.uud.CreateLayout(left, right);

			float top = this.IsActive
				? this.PlotArea.Height - this.MarginBottom
				: this.PlotArea.Height - this.uud.TotalHeight();
			float offsetX = this.MarginLeft - this.uud.MaxWidth();
			if (!this.IsActive && !this.IsSwapped)
			{
				offsetX = 0f;
			}

			layout.SetParentElement(new TransformMatrix2());
			layout.Page().alhe(offsetX, top);
			this.ChartContext.ahlp().Add3((TreeNode)layout);
		}

		/// <summary>
		/// Centres the label vertically on the tick and lifts it by the secondary offset. Example:
		/// label width 30, vad() 5: with uzu() the left edge sits 35 left of the tick, otherwise 5
		/// to its right.
		/// </summary>
		private PointF GetSecondaryLabelPosition(ChartAxis axis, LabelLayout2 label, PointF location)
		{
			float x = location.X;
			float y = location.Y;
			y = y + (-this.GetSecondaryOffset() - label.Bounds().Height / 2f);
			x = x + (axis.uzu() ? -(label.Bounds().Width + this.SecondaryAxis.vad()) : this.SecondaryAxis.vad());
			return new PointF(x, y);
		}

		/// <summary>
		/// With uzu() the label hangs vad() below the point; otherwise its bottom sits vad() above
		/// it.
		/// </summary>
		private PointF GetPrimaryLabelPosition(ChartAxis axis, LabelLayout2 label, PointF location)
		{
			float x = location.X;
			float y = location.Y;
			y = y + (axis.uzu() ? this.PrimaryAxis.vad() : -(label.Bounds().Height + this.PrimaryAxis.vad()));

			double rotation = this.PrimaryAxis.uzm().aqnr().adou().aovl();
			double angle = this.PrimaryAxis.uzm().aqnr().adou().aovk();
			float maximum = ChartFormatHelper.ComputeAxisMaximum(this.PrimaryAxis.uzm(), this.ChartContext, false);
			// Half the maximum from ComputeAxisMaximum times the sine of aovk() feeds the sideways
			// shift for labels rotated strictly between -90 and 90 degrees.
			float offset = (float)(maximum / 2f * Math.Sin(angle));

			if (rotation > 0d && rotation < 90d)
			{
				x = x + (axis.uzu()
					? this.GetPrimaryOffset() + offset
					: this.GetPrimaryOffset() - label.Bounds().Width + offset);
			}
			else if (rotation < 0d && rotation > -90d)
			{
				x = x + (axis.uzu()
					? this.GetPrimaryOffset() - label.Bounds().Width + offset
					: this.GetPrimaryOffset() + offset);
			}
			else
			{
				// At 0, ±90 or beyond, the label is centred: a 40-wide label with no uzs() starts
				// 20 left of the tick.
				x = x + (this.GetPrimaryOffset() - label.Bounds().Width / 2f);
			}

			return new PointF(x, y);
		}

		/// <summary>
		/// Example: step 60, count 3, gapWidth 150, overlap 0 gives 60 / (3 + 1.5) = 13.33; with
		/// overlap 50 it gives 60 / (3 + 1.5 - 1) = 17.14.
		/// </summary>
		internal float ComputeAxisScale(int count, int gapWidth, int overlap)
		{
			float step = this.IsSwapped ? this.GetStepWidth() : this.GetSecondaryStepWidth();
			return step / (count + gapWidth / 100f - overlap / 100f * (count - 1));
		}

		/// <summary>
		/// Order matters: each step reads margins set by the earlier ones, and EnsureMinimumMargins
		/// runs last so nothing drops below the half-size floors.
		/// </summary>
		protected override void ResetMargins()
		{
			this.LayoutLabelSpacing();
			this.LayoutVerticalSpacing();
			this.LayoutDataTable();
			this.AdjustMarginsToOrigin();
			this.EnsureMinimumMargins();
		}

		/// <summary>
		/// When an axis's uzw() is set, the margin on its uzu() side is rescaled by the share of
		/// the other axis's range between its rta value and its rsx or rsw end (from uzx()); the
		/// opposite margin uses the remaining share of the range.
		/// </summary>
		private void AdjustMarginsToOrigin()
		{
			if (this.PrimaryAxis.uzw())
			{
				if (this.PrimaryAxis.uzu())
				{
					this.MarginBottom = AdjustMargin(this.MarginBottom, this.PlotArea.Height, this.GetSecondaryOriginOffset(), this.SecondaryAxis.uzo().rsv(), this.GetPrimaryHalfSize());
				}
				else
				{
					this.MarginTop = AdjustMargin(this.MarginTop, this.PlotArea.Height, this.GetSecondaryRemainder(), this.SecondaryAxis.uzo().rsv(), this.GetPrimaryHalfSize());
				}
			}

			if (this.SecondaryAxis.uzw())
			{
				if (this.SecondaryAxis.uzu())
				{
					this.MarginLeft = AdjustMargin(this.MarginLeft, this.PlotArea.Width, this.GetPrimaryOriginOffset(), this.PrimaryAxis.uzo().rsv(), this.GetLabelOverhang(true));
				}
				else
				{
					this.MarginRight = AdjustMargin(this.MarginRight, this.PlotArea.Width, this.GetPrimaryRemainder(), this.PrimaryAxis.uzo().rsv(), this.GetLabelOverhang(false));
				}
			}
		}

		private void EnsureMinimumMargins()
		{
			this.EnsureHorizontalMargins();
			this.EnsureVerticalMargins();
		}

		private void EnsureHorizontalMargins()
		{
			this.MarginLeft = Math.Max(this.MarginLeft, this.GetSecondaryHalfSize());
			this.MarginRight = Math.Max(this.MarginRight, this.GetSecondaryHalfSize());
		}

		private void EnsureVerticalMargins()
		{
			this.MarginTop = Math.Max(this.MarginTop, this.GetPrimaryHalfSize());
			this.MarginBottom = Math.Max(this.MarginBottom, this.GetPrimaryHalfSize());
		}

		/// <summary>
		/// Example: margin 40 over length 200 (0.2) against offset 10 over range 100 (0.1) returns
		/// 0.9 * 40 = 36; an offset of 30 (0.3) returns the fallback. A zero range makes the ratio
		/// infinite or NaN, the comparison fails, and the fallback is returned.
		/// </summary>
		private static float AdjustMargin(float margin, float length, float offset, float range, float fallback)
		{
			float ratio = offset / range;
			if (margin / length > ratio)
			{
				return (1f - ratio) * margin;
			}

			return fallback;
		}

		protected virtual void LayoutLabelSpacing()
		{
			// Unless uyv() or uzt() is set, the uzu() side gets the widest secondary label plus
			// vad(), and the other side the half size.
			if (!this.SecondaryAxis.uyv() && !this.SecondaryAxis.uzt())
			{
				float width = this.GetSecondaryLabelsWidth() + this.SecondaryAxis.vad();
				this.MarginLeft = this.SecondaryAxis.uzu() ? width : this.GetSecondaryHalfSize();
				this.MarginRight = this.SecondaryAxis.uzu() ? this.GetSecondaryHalfSize() : width;
			}
			this.EnsureHorizontalMargins();
		}

		protected virtual void LayoutVerticalSpacing()
		{
			if (this.PrimaryAxis.uyv() || this.PrimaryAxis.uzt())
			{
				return;
			}

			// Runs first because it sets uua and may rotate the labels, and both change the height
			// measured next.
			this.FitPrimaryLabels();
			float height = this.GetMajorLabelsSize(this.uua).Height + this.PrimaryAxis.vad();
			this.MarginTop = this.PrimaryAxis.uzu() ? this.GetPrimaryHalfSize() : height;
			this.MarginBottom = this.PrimaryAxis.uzu() ? height : this.GetPrimaryHalfSize();
		}

		private void LayoutDataTable()
		{
			// Without aqnj() there is no table, uud stays as it was, and the margins are left
			// unchanged.
			if (this.uuc.ahmv().aqnj() == null)
			{
				return;
			}

			ChartAxis axis = this.IsSwapped ? this.PrimaryAxis : this.SecondaryAxis;
			this.uud = new ChartLayoutEngine(this.uuc.ahmv(), axis, this.ChartContext, this.PlotArea, this.IsActive);
			// Swapped, the table sits beside the plot: the left margin widens to its widest entry,
			// and the table height becomes the bottom margin. Otherwise its height plus vad() is
			// added below the existing margin.
			if (this.IsSwapped)
			{
				this.MarginLeft = Math.Max(this.MarginLeft, this.uud.MaxWidth());
			}

			float left = this.IsSwapped ? this.MarginLeft : 0f;
			float right = this.IsSwapped ? this.MarginRight : 0f;
			this.uud.LayoutRows(left, right);

			if (this.IsSwapped)
			{
				this.MarginTop = this.GetPrimaryHalfSize();
				this.MarginBottom = this.uud.TotalHeight();
				return;
			}

			this.MarginBottom = this.MarginBottom + (this.uud.TotalHeight() + this.PrimaryAxis.vad());
		}

		/// <summary>
		/// Tries, in turn: labels at full inner width, labels wrapped to one slot, a -45 degree
		/// rotation, then -90 degrees. It stops at the first that fits. If MathUtil2.ajqv rejects
		/// the current rotation, the width is set to the smaller inner dimension and nothing else
		/// is tried.
		/// </summary>
		private void FitPrimaryLabels()
		{
			this.uua = this.InnerWidth();
			if (!MathUtil2.ajqv(this.PrimaryAxis.uzm().aqnr().adou().aovl()))
			{
				this.uua = Math.Min(this.InnerWidth(), this.InnerHeight());
				return;
			}

			float available = this.GetLabelSlotWidth();
			SizeF size = this.GetMajorLabelsSize(this.uua);
			if (size.Width <= available)
			{
				this.FitLabelOverhang();
				return;
			}

			this.uua = available;
			SizeF wrapped = this.GetMajorLabelsSize(this.uua);
			if (wrapped.Width <= available)
			{
				this.FitLabelOverhang();
				return;
			}

			this.uua = this.InnerWidth();
			if (this.IsActive)
			{
				float space = this.PrimaryAxis.uzu()
					? this.ChartContext.ahlt().Height - this.PlotArea.Bottom
					: this.PlotArea.Top;
				// sqrt(w² / 2) is w / √2; a 100-wide label needs 70.7 of room outside the plot on
				// its side, or the labels stay unrotated at full width.
				float diagonal = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
				if (space < diagonal)
				{
					return;
				}
			}

			if (size.Width >= available)
			{
				this.PrimaryAxis.uzm().aqnr().adok(new AffineTransform(UnitConverter.DegreesToAngleUnits(-45d)));
			}

			// Saved before FitLabelOverhang so the -90 case can undo the margin growth caused by
			// the -45 overhang.
			float left = this.MarginLeft;
			float right = this.MarginRight;
			this.FitLabelOverhang();
			available = this.GetLabelSlotWidth();
			float maximum = ChartFormatHelper.ComputeAxisMaximum(this.PrimaryAxis.uzm(), this.ChartContext, false);
			if (maximum >= available)
			{
				this.PrimaryAxis.uzm().aqnr().adok(new AffineTransform(UnitConverter.DegreesToAngleUnits(-90d)));
				this.MarginLeft = left;
				this.MarginRight = right;
			}
		}

		/// <summary>
		/// Margins only grow here. Overhangs are recomputed after each widening, and the loop stops
		/// only when both margins cover them.
		/// </summary>
		private void FitLabelOverhang()
		{
			float left = this.GetLabelOverhang(true);
			float right = this.GetLabelOverhang(false);
			while (this.MarginLeft < left || this.MarginRight < right)
			{
				this.MarginLeft = Math.Max(this.MarginLeft, left);
				this.MarginRight = Math.Max(this.MarginRight, right);
				left = this.GetLabelOverhang(true);
				right = this.GetLabelOverhang(false);
			}
		}

		/// <summary>
		/// Example: rsz() 11 with interval 2 gives Math.Round(5.5) = 6 slots; with interval 1 it
		/// gives 10 slots. When active the slots divide the full plot width, otherwise the inner
		/// width.
		/// </summary>
		private float GetLabelSlotWidth()
		{
			int count;
			if (this.GetLabelInterval() > 1)
			{
				count = (int)Math.Round((double)this.PrimaryAxis.uzo().rsz() / (double)this.GetLabelInterval());
			}
			else
			{
				count = this.PrimaryAxis.uzo().rsz() - 1;
			}

			if (this.IsActive)
			{
				return this.PlotArea.Width / count;
			}

			return this.InnerWidth() / count;
		}

		/// <summary>
		/// Width and height are maxima taken separately and may come from different labels; an
		/// empty tick list gives 0 by 0.
		/// </summary>
		private SizeF GetMajorLabelsSize(float width)
		{
			float maxWidth = 0f;
			float maxHeight = 0f;
			foreach (DataPoint point in this.PrimaryAxis.uzo().rst())
			{
				LabelLayout2 label = point.wtl(width, this.PrimaryAxis.uzm(), this.PrimaryAxis.uzk(), this.ChartContext);
				maxWidth = Math.Max(label.Bounds().Width, maxWidth);
				maxHeight = Math.Max(label.Bounds().Height, maxHeight);
			}

			return new SizeF(maxWidth, maxHeight);
		}

		/// <summary>
		/// Returns 0 when uyv() or uzt() is set. uzx() decides whether the left side measures the
		/// first or last label. Rotated labels lean to one side only, with no overhang on the
		/// other; there the full width counts, less half a step when uzs(). Unrotated labels
		/// overhang by half their width, or by nothing when uzs().
		/// </summary>
		private float GetLabelOverhang(bool leftSide)
		{
			if (this.PrimaryAxis.uyv() || this.PrimaryAxis.uzt())
			{
				return 0f;
			}

			bool fromStart = leftSide ? !this.PrimaryAxis.uzx() : this.PrimaryAxis.uzx();
			SizeF size = this.GetEdgeLabelSize(fromStart);
			double rotation = this.PrimaryAxis.uzm().aqnr().adou().aovl();

			if (rotation > 0d && rotation < 90d)
			{
				if (this.PrimaryAxis.uzu() == leftSide)
				{
					return 0f;
				}
			}
			else if (rotation < 0d && rotation > -90d)
			{
				if (this.PrimaryAxis.uzu() != leftSide)
				{
					return 0f;
				}
			}
			else
			{
				return this.PrimaryAxis.uzs() ? 0f : size.Width / 2f;
			}

			return this.PrimaryAxis.uzs() ? size.Width - this.GetStepWidth() / 2f : size.Width;
		}

		/// <summary>
		/// Starts at the chosen end and steps inward while the point's wtj() is 0, then measures
		/// that point at width uua.
		/// </summary>
		private SizeF GetEdgeLabelSize(bool fromStart)
		{
			int index = fromStart ? 0 : this.PrimaryAxis.uzo().rst().Length - 1;
			DataPoint point = this.PrimaryAxis.uzo().rst()[index];
			if (fromStart)
			{
				while (point.wtj() == 0 && index < this.PrimaryAxis.uzo().rst().Length)
				{
					point = this.PrimaryAxis.uzo().rst()[index++];
				}
			}
			else
			{
				while (point.wtj() == 0 && index >= 0)
				{
					point = this.PrimaryAxis.uzo().rst()[index--];
				}
			}

			return point.wtl(this.uua, this.PrimaryAxis.uzm(), this.PrimaryAxis.uzk(), this.ChartContext).Bounds().Size;
		}

		/// <summary>
		/// Same measurement as GetMajorLabelsSize, but for any axis and at GetLabelWrapWidth.
		/// </summary>
		private SizeF GetLabelsSize(DataPoint[] points, ChartAxis axis)
		{
			float maxWidth = 0f;
			float maxHeight = 0f;
			for (int i = 0; i < points.Length; i++)
			{
				LabelLayout2 label = points[i].wtl(this.GetLabelWrapWidth(), axis.uzm(), axis.uzk(), this.ChartContext);
				maxWidth = Math.Max(maxWidth, label.Bounds().Width);
				maxHeight = Math.Max(maxHeight, label.Bounds().Height);
			}

			return new SizeF(maxWidth, maxHeight);
		}

		public override DmlChartPlaneType GetPlaneType()
		{
			return DmlChartPlaneType.Cartesian;
		}

		/// <summary>
		/// When not active, the context's ahlw() value is used. When active, the width is the room
		/// beside the plot on the secondary axis's uzu() side.
		/// </summary>
		private float GetLabelWrapWidth()
		{
			if (!this.IsActive)
			{
				return this.ChartContext.ahlw();
			}

			if (this.SecondaryAxis.uzu())
			{
				return this.PlotArea.Left + this.GetSecondaryHalfSize();
			}

			return this.ChartContext.ahlt().Width - this.PlotArea.Right;
		}

		/// <summary>
		/// Page units per axis unit; MapToPlane multiplies by this.
		/// </summary>
		private float GetSecondaryScale()
		{
			return this.InnerHeight() / this.SecondaryAxis.uzo().rsv();
		}

		private float GetPrimaryScale()
		{
			return this.InnerWidth() / this.PrimaryAxis.uzo().rsv();
		}

		/// <summary>
		/// The distance from the rta value to whichever range end uzx() picks, as an absolute
		/// value; GetSecondaryRemainder subtracts it from rsv() to get the rest of the range.
		/// </summary>
		private float GetSecondaryOriginOffset()
		{
			float distance = this.SecondaryAxis.uzx()
				? this.SecondaryAxis.uzo().rsw() - this.SecondaryAxis.uzo().rta()
				: this.SecondaryAxis.uzo().rta() - this.SecondaryAxis.uzo().rsx();
			return Math.Abs(distance);
		}

		private float GetSecondaryRemainder()
		{
			return this.SecondaryAxis.uzo().rsv() - this.GetSecondaryOriginOffset();
		}

		private float GetPrimaryOriginOffset()
		{
			float distance = this.PrimaryAxis.uzx()
				? this.PrimaryAxis.uzo().rsw() - this.PrimaryAxis.uzo().rta()
				: this.PrimaryAxis.uzo().rta() - this.PrimaryAxis.uzo().rsx();
			return Math.Abs(distance);
		}

		private float GetPrimaryRemainder()
		{
			return this.PrimaryAxis.uzo().rsv() - this.GetPrimaryOriginOffset();
		}

		private float GetSecondaryLabelsWidth()
		{
			return this.GetSecondaryLabelsSize().Width;
		}

		/// <summary>
		/// Spacing between neighbouring rst ticks: 5 ticks over 300 gives 75.
		/// </summary>
		private float GetSecondaryStepWidth()
		{
			return this.InnerHeight() / (this.SecondaryAxis.uzo().rst().Length - 1);
		}

		private float GetSecondaryUnitWidth()
		{
			return this.InnerHeight() / (this.SecondaryAxis.uzo().rsz() - 1);
		}

		private int GetSecondaryLabelInterval()
		{
			return ChartFormatHelper.ComputeVisibleTickCount(this.GetSecondaryUnitWidth(), this.SecondaryAxis.uzm(), this.ChartContext);
		}

		protected float GetStepWidth()
		{
			return this.InnerWidth() / (this.PrimaryAxis.uzo().rst().Length - 1);
		}

		private float GetPrimaryUnitWidth()
		{
			return this.InnerWidth() / (this.PrimaryAxis.uzo().rsz() - 1);
		}

		/// <summary>
		/// A positive uyp() overrides the computed interval.
		/// </summary>
		private int GetLabelInterval()
		{
			if (this.PrimaryAxis.uyp() > 0)
			{
				return this.PrimaryAxis.uyp();
			}

			return ChartFormatHelper.ComputeVisibleTickCount(this.GetPrimaryUnitWidth(), this.PrimaryAxis.uzm(), this.ChartContext);
		}

		/// <summary>
		/// Half a step when uzs() is set, moving points to the middle between ticks.
		/// </summary>
		private float GetPrimaryOffset()
		{
			if (!this.PrimaryAxis.uzs())
			{
				return 0f;
			}

			return this.GetStepWidth() / 2f;
		}

		private float GetSecondaryOffset()
		{
			if (!this.SecondaryAxis.uzs())
			{
				return 0f;
			}

			return this.GetSecondaryStepWidth() / 2f;
		}

		/// <summary>
		/// Measured once and kept in utz. SizeF.IsEmpty is true only for 0 by 0, so a zero-size
		/// result is measured again on every call.
		/// </summary>
		private SizeF GetSecondaryLabelsSize()
		{
			if (this.utz.IsEmpty)
			{
				this.utz = this.GetLabelsSize(this.SecondaryAxis.uzo().rst(), this.SecondaryAxis);
			}

			return this.utz;
		}
	}
}
