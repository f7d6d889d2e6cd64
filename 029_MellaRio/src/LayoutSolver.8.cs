/*
 * Sizes the plot rectangle for pie-family charts, writing results back through ref A_4 and through
 * A_1's BorderWidth, RowCount and HeaderHeight setters. For a split pie series, the bounds are
 * inset first. Pie-of-pie and bar-of-pie then split the width between the main plot, the secondary
 * plot and the gap, and any other split type just squares the rectangle. For circular series, the
 * code measures the margin labels, shrinks the rectangle by the largest label extent plus padding,
 * squares it, and clamps each side to at least 15.
 */
using System.Drawing;

internal partial struct LayoutSolver
{
	private static void ApplyAutoFit(Canvas A_0, PageRenderer2 A_1, DataSeries2 A_2, DataSeries2 A_3, ref Rectangle A_4)
	{
		int key = 2;
		if (A_2.IsSplitPie() || A_3.IsSplitPie())
		{
			TokenKind5 firstType = A_2.ChartType();
			TokenKind5 secondType = A_3.ChartType();
			int secondSize = 75;
			int gapWidth = 100;
			AngleSectorFinder.InsetBounds(A_1, ref A_4, A_2);
			AngleSectorFinder.InsetBounds(A_1, ref A_4, A_3);
			// If both series are the same split type, A_3's size and gap are assigned last and
			// win.
			if (firstType == TokenKind5.PieOfPie || secondType == TokenKind5.PieOfPie)
			{
				if (firstType == TokenKind5.PieOfPie)
				{
					secondSize = A_2.SecondPlotSize();
					gapWidth = A_2.GapWidth();
				}
				if (secondType == TokenKind5.PieOfPie)
				{
					secondSize = A_3.SecondPlotSize();
					gapWidth = A_3.GapWidth();
				}
				// The width holds two main diameters (200), two secondary sizes and the gap, all
				// as percents of the main size. For example, width 400, secondSize 75 and gap 100
				// give 40000/450 = 88; with height 300, BorderWidth is 88, RowCount is 66 and
				// HeaderHeight is 88.
				int pieSize = 100 * A_4.Width / (200 + 2 * secondSize + gapWidth);
				// When the secondary plot is larger than the main one, it is the plot capped at
				// half the height, and the main size is derived back from it.
				if (secondSize > 100)
				{
					int secondPieSize = secondSize * pieSize / 100;
					if (secondPieSize > A_4.Height / 2)
					{
						A_1.RowCount(A_4.Height / 2);
					}
					else
					{
						A_1.RowCount(secondPieSize);
					}
					A_1.BorderWidth(A_1.RowCount() * 100 / secondSize);
					A_1.HeaderHeight((int)(A_1.BorderWidth() * gapWidth / 100f));
					return;
				}
				if (pieSize > A_4.Height / 2)
				{
					A_1.BorderWidth(A_4.Height / 2);
				}
				else
				{
					A_1.BorderWidth(pieSize);
				}
				A_1.RowCount((int)(A_1.BorderWidth() * secondSize / 100f));
				A_1.HeaderHeight((int)(A_1.BorderWidth() * gapWidth / 100f));
				return;
			}
			// A split pie of any other type only needs square bounds.
			if (firstType != TokenKind5.BarOfPie && secondType != TokenKind5.BarOfPie)
			{
				GeometryHelper2.MakeSquare(ref A_4);
				return;
			}
			if (firstType == TokenKind5.BarOfPie)
			{
				secondSize = A_2.SecondPlotSize();
				// The bar-of-pie gap is halved, and the denominator below counts only one main
				// size. For example, width 400, secondSize 75 and gap 100 give 40000/225 = 177.
				gapWidth = A_2.GapWidth() / 2;
			}
			if (secondType == TokenKind5.BarOfPie)
			{
				secondSize = A_3.SecondPlotSize();
				gapWidth = A_3.GapWidth() / 2;
			}
			int mainSize = 100 * A_4.Width / (100 + secondSize + gapWidth);
			if (secondSize > 100)
			{
				int barSize = secondSize * mainSize / 100;
				if (barSize > A_4.Height / 2)
				{
					A_1.RowCount(A_4.Height / 2);
				}
				else
				{
					A_1.RowCount(barSize);
				}
				A_1.BorderWidth(A_1.RowCount() * 100 / secondSize);
				A_1.HeaderHeight((int)(A_1.BorderWidth() * gapWidth / 100f));
				return;
			}
			if (mainSize > A_4.Height / 2)
			{
				A_1.BorderWidth(A_4.Height / 2);
			}
			else
			{
				A_1.BorderWidth(mainSize);
			}
			A_1.RowCount((int)(A_1.BorderWidth() * secondSize / 100f));
			A_1.HeaderHeight((int)(A_1.BorderWidth() * gapWidth / 100f));
			return;
		}

		// Non-circular series leave the rectangle untouched.
		if (!A_2.IsCircular() && !A_3.IsCircular())
		{
			return;
		}

		// Each measured label is limited to 20% of the content width and the full content height.
		SizeF labelBounds = new SizeF(A_1.ContentWidth() * 0.2f, (float)A_1.ContentHeight());
		bool leftLabels = A_1.LeftMargin().TickLabelPosition() != Orientation.None;
		bool rightLabels = A_1.RightMargin().TickLabelPosition() != Orientation.None;
		bool measureLabels = A_1.HeaderAccess().IsVisible();
		Size labelExtent = Size.Empty;
		int leftPadding = 0;
		int rightPadding = 0;

		// The left margin is measured only for A_2 and the right only for A_3. Both sides share
		// labelExtent, so it keeps the largest width and height seen on either side.
		if (A_2.IsCircular() && leftLabels)
		{
			A_1.LeftMargin().MaxLabelWidth = labelBounds.Width;
			A_1.LeftMargin().MaxLabelHeight = labelBounds.Height;
			if (measureLabels)
			{
				Size sampleSize = TextMeasurer2.MeasureString(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key), A_1.LeftMargin().TextFormat().GetFont());
				// The padding is set to half the width of the measured sample string.
				A_1.LeftMargin().TextFormat().Padding(sampleSize.Width / 2);
				leftPadding = A_1.LeftMargin().TextFormat().Padding();
				for (int index = 0; index < A_1.LeftMargin().Labels.Count; index++)
				{
					string label = A_1.LeftMargin().Labels[index].ToString();
					Font font = A_1.LeftMargin().TextFormat().GetFont();
					int rotation = A_1.LeftMargin().TextFormat().Rotation();
					Size labelSize = TextMeasurer2.MeasureRotatedString(A_1.Context(), label, rotation, font, labelBounds, Alignment4.Center, Alignment4.Center);
					if (labelSize.Width > labelExtent.Width)
					{
						labelExtent.Width = labelSize.Width;
					}
					if (labelSize.Height > labelExtent.Height)
					{
						labelExtent.Height = labelSize.Height;
					}
				}
			}
		}

		if (A_3.IsCircular() && rightLabels)
		{
			A_1.RightMargin().MaxLabelWidth = labelBounds.Width;
			A_1.RightMargin().MaxLabelHeight = labelBounds.Height;
			if (measureLabels)
			{
				Size sampleSize = TextMeasurer2.MeasureString(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key), A_1.RightMargin().TextFormat().GetFont());
				A_1.RightMargin().TextFormat().Padding(sampleSize.Width / 2);
				rightPadding = A_1.RightMargin().TextFormat().Padding();
				for (int index = 0; index < A_1.RightMargin().Labels.Count; index++)
				{
					string label = A_1.RightMargin().Labels[index].ToString();
					Font font = A_1.RightMargin().TextFormat().GetFont();
					int rotation = A_1.RightMargin().TextFormat().Rotation();
					Size labelSize = TextMeasurer2.MeasureRotatedString(A_1.Context(), label, rotation, font, labelBounds, Alignment4.Center, Alignment4.Center);
					if (labelSize.Width > labelExtent.Width)
					{
						labelExtent.Width = labelSize.Width;
					}
					if (labelSize.Height > labelExtent.Height)
					{
						labelExtent.Height = labelSize.Height;
					}
				}
			}
		}

		if (measureLabels)
		{
			if (labelExtent != Size.Empty)
			{
				// The larger of the two paddings is added to both dimensions.
				if (leftPadding < rightPadding)
				{
					leftPadding = rightPadding;
				}
				labelExtent.Width += leftPadding;
				labelExtent.Height += leftPadding;
			}
			// Inflate with negative values shrinks each side, so the total width drops by twice
			// labelExtent.Width. An empty extent leaves the rectangle as it is.
			A_4.Inflate(-labelExtent.Width, -labelExtent.Height);
		}

		GeometryHelper2.MakeSquare(ref A_4);
		// The 15 minimum is applied after squaring, so very small bounds still get a usable plot.
		int minimumSize = 15;
		if (A_4.Width < minimumSize)
		{
			A_4.Width = minimumSize;
		}
		if (A_4.Height < minimumSize)
		{
			A_4.Height = minimumSize;
		}
	}
}
