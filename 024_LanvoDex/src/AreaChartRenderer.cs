/*
 * Renders an area chart group as filled outlines, per series against the plot origin or stacked
 * series by series, in flat or 3D form. Draw picks the path from the grouping, then adds drop
 * lines, the gathered data point labels and the overlay, in that order. The flat path closes each
 * series' points down to the origin line into one polygon. The 3D path splits points on each side
 * of the origin line, projects and extrudes them, and builds four faces per segment. Stacked
 * drawing carries a baseline array from one series to the next.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AreaChartRenderer : ChartGroupRenderer {
	private readonly AreaChartGroup chartGroup;

	public AreaChartRenderer(ChartGroup group)
		: base(group)
	{
		chartGroup = (AreaChartGroup)(object)group;
	}

	/// <summary>
	/// Read from the group's attributes, cast straight to int and passed to the 3D face builder.
	/// </summary>
	private int GapDepth
	{
		get
		{
			return (int)chartGroup.GetAttributes().GetValue(DmlChartAttrs.GapDepth);
		}
	}

	protected override void Draw(PlotArea plotArea, RenderContext context)
	{
		switch (chartGroup.GetGrouping())
		{
		// Both stacked groupings share one path; every other grouping draws each series on its
		// own.
		case Grouping.PercentStacked:
		case Grouping.Stacked:
			this.DrawStacked(plotArea, context);
			break;
		default:
			this.DrawStandard(plotArea, context);
			break;
		}
		if (chartGroup.HasDropLines())
		{
			base.DrawDropLines((IAxisPlotArea)(object)plotArea, context);
		}
		GetLabelRenderer().Render(plotArea, context);
		ChartGroupOverlay.Draw((ChartGroup)chartGroup, plotArea, context);
	}

	private void DrawStandard(PlotArea plotArea, RenderContext context)
	{
		foreach (ChartSeries series in chartGroup.GetSeries())
		{
			PointF[] points = plotArea.GetSeriesPoints(series);
			if (chartGroup.Is3D())
			{
				this.DrawSeries3D((PlotArea3D)(object)plotArea, series, points, context, series.GetIndex());
			}
			else
			{
				this.DrawSeries(plotArea, series, points, context);
			}
		}
	}

	private void DrawSeries(PlotArea plotArea, ChartSeries series, PointF[] points, RenderContext context)
	{
		PolygonShape area = CreateAreaShape(points, plotArea, context, series);
		context.GetShapes().Add((IShape)area);
		PointF[] labelPoints = GetLabelPoints(plotArea, points);
		DataPointLabel[] labels = DataPointLabel.Create(GetLabelSettings(), series, labelPoints);
		base.AddLabels(labels);
	}

	private void DrawSeries3D(PlotArea3D plotArea, ChartSeries series, PointF[] points, RenderContext context, int seriesIndex)
	{
		PointF origin = plotArea.GetOrigin();
		// Each gap between neighbours adds at most one crossing point, so n points give at most
		// 2n-1; 4 points give 7.
		int capacity = (points.Length == 0) ? 0 : (points.Length * 2 - 1);
		PointListBuilder upperPoints = new PointListBuilder(capacity);
		PointListBuilder lowerPoints = new PointListBuilder(capacity);
		for (int i = 0; i < points.Length; i++)
		{
			PointF current = points[i];
			// upper keeps the point unless its Y is past the origin line, where it is pinned to
			// origin Y; lower does the reverse, so the two lists split the area at that line.
			PointF upper = (current.Y > origin.Y) ? new PointF(current.X, origin.Y) : current;
			PointF lower = (current.Y < origin.Y) ? new PointF(current.X, origin.Y) : current;
			upperPoints.Add(upper);
			lowerPoints.Add(lower);
			if (i >= points.Length - 1)
			{
				continue;
			}
			PointF next = points[i + 1];
			// Only a segment whose ends lie strictly on opposite sides of the origin line gets its
			// crossing point, added to both lists to keep them the same length.
			if ((current.Y > origin.Y && next.Y < origin.Y) || (current.Y < origin.Y && next.Y > origin.Y))
			{
				// The line through current and next meets y = origin.Y here; current (0,10), next
				// (10,0) and origin.Y 5 give (0 - 100 - 5*(0-10)) / -(10-0) = -50 / -10 = 5.
				float x = (current.X * next.Y - current.Y * next.X - origin.Y * (current.X - next.X)) / -(current.Y - next.Y);
				PointF crossing = new PointF(x, origin.Y);
				upperPoints.Add(crossing);
				lowerPoints.Add(crossing);
			}
		}
		// The face group goes in at index 0 of the shapes, ahead of anything already added, not at
		// the end.
		ShapeGroup faces = this.CreateFaces(plotArea, upperPoints.ToArray(), lowerPoints.ToArray(), seriesIndex, context, series);
		((ShapeCollection)context.GetShapes()).Insert(0, (IShape)faces);
	}

	/// <summary>
	/// Both callers pass point arrays of equal length; each is projected to a front edge and
	/// extruded to a back edge, and each segment yields a lower, an upper, one side and one back
	/// face.
	/// </summary>
	private ShapeGroup CreateFaces(PlotArea3D plotArea, PointF[] upperPoints, PointF[] lowerPoints, int seriesIndex, RenderContext context, ChartSeries series)
	{
		Area3DFaceBuilder builder = new Area3DFaceBuilder(plotArea, series, context, seriesIndex, GapDepth);
		PointF[] upperFront = builder.Project(upperPoints);
		PointF[] upperBack = builder.Extrude(upperFront);
		PointF[] lowerFront = builder.Project(lowerPoints);
		PointF[] lowerBack = builder.Extrude(lowerFront);
		float[] upperShading = Area3DFaceBuilder.GetShading(upperFront);
		float[] lowerShading = Area3DFaceBuilder.GetShading(lowerFront);
		ShapeGroup group = new ShapeGroup();
		for (int i = 0; i < upperPoints.Length - 1; i++)
		{
			Quad upperQuad = new Quad(upperBack[i], upperFront[i], upperFront[i + 1], upperBack[i + 1]);
			Quad lowerQuad = new Quad(lowerBack[i], lowerFront[i], lowerFront[i + 1], lowerBack[i + 1]);
			PointF[] leftSide = new PointF[] { upperQuad.Corner1(), upperQuad.Corner4(), lowerQuad.Corner4(), lowerQuad.Corner1() };
			PointF[] rightSide = new PointF[] { upperQuad.Corner2(), upperQuad.Corner3(), lowerQuad.Corner3(), lowerQuad.Corner2() };
			PointF[] backSide = new PointF[] { upperQuad.Corner2(), upperQuad.Corner1(), lowerQuad.Corner1(), lowerQuad.Corner2() };
			group.Add((IShape)builder.CreateFace(lowerQuad.GetPoints(), true, series.GetIndex(), lowerShading[i]));
			group.Add((IShape)builder.CreateFace(upperQuad.GetPoints(), true, series.GetIndex(), upperShading[i]));
			// The X order of two lower-quad corners picks the side face; side and back faces use
			// fixed shading 25 and 100, top and bottom faces per-segment shading.
			bool useLeftSide = lowerQuad.Corner4().X < lowerQuad.Corner1().X;
			group.Add((IShape)builder.CreateFace(useLeftSide ? leftSide : rightSide, false, series.GetIndex(), 25f));
			group.Add((IShape)builder.CreateFace(backSide, false, series.GetIndex(), 100f));
		}
		if (chartGroup.HasDropLines())
		{
			PointF origin = builder.ProjectPoint(plotArea.GetOrigin());
			this.AddDropLines3D(upperFront, origin, context, group);
		}
		PointF[] labelPoints = GetLabelPoints((PlotArea)plotArea, upperFront);
		DataPointLabel[] labels = DataPointLabel.Create(GetLabelSettings(), series, labelPoints);
		base.AddLabels(labels);
		return group;
	}

	private static PointF[] GetLabelPoints(PlotArea plotArea, PointF[] points)
	{
		PointF origin = plotArea.GetOrigin();
		PointF[] result = new PointF[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			// Labels sit halfway between the point and the origin line; origin Y 100 and point Y
			// 40 give 70.
			result[i] = new PointF(points[i].X, (origin.Y + points[i].Y) / 2f);
		}
		return result;
	}

	private void DrawStacked(PlotArea plotArea, RenderContext context)
	{
		// The baseline starts on the origin line and after each series is overwritten with that
		// series' top points, so the next series is built on it.
		PointF[] baseline = this.GetBaseline(plotArea);
		foreach (ChartSeries series in chartGroup.GetSeries())
		{
			PointF[] top = new PointF[chartGroup.GetPointCount()];
			PointF[] labelPoints = new PointF[chartGroup.GetPointCount()];
			for (int i = 0; i < chartGroup.GetPointCount(); i++)
			{
				float x = series.GetCategoryValues().Get(i).GetValue();
				float y = series.GetValues().Get(i).GetValue();
				top[i] = plotArea.ToPlotPoint(x, y);
				labelPoints[i] = new PointF(top[i].X, (top[i].Y + baseline[i].Y) / 2f);
			}
			if (chartGroup.Is3D())
			{
				ShapeGroup faces = this.CreateFaces((PlotArea3D)(object)plotArea, top, baseline, 0, context, series);
				// The first point decides placement: if the top lies at smaller Y than the
				// baseline the faces are appended, otherwise inserted at the start.
				if (top[0].Y < baseline[0].Y)
				{
					context.GetShapes().Add((IShape)faces);
				}
				else
				{
					((ShapeCollection)context.GetShapes()).Insert(0, (IShape)faces);
				}
			}
			else
			{
				PolygonShape area = CreateAreaShape(top, plotArea, context, series);
				((ShapeCollection)context.GetShapes()).Insert(0, (IShape)area);
				DataPointLabel[] labels = DataPointLabel.Create(GetLabelSettings(), series, labelPoints);
				base.AddLabels(labels);
			}
			top.CopyTo(baseline, 0);
		}
	}

	private PointF[] GetBaseline(PlotArea plotArea)
	{
		PointF[] result = new PointF[chartGroup.GetPointCount()];
		// Needs at least one series; X comes from the first series' category values and Y is the
		// origin line.
		ChartSeries firstSeries = (ChartSeries)chartGroup.GetSeries()[0];
		PointF origin = plotArea.GetOrigin();
		for (int i = 0; i < chartGroup.GetPointCount(); i++)
		{
			float x = firstSeries.GetCategoryValues().Get(i).GetValue();
			PointF point = plotArea.ToPlotPoint(x, 0f);
			result[i] = new PointF(point.X, origin.Y);
		}
		return result;
	}

	private static PolygonShape CreateAreaShape(PointF[] points, PlotArea plotArea, RenderContext context, ChartSeries series)
	{
		// The outline is the points plus one point at each end dropped to origin Y; (1,3),(2,4)
		// with origin Y 0 become (1,0),(1,3),(2,4),(2,0). An empty array fails at points[0].
		PointF[] outline = new PointF[points.Length + 2];
		points.CopyTo(outline, 1);
		PointF origin = plotArea.GetOrigin();
		outline[0] = new PointF(points[0].X, origin.Y);
		outline[outline.Length - 1] = new PointF(points[points.Length - 1].X, origin.Y);
		PolygonShape shape = PolygonShape.Create(outline, true);
		ShapeFill.Apply(shape, series.GetShapeProperties().GetFill(), (ColorMap)context.GetTheme().GetColorMap(), series.GetIndex());
		return shape;
	}
}
