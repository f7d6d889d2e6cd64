/*
 * Finds a nested set of segments between an upper and a lower chain of point pairs, marks every
 * chain point a segment uses, and can return the unmarked points as new chains. The constructor
 * sorts the upper chain forward and the lower chain backward, then Build runs the recursive Search
 * from the lower side. If that finds nothing, it runs Search again from the upper side and keeps
 * whichever run gives the larger Segment. Search alternates sides at each level: the endpoints of
 * the current range on one side select bounding indices on the other side. All of this state is
 * fixed once the constructor returns.
 */
using System;
using System.Drawing;
using System.Collections;
internal class ChainBuilder
{
	/// <summary>
	/// One flag per lower-chain point, set once the point becomes a corner of a created segment;
	/// null when the constructor skipped building.
	/// </summary>
	private bool[] lowerMarks;
	private bool[] upperMarks;
	private Segment bestCandidate;
	private readonly PointPairSet source;
	internal ChainBuilder(PointPairSet pairs)
	{
		source = pairs;
		if (source.UpperChain().Count() > 1 && source.LowerChain().Count() > 1)
		{
			source.UpperChain().SortForward();
			source.LowerChain().SortBackward();
			lowerMarks = new bool[source.LowerChain().Count()];
			upperMarks = new bool[source.UpperChain().Count()];
			Build();
		}
	}
	/// <summary>
	/// The mark arrays are cloned before the second search, so rejecting the second result also
	/// undoes the marks it set.
	/// </summary>
	private void Build()
	{
		Search(false, 0, source.UpperChain().Count() - 1, 0, source.LowerChain().Count() - 1, ref bestCandidate);
		Segment first = bestCandidate;
		bool[] upperCopy = (bool[])upperMarks.Clone();
		bool[] lowerCopy = (bool[])lowerMarks.Clone();
		if (bestCandidate == null || bestCandidate.Size() == 0)
		{
			ClearMarks();
			bestCandidate = null;
			Search(true, 0, source.UpperChain().Count() - 1, 0, source.LowerChain().Count() - 1, ref bestCandidate);
		}
		// The second result is kept only if it is strictly larger than a non-null first result, or
		// if the first result was null.
		if (bestCandidate == null || (first != null && bestCandidate.Size() <= first.Size()))
		{
			bestCandidate = first;
			upperMarks = upperCopy;
			lowerMarks = lowerCopy;
		}
	}
	private void ClearMarks()
	{
		ArrayHelper.Fill(upperMarks, false);
		ArrayHelper.Fill(lowerMarks, false);
	}
	/// <summary>
	/// The search narrows the active range on one side and looks for points on the other side that
	/// dominate both of its endpoints. Results are appended to result, or stored in it when it is
	/// still null.
	/// </summary>
	private void Search(bool upperSide, int upperStart, int upperEnd, int lowerStart, int lowerEnd, ref Segment result)
	{
		int start;
		int end;
		int otherStart;
		int otherEnd;
		MapRanges(upperSide, upperStart, upperEnd, lowerEnd, lowerStart, out start, out end, out otherStart, out otherEnd);
		System.Collections.ArrayList between = FindBetween(!upperSide, otherStart, otherEnd, GetPoint(upperSide, start), GetPoint(upperSide, end));
		// With at most one dominating point no segment can be formed, so the active range loses
		// its first point and is searched again, until only two points remain.
		if (between.Count <= 1)
		{
			if (start + 1 < end)
			{
				if (!upperSide)
				{
					Search(upperSide, otherStart, otherEnd, start + 1, end, ref result);
				}
				else
				{
					Search(upperSide, start + 1, end, otherStart, otherEnd, ref result);
				}
			}
			return;
		}
		// For example, if the upper points found are [2, 5, 7], the segment spans lower[start],
		// upper[2], lower[end] and upper[7].
		Segment segment = CreateSegment(upperSide, between, start, end, 0, between.Count - 1);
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
		// With exactly two points there is no inner pair left to recurse into.
		if (between.Count <= 2)
		{
			return;
		}
		// Each consecutive pair of found indices, such as 2–5 and then 5–7, becomes the active
		// range on the opposite side, with the current range as its search bounds. The nested
		// results accumulate into this segment.
		for (int i = 0; i < between.Count - 1; i++)
		{
			if (!upperSide)
			{
				Search(!upperSide, (int)between[i], (int)between[i + 1], start, end, ref segment);
			}
			else
			{
				Search(!upperSide, start, end, (int)between[i], (int)between[i + 1], ref segment);
			}
		}
	}
	/// <summary>
	/// Reorders the two ranges into an active range (start, end) and an opposite range (otherStart,
	/// otherEnd), depending on which side is active.
	/// </summary>
	private static void MapRanges(bool upperSide, int upperStart, int upperEnd, int lowerEnd, int lowerStart, out int start, out int end, out int otherStart, out int otherEnd)
	{
		if (upperSide)
		{
			start = upperStart;
			end = upperEnd;
			otherStart = lowerStart;
			otherEnd = lowerEnd;
			return;
		}
		start = lowerStart;
		end = lowerEnd;
		otherStart = upperStart;
		otherEnd = upperEnd;
	}
	private Endpoint GetPoint(bool upperSide, int index)
	{
		if (!upperSide)
		{
			return source.LowerChain().Get(index);
		}
		return source.UpperChain().Get(index);
	}
	/// <summary>
	/// Scans start through end inclusive and returns, in ascending order, the indices of points
	/// that dominate both from and to.
	/// </summary>
	private System.Collections.ArrayList FindBetween(bool upperSide, int start, int end, Endpoint from, Endpoint to)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		Chain chain = upperSide ? source.UpperChain() : source.LowerChain();
		for (int i = start; i <= end; i++)
		{
			Endpoint point = chain.Get(i);
			if (point.Dominates(from) && point.Dominates(to))
			{
				result.Add(i);
			}
		}
		return result;
	}
	/// <summary>
	/// The corner points are always passed to Segment in the order lower start, upper first, lower
	/// end, upper last. The flag is true when the active side is the lower chain.
	/// </summary>
	private Segment CreateSegment(bool upperSide, System.Collections.ArrayList indices, int start, int end, int first, int last)
	{
		Segment segment;
		if (!upperSide)
		{
			segment = new Segment(source.LowerChain().Get(start), source.UpperChain().Get((int)indices[first]), source.LowerChain().Get(end), source.UpperChain().Get((int)indices[last]), !upperSide);
			// The marks are set before the bounds check, so they stay set even when the segment is
			// then discarded.
			upperMarks[(int)indices[first]] = true;
			upperMarks[(int)indices[last]] = true;
			lowerMarks[start] = true;
			lowerMarks[end] = true;
		}
		else
		{
			segment = new Segment(source.LowerChain().Get((int)indices[first]), source.UpperChain().Get(start), source.LowerChain().Get((int)indices[last]), source.UpperChain().Get(end), !upperSide);
			upperMarks[start] = true;
			upperMarks[end] = true;
			lowerMarks[(int)indices[first]] = true;
			lowerMarks[(int)indices[last]] = true;
		}
		// A segment with zero or negative width or height is discarded.
		if (segment.Bounds().Width <= 0f || segment.Bounds().Height <= 0f)
		{
			segment = null;
		}
		return segment;
	}
	internal Segment BestCandidate
	{
		get
		{
			return bestCandidate;
		}
	}
	/// <summary>
	/// Returns the unmarked lower points in their sorted order, with their original indices in the
	/// out list, for example marks [T,F,F,T] give indices [1,2].
	/// </summary>
	internal Chain BuildLowerChain(out System.Collections.ArrayList indices)
	{
		indices = new System.Collections.ArrayList();
		Chain chain = new Chain();
		for (int i = 0; i < lowerMarks.Length; i++)
		{
			if (!lowerMarks[i])
			{
				chain.Add(source.LowerChain().Get(i));
				indices.Add(i);
			}
		}
		return chain;
	}
	internal Chain BuildUpperChain(out System.Collections.ArrayList indices)
	{
		indices = new System.Collections.ArrayList();
		Chain chain = new Chain();
		for (int i = 0; i < upperMarks.Length; i++)
		{
			if (!upperMarks[i])
			{
				chain.Add(source.UpperChain().Get(i));
				indices.Add(i);
			}
		}
		return chain;
	}
	/// <summary>
	/// Returns the live array, so changes made by callers affect this builder.
	/// </summary>
	internal bool[] LowerMarks
	{
		get
		{
			return lowerMarks;
		}
	}
	internal bool[] UpperMarks
	{
		get
		{
			return upperMarks;
		}
	}
	internal PointPairSet Source
	{
		get
		{
			return source;
		}
	}
}
