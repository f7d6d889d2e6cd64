/*
 * Holds a list of line segments, forwarding each newly added one to an optional ElementSequence,
 * and tidies them into longer lines. BuildSegments repeatedly fuses neighbouring parallel segments
 * that overlap and lie within their combined thickness. ArrangeItems groups segments whose start
 * points are close across the axis and joins their gaps, allowing more room where a segment from a
 * second, crossing collection passes between them. Both first put the segments in a fixed endpoint
 * orientation and sorted order, because the later steps compare adjacent list entries and index
 * positions.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;

internal class ContentWriter2 : RenderableBase
{
	internal ContentWriter2()
	{
		// Inverted sentinels: the first AddSegment sets both bounds to that segment's Position.
		maxCoord = -32768;
		minCoord = 32767;
		segments = new ArrayList();
	}

	internal ContentWriter2(ElementSequence sequence)
	{
		maxCoord = -32768;
		minCoord = 32767;
		segments = new ArrayList();
		// Only this constructor enables forwarding, so AddSegment copies segments into target only
		// for instances built with a sequence.
		target = sequence;
		isForwarding = true;
	}

	internal LineSegment2 this[int index]
	{
		get
		{
			return (LineSegment2)segments[index];
		}
		// The setter only replaces existing entries and cannot append; an index at or past
		// ItemCount throws.
		set
		{
			if (index < ItemCount)
			{
				segments[index] = value;
				return;
			}
			throw new ArgumentException(PdfNamedAction.b("", 2));
		}
	}

	internal void ArrangeItems(bool horizontal, ContentWriter2 crossing)
	{
		// Sorting both collections here lets the grouping below rely on list order and lets
		// GapAllowance scan the crossing list.
		SortPair(horizontal, crossing);
		ArrayList list = new ArrayList();
		ArrayList list2 = new ArrayList();
		for (int i = 1; i < ItemCount; i++)
		{
			list.Clear();
			// Extends the group while each start point is under 3 units from the previous one
			// across the axis; on the first larger step, i moves past that entry to start the next
			// group, which may be empty.
			while (i < ItemCount)
			{
				PointF pF = this[i - 1].Start();
				PointF pF2 = this[i].Start();
				float distance = horizontal ? Math.Abs(pF.Y - pF2.Y) : Math.Abs(pF.X - pF2.X);
				if (!(distance < 3f))
				{
					break;
				}
				if (!list.Contains(i - 1))
				{
					list.Add(i - 1);
				}
				if (!list.Contains(i))
				{
					list.Add(i);
				}
				i++;
			}
			MergeGroup(horizontal, this, crossing, list, list2);
		}
		// Indices are removed from highest to lowest so each RemoveAt leaves the indices still
		// pending unchanged.
		list2.Sort(FormatValues.DescendingComparer());
		for (int j = 0; j < list2.Count; j++)
		{
			segments.RemoveAt((int)list2[j]);
		}
	}

	private void MergeGroup(bool horizontal, ContentWriter2 lines, ContentWriter2 crossing, ArrayList group, ArrayList removed)
	{
		float[] array = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; i++)
			{
				array[i] = lines[(int)group[i]].MinXPoint().X;
			}
		}
		else
		{
			for (int i = 0; i < group.Count; i++)
			{
				array[i] = lines[(int)group[i]].MinYPoint().Y;
			}
		}
		// The members are visited in the order given by SortedIndices over their leftmost X or
		// lowest Y.
		int[] array2 = FormatValues.SortedIndices(array);
		for (int i = 1; i < group.Count; i++)
		{
			LineSegment2 testLine = lines[(int)group[array2[i - 1]]];
			LineSegment2 testLine2 = lines[(int)group[array2[i]]];
			float gap;
			if (horizontal)
			{
				gap = Math.Min(Math.Abs(testLine.Start().X - testLine2.Start().X), Math.Abs(testLine.End().X - testLine2.Start().X));
			}
			else
			{
				gap = Math.Min(Math.Abs(testLine.Start().Y - testLine2.Start().Y), Math.Abs(testLine.End().Y - testLine2.Start().Y));
			}
			if (!FormatValues.SameColor(testLine.Color(), testLine2.Color()) || !(gap < 2f * GapAllowance(horizontal, testLine, testLine2, crossing)))
			{
				continue;
			}
			// The merged line replaces the later member, so the next pair compares against it and
			// a run of close pieces collapses into one line; the earlier member is queued for
			// removal.
			lines[(int)group[array2[i]]] = LineSegment2.Merge(testLine2, testLine);
			removed.Add((int)group[array2[i - 1]]);
		}
	}

	private void SortPair(bool horizontal, ContentWriter2 crossing)
	{
		if (horizontal)
		{
			SortByX();
			crossing.SortByY();
		}
		else
		{
			SortByY();
			crossing.SortByX();
		}
	}

	/// <summary>
	/// Returns both thicknesses plus the thickness of the first crossing segment whose start lies
	/// between the two lines, widened by that thickness. Example: thicknesses 1 and 1 with a 0.5
	/// crossing give 2.5, so MergeGroup joins gaps under 5.
	/// </summary>
	private float GapAllowance(bool horizontal, LineSegment2 first, LineSegment2 second, ContentWriter2 crossing)
	{
		float result = 0f;
		if (horizontal)
		{
			for (int i = 0; i < crossing.ItemCount; i++)
			{
				LineSegment2 segment = crossing[i];
				PointF pF = segment.Start();
				if (!(pF.X <= second.MinXPoint().X + segment.Thickness()))
				{
					continue;
				}
				if (!(pF.X >= first.MaxXPoint().X - segment.Thickness()))
				{
					continue;
				}
				result = segment.Thickness();
				break;
			}
		}
		else
		{
			for (int j = 0; j < crossing.ItemCount; j++)
			{
				LineSegment2 segment = crossing[j];
				PointF pF = segment.Start();
				if (!(pF.Y <= first.MaxYPoint().Y + segment.Thickness()))
				{
					continue;
				}
				if (!(pF.Y >= second.MinYPoint().Y - segment.Thickness()))
				{
					continue;
				}
				result = segment.Thickness();
				break;
			}
		}
		return result + first.Thickness() + second.Thickness();
	}

	internal void BuildSegments(bool horizontal)
	{
		if (horizontal)
		{
			SortByX();
		}
		else
		{
			SortByY();
		}
		bool merged;
		// Passes repeat until one makes no merge, since a fused line may then reach another
		// neighbour.
		do
		{
			ArrayList list = new ArrayList();
			merged = false;
			for (int num = ItemCount - 1; num >= 1; num--)
			{
				bool flag = false;
				LineSegment2 testLine = this[num];
				LineSegment2 previous = this[num - 1];
				LineSegment2 combined = null;
				float num2 = 0f;
				if (Overlaps(horizontal, testLine, previous, testLine.Thickness() + previous.Thickness()) && FormatValues.SameColor(testLine.Color(), previous.Color()))
				{
					if (horizontal)
					{
						// The offset is signed, so only a current line up to half the summed
						// thickness beyond its predecessor qualifies. Example: thicknesses 2 and 2
						// at Y 10 and 11.5 give 1.5 ≤ 2, a combined line at Y 10.75 and thickness
						// 2 + 1.5 = 3.5.
						if (testLine.Start().Y - previous.Start().Y <= (testLine.Thickness() + previous.Thickness()) / 2f)
						{
							flag = true;
							num2 = testLine.Start().Y - previous.Start().Y;
							float y = previous.Start().Y + num2 / 2f;
							combined = new LineSegment2(new PointF(Math.Min(testLine.MinXPoint().X, previous.MinXPoint().X), y), new PointF(Math.Max(testLine.MaxXPoint().X, previous.MaxXPoint().X), y));
						}
					}
					else if (testLine.Start().X - previous.Start().X <= (testLine.Thickness() + previous.Thickness()) / 2f)
					{
						flag = true;
						num2 = (testLine.Start().X - previous.Start().X) / 2f;
						float x = previous.Start().X + num2;
						combined = new LineSegment2(new PointF(x, Math.Min(testLine.MinYPoint().Y, previous.MinYPoint().Y)), new PointF(x, Math.Max(testLine.MaxYPoint().Y, previous.MaxYPoint().Y)));
					}
				}
				if (flag)
				{
					list.Add(num);
					combined.SetThickness((testLine.Thickness() + previous.Thickness()) / 2f + num2);
					combined.SetPosition(Math.Min(testLine.Position(), previous.Position()));
					combined.SetColor(testLine.Color());
					// Writing the result into num-1 makes it the current line on the next step, so
					// chains fuse in one pass; num is collected in descending order, so the
					// removals below do not shift each other.
					this[num - 1] = combined;
					merged = true;
				}
			}
			for (int i = 0; i < list.Count; i++)
			{
				segments.RemoveAt((int)list[i]);
			}
		}
		while (merged);
	}

	/// <summary>
	/// True when either end of second falls inside first's extent widened by tolerance on both
	/// sides.
	/// </summary>
	private static bool Overlaps(bool horizontal, LineSegment2 first, LineSegment2 second, float tolerance)
	{
		float num;
		float num2;
		float num3;
		float num4;
		if (horizontal)
		{
			num = first.MinXPoint().X - tolerance;
			num2 = first.MaxXPoint().X + tolerance;
			num3 = second.MinXPoint().X;
			num4 = second.MaxXPoint().X;
		}
		else
		{
			num = first.MinYPoint().Y - tolerance;
			num2 = first.MaxYPoint().Y + tolerance;
			num3 = second.MinYPoint().Y;
			num4 = second.MaxYPoint().Y;
		}
		if (num3 >= num && num3 <= num2)
		{
			return true;
		}
		if (num4 >= num)
		{
			return num4 <= num2;
		}
		return false;
	}

	internal override void Draw(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < ItemCount; i++)
		{
			this[i].Draw(graphics, offset);
			// Labels each segment with its list index at its minimum corner, shifted by the
			// offset.
			graphics.DrawString(string.Concat(i), new Font(PdfNamedAction.b("", 7), 3f), new SolidBrush(Color.Black), this[i].MinXPoint().X - offset.X, this[i].MinYPoint().Y - offset.Y);
		}
	}

	internal void SortByY()
	{
		// Normalizes endpoints so Start has the smaller X, or the smaller Y when both X values are
		// equal, before sorting.
		for (int i = 0; i < ItemCount; i++)
		{
			PointF pF = this[i].Start();
			if (pF.X > this[i].End().X)
			{
				this[i].SwapEndpoints();
				continue;
			}
			PointF pF2 = this[i].Start();
			if (pF2.X != this[i].End().X)
			{
				continue;
			}
			PointF pF3 = this[i].Start();
			if (pF3.Y > this[i].End().Y)
			{
				this[i].SwapEndpoints();
			}
		}
		segments.Sort(LineSegment2.YComparer());
	}

	internal void SortByX()
	{
		// Normalizes endpoints so Start has the smaller Y, or the smaller X when both Y values are
		// equal, before sorting.
		for (int i = 0; i < ItemCount; i++)
		{
			PointF pF = this[i].Start();
			if (pF.Y > this[i].End().Y)
			{
				this[i].SwapEndpoints();
				continue;
			}
			PointF pF2 = this[i].Start();
			if (pF2.Y != this[i].End().Y)
			{
				continue;
			}
			PointF pF3 = this[i].Start();
			if (pF3.X > this[i].End().X)
			{
				this[i].SwapEndpoints();
			}
		}
		segments.Sort(LineSegment2.XComparer());
	}

	internal void AddSegment(LineSegment2 segment)
	{
		// Segments equal to one already held by AreEqual are ignored, leaving list, bounds and
		// target unchanged.
		if (ContainsSegment(segment))
		{
			return;
		}
		segments.Add(segment);
		minCoord = Math.Min(minCoord, segment.Position());
		maxCoord = Math.Max(maxCoord, segment.Position());
		if (isForwarding)
		{
			target.Add(segment);
		}
	}

	internal bool ContainsSegment(LineSegment2 segment)
	{
		for (int i = 0; i < ItemCount; i++)
		{
			if (LineSegment2.AreEqual(this[i], segment))
			{
				return true;
			}
		}
		return false;
	}

	internal bool RemoveSegment(LineSegment2 segment)
	{
		// Removes only the last equal entry found and leaves minCoord and maxCoord as they were.
		for (int num = ItemCount - 1; num >= 0; num--)
		{
			if (LineSegment2.AreEqual(this[num], segment))
			{
				segments.RemoveAt(num);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes from this collection every segment equal to one in other and reports whether any
	/// were removed.
	/// </summary>
	internal bool HasOverlapWith(ContentWriter2 other)
	{
		bool result = false;
		for (int i = 0; i < other.ItemCount; i++)
		{
			result |= RemoveSegment(other[i]);
		}
		return result;
	}

	internal int ItemCount
	{
		get
		{
			return segments.Count;
		}
	}
}
