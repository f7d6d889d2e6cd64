/*
 * Draws the bars of a bar chart on a cartesian plane, either flat or as 3D solids, then draws the
 * axes and passes the plot on to ChartSeriesRenderer. RenderPlot picks a clustered or a stacked
 * layout from the grouping. Both layouts set the shared barWidth and walk every point of every
 * series, handing a base point and a value point to DrawFlatBar or DrawSolidBar.
 * ComputeBarRectangle turns those two points into a bar rectangle. The 3D path projects that
 * rectangle through a cached per-series ArcPresenter, builds end and base faces, may taper them,
 * and adds cap, side and front geometry to the presenter.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class BarSeriesRenderer : ChartRendererBase {
	#region Private fields
	private BarChartPlot barPlot;
	/// <summary>
	/// Caches one ArcPresenter per series, keyed by the series index, so every point of a series
	/// reuses the same presenter.
	/// </summary>
	private ElementStore2 presenters = new ElementStore2();
	/// <summary>
	/// Set by RenderClustered or RenderStacked before any bar is drawn. ComputeBarRectangle reads
	/// it, so it must not be used before one of those has run.
	/// </summary>
	private float barWidth;
	private PointF baseCenter = PointF.Empty;
	/// <summary>
	/// Used only by stacked 3D bars. It is built on the first stacked solid bar and then kept for
	/// the life of this renderer.
	/// </summary>
	private PointF[] stackCenters;
	#endregion

	#region Internal static methods
	/// <summary>
	/// Returns a bar's offset within its category group. The plain slot is width * barIndex, or the
	/// mirror slot when reversed. Overlap then pulls each bar toward the group middle by overlap
	/// percent of its distance from it. Example: width 10, barCount 3, overlap 50, not reversed:
	/// index 0 gives 0 + 5 = 5 and index 2 gives 20 - 5 = 15. Reversed, index 0 gives 20 - 5 = 15.
	/// </summary>
	internal static float ComputeBarOffset(float width, int barCount, int barIndex, int overlap, bool reversed) {
		float offset = reversed ? width * barCount - width * (barIndex + 1) : width * barIndex;
		offset += (reversed ? 1 : -1) * width * (barIndex - ((barCount - 1) / 2f)) * (overlap / 100f);
		return offset;
	}
	#endregion

	#region Constructor
	public BarSeriesRenderer(ChartBase chart) : base(chart) {
		barPlot = (BarChartPlot)chart;
	}
	#endregion

	#region Overridden methods
	protected override void RenderPlot(IPlaneLayout plane, ChartContext context) {
		Grouping grouping = barPlot.GetGrouping();
		switch (grouping) {
			case Grouping.Clustered:
			case Grouping.Standard:
			default:
				// Any grouping that is not stacked takes the clustered path.
				RenderClustered((CartesianChartPlane)plane, context);
				break;
			case Grouping.PercentStacked:
			case Grouping.Stacked:
				RenderStacked((CartesianChartPlane)plane, context);
				break;
		}
		// The axes are drawn after the bars are laid out.
		Painter().DrawAxes(plane, context);
		ChartSeriesRenderer.RenderChart(barPlot, plane, context);
	}
	#endregion

	#region Private methods
	private void RenderClustered(CartesianChartPlane plane, ChartContext context) {
		// A 3D Standard chart sizes its bars as a single bar per category. DrawSolidBar later also
		// collapses barCount to 1 for every grouping except Clustered. The series count passed on
		// below therefore only matters for flat bars and clustered solids.
		int barCount = barPlot.Is3DChart() && barPlot.GetGrouping() == Grouping.Standard ? 1 : barPlot.GetSeries().Count;
		barWidth = plane.ComputeAxisScale(barCount, barPlot.GetGapWidth(), barPlot.GetOverlap());
		PointF anchor = plane.GetAnchorPoint();
		for (int j = 0; j < barPlot.GetSeries().Count; j++) {
			ChartSeries series = (ChartSeries)barPlot.GetSeries()[j];
			for (int k = 0; k < series.GetPointCount(); k++) {
				DataPoint category = series.GetCategoryPoints().GetPoint(k);
				DataPoint value = series.GetValuePoints().GetPoint(k);
				PointF valuePoint = category != null && value != null
					? plane.OffsetPoint(category.GetValue(), value.GetValue())
					: anchor;
				if (barPlot.Is3DChart()) {
					DrawSolidBar(barPlot.GetSeries().Count, j, k, anchor, valuePoint, series, (AxisLayout)plane, context);
				} else {
					DrawFlatBar(barPlot.GetSeries().Count, j, k, anchor, valuePoint, series, context);
				}
			}
		}
	}

	private void RenderStacked(CartesianChartPlane plane, ChartContext context) {
		int barCount = barPlot.Is3DChart() ? 1 : barPlot.GetSeries().Count;
		barWidth = plane.ComputeAxisScale(barCount, barPlot.GetGapWidth(), barPlot.GetOverlap());
		// basePoints holds the running top of each category's stack, indexed by point index.
		PointF[] basePoints = CreateBasePoints(barPlot, plane);
		for (int j = 0; j < barPlot.GetSeries().Count; j++) {
			ChartSeries series = (ChartSeries)barPlot.GetSeries()[j];
			for (int k = 0; k < series.GetPointCount(); k++) {
				DataPoint category = series.GetCategoryPoints().GetPoint(k);
				DataPoint value = series.GetValuePoints().GetPoint(k);
				// Points with an empty or zero-kind category or value are skipped, and their stack
				// base does not move. Missing category or value points are skipped the same way.
				if (category == null || value == null || category.IsEmpty() || value.IsEmpty() || category.GetValueKind() == 0 || value.GetValueKind() == 0) {
					continue;
				}
				PointF valuePoint = plane.OffsetPoint(category.GetValue(), value.GetValue());
				if (barPlot.Is3DChart()) {
					// Solid stacked bars all share slot 0, so each stack sits in one column.
					DrawSolidBar(barCount, 0, k, basePoints[k], valuePoint, series, (AxisLayout)plane, context);
				} else {
					DrawFlatBar(barCount, j, k, basePoints[k], valuePoint, series, context);
				}
				// Moves the stack base to this bar's end, so the next series starts on top of it.
				basePoints[k] = valuePoint;
			}
		}
	}
	
	private static PointF[] CreateBasePoints(BarChartPlot plot, CartesianChartPlane plane) {
		PointF[] points = new PointF[plot.GetMaxPointCount()];
		// Every stack starts at the point the plane gives for the cross axis's crossing value,
		// paired with a value of 0.
		PointF origin = plane.OffsetPoint(plot.Primary.GetCrossAxis().GetCrossesAt(), 0f);
		for (int i = 0; i < points.Length; i++) {
			points[i] = origin;
		}
		return points;
	}

	private void DrawFlatBar(int barCount, int barIndex, int pointIndex, PointF basePoint, PointF valuePoint, ChartSeries series, ChartContext context) {
		RectangleF bounds = ComputeBarRectangle(barCount, barIndex, basePoint, valuePoint);
		LineShape shape = LineShape.FromRectangle(bounds);
		// Formats the shape with the point's own format, the theme's default fill and the series
		// index.
		ChartFormatHelper.RenderChartElement(shape, series.GetPointFormats().GetFormat(pointIndex), (FillStyle)context.GetTheme().GetDefaultFill(), series.GetIndex());
		context.GetContainer().Add3(shape);
		LabelLayout label = LabelLayout.CreateAt(RenderState(), pointIndex, series, bounds, basePoint, valuePoint);
		AddLabel(label);
	}

	private void DrawSolidBar(int barCount, int barIndex, int pointIndex, PointF basePoint, PointF valuePoint, ChartSeries series, AxisLayout axisLayout, ChartContext context) {
		// Except in the Clustered grouping, each solid bar fills the whole slot. In that case the
		// series position is moved from barIndex into presenterIndex. presenterIndex only matters
		// the first time GetPresenter creates a presenter for a series.
		barCount = IsClustered() ? barCount : 1;
		int presenterIndex = IsClustered() ? 0 : barIndex;
		barIndex = IsClustered() ? barIndex : 0;
		ArcPresenter presenter = GetPresenter(axisLayout, series, context, presenterIndex);
		RectangleF bounds = ComputeBarRectangle(barCount, barIndex, basePoint, valuePoint);
		RectangleF frontRect = presenter.ProjectRect(bounds);
		// backRect is the inverse projection of the front rectangle. The two rectangles give the
		// front and back corners of the solid.
		RectangleF backRect = presenter.InverseProjectRect(frontRect);
		// The rectangle keeps its sign, so a negative width or height marks a bar running the
		// other way from its base.
		bool negative = IsHorizontal() ? bounds.Width < 0f : bounds.Height < 0f;
		if (IsStacked() && !negative) {
			context.BeginLayer(new LayoutElement2());
		} else if (IsStandard() || (negative && !IsClustered())) {
			context.BeginLayer(0, new LayoutElement2());
		} else {
			// Otherwise the layer index comes from the point and the bar position. Example:
			// pointIndex 2, barIndex 1 gives 2 + 3 = 5, and pointIndex 2, barIndex 0 gives 2.
			context.BeginLayer(pointIndex + (pointIndex + 1) * barIndex, new LayoutElement2());
		}
		if (IsStacked()) {
			// Both centres must be ready before TaperFaces reads them for pyramid and cone shapes.
			ComputeStackCenters((IPlaneLayout)axisLayout, presenter);
			ComputeBaseCenter((IPlaneLayout)axisLayout, presenter);
		}
		Shape shape = GetBarShape();
		switch (shape) {
			case Shape.Box:
			default:
				DrawBoxShape(frontRect, backRect, presenter, pointIndex);
				break;
			case Shape.Cone:
			case Shape.ConeToMax:
				DrawConeShape(frontRect, backRect, presenter, pointIndex, negative);
				break;
			case Shape.Cylinder:
				DrawCylinderShape(frontRect, backRect, presenter, pointIndex);
				break;
			case Shape.Pyramid:
			case Shape.PyramidToMax:
				DrawPyramidShape(frontRect, backRect, presenter, pointIndex, negative);
				break;
		}
		context.EndLayer();
		// The label is placed with the projected base and value points, so it lines up with the
		// drawn solid and not with the flat rectangle.
		LabelLayout label = LabelLayout.CreateAt(RenderState(), pointIndex, series, frontRect, presenter.ProjectPoint(basePoint), presenter.ProjectPoint(valuePoint));
		AddLabel(label);
	}

	private void DrawBoxShape(RectangleF frontRect, RectangleF backRect, ArcPresenter presenter, int pointIndex) {
		Quadrilateral baseFace = CreateBaseFace(backRect, frontRect);
		Quadrilateral endFace = CreateEndFace(backRect, frontRect);
		DrawBoxFaces(endFace, baseFace, presenter, pointIndex);
	}

	private void DrawPyramidShape(RectangleF frontRect, RectangleF backRect, ArcPresenter presenter, int pointIndex, bool negative) {
		Quadrilateral endFace = CreateEndFace(backRect, frontRect);
		Quadrilateral baseFace = CreateBaseFace(backRect, frontRect);
		TaperFaces(pointIndex, negative, endFace, baseFace);
		DrawBoxFaces(endFace, baseFace, presenter, pointIndex);
	}

	private void DrawCylinderShape(RectangleF frontRect, RectangleF backRect, ArcPresenter presenter, int pointIndex) {
		Quadrilateral endFace = CreateEndFace(backRect, frontRect);
		Quadrilateral baseFace = CreateBaseFace(backRect, frontRect);
		DrawRoundFaces(endFace, baseFace, presenter, pointIndex);
	}

	private void DrawConeShape(RectangleF frontRect, RectangleF backRect, ArcPresenter presenter, int pointIndex, bool negative) {
		Quadrilateral endFace = CreateEndFace(backRect, frontRect);
		Quadrilateral baseFace = CreateBaseFace(backRect, frontRect);
		TaperFaces(pointIndex, negative, endFace, baseFace);
		DrawRoundFaces(endFace, baseFace, presenter, pointIndex);
	}

	private void TaperFaces(int pointIndex, bool negative, Quadrilateral endFace, Quadrilateral baseFace) {
		// Stacked bars taper from baseCenter toward the top of the whole stack. Each segment's
		// faces are scaled by their place along that span. A lone bar tapers between its own face
		// centres instead. When it is negative, the roles of the base face and the end face swap.
		PointF apex = IsStacked() ? stackCenters[pointIndex] : (negative ? baseFace.Center() : endFace.Center());
		PointF origin = IsStacked() ? baseCenter : (negative ? endFace.Center() : baseFace.Center());
		PointF baseMiddle = baseFace.Center();
		PointF endMiddle = endFace.Center();
		float baseScale;
		float endScale;
		if ((IsHorizontal() ? apex.X - origin.X : apex.Y - origin.Y) == 0f) {
			return;
		}
		if (IsHorizontal()) {
			// Each face is shrunk by its relative distance from the origin to the apex. For
			// example, with the origin at 0, the apex at 100 and a face centre at 40, the scale is
			// 0.4. An apex equal to the origin leaves the faces unscaled.
			baseScale = (baseMiddle.X - origin.X) / (apex.X - origin.X);
			endScale = (endMiddle.X - origin.X) / (apex.X - origin.X);
		} else {
			// In the non-stacked case the face at the origin gets scale 0 and the face at the apex
			// gets scale 1.
			baseScale = (baseMiddle.Y - origin.Y) / (apex.Y - origin.Y);
			endScale = (endMiddle.Y - origin.Y) / (apex.Y - origin.Y);
		}
		baseFace.Scale(baseScale);
		endFace.Scale(endScale);
	}
	
	/// <summary>
	/// Builds the face at the bar's value end from the matching edges of the front and back
	/// rectangles. For horizontal bars these are the right edges; for vertical bars they are the
	/// top edges. The corner order is what DrawBoxFaces and the cap tests depend on.
	/// </summary>
	private Quadrilateral CreateEndFace(RectangleF backRect, RectangleF frontRect) {
		if (IsHorizontal()) {
			return new Quadrilateral(
				new PointF(frontRect.Right, frontRect.Top),
				new PointF(frontRect.Right, frontRect.Bottom),
				new PointF(backRect.Right, backRect.Bottom),
				new PointF(backRect.Right, backRect.Top)
			);
		} else {
			return new Quadrilateral(
				new PointF(backRect.Left, backRect.Top),
				new PointF(frontRect.Left, frontRect.Top),
				new PointF(frontRect.Right, frontRect.Top),
				new PointF(backRect.Right, backRect.Top)
			);
		}
	}

	/// <summary>
	/// Builds the face at the bar's base end in the same corner order, using the left edges for
	/// horizontal bars and the bottom edges for vertical bars.
	/// </summary>
	private Quadrilateral CreateBaseFace(RectangleF backRect, RectangleF frontRect) {
		if (IsHorizontal()) {
			return new Quadrilateral(
				new PointF(frontRect.Left, frontRect.Top),
				new PointF(frontRect.Left, frontRect.Bottom),
				new PointF(backRect.Left, backRect.Bottom),
				new PointF(backRect.Left, backRect.Top)
			);
		} else {
			return new Quadrilateral(
				new PointF(backRect.Left, backRect.Bottom),
				new PointF(frontRect.Left, frontRect.Bottom),
				new PointF(frontRect.Right, frontRect.Bottom),
				new PointF(backRect.Right, backRect.Bottom)
			);
		}
	}
	
	private void DrawBoxFaces(Quadrilateral endFace, Quadrilateral baseFace, ArcPresenter presenter, int pointIndex) {
		PointF[] firstSide;
		// Each side quad joins two corners of the end face to the matching corners of the base
		// face. firstSide and secondSide are the two opposite long sides, and frontSide uses the
		// front-rectangle corners.
		if (IsHorizontal()) {
			firstSide = new PointF[] {
				endFace.FourthCorner(),
				endFace.FirstCorner(),
				baseFace.FirstCorner(),
				baseFace.FourthCorner()
			};
		} else {
			firstSide = new PointF[] {
				endFace.SecondCorner(),
				endFace.FirstCorner(),
				baseFace.FirstCorner(),
				baseFace.SecondCorner()
			};
		}
		PointF[] secondSide;
		if (IsHorizontal()) {
			secondSide = new PointF[] {
				endFace.ThirdCorner(),
				endFace.SecondCorner(),
				baseFace.SecondCorner(),
				baseFace.ThirdCorner()
			};
		} else {
			secondSide = new PointF[] {
				endFace.ThirdCorner(),
				endFace.FourthCorner(),
				baseFace.FourthCorner(),
				baseFace.ThirdCorner()
			};
		}
		PointF[] frontSide;
		if (IsHorizontal()) {
			frontSide = new PointF[] {
				endFace.SecondCorner(),
				endFace.FirstCorner(),
				baseFace.FirstCorner(),
				baseFace.SecondCorner()
			};
		} else {
			frontSide = new PointF[] {
				endFace.ThirdCorner(),
				endFace.SecondCorner(),
				baseFace.SecondCorner(),
				baseFace.ThirdCorner()
			};
		}
		// Only one end cap is added. The end face is chosen when its front corner lies before its
		// back corner along the bar axis on either face; otherwise the base face is used.
		bool capFromEnd;
		if (IsHorizontal()) {
			capFromEnd = 
				endFace.FirstCorner().X < endFace.FourthCorner().X ||
				baseFace.FirstCorner().X < baseFace.FourthCorner().X;
		} else {
			capFromEnd = 
				endFace.FirstCorner().Y < endFace.SecondCorner().Y ||
				baseFace.FirstCorner().Y < baseFace.SecondCorner().Y;
		}
		presenter.AddCurve(capFromEnd ? endFace.Corners() : baseFace.Corners(), true, pointIndex, 50f);
		// Only one of the two opposite long sides is added, chosen by comparing front and back
		// corners across the bar axis.
		bool useFirstSide;
		if (IsHorizontal()) {
			useFirstSide = 
				endFace.FirstCorner().Y > endFace.FourthCorner().Y ||
				baseFace.FirstCorner().Y > baseFace.FourthCorner().Y;
		} else {
			useFirstSide = 
				endFace.FirstCorner().X < endFace.SecondCorner().X ||
				baseFace.FirstCorner().X < baseFace.SecondCorner().X;
		}
		presenter.AddCurve(useFirstSide ? firstSide : secondSide, false, pointIndex, 25f);
		// The front side is added last. Cap, side and front each pass their own fixed last
		// argument.
		presenter.AddCurve(frontSide, false, pointIndex, 100f);
	}

	private void DrawRoundFaces(Quadrilateral endFace, Quadrilateral baseFace, ArcPresenter presenter, int pointIndex) {
		RectangleF endBounds = endFace.GetMidpointBounds();
		RectangleF baseBounds = baseFace.GetMidpointBounds();
		// Round shapes replace the faces with their midpoint bounds, joined by an arc along the
		// bar direction.
		presenter.AddArcBetween(endBounds, baseBounds, pointIndex, IsHorizontal());
		bool capFromEnd;
		if (IsHorizontal()) {
			capFromEnd =
				endFace.FirstCorner().X < endFace.FourthCorner().X ||
				baseFace.FirstCorner().X < baseFace.FourthCorner().X;
		} else {
			capFromEnd =
				endFace.FirstCorner().Y < endFace.SecondCorner().Y ||
				baseFace.FirstCorner().Y < baseFace.SecondCorner().Y;
		}
		// The cap test is the same as in DrawBoxFaces.
		presenter.AddBoundingBox(capFromEnd ? endBounds : baseBounds, pointIndex);
	}

	private RectangleF ComputeBarRectangle(int barCount, int barIndex, PointF basePoint, PointF valuePoint) {
		float offset = ComputeBarOffset(barWidth, barCount, barIndex, barPlot.GetOverlap(), barPlot.Primary.IsReversed());
		// The group of barCount slots is centred on the value point across the bar axis, and the
		// offset then picks this bar's slot. Example, vertical: value X 100, barWidth 10, barCount
		// 3, no overlap: the bars start at 85, 95 and 105. For horizontal bars the slots run from
		// the highest Y downward.
		float left = IsHorizontal() ? basePoint.X : (
			valuePoint.X - ((barWidth * barCount) / 2f)
		);
		float top = IsHorizontal() ? (
			valuePoint.Y + ((barWidth * barCount) / 2f) - barWidth
		) : basePoint.Y;
		float x = IsHorizontal() ? left : (
			left + offset
		);
		float y = IsHorizontal() ? top - offset : valuePoint.Y;
		// Length along the bar axis is value minus base, so the result can be negative.
		float width = IsHorizontal() ? valuePoint.X - basePoint.X : barWidth;
		float height = IsHorizontal() ? barWidth : basePoint.Y - valuePoint.Y;
		return new RectangleF(x, y, width, height);
	}

	private void ComputeStackCenters(IPlaneLayout plane, ArcPresenter presenter) {
		if (stackCenters == null) {
			// Totals come from ChartFormatHelper per category. The first series must have a
			// category point at every index of those totals.
			float[] totals = ChartFormatHelper.GetSeriesValues(barPlot);
			stackCenters = new PointF[totals.Length];
			ChartSeries firstSeries = (ChartSeries)barPlot.GetSeries()[0];
			for (int i = 0; i < totals.Length; i++) {
				DataPoint category = firstSeries.GetCategoryPoints().GetPoint(i);
				float top = totals[i];
				if (barPlot.GetGrouping() == Grouping.PercentStacked) {
					// In a percent-stacked chart every stack tops out at 1.
					top = 1f;
				}
				PointF planePoint = plane.OffsetPoint(category.GetValue(), top);
				PointF projected = presenter.ProjectPoint(planePoint);
				PointF restored = presenter.InverseProjectPoint(projected);
				// Stores the midpoint between a point's projection and its inverse projection, as
				// the centre of the stack top through the solid's depth.
				stackCenters[i] = new PointF((projected.X + restored.X) / 2f, (projected.Y + restored.Y) / 2f);
			}
		}
	}

	private void ComputeBaseCenter(IPlaneLayout plane, ArcPresenter presenter) {
		PointF anchor = plane.GetAnchorPoint();
		// Computes the same midpoint for the plane's anchor point. It is recomputed on every call
		// with the current series' presenter.
		PointF projected = presenter.ProjectPoint(anchor);
		PointF restored = presenter.InverseProjectPoint(projected);
		baseCenter = new PointF((projected.X + restored.X) / 2f, (projected.Y + restored.Y) / 2f);
	}

	private ArcPresenter GetPresenter(AxisLayout axisLayout, ChartSeries series, ChartContext context, int index) {
		ArcPresenter presenter = (ArcPresenter)presenters.Get(series.GetIndex());
		if (presenter == null) {
			// The index and gap depth are used only when the presenter is created. Later calls
			// return the cached presenter unchanged.
			presenter = new ArcPresenter(axisLayout, series, context, index, GetGapDepth());
			presenters.Set(series.GetIndex(), presenter);
		}
		return presenter;
	}
	#endregion

	#region Private properties
	private bool IsStacked() {
		return barPlot.GetGrouping() == Grouping.PercentStacked || barPlot.GetGrouping() == Grouping.Stacked;
	}

	private bool IsClustered() {
		return barPlot.GetGrouping() == Grouping.Clustered;
	}

	private bool IsStandard() {
		return barPlot.GetGrouping() == Grouping.Standard;
	}

	private bool IsHorizontal() {
		// BarDirection.Bar means the bars run along X, as ComputeBarRectangle measures their
		// length in X.
		return barPlot.GetBarDirection() == BarDirection.Bar;
	}

	private Shape GetBarShape() {
		return (Shape)barPlot.GetAttributes().GetAttribute(DmlChartAttrs.Shape);
	}
	
	private int GetGapDepth() {
		return (int)barPlot.GetAttributes().GetAttribute(DmlChartAttrs.GapDepth);
	}
	#endregion
}
