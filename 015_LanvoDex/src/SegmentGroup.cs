/*
 * Holds a list of Bounds2 segments and collapses them along one axis chosen by a horizontal flag.
 * BuildLayers keeps fusing neighbours in the sorted list that overlap along the axis and lie
 * within half their summed pis() across it, replacing each pair with one line between them.
 * MergeSegments groups consecutive segments whose pix() coordinates differ by under 3 units, then
 * joins members of each group whose gap is under twice a spacing that partly comes from a second
 * group. Both methods sort first and remove entries only once indices are no longer needed.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SegmentGroup : SegmentBase
{
	/// <summary>
	/// ucs and uct start at opposite extremes, so the first AddSegment sets both to that segment's
	/// ejf().
	/// </summary>
	internal SegmentGroup()
	{
		ucs = -32768;
		uct = 32767;
		ucu = new ArrayList();
	}

	/// <summary>
	/// With ucq set, AddSegment also passes every segment it accepts to this layer.
	/// </summary>
	internal SegmentGroup(Layer layer)
	{
		ucs = -32768;
		uct = 32767;
		ucu = new ArrayList();
		ucr = layer;
		ucq = true;
	}

	internal Bounds2 this[int index]
	{
		get
		{
			return (Bounds2)ucu[index];
		}
		set
		{
			// Only indices past the end reach the ArgumentException; a negative index passes this
			// check and fails inside ArrayList.
			if (index < SegmentCount())
			{
				ucu[index] = value;
				return;
			}
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\u070d\u044b\u009f\u001c\u00b5|z\u001b\u00cb", 12));
		}
	}

	internal void MergeSegments(bool horizontal, SegmentGroup others)
	{
		SortBoth(horizontal, others);
		ArrayList run = new ArrayList();
		ArrayList removed = new ArrayList();
		int index = 1;
		// A run is a chain of neighbours, each within 3 units of the one before it. For example,
		// horizontal Y values 10, 11.5, 20 give the run [0,1], and 20 starts a new comparison.
		// Values 10, 12, 14 form a single run even though the ends are 4 apart.
		while (index < SegmentCount())
		{
			run.Clear();
			while (true)
			{
				Bounds2 previous = this[index - 1];
				Bounds2 current = this[index];
				bool aligned;
				if (horizontal)
				{
					aligned = Math.Abs(previous.pix().Y - current.pix().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.pix().X - current.pix().X) < 3f;
				}
				if (!aligned)
				{
					break;
				}
				if (!run.Contains(index - 1))
				{
					run.Add(index - 1);
				}
				if (!run.Contains(index))
				{
					run.Add(index);
				}
				index++;
				if (index == SegmentCount())
				{
					break;
				}
			}
			// An empty run is passed when the first pair is not aligned; MergeRun then does
			// nothing.
			MergeRun(horizontal, this, others, run, removed);
			index++;
		}
		// Removals are collected and applied only here, so the indices stored in the runs stay
		// valid while scanning.
		removed.Sort(ArrayUtil2.ekj());
		for (int i = 0; i < removed.Count; i++)
		{
			ucu.RemoveAt((int)removed[i]);
		}
	}

	private void MergeRun(bool horizontal, SegmentGroup target, SegmentGroup others, ArrayList indices, ArrayList removed)
	{
		float[] keys = new float[indices.Count];
		if (horizontal)
		{
			for (int i = 0; i < indices.Count; i++)
			{
				keys[i] = target[(int)indices[i]].pjd().X;
			}
		}
		else
		{
			for (int i = 0; i < indices.Count; i++)
			{
				keys[i] = target[(int)indices[i]].pjc().Y;
			}
		}
		// The run's entries are visited in the order of the positions in the returned array, not
		// in list order.
		int[] order = ArrayUtil2.ekj(keys);
		for (int i = 1; i < indices.Count; i++)
		{
			Bounds2 previous = target[(int)indices[order[i - 1]]];
			Bounds2 current = target[(int)indices[order[i]]];
			float gap;
			if (horizontal)
			{
				// The gap is the smaller distance from current.pix() to either end of previous.
				// For example, previous X 0..10 and current pix X 12 give min(12, 2) = 2.
				gap = Math.Min(Math.Abs(previous.pix().X - current.pix().X), Math.Abs(previous.piz().X - current.pix().X));
			}
			else
			{
				gap = Math.Min(Math.Abs(previous.pix().Y - current.pix().Y), Math.Abs(previous.piz().Y - current.pix().Y));
			}
			bool merge = ArrayUtil2.ekj(previous.piy(), current.piy()) && gap < 2f * GetSpacing(horizontal, previous, current, others);
			if (merge)
			{
				// The merged segment takes current's slot, so the next pair reads it back as
				// previous and can absorb further entries.
				target[(int)indices[order[i]]] = Bounds2.__n5feceb66ffc86f38d952786c(current, previous);
				removed.Add((int)indices[order[i - 1]]);
			}
		}
	}

	/// <summary>
	/// Each group is sorted by the opposite key, and GetSpacing's first-match loop depends on this
	/// order.
	/// </summary>
	private void SortBoth(bool horizontal, SegmentGroup others)
	{
		if (horizontal)
		{
			SortByY();
			others.SortSegments();
			return;
		}
		SortSegments();
		others.SortByY();
	}

	/// <summary>
	/// Adds both segments' pis() to the pis() of the first segment in others that falls between
	/// them along the axis, widened by its own pis(). If none is found, the result is the plain
	/// sum: pis 1 and 1 give 2, so MergeRun needs a gap under 4.
	/// </summary>
	private float GetSpacing(bool horizontal, Bounds2 first, Bounds2 second, SegmentGroup others)
	{
		float result = 0f;
		if (horizontal)
		{
			for (int i = 0; i < others.SegmentCount(); i++)
			{
				Bounds2 segment = others[i];
				if (segment.pix().X <= second.pjd().X + segment.pis() && segment.pix().X >= first.pje().X - segment.pis())
				{
					result = segment.pis();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < others.SegmentCount(); i++)
			{
				Bounds2 segment = others[i];
				if (segment.pix().Y <= first.piw().Y + segment.pis() && segment.pix().Y >= second.pjc().Y - segment.pis())
				{
					result = segment.pis();
					break;
				}
			}
		}
		return result + first.pis() + second.pis();
	}

	internal void BuildLayers(bool horizontal)
	{
		if (horizontal)
		{
			SortByY();
		}
		else
		{
			SortSegments();
		}
		bool merged;
		// Passes repeat until one makes no join, because a combined line can then reach a
		// neighbour that was too far away before.
		do
		{
			ArrayList removed = new ArrayList();
			merged = false;
			// The pass walks backwards, so the collected indices are in descending order and
			// RemoveAt does not shift any that are still pending. The combined result written to
			// index-1 is compared with index-2 in the next step.
			for (int index = SegmentCount() - 1; index >= 1; index--)
			{
				bool joined = false;
				Bounds2 current = this[index];
				Bounds2 previous = this[index - 1];
				Bounds2 combined = null;
				float offset = 0f;
				if (Overlaps(horizontal, current, previous, current.pis() + previous.pis()) && ArrayUtil2.ekj(current.piy(), previous.piy()))
				{
					if (horizontal)
					{
						// For example, Y values 10 and 11 with pis 2 each give 1 <= 2, so they
						// join on a line at Y 10.5 that spans both X ranges.
						if (current.pix().Y - previous.pix().Y <= (current.pis() + previous.pis()) / 2f)
						{
							joined = true;
							offset = current.pix().Y - previous.pix().Y;
							float y = previous.pix().Y + offset / 2f;
							PointF start = new PointF(Math.Min(current.pjd().X, previous.pjd().X), y);
							combined = new Bounds2(start, new PointF(Math.Max(current.pje().X, previous.pje().X), y));
						}
					}
					else if (current.pix().X - previous.pix().X <= (current.pis() + previous.pis()) / 2f)
					{
						joined = true;
						offset = (current.pix().X - previous.pix().X) / 2f;
						float x = previous.pix().X + offset;
						PointF start = new PointF(x, Math.Min(current.pjc().Y, previous.pjc().Y));
						combined = new Bounds2(start, new PointF(x, Math.Max(current.piw().Y, previous.piw().Y)));
					}
				}
				if (joined)
				{
					removed.Add(index);
					// The combined line gets half the summed pis() plus the offset computed above,
					// the smaller ejf(), and current's piy().
					combined.__n5feceb66ffc86f38d952786c((current.pis() + previous.pis()) / 2f + offset);
					combined.ejg(Math.Min(current.ejf(), previous.ejf()));
					combined.__n5feceb66ffc86f38d952786c(current.piy());
					this[index - 1] = combined;
					merged = true;
				}
			}
			for (int i = 0; i < removed.Count; i++)
			{
				ucu.RemoveAt((int)removed[i]);
			}
		}
		while (merged);
	}

	/// <summary>
	/// Returns true only when second's start or end lies inside first's range widened by tolerance
	/// on both sides.
	/// </summary>
	private static bool Overlaps(bool horizontal, Bounds2 first, Bounds2 second, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (horizontal)
		{
			low = first.pjd().X - tolerance;
			high = first.pje().X + tolerance;
			start = second.pjd().X;
			end = second.pje().X;
		}
		else
		{
			low = first.pjc().Y - tolerance;
			high = first.piw().Y + tolerance;
			start = second.pjc().Y;
			end = second.piw().Y;
		}
		if (start >= low && start <= high)
		{
			return true;
		}
		if (!(end >= low))
		{
			return false;
		}
		return end <= high;
	}

	internal override void Draw(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < SegmentCount(); i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			// Each segment is labelled with its list index at its pjd().X / pjc().Y corner,
			// shifted by the same offset used for drawing.
			graphics.DrawString(i.ToString(), new Font(LanvoDex.Actions.PdfNamedAction.b("\u0004\t\u0001\u0003\u000b\u0000\u0006\u0018\u00f2Ͻ$~\u0013", 17), 3f), new SolidBrush(Color.Black), this[i].pjd().X - offset.X, this[i].pjc().Y - offset.Y);
		}
	}

	internal void SortSegments()
	{
		// piv() is called on segments whose pix() has the larger X, or the larger Y when the X
		// values tie, before the list is sorted with pit().
		for (int i = 0; i < SegmentCount(); i++)
		{
			if (this[i].pix().X > this[i].piz().X)
			{
				this[i].piv();
			}
			else if (this[i].pix().X == this[i].piz().X && this[i].pix().Y > this[i].piz().Y)
			{
				this[i].piv();
			}
		}
		ucu.Sort(Bounds2.pit());
	}

	internal void SortByY()
	{
		for (int i = 0; i < SegmentCount(); i++)
		{
			if (this[i].pix().Y > this[i].piz().Y)
			{
				this[i].piv();
			}
			else if (this[i].pix().Y == this[i].piz().Y && this[i].pix().X > this[i].piz().X)
			{
				this[i].piv();
			}
		}
		ucu.Sort(Bounds2.__n5feceb66ffc86f38d952786c());
	}

	/// <summary>
	/// Segments that match an existing entry under Bounds2.pis are ignored, so they neither affect
	/// the ejf() range nor reach the layer.
	/// </summary>
	internal void AddSegment(Bounds2 segment)
	{
		if (ContainsSegment(segment))
		{
			return;
		}
		ucu.Add(segment);
		uct = Math.Min(uct, segment.ejf());
		ucs = Math.Max(ucs, segment.ejf());
		if (ucq)
		{
			ucr.__n5feceb66ffc86f38d952786c(segment);
		}
	}

	internal bool ContainsSegment(Bounds2 segment)
	{
		for (int i = 0; i < SegmentCount(); i++)
		{
			if (Bounds2.pis(this[i], segment))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Scans from the end and removes only the last matching entry.
	/// </summary>
	internal bool RemoveSegment(Bounds2 segment)
	{
		for (int i = SegmentCount() - 1; i >= 0; i--)
		{
			if (Bounds2.pis(this[i], segment))
			{
				ucu.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes each of group's segments from this list and returns true if at least one was
	/// removed.
	/// </summary>
	internal bool ContainsAll(SegmentGroup group)
	{
		bool result = false;
		for (int i = 0; i < group.SegmentCount(); i++)
		{
			result |= RemoveSegment(group[i]);
		}
		return result;
	}

	internal int SegmentCount()
	{
		return ucu.Count;
	}
}
