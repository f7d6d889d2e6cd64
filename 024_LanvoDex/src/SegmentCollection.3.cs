using System;
using System.Collections;
using System.Web;
using System.Drawing;
using System.Collections.Generic;
using LanvoDex.Actions;

/// <summary>
/// This class represents a list of line segments.
/// </summary>
internal class SegmentCollection : LayoutBase2
{
	/// <summary>
	/// Initializes a new instance of the SegmentCollection class.
	/// </summary>
	internal SegmentCollection()
	{
		wgk = -32768;
		wgl = 32767;
		wgm = new ArrayList();
	}

	/// <summary>
	/// Initializes a new instance of the SegmentCollection class.
	/// </summary>
	/// <param name="sink">The sink that receives every added segment.</param>
	internal SegmentCollection(SegmentSink sink)
	{
		wgk = -32768;
		wgl = 32767;
		wgm = new ArrayList();
		wgj = sink;
		wgi = true;
	}

	/// <summary>
	/// Gets or sets the segment at the specified index.
	/// </summary>
	/// <param name="index">The index of the segment.</param>
	internal LineSegment this[int index]
	{
		get
		{
			return (LineSegment) wgm[index];
		}
		set
		{
			if (index >= Count)
			{
				throw new System.ArgumentException(PdfNamedAction.b("", 14));
			}

			wgm[index] = value;
		}
	}

	/// <summary>
	/// Sorts the segments and joins neighbouring segments that lie on one row or column.
	/// </summary>
	/// <param name="horizontal"><b>true</b> for horizontal segments, <b>false</b> for vertical segments.</param>
	/// <param name="crossing">The segments that run across these segments.</param>
	internal void Arrange(bool horizontal, SegmentCollection crossing)
	{
		SortBoth(horizontal, crossing);
		ArrayList run = new ArrayList();
		ArrayList removed = new ArrayList();

		int i = 1;
		while (i < Count)
		{
			run.Clear();
			while (true)
			{
				LineSegment prev = this[i - 1];
				LineSegment cur = this[i];
				bool aligned;
				if (horizontal)
				{
					aligned = Math.Abs(prev.rld().Y - cur.rld().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(prev.rld().X - cur.rld().X) < 3f;
				}

				if (!aligned)
				{
					break;
				}

				if (!run.Contains(i - 1))
				{
					run.Add(i - 1);
				}
				if (!run.Contains(i))
				{
					run.Add(i);
				}

				i++;
				if (i == Count)
				{
					break;
				}
			}

			Straighten(horizontal, this, crossing, run, removed);
			i++;
		}

		removed.Sort(SortHelper.fhi());
		for (int j = 0; j < removed.Count; j++)
		{
			wgm.RemoveAt((int) removed[j]);
		}
	}

	/// <summary>
	/// Joins the segments of one run whose gaps are small enough.
	/// </summary>
	private void Straighten(bool horizontal, SegmentCollection target, SegmentCollection crossing, ArrayList run, ArrayList removed)
	{
		float[] keys = new float[run.Count];
		if (horizontal)
		{
			for (int j = 0; j < run.Count; j++)
			{
				keys[j] = target[(int) run[j]].rlj().X;
			}
		}
		else
		{
			for (int j = 0; j < run.Count; j++)
			{
				keys[j] = target[(int) run[j]].rli().Y;
			}
		}

		int[] order = SortHelper.fhi(keys);

		int i = 1;
		while (i < run.Count)
		{
			while (true)
			{
				LineSegment first = target[(int) run[order[i - 1]]];
				LineSegment second = target[(int) run[order[i]]];
				float gap;
				if (horizontal)
				{
					gap = Math.Min(Math.Abs(first.rld().X - second.rld().X), Math.Abs(first.rlf().X - second.rld().X));
				}
				else
				{
					gap = Math.Min(Math.Abs(first.rld().Y - second.rld().Y), Math.Abs(first.rlf().Y - second.rld().Y));
				}

				bool merge = SortHelper.fhi(first.rle(), second.rle())
					&& gap < 2f * Tolerance(horizontal, first, second, crossing);
				if (!merge)
				{
					break;
				}

				target[(int) run[order[i]]] = LineSegment.__n5feceb66ffc86f38d952786c(second, first);
				removed.Add((int) run[order[i - 1]]);
				i++;
				if (i == run.Count)
				{
					break;
				}
			}

			i++;
		}
	}

	/// <summary>
	/// Sorts this list and the crossing list in the matching directions.
	/// </summary>
	/// <param name="horizontal"><b>true</b> for horizontal segments, <b>false</b> for vertical segments.</param>
	private void SortBoth(bool horizontal, SegmentCollection crossing)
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
	/// Gets the largest gap allowed between two segments of one run.
	/// </summary>
	/// <param name="horizontal"><b>true</b> for horizontal segments, <b>false</b> for vertical segments.</param>
	/// <param name="first">The first segment.</param>
	/// <param name="second">The second segment.</param>
	/// <param name="crossing">The segments that run across the gap.</param>
	private float Tolerance(bool horizontal, LineSegment first, LineSegment second, SegmentCollection crossing)
	{
		float width = 0f;

		if (horizontal)
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				LineSegment line = crossing[i];
				if (line.rld().X <= second.rlj().X + line.rky()
					&& line.rld().X >= first.rlk().X - line.rky())
				{
					width = line.rky();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				LineSegment line = crossing[i];
				if (line.rld().Y <= first.rlc().Y + line.rky()
					&& line.rld().Y >= second.rli().Y - line.rky())
				{
					width = line.rky();
					break;
				}
			}
		}

		return width + first.rky() + second.rky();
	}

	/// <summary>
	/// Merges parallel segments that lie close to each other until nothing changes.
	/// </summary>
	/// <param name="horizontal"><b>true</b> for horizontal segments, <b>false</b> for vertical segments.</param>
	internal void Rebuild(bool horizontal)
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
			ArrayList removed = new ArrayList();
			changed = false;

			for (int i = Count - 1; i >= 1; i--)
			{
				bool merge = false;
				LineSegment cur = this[i];
				LineSegment prev = this[i - 1];
				LineSegment merged = null;
				float shift = 0f;

				if (Overlaps(horizontal, cur, prev, cur.rky() + prev.rky()))
				{
					if (horizontal)
					{
						if (SortHelper.fhi(cur.rle(), prev.rle())
							&& cur.rld().Y - prev.rld().Y <= (cur.rky() + prev.rky()) / 2f)
						{
							merge = true;
							shift = cur.rld().Y - prev.rld().Y;
							float y = prev.rld().Y + shift / 2f;
							merged = new LineSegment(
								new PointF(Math.Min(cur.rlj().X, prev.rlj().X), y),
								new PointF(Math.Max(cur.rlk().X, prev.rlk().X), y)
							);
						}
					}
					else
					{
						if (SortHelper.fhi(cur.rle(), prev.rle())
							&& cur.rld().X - prev.rld().X <= (cur.rky() + prev.rky()) / 2f)
						{
							merge = true;
							shift = (cur.rld().X - prev.rld().X) / 2f;
							float x = prev.rld().X + shift;
							merged = new LineSegment(
								new PointF(x, Math.Min(cur.rli().Y, prev.rli().Y)),
								new PointF(x, Math.Max(cur.rlc().Y, prev.rlc().Y))
							);
						}
					}
				}

				if (merge)
				{
					removed.Add(i);
					merged.__n5feceb66ffc86f38d952786c((cur.rky() + prev.rky()) / 2f + shift);
					merged.fgf(Math.Min(cur.fge(), prev.fge()));
					merged.__n5feceb66ffc86f38d952786c(cur.rle());
					this[i - 1] = merged;
					changed = true;
				}
			}

			for (int j = 0; j < removed.Count; j++)
			{
				wgm.RemoveAt((int) removed[j]);
			}
		}
		while (changed);
	}

	/// <summary>
	/// Checks whether the second segment overlaps the widened extent of the first one.
	/// </summary>
	private static bool Overlaps(bool horizontal, LineSegment first, LineSegment second, float margin)
	{
		float low, high, start, end;
		if (horizontal)
		{
			low = first.rlj().X - margin;
			high = first.rlk().X + margin;
			start = second.rlj().X;
			end = second.rlk().X;
		}
		else
		{
			low = first.rli().Y - margin;
			high = first.rlc().Y + margin;
			start = second.rli().Y;
			end = second.rlc().Y;
		}

		if (start >= low && start <= high)
		{
			return true;
		}

		return end >= low && end <= high;
	}

	/// <summary>
	/// Draws the segments with their indices.
	/// </summary>
	internal override void Draw(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			graphics.DrawString(i.ToString(), new Font(PdfNamedAction.b("", 19), 3f), new SolidBrush(Color.Black),
				this[i].rlj().X - offset.X, this[i].rli().Y - offset.Y);
		}
	}

	/// <summary>
	/// Orients every segment from left to right and sorts the list.
	/// </summary>
	internal void SortByX()
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].rld().X > this[i].rlf().X)
			{
				this[i].rlb();
			}
			else if (this[i].rld().X == this[i].rlf().X && this[i].rld().Y > this[i].rlf().Y)
			{
				this[i].rlb();
			}
		}

		wgm.Sort(LineSegment.rkz());
	}

	/// <summary>
	/// Orients every segment from top to bottom and sorts the list.
	/// </summary>
	internal void SortByY()
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].rld().Y > this[i].rlf().Y)
			{
				this[i].rlb();
			}
			else if (this[i].rld().Y == this[i].rlf().Y && this[i].rld().X > this[i].rlf().X)
			{
				this[i].rlb();
			}
		}

		wgm.Sort(LineSegment.__n5feceb66ffc86f38d952786c());
	}

	/// <summary>
	/// Adds a segment that is not in the list yet.
	/// </summary>
	internal void Add(LineSegment segment)
	{
		if (this.Contains(segment))
		{
			return;
		}

		wgm.Add(segment);
		wgl = System.Math.Min(wgl, segment.fge());
		wgk = System.Math.Max(wgk, segment.fge());

		if (wgi)
		{
			wgj.__n5feceb66ffc86f38d952786c(segment);
		}
	}

	/// <summary>
	/// Checks whether an equal segment is in the list.
	/// </summary>
	internal bool Contains(LineSegment segment)
	{
		for (int i = 0; i < this.Count; i++)
		{
			if (LineSegment.rky(this[i], segment))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes the last segment equal to the given one.
	/// </summary>
	internal bool Remove(LineSegment segment)
	{
		for (int i = this.Count - 1; i >= 0; i--)
		{
			if (LineSegment.rky(this[i], segment))
			{
				wgm.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes every segment of another list.
	/// </summary>
	internal bool RemoveRange(SegmentCollection segments)
	{
		bool removed = false;
		for (int i = 0; i < segments.Count; i++)
		{
			removed |= this.Remove(segments[i]);
		}
		return removed;
	}

	/// <summary>
	/// Gets the number of segments in the list.
	/// </summary>
	internal int Count
	{
		get
		{
			return wgm.Count;
		}
	}
}
