/*
 * Breaks point sequences into smaller sequences. SplitRange recursively carves a sequence around
 * its largest spacing. Refine then re-splits each multi-item piece by width ratios, size and
 * style. SegmentPath can optionally split the results again wherever the vertical gap between
 * items grows large. RemoveMatching applies this to a list, replacing each eligible run with its
 * segments.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PathSegmenter
{
	private const float WidthRatioThreshold = 1.4f;

	private const float SpacingTolerance = 0.15f;

	private const float SizeDifferenceThreshold = 1.5f;

	private const double DeviationThreshold = 0.65;

	private const float LineGapFactor = 1.3f;

	/// <summary>
	/// Segments every run holding a PointSequence that A_1 does not contain, then detaches that
	/// run. Returns true only when some sequence yielded more than one segment.
	/// </summary>
	internal static bool RemoveMatching(PointList A_0, RunList A_1)
	{
		bool result = false;
		PointList replacement = new PointList();
		foreach (IRun run in A_0)
		{
			if (!(run.GetContent() is PointSequence) || A_1.Contains(run))
			{
				continue;
			}
			PointSequence sequence = (PointSequence)run.GetContent();
			sequence.Normalize();
			ArrayList segments = Segment(sequence);
			foreach (PageElementBase element in segments)
			{
				replacement.Add(element);
			}
			run.Detach();
			if (segments.Count > 1)
			{
				result = true;
			}
		}
		A_0.ReplaceWith(replacement);
		return result;
	}

	internal static ArrayList Segment(PointSequence A_0)
	{
		return SegmentPath(A_0, false);
	}

	internal static ArrayList SegmentPath(PointSequence A_0, bool A_1)
	{
		ArrayList result = new ArrayList();
		// A sequence whose break count is zero yields an empty list, and Refine leaves it empty.
		if (A_0.GetBreakCount() != 0)
		{
			ArrayList segments = SplitRange(A_0, 0, A_0.GetCount() - 1);
			A_0.Normalize();
			// Any items still left after splitting and normalizing each become a one-item
			// sequence.
			if (!A_0.IsComplete())
			{
				foreach (IRun run in A_0)
				{
					PointSequence single = new PointSequence();
					single.Add(run.GetContent());
					run.Detach();
					segments.Add(single);
				}
			}
			result.AddRange(segments);
		}
		Refine(result);
		if (A_1)
		{
			return SplitByVerticalGap(result, LineGapFactor);
		}
		return result;
	}

	/// <summary>
	/// Groups consecutive items whose Y step from the previous item is below A_1 times the sequence
	/// size. With size 10 and factor 1.3 the limit is 13, so items at Y 0, 12 and 30 give the
	/// groups [0,12] and [30].
	/// </summary>
	private static ArrayList SplitByVerticalGap(ArrayList A_0, float A_1)
	{
		ArrayList result = new ArrayList(A_0.Count);
		foreach (PointSequence sequence in A_0)
		{
			if (sequence.GetCount() == 1)
			{
				result.Add(sequence);
				continue;
			}
			for (int index = 1; index < sequence.GetCount(); index++)
			{
				PointSequence group = new PointSequence();
				group.Add(sequence.GetItem(index - 1).GetChild(0));
				bool joined;
				while (true)
				{
					PointF current = sequence.GetItem(index).GetLocation();
					PointF previous = sequence.GetItem(index - 1).GetLocation();
					joined = current.Y - previous.Y < A_1 * sequence.GetSize();
					if (!joined)
					{
						break;
					}
					group.Add(sequence.GetItem(index).GetChild(0));
					index++;
					if (index == sequence.GetCount())
					{
						break;
					}
				}
				result.Add(group);
				if (!joined && index == sequence.GetCount() - 1)
				{
					PointSequence last = new PointSequence();
					last.Add(sequence.GetItem(index).GetChild(0));
					result.Add(last);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Every sequence with more than one item is replaced in place by its parts. Indices are
	/// removed from the end backwards so earlier indices stay valid, and the parts are appended at
	/// the end of the list.
	/// </summary>
	private static void Refine(ArrayList A_0)
	{
		ArrayList added = new ArrayList();
		ArrayList replaced = new ArrayList();
		for (int index = 0; index < A_0.Count; index++)
		{
			PointSequence sequence = (PointSequence)A_0[index];
			if (sequence.GetCount() == 1)
			{
				continue;
			}
			ArrayList parts;
			if (sequence.GetCount() != 2)
			{
				parts = SplitByWidth(sequence);
			}
			else
			{
				parts = new ArrayList();
				if (ShouldSplitPair(sequence))
				{
					PointSequence first = new PointSequence();
					SegmentHelper.CopyItem(sequence, 0, first);
					parts.Add(first);
					PointSequence second = new PointSequence();
					SegmentHelper.CopyItem(sequence, 1, second);
					parts.Add(second);
				}
				else
				{
					parts.Add(sequence);
				}
			}
			replaced.Add(index);
			added.AddRange(parts);
		}
		for (int index = replaced.Count - 1; index >= 0; index--)
		{
			A_0.RemoveAt((int)replaced[index]);
		}
		A_0.AddRange(added);
	}

	/// <summary>
	/// A pair splits when the second width exceeds 1.4 times the first (widths 10 and 15 give 1.5).
	/// It also splits when the sizes differ by at least 1.5 or the styles differ.
	/// </summary>
	private static bool ShouldSplitPair(PointSequence A_0)
	{
		RectangleF second = A_0.GetItem(1).GetBounds();
		RectangleF first = A_0.GetItem(0).GetBounds();
		bool result = second.Width / first.Width > WidthRatioThreshold;
		if (!result)
		{
			result |= Math.Abs(A_0.GetItem(0).GetSize() - A_0.GetItem(1).GetSize()) >= SizeDifferenceThreshold || A_0.GetItem(0).GetStyle() != A_0.GetItem(1).GetStyle();
		}
		return result;
	}

	/// <summary>
	/// Each ratio is an item's width over the whole sequence width, and the first item's indent is
	/// added to its ratio.
	/// </summary>
	private static ArrayList SplitByWidth(PointSequence A_0)
	{
		ArrayList result = new ArrayList();
		ArrayList ratios = new ArrayList();
		for (int index = 0; index < A_0.GetCount(); index++)
		{
			RectangleF bounds = A_0.GetItem(index).GetBounds();
			double width = bounds.Width;
			ratios.Add(width / A_0.GetBounds().Width);
		}
		float indent = A_0.GetItem(0).GetBounds().Left - A_0.GetBounds().Left;
		ratios[0] = (double)ratios[0] + indent / A_0.GetBounds().Width;
		double mean;
		double spread;
		double deviation = Statistics.Compute(ratios, out mean, out spread);
		// Above 0.65 the first item is taken alone, and the rest goes through Refine again.
		if (deviation > DeviationThreshold)
		{
			PointSequence first = new PointSequence();
			SegmentHelper.CopyItem(A_0, 0, first);
			result.Add(first);
			A_0.Normalize();
			ArrayList rest = new ArrayList(1);
			rest.Add(A_0);
			Refine(rest);
			result.AddRange(rest);
			return result;
		}
		// An item narrower than the mean ratio divided by 1.4 closes a group of the items since
		// the previous close. With a mean of 0.7 the limit is 0.5, so a ratio of 0.4 ends a group.
		double limit = mean / WidthRatioThreshold;
		int start = 0;
		for (int index = 0; index < A_0.GetCount(); index++)
		{
			if ((double)ratios[index] < limit)
			{
				PointSequence group = new PointSequence();
				for (int position = start; position < index + 1; position++)
				{
					SegmentHelper.CopyItem(A_0, position, group);
				}
				start = index + 1;
				result.Add(group);
			}
		}
		A_0.Normalize();
		if (A_0.GetBreakCount() != 0)
		{
			result.Add(A_0);
		}
		return result;
	}

	/// <summary>
	/// Splits items A_1 to A_2 inclusive; a range of one or two items forms a single group.
	/// </summary>
	private static ArrayList SplitRange(PointSequence A_0, int A_1, int A_2)
	{
		ArrayList result = new ArrayList();
		if (A_2 - A_1 <= 1)
		{
			PointSequence group = new PointSequence();
			SegmentHelper.CopyItem(A_0, A_1, group);
			if (A_2 - A_1 == 1)
			{
				SegmentHelper.CopyItem(A_0, A_2, group);
			}
			result.Add(group);
			return result;
		}
		ArrayList spacings = A_0.GetSpacings(A_1, A_2 + 1);
		int maxIndex;
		double maxSpacing = Metrics2.FindMaximum(spacings, out maxIndex);
		PointSequence core = new PointSequence();
		// Spacing i lies between items i and i+1, so the core starts as the pair around the
		// largest spacing. The walks below add neighbours while their spacing is within 0.15 times
		// the core size of it or a Marker2 test holds. The left walk adds item index and the right
		// walk adds item index+1.
		SegmentHelper.CopyItem(A_0, A_1 + maxIndex, core);
		SegmentHelper.CopyItem(A_0, A_1 + maxIndex + 1, core);
		result.Add(core);
		double size = core.GetSize();
		int leftReach = 0;
		int rightReach = 0;
		for (int direction = 0; direction < 2; direction++)
		{
			int offset = 0;
			while (true)
			{
				offset++;
				int index = (direction == 0) ? (A_1 + maxIndex - offset) : (A_1 + maxIndex + offset);
				if (!(index >= A_1 && index < A_2))
				{
					break;
				}
				if (direction != 0)
				{
					rightReach = offset;
				}
				else
				{
					leftReach = offset;
				}
				if (!FloatEquality.AreClose((double)spacings[index - A_1], maxSpacing, SpacingTolerance * size) && !(A_0.GetItem(index).GetChild(0) is Marker2) && !(A_0.GetItem(A_1).GetChild(0) is Marker2))
				{
					break;
				}
				SegmentHelper.CopyItem(A_0, index + direction, core);
			}
		}
		// The ranges left and right of the grown core are split recursively.
		int leftEnd = A_1 + maxIndex - leftReach;
		if (leftEnd > A_1)
		{
			result.AddRange(SplitRange(A_0, A_1, leftEnd));
		}
		int rightStart = A_1 + maxIndex + rightReach + 1;
		if (rightStart < A_2)
		{
			result.AddRange(SplitRange(A_0, rightStart, A_2));
		}
		return result;
	}

	public PathSegmenter()
	{
	}
}
