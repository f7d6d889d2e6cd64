/*
 * Filters candidate edges and groups them into triples for locators. CollectFeatures keeps only
 * ready edges whose cross-shaped run symmetry matches the most common value, then leaves just the
 * first of them ready. FindRegions first sets the slope of edges whose span and order disagree to
 * float.MaxValue, then numbers unnumbered edges in triples that form a near right angle at one
 * edge. Each numbered group becomes a QrCodeLocator, kept only when IsSkewed is true. TraverseSide
 * tries the right side and falls back to the left only when that adds no edges.
 */
using System;
using System.Drawing;

internal partial class BarcodeLayout
{
	private static void CollectFeatures(EdgeList edges, BitImage image)
	{
		// With zero or one edge, ready flags are left exactly as they are.
		if (edges.Count <= 1)
			return;

		FloatList deviations = new FloatList();
		for (int i = 0; i < edges.Count; i++)
		{
			Edge edge = edges.GetEdge(i);
			if (!edge.GetReady())
				continue;

			Point anchor = edge.GetAnchor();
			RunLengths left = TraceSegment(anchor, new Point(0, anchor.Y), image);
			RunLengths up = TraceSegment(anchor, new Point(anchor.X, 0), image);
			RunLengths right = TraceSegment(anchor, new Point(image.GetWidth(), anchor.Y), image);
			RunLengths down = TraceSegment(anchor, new Point(anchor.X, image.GetHeight()), image);

			int leftLength = left.GetRun(0);
			int upLength = up.GetRun(0);
			int rightLength = right.GetRun(0);
			int downLength = down.GetRun(0);

			float centerHorizontal = (leftLength + rightLength) / 2f;
			float centerVertical = (upLength + downLength) / 2f;
			// The sum equals |left-right| + |up-down|: runs of 3, 5, 4 and 4 give a center of 4
			// and a deviation of 1+1+0+0 = 2.
			float deviation = Math.Abs(centerHorizontal - leftLength)
				+ Math.Abs(centerHorizontal - rightLength)
				+ Math.Abs(centerVertical - upLength)
				+ Math.Abs(centerVertical - downLength);
			deviations.Add(deviation);
		}

		float typical = deviations.GetMode();
		for (int i = 0, d = 0; i < edges.Count; i++)
		{
			// A deviation was added for ready edges alone, so d advances only on ready edges.
			if (!edges.GetEdge(i).GetReady())
				continue;
			// An edge stays ready only within 0.01 of the modal deviation.
			edges.GetEdge(i).SetReady(Math.Abs(deviations.GetAt(d++) - typical) <= 0.01);
		}

		// After filtering, every ready edge except the first one in list order is cleared.
		bool found = false;
		for (int i = 0; i < edges.Count; i++)
		{
			if (!edges.GetEdge(i).GetReady())
				continue;

			if (found)
				edges.GetEdge(i).SetReady(false);
			else
				found = true;
		}
	}

	private static QrCodeCollection FindRegions(EdgeList edges, BitImage image)
	{
		MarkOutliers(edges);
		int groupCount = 0;

		for (int i = 0; i < edges.Count; i++)
		{
			if (edges.GetEdge(i).GetNumber() != -1)
				continue;

			for (int j = 0; j < edges.Count; j++)
			{
				if (i == j || edges.GetEdge(j).GetNumber() != -1)
					continue;

				int squaredFirst = QrCodeLocator.SquaredDistance(edges.GetEdge(i), edges.GetEdge(j));
				double distanceFirst = Math.Sqrt((double)squaredFirst);

				for (int k = 0; k < edges.Count; k++)
				{
					if (i == k || j == k || edges.GetEdge(k).GetNumber() != -1)
						continue;

					int squaredSecond = QrCodeLocator.SquaredDistance(edges.GetEdge(i), edges.GetEdge(k));
					double distanceSecond = Math.Sqrt((double)squaredSecond);
					// Half the slope, rounded: a slope of 7 gives (int)(3.5+0.5) = 4, and a slope
					// of 5 gives 3.
					int tolerance = (int)(edges.GetEdge(i).GetSlope() / 2f + 0.5);
					if (!(Math.Abs(distanceFirst - distanceSecond) < tolerance))
						continue;

					double distanceThird = QrCodeLocator.Distance(edges.GetEdge(j), edges.GetEdge(k));
					// Edge i is taken as the right-angle corner: squared distances of 100 and 100
					// expect j and k about 14.14 apart.
					double hypotenuse = Math.Sqrt((double)(squaredFirst + squaredSecond));
					if (!(Math.Abs(distanceThird - hypotenuse) < tolerance))
						continue;

					edges.GetEdge(i).SetNumber(groupCount);
					edges.GetEdge(j).SetNumber(groupCount);
					edges.GetEdge(k).SetNumber(groupCount);
					groupCount++;
					// Each edge i joins at most one triple, and the first match found wins.
					break;
				}
				if (edges.GetEdge(i).GetNumber() != -1)
					break;
			}
		}

		QrCodeCollection codes = new QrCodeCollection();
		for (int group = 0; group < groupCount; group++)
		{
			EdgeList members = new EdgeList();
			for (int i = 0; i < edges.Count; i++)
			{
				if (edges.GetEdge(i).GetNumber() == group)
					members.Add(edges.GetEdge(i));
			}

			if (members.Count < 3)
				continue;

			members.Sort();
			QrCodeLocator locator = new QrCodeLocator(members, image);
			if (locator.IsSkewed)
				codes.Add(locator);
		}
		return codes;
	}

	private static void MarkOutliers(EdgeList edges)
	{
		foreach (Edge edge in edges)
		{
			if (Math.Abs(edge.GetSpan() - edge.GetOrder()) > edge.GetSlope())
				edge.SetSlope(float.MaxValue);
		}
	}

	private static void TraverseSide(RunLengths runs, int row, Document2 document, EdgeList edges, BitImage image)
	{
		int count = edges.Count;
		TraceBarcodeElements(runs, row, document, edges, image, Edge.EdgeSide.Right);
		// The left side is traced only when the right-side pass added no edges.
		if (count == edges.Count)
			TraceBarcodeElements(runs, row, document, edges, image, Edge.EdgeSide.Left);
	}
}
