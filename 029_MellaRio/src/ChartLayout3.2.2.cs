using MellaRio;
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
	/// <summary>
	/// Lays out one series as clustered columns. For each category it computes a bar rectangle
	/// inside plotArea, clips it, and records error-bar shapes and fill/border bounds on the point.
	/// It returns object[5] entries (series index, point index, unclipped bounds, category axis,
	/// positive flag) in the order DrawChartItems unpacks them.
	/// </summary>
	private static ArrayList BuildChartItems(Canvas context, DataSeries2 series, Rectangle plotArea, float baseLine, double crossValue)
	{
		PageRenderer2 renderer = series.Renderer();
		SegmentCollection sheets = renderer.Sheets();
		AxisKind axis = series.Axis();
		// When the axis has no group series, overlap defaults to 0 and gap width to 1.5. Otherwise
		// both come from the group as percentages divided by 100.
		float overlap = 0f;
		float gapWidth = 1.5f;
		DataSeries2 group = renderer.Sheets().GetSeries(axis);
		if (group != null)
		{
			overlap = group.Overlap() / 100f;
			gapWidth = group.GapWidth() / 100f;
		}
		AxisScale3 categoryAxis;
		AxisScale3 valueAxis;
		int seriesCount;
		ArrayList categories;
		// Every non-primary axis takes the right/bottom scales, the secondary series count and the
		// secondary categories.
		if (axis != AxisKind.Primary)
		{
			categoryAxis = renderer.RightMargin();
			valueAxis = renderer.BottomMargin();
			seriesCount = sheets.CountSeries(AxisKind.Secondary);
			categories = LayoutSolver.CollectNodes(renderer.Sheets().SecondaryCategories(), renderer.IsPrintable());
		}
		else
		{
			categoryAxis = renderer.LeftMargin();
			valueAxis = renderer.TopMargin();
			seriesCount = sheets.CountSeries(AxisKind.Primary);
			categories = LayoutSolver.CollectNodes(renderer.Sheets().PrimaryCategories(), renderer.IsPrintable());
		}
		double max = valueAxis.IsLogarithmic() ? valueAxis.Transform(valueAxis.MaxValue()) : valueAxis.MaxValue();
		double min = valueAxis.IsLogarithmic() ? valueAxis.Transform(valueAxis.MinValue()) : valueAxis.MinValue();
		if (valueAxis.IsLogarithmic())
		{
			crossValue = valueAxis.Transform(crossValue);
		}
		ArrayList items = new ArrayList();
		int categoryCount = categories.Count;
		ScaleInfo baseUnit = categoryAxis.BaseUnit();
		int minCategory = (int)categoryAxis.MinValue();
		int maxCategory = (int)categoryAxis.MaxValue();
		int slotCount;
		if (categoryAxis.IsBetweenCategories() || renderer.IsLayoutDirty())
		{
			slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, maxCategory, minCategory, renderer.IsPrintable()) + 1;
		}
		else
		{
			slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, maxCategory, minCategory, renderer.IsPrintable());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)plotArea.Width / (double)slotCount;
		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			DataPoint point = series.Points().GetPoint(pointIndex);
			// With slotWidth 100, two series, overlap 0 and gap 1.5, this gives 100/(2+1.5) ≈
			// 28.57 and a gap of ≈ 42.86. With overlap 0.5 it gives 100/(2-0.5+1.5) ≈ 33.33.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			// Each category node's text must parse as an int, or int.Parse throws.
			int category = int.Parse(categories[pointIndex].ToString());
			category = AxisGridPainter.TruncateDate(baseUnit, category, renderer.IsPrintable());
			int slotIndex = AxisGridPainter.CountMonthsBetween(baseUnit, category, minCategory, renderer.IsPrintable());
			float offset = (float)(slotWidth * slotIndex);
			// In this mode each slot is centred on its tick, so the bar group shifts back by half
			// a slot.
			if (!categoryAxis.IsBetweenCategories() && !renderer.IsLayoutDirty())
			{
				offset -= (float)(slotWidth / 2.0);
			}
			float left;
			// The group starts half a gap plus one pixel in from the slot edge. When the axis is
			// reversed, this is mirrored from the right edge of the plot.
			if (!categoryAxis.IsReversed())
			{
				left = plotArea.X + offset + gapSize / 2f + 1f;
			}
			else
			{
				left = plotArea.X + plotArea.Width - offset - gapSize / 2f - barWidth - 1f;
			}
			// Each earlier ColumnClustered series on this axis moves the bar by one bar width less
			// the overlap. If the series is not among them, the items collected so far are
			// returned at once.
			int seriesPosition = sheets.IndexOfSeries(series, axis, new TokenKind5[1] { TokenKind5.ColumnClustered });
			if (seriesPosition == -1)
			{
				return items;
			}
			int seriesIndex = series.Index();
			if (!categoryAxis.IsReversed())
			{
				left += seriesPosition * (barWidth - overlapWidth);
			}
			else
			{
				left -= seriesPosition * (barWidth - overlapWidth);
			}
			// Empty or missing points are skipped after positioning and add no item.
			if (point == null || point.IsEmpty())
			{
				continue;
			}
			double value = point.Value();
			// Height is signed in screen units. With crossValue 0, value 50, range 0–100 and plot
			// height 200, it is -100, meaning the bar rises 100 pixels above baseLine.
			float height = (float)(crossValue - value) / (float)(max - min) * plotArea.Height;
			bool isZero = height == 0f;
			DrawingSurface errorBars = series.ErrorBars();
			if (errorBars != null && errorBars.Mode() != LabelPosition3.None)
			{
				PointF center = new PointF(left + barWidth / 2f, baseLine);
				double plus = 0.0;
				double minus = 0.0;
				switch (errorBars.Tool())
				{
				case LabelPosition.Custom:
					plus = (errorBars.Items().Count > pointIndex) ? errorBars.ConvertToDouble(errorBars.Items()[pointIndex]) : 0.0;
					minus = (errorBars.MinusItems().Count > pointIndex) ? errorBars.ConvertToDouble(errorBars.MinusItems()[pointIndex]) : 0.0;
					break;
				case LabelPosition.FixedValue:
					plus = errorBars.Scale();
					minus = plus;
					break;
				case LabelPosition.Percentage:
					plus = errorBars.Scale() * Math.Abs(value) / 100.0;
					minus = plus;
					break;
				}
				// Error lengths use the same scale as height. For negative values the plus length
				// is negated so it points away from the baseline.
				float plusLength = (float)plus / (float)(max - min) * plotArea.Height;
				float minusLength = (float)minus / (float)(max - min) * plotArea.Height;
				if (value < 0.0)
				{
					plusLength = -plusLength;
				}
				// The error-bar centre moves from the baseline to the bar's far end.
				if (valueAxis.IsReversed())
				{
					center.Y -= height;
				}
				else
				{
					center.Y += height;
				}
				errorBars.AddShape(center, plusLength, minusLength);
			}
			float top = baseLine;
			if (valueAxis.IsReversed())
			{
				if (height < 0f)
				{
					height = -height;
				}
				else
				{
					top -= height;
				}
			}
			else if (height < 0f)
			{
				height = -height;
				top -= height;
			}
			// The bar gets one extra pixel of height. labelBounds keeps the unclipped rectangle
			// for label placement.
			RectangleF bar = new RectangleF(left, top, barWidth, height + 1f);
			RectangleF labelBounds = new RectangleF(bar.X, bar.Y, bar.Width, bar.Height);
			if (bar.Y < plotArea.Y)
			{
				bar.Height -= plotArea.Y - bar.Y;
				bar.Y = plotArea.Y;
			}
			// The bottom is clipped only when it overshoots the plot by more than one pixel.
			if (bar.Bottom > plotArea.Bottom + 1)
			{
				bar.Height -= bar.Bottom - plotArea.Bottom;
			}
			// Bars lying wholly outside the plot horizontally are dropped.
			if (!(bar.Right >= plotArea.X) || !(bar.Left <= plotArea.Right))
			{
				continue;
			}
			if (bar.X < plotArea.X)
			{
				bar.Width -= plotArea.X - bar.X;
				bar.X = plotArea.X;
			}
			else if (bar.Right > plotArea.Right)
			{
				bar.Width -= bar.Right - plotArea.Right;
			}
			// Bars clipped below about a third of their width are dropped. For barWidth 28.57,
			// bar.Width + 1 must reach ≈ 9.19.
			if (!(bar.Width + 1f >= (barWidth - 1f) / 3f))
			{
				continue;
			}
			// Zero-height bars get no fill or border bounds.
			if (!isZero)
			{
				FitLabelToBounds(context, point, bar, baseLine, valueAxis, plotArea);
			}
			// A bar counts as positive when its top is above the baseline, or when its value is
			// exactly zero on a non-reversed axis.
			bool isPositive = bar.Y < baseLine || (value == 0.0 && !valueAxis.IsReversed());
			object[] item = new object[5];
			item[0] = seriesIndex;
			item[1] = pointIndex;
			item[2] = labelBounds;
			item[3] = categoryAxis;
			item[4] = isPositive;
			items.Add(item);
		}
		return items;
	}

	/// <summary>
	/// The point's own bounds are set only when it has a non-zero fill type or a visible border.
	/// Fill bounds are cut at the plot bottom unless the border auto-sizes. Border bounds shrink by
	/// half the border width on each dimension.
	/// </summary>
	private static void FitLabelToBounds(Canvas context, DataPoint point, RectangleF bounds, float baseLine, AxisScale3 valueAxis, Rectangle plotArea)
	{
		if (point.Fill().FillType() != 0 || point.Border().IsVisible())
		{
			point.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
		}
		ApplyFrameStyle(point);
		if (point.Fill().FillType() != 0)
		{
			if (bounds.Bottom > plotArea.Bottom && !point.Border().IsAutoSize())
			{
				bounds.Height -= bounds.Bottom - plotArea.Bottom;
			}
			point.Fill().SetBounds(bounds);
		}
		bounds.Width -= point.Border().Width() / 2f;
		bounds.Height -= point.Border().Width() / 2f;
		point.Border().SetBounds(bounds);
	}

	/// <summary>
	/// Acts only on automatic, non-transparent fills with a non-zero fill type. A colour index
	/// above 16 takes the fill's default colour and stops there. Otherwise an empty fore colour
	/// becomes white, and any border whose fill mode isn't None becomes black.
	/// </summary>
	internal static void ApplyFrameStyle(DataPoint point)
	{
		BrushFactory fill = point.Fill();
		CanvasSurface border = point.Border();
		if (!fill.IsAutomatic() || fill.IsTransparent() || fill.FillType() == 0)
		{
			return;
		}
		if (point.Format().ColorIndex() > 16)
		{
			fill.SetColor(fill.DefaultColor());
			return;
		}
		if (fill.ForeColor().IsEmpty)
		{
			fill.SetColor(Color.White);
		}
		if (border.FillMode() != FillMode3.None)
		{
			border.SetColor(Color.Black);
		}
	}

	internal static void DrawChartItems(Canvas context, PageRenderer2 renderer, ArrayList items)
	{
		int i = 0;
		while (i < items.Count)
		{
			object[] obj = (object[])items[i];
			int seriesIndex = (int)obj[0];
			int pointIndex = (int)obj[1];
			RectangleF bounds = (RectangleF)obj[2];
			AxisScale3 axis = (AxisScale3)obj[3];
			bool isPositive = (bool)obj[4];
			// Font size is the renderer font size times PixelScale, truncated to an int.
			int fontSize = (int)(renderer.FontSize() * GeometryHelper2.PixelScale);
			PlaceLabel(context, axis, seriesIndex, pointIndex, bounds, isPositive, fontSize);
			i++;
		}
	}

	/// <summary>
	/// Centres the label horizontally on the bar and chooses its vertical place from the label
	/// position. Auto is resolved through the series chart type.
	/// </summary>
	private static void PlaceLabel(Canvas context, AxisScale3 axis, int seriesIndex, int pointIndex, RectangleF bounds, bool isPositive, int fontSize)
	{
		SegmentCollection sheets = axis.Renderer().Sheets();
		LabelElement label = sheets.GetSeries(seriesIndex).Points().GetPoint(pointIndex).Label();
		SizeF size = CellTextRenderer.MeasureCellContent(context, axis, sheets, seriesIndex, pointIndex, fontSize);
		float left = bounds.X + bounds.Width / 2f - size.Width / 2f;
		float top = 0f;
		LabelPosition4 position = label.Position();
		if (position == LabelPosition4.Auto)
		{
			position = CellTextRenderer.MapTypeCategory(sheets.GetSeries(seriesIndex).ChartType());
		}
		switch (position)
		{
		case LabelPosition4.Center:
			top = bounds.Y + bounds.Height / 2f - size.Height / 2f;
			break;
		case LabelPosition4.InsideBase:
			if (isPositive)
			{
				top = bounds.Y + bounds.Height - size.Height - 1f;
			}
			else
			{
				top = bounds.Y + 5f;
			}
			break;
		case LabelPosition4.InsideEnd:
			if (isPositive)
			{
				top = bounds.Y + 5f;
			}
			else
			{
				top = bounds.Y + bounds.Height - size.Height - 1f;
			}
			break;
		// Any other position sits outside the bar end. It goes above the bar when positive, or 5
		// pixels below it when negative.
		default:
			if (isPositive)
			{
				top = bounds.Y - size.Height - 1f;
			}
			else
			{
				top = bounds.Y + bounds.Height + 5f;
			}
			break;
		}
		// For ColumnClustered series, a positive label is pulled up until its bottom plus Padding
		// fits within the bar. A negative label starting above the bar is moved down to bounds.Y.
		if (sheets.GetSeries(seriesIndex).IsOfType(new TokenKind5[1] { TokenKind5.ColumnClustered }))
		{
			if (isPositive)
			{
				if (top + CellTextRenderer.Padding + size.Height > bounds.Bottom)
				{
					top -= top + CellTextRenderer.Padding + size.Height - bounds.Bottom;
				}
			}
			else if (top < bounds.Y)
			{
				top += bounds.Y - top;
			}
		}
		// Position is floored and size ceiled to whole pixels. Update runs before drawing, which
		// then uses the frame's DrawBounds.
		label.Frame().Bounds = new Rectangle(GeometryHelper2.Floor(left), GeometryHelper2.Floor(top), GeometryHelper2.Ceiling(size.Width), GeometryHelper2.Ceiling(size.Height));
		label.Frame().Update();
		CellTextRenderer.DrawCellContent(context, axis, sheets, seriesIndex, pointIndex, label.Frame().DrawBounds);
	}
}
