/*
 * Keeps an ordered list of line segments, tracks the lowest and highest hjk() values added, and
 * can forward each new segment to an EdgeSink. Merge and Simplify first call SortVertical or
 * SortHorizontal, which reorient and order the list. Merge then joins runs of nearly collinear
 * neighbours when the gap between them is smaller than twice a width taken from a crossing chain.
 * Simplify repeatedly fuses adjacent overlapping segments until a pass changes nothing.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class SegmentChain : DrawableBase
{
	internal SegmentChain()
	{
		// The extremes are inverted so that the first AddSegment sets both the minimum and maximum
		// to its own hjk().
		acty = -32768;
		actz = 32767;
		acua = new ArrayList();
	}

	internal SegmentChain(EdgeSink sink)
	{
		acty = -32768;
		actz = 32767;
		acua = new ArrayList();
		// Segments are forwarded to the sink only when this constructor sets the flag.
		actx = sink;
		actw = true;
	}

	internal LineSegment this[int index]
	{
		get
		{
			return (LineSegment)acua[index];
		}
		set
		{
			// Only an index past the end gets this custom error; a negative index is left for
			// ArrayList to reject.
			if (index >= SegmentCount)
			{
				throw new ArgumentException(PdfNamedAction.b("뗾\uefee\udf69\ua463擸綺\ue481츏揺䅠糪䲲觰", 15));
			}
			acua[index] = value;
		}
	}

	internal int SegmentCount
	{
		get
		{
			return acua.Count;
		}
	}

	internal void Merge(bool horizontal, SegmentChain crossing)
	{
		SortWith(horizontal, crossing);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		// Walks runs of neighbours whose xan() cross-axis coordinate differs by less than 3. For
		// example, Y values 10, 11.5 and 20 give the group {0, 1}, and 20 ends the run.
		int num = 1;
		while (num < SegmentCount)
		{
			group.Clear();
			while (true)
			{
				LineSegment previous = this[num - 1];
				LineSegment current = this[num];
				bool aligned;
				if (horizontal)
				{
					aligned = Math.Abs(previous.xan().Y - current.xan().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.xan().X - current.xan().X) < 3f;
				}
				if (!aligned)
				{
					break;
				}
				if (!group.Contains(num - 1))
				{
					group.Add(num - 1);
				}
				if (!group.Contains(num))
				{
					group.Add(num);
				}
				num++;
				if (num == SegmentCount)
				{
					break;
				}
			}
			MergeGroup(horizontal, this, crossing, group, removed);
			num++;
		}
		// Indices are removed only after all groups are merged, so the positions recorded in
		// MergeGroup stay valid while merging.
		removed.Sort(NumericHelper.hko());
		for (int i = 0; i < removed.Count; i++)
		{
			acua.RemoveAt((int)removed[i]);
		}
	}

	private void MergeGroup(bool horizontal, SegmentChain target, SegmentChain crossing, ArrayList indices, ArrayList removed)
	{
		float[] array = new float[indices.Count];
		if (horizontal)
		{
			for (int i = 0; i < indices.Count; i++)
			{
				array[i] = target[(int)indices[i]].xat().X;
			}
		}
		else
		{
			for (int j = 0; j < indices.Count; j++)
			{
				array[j] = target[(int)indices[j]].xas().Y;
			}
		}
		// The group is visited in the order given by the start coordinates along the line, so each
		// compared pair is consecutive along the axis.
		int[] order = NumericHelper.hko(array);
		for (int k = 1; k < indices.Count; k++)
		{
			LineSegment first = target[(int)indices[order[k - 1]]];
			LineSegment second = target[(int)indices[order[k]]];
			float gap;
			if (horizontal)
			{
				gap = Math.Min(Math.Abs(first.xan().X - second.xan().X), Math.Abs(first.xap().X - second.xan().X));
			}
			else
			{
				gap = Math.Min(Math.Abs(first.xan().Y - second.xan().Y), Math.Abs(first.xap().Y - second.xan().Y));
			}
			// The combined segment replaces the later one and the earlier one is queued for
			// removal. The next pair then reads the combined segment back as first, so a whole run
			// can fold into one.
			if (NumericHelper.hko(first.xao(), second.xao()) && gap < 2f * CrossingWidth(horizontal, first, second, crossing))
			{
				target[(int)indices[order[k]]] = LineSegment.__n5feceb66ffc86f38d952786c(second, first);
				removed.Add((int)indices[order[k - 1]]);
			}
		}
	}

	private void SortWith(bool horizontal, SegmentChain crossing)
	{
		if (horizontal)
		{
			SortVertical();
			crossing.SortHorizontal();
		}
		else
		{
			SortHorizontal();
			crossing.SortVertical();
		}
	}

	private float CrossingWidth(bool horizontal, LineSegment first, LineSegment second, SegmentChain crossing)
	{
		float result = 0f;
		if (horizontal)
		{
			for (int i = 0; i < crossing.SegmentCount; i++)
			{
				LineSegment segment = crossing[i];
				// Only the first crossing segment that lies between the pair, widened by its own
				// xai(), contributes. If none qualifies, the result is just the two segments'
				// xai() sum, for example 0.5 + 0.5 = 1.
				if (segment.xan().X <= second.xat().X + segment.xai() && segment.xan().X >= first.xau().X - segment.xai())
				{
					result = segment.xai();
					break;
				}
			}
		}
		else
		{
			for (int j = 0; j < crossing.SegmentCount; j++)
			{
				LineSegment segment = crossing[j];
				if (segment.xan().Y <= first.xam().Y + segment.xai() && segment.xan().Y >= second.xas().Y - segment.xai())
				{
					result = segment.xai();
					break;
				}
			}
		}
		return result + first.xai() + second.xai();
	}

	internal void Simplify(bool horizontal)
	{
		if (horizontal)
		{
			SortVertical();
		}
		else
		{
			SortHorizontal();
		}
		bool changed;
		do
		{
			ArrayList removed = new ArrayList();
			changed = false;
			// The loop runs from the end, so removed indices are recorded in descending order.
			// That lets RemoveAt run below without shifting indices that are still pending.
			for (int num = SegmentCount - 1; num >= 1; num--)
			{
				bool found = false;
				LineSegment upper = this[num];
				LineSegment lower = this[num - 1];
				LineSegment joined = null;
				float shift = 0f;
				if (Overlaps(horizontal, upper, lower, upper.xai() + lower.xai()) && NumericHelper.hko(upper.xao(), lower.xao()))
				{
					if (horizontal)
					{
						// Example for this branch: lower Y is 10, upper Y is 11 and both xai() are
						// 2. The difference of 1 is within (2 + 2) / 2, so the joined line sits at
						// Y 10.5 and receives 2 + 1 = 3 through the call below.
						if (upper.xan().Y - lower.xan().Y <= (upper.xai() + lower.xai()) / 2f)
						{
							found = true;
							shift = upper.xan().Y - lower.xan().Y;
							float y = lower.xan().Y + shift / 2f;
							PointF start = new PointF(Math.Min(upper.xat().X, lower.xat().X), y);
							PointF end = new PointF(Math.Max(upper.xau().X, lower.xau().X), y);
							joined = new LineSegment(start, end);
						}
					}
					else if (upper.xan().X - lower.xan().X <= (upper.xai() + lower.xai()) / 2f)
					{
						found = true;
						// Unlike the horizontal branch, shift is already halved here, so the value
						// passed below adds only half the offset.
						shift = (upper.xan().X - lower.xan().X) / 2f;
						float x = lower.xan().X + shift;
						PointF start = new PointF(x, Math.Min(upper.xas().Y, lower.xas().Y));
						PointF end = new PointF(x, Math.Max(upper.xam().Y, lower.xam().Y));
						joined = new LineSegment(start, end);
					}
				}
				if (found)
				{
					removed.Add(num);
					joined.__n5feceb66ffc86f38d952786c((upper.xai() + lower.xai()) / 2f + shift);
					joined.hjl(Math.Min(upper.hjk(), lower.hjk()));
					joined.__n5feceb66ffc86f38d952786c(upper.xao());
					// The joined segment overwrites the lower slot, so the next iteration compares
					// it with the segment below and can keep fusing within the same pass.
					this[num - 1] = joined;
					changed = true;
				}
			}
			for (int i = 0; i < removed.Count; i++)
			{
				acua.RemoveAt((int)removed[i]);
			}
		}
		while (changed);
	}

	private static bool Overlaps(bool horizontal, LineSegment reference, LineSegment candidate, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (horizontal)
		{
			low = reference.xat().X - tolerance;
			high = reference.xau().X + tolerance;
			start = candidate.xat().X;
			end = candidate.xau().X;
		}
		else
		{
			low = reference.xas().Y - tolerance;
			high = reference.xam().Y + tolerance;
			start = candidate.xas().Y;
			end = candidate.xam().Y;
		}
		// The candidate counts as overlapping only if one of its endpoints falls inside the
		// widened reference range. A candidate extending past both ends returns false.
		if (start >= low && start <= high)
		{
			return true;
		}
		if (end >= low)
		{
			return end <= high;
		}
		return false;
	}

	internal override void DrawLabels(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < SegmentCount; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			graphics.DrawString(i.ToString(), new Font(PdfNamedAction.b("뭾\uefee\udf69\ua463擸綺偼慼圾摼\ue694ᘠﴢ璤擦欨詪ᜬ斮㼰筲ﴴ꼶亸끺擼", 2), 3f), new SolidBrush(Color.Black), this[i].xat().X - offset.X, this[i].xas().Y - offset.Y);
		}
	}

	internal void SortHorizontal()
	{
		for (int i = 0; i < SegmentCount; i++)
		{
			// Calls xal() on each segment whose xan() point lies to the right of xap(), or at the
			// same X but lower in Y, before sorting with the comparer.
			if (this[i].xan().X > this[i].xap().X)
			{
				this[i].xal();
			}
			else if (this[i].xan().X == this[i].xap().X && this[i].xan().Y > this[i].xap().Y)
			{
				this[i].xal();
			}
		}
		acua.Sort(LineSegment.xaj());
	}

	internal void SortVertical()
	{
		for (int i = 0; i < SegmentCount; i++)
		{
			if (this[i].xan().Y > this[i].xap().Y)
			{
				this[i].xal();
			}
			else if (this[i].xan().Y == this[i].xap().Y && this[i].xan().X > this[i].xap().X)
			{
				this[i].xal();
			}
		}
		acua.Sort(LineSegment.__n5feceb66ffc86f38d952786c());
	}

	internal void AddSegment(LineSegment segment)
	{
		// Duplicates are judged by LineSegment.xai. A rejected segment changes neither the bounds
		// nor the sink.
		if (!ContainsSegment(segment))
		{
			acua.Add(segment);
			actz = Math.Min(actz, segment.hjk());
			acty = Math.Max(acty, segment.hjk());
			if (actw)
			{
				actx.__n5feceb66ffc86f38d952786c(segment);
			}
		}
	}

	internal bool ContainsSegment(LineSegment segment)
	{
		for (int i = 0; i < SegmentCount; i++)
		{
			if (LineSegment.xai(this[i], segment))
			{
				return true;
			}
		}
		return false;
	}

	internal bool RemoveSegment(LineSegment segment)
	{
		bool result = false;
		// Iterates backwards so RemoveAt does not skip the element after a removed one. Every
		// matching entry is removed, not just the first.
		for (int num = SegmentCount - 1; num >= 0; num--)
		{
			if (LineSegment.xai(this[num], segment))
			{
				acua.RemoveAt(num);
				result = true;
			}
		}
		return result;
	}

	internal bool RemoveAllFrom(SegmentChain other)
	{
		bool result = false;
		int num = 0;
		while (num < other.SegmentCount)
		{
			// The result is true if at least one segment from the other chain was removed.
			result |= RemoveSegment(other[num]);
			num++;
		}
		return result;
	}
}
