/*
 * Draws the major and minor tick marks along the line between two rotated label corners, spacing
 * them by how many units lie between the scale start and one tick interval later. The slope of
 * that line decides whether ticks stand vertical or lie horizontal. The tick-direction settings,
 * together with the renderer's Gap or Padding, decide which side they go on. The code then walks
 * from one corner to the other, drawing a short line at each step. A positive offset shifts the
 * corners up by that amount for a further pass, so at most two passes are drawn.
 */
using System.Drawing;

internal partial struct AxisGridPainter
{
	/// <summary>
	/// When offset is positive and Gap is not negative, a first pass is drawn in place and a second
	/// one offset units higher. With a negative Gap, only the shifted pass is drawn.
	/// </summary>
	private static void DrawDashes(Canvas context, AxisScale3 axis, int offset)
	{
		PageRenderer2 renderer = axis.Renderer();
		renderer.HeaderStyle();

		// HeaderStyle is called before this check, so it runs even when nothing is drawn.
		if (axis.ScrollerView() == Direction.None && axis.Formatter() == Direction.None)
		{
			return;
		}

		if (!axis.Canvas().CanDraw())
		{
			return;
		}

		PointF[] corners = LayoutEngine.GetRotatedLabelCorners(renderer);
		double adjustAngle;
		// Equal X means a vertical line, so the angle is set to PI/2 without dividing by zero.
		// Otherwise the angle from horizontal lies in 0..PI/2; for example, corners (0,0) and
		// (100,50) give atan(0.5) ≈ 0.46 rad.
		if (corners[1].X == corners[0].X)
		{
			adjustAngle = System.Math.PI / 2;
		}
		else
		{
			adjustAngle = System.Math.Atan(System.Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
		}

		int headerView = (int)axis.HeaderView();
		int scale = (int)axis.Scale();
		ScaleInfo shapePath = axis.LeftOffset();

		// When ctr holds, the line is split into one more interval than CountMonthsBetween
		// reports. Otherwise a zero count is raised to 1, so the step division below has a
		// non-zero divisor.
		bool ctr = axis.IsCrossBetween() || renderer.IsLayoutDirty();
		int stepCount;
		if (ctr)
		{
			stepCount = CountMonthsBetween(shapePath, headerView, scale, axis.Renderer().IsPrintable()) + 1;
		}
		else
		{
			stepCount = CountMonthsBetween(shapePath, headerView, scale, axis.Renderer().IsPrintable());
			if (stepCount == 0)
			{
				stepCount = 1;
			}
		}

		// With a negative Gap, the offset is applied before the first pass and then cleared, so
		// the loop ends after one pass.
		if (renderer.Gap() < 0 && offset > 0)
		{
			corners[0].Y -= offset;
			corners[1].Y -= offset;
			offset = 0;
		}

		// Runs once or twice: the check at the bottom returns unless an offset is still left to
		// apply.
		while (true)
		{
			PointF start, end;
			float stepX, stepY;

			// At angles up to 45 degrees the line counts as mostly horizontal and gets vertical
			// ticks. Steeper lines get horizontal ticks in the else branch.
			if (adjustAngle <= System.Math.PI / 4)
			{
				bool majorAbove = false;
				bool majorBelow = false;
				// Inward and Outward pick opposite sides, and a negative Gap swaps both. "Above"
				// means smaller Y. Any other value leaves both flags false, so the loop walks
				// without drawing.
				switch (axis.ScrollerView())
				{
					case Direction.Both:
						majorAbove = true;
						majorBelow = true;
						break;
					case Direction.Inward:
						if (renderer.Gap() < 0)
						{
							majorBelow = true;
						}
						else
						{
							majorAbove = true;
						}
						break;
					case Direction.Outward:
						if (renderer.Gap() < 0)
						{
							majorAbove = true;
						}
						else
						{
							majorBelow = true;
						}
						break;
				}

				// Scroller reverses the walk, so it starts at corners[1].
				if (axis.Scroller())
				{
					start = corners[1];
					end = corners[0];
				}
				else
				{
					start = corners[0];
					end = corners[1];
				}

				// Per-unit step along the line. For example, start (0,0), end (100,0) and
				// stepCount 4 give stepX 25 and stepY 0.
				stepX = (end.X - start.X) / stepCount;
				stepY = (end.Y - start.Y) / stepCount;
				float lineX = start.X;
				float lineY = start.Y;

				// Only X bounds this walk. The rounded comparisons accept a position that float
				// drift has pushed just past an end. With stepX 25 and an advance factor of 1,
				// ticks land at 0, 25, 50, 75 and 100 (even if the sum reaches 100.00001), and 125
				// ends the loop.
				while ((start.X <= lineX && lineX <= end.X) || (start.X >= lineX && lineX >= end.X)
					|| System.Math.Round((double)lineX) == System.Math.Round((double)start.X)
					|| System.Math.Round((double)lineX) == System.Math.Round((double)end.X))
				{
					if (majorAbove)
					{
						axis.Canvas().DrawLine(lineX, lineY - axis.MajorTickLength(), lineX, lineY);
					}

					if (majorBelow)
					{
						axis.Canvas().DrawLine(lineX, lineY, lineX, lineY + axis.MajorTickLength());
					}

					// Each advance is stepX times the number of units in one tick interval, so one
					// step per unit. A count of zero is raised to one, so the position always
					// moves.
					lineX += stepX * System.Math.Max(1, CountMonthsBetween(shapePath, AddDateInterval(axis.LeftOffset(), axis.SheetsView(), (int)axis.CenterMarginView(), (int)axis.Scale(), axis.Renderer().IsPrintable()), (int)axis.Scale(), axis.Renderer().IsPrintable()));
					lineY += stepY * System.Math.Max(1, CountMonthsBetween(shapePath, AddDateInterval(axis.LeftOffset(), axis.SheetsView(), (int)axis.CenterMarginView(), (int)axis.Scale(), axis.Renderer().IsPrintable()), (int)axis.Scale(), axis.Renderer().IsPrintable()));
				}

				bool minorAbove = false;
				bool minorBelow = false;
				switch (axis.Formatter())
				{
					case Direction.Both:
						minorAbove = true;
						minorBelow = true;
						break;
					case Direction.Inward:
						if (renderer.Gap() < 0)
						{
							minorBelow = true;
						}
						else
						{
							minorAbove = true;
						}
						break;
					case Direction.Outward:
						if (renderer.Gap() < 0)
						{
							minorAbove = true;
						}
						else
						{
							minorBelow = true;
						}
						break;
				}

				// Reset, so the minor pass walks the whole line again from the same start.
				lineX = start.X;
				lineY = start.Y;

				while ((start.X <= lineX && lineX <= end.X) || (start.X >= lineX && lineX >= end.X)
					|| System.Math.Round((double)lineX) == System.Math.Round((double)start.X)
					|| System.Math.Round((double)lineX) == System.Math.Round((double)end.X))
				{
					if (minorAbove)
					{
						axis.Canvas().DrawLine(lineX, lineY - axis.MinorTickLength(), lineX, lineY);
					}

					if (minorBelow)
					{
						axis.Canvas().DrawLine(lineX, lineY, lineX, lineY + axis.MinorTickLength());
					}

					// Same advance as the major loop, but the interval comes from BodyStyleView
					// and FooterStyleView instead of SheetsView and CenterMarginView.
					lineX += stepX * System.Math.Max(1, CountMonthsBetween(shapePath, AddDateInterval(axis.LeftOffset(), axis.BodyStyleView(), (int)axis.FooterStyleView(), (int)axis.Scale(), axis.Renderer().IsPrintable()), (int)axis.Scale(), axis.Renderer().IsPrintable()));
					lineY += stepY * System.Math.Max(1, CountMonthsBetween(shapePath, AddDateInterval(axis.LeftOffset(), axis.BodyStyleView(), (int)axis.FooterStyleView(), (int)axis.Scale(), axis.Renderer().IsPrintable()), (int)axis.Scale(), axis.Renderer().IsPrintable()));
				}
			}
			else
			{
				bool majorRight = false;
				bool majorLeft = false;
				switch (axis.ScrollerView())
				{
					case Direction.Both:
						majorRight = true;
						majorLeft = true;
						break;
					case Direction.Inward:
						// Padding falls into four bands. Below 90 and from 225 up to 270, Inward
						// ticks go right; from 90 up to 225 and at 270 or more, they go left.
						// Outward is the mirror image.
						if (renderer.Padding() < 90)
						{
							majorRight = true;
						}
						else if (renderer.Padding() < 225)
						{
							majorLeft = true;
						}
						else if (renderer.Padding() >= 270)
						{
							majorLeft = true;
						}
						else
						{
							majorRight = true;
						}
						break;
					case Direction.Outward:
						if (renderer.Padding() < 90)
						{
							majorLeft = true;
						}
						else if (renderer.Padding() < 225)
						{
							majorRight = true;
						}
						else if (renderer.Padding() >= 270)
						{
							majorRight = true;
						}
						else
						{
							majorLeft = true;
						}
						break;
				}

				if (axis.Scroller())
				{
					start = corners[1];
					end = corners[0];
				}
				else
				{
					start = corners[0];
					end = corners[1];
				}

				stepX = (end.X - start.X) / stepCount;
				stepY = (end.Y - start.Y) / stepCount;
				float beginX = start.X;
				float beginY = start.Y;

				// Here Y bounds the walk instead of X, since Y changes more than X along a steep
				// line. The same rounding tolerance applies at both ends.
				while ((start.Y <= beginY && beginY <= end.Y) || (start.Y >= beginY && beginY >= end.Y)
					|| System.Math.Round((double)beginY) == System.Math.Round((double)start.Y)
					|| System.Math.Round((double)beginY) == System.Math.Round((double)end.Y))
				{
					if (majorRight)
					{
						// A right tick runs from the point toward +X; a left tick ends at the
						// point.
						axis.Canvas().DrawLine(beginX, beginY, beginX + axis.MajorTickLength(), beginY);
					}

					if (majorLeft)
					{
						axis.Canvas().DrawLine(beginX - axis.MajorTickLength(), beginY, beginX, beginY);
					}

					// The advance factor is the unit count for one major interval, at least 1, as
					// in the horizontal branch.
					beginX += stepX * System.Math.Max(1, CountMonthsBetween(shapePath, AddDateInterval(axis.LeftOffset(), axis.SheetsView(), (int)axis.CenterMarginView(), (int)axis.Scale(), axis.Renderer().IsPrintable()), (int)axis.Scale(), axis.Renderer().IsPrintable()));
					beginY += stepY * System.Math.Max(1, CountMonthsBetween(shapePath, AddDateInterval(axis.LeftOffset(), axis.SheetsView(), (int)axis.CenterMarginView(), (int)axis.Scale(), axis.Renderer().IsPrintable()), (int)axis.Scale(), axis.Renderer().IsPrintable()));
				}

				bool minorRight = false;
				bool minorLeft = false;
				switch (axis.Formatter())
				{
					case Direction.Both:
						minorRight = true;
						minorLeft = true;
						break;
					case Direction.Inward:
						// Same Padding bands as the major ticks, applied to the minor flags.
						if (renderer.Padding() < 90)
						{
							minorRight = true;
						}
						else if (renderer.Padding() < 225)
						{
							minorLeft = true;
						}
						else if (renderer.Padding() >= 270)
						{
							minorLeft = true;
						}
						else
						{
							minorRight = true;
						}
						break;
					case Direction.Outward:
						if (renderer.Padding() < 90)
						{
							minorLeft = true;
						}
						else if (renderer.Padding() < 225)
						{
							minorRight = true;
						}
						else if (renderer.Padding() >= 270)
						{
							minorRight = true;
						}
						else
						{
							minorLeft = true;
						}
						break;
				}

				// Reset, so the minor ticks cover the same span from the same start.
				beginX = start.X;
				beginY = start.Y;

				while ((start.Y <= beginY && beginY <= end.Y) || (start.Y >= beginY && beginY >= end.Y)
					|| System.Math.Round((double)beginY) == System.Math.Round((double)start.Y)
					|| System.Math.Round((double)beginY) == System.Math.Round((double)end.Y))
				{
					if (minorRight)
					{
						axis.Canvas().DrawLine(beginX, beginY, beginX + axis.MinorTickLength(), beginY);
					}

					if (minorLeft)
					{
						axis.Canvas().DrawLine(beginX - axis.MinorTickLength(), beginY, beginX, beginY);
					}

					// Read once per step and shared by both advances below.
					bool isPrintable = axis.Renderer().IsPrintable();
					beginX += stepX * System.Math.Max(1, CountMonthsBetween(shapePath, AddDateInterval(axis.LeftOffset(), axis.BodyStyleView(), (int)axis.FooterStyleView(), (int)axis.Scale(), isPrintable), (int)axis.Scale(), isPrintable));
					beginY += stepY * System.Math.Max(1, CountMonthsBetween(shapePath, AddDateInterval(axis.LeftOffset(), axis.BodyStyleView(), (int)axis.FooterStyleView(), (int)axis.Scale(), isPrintable), (int)axis.Scale(), isPrintable));
				}
			}

			// After a pass, a remaining positive offset moves both corners up and is cleared. The
			// loop then draws one more pass and returns here.
			if (offset <= 0)
			{
				return;
			}

			corners[0].Y -= offset;
			corners[1].Y -= offset;
			offset = 0;
		}
	}
}
