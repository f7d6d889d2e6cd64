/*
 * Draws pie or doughnut sectors for the first data set of a chart group, one sector per value.
 * Render first shrinks the plot radius to leave room for exploded slices. It then builds an outer
 * rectangle and, for doughnut charts only, a hole rectangle, and gives each value a sweep angle in
 * proportion to its share of 360 degrees. Each sector is moved by its explosion offset, built into
 * a closed path and formatted. It is then added to the output canvas and registered as a data
 * point. AddCategoryLabels pairs each point name with the format of the point at the same index.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DoughnutChartRenderer : SeriesRendererBase {
	private ChartGroup owner;

	public DoughnutChartRenderer(ChartModel seriesInfo) : base(seriesInfo) {
		owner = (ChartGroup)seriesInfo;
	}
	#region Properties
	private ChartDataSet DataSet {
		get => (ChartDataSet)owner.DataSets[0];
	}

	private bool IsDoughnut {
		get => owner.ChartType == DmlChartType.DoughnutChart;
	}
	#endregion

	internal override void Render(RenderContext series, ChartContext resource) {
		ChartPlot blockSector = (ChartPlot)series;
		PointF blockSectorCenter = blockSector.Center;

		float radius = GetRadius(blockSector);

		RectangleF center = GetOuterBounds(blockSectorCenter, radius);
		RectangleF mask = GetHoleBounds(blockSectorCenter, radius);

		float[] dataSourceNumbers = GetValues(DataSet);

		float totalDataValue = GetAngleScale(dataSourceNumbers);
		// Sectors start 90 degrees before the group's offset angle; GetExplosionOffset adds those
		// 90 degrees back.
		float startAngle = owner.OffsetAngle - 90;

		for (int i = 0; i < dataSourceNumbers.Length; i++) {
			// The scale is 360 divided by the total, so the values 1, 1 and 2 give a scale of 90
			// and sweeps of 90, 90 and 180.
			float sweepAngle = dataSourceNumbers[i] * totalDataValue;

			DataPoint serie = DataSet.Serie.GetSerie(i);

			LabelLayout outsideOffset = GetExplosionOffset(startAngle, sweepAngle, radius, serie.Explosion,
				blockSector);

			RectangleF outsideCenter = outsideOffset.AddToRectangle(center);
			RectangleF outsideMask = outsideOffset.AddToRectangle(mask);

			ShapeGroup chartSerieShape = CreateSectorShape(outsideCenter, outsideMask, startAngle, sweepAngle);

			ChartMath.AddFormattingProperties(chartSerieShape, serie.Format, (FillStyle)resource.RenderInfo.Options, i);

			resource.OutputCanvas.Add(chartSerieShape);

			SectorShape ptConfig = SectorShape.Create(i, DataSet, owner, resource, outsideCenter, outsideMask,
				startAngle, sweepAngle);

			AddDataPoint(ptConfig);
			// Each sector starts where the one before it ended, so the sectors go once around the
			// circle.
			startAngle += sweepAngle;
		}
	}

	protected override void AddCategoryLabels(ChartContainer formatRenderInfo, ChartContext data) {
		string[] dataPointNamesRaw = GetDataPointNames(owner, DataSet);

		for (int i = 0; i < dataPointNamesRaw.Length; i++) {
			ChartShape dataPointFormat = LabelFactory.CreateDataPoint(i, DataSet.Serie.GetSerie(i),
				formatRenderInfo.Options, data);

			formatRenderInfo.GetChoice(dataPointFormat, dataPointNamesRaw[i]);
		}
	}

	private RectangleF GetOuterBounds(PointF location, float radius) => new RectangleF(location.X - radius, location.Y - radius, radius * 2, radius * 2);

	private RectangleF GetHoleBounds(PointF location, float radius) {
		// A pie chart gets an empty hole, so CreateSectorShape draws a wedge to the centre instead
		// of a ring segment.
		if (!IsDoughnut) {
			return RectangleF.Empty;
		} else {
			DoughnutChartSettings doughnut = (DoughnutChartSettings)owner;

			// HoleSize is a percentage of the radius: a radius of 100 with HoleSize 50 gives a
			// hole radius of 50.
			float maskRadius = radius * doughnut.HoleSize / 100;

			return new RectangleF(location.X - maskRadius, location.Y - maskRadius, maskRadius * 2, maskRadius * 2);
		}
	}

	private float GetRadius(ChartPlot block) {
		float r = block.Radius;

		// The default explosion shrinks the radius so that exploded sectors still fit: a radius of
		// 120 with explosion 20 becomes 120 / 1.2 = 100.
		if (DataSet.DefaultPoint.Explosion > 0) {
			r /= (1f + DataSet.DefaultPoint.Explosion / 100f);
		}

		return r;
	}

	private static LabelLayout GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, ChartPlot shape) {
		if (explosion <= 0) {
			return new LabelLayout();
		}

		// The 90 degrees are added back so that sin gives x and minus cos gives y along the
		// sector's middle angle; the offset length is the radius times explosion / 100.
		float aa = startAngle + 90;
		double ca = AngleConverter.AngleToRadian(aa + sweepAngle / 2);

		float sa = radius * (explosion / 100f);

		float bx = sa * (float)Math.Sin(ca);
		float by = -sa * (float)Math.Cos(ca);

		var arrowsize = GetSectorExtent(aa, sweepAngle, radius);

		var arrow = shape.RenderBounds;

		// If the sector's extent plus the x offset goes past half the render width, x is clamped
		// to the space left and y is recomputed along the same direction.
		if (arrowsize.Width + Math.Abs(bx) > arrow.Width / 2) {
			bx = (arrow.Width / 2 - arrowsize.Width) * (bx < 0 ? -1 : 1);
			by = -bx / (float)Math.Tan(ca);
		}

		// The same clamp is applied to the height; x is then recomputed from y.
		if (arrowsize.Height + Math.Abs(by) > arrow.Height / 2) {
			by = (arrow.Height / 2 - arrowsize.Height) * (by < 0 ? -1 : 1);
			bx = -by * (float)Math.Tan(ca);
		}

		LabelLayout offset = new LabelLayout();
		offset.AddToRectangle(bx, by);
		return offset;
	}

	/// <summary>
	/// Returns how far the sector reaches from the centre on each axis. Angles are shifted by whole
	/// turns, and the start and end are clamped to the quadrant that holds the midpoint. For
	/// example, a start of 30 and a sweep of 40 give a midpoint of 50, so width = r*sin70 and
	/// height = r*cos30.
	/// </summary>
	private static SizeF GetSectorExtent(float startAngle, float sweepAngle, float r) {
		float t = startAngle + sweepAngle;
		float halfend = startAngle + sweepAngle / 2;
		float turns = (float)Math.Floor(halfend / 360f) * 360f;
		startAngle -= turns;
		t -= turns;
		halfend -= turns;

		if (halfend >= 0 && halfend <= 90) {
			startAngle = startAngle < 0 ? 0 : startAngle;
			t = t > 90 ? 90 : t;
		} else if (halfend > 90 && halfend <= 180) {
			startAngle = startAngle < 90 ? 90 : startAngle;
			t = t > 180 ? 180 : t;
		} else if (halfend > 180 && halfend <= 270) {
			startAngle = startAngle < 180 ? 180 : startAngle;
			t = t > 270 ? 270 : t;
		} else if (halfend > 270 && halfend <= 360) {
			startAngle = startAngle < 270 ? 270 : startAngle;
			t = t > 360 ? 360 : t;
		}

		double rsa = AngleConverter.AngleToRadian(startAngle);
		double rt = AngleConverter.AngleToRadian(t);

		var width = MaxAbs(r * (float)Math.Sin(rsa), r * (float)Math.Sin(rt));
		var height = MaxAbs(r * (float)Math.Cos(rsa), r * (float)Math.Cos(rt));

		return new SizeF(width, height);
	}

	private static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));

	private static ShapeGroup CreateSectorShape(RectangleF pathArc, RectangleF mask, float startAngle, float sweepAngle) {
		ShapeGroup shape = new ShapeGroup();

		PathBuilder arcSegment = new PathBuilder();
		ArcGeometry arcStart = new ArcGeometry(pathArc, startAngle, sweepAngle);

		arcSegment.StartFigure(arcStart);

		if (!mask.IsEmpty) {
			// The inner arc runs backwards from the end angle, so the outline goes out along the
			// outer arc and back along the inner arc without crossing itself.
			ArcGeometry arcEnd = new ArcGeometry(mask, startAngle + sweepAngle, -sweepAngle);

			arcSegment.AddLine(arcStart.EndPoint, arcEnd.StartPoint);
			arcSegment.StartFigure(arcEnd);
			arcSegment.AddLine(arcEnd.EndPoint, arcStart.StartPoint);
		} else {
			arcSegment.AddLines(new PointF[] { arcStart.EndPoint, arcStart.Center, arcStart.StartPoint });
		}

		arcSegment.CloseFigure(true);

		shape.Add(arcSegment);

		return shape;
	}

	/// <summary>
	/// Reads the YValue of each of the data set's Size items, in index order.
	/// </summary>
	private static float[] GetValues(ChartDataSet formatInfo) {
		float[] angles = new float[formatInfo.Size];

		for (int i = 0; i < formatInfo.Size; i++) {
			angles[i] = (float)((ChartValue)formatInfo.Spreadsheet.GetItem(i)).YValue;
		}

		return angles;
	}

	private static float GetAngleScale(float[] dataSourceNumbers) {
		float t = 0f;

		for (int i = 0; i < dataSourceNumbers.Length; i++) {
			t += dataSourceNumbers[i];
		}

		// A zero total returns 0, so every sweep is zero and there is no division by zero.
		return (t == 0f) ? 0f : 360f / t;
	}
}
