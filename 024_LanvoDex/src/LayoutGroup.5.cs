/*
 * Keeps a list of LayoutBox items and merges them in two ways. BalanceLayout finds runs of
 * consecutive boxes whose znj coordinates differ by less than 3 on the cross axis. MergeRun then
 * fuses neighbours in each run, using a gap threshold taken from a second, crossing group.
 * MergeSegments fuses adjacent overlapping boxes and repeats until a pass changes nothing. Both
 * first sort through SortByRows or SortByColumns, and both delete merged entries only after
 * scanning so that indices stay valid during the scan.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LayoutGroup : LayoutBase
{
	/// <summary>
	/// Starting MinExtent high and MaxExtent low means the first AddBox sets both extents to that
	/// box's hvw value.
	/// </summary>
	internal LayoutGroup()
	{
		MaxExtent = -32768;
		MinExtent = 32767;
		Items2 = new ArrayList();
	}

	/// <summary>
	/// HasOwner makes AddBox forward each newly added box to owner.
	/// </summary>
	internal LayoutGroup(LayoutContext owner)
	{
		MaxExtent = -32768;
		MinExtent = 32767;
		Items2 = new ArrayList();
		Owner = owner;
		HasOwner = true;
	}

	internal LayoutBox this[int index]
	{
		get
		{
			return (LayoutBox)Items2[index];
		}
		set
		{
			// Only existing slots can be replaced; an index at or past Count throws instead of
			// appending.
			if (index < Count)
			{
				Items2[index] = value;
				return;
			}
			throw new ArgumentException("");
		}
	}

	internal int Count
	{
		get
		{
			return Items2.Count;
		}
	}

	internal void BalanceLayout(bool horizontal, LayoutGroup other)
	{
		SortForDirection(horizontal, other);
		ArrayList run = new ArrayList();
		ArrayList removed = new ArrayList();
		// The inner loop grows run while each box is within 3 of its predecessor. For example,
		// with 0–1 and 1–2 aligned but 2–3 not, run is {0,1,2}, and the scan resumes by comparing
		// 3 and 4.
		int index = 1;
		while (index < Count)
		{
			run.Clear();
			bool aligned;
			do
			{
				LayoutBox previous = this[index - 1];
				LayoutBox current = this[index];
				if (horizontal)
				{
					aligned = Math.Abs(previous.znj().Y - current.znj().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.znj().X - current.znj().X) < 3f;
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
			}
			while (index != Count);
			// Run may be empty when the first pair compared is not aligned; MergeRun then does
			// nothing.
			MergeRun(horizontal, this, other, run, removed);
			index++;
		}
		// Removed indices are collected across all runs and deleted only at the end, so the
		// indices used by earlier runs stay correct.
		removed.Sort(SequenceHelper.hxa());
		for (int i = 0; i < removed.Count; i++)
		{
			Items2.RemoveAt((int)removed[i]);
		}
	}

	private void MergeRun(bool horizontal, LayoutGroup target, LayoutGroup crossing, ArrayList run, ArrayList removed)
	{
		// Positions along the main axis (znp X or zno Y) are fed to hxa to get the order in which
		// the run is walked.
		float[] positions = new float[run.Count];
		if (horizontal)
		{
			for (int i = 0; i < run.Count; i++)
			{
				positions[i] = target[(int)run[i]].znp().X;
			}
		}
		else
		{
			for (int i = 0; i < run.Count; i++)
			{
				positions[i] = target[(int)run[i]].zno().Y;
			}
		}
		int[] order = SequenceHelper.hxa(positions);
		int index = 1;
		while (index < run.Count)
		{
			bool merge;
			do
			{
				LayoutBox first = target[(int)run[order[index - 1]]];
				LayoutBox second = target[(int)run[order[index]]];
				float distance;
				if (horizontal)
				{
					distance = Math.Min(Math.Abs(first.znj().X - second.znj().X), Math.Abs(first.znl().X - second.znj().X));
				}
				else
				{
					distance = Math.Min(Math.Abs(first.znj().Y - second.znj().Y), Math.Abs(first.znl().Y - second.znj().Y));
				}
				// Threshold example: with no crossing box near and both zne values at 1, the
				// threshold is 2, so boxes merge when their distance is under 4.
				merge = SequenceHelper.hxa(first.znk(), second.znk()) && distance < 2f * GetGapThreshold(horizontal, first, second, crossing);
				if (!merge)
				{
					break;
				}
				// The merged box replaces the later entry and the earlier entry is marked for
				// removal, so a chain of merges accumulates into its last box.
				target[(int)run[order[index]]] = LayoutBox.__n5feceb66ffc86f38d952786c(second, first);
				removed.Add((int)run[order[index - 1]]);
				index++;
			}
			while (index != run.Count);
			index++;
		}
	}

	private void SortForDirection(bool horizontal, LayoutGroup other)
	{
		if (horizontal)
		{
			SortByRows();
			other.SortByColumns();
		}
		else
		{
			SortByColumns();
			other.SortByRows();
		}
	}

	private float GetGapThreshold(bool horizontal, LayoutBox first, LayoutBox second, LayoutGroup crossing)
	{
		// Takes zne from the first crossing box whose znj lies between the two boxes, widened by
		// its own zne. The gap is 0 if no such box exists.
		float gap = 0f;
		if (horizontal)
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				LayoutBox box = crossing[i];
				if (box.znj().X <= second.znp().X + box.zne() && box.znj().X >= first.znq().X - box.zne())
				{
					gap = box.zne();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				LayoutBox box = crossing[i];
				if (box.znj().Y <= first.zni().Y + box.zne() && box.znj().Y >= second.zno().Y - box.zne())
				{
					gap = box.zne();
					break;
				}
			}
		}
		return gap + first.zne() + second.zne();
	}

	internal void MergeSegments(bool horizontal)
	{
		if (horizontal)
		{
			SortByRows();
		}
		else
		{
			SortByColumns();
		}
		bool merged;
		do
		{
			ArrayList removed = new ArrayList();
			merged = false;
			// Walking backward keeps removed in descending order, so each RemoveAt leaves later
			// targets unshifted. Writing combined into index-1 lets the next step compare it with
			// index-2.
			for (int index = Count - 1; index >= 1; index--)
			{
				bool found = false;
				LayoutBox current = this[index];
				LayoutBox previous = this[index - 1];
				LayoutBox combined = null;
				float offset = 0f;
				if (Overlaps(horizontal, current, previous, current.zne() + previous.zne()) && SequenceHelper.hxa(current.znk(), previous.znk()))
				{
					if (horizontal)
					{
						// With zne values of 2 and 2 the limit is 2. Y values 10 and 11.5 give
						// offset 1.5 and a merged line at y 10.75.
						if (current.znj().Y - previous.znj().Y <= (current.zne() + previous.zne()) / 2f)
						{
							found = true;
							offset = current.znj().Y - previous.znj().Y;
							float y = previous.znj().Y + offset / 2f;
							combined = new LayoutBox(new PointF(Math.Min(current.znp().X, previous.znp().X), y), new PointF(Math.Max(current.znq().X, previous.znq().X), y));
						}
					}
					else if (current.znj().X - previous.znj().X <= (current.zne() + previous.zne()) / 2f)
					{
						found = true;
						offset = (current.znj().X - previous.znj().X) / 2f;
						float x = previous.znj().X + offset;
						combined = new LayoutBox(new PointF(x, Math.Min(current.zno().Y, previous.zno().Y)), new PointF(x, Math.Max(current.zni().Y, previous.zni().Y)));
					}
				}
				if (found)
				{
					removed.Add(index);
					// The merged box gets zne equal to half the summed zne plus offset, and the
					// smaller hvw of the two.
					combined.__n5feceb66ffc86f38d952786c((current.zne() + previous.zne()) / 2f + offset);
					combined.hvx(Math.Min(current.hvw(), previous.hvw()));
					combined.__n5feceb66ffc86f38d952786c(current.znk());
					this[index - 1] = combined;
					merged = true;
				}
			}
			for (int i = 0; i < removed.Count; i++)
			{
				Items2.RemoveAt((int)removed[i]);
			}
		}
		while (merged);
	}

	private static bool Overlaps(bool horizontal, LayoutBox reference, LayoutBox candidate, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (horizontal)
		{
			low = reference.znp().X - tolerance;
			high = reference.znq().X + tolerance;
			start = candidate.znp().X;
			end = candidate.znq().X;
		}
		else
		{
			low = reference.zno().Y - tolerance;
			high = reference.zni().Y + tolerance;
			start = candidate.zno().Y;
			end = candidate.zni().Y;
		}
		// Only candidate endpoints are tested against the reference span, which is widened by
		// tolerance on both sides.
		if (start >= low && start <= high)
		{
			return true;
		}
		return end >= low && end <= high;
	}

	internal override void DrawIndices(Graphics graphics, PointF origin)
	{
		// The index label is drawn at each box's znp X and zno Y, shifted by origin.
		for (int i = 0; i < Count; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, origin);
			graphics.DrawString(i.ToString(), new Font("", 3f), new SolidBrush(Color.Black), this[i].znp().X - origin.X, this[i].zno().Y - origin.Y);
		}
	}

	internal void SortByColumns()
	{
		// znh is called on boxes whose znj comes after znl (larger X, or equal X and larger Y)
		// before sorting with the znf comparer.
		for (int i = 0; i < Count; i++)
		{
			if (this[i].znj().X > this[i].znl().X)
			{
				this[i].znh();
			}
			else if (this[i].znj().X == this[i].znl().X && this[i].znj().Y > this[i].znl().Y)
			{
				this[i].znh();
			}
		}
		Items2.Sort(LayoutBox.znf());
	}

	internal void SortByRows()
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].znj().Y > this[i].znl().Y)
			{
				this[i].znh();
			}
			else if (this[i].znj().Y == this[i].znl().Y && this[i].znj().X > this[i].znl().X)
			{
				this[i].znh();
			}
		}
		Items2.Sort(LayoutBox.__n5feceb66ffc86f38d952786c());
	}

	internal void AddBox(LayoutBox box)
	{
		// Duplicates, as judged by LayoutBox.zne, are ignored, so they change neither the extents
		// nor the owner.
		if (Contains(box))
		{
			return;
		}
		Items2.Add(box);
		MinExtent = Math.Min(MinExtent, box.hvw());
		MaxExtent = Math.Max(MaxExtent, box.hvw());
		if (HasOwner)
		{
			Owner.__n5feceb66ffc86f38d952786c(box);
		}
	}

	internal bool Contains(LayoutBox box)
	{
		bool result = false;
		for (int i = 0; i < Count; i++)
		{
			if (LayoutBox.zne(this[i], box))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal bool Remove(LayoutBox box)
	{
		// Scanning from the end removes only the last matching entry.
		for (int i = Count - 1; i >= 0; i--)
		{
			if (LayoutBox.zne(this[i], box))
			{
				Items2.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	internal bool ContainsAny(LayoutGroup other)
	{
		bool result = false;
		// Removes each of other's boxes from this group and returns true if at least one was
		// removed.
		for (int i = 0; i < other.Count; i++)
		{
			result |= Remove(other[i]);
		}
		return result;
	}
}
