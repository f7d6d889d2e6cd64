/*
 * Keeps an ordered list of line segments and tidies it by orienting, sorting, joining and fusing
 * its members. ConnectAdjacent sorts this list and a crossing list, groups runs of segments that
 * share a start coordinate, and joins close, same-coloured neighbours within each group into the
 * later member of the pair. ResolveOverlaps repeats passes that fuse overlapping, same-coloured
 * neighbours until a pass changes nothing. AddSegment ignores duplicates, widens the tracked
 * minimum and maximum of iij(), and forwards each new segment to the sink when one was given.
 */
using System;
using System.Collections;
using System.Drawing;

	internal class SegmentList : ChainBase
	{
		internal  SegmentList()
		{
			// Sentinel bounds: AddSegment lowers aeac and raises aeab from these extremes, so the
			// first added segment sets both.
			aeab = -32768;
			aeac = 32767;
			aead = new ArrayList();
		}
		
		internal  SegmentList(ChainSink sink)
		{
			aeab = -32768;
			aeac = 32767;
			aead = new ArrayList();
			// Only this constructor sets adzz, so only lists built with a sink forward added
			// segments to it.
			aeaa = sink;
			adzz = true;
		}
		
		internal LineSegment this[int index]
		{
			get
			{
				return (LineSegment)aead[index];
			}
			set
			{
				// Indexes at or past the count throw here; a negative index is left to ArrayList,
				// which throws its own ArgumentOutOfRangeException.
				if (index < GetCount())
				{
					aead[index] = value;
					return;
				}
				throw new ArgumentException("Index is out of bounds.");
			}
		}
		
		internal void ConnectAdjacent(bool horizontal, SegmentList others)
		{
			// Both lists are re-oriented and re-sorted first, so neighbours in this list are
			// neighbours along the run.
			this.SortPair(horizontal, others);
			ArrayList group = new ArrayList();
			ArrayList removed = new ArrayList();
			int i = 1;
			while (i < this.GetCount())
			{
				group.Clear();
				while (true)
				{
					LineSegment previous = this[i - 1];
					LineSegment current = this[i];
					// Segments count as one line when their start coordinate across the run
					// differs by under 3 units; each segment is compared with the one before it,
					// so a slowly drifting chain stays in one group.
					bool aligned = (horizontal ? Math.Abs(previous.Start().Y - current.Start().Y) < 3f : Math.Abs(previous.Start().X - current.Start().X) < 3f);
					if (!aligned)
					{
						break;
					}
					if (!group.Contains(i - 1))
					{
						group.Add(i - 1);
					}
					if (!group.Contains(i))
					{
						group.Add(i);
					}
					i++;
					if (i == this.GetCount())
					{
						break;
					}
				}
				// A pair that is not aligned reaches here with an empty group, for which
				// MergeGroup does nothing.
				this.MergeGroup(horizontal, this, others, group, removed);
				i++;
			}
			// Removal waits until every group is merged, so the indexes held in groups stay valid
			// while merging.
			removed.Sort(DrawingHelper.ijn());
			for (int j = 0; j < removed.Count; j++)
			{
				aead.RemoveAt((int)removed[j]);
			}
		}
		
		private void MergeGroup(bool horizontal, SegmentList target, SegmentList others, ArrayList group, ArrayList removed)
		{
			float[] keys = new float[group.Count];
			if (horizontal)
			{
				for (int i = 0; i < group.Count; i++)
				{
					keys[i] = target[(int)group[i]].Left().X;
				}
			}
			else
			{
				for (int i = 0; i < group.Count; i++)
				{
					keys[i] = target[(int)group[i]].Lower().Y;
				}
			}
			int[] order = DrawingHelper.ijn(keys);
			for (int j = 1; j < group.Count; j++)
			{
				LineSegment first = target[(int)group[order[j - 1]]];
				LineSegment second = target[(int)group[order[j]]];
				float gap;
				if (horizontal)
				{
					// The gap is the smaller distance from either end of the first segment to the
					// start of the second, e.g. first X 0..10 and second starting at 12 gives
					// min(12, 2) = 2.
					gap = Math.Min(Math.Abs(first.Start().X - second.Start().X), Math.Abs(first.End().X - second.Start().X));
				}
				else
				{
					gap = Math.Min(Math.Abs(first.Start().Y - second.Start().Y), Math.Abs(first.End().Y - second.Start().Y));
				}
				bool join = (DrawingHelper.ijn(first.Color(), second.Color()) ? gap < 2f * this.GetJoinTolerance(horizontal, first, second, others) : false);
				if (join)
				{
					// The joined segment replaces the second of the pair and the first is queued
					// for removal, so a chain of joins builds up in its last member.
					target[(int)group[order[j]]] = LineSegment.__n5feceb66ffc86f38d952786c(second, first);
					removed.Add((int)group[order[j - 1]]);
				}
			}
		}
		
		private void SortPair(bool horizontal, SegmentList others)
		{
			if (horizontal)
			{
				this.SortByX();
				others.SortByY();
				return;
			}
			this.SortByY();
			others.SortByX();
		}
		
		private float GetJoinTolerance(bool horizontal, LineSegment first, LineSegment second, SegmentList others)
		{
			float width = 0f;
			if (horizontal)
			{
				for (int i = 0; i < others.GetCount(); i++)
				{
					LineSegment crossing = others[i];
					// The tolerance uses the first crossing segment whose start lies between the
					// two segments, with the span widened by that crossing segment's width; with
					// no match its width counts as 0.
					if (crossing.Start().X <= second.Left().X + crossing.Width() && crossing.Start().X >= first.Right().X - crossing.Width())
					{
						width = crossing.Width();
						break;
					}
				}
				// E.g. widths 1 and 1 and a crossing width of 2 give 4, so MergeGroup joins gaps
				// under 8.
				return width + first.Width() + second.Width();
			}
			for (int j = 0; j < others.GetCount(); j++)
			{
				LineSegment crossing = others[j];
				if (crossing.Start().Y <= first.Upper().Y + crossing.Width() && crossing.Start().Y >= second.Lower().Y - crossing.Width())
				{
					width = crossing.Width();
					break;
				}
			}
			return width + first.Width() + second.Width();
		}
		
		internal void ResolveOverlaps(bool horizontal)
		{
			if (horizontal)
			{
				this.SortByX();
			}
			else
			{
				this.SortByY();
			}
			bool changed;
			do
			{
				ArrayList removed = new ArrayList();
				changed = false;
				// Walking from the back means the indexes queued in removed are descending, so
				// each RemoveAt leaves the later ones in place; a replacement stored at i-1 is
				// then compared with i-2 in the same pass.
				for (int i = this.GetCount() - 1; i >= 1; i--)
				{
					bool merged = false;
					LineSegment current = this[i];
					LineSegment previous = this[i - 1];
					LineSegment replacement = null;
					float offset = 0f;
					// Neighbours overlap along the run when the earlier one's end lies within the
					// later one's extent, widened by their two widths.
					if (Overlaps(horizontal, current, previous, current.Width() + previous.Width()))
					{
						if (horizontal)
						{
							if (DrawingHelper.ijn(current.Color(), previous.Color()) && current.Start().Y - previous.Start().Y <= (current.Width() + previous.Width()) / 2f)
							{
								merged = true;
								offset = current.Start().Y - previous.Start().Y;
								float y = previous.Start().Y + offset / 2f;
								// The fused segment spans both extents along the run and sits
								// halfway between the two across it.
								replacement = new LineSegment(new PointF(Math.Min(current.Left().X, previous.Left().X), y), new PointF(Math.Max(current.Right().X, previous.Right().X), y));
							}
						}
						else if (DrawingHelper.ijn(current.Color(), previous.Color()) && current.Start().X - previous.Start().X <= (current.Width() + previous.Width()) / 2f)
						{
							merged = true;
							offset = (current.Start().X - previous.Start().X) / 2f;
							float x = previous.Start().X + offset;
							replacement = new LineSegment(new PointF(x, Math.Min(current.Lower().Y, previous.Lower().Y)), new PointF(x, Math.Max(current.Upper().Y, previous.Upper().Y)));
						}
					}
					if (merged)
					{
						removed.Add(i);
						// The new width is the mean of the two widths plus the offset; the offset
						// is the full difference for horizontal runs and half of it for vertical
						// ones.
						replacement.__n5feceb66ffc86f38d952786c((current.Width() + previous.Width()) / 2f + offset);
						replacement.iik(Math.Min(current.iij(), previous.iij()));
						replacement.__n5feceb66ffc86f38d952786c(current.Color());
						this[i - 1] = replacement;
						changed = true;
					}
				}
				for (int j = 0; j < removed.Count; j++)
				{
					aead.RemoveAt((int)removed[j]);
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
			if (!horizontal)
			{
				low = reference.Lower().Y - tolerance;
				high = reference.Upper().Y + tolerance;
				start = candidate.Lower().Y;
				end = candidate.Upper().Y;
			}
			else
			{
				low = reference.Left().X - tolerance;
				high = reference.Right().X + tolerance;
				start = candidate.Left().X;
				end = candidate.Right().X;
			}
			// Only the candidate's two ends are tested against the widened range of the reference.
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
		
		internal override void Paint(Graphics graphics, PointF offset)
		{
			for (int i = 0; i < this.GetCount(); i++)
			{
				this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
				// Each segment is labelled with its list index at its left and lower corner,
				// shifted by the same offset.
				graphics.DrawString(i.ToString(), new Font(FontFamily.GenericSansSerif, 3f), new SolidBrush(Color.Black), this[i].Left().X - offset.X, this[i].Lower().Y - offset.Y);
			}
		}
		
		internal void SortByY()
		{
			for (int i = 0; i < this.GetCount(); i++)
			{
				// Segments are turned so Start has the smaller X, or the smaller Y when X is
				// equal, before sorting.
				if (this[i].Start().X > this[i].End().X)
				{
					this[i].Reverse();
				}
				else if (this[i].Start().X == this[i].End().X && this[i].Start().Y > this[i].End().Y)
				{
					this[i].Reverse();
				}
			}
			aead.Sort(LineSegment.XThenYComparer());
		}
		
		internal void SortByX()
		{
			for (int i = 0; i < this.GetCount(); i++)
			{
				// Segments are turned so Start has the smaller Y, or the smaller X when Y is
				// equal, before sorting.
				if (this[i].Start().Y > this[i].End().Y)
				{
					this[i].Reverse();
				}
				else if (this[i].Start().Y == this[i].End().Y && this[i].Start().X > this[i].End().X)
				{
					this[i].Reverse();
				}
			}
			aead.Sort(LineSegment.__n5feceb66ffc86f38d952786c());
		}
		
		internal void AddSegment(LineSegment segment)
		{
			// Duplicates are dropped before the bounds and the sink see them.
			if (ContainsSegment(segment))
			{
				return;
			}
			aead.Add(segment);
			aeac = Math.Min(aeac, segment.iij());
			aeab = Math.Max(aeab, segment.iij());
			if (adzz)
			{
				aeaa.nlc(segment);
			}
		}
		
		internal bool ContainsSegment(LineSegment segment)
		{
			bool found = false;
			for (int i = 0; i < this.GetCount(); i++)
			{
				if (!LineSegment.IsEqualTo(this[i], segment))
				{
					continue;
				}
				found = true;
				break;
			}
			return found;
		}
		
		internal bool RemoveSegment(LineSegment segment)
		{
			bool removed = false;
			// Scanning from the back removes only the last equal segment; the iij bounds are not
			// narrowed.
			for (int i = this.GetCount() - 1; i >= 0; i--)
			{
				if (!LineSegment.IsEqualTo(this[i], segment))
				{
					continue;
				}
				aead.RemoveAt(i);
				removed = true;
				break;
			}
			return removed;
		}
		
		internal bool MergeFrom(SegmentList other)
		{
			bool removed = false;
			for (int i = 0; i < other.GetCount(); i++)
			{
				// The non-short-circuit | makes every segment of other be tried; each removes at
				// most one match, and the result is true if any removal happened.
				removed = removed | this.RemoveSegment(other[i]);
			}
			return removed;
		}
		
		internal int GetCount()
		{
			return aead.Count;
		}
	}
