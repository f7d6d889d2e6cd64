/*
 * Draws a surface chart as filled bands between consecutive level values. The 2D path builds one
 * styled LineShape per band and adds it to the group context with a label made from the band's low
 * and high values. The 3D path projects every series into a grid, splits each cell between
 * neighbouring rows into two triangles, and clips each triangle to every band. It also shades each
 * triangle by its slope against the whole data range. Clipped shapes collect per band in the
 * shared groups list and are emitted only after all cells are done, in reverse band order under
 * MaxMin.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class SurfaceChartRenderer : ChartRendererBase
{
	/// <summary>
	/// Set from the owner by a cast, so an owner that is not a ChartHost throws
	/// InvalidCastException in the constructor.
	/// </summary>
	private ChartHost chart;
	/// <summary>
	/// NaN means not yet computed; the first read of MaxValue or MinValue fills both fields through
	/// FindMinAndMax.
	/// </summary>
	private float maxValue = Single.NaN;
	private float minValue = Single.NaN;
	/// <summary>
	/// Holds one PointGroup per band index, created on demand by GetGroup and read at the end of
	/// the 3D render.
	/// </summary>
	private AttributeList groups = new AttributeList();

	#region CONSTRUCTOR

	public SurfaceChartRenderer(ChartBase owner)
		: base(owner)
	{
		this.chart = (ChartHost)owner;
	}

	#endregion

	#region IMPLEMENTS

	protected override void RenderAllSeries(GroupContext context, ChartContext chartContext)
	{
		ChartAxis axis = chart.__n4e07408562bedb8b60ce05c1().uzn();
		RectangleF plotArea = chart.GetPlotArea().aqnf((ChartBase)chart,
			new RectangleF(PointF.Empty, chartContext.ahlt()), chartContext, true);
		axis.uyp(plotArea);
		axis.uyp(chartContext);
		axis.uyn(true);
		axis.uyp(chart.__n5feceb66ffc86f38d952786c() == DmlChartType.SurfaceChart);

		foreach (ChartSeries series in chart.GetSeries())
			axis.uzo().rsp(series.aqmm(), series.aqmr(), series.aqmo());

		// Each adjacent pair of entries in rst() forms one band, so 4 entries give 3 bands.
		for (int i = 0; i < axis.uzo().rst().Length - 1; i++)
		{
			float low = axis.uzo().rst()[i].__n6b86b273ff34fce19d6b804e();
			float high = axis.uzo().rst()[i + 1].__n6b86b273ff34fce19d6b804e();
			// Under MaxMin the style order is reversed: with 4 entries, band 0 uses style 2 (4 -
			// (0 + 2)) and band 2 uses style 0.
			int styleIndex = axis.uzj().ahoa() == Orientation.MaxMin
				? axis.uzo().rst().Length - (i + 2)
				: i;
			ChartLines lines = chart.uww().atfj(styleIndex);
			LineShape shape = LineShape.__n1253e9373e781b7500266caa(context.aqkb().adqr());
			ChartFormatHelper.RenderChartPart(shape, lines, null, (FillStyle)chartContext.ahlq().oxc(), styleIndex);
			// When chart.uwx() is true, the line join is configured and the brush is then replaced
			// with null.
			if (chart.uwx())
			{
				ChartFormatHelper.ConfigureLineJoin(shape);
				shape.izr((BrushElement)null);
			}
			context.aqjw((TreeNode)shape, string.Format(PdfNamedAction.b("", 12), low, high));
		}
	}

	/// <summary>
	/// Both render entry points share the same 2D logic.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(GroupContext context, ChartContext chartContext)
	{
		this.RenderAllSeries(context, chartContext);
	}

	protected override void __n5feceb66ffc86f38d952786c(IPlaneLayout layout, ChartContext chartContext)
	{
		Surface3DAxis axis = (Surface3DAxis)layout;
		SurfacePoint[,] grid = BuildPointGrid(axis);

		// Each cell spans indices n and n + 1 in both directions, so both loops stop one short.
		// For example, 3 series with 5 points give 2 × 4 = 8 cells, and a single series gives
		// none.
		for (int seriesIndex = 0; seriesIndex < chart.GetSeries().Count - 1; seriesIndex++)
		{
			for (int pointIndex = 0; pointIndex < chart.GetMaxPointCount() - 1; pointIndex++)
			{
				// Corners run around the cell, so 0–2 and 1–3 are its two diagonals, as
				// IsSplitAtFirstCorner and RenderCell expect.
				SurfacePoint[] corners = new SurfacePoint[]
				{
					grid[seriesIndex, pointIndex],
					grid[seriesIndex + 1, pointIndex],
					grid[seriesIndex + 1, pointIndex + 1],
					grid[seriesIndex, pointIndex + 1]
				};
				RenderCell(seriesIndex, axis, corners, chartContext);
			}
		}

		// Runs after every cell so that each band's shapes from all cells are emitted together,
		// and empty bands are skipped.
		for (int i = 0; i < groups.altq(); i++)
		{
			int index = axis.Orientation == Orientation.MaxMin ? groups.altq() - (i + 1) : i;
			PointGroup group = (PointGroup)groups.altx(index);
			if (group.Elements.Count > 0)
				chartContext.ahlp().__n454f63ac30c8322997ef025e((TreeNode)group.Elements);
		}
	}

	#endregion

	#region private

	private SurfacePoint[,] BuildPointGrid(Surface3DAxis axis)
	{
		TransformMatrix2 matrix = new TransformMatrix2();
		// Under MaxMin, matrix.alhe is first called with one step of (DirectionX, -DirectionY)
		// scaled by the series count minus one. After each row it gets the negated single step, so
		// rows walk back from the far end; otherwise each row gets a forward step.
		bool maxMin = axis.AxisModel.uzj().ahoa() == Orientation.MaxMin;
		if (maxMin)
		{
			int depth = chart.GetSeries().Count - 1;
			matrix.alhe(axis.DirectionX * depth, -axis.DirectionY * depth);
		}

		// Columns are sized by the largest point count, so a shorter series leaves trailing
		// default structs with zero X, Y and Value.
		SurfacePoint[,] grid = new SurfacePoint[chart.GetSeries().Count, chart.GetMaxPointCount()];
		for (int i = 0; i < chart.GetSeries().Count; i++)
		{
			ChartSeries series = (ChartSeries)chart.GetSeries()[i];
			PointF[] points = axis.ConvertPoints(series);
			matrix.alhe(points);
			for (int j = 0; j < points.Length; j++)
				grid[i, j] = new SurfacePoint(points[j], series.aqmm().atff(j).__n6b86b273ff34fce19d6b804e());

			if (axis.AxisModel.uzj().ahoa() != Orientation.MaxMin)
				matrix.alhe(axis.DirectionX, -axis.DirectionY);
			else
				matrix.alhe(-axis.DirectionX, axis.DirectionY);
		}
		return grid;
	}

	private void RenderCell(int seriesIndex, Surface3DAxis axis, SurfacePoint[] corners, ChartContext chartContext)
	{
		SurfacePoint[] first, second;
		// Picks which diagonal divides the quad into triangles, since the two choices give
		// different contour shapes.
		bool splitAtFirstCorner = IsSplitAtFirstCorner(corners, axis);
		bool reversed = axis.Orientation == Orientation.MaxMin;

		if (splitAtFirstCorner)
		{
			// Splitting on diagonal 0–2 gives triangles (0,1,2) and (0,3,2); otherwise diagonal
			// 1–3 gives (1,2,3) and (1,0,3).
			first = new SurfacePoint[] { corners[0], corners[1], corners[2] };
			second = new SurfacePoint[] { corners[0], corners[3], corners[2] };
		}
		else
		{
			first = new SurfacePoint[] { corners[1], corners[2], corners[3] };
			second = new SurfacePoint[] { corners[1], corners[0], corners[3] };
		}

		float[] shades = ComputeShades(corners, splitAtFirstCorner);
		// Clips both triangles against every band; BuildBand returns null for a band a triangle
		// does not reach, and AddElement then drops it.
		for (int i = 0; i < axis.Series.Length - 1; i++)
		{
			float low = axis.Series[i].__n6b86b273ff34fce19d6b804e();
			float high = axis.Series[i + 1].__n6b86b273ff34fce19d6b804e();
			int styleIndex = reversed ? axis.Series.Length - (i + 2) : i;
			LineShape[] shapes = new LineShape[2];
			shapes[0] = BuildBand(first, low, high, styleIndex, shades[0], chartContext);
			shapes[1] = BuildBand(second, low, high, styleIndex, shades[1], chartContext);
			AddToGroup(splitAtFirstCorner, i, seriesIndex, shapes);
		}
	}

	/// <summary>
	/// Without MaxMin, the split uses diagonal 0–2 when the highest corner is 0 or 2. Strict
	/// comparisons keep the first index on ties, so values [5,1,5,3] give index 0 and true.
	/// </summary>
	private static bool IsSplitAtFirstCorner(SurfacePoint[] corners, Surface3DAxis axis)
	{
		int minIndex = 0;
		float min = corners[0].Value;
		int maxIndex = 0;
		float max = corners[0].Value;

		for (int i = 0; i < corners.Length; i++)
		{
			if (min > corners[i].Value)
			{
				min = corners[i].Value;
				minIndex = i;
			}
			if (max < corners[i].Value)
			{
				max = corners[i].Value;
				maxIndex = i;
			}
		}

		// Under MaxMin, diagonal 0–2 is used when the lowest corner lies on it or both its ends
		// fall in one band, but only if diagonal 1–3 does not also lie within one band.
		if (axis.Orientation == Orientation.MaxMin)
		{
			bool minOnFirstDiagonal = minIndex == 0 ? true : minIndex == 2;
			bool firstDiagonalCrosses = CrossesAnyLevel(corners[0].Value, corners[2].Value, axis);
			bool secondDiagonalCrosses = CrossesAnyLevel(corners[1].Value, corners[3].Value, axis);
			if (minOnFirstDiagonal || firstDiagonalCrosses)
				return !secondDiagonalCrosses;
			return false;
		}

		if (maxIndex == 0)
			return true;
		return maxIndex == 2;
	}

	private float[] ComputeShades(SurfacePoint[] corners, bool splitAtFirstCorner)
	{
		// One column's width in unit terms: with 4 points the step is 0.25.
		float step = 1f / chart.GetMaxPointCount();
		// Edge slopes along the point direction, normalised by the full data range so shading is
		// comparable across cells.
		float slopeFirst = (corners[0].Value - corners[3].Value) / (MaxValue - MinValue);
		float slopeSecond = (corners[1].Value - corners[2].Value) / (MaxValue - MinValue);

		float middle = splitAtFirstCorner
			? (corners[0].Value + corners[2].Value) / 2f
			: (corners[1].Value + corners[3].Value) / 2f;
		float firstDelta = splitAtFirstCorner ? corners[1].Value - middle : corners[0].Value - middle;
		float secondDelta = splitAtFirstCorner ? middle - corners[3].Value : middle - corners[2].Value;

		// A zero delta counts as negative, giving the darker side.
		int firstSign = firstDelta > 0f ? 1 : -1;
		int secondSign = secondDelta > 0f ? 1 : -1;

		// sin(atan2(step, slope)) equals step / sqrt(step² + slope²), which is in (0, 1] for a
		// positive step. A flat edge gives 1, so shades range from 20 to 100 around 60.
		float firstFactor = (float)Math.Sin(Math.Atan2((double)step, (double)slopeFirst)) * firstSign;
		float secondFactor = (float)Math.Sin(Math.Atan2((double)step, (double)slopeSecond)) * secondSign;
		float firstShade = 60f + 40f * firstFactor;
		float secondShade = 60f + 40f * secondFactor;
		// The second shade comes first, so shades[0], used for the first triangle, is computed
		// from slopeSecond.
		return new float[] { secondShade, firstShade };
	}

	private LineShape BuildBand(SurfacePoint[] triangle, float low, float high, int styleIndex, float shade, ChartContext chartContext)
	{
		float min = triangle[0].Value;
		float max = triangle[0].Value;
		foreach (SurfacePoint point in triangle)
		{
			min = Math.Min(min, point.Value);
			max = Math.Max(max, point.Value);
		}

		// A triangle lying wholly at or above high, or at or below low, contributes nothing to
		// this band, even if it touches the level.
		if (min >= high)
			return null;
		if (max <= low)
			return null;

		PointFList outline = new PointFList();
		// Walks each edge, wrapping from the last vertex to the first, and collects the part of
		// the triangle's outline whose values lie within [low, high]; shared vertices may be added
		// twice.
		for (int i = 0; i < triangle.Length; i++)
		{
			SurfacePoint from = triangle[i];
			SurfacePoint to = i + 1 < triangle.Length ? triangle[i + 1] : triangle[0];

			if (BothInRange(from.Value, to.Value, low, high))
			{
				outline.Add(new PointF(from.X, from.Y));
				outline.Add(new PointF(to.X, to.Y));
				continue;
			}

			if (InRange(from.Value, low, high))
				outline.Add(new PointF(from.X, from.Y));

			// Crossings are added in the order they occur along the edge: going from 0 to 10 with
			// band [2,5], the crossing at ratio 0.2 comes before the one at 0.5.
			if (from.Value < to.Value)
			{
				AddCrossing(low, from, to, outline);
				AddCrossing(high, from, to, outline);
			}
			else
			{
				AddCrossing(high, from, to, outline);
				AddCrossing(low, from, to, outline);
			}

			if (InRange(to.Value, low, high))
				outline.Add(new PointF(to.X, to.Y));
		}

		if (outline.Count == 0)
			return null;

		return CreateShape(outline, styleIndex, shade, chart.uww().atfj(styleIndex), chartContext);
	}

	private static void AddCrossing(float level, SurfacePoint from, SurfacePoint to, PointFList outline)
	{
		// Adds a point only when the level lies between the two end values, in either order and
		// inclusively.
		if (!InRange(level, from.Value, to.Value))
			return;

		float ratio = Interpolate(from.Value, to.Value, level);
		float x = from.X + (to.X - from.X) * ratio;
		float y = from.Y + (to.Y - from.Y) * ratio;
		outline.Add(new PointF(x, y));
	}

	private LineShape CreateShape(PointFList outline, int styleIndex, float shade, ChartLines lines, ChartContext chartContext)
	{
		LineShape shape = LineShape.izr(outline.ToArray(), true);
		ChartFormatHelper.RenderChartPart(shape, lines, null, (FillStyle)chartContext.ahlq().oxc(), styleIndex);
		if (chart.uwx())
		{
			ChartFormatHelper.ConfigureLineJoin(shape);
			shape.izr((BrushElement)null);
		}
		else
		{
			shape.izr(ArcPresenter.WithDuration(shape.izs(), shade));
			ChartFormatHelper.ConfigureLineJoin(shape);
		}
		// The bevel join on izq() is applied in both branches.
		shape.izq().yzf(LineJoin.Bevel);
		return shape;
	}

	private void AddToGroup(bool inOrder, int bandIndex, int seriesIndex, LineShape[] shapes)
	{
		// Within one series, shapes are inserted one after another from the front of the group.
		// Series 0 adding A,B gives [A,B], and series 1 then adding C,D gives [C,D,A,B].
		PointGroup group = GetGroup(bandIndex);
		group.ResetIndex(seriesIndex);
		for (int i = 0; i < shapes.Length; i++)
		{
			// When the split uses diagonal 1–3, the pair is added in reverse order.
			int index = inOrder ? i : shapes.Length - (i + 1);
			group.AddElement(shapes[index]);
		}
	}

	/// <summary>
	/// Returns true when both values fall inside the same band, that is, between some consecutive
	/// pair of levels.
	/// </summary>
	private static bool CrossesAnyLevel(float first, float second, Surface3DAxis axis)
	{
		bool result = false;
		for (int i = 0; i < axis.Series.Length - 1; i++)
		{
			float low = axis.Series[i].__n6b86b273ff34fce19d6b804e();
			float high = axis.Series[i + 1].__n6b86b273ff34fce19d6b804e();
			result |= BothInRange(first, second, low, high);
		}
		return result;
	}

	private static bool BothInRange(float first, float second, float bound1, float bound2)
	{
		if (InRange(first, bound1, bound2))
			return InRange(second, bound1, bound2);
		return false;
	}

	/// <summary>
	/// Bounds may come in either order and are inclusive, so InRange(3, 5, 1) is true.
	/// </summary>
	private static bool InRange(float value, float bound1, float bound2)
	{
		if (value >= bound1 && value <= bound2)
			return true;
		if (value >= bound2)
			return value <= bound1;
		return false;
	}

	/// <summary>
	/// Places the two values at x = 0 and x = 1, so the result is the fraction along the edge where
	/// the value meets the level: start 2, end 6 and level 3 give 0.25.
	/// </summary>
	private static float Interpolate(float start, float end, float level)
	{
		return SolveX(new PointF(0f, start), new PointF(1f, end), level);
	}

	private static float SolveX(PointF start, PointF end, float y)
	{
		float dx = end.X - start.X;
		float dy = end.Y - start.Y;
		// When MathUtil2.ajqv holds for dx the start X is returned, and when it holds for dy the
		// result is NaN.
		if (MathUtil2.ajqv((double)dx))
			return start.X;
		if (MathUtil2.ajqv((double)dy))
			return Single.NaN;
		float slope = dy / dx;
		return (y - start.Y) / slope + start.X;
	}

	private PointGroup GetGroup(int index)
	{
		// Groups are created lazily the first time a band index is used.
		if (groups.alts(index) == null)
			groups.altt(index, new PointGroup());
		return (PointGroup)groups.alts(index);
	}

	/// <summary>
	/// Scans the first aqmo() values of every series; because both fields start as NaN, the first
	/// value seeds both.
	/// </summary>
	private void FindMinAndMax()
	{
		foreach (ChartSeries series in chart.GetSeries())
		{
			for (int i = 0; i < series.aqmo(); i++)
			{
				float value = series.aqmm().atff(i).__n6b86b273ff34fce19d6b804e();
				maxValue = Single.IsNaN(maxValue) ? value : Math.Max(maxValue, value);
				minValue = Single.IsNaN(minValue) ? value : Math.Min(minValue, value);
			}
		}
	}

	#endregion

	#region PROPERTIES

	private float MaxValue
	{
		get
		{
			// With no data values the field stays NaN, so every read scans again.
			if (Single.IsNaN(maxValue))
				FindMinAndMax();
			return maxValue;
		}
	}

	private float MinValue
	{
		get
		{
			if (Single.IsNaN(minValue))
				FindMinAndMax();
			return minValue;
		}
	}

	#endregion

	/// <summary>
	/// A projected position together with the data value used for clipping and shading.
	/// </summary>
	private struct SurfacePoint
	{
		public float Value;
		public float X;
		public float Y;

		public SurfacePoint(PointF point, float value)
		{
			X = point.X;
			Y = point.Y;
			Value = value;
		}
	}

	/// <summary>
	/// Collects one band's shapes, inserting each series' shapes ahead of those from earlier
	/// series.
	/// </summary>
	private class PointGroup
	{
		private int seriesIndex;
		private int insertIndex;
		private LayoutElement2 elements = new LayoutElement2();

		public void ResetIndex(int index)
		{
			// Repeated calls for the same series keep the insert position, so shapes from later
			// cells of that series follow earlier ones.
			if (index == seriesIndex)
				return;
			seriesIndex = index;
			insertIndex = 0;
		}

		public void AddElement(TreeNode element)
		{
			if (element == null)
				return;
			elements.Insert(insertIndex, element);
			insertIndex++;
		}

		public LayoutElement2 Elements
		{
			get { return elements; }
		}
	}
}
