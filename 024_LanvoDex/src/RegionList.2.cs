/*
 * Merges and spreads a list of Region2 objects that is kept in an ArrayList, while tracking the
 * lowest and highest hmd() value added. SpreadRegions and ArrangeRegions both sort the list first,
 * through Normalize or SortHorizontal. They then merge neighbouring regions and delete the
 * absorbed entries afterwards, so that indices stay valid while they scan. MergeGroup, GetGap and
 * Overlaps supply the distance tests used for merging. AddRegion is the only member that updates
 * MinOffset and MaxOffset and notifies the optional sink.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class RegionList : LayoutBase
{
	internal RegionList()
	{
		// Starting from the opposite extremes means the first AddRegion sets both bounds to that
		// region's hmd(); for example, a first hmd of 5 gives MinOffset 5 and MaxOffset 5.
		this.MaxOffset = -32768;
		this.MinOffset = 32767;
		this.Regions = new ArrayList();
	}

	internal RegionList(RegionSink sink)
	{
		this.MaxOffset = -32768;
		this.MinOffset = 32767;
		this.Regions = new ArrayList();
		this.Sink = sink;
		// HasSink gates every call to Sink, so the parameterless constructor never touches it.
		this.HasSink = true;
	}

	internal Region2 this[int index]
	{
		get
		{
			return (Region2)this.Regions[index];
		}
		set
		{
			// Only the upper bound is checked here; a negative index still reaches ArrayList,
			// which throws ArgumentOutOfRangeException.
			if (index >= this.RegionCount)
			{
				throw new ArgumentException("쬭");
			}
			this.Regions[index] = value;
		}
	}

	/// <summary>
	/// Builds runs of consecutive regions whose xki() coordinate (Y when horizontal, X otherwise)
	/// differs from the previous one by less than 3, and hands each run to MergeGroup. Indices
	/// reported as removed are deleted only after every run is processed.
	/// </summary>
	internal void SpreadRegions(bool horizontal, RegionList other)
	{
		this.SortBoth(horizontal, other);
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		int i = 1;
		while (i < this.RegionCount)
		{
			arrayList.Clear();
			bool flag;
			do
			{
				Region2 previous = this[i - 1];
				Region2 current = this[i];
				if (horizontal)
				{
					PointF pointF = previous.xki();
					flag = Math.Abs(pointF.Y - current.xki().Y) < 3f;
				}
				else
				{
					PointF pointF2 = previous.xki();
					flag = Math.Abs(pointF2.X - current.xki().X) < 3f;
				}
				if (flag)
				{
					if (!arrayList.Contains(i - 1))
					{
						arrayList.Add(i - 1);
					}
					if (!arrayList.Contains(i))
					{
						arrayList.Add(i);
					}
					i++;
					if (i == this.RegionCount)
					{
						break;
					}
				}
			}
			while (flag);
			this.MergeGroup(horizontal, this, other, arrayList, arrayList2);
			// Skips the region that broke the run, which becomes the predecessor in the next
			// comparison.
			i++;
		}
		arrayList2.Sort(SortHelper.hnh());
		int m = 0;
		while (m < arrayList2.Count)
		{
			this.Regions.RemoveAt((int)arrayList2[m]);
			m++;
		}
	}

	/// <summary>
	/// Orders the run by xko().X or xkn().Y and walks it in that order. It merges each region into
	/// the next when SortHelper.hnh accepts their xkj() values and their distance is below twice
	/// GetGap. The merged result replaces the later slot, so it can absorb further regions, and the
	/// earlier index goes to removed.
	/// </summary>
	private void MergeGroup(bool horizontal, RegionList target, RegionList others, ArrayList indices, ArrayList removed)
	{
		float[] array = new float[indices.Count];
		if (horizontal)
		{
			int i = 0;
			while (i < indices.Count)
			{
				array[i] = target[(int)indices[i]].xko().X;
				i++;
			}
		}
		else
		{
			int j = 0;
			while (j < indices.Count)
			{
				array[j] = target[(int)indices[j]].xkn().Y;
				j++;
			}
		}
		int[] array2 = SortHelper.hnh(array);
		int k = 1;
		while (k < indices.Count)
		{
			bool flag;
			do
			{
				Region2 pointMarker = target[(int)indices[array2[k - 1]]];
				Region2 pointMarker2 = target[(int)indices[array2[k]]];
				float num;
				if (horizontal)
				{
					PointF pointF = pointMarker.xki();
					num = Math.Min(Math.Abs(pointF.X - pointMarker2.xki().X), Math.Abs(pointMarker.xkk().X - pointMarker2.xki().X));
				}
				else
				{
					PointF pointF2 = pointMarker.xki();
					num = Math.Min(Math.Abs(pointF2.Y - pointMarker2.xki().Y), Math.Abs(pointMarker.xkk().Y - pointMarker2.xki().Y));
				}
				flag = SortHelper.hnh(pointMarker.xkj(), pointMarker2.xkj()) && num < 2f * this.GetGap(horizontal, pointMarker, pointMarker2, others);
				if (flag)
				{
					target[(int)indices[array2[k]]] = Region2.__n5feceb66ffc86f38d952786c(pointMarker2, pointMarker);
					removed.Add((int)indices[array2[k - 1]]);
					k++;
					if (k == indices.Count)
					{
						break;
					}
				}
			}
			while (flag);
			k++;
		}
	}

	private void SortBoth(bool horizontal, RegionList other)
	{
		if (horizontal)
		{
			this.SortHorizontal();
			other.Normalize();
		}
		else
		{
			this.Normalize();
			other.SortHorizontal();
		}
	}

	/// <summary>
	/// Returns first.xkd() + second.xkd() plus the xkd() of the first region in others whose xki()
	/// falls within the pair's span widened by that region's xkd(). For example, with values of 1
	/// and 1 and a matching region at 0.5, the result is 2.5; with no match it is 2.
	/// </summary>
	private float GetGap(bool horizontal, Region2 first, Region2 second, RegionList others)
	{
		float result = 0f;
		int i = 0;
		while (i < others.RegionCount)
		{
			Region2 pointMarker = others[i];
			PointF pointF = pointMarker.xki();
			if (horizontal)
			{
				if (pointF.X <= second.xko().X + pointMarker.xkd() && pointF.X >= first.xkp().X - pointMarker.xkd())
				{
					result = pointMarker.xkd();
					break;
				}
			}
			else
			{
				if (pointF.Y <= first.xkh().Y + pointMarker.xkd() && pointF.Y >= second.xkn().Y - pointMarker.xkd())
				{
					result = pointMarker.xkd();
					break;
				}
			}
			i++;
		}
		return result + first.xkd() + second.xkd();
	}

	/// <summary>
	/// Repeats full passes until a pass makes no merge, because a merged region can overlap its new
	/// neighbour.
	/// </summary>
	internal void ArrangeRegions(bool horizontal)
	{
		if (horizontal)
		{
			this.SortHorizontal();
		}
		else
		{
			this.Normalize();
		}
		bool changed;
		do
		{
			ArrayList arrayList = new ArrayList();
			changed = false;
			// Scans downward so the indices collected in arrayList are in descending order, which
			// keeps the later RemoveAt calls from shifting positions that have not been removed
			// yet.
			for (int i = this.RegionCount - 1; i >= 1; i--)
			{
				Region2 current = this[i];
				Region2 previous = this[i - 1];
				Region2 pointMarker = null;
				float num = 0f;
				bool merged = false;
				if (RegionList.Overlaps(horizontal, current, previous, current.xkd() + previous.xkd()) && SortHelper.hnh(current.xkj(), previous.xkj()))
				{
					if (horizontal)
					{
						// For example, with xki().Y values of 10 and 12 and xkd() values of 2 and
						// 4, the difference 2 is within 3, so the two merge on the midline at Y
						// 11, spanning the outer X ends of both regions.
						if (current.xki().Y - previous.xki().Y <= (current.xkd() + previous.xkd()) / 2f)
						{
							merged = true;
							num = current.xki().Y - previous.xki().Y;
							float num3 = previous.xki().Y + num / 2f;
							pointMarker = new Region2(new PointF(Math.Min(current.xko().X, previous.xko().X), num3), new PointF(Math.Max(current.xkp().X, previous.xkp().X), num3));
						}
					}
					else
					{
						if (current.xki().X - previous.xki().X <= (current.xkd() + previous.xkd()) / 2f)
						{
							merged = true;
							num = (current.xki().X - previous.xki().X) / 2f;
							float num2 = previous.xki().X + num;
							pointMarker = new Region2(new PointF(num2, Math.Min(current.xkn().Y, previous.xkn().Y)), new PointF(num2, Math.Max(current.xkh().Y, previous.xkh().Y)));
						}
					}
				}
				if (merged)
				{
					arrayList.Add(i);
					// Continuing the example, the call passes (2+4)/2 + 2 = 5, and the merged
					// region keeps the smaller hmd() and current's xkj().
					pointMarker.__n5feceb66ffc86f38d952786c((current.xkd() + previous.xkd()) / 2f + num);
					pointMarker.hme(Math.Min(current.hmd(), previous.hmd()));
					pointMarker.__n5feceb66ffc86f38d952786c(current.xkj());
					this[i - 1] = pointMarker;
					changed = true;
				}
			}
			int m = 0;
			while (m < arrayList.Count)
			{
				this.Regions.RemoveAt((int)arrayList[m]);
				m++;
			}
		}
		while (changed);
	}

	/// <summary>
	/// Tests whether either end of second lies inside first's span widened by margin on both sides;
	/// for example, first spans 10..20 with margin 2, giving 8..22, so a second region spanning
	/// 21..30 overlaps.
	/// </summary>
	private static bool Overlaps(bool horizontal, Region2 first, Region2 second, float margin)
	{
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		float num4 = 0f;
		if (horizontal)
		{
			num = first.xko().X - margin;
			num2 = first.xkp().X + margin;
			num3 = second.xko().X;
			num4 = second.xkp().X;
		}
		else
		{
			num = first.xkn().Y - margin;
			num2 = first.xkh().Y + margin;
			num3 = second.xkn().Y;
			num4 = second.xkh().Y;
		}
		return (num3 >= num && num3 <= num2) || (num4 >= num && num4 <= num2);
	}

	internal override void DrawLabels(Graphics graphics, PointF offset)
	{
		int i = 0;
		while (i < this.RegionCount)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			graphics.DrawString(i.ToString(), new Font("Arial", 3f), new SolidBrush(Color.Black), this[i].xko().X - offset.X, this[i].xkn().Y - offset.Y);
			i++;
		}
	}

	/// <summary>
	/// Calls xkg on each region whose xki() lies after xkk() in X, with ties decided by Y, and then
	/// sorts the list with the comparer from Region2.xke().
	/// </summary>
	internal void Normalize()
	{
		for (int i = 0; i < this.RegionCount; i++)
		{
			PointF pointF = this[i].xki();
			if (pointF.X > this[i].xkk().X)
			{
				this[i].xkg();
			}
			else if (pointF.X == this[i].xkk().X && pointF.Y > this[i].xkk().Y)
			{
				this[i].xkg();
			}
		}
		this.Regions.Sort(Region2.xke());
	}

	/// <summary>
	/// Works like Normalize but compares Y first and X on ties, and it sorts with the other Region2
	/// comparer.
	/// </summary>
	internal void SortHorizontal()
	{
		for (int i = 0; i < this.RegionCount; i++)
		{
			PointF pointF = this[i].xki();
			if (pointF.Y > this[i].xkk().Y)
			{
				this[i].xkg();
			}
			else if (pointF.Y == this[i].xkk().Y && pointF.X > this[i].xkk().X)
			{
				this[i].xkg();
			}
		}
		this.Regions.Sort(Region2.__n5feceb66ffc86f38d952786c());
	}

	/// <summary>
	/// Duplicates, as judged by Contains, are ignored entirely, and in that case neither the
	/// offsets nor the sink change.
	/// </summary>
	internal void AddRegion(Region2 region)
	{
		if (this.Contains(region))
		{
			return;
		}
		this.Regions.Add(region);
		this.MinOffset = Math.Min(this.MinOffset, region.hmd());
		this.MaxOffset = Math.Max(this.MaxOffset, region.hmd());
		if (this.HasSink)
		{
			this.Sink.__n5feceb66ffc86f38d952786c(region);
		}
	}

	internal bool Contains(Region2 region)
	{
		bool result = false;
		int i = 0;
		while (i < this.RegionCount)
		{
			// The static Region2.xkd decides whether two regions match; the search stops at the
			// first match.
			if (Region2.xkd(this[i], region))
			{
				result = true;
				break;
			}
			i++;
		}
		return result;
	}

	internal bool RemoveRegion(Region2 region)
	{
		bool result = false;
		// Searches from the end and removes only one matching entry, the last one.
		for (int i = this.RegionCount - 1; i >= 0; i--)
		{
			if (Region2.xkd(this[i], region))
			{
				this.Regions.RemoveAt(i);
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Removes each region of other from this list. It returns true if at least one removal
	/// happened, so a false result means nothing was found.
	/// </summary>
	internal bool ContainsAll(RegionList other)
	{
		bool result = false;
		int i = 0;
		while (i < other.RegionCount)
		{
			result |= this.RemoveRegion(other[i]);
			i++;
		}
		return result;
	}

	internal int RegionCount
	{
		get
		{
			return this.Regions.Count;
		}
	}
}
