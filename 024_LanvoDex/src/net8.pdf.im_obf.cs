/*
 * Keeps a list of layout elements and merges those that lie close together along one axis. Layout
 * sorts the list for the chosen direction. It then keeps folding each element into its
 * predecessor, when their ranges overlap and their cross-axis offset is small enough, until a pass
 * merges nothing. AdjustOverlaps sorts this list and a second aligner crosswise and groups runs
 * whose wze points nearly line up. It then merges neighbours whose gap is below a width that
 * partly comes from the second aligner. AddElement skips duplicates, tracks the lowest and highest
 * hhb value seen, and forwards new elements to the sink when one was given.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ElementAligner : ElementBase
{
	internal ElementAligner()
	{
		// The running maximum starts at the short minimum and the running minimum at the short
		// maximum, so the first AddElement replaces both.
		acss = -32768;
		acst = 32767;
		acsu = new ArrayList();
	}

	internal ElementAligner(ElementSink sink)
	{
		acss = -32768;
		acst = 32767;
		acsu = new ArrayList();
		acsr = sink;
		// Only this constructor sets the flag, so only aligners built with a sink forward added
		// elements.
		acsq = true;
	}

	internal LayoutElement this[int index]
	{
		get
		{
			return (LayoutElement)acsu[index];
		}
		set
		{
			// The setter only replaces existing slots; an index at or past the count throws
			// instead of growing the list.
			if (index >= ElementCount)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\u140dq\u0011ٓ\ud818ܕ࢘༜ઞຠ钢IJ軬矮\u0932ݲ\udeb4\u0a36෸蕺࿼쭾휀힂\u0942犄湆搈\ueadaὌ὎ῐ⁒㡔㱖㕘㝚㩜㵞㽠\ud81cྂ\u008dⰆ䔐䰒夔堖䤘娚䄜\u2d27\ue01b然属≠\u5426䰬", 13));
			}
			acsu[index] = value;
		}
	}

	internal void AdjustOverlaps(bool horizontal, ElementAligner other)
	{
		SortForDirection(horizontal, other);
		ArrayList group = new ArrayList();
		ArrayList removed = new ArrayList();
		// Starts at 1 because each step compares an element with the one before it.
		int index = 1;
		while (index < ElementCount)
		{
			group.Clear();
			// Extends the run while consecutive wze points differ by under 3 on the cross axis;
			// e.g. Y values 10, 11.5, 13 group indices 0 to 2, while 10 then 14 breaks.
			while (true)
			{
				PointF previous = this[index - 1].wze();
				PointF current = this[index].wze();
				bool aligned = horizontal
					? Math.Abs(previous.Y - current.Y) < 3f
					: Math.Abs(previous.X - current.X) < 3f;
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
				if (index == ElementCount)
				{
					break;
				}
			}
			// MergeGroup does nothing for an empty group; advancing past the break makes the next
			// run start at the element that broke this one.
			MergeGroup(horizontal, this, other, group, removed);
			index++;
		}
		// Removals wait until every group is merged so the stored indices still refer to the
		// unchanged list.
		removed.Sort(GeometryUtil.hif());
		for (int i = 0; i < removed.Count; i++)
		{
			acsu.RemoveAt((int)removed[i]);
		}
	}

	private void MergeGroup(bool horizontal, ElementAligner target, ElementAligner crossing, ArrayList group, ArrayList removed)
	{
		float[] positions = new float[group.Count];
		for (int i = 0; i < group.Count; i++)
		{
			LayoutElement element = target[(int)group[i]];
			positions[i] = horizontal ? element.wzk().X : element.wzj().Y;
		}
		// GeometryUtil.hif returns an index order over the positions, so neighbours are compared
		// in position order along the main axis.
		int[] order = GeometryUtil.hif(positions);
		for (int i = 1; i < group.Count; i++)
		{
			LayoutElement first = target[(int)group[order[i - 1]]];
			LayoutElement second = target[(int)group[order[i]]];
			float gap;
			if (horizontal)
			{
				gap = Math.Min(Math.Abs(first.wze().X - second.wze().X), Math.Abs(first.wzg().X - second.wze().X));
			}
			else
			{
				gap = Math.Min(Math.Abs(first.wze().Y - second.wze().Y), Math.Abs(first.wzg().Y - second.wze().Y));
			}
			// A merged element replaces the later one and becomes the first of the next pair, so a
			// chain of close elements collapses into the last slot while earlier slots are queued
			// for removal.
			if (GeometryUtil.hif(first.wzf(), second.wzf()) && gap < 2f * GetCrossingWidth(horizontal, first, second, crossing))
			{
				target[(int)group[order[i]]] = LayoutElement.__n5feceb66ffc86f38d952786c(second, first);
				removed.Add((int)group[order[i - 1]]);
			}
		}
	}

	private void SortForDirection(bool horizontal, ElementAligner other)
	{
		if (horizontal)
		{
			SortByHorizontal();
			other.SortByVertical();
			return;
		}
		SortByVertical();
		other.SortByHorizontal();
	}

	private float GetCrossingWidth(bool horizontal, LayoutElement first, LayoutElement second, ElementAligner crossing)
	{
		// Stays 0 when no crossing element lies in the span, so the result is then only the two
		// elements' wyz sum.
		float width = 0f;
		if (horizontal)
		{
			// Takes the first crossing element whose wze X lies between first's wzl X and second's
			// wzk X, each widened by that element's wyz.
			for (int i = 0; i < crossing.ElementCount; i++)
			{
				LayoutElement element = crossing[i];
				if (element.wze().X <= second.wzk().X + element.wyz() && element.wze().X >= first.wzl().X - element.wyz())
				{
					width = element.wyz();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < crossing.ElementCount; i++)
			{
				LayoutElement element = crossing[i];
				if (element.wze().Y <= first.wzd().Y + element.wyz() && element.wze().Y >= second.wzj().Y - element.wyz())
				{
					width = element.wyz();
					break;
				}
			}
		}
		return width + first.wyz() + second.wyz();
	}

	internal void Layout(bool horizontal)
	{
		if (horizontal)
		{
			SortByHorizontal();
		}
		else
		{
			SortByVertical();
		}
		// Repeats whole passes because a merge can bring new neighbours within reach; a pass with
		// no merge ends the loop.
		bool merged;
		do
		{
			ArrayList removed = new ArrayList();
			merged = false;
			// Walking backwards makes removed hold descending indices, so removing them in order
			// never shifts an index still to be removed.
			for (int index = ElementCount - 1; index >= 1; index--)
			{
				bool combine = false;
				LayoutElement current = this[index];
				LayoutElement previous = this[index - 1];
				LayoutElement combined = null;
				float spread = 0f;
				if (RangesOverlap(horizontal, current, previous, current.wyz() + previous.wyz()) && GeometryUtil.hif(current.wzf(), previous.wzf()))
				{
					if (horizontal)
					{
						// Merges when the Y offset is at most half the summed wyz; e.g. wyz 2 and
						// 4 allow an offset of 3 but not 3.5. The new line sits midway and spans
						// the outer ends.
						if (current.wze().Y - previous.wze().Y <= (current.wyz() + previous.wyz()) / 2f)
						{
							combine = true;
							spread = current.wze().Y - previous.wze().Y;
							float y = previous.wze().Y + spread / 2f;
							PointF start = new PointF(Math.Min(current.wzk().X, previous.wzk().X), y);
							PointF end = new PointF(Math.Max(current.wzl().X, previous.wzl().X), y);
							combined = new LayoutElement(start, end);
						}
					}
					else if (current.wze().X - previous.wze().X <= (current.wyz() + previous.wyz()) / 2f)
					{
						combine = true;
						// Here spread is already half the offset, so the amount added to the
						// combined value below is also halved.
						spread = (current.wze().X - previous.wze().X) / 2f;
						float x = previous.wze().X + spread;
						PointF start = new PointF(x, Math.Min(current.wzj().Y, previous.wzj().Y));
						PointF end = new PointF(x, Math.Max(current.wzd().Y, previous.wzd().Y));
						combined = new LayoutElement(start, end);
					}
				}
				if (combine)
				{
					removed.Add(index);
					// Passes the mean of both wyz values plus spread; e.g. 2 and 4 with a
					// horizontal offset of 1 give 4.
					combined.__n5feceb66ffc86f38d952786c((current.wyz() + previous.wyz()) / 2f + spread);
					combined.hhc(Math.Min(current.hhb(), previous.hhb()));
					combined.__n5feceb66ffc86f38d952786c(current.wzf());
					// The merged element replaces the predecessor, so the next backward step
					// compares it with the element before it.
					this[index - 1] = combined;
					merged = true;
				}
			}
			for (int i = 0; i < removed.Count; i++)
			{
				acsu.RemoveAt((int)removed[i]);
			}
		}
		while (merged);
	}

	private static bool RangesOverlap(bool horizontal, LayoutElement first, LayoutElement second, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (horizontal)
		{
			low = first.wzk().X - tolerance;
			high = first.wzl().X + tolerance;
			start = second.wzk().X;
			end = second.wzl().X;
		}
		else
		{
			low = first.wzj().Y - tolerance;
			high = first.wzd().Y + tolerance;
			start = second.wzj().Y;
			end = second.wzd().Y;
		}
		// Only second's endpoints are tested against first's range widened by tolerance on both
		// sides.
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

	internal override void Draw(Graphics graphics, PointF offset)
	{
		for (int i = 0; i < ElementCount; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
			// Each element is labelled with its index at its wzk X and wzj Y, shifted by offset.
			Font font = new Font(LanvoDex.Actions.PdfNamedAction.b("\u140dq\u0011ٓ\ud818ܕ࢘༜ઞຠ钢IJ軬矮\u0932ݲ\udeb4\u0a36෸蕺࿼쭾휀힂\u0942犄湆搈\ueadaὌ὎ῐ⁒㡔㱖㕘㝚㩜㵞㽠\ud81cྂ\u008dⰆ䔐䰒夔堖䤘娚䄜\u2d27\ue01b然属≠", 11), 3f);
			SolidBrush brush = new SolidBrush(Color.Black);
			graphics.DrawString(i.ToString(), font, brush, this[i].wzk().X - offset.X, this[i].wzj().Y - offset.Y);
		}
	}

	internal void SortByVertical()
	{
		for (int i = 0; i < ElementCount; i++)
		{
			PointF start = this[i].wze();
			PointF end = this[i].wzg();
			// Calls wzc on elements whose wze comes after wzg in X-then-Y order before sorting
			// with the wza comparer.
			if (start.X > end.X || (start.X == end.X && start.Y > end.Y))
			{
				this[i].wzc();
			}
		}
		acsu.Sort(LayoutElement.wza());
	}

	internal void SortByHorizontal()
	{
		for (int i = 0; i < ElementCount; i++)
		{
			PointF start = this[i].wze();
			PointF end = this[i].wzg();
			// Same step as the vertical sort but in Y-then-X order.
			if (start.Y > end.Y || (start.Y == end.Y && start.X > end.X))
			{
				this[i].wzc();
			}
		}
		acsu.Sort(LayoutElement.__n5feceb66ffc86f38d952786c());
	}

	internal void AddElement(LayoutElement element)
	{
		if (ContainsElement(element))
		{
			return;
		}
		acsu.Add(element);
		// The hhb extremes only widen here; removing elements never narrows them.
		acst = Math.Min(acst, element.hhb());
		acss = Math.Max(acss, element.hhb());
		if (acsq)
		{
			acsr.__n5feceb66ffc86f38d952786c(element);
		}
	}

	internal bool ContainsElement(LayoutElement element)
	{
		for (int i = 0; i < ElementCount; i++)
		{
			if (LayoutElement.wyz(this[i], element))
			{
				return true;
			}
		}
		return false;
	}

	internal bool RemoveElement(LayoutElement element)
	{
		// Scans from the end, so only the last matching element is removed.
		for (int i = ElementCount - 1; i >= 0; i--)
		{
			if (LayoutElement.wyz(this[i], element))
			{
				acsu.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	internal bool RemoveElementsOf(ElementAligner other)
	{
		bool result = false;
		for (int i = 0; i < other.ElementCount; i++)
		{
			// True when at least one element of other was found; each call removes at most one
			// match.
			result |= RemoveElement(other[i]);
		}
		return result;
	}

	internal int ElementCount
	{
		get
		{
			return acsu.Count;
		}
	}
}
