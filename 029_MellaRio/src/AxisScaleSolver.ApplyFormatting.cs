/*
 * Assigns palette colors to each chart series and to each of its data points: area fill, line
 * color, and marker border, fill and style. ApplyFormatting walks the series groups of a ChartView
 * and picks a palette by each group's selected flag. It takes the area color from the series index
 * and the line color from that index shifted by 8 for unselected groups. Points inherit the series
 * colors unless the group's inverted flag is set and the group is bar-like or alone, in which case
 * each point is colored by its own index. The private predicates decide, by pattern kind or marker
 * style, which of these colors get written.
 */
using System.Drawing;

internal partial class AxisScaleSolver
{
	/// <summary>
	/// Works by side effect only: every color and marker style is written in place on the group and
	/// point format objects.
	/// </summary>
	internal static void ApplyFormatting(ChartView A_0)
	{
		if (A_0.GetPlotArea().GetFormatSettings().GetMode() == TextAlign.Automatic)
		{
			A_0.IsMultiSeriesType();
		}
		ElementList groups = A_0.GetDataSeries();
		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			ChartSeriesGroup group = groups.ElementAt(groupIndex);
			int seriesIndex = group.SeriesNumber();
			PatternKind2 kind = group.NextToken();
			bool hasMarkers = group.IsTextType();
			Color areaColor = A_0.GetPalette(group.IsSelected()).GetColor(seriesIndex);
			// Unselected groups take a line color 8 slots past the area color in the same palette.
			// For example, series 2 gets area color 2 and line color 10. Selected groups use one
			// index for both colors.
			int lineColorIndex = seriesIndex;
			if (!group.IsSelected())
			{
				lineColorIndex += 8;
			}
			Color lineColor = A_0.GetPalette(group.IsSelected()).GetColor(lineColorIndex);
			group.GetAreaFormat().SetColor(areaColor);

			if (!group.IsSelected())
			{
				// The line color is written only when the line is automatic, or is visible with a
				// kind other than None, and the pattern kind is in the series line set.
				if ((group.LineFormat().GetKind() == TextAlign.Automatic
						|| (group.LineFormat().IsVisible() && group.LineFormat().GetKind() != TextAlign.None))
					&& UsesSeriesLineColor(kind))
				{
					group.LineFormat().SetColor(lineColor);
				}
				if (hasMarkers)
				{
					ImageFormat2 style = group.MarkerFormat().GetStyle();
					// An unstyled marker gets its hollow or filled look from the series index. An
					// index whose remainder by 9 is 3, 4, 6, 7 or 8 gets an empty fill, so only
					// the border shows.
					if (style == ImageFormat2.None)
					{
						group.MarkerFormat().Border().SetColor(lineColor);
						group.MarkerFormat().Fill().ApplySecondaryColor(IsHollowIndex(seriesIndex) ? Color.Empty : lineColor);
					}
					else if (style != ImageFormat2.Automatic)
					{
						group.MarkerFormat().Border().SetColor(lineColor);
						group.MarkerFormat().Fill().ApplySecondaryColor(IsOutlineStyle(group.MarkerFormat().GetStyle()) ? Color.Empty : lineColor);
					}
					// The style is read again after coloring, so a marker still without a style
					// gets one from SheetLayout2.GetMarkerKind for this series index.
					if (group.MarkerFormat().GetStyle() == ImageFormat2.None)
					{
						group.MarkerFormat().SetStyle(SheetLayout2.GetMarkerKind(group, seriesIndex));
					}
				}
			}
			else
			{
				if ((group.LineFormat().GetKind() == TextAlign.Automatic
						|| (group.LineFormat().IsVisible() && group.LineFormat().GetKind() != TextAlign.None))
					&& UsesHighlightLineColor(kind))
				{
					group.LineFormat().SetColor(lineColor);
				}
				if (hasMarkers)
				{
					// Selected groups get a black border with a line-colored fill, and their
					// markers are set to Format3 even when they were automatic.
					if (group.MarkerFormat().GetStyle() != ImageFormat2.Automatic)
					{
						group.MarkerFormat().Border().SetColor(Color.Black);
						group.MarkerFormat().Fill().ApplySecondaryColor(lineColor);
					}
					group.MarkerFormat().SetStyle(ImageFormat2.Format3);
				}
			}

			// Decides, together with the group count, whether points are colored one by one below.
			bool barLike = IsBarKind(group.NextToken());

			SampleCollection points = group.Points();
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				ShapeElement point = points.ItemAt(pointIndex);
				// Null entries are skipped, so only points that exist in the collection receive
				// formatting.
				if (point == null)
				{
					continue;
				}

				// Per-point coloring applies only to inverted groups that are bar-like or the only
				// group. For example, an unselected inverted group with 4 points gets area colors
				// 0 to 3 and line colors 8 to 11.
				if (group.IsInvertedFlag() && (barLike || groups.Count == 1))
				{
					Color pointAreaColor = A_0.GetPalette(group.IsSelected()).GetColor(pointIndex);
					int pointLineIndex = pointIndex;
					if (!group.IsSelected())
					{
						pointLineIndex += 8;
					}
					Color pointLineColor = A_0.GetPalette(group.IsSelected()).GetColor(pointLineIndex);
					point.PageSetup().ApplySecondaryColor(pointAreaColor);

					if (!group.IsSelected())
					{
						// Points test UsesLineColor, which also admits Pattern59 and Pattern61 on
						// top of the series-level set.
						if ((point.CommandQueue().GetKind() == TextAlign.Automatic
								|| (point.CommandQueue().IsVisible() && point.CommandQueue().GetKind() != TextAlign.None))
							&& UsesLineColor(kind))
						{
							point.CommandQueue().SetColor(pointLineColor);
						}
						if (hasMarkers)
						{
							ImageFormat2 style = point.FormatCache().GetStyle();
							if (style == ImageFormat2.None)
							{
								point.FormatCache().Border().SetColor(pointLineColor);
								point.FormatCache().Fill().ApplySecondaryColor(IsHollowIndex(pointIndex) ? Color.Empty : pointLineColor);
							}
							else if (style != ImageFormat2.Automatic)
							{
								// A point marker with an explicit style takes the series line
								// color, not the point's own color.
								point.FormatCache().Border().SetColor(lineColor);
								point.FormatCache().Fill().ApplySecondaryColor(IsOutlineStyle(point.FormatCache().GetStyle()) ? Color.Empty : lineColor);
							}
							if (point.FormatCache().GetStyle() == ImageFormat2.None)
							{
								point.FormatCache().SetStyle(SheetLayout2.GetMarkerKind(group, pointIndex));
							}
						}
					}
					else
					{
						if ((point.CommandQueue().GetKind() == TextAlign.Automatic
								|| (point.CommandQueue().IsVisible() && point.CommandQueue().GetKind() != TextAlign.None))
							&& UsesHighlightLineColor(kind))
						{
							point.CommandQueue().SetColor(pointLineColor);
						}
						if (hasMarkers)
						{
							if (point.FormatCache().GetStyle() != ImageFormat2.Automatic)
							{
								// Here the point's line color goes on the border and black goes on
								// the fill, the reverse of the selected series-level case.
								point.FormatCache().Border().SetColor(pointLineColor);
								point.FormatCache().Fill().ApplySecondaryColor(Color.Black);
							}
							point.FormatCache().SetStyle(ImageFormat2.Format3);
						}
					}
				}
				else
				{
					// Points outside the per-point case copy the series colors, and their hollow
					// fill and marker kind are still chosen by the series index.
					point.PageSetup().ApplySecondaryColor(areaColor);

					if (!group.IsSelected())
					{
						if ((point.CommandQueue().GetKind() == TextAlign.Automatic
								|| (point.CommandQueue().IsVisible() && point.CommandQueue().GetKind() != TextAlign.None))
							&& UsesLineColor(kind))
						{
							point.CommandQueue().SetColor(lineColor);
						}
						if (hasMarkers)
						{
							ImageFormat2 style = point.FormatCache().GetStyle();
							if (style == ImageFormat2.None)
							{
								point.FormatCache().Border().SetColor(lineColor);
								point.FormatCache().Fill().ApplySecondaryColor(IsHollowIndex(seriesIndex) ? Color.Empty : lineColor);
							}
							else if (style != ImageFormat2.Automatic)
							{
								point.FormatCache().Border().SetColor(lineColor);
								point.FormatCache().Fill().ApplySecondaryColor(IsOutlineStyle(point.FormatCache().GetStyle()) ? Color.Empty : lineColor);
							}
							if (point.FormatCache().GetStyle() == ImageFormat2.None)
							{
								point.FormatCache().SetStyle(SheetLayout2.GetMarkerKind(group, seriesIndex));
							}
						}
					}
					else
					{
						if ((point.CommandQueue().GetKind() == TextAlign.Automatic
								|| (point.CommandQueue().IsVisible() && point.CommandQueue().GetKind() != TextAlign.None))
							&& UsesHighlightLineColor(kind))
						{
							point.CommandQueue().SetColor(lineColor);
						}
						if (hasMarkers)
						{
							if (point.FormatCache().GetStyle() != ImageFormat2.Automatic)
							{
								point.FormatCache().Border().SetColor(Color.Black);
								point.FormatCache().Fill().ApplySecondaryColor(lineColor);
							}
							point.FormatCache().SetStyle(ImageFormat2.Format3);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Repeats with period 9. For example, 12 % 9 = 3 gives true and 10 % 9 = 1 gives false. A
	/// negative index leaves a negative remainder in C#, so it gives false.
	/// </summary>
	private static bool IsHollowIndex(int index)
	{
		int rest = index % 9;
		return rest == 3 || rest == 4 || rest == 6 || rest == 7 || rest == 8;
	}

	/// <summary>
	/// Marker styles drawn with an empty fill when they carry an explicit style.
	/// </summary>
	private static bool IsOutlineStyle(ImageFormat2 style)
	{
		switch (style)
		{
		case ImageFormat2.Format5:
		case ImageFormat2.Format6:
		case ImageFormat2.Format8:
		case ImageFormat2.Format9:
		case ImageFormat2.Format10:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Pattern kinds counted as bar-like, which allows per-point coloring even when the chart has
	/// several groups.
	/// </summary>
	private static bool IsBarKind(PatternKind2 kind)
	{
		switch (kind)
		{
		case PatternKind2.Pattern35:
		case PatternKind2.Pattern36:
		case PatternKind2.Pattern44:
		case PatternKind2.Pattern45:
		case PatternKind2.Pattern46:
		case PatternKind2.Pattern47:
		case PatternKind2.Pattern48:
		case PatternKind2.Pattern49:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Line-color set for individual points: 14 kinds.
	/// </summary>
	private static bool UsesLineColor(PatternKind2 kind)
	{
		switch (kind)
		{
		case PatternKind2.Pattern37:
		case PatternKind2.Pattern38:
		case PatternKind2.Pattern39:
		case PatternKind2.Pattern40:
		case PatternKind2.Pattern41:
		case PatternKind2.Pattern42:
		case PatternKind2.Pattern57:
		case PatternKind2.Pattern58:
		case PatternKind2.Pattern59:
		case PatternKind2.Pattern60:
		case PatternKind2.Pattern61:
		case PatternKind2.Pattern62:
		case PatternKind2.Pattern63:
		case PatternKind2.Pattern64:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The same set as UsesLineColor minus Pattern59 and Pattern61; used for series-level lines of
	/// unselected groups.
	/// </summary>
	private static bool UsesSeriesLineColor(PatternKind2 kind)
	{
		switch (kind)
		{
		case PatternKind2.Pattern37:
		case PatternKind2.Pattern38:
		case PatternKind2.Pattern39:
		case PatternKind2.Pattern40:
		case PatternKind2.Pattern41:
		case PatternKind2.Pattern42:
		case PatternKind2.Pattern57:
		case PatternKind2.Pattern58:
		case PatternKind2.Pattern60:
		case PatternKind2.Pattern62:
		case PatternKind2.Pattern63:
		case PatternKind2.Pattern64:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The six kinds that appear in both other line sets; these are the only ones whose lines are
	/// recolored in selected groups.
	/// </summary>
	private static bool UsesHighlightLineColor(PatternKind2 kind)
	{
		switch (kind)
		{
		case PatternKind2.Pattern37:
		case PatternKind2.Pattern38:
		case PatternKind2.Pattern39:
		case PatternKind2.Pattern57:
		case PatternKind2.Pattern62:
		case PatternKind2.Pattern64:
			return true;
		default:
			return false;
		}
	}
}
