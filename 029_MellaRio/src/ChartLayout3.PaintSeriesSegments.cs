// Written from its callers (ChartLayout3.DrawSeries DrawSeries, ChartLayout3.SubdivideSegment SubdivideSegment: one series' 3-D line band flushed
// per series) after its twin in the PagePreview rendering, ChartPointBuilder.BuildPaths SubdividePoints (same rows, same patches),
// with this rendering's own parts: TryIntersect (ChartLayout3.LayoutStackedSeries) and the face painters RenderFaces (ChartLayout3.RenderFaces, the
// twins of DrawPatch and DrawPatchSides).
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
	private static void PaintSeriesSegments(Canvas canvas, ChartView view, ShapeElement shape, IList rows)
	{
		// Rows alternate upper and lower outline, so at least two categories (four rows) are
		// needed to form one segment.
		if (rows.Count < 4)
		{
			return;
		}
		if (shape == null)
		{
			return;
		}
		int count = rows.Count / 2;
		PointF[] upperFront = new PointF[count];
		PointF[] upperBack = new PointF[count];
		PointF[] lowerFront = new PointF[count];
		PointF[] lowerBack = new PointF[count];
		for (int i = 0; i < rows.Count; i += 2)
		{
			PointF[] upper = (PointF[])rows[i];
			PointF[] lower = (PointF[])rows[i + 1];
			upperFront[i / 2] = upper[0];
			upperBack[i / 2] = upper[1];
			lowerFront[i / 2] = lower[0];
			lowerBack[i / 2] = lower[1];
		}
		for (int n = 1; n < count; n++)
		{
			PointF[] patch = new PointF[8];
			PointF frontCross;
			PointF backCross;
			// When the front edges do not cross, the segment is drawn as one eight-point patch:
			// front top, back top, then the same for the bottom.
			if (!TryIntersect(upperFront[n - 1], upperFront[n], lowerFront[n - 1], lowerFront[n], out frontCross))
			{
				patch[0] = upperFront[n - 1];
				patch[1] = upperFront[n];
				patch[2] = upperBack[n];
				patch[3] = upperBack[n - 1];
				patch[4] = lowerFront[n - 1];
				patch[5] = lowerFront[n];
				patch[6] = lowerBack[n];
				patch[7] = lowerBack[n - 1];
				RenderFaces(canvas, view, shape, patch);
				continue;
			}
			// When the front edges cross but the back edges do not, nothing is drawn for this
			// segment.
			if (!TryIntersect(upperBack[n - 1], upperBack[n], lowerBack[n - 1], lowerBack[n], out backCross))
			{
				continue;
			}
			// Both halves of the split band share the crossing points as a corner on top and
			// bottom, so their outlines meet at the point where the edges cross.
			patch[0] = upperFront[n - 1];
			patch[1] = frontCross;
			patch[2] = backCross;
			patch[3] = upperBack[n - 1];
			patch[4] = lowerFront[n - 1];
			patch[5] = frontCross;
			patch[6] = backCross;
			patch[7] = lowerBack[n - 1];
			RenderFaces(canvas, view, shape, patch);
			patch[0] = frontCross;
			patch[1] = upperFront[n];
			patch[2] = upperBack[n];
			patch[3] = backCross;
			patch[4] = frontCross;
			patch[5] = lowerFront[n];
			patch[6] = lowerBack[n];
			patch[7] = backCross;
			RenderFaces(canvas, view, shape, patch);
		}
		RenderFaces(canvas, view, shape, upperFront, upperBack, lowerFront, lowerBack);
	}
}
