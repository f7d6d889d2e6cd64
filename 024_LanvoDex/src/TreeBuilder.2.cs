/*
 * Builds a tree of SplitNode rectangles from a LabelOwner's points and segments, both held as
 * LineSegment items, and records which items the tree used. The constructor sorts both collections
 * and runs Build. Build calls the recursive BuildTree first walking segments and, if that yields
 * no nodes, again walking points. BuildTree alternates between the two collections: FindCrossing
 * collects the items that span a range's first and last item, and CreateNode turns them into a
 * node and marks its four items in the used arrays. The Extract methods then return the items left
 * unused.
 */
using System;
using System.Collections;

#pragma warning disable 1591

internal class TreeBuilder
{
	private bool[] usedSegments;

	private bool[] usedPoints;

	private SplitNode root;

	private readonly LabelOwner source;

	internal TreeBuilder(LabelOwner owner)
	{
		source = owner;
		// With one or fewer points or segments no tree is built, so the used arrays stay null and
		// Root returns null.
		if (source.Points().ItemCount() > 1 && source.Segments().ItemCount() > 1)
		{
			// Sorting comes before the arrays are sized, so every stored index and every index the
			// Extract methods return refers to the sorted order.
			source.Points().SortVertically();
			source.Segments().SortHorizontally();
			usedSegments = new bool[source.Segments().ItemCount()];
			usedPoints = new bool[source.Points().ItemCount()];
			Build();
		}
	}

	private void Build()
	{
		BuildTree(false, 0, source.Points().ItemCount() - 1, 0, source.Segments().ItemCount() - 1, ref root);
		SplitNode firstRoot = root;
		// The first attempt's flags are copied because Reset and the second BuildTree overwrite
		// the arrays in place.
		bool[] savedPoints = (bool[])usedPoints.Clone();
		bool[] savedSegments = (bool[])usedSegments.Clone();
		if (root == null || root.NodeCount() == 0)
		{
			Reset();
			root = null;
			BuildTree(true, 0, source.Points().ItemCount() - 1, 0, source.Segments().ItemCount() - 1, ref root);
		}
		// The second tree is kept only if it exists and the first is null or has fewer nodes;
		// otherwise the first tree and its flags are restored.
		if (root == null || (firstRoot != null && root.NodeCount() <= firstRoot.NodeCount()))
		{
			root = firstRoot;
			usedPoints = savedPoints;
			usedSegments = savedSegments;
		}
	}

	private void Reset()
	{
		ArrayHelpers.Fill(usedPoints, false);
		ArrayHelpers.Fill(usedSegments, false);
	}

	private void BuildTree(bool alongPoints, int firstPoint, int lastPoint, int firstSegment, int lastSegment, ref SplitNode node)
	{
		// Order undoes the swapped segment arguments, so first and last index the collection being
		// walked and otherFirst and otherLast index the opposite one.
		Order(alongPoints, firstPoint, lastPoint, lastSegment, firstSegment, out var first, out var last, out var otherFirst, out var otherLast);
		ArrayList crossing = FindCrossing(!alongPoints, otherFirst, otherLast, GetItem(alongPoints, first), GetItem(alongPoints, last));
		// With at most one crossing no rectangle fits, so the walked range drops its first item
		// and is retried; ranges of two or fewer items stop.
		if (crossing.Count <= 1)
		{
			if (first + 1 < last)
			{
				if (alongPoints)
				{
					BuildTree(alongPoints, first + 1, last, otherFirst, otherLast, ref node);
				}
				else
				{
					BuildTree(alongPoints, otherFirst, otherLast, first + 1, last, ref node);
				}
			}
			return;
		}
		// The node spans the outermost crossings; crossings [2,5,9] give a node bounded by items 2
		// and 9.
		SplitNode child = CreateNode(alongPoints, crossing, first, last, 0, crossing.Count - 1);
		if (child == null)
		{
			return;
		}
		if (node != null)
		{
			node.AddChild(child);
		}
		else
		{
			node = child;
		}
		// With more than two crossings, each gap between adjacent crossings (here 2-5 and 5-9) is
		// split again, walking the other collection and adding nodes under child.
		if (crossing.Count <= 2)
		{
			return;
		}
		for (int i = 0; i < crossing.Count - 1; i++)
		{
			if (alongPoints)
			{
				BuildTree(!alongPoints, first, last, (int)crossing[i], (int)crossing[i + 1], ref child);
			}
			else
			{
				BuildTree(!alongPoints, (int)crossing[i], (int)crossing[i + 1], first, last, ref child);
			}
		}
	}

	private static void Order(bool alongPoints, int A_1, int A_2, int A_3, int A_4, out int first, out int last, out int otherFirst, out int otherLast)
	{
		if (alongPoints)
		{
			first = A_1;
			last = A_2;
			otherFirst = A_4;
			otherLast = A_3;
		}
		else
		{
			first = A_4;
			last = A_3;
			otherFirst = A_1;
			otherLast = A_2;
		}
	}

	private LineSegment GetItem(bool fromPoints, int index)
	{
		if (!fromPoints)
		{
			return source.Segments().ItemAt(index);
		}
		return source.Points().ItemAt(index);
	}

	/// <summary>
	/// Returns, ascending, the indices in start..end of the chosen collection whose item intersects
	/// both first and second.
	/// </summary>
	private ArrayList FindCrossing(bool fromPoints, int start, int end, LineSegment first, LineSegment second)
	{
		ArrayList arrayList = new ArrayList();
		LabelCollection collection = fromPoints ? source.Points() : source.Segments();
		for (int i = start; i <= end; i++)
		{
			LineSegment item = collection.ItemAt(i);
			if (!item.Intersects(first) || !item.Intersects(second))
			{
				continue;
			}
			arrayList.Add(i);
		}
		return arrayList;
	}

	private SplitNode CreateNode(bool alongPoints, ArrayList crossing, int first, int last, int firstCrossing, int lastCrossing)
	{
		SplitNode node;
		if (alongPoints)
		{
			node = new SplitNode(source.Segments().ItemAt((int)crossing[firstCrossing]), source.Points().ItemAt(first), source.Segments().ItemAt((int)crossing[lastCrossing]), source.Points().ItemAt(last), !alongPoints);
			usedPoints[first] = true;
			usedPoints[last] = true;
			usedSegments[(int)crossing[firstCrossing]] = true;
			usedSegments[(int)crossing[lastCrossing]] = true;
		}
		else
		{
			node = new SplitNode(source.Segments().ItemAt(first), source.Points().ItemAt((int)crossing[firstCrossing]), source.Segments().ItemAt(last), source.Points().ItemAt((int)crossing[lastCrossing]), !alongPoints);
			usedPoints[(int)crossing[firstCrossing]] = true;
			usedPoints[(int)crossing[lastCrossing]] = true;
			usedSegments[first] = true;
			usedSegments[last] = true;
		}
		// A node whose bounds have no positive width or height is discarded, and the caller then
		// ends that branch.
		if (node.Bounds().Width <= 0f || node.Bounds().Height <= 0f)
		{
			node = null;
		}
		return node;
	}

	internal SplitNode Root()
	{
		return root;
	}

	/// <summary>
	/// Returns the segments no node used, with their indices in the sorted segment collection;
	/// ExtractPoints does the same for points.
	/// </summary>
	internal LabelCollection ExtractSegments(out ArrayList indices)
	{
		indices = new ArrayList();
		LabelCollection result = new LabelCollection();
		for (int i = 0; i < usedSegments.Length; i++)
		{
			if (usedSegments[i])
			{
				continue;
			}
			result.AddItem(source.Segments().ItemAt(i));
			indices.Add(i);
		}
		return result;
	}

	internal LabelCollection ExtractPoints(out ArrayList indices)
	{
		indices = new ArrayList();
		LabelCollection result = new LabelCollection();
		for (int i = 0; i < usedPoints.Length; i++)
		{
			if (usedPoints[i])
			{
				continue;
			}
			result.AddItem(source.Points().ItemAt(i));
			indices.Add(i);
		}
		return result;
	}

	/// <summary>
	/// Both accessors return the live flag arrays, so changes made by a caller affect this builder.
	/// </summary>
	internal bool[] UsedSegments()
	{
		return usedSegments;
	}

	internal bool[] UsedPoints()
	{
		return usedPoints;
	}

	internal LabelOwner Source()
	{
		return source;
	}
}
