/*
 * Works out where chart segment labels sit, draws a queued list of labels, and turns a shape's
 * value into start and end ratios before painting it. Both point helpers measure how far a
 * segment's end or midpoint lies from the grid's horizontal centre, double that distance, and hand
 * it to LabelLayout.GetVertexPoint with a direction code picked by side. DrawLabelList centres
 * each measured label on a point computed earlier. RenderSeriesLabels picks ratios by data source
 * and sends bar sources to DrawCurvedRing and column sources to PaintCuboidFaces.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartRenderer
{
	#region Methods

	static PointF ComputeSliceLabelPoint(
		ChartView view,
		float left,
		float height,
		float depth,
		float start,
		float length)
	{
		PointF ret;
		int direction;
		// Example: zeroPos 50, start 40, length 30 gives endPos 70, extent 40 and direction 2; a
		// negative length makes start exceed endPos and picks 1 instead.
		float endPos = start + length;
		float zeroPos = view.GetGridStyle().CenterX();
		float extent;

		if (endPos > zeroPos)
		{
			extent = 2f * (endPos - zeroPos);
			direction = start > endPos ? 1 : 2;
		}
		else
		{
			extent = 2f * (zeroPos - endPos);
			direction = start > endPos ? 0 : 3;
		}

		ret = LabelLayout.GetVertexPoint(view, left, extent, depth, direction);
		// A fixed extent of 1 with direction 0 gives a reference vertex, so only its Y is used as
		// the vertical base.
		PointF origin = LabelLayout.GetVertexPoint(view, left, 1f, depth, 0);
		// The legend width is read as an angle in degrees, so the slant adds a depth share to the
		// height before halving.
		float slant = depth * (float)Math.Sin(view.GetLegendWidth() * Math.PI / 180d);
		return new PointF(ret.X, origin.Y - (height + slant) / 2f);
	}

	static PointF ComputeOutsideLabelPoint(
		ChartView view,
		float left,
		float width,
		float depth,
		float endPos,
		float length)
	{
		#region Init vars

		float extent;

		#endregion

		// Moves endPos to the segment's midpoint: endPos 10 with length 20 becomes 20, so with
		// zeroPos 50 the extent is 60 on direction 0.
		endPos += length / 2f;
		float zeroPos = view.GetGridStyle().CenterX();
		if (endPos <= zeroPos)
		{
			extent = 2f * (zeroPos - endPos);
			return LabelLayout.GetVertexPoint(view,
				left - width / 2f, extent, depth, 0);
		}
		else
		{
			extent = 2f * (endPos - zeroPos);
			return LabelLayout.GetVertexPoint(view,
				left - width / 2f, extent, depth, 1);
		}
	}

	private static void DrawLabelList(
		Canvas canvas,
		ChartView view,
		ArrayList pointsData)
	{
		#region Init charts

		ElementList dataSeriesCollection;
		int iPoints;
		Object[] pointData;
		int idxSeries;
		int indPoint;
		PointF textCenter;

		#endregion

		dataSeriesCollection = view.GetDataSeries();
		for (iPoints = 0; iPoints < pointsData.Count; iPoints++)
		{
			// Each entry must be an Object[] holding a series index, a point index and a PointF,
			// or these casts throw.
			pointData = (Object[])pointsData[iPoints];
			idxSeries = (int)pointData[0];
			indPoint = (int)pointData[1];
			textCenter = (PointF)pointData[2];

			// The series' points are read before measuring (the place where LabelLayout.LayoutSeries reads the
			// point's label).
			dataSeriesCollection.ElementAt(idxSeries).GetPoints();
			SizeF boundsSize = CellRenderer2.MeasureCell(canvas,
				view.GetXAxis(), dataSeriesCollection, idxSeries, indPoint, (int)view.GetGridStyle().OffsetY());
			// Centres the box on textCenter: centre (100,50) with size 40x20 gives the rectangle
			// at (80,40).
			RectangleF rect = new RectangleF(
				textCenter.X - boundsSize.Width / 2,
				textCenter.Y - boundsSize.Height / 2,
				boundsSize.Width,
				boundsSize.Height);
			CellRenderer2.PaintCellBounds(canvas,
				view.GetXAxis(), dataSeriesCollection, idxSeries, indPoint, rect);
		}
	}

	private static void RenderSeriesLabels(
		Canvas canvas,
		ShapeElement shape,
		ChartView view,
		float left, float top, float width, float height, float depth,
		double value)
	{
		#region Init vars

		ChartSeriesGroup group = shape.Owner().GetSeriesGroup();
		double startRatio = 1d;
		double endRatio = 1d;
		double positiveTotal = 0d;
		double negativeTotal = 0d;
		bool hasTotals = false;
		DataSourceInfo source = group.DataSource();

		#endregion

		switch (source)
		{
			case DataSourceInfo.ColumnClustered:
			case DataSourceInfo.BarClustered:
				break;
			case DataSourceInfo.ColumnStacked:
			case DataSourceInfo.BarStacked:
				if (group.IsStackedType() || group.IsFormulaType())
				{
					LabelLayout.GetStackTotals(group.GetOwner(), shape.IndexInParent(), out positiveTotal, out negativeTotal);
					hasTotals = true;
				}
				else
				{
					startRatio = 0d;
				}
				break;
			case DataSourceInfo.ColumnPercentStacked:
			case DataSourceInfo.BarPercentStacked:
				if (group.IsStackedType())
				{
					LabelLayout.GetPercentTotals(group.GetOwner(), shape.IndexInParent(), out positiveTotal, out negativeTotal);
					hasTotals = true;
				}
				else if (group.IsFormulaType())
				{
					LabelLayout.GetStackTotals(group.GetOwner(), shape.IndexInParent(), out positiveTotal, out negativeTotal);
					hasTotals = true;
				}
				else
				{
					startRatio = (float)LabelLayout.ComputeOverlapRatio(shape);
				}
				break;
			default:
				// Sources other than clustered, stacked and percent-stacked draw nothing.
				return;
		}

		if (hasTotals)
		{
			// The width value's sign picks which stack total applies; a zero total keeps both
			// ratios at 1 to avoid dividing by zero.
			double total = shape.GetWidthValue() > 0d ? positiveTotal : negativeTotal;
			startRatio = total == 0d ? 1d : (total - value) / total;
			// Example: total 100, value 60, width 20 gives startRatio 0.4 and endRatio 0.6.
			endRatio = total == 0d ? 1d : (total - (value - shape.GetWidthValue())) / total;
		}

		if (source == DataSourceInfo.BarClustered
			|| source == DataSourceInfo.BarStacked
			|| source == DataSourceInfo.BarPercentStacked)
		{
			DrawCurvedRing(canvas, shape, view, left, top, width, height, depth, (float)startRatio, (float)endRatio);
		}
		else
		{
			PaintCuboidFaces(canvas, shape, view, left, top, width, height, depth, (float)startRatio, (float)endRatio);
		}
	}

	#endregion
}
