/*
 * Finds the main direction of a cluster of shapes and tests whether the rotated region looks like
 * bars. Edges between neighboring shapes are grouped greedily through TryGetCircleTangent, and the
 * group with the largest LeftMargin is taken as the best. TryRefine checks that group's share of
 * the total edge length, rotates the pixels along it and scores the grid columns. It writes its
 * results into the given LayoutNode.
 */
using System;
using System.Collections;

internal class GraphClusterer
{
	public static ArrayList CollectEdges(ShapeList shapes)
	{
		ArrayList edges = new ArrayList();
		ShapeList.ShapeEnumerator enumerator = shapes.GetShapeEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				AnchoredPoint current = enumerator.CurrentShape;
				foreach (AnchoredPoint item in current.Neighbors)
				{
					LineSegment segment = new LineSegment(current.Position, item.Position);
					// Edges with a Distance below 0.1 are skipped, including zero-length links
					// between shapes at the same position.
					if (0.1 <= segment.Distance)
					{
						edges.Add(segment);
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return edges;
	}

	public static MarginNode BuildSpanningTree(LayoutNode node, out double totalLength)
	{
		ArrayList edges = CollectEdges(node.Owner);
		ArrayList groups = new ArrayList();
		double total = 0.0;
		foreach (LineSegment edge in edges)
		{
			total += edge.Distance;
			bool merged = false;
			// Each edge joins the first group that accepts it at tolerance 0.5235987755982988
			// (π/6), which updates that group's Weight2 and LeftMargin, so earlier groups take
			// precedence.
			foreach (MarginNode candidate in groups)
			{
				double mergedWeight = 0.0;
				double mergedMargin = 0.0;
				if (GeometryUtils.TryGetCircleTangent(edge.Length, edge.Distance, candidate.Weight2, candidate.LeftMargin, 0.5235987755982988, out mergedWeight, out mergedMargin))
				{
					candidate.Weight2 = mergedWeight;
					candidate.LeftMargin = mergedMargin;
					candidate.Items.Add(edge);
					merged = true;
					break;
				}
			}
			if (!merged)
			{
				MarginNode group = new MarginNode();
				group.Weight2 = edge.Length;
				group.LeftMargin = edge.Distance;
				group.Items.Add(edge);
				groups.Add(group);
			}
		}
		totalLength = total;
		// With no edges there are no groups, and totalLength is still set to 0.
		if (groups.Count == 0)
		{
			return null;
		}
		MarginNode best = (MarginNode)groups[0];
		foreach (MarginNode candidate in groups)
		{
			if (best.LeftMargin < candidate.LeftMargin)
			{
				best = candidate;
			}
		}
		return best;
	}

	public static bool TryRefine(LayoutNode node, int width, int height, byte[,] pixels)
	{
		double totalLength = 0.0;
		MarginNode best = BuildSpanningTree(node, out totalLength);
		if (best == null)
		{
			return false;
		}
		// The best group must carry at least 37.5% of all edge length; for example, a total of 100
		// needs a LeftMargin of at least 37.5.
		if (best.LeftMargin < 0.375 * totalLength)
		{
			return false;
		}
		node.Weight2 = best.Weight2;
		ShapeOutlines.ProjectCorners(node, node.Weight2, width, height);
		double area = node.MinValue * node.MaxValue;
		// Regions with an area above 1000 and a Rank under a tenth of that area are rejected.
		if (1000.0 < area && node.Rank / area < 0.1)
		{
			return false;
		}
		AnnotatedGrid grid = BarcodeRotator.RotateBitmap(node, pixels, width, height);
		int[] columns = new int[grid.Width];
		int lightCells = 0;
		int totalCells = 0;
		for (int column = 0; column < columns.Length; column++)
		{
			int filled = 0;
			for (int row = 0; row < grid.Height; row++)
			{
				totalCells++;
				if (grid.Cells[column, row] > 0)
				{
					filled++;
				}
			}
			lightCells += grid.Height - filled;
			columns[column] = 0;
			// A column becomes 255 when more than half of its cells are positive, and 0 otherwise.
			if (0.5 < (double)filled / (double)grid.Height)
			{
				columns[column] = 255;
			}
		}
		bool inRun = false;
		int runs = 0;
		int gaps = 0;
		for (int i = 0; i < columns.Length; i++)
		{
			if (columns[i] == 0)
			{
				gaps++;
			}
			// runs counts maximal stretches of 0 columns; for example, 255,0,0,255,0 gives gaps 3
			// and runs 2.
			if (inRun && columns[i] == 255)
			{
				inRun = false;
			}
			else if (!inRun && columns[i] == 0)
			{
				inRun = true;
				runs++;
			}
		}
		if (gaps == 0)
		{
			gaps = 1;
			runs = 1;
		}
		node.Level = runs;
		node.Score = (double)lightCells / (double)totalCells;
		node.Priority = best.LeftMargin / totalLength;
		if (node.MinValue < node.MaxValue && runs < 5)
		{
			node.Weight2 = GeometryUtils.PerpendicularAngle(node.Weight2);
			ShapeOutlines.ProjectCorners(node, node.Weight2, width, height);
		}
		// The region is accepted outright when at least half of its cells are light.
		if (totalCells <= lightCells * 2)
		{
			return true;
		}
		if (0.75 * totalLength < best.LeftMargin && columns.Length < gaps * 3)
		{
			return true;
		}
		if (node.Score < 0.75 && 0.15 <= node.Score && 0.5 <= node.Priority)
		{
			node.Index = 1;
			return true;
		}
		return false;
	}
}
