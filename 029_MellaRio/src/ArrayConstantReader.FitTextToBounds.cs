/*
 * Sizes the plot rectangle and sets preview layout values for a pair of series. If either series
 * starts with a number, the next token kind of each series decides the path: pie-of-pie and
 * bar-of-pie store a main size, second-plot size and gap on the preview, and any other kind
 * squares the bounds. If neither series is an error literal, nothing further changes. Otherwise
 * axis label margins are set, labels are measured when the overlay is visible, and the bounds are
 * shrunk, squared and held to a minimum.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct ArrayConstantReader
{
	private static void FitTextToBounds(Canvas canvas, PagePreview preview, ChartSeries2 primary, ChartSeries2 secondary, ref System.Drawing.Rectangle bounds)
	{
		const int minimumSize = 15;
		const int sampleTextKey = 7;

		if (primary.IsNumberStart() || secondary.IsNumberStart())
		{
			PatternKind2 primaryKind = primary.NextToken();
			PatternKind2 secondaryKind = secondary.NextToken();
			int secondSize = 75;
			int gap = 100;
			// Both series adjust the bounds before the kind is checked, so even the plain squaring
			// path works on the adjusted rectangle.
			PieChartRenderer.FitBounds(preview, ref bounds, primary);
			PieChartRenderer.FitBounds(preview, ref bounds, secondary);

			// When both series are pie-of-pie, the secondary's size and gap are read last and win.
			if (primaryKind == PatternKind2.PieOfPie || secondaryKind == PatternKind2.PieOfPie)
			{
				if (primaryKind == PatternKind2.PieOfPie)
				{
					secondSize = primary.SecondPlotSize();
					gap = primary.GapWidth();
				}
				if (secondaryKind == PatternKind2.PieOfPie)
				{
					secondSize = secondary.SecondPlotSize();
					gap = secondary.GapWidth();
				}

				// The width is split across two diameters of 100 plus the second plot and the gap,
				// all in percent; for example width 400, second size 75 and gap 100 give 40000 /
				// 450 = 88.
				int diameter = 100 * bounds.Width / (200 + 2 * secondSize + gap);
				// A second plot larger than 100% is capped first at half the height, and the main
				// diameter is derived back from it; otherwise the main diameter is capped and the
				// second plot is scaled from it.
				if (secondSize > 100)
				{
					int secondDiameter = secondSize * diameter / 100;
					if (secondDiameter > bounds.Height / 2)
					{
						preview.OffsetX(bounds.Height / 2);
					}
					else
					{
						preview.OffsetX(secondDiameter);
					}
					preview.DpiValueHost(preview.OffsetX() * 100 / secondSize);
				}
				else
				{
					if (diameter > bounds.Height / 2)
					{
						preview.DpiValueHost(bounds.Height / 2);
					}
					else
					{
						preview.DpiValueHost(diameter);
					}
					preview.OffsetX((int)(preview.DpiValueHost() * secondSize / 100f));
				}
				preview.ScreenDpiHost((int)(preview.DpiValueHost() * gap / 100f));
				return;
			}

			// Kinds other than these two split plots fall back to a square plot.
			if (primaryKind != PatternKind2.BarOfPie && secondaryKind != PatternKind2.BarOfPie)
			{
				RenderHelpers.MakeRectangleSquare(ref bounds);
				return;
			}

			if (primaryKind == PatternKind2.BarOfPie)
			{
				secondSize = primary.SecondPlotSize();
				// Bar-of-pie uses only half the gap width.
				gap = primary.GapWidth() / 2;
			}
			if (secondaryKind == PatternKind2.BarOfPie)
			{
				secondSize = secondary.SecondPlotSize();
				gap = secondary.GapWidth() / 2;
			}

			// Width 400, second size 75 and gap 100 (halved to 50) give 40000 / 225 = 177.
			int pieDiameter = 100 * bounds.Width / (100 + secondSize + gap);
			if (secondSize > 100)
			{
				int barHeight = secondSize * pieDiameter / 100;
				if (barHeight > bounds.Height / 2)
				{
					preview.OffsetX(bounds.Height / 2);
				}
				else
				{
					preview.OffsetX(barHeight);
				}
				preview.DpiValueHost(preview.OffsetX() * 100 / secondSize);
			}
			else
			{
				if (pieDiameter > bounds.Height / 2)
				{
					preview.DpiValueHost(bounds.Height / 2);
				}
				else
				{
					preview.DpiValueHost(pieDiameter);
				}
				preview.OffsetX((int)(preview.DpiValueHost() * secondSize / 100f));
			}
			preview.ScreenDpiHost((int)(preview.DpiValueHost() * gap / 100f));
			return;
		}

		// With no error literal on either series, the bounds are returned without squaring or the
		// minimum size.
		if (!primary.IsErrorLiteral() && !secondary.IsErrorLiteral())
		{
			return;
		}

		// Labels may take at most one fifth of the preview width and its full height.
		System.Drawing.SizeF maxLabelSize = new System.Drawing.SizeF(preview.Width() * 0.2f, preview.Height());
		bool showHorizontal = preview.HorizontalBar().Scaling() != Alignment6.None;
		bool showVertical = preview.VerticalBar().Scaling() != Alignment6.None;

		if (preview.OverlayHost().IsVisible())
		{
			System.Drawing.Size labelSize = System.Drawing.Size.Empty;
			int horizontalPadding = 0;
			int verticalPadding = 0;

			if (primary.IsErrorLiteral() && showHorizontal)
			{
				preview.HorizontalBar().leftMargin = maxLabelSize.Width;
				preview.HorizontalBar().topMargin = maxLabelSize.Height;
				System.Drawing.Size sampleSize = RotatedTextHelper.MeasureTextSize(canvas, RecordTableEnumerator.GetString("", sampleTextKey), preview.HorizontalBar().Painter().Font());
				// Half the width of the sample text becomes the painter index and the padding for
				// this axis.
				preview.HorizontalBar().Painter().Index = sampleSize.Width / 2;
				horizontalPadding = preview.HorizontalBar().Painter().Index;
				// The loop keeps the widest and the tallest rotated label seen on either axis.
				for (int index = 0; index < preview.HorizontalBar().values.Count; index++)
				{
					string text = preview.HorizontalBar().values[index].ToString();
					System.Drawing.Font font = preview.HorizontalBar().Painter().Font();
					int rotation = preview.HorizontalBar().Painter().Depth();
					System.Drawing.Size size = RotatedTextHelper.MeasureRotatedArea(preview.Canvas, text, rotation, font, maxLabelSize, PatternKind.Center, PatternKind.Center);
					if (size.Width > labelSize.Width)
					{
						labelSize.Width = size.Width;
					}
					if (size.Height > labelSize.Height)
					{
						labelSize.Height = size.Height;
					}
				}
			}

			if (secondary.IsErrorLiteral() && showVertical)
			{
				preview.VerticalBar().leftMargin = maxLabelSize.Width;
				preview.VerticalBar().topMargin = maxLabelSize.Height;
				System.Drawing.Size sampleSize = RotatedTextHelper.MeasureTextSize(canvas, RecordTableEnumerator.GetString("", sampleTextKey), preview.VerticalBar().Painter().Font());
				preview.VerticalBar().Painter().Index = sampleSize.Width / 2;
				verticalPadding = preview.VerticalBar().Painter().Index;
				for (int index = 0; index < preview.VerticalBar().values.Count; index++)
				{
					string text = preview.VerticalBar().values[index].ToString();
					System.Drawing.Font font = preview.VerticalBar().Painter().Font();
					int rotation = preview.VerticalBar().Painter().Depth();
					System.Drawing.Size size = RotatedTextHelper.MeasureRotatedArea(preview.Canvas, text, rotation, font, maxLabelSize, PatternKind.Center, PatternKind.Center);
					if (size.Width > labelSize.Width)
					{
						labelSize.Width = size.Width;
					}
					if (size.Height > labelSize.Height)
					{
						labelSize.Height = size.Height;
					}
				}
			}

			// The larger axis padding is added to both dimensions, but only if some label was
			// measured.
			if (labelSize != System.Drawing.Size.Empty)
			{
				if (horizontalPadding < verticalPadding)
				{
					horizontalPadding = verticalPadding;
				}
				labelSize.Width += horizontalPadding;
				labelSize.Height += horizontalPadding;
			}
			// Negative inflation removes the label size from each side, so the width drops by
			// twice the label width.
			bounds.Inflate(-labelSize.Width, -labelSize.Height);
		}
		else
		{
			// With the overlay hidden, the margins are still set but the bounds are not shrunk.
			if (primary.IsErrorLiteral() && showHorizontal)
			{
				preview.HorizontalBar().leftMargin = maxLabelSize.Width;
				preview.HorizontalBar().topMargin = maxLabelSize.Height;
			}
			if (secondary.IsErrorLiteral() && showVertical)
			{
				preview.VerticalBar().leftMargin = maxLabelSize.Width;
				preview.VerticalBar().topMargin = maxLabelSize.Height;
			}
		}

		RenderHelpers.MakeRectangleSquare(ref bounds);
		// The minimum of 15 is applied after squaring, so a tiny rectangle still keeps a usable
		// plot area.
		if (bounds.Width < minimumSize)
		{
			bounds.Width = minimumSize;
		}
		if (bounds.Height < minimumSize)
		{
			bounds.Height = minimumSize;
		}
	}
}
