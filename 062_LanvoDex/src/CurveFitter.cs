/*
 * Splits multi-column element lists into smaller segments by geometry. ProcessShapes sends each
 * unclaimed list in a group through BuildSegments and gathers every segment into one new group.
 * BuildSegments first clusters columns recursively around their smallest gaps and makes each
 * column left over into its own list. It then splits rows whose widths or styles disagree, and can
 * also cut wherever the vertical step exceeds 1.3 times the spacing. Segments are filled by moving
 * columns out of the source list with ElementArranger.TransferAt.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class CurveFitter
{
	private const float WidthRatioLimit = 1.4f;

	private const float GapTolerance = 0.15f;

	private const float SpacingDifferenceLimit = 1.5f;

	private const double DominantRatioLimit = 0.65;

	private const float LineGapFactor = 1.3f;

	/// <summary>
	/// Returns true if any list produced more than one segment. Each processed item is removed from
	/// A_0, and its segments return as part of the one added group.
	/// </summary>
	internal static bool ProcessShapes(ElementGroup2 A_0, PageElementList A_1)
	{
		bool q = false;
		ElementGroup2 collected = new ElementGroup2();
		foreach (LayoutItem current in A_0)
		{
			if (!(current.GetContent() is ElementList2))
			{
				continue;
			}
			if (A_1.ContainsElement(current))
			{
				continue;
			}
			ElementList2 list = (ElementList2)current.GetContent();
			list.Reflow();
			ArrayList arrayList = GetSegments(list);
			foreach (LayoutElement item in arrayList)
			{
				collected.AddElement(item);
			}
			current.Remove();
			if (arrayList.Count > 1)
			{
				q = true;
			}
		}
		A_0.AddGroup(collected);
		return q;
	}

	internal static ArrayList GetSegments(ElementList2 A_0)
	{
		return BuildSegments(A_0, false);
	}

	internal static ArrayList BuildSegments(ElementList2 A_0, bool A_1)
	{
		ArrayList arrayList = new ArrayList();
		if (A_0.ElementCount() != 0)
		{
			ArrayList arrayList2 = SplitAtSmallestGap(A_0, 0, A_0.ColumnCount() - 1);
			// Columns that no cluster took, such as a lone column at a range edge, are still in
			// A_0 after the reflow and become one-element lists below.
			A_0.Reflow();
			if (!A_0.IsEmpty())
			{
				foreach (LayoutItem item in A_0)
				{
					ElementList2 single = new ElementList2();
					single.AddElement(item.GetContent());
					item.Remove();
					arrayList2.Add(single);
				}
			}
			arrayList.AddRange(arrayList2);
		}
		SplitWideRows(arrayList);
		if (A_1)
		{
			return SplitByGap(arrayList, LineGapFactor);
		}
		return arrayList;
	}

	/// <summary>
	/// Keeps single-column lists as they are and groups consecutive columns while each Y step is
	/// under A_1 times the spacing. With spacing 10, A_1 1.3 and Ys 0, 10, 30: 10 &lt; 13 groups
	/// the first two, 20 fails, and the last column is added alone.
	/// </summary>
	private static ArrayList SplitByGap(ArrayList A_0, float A_1)
	{
		ArrayList arrayList = new ArrayList(A_0.Count);
		foreach (ElementList2 item in A_0)
		{
			if (item.ColumnCount() == 1)
			{
				arrayList.Add(item);
				continue;
			}
			int i = 1;
			while (i < item.ColumnCount())
			{
				ElementList2 group = new ElementList2();
				group.AddElement(item.GetItemAt(i - 1).GetItemAt(0));
				bool close;
				do
				{
					PointF pointF = item.GetItemAt(i).Location();
					float y = pointF.Y;
					PointF pointF2 = item.GetItemAt(i - 1).Location();
					close = y - pointF2.Y < A_1 * item.Spacing();
					if (close)
					{
						group.AddElement(item.GetItemAt(i).GetItemAt(0));
						i++;
					}
				}
				while (close && i < item.ColumnCount());
				arrayList.Add(group);
				if (!close && i == item.ColumnCount() - 1)
				{
					ElementList2 last = new ElementList2();
					last.AddElement(item.GetItemAt(i).GetItemAt(0));
					arrayList.Add(last);
				}
				i++;
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Multi-column lists are removed and their pieces appended at the end of A_0, so those lists
	/// lose their place in the order.
	/// </summary>
	private static void SplitWideRows(ArrayList A_0)
	{
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		for (int i = 0; i < A_0.Count; i++)
		{
			ElementList2 list = (ElementList2)A_0[i];
			if (list.ColumnCount() == 1)
			{
				continue;
			}
			ArrayList arrayList3;
			if (list.ColumnCount() != 2)
			{
				arrayList3 = SplitByWidth(list);
			}
			else
			{
				arrayList3 = new ArrayList();
				if (!IsSplittablePair(list))
				{
					arrayList3.Add(list);
				}
				else
				{
					ElementList2 first = new ElementList2();
					ElementArranger.TransferAt(list, 0, first);
					arrayList3.Add(first);
					ElementList2 second = new ElementList2();
					ElementArranger.TransferAt(list, 1, second);
					arrayList3.Add(second);
				}
			}
			arrayList2.Add(i);
			arrayList.AddRange(arrayList3);
		}
		// Removing from the highest index down keeps the recorded indices valid.
		for (int num = arrayList2.Count - 1; num >= 0; num--)
		{
			A_0.RemoveAt((int)arrayList2[num]);
		}
		A_0.AddRange(arrayList);
	}

	/// <summary>
	/// Splits when the second column is more than 1.4 times as wide as the first (150 over 100
	/// gives 1.5), when the spacings differ by at least 1.5, or when the captions differ.
	/// </summary>
	private static bool IsSplittablePair(ElementList2 A_0)
	{
		RectangleF second = A_0.GetItemAt(1).Bounds();
		float width = second.Width;
		RectangleF first = A_0.GetItemAt(0).Bounds();
		bool result = width / first.Width > WidthRatioLimit;
		if (!result)
		{
			result |= Math.Abs(A_0.GetItemAt(0).Spacing() - A_0.GetItemAt(1).Spacing()) >= SpacingDifferenceLimit || A_0.GetItemAt(0).Caption() != A_0.GetItemAt(1).Caption();
		}
		return result;
	}

	private static ArrayList SplitByWidth(ElementList2 A_0)
	{
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		for (int i = 0; i < A_0.ColumnCount(); i++)
		{
			double width = A_0.GetItemAt(i).Bounds().Width;
			arrayList2.Add(width / A_0.Bounds().Width);
		}
		float indent = A_0.GetItemAt(0).Bounds().Left - A_0.Bounds().Left;
		arrayList2[0] = (double)arrayList2[0] + indent / A_0.Bounds().Width;
		double peak;
		double spread;
		double share = RatioStatistics.Analyze(arrayList2, out peak, out spread);
		// A share above 0.65 peels off only the first column and sends the rest back through
		// SplitWideRows.
		if (share > DominantRatioLimit)
		{
			ElementList2 head = new ElementList2();
			ElementArranger.TransferAt(A_0, 0, head);
			arrayList.Add(head);
			A_0.Reflow();
			ArrayList rest = new ArrayList(1);
			rest.Add(A_0);
			SplitWideRows(rest);
			arrayList.AddRange(rest);
			return arrayList;
		}
		// Each column narrower than peak/1.4 closes a part holding it and every column not yet
		// taken before it. A peak of 0.5 gives about 0.357, so a 0.3 column ends a part.
		double threshold = peak / WidthRatioLimit;
		int start = 0;
		for (int n = 0; n < A_0.ColumnCount(); n++)
		{
			if ((double)arrayList2[n] < threshold)
			{
				ElementList2 part = new ElementList2();
				for (int p = start; p < n + 1; p++)
				{
					ElementArranger.TransferAt(A_0, p, part);
				}
				start = n + 1;
				arrayList.Add(part);
			}
		}
		A_0.Reflow();
		if (A_0.ElementCount() != 0)
		{
			arrayList.Add(A_0);
		}
		return arrayList;
	}

	/// <summary>
	/// Clusters columns A_1 through A_2, both ends inclusive. Ranges of at most two columns become
	/// one list.
	/// </summary>
	private static ArrayList SplitAtSmallestGap(ElementList2 A_0, int A_1, int A_2)
	{
		ArrayList arrayList = new ArrayList();
		if (A_2 - A_1 > 1)
		{
			ArrayList gaps = A_0.GetGapRange(A_1, A_2 + 1);
			int minIndex;
			// With gaps 5, 2, 2.2, 9 over columns 0–4, spacing 10 and no TextRun: gap 2 pairs
			// columns 1 and 2. Gap 2.2 is within 1.5, so column 3 joins, and gaps 5 and 9 stop
			// growth, leaving columns 0 and 4.
			double minGap = ListStatistics.MinWithIndex(gaps, out minIndex);
			ElementList2 group = new ElementList2();
			ElementArranger.TransferAt(A_0, A_1 + minIndex, group);
			ElementArranger.TransferAt(A_0, A_1 + minIndex + 1, group);
			arrayList.Add(group);
			double spacing = group.Spacing();
			int upReach = 0;
			int downReach = 0;
			for (int direction = 0; direction < 2; direction++)
			{
				int step = 1;
				while (true)
				{
					int index = direction == 0 ? A_1 + minIndex - step : A_1 + minIndex + step;
					if (!(index >= A_1 && index < A_2))
					{
						break;
					}
					if (direction == 0)
					{
						upReach = step;
					}
					else
					{
						downReach = step;
					}
					// A TextRun in the neighbour or at the start of the range keeps the cluster
					// growing even across an unequal gap.
					if (!LayoutGeometry.IsNearlyEqualWithinDouble((double)gaps[index - A_1], minGap, GapTolerance * spacing)
						&& !(A_0.GetItemAt(index).GetItemAt(0) is TextRun)
						&& !(A_0.GetItemAt(A_1).GetItemAt(0) is TextRun))
					{
						break;
					}
					ElementArranger.TransferAt(A_0, index + direction, group);
					step++;
				}
			}
			// The reach counts the column that stopped growth, so that column ends the upper
			// range. When it is A_1, it is left for BuildSegments.
			int upper = A_1 + minIndex - upReach;
			if (upper > A_1)
			{
				arrayList.AddRange(SplitAtSmallestGap(A_0, A_1, upper));
			}
			int lower = A_1 + minIndex + downReach + 1;
			if (lower < A_2)
			{
				arrayList.AddRange(SplitAtSmallestGap(A_0, lower, A_2));
			}
		}
		else
		{
			ElementList2 rest = new ElementList2();
			ElementArranger.TransferAt(A_0, A_1, rest);
			if (A_2 - A_1 == 1)
			{
				ElementArranger.TransferAt(A_0, A_2, rest);
			}
			arrayList.Add(rest);
		}
		return arrayList;
	}
}
