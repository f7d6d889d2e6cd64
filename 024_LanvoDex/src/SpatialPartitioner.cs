/*
 * Builds nested rectangles from a ChainSink's vertical and horizontal lines and flags the lines
 * that become rectangle sides. Build runs a first pass bounded by horizontal line pairs. Only if
 * that pass finds nothing does it run a second pass bounded by vertical pairs, and it keeps the
 * larger result. Partition finds the lines that cross both bounding lines and makes a rectangle
 * from the outermost two. It then recurses between each adjacent pair of crossings with the
 * orientation swapped.
 */
using System.Collections;

internal class SpatialPartitioner
{
	/// <summary>
	/// One flag per horizontal line, indexed in sorted order; pointUsed does the same for vertical
	/// lines.
	/// </summary>
	private bool[] edgeUsed;

	private bool[] pointUsed;

	private ContourSegment bestSegment;

	private readonly ChainSink model;

	internal SpatialPartitioner(ChainSink sink)
	{
		model = sink;
		// With fewer than two lines in either family no rectangle can be bounded, so both arrays
		// and bestSegment stay null.
		if (model.VerticalLines().GetCount() <= 1 || model.HorizontalLines().GetCount() <= 1)
		{
			return;
		}
		// Sorting makes each index range below a spatially contiguous run of lines.
		model.VerticalLines().SortByX();
		model.HorizontalLines().SortByY();
		edgeUsed = new bool[model.HorizontalLines().GetCount()];
		pointUsed = new bool[model.VerticalLines().GetCount()];
		Build();
	}

	private void Build()
	{
		Partition(false, 0, model.VerticalLines().GetCount() - 1, 0, model.HorizontalLines().GetCount() - 1, ref bestSegment);
		ContourSegment firstSegment = bestSegment;
		// These copies keep the first pass's flags, because ResetUsage and the second pass
		// overwrite the arrays.
		bool[] array = (bool[])pointUsed.Clone();
		bool[] array2 = (bool[])edgeUsed.Clone();
		if (bestSegment == null || bestSegment.GetSize() == 0)
		{
			ResetUsage();
			bestSegment = null;
			Partition(true, 0, model.VerticalLines().GetCount() - 1, 0, model.HorizontalLines().GetCount() - 1, ref bestSegment);
		}
		// The second pass wins only if it is strictly larger than a non-null first result. When no
		// retry ran, both names refer to one segment and this just restores it.
		if (bestSegment == null || (firstSegment != null && bestSegment.GetSize() <= firstSegment.GetSize()))
		{
			bestSegment = firstSegment;
			pointUsed = array;
			edgeUsed = array2;
		}
	}

	private void ResetUsage()
	{
		DrawingHelper.Fill(pointUsed, false);
		DrawingHelper.Fill(edgeUsed, false);
	}

	/// <summary>
	/// first/last always index vertical lines and otherFirst/otherLast always index horizontal
	/// ones; vertical chooses which family supplies the two bounding lines.
	/// </summary>
	private void Partition(bool vertical, int first, int last, int otherFirst, int otherLast, ref ContourSegment result)
	{
		Orient(vertical, first, last, otherLast, otherFirst, out var start, out var end, out var crossStart, out var crossEnd);
		ArrayList crossings = FindCrossings(!vertical, crossStart, crossEnd, GetLine(vertical, start), GetLine(vertical, end));
		// Example: horizontal bounds 0 and 3, with verticals 0, 1 and 2 spanning both, give
		// crossings [0,1,2]. The rectangle then spans verticals 0–2, and recursion handles the
		// vertical pairs (0,1) and (1,2).
		if (crossings.Count > 1)
		{
			ContourSegment segment = CreateSegment(vertical, crossings, start, end, 0, crossings.Count - 1);
			if (segment == null)
			{
				return;
			}
			if (result != null)
			{
				result.Append(segment);
			}
			else
			{
				result = segment;
			}
			if (crossings.Count <= 2)
			{
				return;
			}
			for (int i = 0; i < crossings.Count - 1; i++)
			{
				if (vertical)
				{
					// Child rectangles are appended to the new segment, not to result, so the
					// output forms a tree.
					Partition(!vertical, start, end, (int)crossings[i], (int)crossings[i + 1], ref segment);
				}
				else
				{
					Partition(!vertical, (int)crossings[i], (int)crossings[i + 1], start, end, ref segment);
				}
			}
			return;
		}
		// With fewer than two crossings, the leading bounding line is dropped and the search
		// retries. Only start advances, and the search stops once start and end are adjacent.
		if (start + 1 < end)
		{
			if (vertical)
			{
				Partition(vertical, start + 1, end, crossStart, crossEnd, ref result);
			}
			else
			{
				Partition(vertical, crossStart, crossEnd, start + 1, end, ref result);
			}
		}
	}

	private static void Orient(bool vertical, int first, int last, int otherLast, int otherFirst, out int start, out int end, out int crossStart, out int crossEnd)
	{
		if (vertical)
		{
			start = first;
			end = last;
			crossStart = otherFirst;
			crossEnd = otherLast;
		}
		else
		{
			start = otherFirst;
			end = otherLast;
			crossStart = first;
			crossEnd = last;
		}
	}

	private LineSegment GetLine(bool vertical, int index)
	{
		if (vertical)
		{
			return model.VerticalLines().GetSegment(index);
		}
		return model.HorizontalLines().GetSegment(index);
	}

	private ArrayList FindCrossings(bool vertical, int first, int last, LineSegment firstLine, LineSegment lastLine)
	{
		ArrayList arrayList = new ArrayList();
		SegmentList lines = (vertical ? model.VerticalLines() : model.HorizontalLines());
		// Counts only lines in the inclusive range that intersect both bounding lines, in
		// ascending index order.
		for (int i = first; i <= last; i++)
		{
			LineSegment line = lines.GetSegment(i);
			if (line.Intersects(firstLine) && line.Intersects(lastLine))
			{
				arrayList.Add(i);
			}
		}
		return arrayList;
	}

	private ContourSegment CreateSegment(bool vertical, ArrayList crossings, int start, int end, int firstIndex, int lastIndex)
	{
		ContourSegment result;
		if (vertical)
		{
			result = new ContourSegment(model.HorizontalLines().GetSegment((int)crossings[firstIndex]), model.VerticalLines().GetSegment(start), model.HorizontalLines().GetSegment((int)crossings[lastIndex]), model.VerticalLines().GetSegment(end), !vertical);
			pointUsed[start] = true;
			pointUsed[end] = true;
			edgeUsed[(int)crossings[firstIndex]] = true;
			edgeUsed[(int)crossings[lastIndex]] = true;
		}
		else
		{
			result = new ContourSegment(model.HorizontalLines().GetSegment(start), model.VerticalLines().GetSegment((int)crossings[firstIndex]), model.HorizontalLines().GetSegment(end), model.VerticalLines().GetSegment((int)crossings[lastIndex]), !vertical);
			pointUsed[(int)crossings[firstIndex]] = true;
			pointUsed[(int)crossings[lastIndex]] = true;
			edgeUsed[start] = true;
			edgeUsed[end] = true;
		}
		// A rectangle with no positive width or height is discarded, and Partition then stops at
		// this level.
		if (result.GetBounds().Width <= 0f || result.GetBounds().Height <= 0f)
		{
			result = null;
		}
		return result;
	}

	internal ContourSegment BestSegment
	{
		get
		{
			return bestSegment;
		}
	}

	/// <summary>
	/// Returns the horizontal lines whose flag is set, along with their indices. It needs the
	/// arrays the constructor builds; FindUnusedPoints does the same for vertical lines.
	/// </summary>
	internal SegmentList FindUnusedEdges(out ArrayList indices)
	{
		indices = new ArrayList();
		SegmentList segmentList = new SegmentList();
		for (int i = 0; i < edgeUsed.Length; i++)
		{
			if (edgeUsed[i])
			{
				segmentList.AddSegment(model.HorizontalLines().GetSegment(i));
				indices.Add(i);
			}
		}
		return segmentList;
	}

	internal SegmentList FindUnusedPoints(out ArrayList indices)
	{
		indices = new ArrayList();
		SegmentList segmentList = new SegmentList();
		for (int i = 0; i < pointUsed.Length; i++)
		{
			if (pointUsed[i])
			{
				segmentList.AddSegment(model.VerticalLines().GetSegment(i));
				indices.Add(i);
			}
		}
		return segmentList;
	}

	internal bool[] EdgeUsed
	{
		get
		{
			return edgeUsed;
		}
	}

	internal bool[] PointUsed
	{
		get
		{
			return pointUsed;
		}
	}

	internal ChainSink Model
	{
		get
		{
			return model;
		}
	}
}
