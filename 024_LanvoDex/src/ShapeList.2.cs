/*
 * Keeps drawable elements across one or more segments held in kjk and presents them as one flat,
 * indexed list. Adding a Container moves its start Y onto a shared baseline, which is taken from
 * the first container added; -1 marks that no baseline is set yet. Offset, AverageSpacing,
 * TotalLength and ItemCount all walk that flat list, and the indexer maps a flat index to the
 * segment that holds it.
 */
using System;
using System.Collections;
using System.Drawing;

#pragma warning disable
internal partial class ShapeList : ItemList2
{
	static ShapeList()
	{
		UnsetBaseline = -1f;
	}

	internal ShapeList()
	{
		baseline = UnsetBaseline;
	}

	internal ShapeList(ArrayList items)
	{
		baseline = UnsetBaseline;
		kjk.anym(items);
	}

	internal ShapeList(BaseElement element)
	{
		baseline = UnsetBaseline;
		// A ShapeList argument is copied item by item through Add, so its containers are aligned
		// too; any other element is added as a single item.
		ShapeList list = element as ShapeList;
		if (list == null)
		{
			Add(element);
			return;
		}
		for (int i = 0; i < list.ItemCount; i++)
		{
			Add(list[i]);
		}
	}

	internal ElementItem GetSegment(int segmentIndex)
	{
		return new ElementItem(0, segmentIndex, kjk);
	}

	internal override bool Add(BaseElement element)
	{
		Container container = element as Container;
		if (container != null)
		{
			AlignToBaseline(container);
		}
		return base.Add(element);
	}

	private void AlignToBaseline(Container container)
	{
		// A container whose start Y is exactly -1 leaves the baseline looking unset, so the next
		// container sets it again.
		if (baseline == UnsetBaseline)
		{
			baseline = container.StartPoint.Y;
			return;
		}
		PointF start = container.StartPoint;
		if (start.Y == baseline)
		{
			return;
		}
		PointF current = container.StartPoint;
		container.StartPoint = new PointF(current.X, baseline);
	}

	internal void Offset(PointF offset)
	{
		for (int i = 0; i < ItemCount; i++)
		{
			PointF start = this[i].StartPoint;
			this[i].StartPoint = new PointF(start.X + offset.X, start.Y + offset.Y);
		}
	}

	internal override float AverageSpacing
	{
		get
		{
			// Averages n item spacings and n - 1 gaps between neighbours over 2n - 1 terms. For
			// example, spacings 2 and 4 with a gap of 3 give 9 / 3 = 3.
			float total = ItemCount > 0 ? this[ItemCount - 1].AverageSpacing : 0f;
			for (int i = 0; i < ItemCount - 1; i++)
			{
				total += (float)Geometry2.ajxs(this[i], this[i + 1]);
				total += this[i].AverageSpacing;
			}
			if (ItemCount > 0)
			{
				return total / (2 * ItemCount - 1);
			}
			return 0f;
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			return base.kjq();
		}
	}

	internal BaseElement this[int index]
	{
		get
		{
			if (SegmentCount == 1)
			{
				if (index < 0 || index >= kjk.anym(0).Count)
				{
					throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
				}
				return (BaseElement)kjk.anym(0)[index];
			}
			// Reached only when there are no segments, so any index fails.
			if (SegmentCount <= 1)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
			}
			// Subtracts each earlier segment's count from the index. With segments of 3 and 2
			// items, index 4 becomes index 1 in the second segment; an index past the end throws.
			for (int segment = 0; segment < kjk.anyv(); segment++)
			{
				if (index < 0)
				{
					throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
				}
				if (index < kjk.anym(segment).Count)
				{
					return (BaseElement)kjk.anym(segment)[index];
				}
				index -= kjk.anym(segment).Count;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
	}

	internal override float TotalLength
	{
		get
		{
			float total = 0f;
			foreach (ElementItem item in this)
			{
				total += item.mtm().TotalLength;
			}
			return total;
		}
	}

	internal int SegmentCount
	{
		get
		{
			return kke();
		}
	}

	internal override PointF StartPoint
	{
		get
		{
			// Reads the first item, so an empty list throws from the indexer.
			return this[0].StartPoint;
		}
		set
		{
			base.kjn(value);
		}
	}

	internal int ItemCount
	{
		get
		{
			if (kjk.anyv() == 1)
			{
				return kjk.anym(0).Count;
			}
			int count = 0;
			for (int segment = 0; segment < kjk.anyv(); segment++)
			{
				count += kjk.anym(segment).Count;
			}
			return count;
		}
	}
}
