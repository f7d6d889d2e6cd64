/*
 * Keeps a list of line segments, the minimum and maximum level among those added, and optionally a
 * Graph that receives each new segment. Layout and AlignBoxes simplify the list in place by
 * merging segments of equal colour. Both first sort the list along one axis, then combine
 * neighbours that overlap or nearly touch. AlignBoxes also reads a second path as a reference, and
 * the widths of that path's lines widen the gap it will bridge. SortByX and SortByY orient each
 * segment's ends before sorting, so the comparisons on start points depend on them running first.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class NodePath : GraphicElement
{
	internal NodePath()
	{
		// The starting values are the reverse of the short range, so the first AddBox sets both
		// limits to that segment's level.
		this.maxLevel = -32768;
		this.minLevel = 32767;
		this.boxes = new ArrayList();
	}

	internal NodePath(Graph graph)
	{
		this.maxLevel = -32768;
		this.minLevel = 32767;
		this.boxes = new ArrayList();
		this.graph = graph;
		this.hasGraph = true;
	}

	internal LineSegment2 this[int index]
	{
		get
		{
			return (LineSegment2)this.boxes[index];
		}
		set
		{
			// The setter only replaces an existing entry and never appends; an index at or past
			// the count throws ArgumentException.
			if (index < this.BoxCount())
			{
				this.boxes[index] = value;
				return;
			}
			throw new ArgumentException(PdfNamedAction.b("?=<9\u00136\u00126𑇝3\u2033-?;5<\b0𑇒+\u2014>\b:9=\u0013?\u0013%𑇬(\u0016%\n?\r𑇆<\t\r9<だ~┍|ぎ〫~ﮩ0𐌍さ〺~〟イ㘀тⲁ㐰тⲁ㐰т߃т䜀тⲁ㐰т代т⬠тⲁ㐰т߃тⲁ㐰т⤀тテلⲁ㐰т߃т䜀тⲁ㐰т߃т߃", 16));
		}
	}

	internal void AlignBoxes(bool horizontal, NodePath reference)
	{
		// The start-point comparisons below rely on this sort placing segments of the same row or
		// column next to each other.
		this.SortForAlignment(horizontal, reference);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		int index = 1;
		while (index < this.BoxCount())
		{
			group.Clear();
			// Grows the group while each consecutive pair's start points lie within 3 units on the
			// cross axis. The group holds list positions, not segments.
			while (true)
			{
				LineSegment2 previous = this[index - 1];
				LineSegment2 current = this[index];
				bool aligned;
				if (horizontal)
				{
					aligned = Math.Abs(previous.StartPoint().Y - current.StartPoint().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.StartPoint().X - current.StartPoint().X) < 3f;
				}
				if (!aligned)
				{
					break;
				}
				if (!group.Contains(index - 1))
				{
					group.Add(index - 1);
				}
				if (!group.Contains(index))
				{
					group.Add(index);
				}
				index++;
				if (index == this.BoxCount())
				{
					break;
				}
			}
			this.MergeGroup(horizontal, this, reference, group, removed);
			// After a break at an unaligned pair, this step makes the next comparison start with
			// that pair's second segment. After reaching the end, it ends the outer loop.
			index++;
		}
		// Removal waits until every group is merged, because removing earlier would shift the
		// positions stored in later groups.
		removed.Sort(ArrayUtil.IndexComparer());
		for (int i = 0; i < removed.Count; i++)
		{
			this.boxes.RemoveAt((int)removed[i]);
		}
	}

	private void MergeGroup(bool horizontal, NodePath target, NodePath reference, ArrayList group, ArrayList removed)
	{
		float[] positions = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].LeftPoint().X;
			}
		}
		else
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = target[(int)group[i]].TopPoint().Y;
			}
		}
		// Walks the group in order of left X or top Y, so each segment is compared with its
		// nearest predecessor along the line.
		int[] order = ArrayUtil.SortIndices(positions);
		for (int i = 1; i < group.Count; i++)
		{
			LineSegment2 previous = target[(int)group[order[i - 1]]];
			LineSegment2 current = target[(int)group[order[i]]];
			float distance;
			if (horizontal)
			{
				// The gap is measured from the current start to whichever end of the previous
				// segment is closer.
				distance = Math.Min(Math.Abs(previous.StartPoint().X - current.StartPoint().X), Math.Abs(previous.EndPoint().X - current.StartPoint().X));
			}
			else
			{
				distance = Math.Min(Math.Abs(previous.StartPoint().Y - current.StartPoint().Y), Math.Abs(previous.EndPoint().Y - current.StartPoint().Y));
			}
			bool merge;
			if (!ArrayUtil.AreEqual(previous.LineColor(), current.LineColor()))
			{
				merge = false;
			}
			else
			{
				// For example, a crossing reference line of width 1 and two segments of width 0.5
				// give a tolerance of 2, so gaps under 4 are merged.
				merge = distance < 2f * this.GetGapTolerance(horizontal, previous, current, reference);
			}
			if (merge)
			{
				// The merged segment replaces the current entry and the previous one is marked for
				// removal. The next pair therefore compares against the grown segment, which lets
				// a run of segments collapse into one.
				target[(int)group[order[i]]] = LineSegment2.Merge(current, previous);
				removed.Add((int)group[order[i - 1]]);
			}
		}
	}

	private void SortForAlignment(bool horizontal, NodePath reference)
	{
		if (horizontal)
		{
			this.SortByX();
			reference.SortByY();
			return;
		}
		this.SortByY();
		reference.SortByX();
	}

	/// <summary>
	/// Searches the reference lines for the first one whose start lies in the gap between the two
	/// segments, with the gap widened by that line's own width. Returns that width plus both
	/// segment widths, or only the two segment widths when no such line exists.
	/// </summary>
	private float GetGapTolerance(bool horizontal, LineSegment2 first, LineSegment2 second, NodePath lines)
	{
		float width = 0f;
		if (horizontal)
		{
			for (int i = 0; i < lines.BoxCount(); i++)
			{
				LineSegment2 line = lines[i];
				if (line.StartPoint().X <= second.LeftPoint().X + line.LineWidth() && line.StartPoint().X >= first.RightPoint().X - line.LineWidth())
				{
					width = line.LineWidth();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < lines.BoxCount(); i++)
			{
				LineSegment2 line = lines[i];
				if (line.StartPoint().Y <= first.BottomPoint().Y + line.LineWidth() && line.StartPoint().Y >= second.TopPoint().Y - line.LineWidth())
				{
					width = line.LineWidth();
					break;
				}
			}
		}
		return width + first.LineWidth() + second.LineWidth();
	}

	internal int BoxCount()
	{
		return this.boxes.Count;
	}

	internal void Layout(bool horizontal)
	{
		if (horizontal)
		{
			this.SortByX();
		}
		else
		{
			this.SortByY();
		}
		bool merged;
		do
		{
			ArrayList removed = new ArrayList();
			merged = false;
			// Walks backwards so the merged result stored at index-1 becomes the current segment
			// on the next step. It also adds removed positions in descending order, so the
			// removals further down leave lower positions valid.
			for (int index = this.BoxCount() - 1; index >= 1; index--)
			{
				LineSegment2 current = this[index];
				LineSegment2 previous = this[index - 1];
				LineSegment2 combined = null;
				float offset = 0f;
				float halfWidth = (current.LineWidth() + previous.LineWidth()) / 2f;
				if (Overlaps(horizontal, current, previous, current.LineWidth() + previous.LineWidth()) && ArrayUtil.AreEqual(current.LineColor(), previous.LineColor()))
				{
					if (horizontal)
					{
						if (current.StartPoint().Y - previous.StartPoint().Y <= halfWidth)
						{
							// Horizontal case, for example: Y 10 and 11.5 with widths 2 and 2 give
							// offset 1.5 (within halfWidth 2), a centre at 10.75 and a combined
							// width of 3.5.
							offset = current.StartPoint().Y - previous.StartPoint().Y;
							float y = previous.StartPoint().Y + offset / 2f;
							PointF start = new PointF(Math.Min(current.LeftPoint().X, previous.LeftPoint().X), y);
							PointF end = new PointF(Math.Max(current.RightPoint().X, previous.RightPoint().X), y);
							combined = new LineSegment2(start, end);
						}
					}
					else if (current.StartPoint().X - previous.StartPoint().X <= halfWidth)
					{
						// Here offset already holds half the X difference, so the new line sits
						// midway and its width grows by that half.
						offset = (current.StartPoint().X - previous.StartPoint().X) / 2f;
						float x = previous.StartPoint().X + offset;
						PointF start = new PointF(x, Math.Min(current.TopPoint().Y, previous.TopPoint().Y));
						PointF end = new PointF(x, Math.Max(current.BottomPoint().Y, previous.BottomPoint().Y));
						combined = new LineSegment2(start, end);
					}
				}
				if (combined != null)
				{
					removed.Add(index);
					combined.SetLineWidth(halfWidth + offset);
					combined.SetLevel(Math.Min(current.Level(), previous.Level()));
					combined.SetLineColor(current.LineColor());
					this[index - 1] = combined;
					merged = true;
				}
			}
			for (int i = 0; i < removed.Count; i++)
			{
				this.boxes.RemoveAt((int)removed[i]);
			}
		}
		while (merged);
	}

	/// <summary>
	/// Returns true when either end of the second segment falls within the first segment's span on
	/// the axis, widened by the tolerance on both sides.
	/// </summary>
	private static bool Overlaps(bool horizontal, LineSegment2 first, LineSegment2 second, float tolerance)
	{
		float low;
		float high;
		float otherLow;
		float otherHigh;
		if (horizontal)
		{
			low = first.LeftPoint().X - tolerance;
			high = first.RightPoint().X + tolerance;
			otherLow = second.LeftPoint().X;
			otherHigh = second.RightPoint().X;
		}
		else
		{
			low = first.TopPoint().Y - tolerance;
			high = first.BottomPoint().Y + tolerance;
			otherLow = second.TopPoint().Y;
			otherHigh = second.BottomPoint().Y;
		}
		if (otherLow >= low && otherLow <= high)
		{
			return true;
		}
		if (!(otherHigh >= low))
		{
			return false;
		}
		return otherHigh <= high;
	}

	internal override void Draw(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < this.BoxCount(); i++)
		{
			this[i].Draw(graphics, offset);
			// Labels each segment with its list position at its left-top corner, shifted by the
			// same offset used for drawing.
			graphics.DrawString(i.ToString(), new Font(PdfNamedAction.b("ol}.llz~z5", 18), 3f), new SolidBrush(Color.Black), this[i].LeftPoint().X - offset.X, this[i].TopPoint().Y - offset.Y);
		}
	}

	internal void SortByY()
	{
		for (int i = 0; i < this.BoxCount(); i++)
		{
			// Makes the start the left end, or the top end for a vertical segment, before the Y
			// comparer sorts the list.
			if (this[i].StartPoint().X > this[i].EndPoint().X)
			{
				this[i].SwapEnds();
			}
			else if (this[i].StartPoint().X == this[i].EndPoint().X && this[i].StartPoint().Y > this[i].EndPoint().Y)
			{
				this[i].SwapEnds();
			}
		}
		this.boxes.Sort(LineSegment2.YComparer());
	}

	internal void SortByX()
	{
		for (int i = 0; i < this.BoxCount(); i++)
		{
			// Makes the start the upper end, or the left end for a horizontal segment, before the
			// X comparer sorts the list.
			if (this[i].StartPoint().Y > this[i].EndPoint().Y)
			{
				this[i].SwapEnds();
			}
			else if (this[i].StartPoint().Y == this[i].EndPoint().Y && this[i].StartPoint().X > this[i].EndPoint().X)
			{
				this[i].SwapEnds();
			}
		}
		this.boxes.Sort(LineSegment2.XComparer());
	}

	internal void AddBox(LineSegment2 box)
	{
		// A segment equal to one already held is ignored, so it neither changes the level range
		// nor reaches the graph.
		if (this.ContainsBox(box))
		{
			return;
		}
		this.boxes.Add(box);
		this.minLevel = Math.Min(this.minLevel, box.Level());
		this.maxLevel = Math.Max(this.maxLevel, box.Level());
		if (this.hasGraph)
		{
			this.graph.AddBox(box);
		}
	}

	internal bool ContainsBox(LineSegment2 box)
	{
		bool result = false;
		for (int i = 0; i < this.BoxCount(); i++)
		{
			if (LineSegment2.Equality(this[i], box))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal bool RemoveBox(LineSegment2 box)
	{
		bool result = false;
		// Removes only the last matching entry and returns whether one was found.
		for (int i = this.BoxCount() - 1; i >= 0; i--)
		{
			if (LineSegment2.Equality(this[i], box))
			{
				this.boxes.RemoveAt(i);
				result = true;
				break;
			}
		}
		return result;
	}

	internal bool RemoveGroup(NodePath other)
	{
		bool result = false;
		for (int i = 0; i < other.BoxCount(); i++)
		{
			// Returns true if at least one of the other path's segments was removed here.
			result |= this.RemoveBox(other[i]);
		}
		return result;
	}
}
