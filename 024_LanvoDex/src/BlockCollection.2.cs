/*
 * Holds an ordered list of Block items and merges neighbouring ones along one axis.
 * NormalizeVertical and NormalizeHorizontal flip each block so its xbm end comes first and then
 * sort the list. Arrange and BuildSegments both normalize first, because their tests only compare
 * entries that sit next to each other. Arrange merges aligned blocks across gaps whose allowed
 * size comes from a second, crossing collection, while BuildSegments keeps fusing close parallel
 * pairs into midline segments until a pass merges nothing. AddItem tracks the hje range in acuy
 * and acux and forwards each new block to the parent, if one was given.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

internal class BlockCollection : ItemBase
{
	internal Block this[int index]
	{
		get
		{
			return (Block)this.acuz[index];
		}
		set
		{
			// The setter checks only the upper bound, so a negative index reaches ArrayList and
			// throws there.
			if (index < this.Count)
			{
				this.acuz[index] = value;
				return;
			}
			throw new ArgumentException("Index is out of range.");
		}
	}

	internal BlockCollection()
	{
		// acux starts at the lowest short value and acuy at the highest, so the first AddItem sets
		// both to that block's hje.
		this.acux = -32768;
		this.acuy = 32767;
		this.acuz = new ArrayList();
	}

	internal BlockCollection(ParentContainer parent)
	{
		this.acux = -32768;
		this.acuy = 32767;
		this.acuz = new ArrayList();
		this.acuw = parent;
		// acuv marks that acuw is set, so AddItem forwards each new block to it.
		this.acuv = true;
	}

	internal void Arrange(bool vertical, BlockCollection other)
	{
		this.NormalizeBoth(vertical, other);
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		int i = 1;
		// Each outer pass collects one run of consecutive entries whose xbm differs by less than 3
		// on the compared axis, then hands the run to MergeGroup. A mismatch ends the run; an
		// empty run does nothing.
		while (i < this.Count)
		{
			arrayList.Clear();
			do
			{
				Block previous = this[i - 1];
				Block current = this[i];
				bool flag;
				if (vertical)
				{
					PointF location = previous.xbm();
					flag = (Math.Abs(location.Y - current.xbm().Y) < 3f);
				}
				else
				{
					PointF location2 = previous.xbm();
					flag = (Math.Abs(location2.X - current.xbm().X) < 3f);
				}
				if (!flag)
				{
					break;
				}
				if (!arrayList.Contains(i - 1))
				{
					arrayList.Add(i - 1);
				}
				if (!arrayList.Contains(i))
				{
					arrayList.Add(i);
				}
				i++;
			}
			while (i != this.Count);
			this.MergeGroup(vertical, this, other, arrayList, arrayList2);
			i++;
		}
		// Indices are removed only after every group is processed, so the indices stay valid
		// during merging. Each RemoveAt shifts later entries down by one, so the comparer's order
		// decides which blocks are removed.
		arrayList2.Sort(GeometryHelper.hki());
		for (int j = 0; j < arrayList2.Count; j++)
		{
			this.acuz.RemoveAt((int)arrayList2[j]);
		}
	}

	private void MergeGroup(bool vertical, BlockCollection source, BlockCollection crossing, ArrayList group, ArrayList removed)
	{
		float[] array = new float[group.Count];
		for (int i = 0; i < group.Count; i++)
		{
			if (vertical)
			{
				array[i] = source[(int)group[i]].xbs().X;
			}
			else
			{
				array[i] = source[(int)group[i]].xbr().Y;
			}
		}
		// The result of hki is used as positions into group, and each adjacent pair of those
		// positions is tested.
		int[] array2 = GeometryHelper.hki(array);
		for (int j = 1; j < group.Count; j++)
		{
			Block first = source[(int)group[array2[j - 1]]];
			Block second = source[(int)group[array2[j]]];
			float num;
			if (vertical)
			{
				PointF location = first.xbm();
				num = Math.Min(Math.Abs(location.X - second.xbm().X), Math.Abs(first.xbo().X - second.xbm().X));
			}
			else
			{
				PointF location2 = first.xbm();
				num = Math.Min(Math.Abs(location2.Y - second.xbm().Y), Math.Abs(first.xbo().Y - second.xbm().Y));
			}
			// Example: if first, second and the crossing block each have xbh 1, the threshold is 2
			// × (1 + 1 + 1) = 6.
			bool flag = GeometryHelper.hki(first.xbn(), second.xbn()) && num < 2f * this.FindCrossingWidth(vertical, first, second, crossing);
			if (flag)
			{
				// The merged block replaces second, so at the next j it is read as first and
				// merges can chain along the group.
				source[(int)group[array2[j]]] = Block.__n5feceb66ffc86f38d952786c(second, first);
				removed.Add((int)group[array2[j - 1]]);
			}
		}
	}

	private void NormalizeBoth(bool vertical, BlockCollection other)
	{
		if (vertical)
		{
			this.NormalizeVertical();
			other.NormalizeHorizontal();
			return;
		}
		this.NormalizeHorizontal();
		other.NormalizeVertical();
	}

	private float FindCrossingWidth(bool vertical, Block first, Block second, BlockCollection crossing)
	{
		float width = 0f;
		if (vertical)
		{
			for (int i = 0; i < crossing.Count; i++)
			{
				Block block = crossing[i];
				// Takes the first crossing block whose xbm lies between the two blocks, with the
				// span widened by its own xbh. If no block qualifies, only the two xbh values are
				// summed.
				if (block.xbm().X <= second.xbs().X + block.xbh() && block.xbm().X >= first.xbt().X - block.xbh())
				{
					width = block.xbh();
					break;
				}
			}
		}
		else
		{
			for (int j = 0; j < crossing.Count; j++)
			{
				Block block2 = crossing[j];
				if (block2.xbm().Y <= first.xbl().Y + block2.xbh() && block2.xbm().Y >= second.xbr().Y - block2.xbh())
				{
					width = block2.xbh();
					break;
				}
			}
		}
		return width + first.xbh() + second.xbh();
	}

	internal void BuildSegments(bool vertical)
	{
		if (vertical)
		{
			this.NormalizeVertical();
		}
		else
		{
			this.NormalizeHorizontal();
		}
		bool merged;
		do
		{
			ArrayList arrayList = new ArrayList();
			merged = false;
			// The pass walks downward, so the indices it collects are in descending order and
			// removing them in that order never shifts one still pending. The segment written to
			// i-1 becomes current at the next step, so a chain can collapse in one pass.
			for (int i = this.Count - 1; i >= 1; i--)
			{
				bool flag = false;
				Block current = this[i];
				Block previous = this[i - 1];
				Block segment = null;
				float num = 0f;
				if (Overlaps(vertical, current, previous, current.xbh() + previous.xbh()) && GeometryHelper.hki(current.xbn(), previous.xbn()))
				{
					if (vertical)
					{
						PointF location = current.xbm();
						// Example: previous Y 10, current Y 12, both xbh 2: 2 ≤ 2, so num is 2,
						// the midline is 11 and the segment value is 2 + 2 = 4.
						if (location.Y - previous.xbm().Y <= (current.xbh() + previous.xbh()) / 2f)
						{
							flag = true;
							num = current.xbm().Y - previous.xbm().Y;
							float num2 = previous.xbm().Y + num / 2f;
							segment = new Block(new PointF(Math.Min(current.xbs().X, previous.xbs().X), num2), new PointF(Math.Max(current.xbt().X, previous.xbt().X), num2));
						}
					}
					else
					{
						PointF location2 = current.xbm();
						if (location2.X - previous.xbm().X <= (current.xbh() + previous.xbh()) / 2f)
						{
							flag = true;
							// Here num is already halved. With X 10 and 12 and both xbh 2, num is
							// 1, the midline is 11 and the segment value is 3.
							num = (current.xbm().X - previous.xbm().X) / 2f;
							float num3 = previous.xbm().X + num;
							segment = new Block(new PointF(num3, Math.Min(current.xbr().Y, previous.xbr().Y)), new PointF(num3, Math.Max(current.xbl().Y, previous.xbl().Y)));
						}
					}
				}
				if (flag)
				{
					arrayList.Add(i);
					segment.__n5feceb66ffc86f38d952786c((current.xbh() + previous.xbh()) / 2f + num);
					segment.hjf(Math.Min(current.hje(), previous.hje()));
					segment.__n5feceb66ffc86f38d952786c(current.xbn());
					this[i - 1] = segment;
					merged = true;
				}
			}
			for (int j = 0; j < arrayList.Count; j++)
			{
				this.acuz.RemoveAt((int)arrayList[j]);
			}
		}
		while (merged);
	}

	private static bool Overlaps(bool vertical, Block first, Block second, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (vertical)
		{
			low = first.xbs().X - tolerance;
			high = first.xbt().X + tolerance;
			start = second.xbs().X;
			end = second.xbt().X;
		}
		else
		{
			low = first.xbr().Y - tolerance;
			high = first.xbl().Y + tolerance;
			start = second.xbr().Y;
			end = second.xbl().Y;
		}
		// Returns true only when an endpoint of second falls inside first's widened span. If
		// second's span covers that whole widened span, both endpoints lie outside and the result
		// is false.
		if (start >= low && start <= high)
		{
			return true;
		}
		return end >= low && end <= high;
	}

	internal override void Draw(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < this.Count; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			string s = i.ToString();
			// Each block is labelled with its list index at its xbs X and xbr Y, shifted by
			// offset.
			Font font = new Font("Microsoft Sans Serif", 3f);
			SolidBrush brush = new SolidBrush(Color.Black);
			PointF location = this[i].xbs();
			float x = location.X - offset.X;
			PointF location2 = this[i].xbr();
			graphics.DrawString(s, font, brush, x, location2.Y - offset.Y);
		}
	}

	internal void NormalizeHorizontal()
	{
		for (int i = 0; i < this.Count; i++)
		{
			PointF location = this[i].xbm();
			// Flips blocks whose xbm X is past xbo X; when the X values are equal, Y breaks the
			// tie. The sort afterwards depends on this orientation.
			if (location.X > this[i].xbo().X)
			{
				this[i].xbk();
			}
			else
			{
				PointF location2 = this[i].xbm();
				if (location2.X == this[i].xbo().X)
				{
					PointF location3 = this[i].xbm();
					if (location3.Y > this[i].xbo().Y)
					{
						this[i].xbk();
					}
				}
			}
		}
		this.acuz.Sort(Block.xbi());
	}

	internal void NormalizeVertical()
	{
		for (int i = 0; i < this.Count; i++)
		{
			PointF location = this[i].xbm();
			if (location.Y > this[i].xbo().Y)
			{
				this[i].xbk();
			}
			else
			{
				PointF location2 = this[i].xbm();
				if (location2.Y == this[i].xbo().Y)
				{
					PointF location3 = this[i].xbm();
					if (location3.X > this[i].xbo().X)
					{
						this[i].xbk();
					}
				}
			}
		}
		this.acuz.Sort(Block.__n5feceb66ffc86f38d952786c());
	}

	internal void AddItem(Block block)
	{
		// Equality is decided by Block.xbh, so equal blocks are skipped and the hje range is not
		// updated for them.
		if (this.Contains(block))
		{
			return;
		}
		this.acuz.Add(block);
		this.acuy = Math.Min(this.acuy, block.hje());
		this.acux = Math.Max(this.acux, block.hje());
		if (this.acuv)
		{
			this.acuw.__n5feceb66ffc86f38d952786c(block);
		}
	}

	internal bool Contains(Block block)
	{
		bool result = false;
		for (int i = 0; i < this.Count; i++)
		{
			if (Block.xbh(this[i], block))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal bool Remove(Block block)
	{
		bool result = false;
		// Scans from the end and removes only the last match.
		for (int i = this.Count - 1; i >= 0; i--)
		{
			if (Block.xbh(this[i], block))
			{
				this.acuz.RemoveAt(i);
				result = true;
				break;
			}
		}
		return result;
	}

	internal bool ContainsAll(BlockCollection other)
	{
		bool result = false;
		for (int i = 0; i < other.Count; i++)
		{
			// Removes every block of other that it finds and returns true if at least one removal
			// happened.
			result |= this.Remove(other[i]);
		}
		return result;
	}

	internal int Count
	{
		get
		{
			return this.acuz.Count;
		}
	}
}
