internal partial class SegmentArranger : ArrangerBase
{
	/// <summary>
	/// Extents start inverted, so the first Add replaces both with that segment's hnu whenever it
	/// lies within these bounds.
	/// </summary>
	internal SegmentArranger()
	{
		maxExtent = -32768;
		minExtent = 32767;
		items = new System.Collections.ArrayList();
	}

	/// <summary>
	/// Same start state as the parameterless constructor, but every segment accepted by Add is also
	/// forwarded to sink.
	/// </summary>
	internal SegmentArranger(SegmentSink sink)
	{
		maxExtent = -32768;
		minExtent = 32767;
		items = new System.Collections.ArrayList();
		this.sink = sink;
		hasSink = true;
	}

	internal TextSegment2 this[int index]
	{
		get
		{
			return (TextSegment2)items[index];
		}
		// The setter only replaces existing slots and never appends; an index at or past Count
		// throws ArgumentException, and a negative index falls through to ArrayList, which throws
		// its own out-of-range exception.
		set
		{
			if (index < Count)
			{
				items[index] = value;
				return;
			}
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\u0040\u0003w\u0001\u0016ṍ⾏㖑", 15));
		}
	}

	/// <summary>
	/// Sorts this list and crossing, walks runs of neighbours whose xpl coordinates on the cross
	/// axis differ by less than 3, and hands each run to MergeGroup; indices absorbed there are
	/// deleted at the end.
	/// </summary>
	internal void Arrange(bool horizontal, SegmentArranger crossing)
	{
		PrepareSort(horizontal, crossing);
		System.Collections.ArrayList group = new System.Collections.ArrayList();
		System.Collections.ArrayList removed = new System.Collections.ArrayList();
		// The inner loop advances i itself, so a run of aligned neighbours is gathered in one
		// outer iteration; for example, xpl Y values 10, 11 and 12.5 form a group of three
		// indices.
		for (int i = 1; i < Count; i++)
		{
			group.Clear();
			while (true)
			{
				TextSegment2 previous = this[i - 1];
				TextSegment2 current = this[i];
				bool aligned;
				if (horizontal)
				{
					System.Drawing.PointF pointF = previous.xpl();
					aligned = System.Math.Abs(pointF.Y - current.xpl().Y) < 3f;
				}
				else
				{
					System.Drawing.PointF pointF = previous.xpl();
					aligned = System.Math.Abs(pointF.X - current.xpl().X) < 3f;
				}
				if (!aligned)
				{
					break;
				}
				// Contains checks keep an index from entering the group twice as the pair window
				// slides forward.
				if (!group.Contains(i - 1))
				{
					group.Add(i - 1);
				}
				if (!group.Contains(i))
				{
					group.Add(i);
				}
				i++;
				if (i == Count)
				{
					break;
				}
			}
			// When the first pair is not aligned, the group is still empty, and MergeGroup then
			// has no pairs to test.
			MergeGroup(horizontal, this, crossing, group, removed);
		}
		// Indices are sorted with this comparer before any RemoveAt, because each removal shifts
		// every later element down by one.
		removed.Sort(SegmentComparers.hoy());
		for (int j = 0; j < removed.Count; j++)
		{
			items.RemoveAt((int)removed[j]);
		}
	}

	/// <summary>
	/// Orders the group by xpr X (or xpq Y) and merges consecutive pairs whose hoy test on xpm
	/// holds and whose gap is under twice GetTolerance. The merged segment replaces the later one,
	/// and the earlier index goes to removed. Because the result is stored at the later index, it
	/// becomes the previous segment of the next pair, so a chain can collapse into one.
	/// </summary>
	private void MergeGroup(bool horizontal, SegmentArranger source, SegmentArranger crossing, System.Collections.ArrayList group, System.Collections.ArrayList removed)
	{
		float[] array = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; i++)
			{
				array[i] = source[(int)group[i]].xpr().X;
			}
		}
		else
		{
			for (int j = 0; j < group.Count; j++)
			{
				array[j] = source[(int)group[j]].xpq().Y;
			}
		}
		// hoy returns positions into group, not list indices, hence the double lookup
		// group[order[k]].
		int[] order = SegmentComparers.hoy(array);
		for (int k = 1; k < group.Count; k++)
		{
			TextSegment2 previous = source[(int)group[order[k - 1]]];
			TextSegment2 current = source[(int)group[order[k]]];
			float distance;
			if (horizontal)
			{
				System.Drawing.PointF start = previous.xpl();
				System.Drawing.PointF end = previous.xpn();
				distance = System.Math.Min(System.Math.Abs(start.X - current.xpl().X), System.Math.Abs(end.X - current.xpl().X));
			}
			else
			{
				System.Drawing.PointF start = previous.xpl();
				System.Drawing.PointF end = previous.xpn();
				distance = System.Math.Min(System.Math.Abs(start.Y - current.xpl().Y), System.Math.Abs(end.Y - current.xpl().Y));
			}
			// Example: a crossing width of 1 and xpg values of 0.5 and 0.5 give a tolerance of 2,
			// so the distance must be below 4.
			if (SegmentComparers.hoy(previous.xpm(), current.xpm()) && distance < 2f * GetTolerance(horizontal, previous, current, crossing))
			{
				source[(int)group[order[k]]] = TextSegment2.__n5feceb66ffc86f38d952786c(current, previous);
				removed.Add((int)group[order[k - 1]]);
			}
		}
	}

	private void PrepareSort(bool horizontal, SegmentArranger crossing)
	{
		if (horizontal)
		{
			SortByY();
			crossing.SortByX();
		}
		else
		{
			SortByX();
			crossing.SortByY();
		}
	}

	/// <summary>
	/// Returns the xpg of the first crossing segment whose xpl falls within the span from first to
	/// second, widened by that segment's own xpg, plus the xpg of both segments. With no such
	/// segment the crossing term is 0. The first match depends on the order PrepareSort gave
	/// crossing.
	/// </summary>
	private float GetTolerance(bool horizontal, TextSegment2 first, TextSegment2 second, SegmentArranger crossing)
	{
		float width = 0f;
		if (horizontal)
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				TextSegment2 segment = crossing[i];
				System.Drawing.PointF pointF = segment.xpl();
				if (pointF.X <= second.xpr().X + segment.xpg() && pointF.X >= first.xps().X - segment.xpg())
				{
					width = segment.xpg();
					break;
				}
			}
		}
		else
		{
			for (int j = 0; j < crossing.Count; j++)
			{
				TextSegment2 segment = crossing[j];
				System.Drawing.PointF pointF = segment.xpl();
				if (pointF.Y <= first.xpk().Y + segment.xpg() && pointF.Y >= second.xpq().Y - segment.xpg())
				{
					width = segment.xpg();
					break;
				}
			}
		}
		return width + first.xpg() + second.xpg();
	}

	/// <summary>
	/// Repeats passes until one merges nothing. Each pass walks backwards, folding segment i into
	/// i-1 when they overlap along the axis, pass hoy on xpm, and lie no further apart than half
	/// their summed xpg.
	/// </summary>
	internal void Layout(bool horizontal)
	{
		if (horizontal)
		{
			SortByY();
		}
		else
		{
			SortByX();
		}
		bool changed;
		do
		{
			System.Collections.ArrayList removed = new System.Collections.ArrayList();
			changed = false;
			// Because i only decreases, removed holds descending indices, so the RemoveAt calls
			// below never shift an index still waiting to be removed. The merged segment sits at
			// i-1 and is compared with i-2 next, so chains merge within one pass.
			for (int i = Count - 1; i >= 1; i--)
			{
				bool merge = false;
				TextSegment2 current = this[i];
				TextSegment2 previous = this[i - 1];
				TextSegment2 merged = null;
				float gap = 0f;
				if (Overlaps(horizontal, current, previous, current.xpg() + previous.xpg()) && SegmentComparers.hoy(current.xpm(), previous.xpm()))
				{
					if (horizontal)
					{
						System.Drawing.PointF pointF = current.xpl();
						if (pointF.Y - previous.xpl().Y <= (current.xpg() + previous.xpg()) / 2f)
						{
							merge = true;
							// Example: Y values 10 and 11 with xpg 2 and 2 pass, since 1 ≤ 2. The
							// merged line lies at Y 10.5, and its xpg becomes 2 + 1 = 3.
							gap = current.xpl().Y - previous.xpl().Y;
							float y = previous.xpl().Y + gap / 2f;
							System.Drawing.PointF start = new System.Drawing.PointF(System.Math.Min(current.xpr().X, previous.xpr().X), y);
							merged = new TextSegment2(start, new System.Drawing.PointF(System.Math.Max(current.xps().X, previous.xps().X), y));
						}
					}
					else
					{
						System.Drawing.PointF pointF = current.xpl();
						if (pointF.X - previous.xpl().X <= (current.xpg() + previous.xpg()) / 2f)
						{
							merge = true;
							// Here gap is already halved, so the xpg set below adds half the X
							// difference, whereas the horizontal branch adds the full Y
							// difference.
							gap = (current.xpl().X - previous.xpl().X) / 2f;
							float x = previous.xpl().X + gap;
							System.Drawing.PointF start = new System.Drawing.PointF(x, System.Math.Min(current.xpq().Y, previous.xpq().Y));
							merged = new TextSegment2(start, new System.Drawing.PointF(x, System.Math.Max(current.xpk().Y, previous.xpk().Y)));
						}
					}
				}
				if (merge)
				{
					removed.Add(i);
					merged.__n5feceb66ffc86f38d952786c((current.xpg() + previous.xpg()) / 2f + gap);
					merged.hnv(System.Math.Min(current.hnu(), previous.hnu()));
					merged.__n5feceb66ffc86f38d952786c(current.xpm());
					this[i - 1] = merged;
					changed = true;
				}
			}
			for (int m = 0; m < removed.Count; m++)
			{
				items.RemoveAt((int)removed[m]);
			}
		}
		while (changed);
	}

	/// <summary>
	/// Only the two ends of second are tested against first's widened span, so a second segment
	/// that encloses that span without either end inside it returns false.
	/// </summary>
	private static bool Overlaps(bool horizontal, TextSegment2 first, TextSegment2 second, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (horizontal)
		{
			low = first.xpr().X - tolerance;
			high = first.xps().X + tolerance;
			start = second.xpr().X;
			end = second.xps().X;
		}
		else
		{
			low = first.xpq().Y - tolerance;
			high = first.xpk().Y + tolerance;
			start = second.xpq().Y;
			end = second.xpk().Y;
		}
		if (start >= low && start <= high)
		{
			return true;
		}
		return end >= low && end <= high;
	}

	/// <summary>
	/// Draws each segment, then writes its list index in 3-point text at its xpr X and xpq Y, both
	/// shifted by offset.
	/// </summary>
	internal override void Draw(System.Drawing.Graphics graphics, System.Drawing.PointF offset)
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			string text = i.ToString();
			System.Drawing.Font font = new System.Drawing.Font(LanvoDex.Actions.PdfNamedAction.b("\u0002ṻ㾍喏", 2), 3f);
			System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
			System.Drawing.PointF pointF = this[i].xpr();
			float x = pointF.X - offset.X;
			System.Drawing.PointF pointF2 = this[i].xpq();
			graphics.DrawString(text, font, brush, x, pointF2.Y - offset.Y);
		}
	}

	/// <summary>
	/// Calls xpj on every segment whose xpl lies after xpn by X, ties broken by Y, before sorting
	/// with the xph comparer. SortByY mirrors this with the axes swapped.
	/// </summary>
	internal void SortByX()
	{
		for (int i = 0; i < Count; i++)
		{
			System.Drawing.PointF pointF = this[i].xpl();
			if (pointF.X > this[i].xpn().X)
			{
				this[i].xpj();
			}
			else if (this[i].xpl().X == this[i].xpn().X)
			{
				System.Drawing.PointF pointF2 = this[i].xpl();
				if (pointF2.Y > this[i].xpn().Y)
				{
					this[i].xpj();
				}
			}
		}
		items.Sort(TextSegment2.xph());
	}

	internal void SortByY()
	{
		for (int i = 0; i < Count; i++)
		{
			System.Drawing.PointF pointF = this[i].xpl();
			if (pointF.Y > this[i].xpn().Y)
			{
				this[i].xpj();
			}
			else if (this[i].xpl().Y == this[i].xpn().Y)
			{
				System.Drawing.PointF pointF2 = this[i].xpl();
				if (pointF2.X > this[i].xpn().X)
				{
					this[i].xpj();
				}
			}
		}
		items.Sort(TextSegment2.__n5feceb66ffc86f38d952786c());
	}

	/// <summary>
	/// Duplicates, judged by TextSegment2.xpg, are ignored entirely: the extents are left as they
	/// are and the sink is not called.
	/// </summary>
	internal void Add(TextSegment2 segment)
	{
		if (!Contains(segment))
		{
			items.Add(segment);
			minExtent = System.Math.Min(minExtent, segment.hnu());
			maxExtent = System.Math.Max(maxExtent, segment.hnu());
			if (hasSink)
			{
				sink.__n5feceb66ffc86f38d952786c(segment);
			}
		}
	}

	internal bool Contains(TextSegment2 segment)
	{
		int i = 0;
		while (i < Count)
		{
			if (TextSegment2.xpg(this[i], segment))
			{
				return true;
			}
			i++;
		}
		return false;
	}

	/// <summary>
	/// Scans from the end, so only the last matching segment is removed.
	/// </summary>
	internal bool Remove(TextSegment2 segment)
	{
		int num = Count - 1;
		while (num >= 0)
		{
			if (TextSegment2.xpg(this[num], segment))
			{
				items.RemoveAt(num);
				return true;
			}
			num--;
		}
		return false;
	}

	/// <summary>
	/// Removes from this list each segment of other that has a match, and returns true if at least
	/// one was removed.
	/// </summary>
	internal bool ContainsAny(SegmentArranger other)
	{
		bool flag = false;
		for (int i = 0; i < other.Count; i++)
		{
			flag |= this.Remove(other[i]);
		}
		return flag;
	}

	internal int Count
	{
		get
		{
			return items.Count;
		}
	}
}
