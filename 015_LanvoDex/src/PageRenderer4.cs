/*
 * Rasterizes a glyph page into a BitmapPage: Render builds the bitmap, sets its offsets from the
 * page position, then may align the page geometry to the pixel grid and trace its outlines.
 * Alignment runs in two passes. AlignElements snaps each metric segment's start, and sometimes its
 * length, and records an offset. AlignEntries then moves entry coordinates through those segments
 * with AlignY and AlignX. DrawEntries walks the entries as pen commands and samples lines and
 * cubic curves into points. Two plot methods choose pixels from where each sample falls inside its
 * pixel and which way the stroke is moving.
 */
using System;

internal class PageRenderer4 {
	/// <summary>
	/// Source geometry; alignment rewrites its entries and segments in place.
	/// </summary>
	private GlyphPage page;

	private int resolution;

	private double scale;

	/// <summary>
	/// resolution and scale are passed to each BitmapPage that Render creates and are also used by
	/// ToPixels.
	/// </summary>
	public PageRenderer4(GlyphPage page, int resolution, double scale) {
		this.page = page;
		this.resolution = resolution;
		this.scale = scale;
	}

	public BitmapPage Render() {
		BitmapPage bitmap = new BitmapPage(resolution, scale);
		// pageNumber divides every page-to-pixel conversion, so it must not be zero.
		int pageNumber = page.PageNumber();
		double pixels = bitmap.GetPixels();
		// The offsets are floored like the traced samples. For the line offset the cast to int
		// comes before the division by pageNumber, so it is truncated and then divided as integers.
		bitmap.SetOffsetX((int)Math.Floor(page.Left() * pixels / pageNumber));
		bitmap.SetOffsetY((int)Math.Floor(page.Top() * pixels / pageNumber));
		bitmap.SetLineOffset((int)(page.OffsetX() * pixels) / pageNumber);
		// Both alignment passes are skipped when the page has no metrics.
		if (RenderDefaults.Instance().AlignGlyphs() && page.GetMetrics().Count > 0)
		{
			// Every metric collection is snapped before any entry is aligned, because AlignX reads
			// the offsets that AlignElements stores on each segment.
			foreach (ElementCollection elements in page.GetMetrics())
			{
				AlignElements(elements, bitmap);
			}
			AlignEntries(page.GetElements().Store());
		}
		if (RenderDefaults.Instance().DrawOutlines())
		{
			// Drawing reads the entry coordinates after alignment has changed them.
			DrawEntries(page.GetElements(), bitmap, pageNumber, pixels);
		}
		return bitmap;
	}

	/// <summary>
	/// Example: scale 2, resolution 150, pageNumber 1, value 10 gives factor 4.1667 and 41.67,
	/// truncated to 41 and returned as a double.
	/// </summary>
	public double ToPixels(double value) {
		double factor = scale * resolution / 72.0;
		return (int)(value * factor / page.PageNumber());
	}

	/// <summary>
	/// Entries act as pen commands from a pen at (0, 0). A Point2D moves without drawing. Vector2
	/// and LineSegment4 draw a straight line to their point. TrianglePoints draws a cubic to its
	/// third point. Any other entry is ignored and leaves the pen where it is.
	/// </summary>
	private void DrawEntries(StateHolder holder, BitmapPage bitmap, int pageNumber, double pixels) {
		double x = 0.0;
		double y = 0.0;
		foreach (EntryItem entry in holder.Store())
		{
			Point2D point = entry as Point2D;
			if (point != null)
			{
				x = point.X;
				y = point.Y;
				continue;
			}
			Vector2 vector = entry as Vector2;
			if (vector != null)
			{
				DrawLine(bitmap, pixels, pageNumber, x, y, vector.X(), vector.Y());
				x = vector.X();
				y = vector.Y();
				continue;
			}
			LineSegment4 segment = entry as LineSegment4;
			if (segment != null)
			{
				// Only the segment's start point is used as the line's end.
				DrawLine(bitmap, pixels, pageNumber, x, y, segment.StartX(), segment.StartY());
				x = segment.StartX();
				y = segment.StartY();
				continue;
			}
			TrianglePoints curve = entry as TrianglePoints;
			if (curve != null)
			{
				// The pen position is the curve's start, the first two points are its controls and
				// the third is its end.
				DrawCubicBezier(bitmap, pixels, pageNumber, x, y, curve.X1(), curve.Y1(), curve.X2(), curve.Y2(), curve.X3(), curve.Y3());
				x = curve.X3();
				y = curve.Y3();
			}
		}
	}

	private void DrawLine(BitmapPage bitmap, double pixels, int pageNumber, double startX, double startY, double endX, double endY) {
		// The previous sample gives each plotted point its direction of travel.
		double previousX = 0.0;
		double previousY = 0.0;
		int count = 0;
		// A line that changes more along y, including a vertical one, is stepped along y, so a
		// steep line gets as many samples as its height needs.
		if (startX == endX || Math.Abs(endY - startY) > Math.Abs(endX - startX))
		{
			double y = startY;
			// Samples are LineStep apart and stop once they pass the end, so the end point is
			// drawn only when a step lands exactly on it.
			while (endY > startY ? y <= endY : y >= endY)
			{
				// Because |dy| > |dx| here, endY - startY is never zero for a non-vertical line.
				// With a positive LineStep, a zero-length line takes one sample and plots nothing.
				double lineX = startX == endX ? startX : (endX - startX) * ((y - startY) / (endY - startY)) + startX;
				// The first two samples are never plotted; drawing starts with the third.
				if (count > 1)
				{
					PlotLinePoint(bitmap, pixels, pageNumber, lineX, y, lineX > previousX, y > previousY);
				}
				previousX = lineX;
				previousY = y;
				count++;
				y += endY > startY ? RenderDefaults.Instance().LineStep() : -RenderDefaults.Instance().LineStep();
			}
			return;
		}
		// Here endX differs from startX, so the interpolation below cannot divide by zero.
		double x = startX;
		while (endX > startX ? x <= endX : x >= endX)
		{
			// Example: (0,0) to (2,1) with step 0.5 samples x = 0, 0.5, 1, 1.5, 2 with y = 0 to 1
			// in steps of 0.25, and plots only x = 1, 1.5 and 2.
			double y = (endY - startY) * ((x - startX) / (endX - startX)) + startY;
			if (count > 1)
			{
				PlotLinePoint(bitmap, pixels, pageNumber, x, y, x > previousX, y > previousY);
			}
			previousX = x;
			previousY = y;
			count++;
			x += endX > startX ? RenderDefaults.Instance().LineStep() : -RenderDefaults.Instance().LineStep();
		}
	}

	public void DrawCubicBezier(BitmapPage bitmap, double pixels, int pageNumber, double startX, double startY, double control1X, double control1Y, double control2X, double control2Y, double endX, double endY) {
		// The control points become power-basis coefficients, so B(t) = cubic·t³ + quadratic·t² +
		// linear·t + start.
		double linearX = 3.0 * (control1X - startX);
		double linearY = 3.0 * (control1Y - startY);
		double quadraticX = 3.0 * (control2X - control1X) - linearX;
		double quadraticY = 3.0 * (control2Y - control1Y) - linearY;
		double cubicX = endX - startX - linearX - quadraticX;
		double cubicY = endY - startY - linearY - quadraticY;
		int segments = (int)RenderDefaults.Instance().CurveSegments();
		// The samples include both t = 0 and t = 1, so CurveSegments must be at least two. With
		// five segments t runs 0, 0.25, 0.5, 0.75, 1.
		double step = 1.0 / (segments - 1.0);
		double previousX = 0.0;
		double previousY = 0.0;
		for (int i = 0; i < segments; i++)
		{
			double t = i * step;
			double x = cubicX * Math.Pow(t, 3.0) + quadraticX * Math.Pow(t, 2.0) + linearX * t + startX;
			double y = cubicY * Math.Pow(t, 3.0) + quadraticY * Math.Pow(t, 2.0) + linearY * t + startY;
			// As in DrawLine, the first two samples are skipped.
			if (i > 1)
			{
				PlotCurvePoint(bitmap, pixels, pageNumber, x, y, x > previousX, y > previousY);
			}
			previousX = x;
			previousY = y;
		}
	}

	/// <summary>
	/// A pixel is set only when the sample's fraction inside it falls in a region chosen by the
	/// travel direction. InvertDirection swaps both flags, so the opposite direction's thresholds
	/// apply.
	/// </summary>
	private void PlotLinePoint(BitmapPage bitmap, double pixels, int pageNumber, double x, double y, bool increasingX, bool increasingY) {
		if (RenderDefaults.Instance().InvertDirection())
		{
			increasingX = !increasingX;
			increasingY = !increasingY;
		}
		double pixelX = x * pixels / pageNumber;
		double pixelY = y * pixels / pageNumber;
		// Flooring keeps the fraction in [0, 1) for negative coordinates too.
		double fractionX = pixelX - Math.Floor(pixelX);
		double fractionY = pixelY - Math.Floor(pixelY);
		pixelX = Math.Floor(pixelX);
		pixelY = Math.Floor(pixelY);
		bool plot;
		if (increasingY)
		{
			if (increasingX)
			{
				// Example: pixel position (41.3, 10.4) moving up in both axes gives fractions 0.3
				// and 0.4, so pixel (41, 10) is set.
				plot = fractionX > 0.2 && fractionY < 0.5;
			}
			else
			{
				plot = fractionX > 0.3 && fractionY > 0.5;
			}
		}
		else if (increasingX)
		{
			plot = fractionX < 0.7 && fractionY < 0.5;
		}
		else
		{
			plot = fractionX < 0.9 && fractionY > 0.5;
		}
		if (plot)
		{
			bitmap.SetPixel((int)pixelX, (int)pixelY);
		}
	}

	/// <summary>
	/// Same scheme as PlotLinePoint with different thresholds per direction.
	/// </summary>
	private void PlotCurvePoint(BitmapPage bitmap, double pixels, int pageNumber, double x, double y, bool increasingX, bool increasingY) {
		if (RenderDefaults.Instance().InvertDirection())
		{
			increasingX = !increasingX;
			increasingY = !increasingY;
		}
		double pixelX = x * pixels / pageNumber;
		double pixelY = y * pixels / pageNumber;
		double fractionX = pixelX - Math.Floor(pixelX);
		double fractionY = pixelY - Math.Floor(pixelY);
		pixelX = Math.Floor(pixelX);
		pixelY = Math.Floor(pixelY);
		if (increasingY)
		{
			if (increasingX)
			{
				if (fractionX > 0.2 && fractionY < 0.3)
				{
					bitmap.SetPixel((int)pixelX, (int)pixelY);
				}
				else if (fractionX > 0.5 && fractionY < 0.3)
				{
					bitmap.SetPixel((int)pixelX, (int)pixelY + 1);
				}
			}
			else if (fractionX > 0.5 && fractionY > 0.5)
			{
				bitmap.SetPixel((int)pixelX, (int)pixelY);
			}
		}
		else if (increasingX)
		{
			if (fractionX < 0.7 && fractionY < 0.5)
			{
				bitmap.SetPixel((int)pixelX, (int)pixelY);
			}
		}
		else if (fractionX < 0.6 && fractionY > 0.5)
		{
			bitmap.SetPixel((int)pixelX, (int)pixelY);
		}
	}

	/// <summary>
	/// Entries without a tag are left unchanged. y is aligned before x in each pair because AlignX
	/// looks for other entries on the same, already aligned, row.
	/// </summary>
	private void AlignEntries(EntryCollection entries) {
		foreach (EntryItem entry in entries)
		{
			if (entry.Tag() == null)
			{
				continue;
			}
			Point2D point = entry as Point2D;
			if (point != null)
			{
				point.Y = AlignY(point, point.Y);
				point.X = AlignX(point, point.X, point.Y, page.GetElements().Store());
				continue;
			}
			Vector2 vector = entry as Vector2;
			if (vector != null)
			{
				vector.Y(AlignY(vector, vector.Y()));
				vector.X(AlignX(vector, vector.X(), vector.Y(), page.GetElements().Store()));
				continue;
			}
			TrianglePoints curve = entry as TrianglePoints;
			if (curve != null)
			{
				curve.Y1(AlignY(curve, curve.Y1()));
				curve.X1(AlignX(curve, curve.X1(), curve.Y1(), page.GetElements().Store()));
				curve.Y2(AlignY(curve, curve.Y2()));
				curve.X2(AlignX(curve, curve.X2(), curve.Y2(), page.GetElements().Store()));
				curve.Y3(AlignY(curve, curve.Y3()));
				curve.X3(AlignX(curve, curve.X3(), curve.Y3(), page.GetElements().Store()));
				continue;
			}
			LineSegment4 segment = entry as LineSegment4;
			if (segment != null)
			{
				// For a LineSegment4 only the start point is aligned, matching the point that
				// DrawEntries uses.
				segment.StartY(AlignY(segment, segment.StartY()));
				segment.StartX(AlignX(segment, segment.StartX(), segment.StartY(), page.GetElements().Store()));
			}
		}
	}

	/// <summary>
	/// The first tagged LinearSegment that contains x maps it through Identity. Otherwise, with
	/// AlignAdjacent on, x is paired with another entry on the same row that lies on the opposite
	/// side of the segment at about the same gap. Both then move by the segment's offset. If no
	/// segment matches, x is returned unchanged.
	/// </summary>
	private double AlignX(EntryItem entry, double x, double y, EntryCollection entries) {
		foreach (CurveItem item in entry.Tag())
		{
			LinearSegment segment = item as LinearSegment;
			if (segment == null)
			{
				continue;
			}
			if (segment.Contains(x))
			{
				return segment.Identity(x);
			}
			if (!RenderDefaults.Instance().AlignAdjacent())
			{
				continue;
			}
			double distance;
			bool before;
			MeasureGap(segment, x, out distance, out before);
			// Only the first matching partner is shifted; the method returns right after moving
			// it.
			foreach (EntryItem other in entries)
			{
				if (ReferenceEquals(other, entry))
				{
					continue;
				}
				double otherDistance;
				bool otherBefore;
				Point2D point = other as Point2D;
				if (point != null)
				{
					if (!DoubleComparer.IsWithinTolerance(y, point.Y, RenderDefaults.Instance().Tolerance()))
					{
						continue;
					}
					MeasureGap(segment, point.X, out otherDistance, out otherBefore);
					// Example: a span from 10 to 15 with x = 8 gives before = true and distance 2.
					// A partner at 17 gives false and 2, so it matches.
					if (before == otherBefore || !DoubleComparer.IsWithinTolerance(Math.Abs(distance), Math.Abs(otherDistance), RenderDefaults.Instance().Tolerance()))
					{
						continue;
					}
					// The partner is modified here, during the outer loop over the entry
					// collection.
					point.X = point.X + segment.GetOffset();
					return x + segment.GetOffset();
				}
				Vector2 vector = other as Vector2;
				if (vector != null)
				{
					if (!DoubleComparer.IsWithinTolerance(y, vector.Y(), RenderDefaults.Instance().Tolerance()))
					{
						continue;
					}
					MeasureGap(segment, vector.X(), out otherDistance, out otherBefore);
					if (before == otherBefore || !DoubleComparer.IsWithinTolerance(Math.Abs(distance), Math.Abs(otherDistance), RenderDefaults.Instance().Tolerance()))
					{
						continue;
					}
					vector.X(vector.X() + segment.GetOffset());
					return x + segment.GetOffset();
				}
				LineSegment4 line = other as LineSegment4;
				if (line != null)
				{
					if (!DoubleComparer.IsWithinTolerance(y, line.StartY(), RenderDefaults.Instance().Tolerance()))
					{
						continue;
					}
					MeasureGap(segment, line.StartX(), out otherDistance, out otherBefore);
					if (before == otherBefore || !DoubleComparer.IsWithinTolerance(Math.Abs(distance), Math.Abs(otherDistance), RenderDefaults.Instance().Tolerance()))
					{
						continue;
					}
					line.StartX(line.StartX() + segment.GetOffset());
					return x + segment.GetOffset();
				}
			}
		}
		return x;
	}

	/// <summary>
	/// distance is measured from the start for points before the span and from its end (start +
	/// base length) otherwise. It can be negative, which is why callers compare absolute values.
	/// </summary>
	private void MeasureGap(LinearSegment segment, double x, out double distance, out bool before) {
		before = false;
		if (x < segment.GetBaseStart())
		{
			before = true;
			distance = segment.GetBaseStart() - x;
			return;
		}
		distance = x - (segment.GetBaseStart() + segment.GetBaseLength());
	}

	/// <summary>
	/// Only SecondaryLinearSegment items adjust y; the first one that contains y wins.
	/// </summary>
	private double AlignY(EntryItem entry, double y) {
		foreach (CurveItem item in entry.Tag())
		{
			SecondaryLinearSegment segment = item as SecondaryLinearSegment;
			if (segment == null || !segment.Contains(y))
			{
				continue;
			}
			return segment.Identity(y);
		}
		return y;
	}

	private void AlignElements(ElementCollection elements, BitmapPage bitmap) {
		int pageNumber = page.PageNumber();
		double pixels = bitmap.GetPixels();
		// unit is one pixel in page units, for example 72 / 300 = 0.24.
		double unit = pageNumber / pixels;
		foreach (CurveItem item in elements)
		{
			SecondaryLinearSegment secondary = item as SecondaryLinearSegment;
			if (secondary != null)
			{
				double start = secondary.GetBaseStart() * pixels / pageNumber;
				double roundedStart = Math.Round(start);
				double end = (secondary.GetBaseStart() + secondary.GetCurrentLength()) * pixels / pageNumber;
				double roundedEnd = Math.Round(end);
				double shift = RenderDefaults.Instance().SnapShift();
				bool snappedStart;
				// Whichever endpoint lies closer to a whole pixel is snapped, and the result is
				// nudged by SnapShift against the segment's direction. Example: start 10, length 1
				// at 300/72 maps to 41.67 and 45.83. The end is closer, so the new start is
				// 72·46/300 − 1 − shift = 10.04 − shift.
				if (Math.Abs(start - roundedStart) < Math.Abs(end - roundedEnd))
				{
					if (secondary.GetCurrentLength() < 0.0)
					{
						shift = -shift;
					}
					secondary.SetCurrentStart(pageNumber * roundedStart / pixels + shift);
					// The offset is the shift of the start from its base, which AlignX later adds
					// to neighbouring entries.
					secondary.SetOffset(secondary.GetCurrentStart() - secondary.GetBaseStart());
					snappedStart = true;
				}
				else
				{
					if (secondary.GetCurrentLength() > 0.0)
					{
						shift = -shift;
					}
					secondary.SetCurrentStart(pageNumber * roundedEnd / pixels - secondary.GetCurrentLength() + shift);
					secondary.SetOffset(secondary.GetCurrentStart() - secondary.GetBaseStart());
					snappedStart = false;
				}
				// Length snapping runs only for segments longer than one pixel.
				if (!RenderDefaults.Instance().SnapLengths() || !(Math.Abs(secondary.GetBaseLength()) > unit))
				{
					continue;
				}
				int count = (int)(Math.Abs(secondary.GetBaseLength()) / unit);
				// The length snaps down to whole pixels only when the remainder is under half a
				// pixel. With unit 0.24, 1.0 gives four pixels (0.96), while 1.1 leaves 0.14 and
				// is kept.
				if (count <= 0 || !(Math.Abs(secondary.GetBaseLength()) - count * unit < unit / 2.0))
				{
					continue;
				}
				// The Tolerance is subtracted, and the sign of the base length is restored below.
				secondary.SetCurrentLength(count * unit - RenderDefaults.Instance().Tolerance());
				if (secondary.GetBaseLength() < 0.0)
				{
					secondary.SetCurrentLength(-secondary.GetCurrentLength());
				}
				// When the end was snapped, the start moves by the length change so the snapped
				// end stays in place.
				if (!snappedStart)
				{
					double difference = Math.Abs(secondary.GetBaseLength() - secondary.GetCurrentLength());
					secondary.SetCurrentStart(secondary.GetCurrentStart() + (secondary.GetBaseLength() > 0.0 ? difference : -difference));
				}
				continue;
			}
			// Primary segments go through the same snapping as the secondary ones above.
			LinearSegment primary = item as LinearSegment;
			if (primary == null)
			{
				continue;
			}
			double primaryStart = primary.GetBaseStart() * pixels / pageNumber;
			double roundedPrimaryStart = Math.Round(primaryStart);
			double primaryEnd = (primary.GetBaseStart() + primary.GetCurrentLength()) * pixels / pageNumber;
			double roundedPrimaryEnd = Math.Round(primaryEnd);
			double primaryShift = RenderDefaults.Instance().SnapShift();
			bool primarySnappedStart;
			if (Math.Abs(primaryStart - roundedPrimaryStart) < Math.Abs(primaryEnd - roundedPrimaryEnd))
			{
				if (primary.GetCurrentLength() < 0.0)
				{
					primaryShift = -primaryShift;
				}
				primary.SetCurrentStart(pageNumber * roundedPrimaryStart / pixels + primaryShift);
				primary.SetOffset(primary.GetCurrentStart() - primary.GetBaseStart());
				primarySnappedStart = true;
			}
			else
			{
				if (primary.GetCurrentLength() > 0.0)
				{
					primaryShift = -primaryShift;
				}
				primary.SetCurrentStart(pageNumber * roundedPrimaryEnd / pixels - primary.GetCurrentLength() + primaryShift);
				primary.SetOffset(primary.GetCurrentStart() - primary.GetBaseStart());
				primarySnappedStart = false;
			}
			if (!RenderDefaults.Instance().SnapLengths() || !(Math.Abs(primary.GetBaseLength()) > unit))
			{
				continue;
			}
			int primaryCount = (int)(Math.Abs(primary.GetBaseLength()) / unit);
			if (primaryCount <= 0 || !(Math.Abs(primary.GetBaseLength()) - primaryCount * unit < unit / 2.0))
			{
				continue;
			}
			primary.SetCurrentLength(primaryCount * unit - RenderDefaults.Instance().Tolerance());
			if (primary.GetBaseLength() < 0.0)
			{
				primary.SetCurrentLength(-primary.GetCurrentLength());
			}
			if (!primarySnappedStart)
			{
				double primaryDifference = Math.Abs(primary.GetBaseLength() - primary.GetCurrentLength());
				primary.SetCurrentStart(primary.GetCurrentStart() + (primary.GetBaseLength() > 0.0 ? primaryDifference : -primaryDifference));
			}
		}
	}
}
