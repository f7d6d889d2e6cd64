/*
 * Lays out and draws the slices of a pie or doughnut series from the owner's first series, and
 * adds a legend symbol for each legend label. Render sets the layout and computes the geometry:
 * center, radii shrunk for the default explosion, and the outer and hole rectangles. It then
 * builds every slice once to measure their combined bounds. If the layout adjusts to those bounds,
 * the geometry is computed again before the slices are drawn and collected. Data points and slice
 * angles are computed on first use and cached in fields for the renderer's lifetime, so the angles
 * come from the outer bounds of the first geometry pass.
 */
using System;
using System.Drawing;

internal class DoughnutSeriesRenderer : ChartRendererBase
{
	private readonly ChartOwner owner;

	private PieChartSliceLayout layout;

	private System.Drawing.PointF center;

	private float radiusX;

	private float radiusY;

	private float radialOffset;

	private System.Drawing.RectangleF outerBounds;

	private System.Drawing.RectangleF innerBounds;

	private DataPoint[] dataPoints;

	private double[] sliceAngles;

	public DoughnutSeriesRenderer(ChartContext context)
		: base(context)
	{
		owner = (ChartOwner)context;
	}

	protected override void Render(ChartElement element, RenderContext3 context)
	{
		layout = (PieChartSliceLayout)element;
		// Geometry must exist before FitSlicesToLayout, because that call also triggers the first
		// slice-angle computation from outerBounds.
		UpdateGeometry();
		if (FitSlicesToLayout())
		{
			UpdateGeometry();
		}
		SeriesDrawer drawer = new SeriesDrawer(PlotStyle(), context);
		double startAngle = StartAngle();
		for (int index = 0; index < SliceAngles().Length; index++)
		{
			int pointIndex = DataPoints()[index].Index();
			SeriesFormatOptions format = PlotStyle().PointFormats().Get(pointIndex);
			AffineMatrix3 offset = ComputeExplosionOffset(startAngle, SliceAngles()[index], radiusX, radiusY, format.Angle(), layout);
			System.Drawing.RectangleF outer = offset.TransformRect(outerBounds);
			System.Drawing.RectangleF inner = offset.TransformRect(innerBounds);
			// Zero-sweep slices are not drawn but still get an element, so elements stay aligned
			// with the data points.
			if (!AngleMath.IsZero(SliceAngles()[index]))
			{
				// Offset drawing passes only the outer rectangle plus radialOffset, while the
				// normal path passes both the outer and the hole rectangle.
				if (!owner.UseOffsetDrawing())
				{
					drawer.DrawSlice(startAngle, SliceAngles()[index], outer, inner, pointIndex);
				}
				else
				{
					drawer.DrawSlice(radialOffset, startAngle, SliceAngles()[index], outer, pointIndex);
				}
			}
			BarElement slice = BarElement.Create(Container(), pointIndex, PlotStyle(), outer, inner, startAngle, SliceAngles()[index]);
			AddElement(slice);
			startAngle += SliceAngles()[index];
		}
		ElementSorter.Sort(elements);
		// Doughnut charts skip the reference-size step below; other charts give each element
		// either the page size or the layout size.
		if (IsDoughnut())
		{
			return;
		}
		System.Drawing.SizeF size = layout.FitToBounds() ? context.PageSize() : layout.Bounds().Size;
		foreach (BarElement slice in elements)
		{
			slice.SetReferenceSize(size);
		}
	}

	protected override void RenderLegend(ShapeCollection shapes, RenderContext3 context)
	{
		string[] labels = ChartRendererBase.GetLegendLabels((ChartContext)owner, PlotStyle());
		// Symbol formats are looked up by legend position, not by data-point index as in Render.
		for (int index = 0; index < labels.Length; index++)
		{
			PdfAnnotation symbol = ElementBuilder.CreateLegendSymbol(index, PlotStyle().PointFormats().Get(index), shapes.Style().Font(), context);
			shapes.Add((PdfElement2)symbol, labels[index]);
		}
	}

	protected static System.Drawing.RectangleF BoundsFromCenter(System.Drawing.PointF center, float radiusX, float radiusY)
	{
		// The X radius sets the height and the Y radius sets the width; center (100,50), radiusX
		// 40, radiusY 60 gives x 40, y 10, width 120, height 80.
		return new System.Drawing.RectangleF(center.X - radiusY, center.Y - radiusX, radiusY * 2f, radiusX * 2f);
	}

	private bool FitSlicesToLayout()
	{
		// Builds the same slices as Render without drawing them, only to measure their combined
		// bounds; a true result from AdjustToBounds makes Render recompute the geometry.
		PdfAnnotation collector = new PdfAnnotation();
		double startAngle = StartAngle();
		for (int index = 0; index < SliceAngles().Length; index++)
		{
			int pointIndex = DataPoints()[index].Index();
			SeriesFormatOptions format = PlotStyle().PointFormats().Get(pointIndex);
			AffineMatrix3 offset = ComputeExplosionOffset(startAngle, SliceAngles()[index], radiusX, radiusY, format.Angle(), layout);
			System.Drawing.RectangleF outer = offset.TransformRect(outerBounds);
			System.Drawing.RectangleF inner = offset.TransformRect(innerBounds);
			BarElement slice = BarElement.Create(Container(), pointIndex, PlotStyle(), outer, inner, startAngle, SliceAngles()[index]);
			if (slice != null)
			{
				slice.AppendTo(collector);
			}
			startAngle += SliceAngles()[index];
		}
		Transformer transformer = new Transformer();
		System.Drawing.RectangleF bounds = transformer.GetBounds((PdfElement2)collector);
		return layout.AdjustToBounds(bounds);
	}

	private void UpdateGeometry()
	{
		center = layout.GetCenter();
		radiusX = ShrinkForExplosion(layout.RadiusX());
		radiusY = ShrinkForExplosion(layout.RadiusY());
		radialOffset = ShrinkForExplosion(layout.ComputeRadialOffset());
		outerBounds = BoundsFromCenter(center, radiusX, radiusY);
		innerBounds = GetHoleBounds(center, radiusX, radiusY);
	}

	private System.Drawing.RectangleF GetHoleBounds(System.Drawing.PointF center, float radiusX, float radiusY)
	{
		// For non-doughnut charts the hole has zero size at the center.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(center, System.Drawing.SizeF.Empty);
		if (IsDoughnut())
		{
			DoughnutSettings doughnut = (DoughnutSettings)owner;
			// HoleSize is a percentage of each radius; a radius of 60 with hole size 50 gives 30.
			float holeX = radiusX * doughnut.HoleSize() / 100f;
			float holeY = radiusY * doughnut.HoleSize() / 100f;
			bounds = new System.Drawing.RectangleF(center.X - holeY, center.Y - holeX, holeY * 2f, holeX * 2f);
		}
		return bounds;
	}

	protected float ShrinkForExplosion(float value)
	{
		// The default format's Angle acts as an explosion percentage; the default -1 leaves the
		// value unchanged, and 25 turns 100 into 100 / 1.25 = 80, leaving room for exploded
		// slices.
		if (PlotStyle().DefaultFormat().Angle() >= 0)
		{
			value /= 1f + PlotStyle().DefaultFormat().Angle() / 100f;
		}
		return value;
	}

	protected static AffineMatrix3 ComputeExplosionOffset(double startAngle, double sweep, float radiusX, float radiusY, int explosion, PieChartSliceLayout layout)
	{
		// Zero or negative explosion returns a new matrix without any translation added.
		if (explosion <= 0)
		{
			return new AffineMatrix3();
		}
		// Adding 90 undoes the -90 applied in StartAngle; with sin for X and -cos for Y, a middle
		// angle of 0 points straight up in y-down coordinates.
		double angle = startAngle + 90.0;
		double middle = AngleMath.ToRadians(angle + sweep / 2.0);
		// The distance is a percentage of the radius, crossed like in BoundsFromCenter; explosion
		// 20 with radiusY 50 moves the slice 10 along X.
		float distanceX = radiusY * (explosion / 100f);
		float distanceY = radiusX * (explosion / 100f);
		float offsetX = distanceX * (float)Math.Sin(middle);
		float offsetY = -distanceY * (float)Math.Cos(middle);
		System.Drawing.SizeF extent = GetSliceExtent(angle, sweep, radiusX, radiusY);
		System.Drawing.SizeF available = layout.ContentSize();
		// If the slice extent plus the offset passes half the content width, X is clamped and Y is
		// recomputed through tan so the offset keeps its direction; the height check below works
		// the same way.
		if (extent.Width + Math.Abs(offsetX) > available.Width / 2f)
		{
			offsetX = (available.Width / 2f - extent.Width) * (offsetX < 0f ? -1 : 1);
			offsetY = -offsetX / (float)Math.Tan(middle);
		}
		if (extent.Height + Math.Abs(offsetY) > available.Height / 2f)
		{
			offsetY = (available.Height / 2f - extent.Height) * (offsetY < 0f ? -1 : 1);
			offsetX = -offsetY * (float)Math.Tan(middle);
		}
		AffineMatrix3 matrix = new AffineMatrix3();
		matrix.Translate(offsetX, offsetY);
		return matrix;
	}

	private static System.Drawing.SizeF GetSliceExtent(double start, double sweep, float radiusX, float radiusY)
	{
		double end = start + sweep;
		double middle = start + sweep / 2.0;
		// Whole turns are removed so the middle angle falls in one quadrant, and the sweep is
		// clipped to that quadrant.
		double turns = Math.Floor(middle / 360.0) * 360.0;
		start -= turns;
		end -= turns;
		middle -= turns;
		if (middle >= 0.0 && middle <= 90.0)
		{
			start = (start < 0.0) ? 0.0 : start;
			end = (end > 90.0) ? 90.0 : end;
		}
		else if (middle > 90.0 && middle <= 180.0)
		{
			start = (start < 90.0) ? 90.0 : start;
			end = (end > 180.0) ? 180.0 : end;
		}
		else if (middle > 180.0 && middle <= 270.0)
		{
			start = (start < 180.0) ? 180.0 : start;
			end = (end > 270.0) ? 270.0 : end;
		}
		else if (middle > 270.0 && middle <= 360.0)
		{
			start = (start < 270.0) ? 270.0 : start;
			end = (end > 360.0) ? 360.0 : end;
		}
		double startRadians = AngleMath.ToRadians(start);
		double endRadians = AngleMath.ToRadians(end);
		// Example: start 30, sweep 120 gives middle 90, so the first quadrant is used, with start
		// 30 and end 90; width is radiusY and height is radiusX * cos 30, about 0.866 * radiusX.
		float width = MaxAbs(radiusY * (float)Math.Sin(startRadians), radiusY * (float)Math.Sin(endRadians));
		float height = MaxAbs(radiusX * (float)Math.Cos(startRadians), radiusX * (float)Math.Cos(endRadians));
		return new System.Drawing.SizeF(width, height);
	}

	private static float MaxAbs(float first, float second)
	{
		return Math.Max(Math.Abs(first), Math.Abs(second));
	}

	protected static double[] ComputeSliceAngles(double startAngle, DataPoint[] points, float totalValue, System.Drawing.RectangleF bounds)
	{
		// Each point's share of the summed steps is measured in step units: the whole steps
		// consumed, plus the fraction carried from the previous point, minus this point's
		// overshoot.
		double[] steps = SeriesDrawer.GetAngleSteps(startAngle, bounds);
		double total = 0.0;
		for (int k = 0; k < steps.Length; k++)
		{
			total += steps[k];
		}
		double[] result = new double[points.Length];
		int consumed = 0;
		float cumulative = 0f;
		double reached = 0.0;
		double carry = 0.0;
		for (int i = 0; i < result.Length; i++)
		{
			// Zero values get no angle, and any pending carry passes on to the next nonzero point.
			if (AngleMath.IsZero((double)points[i].Value()))
			{
				result[i] = 0.0;
				continue;
			}
			cumulative += points[i].Value();
			double target = total * (cumulative / totalValue);
			int count = 0;
			while (count + consumed < steps.Length)
			{
				reached += steps[count + consumed];
				count++;
				if (reached >= target)
				{
					break;
				}
			}
			consumed += count;
			// Example: steps of 10 and a target of 125 take 13 steps and reach 130, so the
			// overshoot is 0.5, the result is 12.5, and 0.5 carries forward.
			double overshoot = (reached - target) / steps[consumed - 1];
			carry += count - overshoot;
			result[i] = carry;
			carry = overshoot;
		}
		if (result.Length > 0)
		{
			// Any remaining carry goes to the last slice, so the slices add up to the whole step
			// total.
			result[result.Length - 1] += carry;
		}
		return result;
	}

	protected DataPoint2 PlotStyle()
	{
		return (DataPoint2)owner.Series()[0];
	}

	private bool IsDoughnut()
	{
		return owner.ChartType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
	}

	private double StartAngle()
	{
		int angle;
		// The layout owner's custom first-slice angle is used only when offset drawing is on and
		// that owner has one.
		if (owner.UseOffsetDrawing() && layout.GetChartOwner().HasCustomFirstSliceAngle())
		{
			angle = layout.GetChartOwner().CustomFirstSliceAngle();
		}
		else
		{
			angle = owner.FirstSliceAngle();
		}
		// Subtracting 90 shifts the angle frame; ComputeExplosionOffset adds the 90 back.
		return angle - 90;
	}

	private DataPoint[] DataPoints()
	{
		if (dataPoints == null)
		{
			dataPoints = PlotStyle().Points().ToArray();
		}
		return dataPoints;
	}

	private double[] SliceAngles()
	{
		if (sliceAngles == null)
		{
			sliceAngles = ComputeSliceAngles(StartAngle(), DataPoints(), PlotStyle().Points().TotalValue(), outerBounds);
		}
		return sliceAngles;
	}
}
