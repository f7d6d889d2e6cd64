/*
 * Holds an ArrayList of Box objects and combines nearby boxes along one axis, either horizontal or
 * vertical. AlignBoxes sorts this collection one way and a crossing collection the other way,
 * groups neighbours whose spq coordinates lie within 3 units, and lets AlignGroup merge pairs that
 * are closer than twice the spacing from GetSpacing. MergeBoxes repeats passes over adjacent
 * sorted boxes until no pass combines any pair. AddBox drops duplicates by Box.spj, tracks the
 * lowest and highest csg value in csl and csk, and forwards new boxes to an optional BoxConsumer.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Annotations;

internal class BoxCollection : DrawableElement
{
	internal BoxCollection()
	{
		// csk starts at the lowest short value and csl at the highest, so the first AddBox sets
		// both to that box's csg.
		this.csk = -32768;
		this.csl = 32767;
		this.csn = new ArrayList();
	}

	internal BoxCollection(BoxConsumer consumer)
	{
		this.csk = -32768;
		this.csl = 32767;
		this.csn = new ArrayList();
		this.csj = consumer;
		// csi is set only here, so only this constructor makes AddBox forward boxes to the
		// consumer.
		this.csi = true;
	}

	internal Box this[int index]
	{
		get
		{
			return (Box)this.csn[index];
		}
		set
		{
			// An index at or past Count throws ArgumentException; a negative index reaches the
			// ArrayList, which throws its own exception.
			if (index < this.Count)
			{
				this.csn[index] = value;
				return;
			}
			throw new ArgumentException(Pdf3DActivation.b("", 8));
		}
	}

	internal void AlignBoxes(bool horizontal, BoxCollection crossing)
	{
		this.SortBoth(horizontal, crossing);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		// Each inner pass compares box index-1 with box index, so index starts at 1; with fewer
		// than two boxes nothing is grouped.
		int index = 1;
		while (index < this.Count)
		{
			group.Clear();
			while (true)
			{
				Box previous = this[index - 1];
				Box current = this[index];
				bool sameLine;
				if (horizontal)
				{
					// Example with horizontal set: spq Y values 10, 11.5 and 20 put boxes 0 and 1
					// in one group, and the 8.5 gap to box 2 ends the group.
					sameLine = Math.Abs(previous.spq().Y - current.spq().Y) < 3f;
				}
				else
				{
					sameLine = Math.Abs(previous.spq().X - current.spq().X) < 3f;
				}
				if (!sameLine)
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
				if (index == this.Count)
				{
					break;
				}
			}
			// AlignGroup receives an empty group when the first pair already differs, and then
			// does nothing.
			this.AlignGroup(horizontal, this, crossing, group, removed);
			index++;
		}
		removed.Sort(DrawingHelper.adwy());
		for (int i = 0; i < removed.Count; i++)
		{
			// Removal uses the order produced by sorting with DrawingHelper.adwy().
			this.csn.RemoveAt((int)removed[i]);
		}
	}

	private void AlignGroup(bool horizontal, BoxCollection boxes, BoxCollection crossing, ArrayList group, ArrayList removed)
	{
		float[] positions = new float[group.Count];
		if (horizontal)
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = boxes[(int)group[i]].spu().X;
			}
		}
		else
		{
			for (int i = 0; i < group.Count; i++)
			{
				positions[i] = boxes[(int)group[i]].spt().Y;
			}
		}
		// The index array from DrawingHelper.adwy is walked pairwise, so each box is compared only
		// with its neighbour in that order.
		int[] order = DrawingHelper.adwy(positions);
		int index = 1;
		while (index < group.Count)
		{
			Box first = boxes[(int)group[order[index - 1]]];
			Box second = boxes[(int)group[order[index]]];
			float distance;
			if (horizontal)
			{
				distance = Math.Min(Math.Abs(first.spq().X - second.spq().X), Math.Abs(first.spr().X - second.spq().X));
			}
			else
			{
				distance = Math.Min(Math.Abs(first.spq().Y - second.spq().Y), Math.Abs(first.spr().Y - second.spq().Y));
			}
			// Example: a crossing spv of 1 and box spv values of 0.5 and 0.5 give a spacing of 2,
			// so boxes join when their distance is below 4 and adwy accepts their spp values.
			bool join = DrawingHelper.adwy(first.spp(), second.spp()) && distance < 2f * this.GetSpacing(horizontal, first, second, crossing);
			if (join)
			{
				// The merged box replaces the later slot, so on the next step it becomes first and
				// can absorb further boxes in a chain.
				boxes[(int)group[order[index]]] = Box.Merge(second, first);
				removed.Add((int)group[order[index - 1]]);
			}
			index++;
		}
	}

	private void SortBoth(bool horizontal, BoxCollection other)
	{
		if (horizontal)
		{
			this.SortByX();
			other.SortByY();
			return;
		}
		this.SortByY();
		other.SortByX();
	}

	private float GetSpacing(bool horizontal, Box first, Box second, BoxCollection lines)
	{
		float spacing = 0f;
		if (horizontal)
		{
			for (int i = 0; i < lines.Count; i++)
			{
				Box line = lines[i];
				// The first crossing box whose spq coordinate falls between the two boxes, widened
				// by its own spv, supplies the spacing; if none matches, only the two boxes' spv
				// values count.
				if (line.spq().X <= second.spu().X + line.spv() && line.spq().X >= first.spo().X - line.spv())
				{
					spacing = line.spv();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < lines.Count; i++)
			{
				Box line = lines[i];
				if (line.spq().Y <= first.spn().Y + line.spv() && line.spq().Y >= second.spt().Y - line.spv())
				{
					spacing = line.spv();
					break;
				}
			}
		}
		return spacing + first.spv() + second.spv();
	}

	internal void MergeBoxes(bool horizontal)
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
			// The loop walks downward, so removed holds descending indices and each RemoveAt
			// leaves the lower indices still valid.
			for (int index = this.Count - 1; index >= 1; index--)
			{
				bool combine = false;
				Box current = this[index];
				Box previous = this[index - 1];
				Box joined = null;
				float offset = 0f;
				if (Overlaps(horizontal, current, previous, current.spv() + previous.spv()) && DrawingHelper.adwy(current.spp(), previous.spp()))
				{
					if (horizontal)
					{
						// Example: spv 2 and 2 with Y values 10 and 11.5 give a difference of 1.5,
						// which is within 2, so the boxes join at Y 10.75 with thickness 2 + 1.5 =
						// 3.5.
						if (current.spq().Y - previous.spq().Y <= (current.spv() + previous.spv()) / 2f)
						{
							combine = true;
							offset = current.spq().Y - previous.spq().Y;
							float y = previous.spq().Y + offset / 2f;
							joined = new Box(new PointF(Math.Min(current.spu().X, previous.spu().X), y), new PointF(Math.Max(current.spo().X, previous.spo().X), y));
						}
					}
					else if (current.spq().X - previous.spq().X <= (current.spv() + previous.spv()) / 2f)
					{
						combine = true;
						// Unlike the horizontal case, the offset here is already halved before it
						// goes into the thickness.
						offset = (current.spq().X - previous.spq().X) / 2f;
						float x = previous.spq().X + offset;
						joined = new Box(new PointF(x, Math.Min(current.spt().Y, previous.spt().Y)), new PointF(x, Math.Max(current.spn().Y, previous.spn().Y)));
					}
				}
				if (combine)
				{
					removed.Add(index);
					joined.SetThickness((current.spv() + previous.spv()) / 2f + offset);
					joined.csh(Math.Min(current.csg(), previous.csg()));
					joined.SetAppearance(current.spp());
					this[index - 1] = joined;
					merged = true;
				}
			}
			for (int i = 0; i < removed.Count; i++)
			{
				this.csn.RemoveAt((int)removed[i]);
			}
		}
		while (merged);
	}

	/// <summary>
	/// Returns true only if an endpoint of second lies inside first's range widened by tolerance on
	/// both sides, so a second box that spans past both ends of first returns false.
	/// </summary>
	private static bool Overlaps(bool horizontal, Box first, Box second, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (horizontal)
		{
			low = first.spu().X - tolerance;
			high = first.spo().X + tolerance;
			start = second.spu().X;
			end = second.spo().X;
		}
		else
		{
			low = first.spt().Y - tolerance;
			high = first.spn().Y + tolerance;
			start = second.spt().Y;
			end = second.spn().Y;
		}
		if (start >= low && start <= high)
		{
			return true;
		}
		return end >= low && end <= high;
	}

	/// <summary>
	/// draw the vertex points
	/// </summary>
	/// <param name="g">graphics to draw points</param>
	/// <param name="sf">vertex left-up point</param>
	internal override void Draw(Graphics g, PointF sf)
	{
		for (int i = 0; i < this.Count; i++)
		{
			this[i].Draw(g, sf);
			// Each box is labelled with its index at its spu X and spt Y, shifted by sf.
			g.DrawString(i.ToString(), new Font(Pdf3DActivation.b("", 8), 3f), new SolidBrush(Color.Black), this[i].spu().X - sf.X, this[i].spt().Y - sf.Y);
		}
	}

	internal void SortByY()
	{
		for (int index = 0; index < this.Count; index++)
		{
			// spm is called on boxes whose spq X is greater than their spr X, or whose X values
			// are equal and spq Y is greater, before sorting with Box.spk().
			if (this[index].spq().X > this[index].spr().X)
			{
				this[index].spm();
			}
			else if (this[index].spq().X == this[index].spr().X && this[index].spq().Y > this[index].spr().Y)
			{
				this[index].spm();
			}
		}
		this.csn.Sort(Box.spk());
	}

	internal void SortByX()
	{
		for (int index = 0; index < this.Count; index++)
		{
			// spm is called on boxes whose spq Y is greater than their spr Y, or whose Y values
			// are equal and spq X is greater, before sorting by X.
			if (this[index].spq().Y > this[index].spr().Y)
			{
				this[index].spm();
			}
			else if (this[index].spq().Y == this[index].spr().Y && this[index].spq().X > this[index].spr().X)
			{
				this[index].spm();
			}
		}
		this.csn.Sort(Box.GetXComparer());
	}

	internal void AddBox(Box box)
	{
		// A box that Box.spj matches to one already stored is ignored, so it changes neither the
		// bounds nor the consumer.
		if (this.ContainsBox(box))
		{
			return;
		}
		this.csn.Add(box);
		this.csl = Math.Min(this.csl, box.csg());
		this.csk = Math.Max(this.csk, box.csg());
		if (this.csi)
		{
			this.csj.zik(box);
		}
	}

	/// <summary>
	/// determine whether this vertex segment is repeat
	/// </summary>
	/// <param name="seg">the vertex segment</param>
	/// <returns>if repeat return true, otherwise return false</returns>
	internal bool ContainsBox(Box seg)
	{
		bool result = false;
		for (int i = 0; i < this.Count; i++)
		{
			if (Box.spj(this[i], seg))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	internal bool RemoveBox(Box box)
	{
		// Only the last match is removed, so other matching entries stay in the list.
		for (int i = this.Count - 1; i >= 0; i--)
		{
			if (Box.spj(this[i], box))
			{
				this.csn.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	internal bool ContainsAny(BoxCollection other)
	{
		bool flag = false;
		for (int index = 0; index < other.Count; index++)
		{
			// Each box of other is removed from this collection if it matches; the result is true
			// if at least one removal happened.
			flag |= this.RemoveBox(other[index]);
		}
		return flag;
	}

	internal int Count
	{
		get
		{
			return this.csn.Count;
		}
	}
}
