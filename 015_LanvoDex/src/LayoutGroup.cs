/*
 * Groups layout elements stored across several inner lists, addressed through one flat index.
 * Adding a ChildNode snaps it to a shared baseline: the first node's Y becomes the baseline, and
 * later nodes keep their X but take that Y. Counts, item lookup, location and the average-height
 * metric all rely on the same group-by-group walk.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal partial class LayoutGroup : ElementGroup
{
	internal LayoutGroup()
	{
		this.baseline = LayoutGroup.UnsetBaseline;
	}

	internal LayoutGroup(ArrayList items)
	{
		this.baseline = LayoutGroup.UnsetBaseline;
		this.groups.AddGroup(items);
	}

	/// <summary>
	/// When given another LayoutGroup, the group's items are copied one at a time through
	/// TryAddItem, so baseline snapping applies to each of them.
	/// </summary>
	internal LayoutGroup(DocumentElement element)
	{
		this.baseline = LayoutGroup.UnsetBaseline;
		LayoutGroup group = element as LayoutGroup;
		if (group != null)
		{
			for (int i = 0; i < group.GetTotalCount(); i++)
			{
				this.TryAddItem(group.GetItem(i));
			}
		}
		else
		{
			this.TryAddItem(element);
		}
	}

	internal LayoutItem CreateSegment(int count)
	{
		return new LayoutItem(0, count, this.groups);
	}

	internal override bool TryAddItem(DocumentElement element)
	{
		if (element is ChildNode)
		{
			this.AlignToBaseline((ChildNode)element);
		}
		return base.TryAddItem(element);
	}

	private void AlignToBaseline(ChildNode node)
	{
		PointF pointF = node.GetLocation();
		// A node already on the baseline is left alone. A first node at Y = -1 also returns here,
		// so the baseline stays unset.
		if (pointF.Y == this.baseline)
		{
			return;
		}
		// The -1 sentinel means no baseline yet, so this node defines it and is not moved.
		if (this.baseline == LayoutGroup.UnsetBaseline)
		{
			this.baseline = pointF.Y;
			return;
		}
		PointF pointF2 = node.GetLocation();
		node.SetLocation(new PointF(pointF2.X, this.baseline));
	}

	internal void OffsetBy(PointF offset)
	{
		for (int i = 0; i < this.GetTotalCount(); i++)
		{
			PointF pointF = this.GetItem(i).GetLocation();
			this.GetItem(i).SetLocation(new PointF(pointF.X + offset.X, pointF.Y + offset.Y));
		}
	}

	[SpecialName]
	internal override float GetAverageHeight()
	{
		// The result is the average over n heights and n-1 gaps between neighbours. For heights 10
		// and 12 with a spacing of 4: (12 + 4 + 10) / 3 ≈ 8.67.
		float num = (this.GetTotalCount() > 0) ? this.GetItem(this.GetTotalCount() - 1).GetAverageHeight() : 0f;
		for (int i = 0; i < this.GetTotalCount() - 1; i++)
		{
			num += (float)Comparer.GetSpacing(this.GetItem(i), this.GetItem(i + 1));
			num += this.GetItem(i).GetAverageHeight();
		}
		if (this.GetTotalCount() <= 0)
		{
			return 0f;
		}
		return num / (float)(2 * this.GetTotalCount() - 1);
	}

	[SpecialName]
	internal RectangleF GetBounds()
	{
		return base.GetBounds();
	}

	[SpecialName]
	internal DocumentElement GetItem(int index)
	{
		// The index is flat across all groups. With group sizes 3 and 2, index 4 passes the first
		// group (4 - 3 = 1) and returns item 1 of the second group.
		if (this.GetVisibleCount() == 1)
		{
			if (index < 0)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ会丞", 9));
			}
			if (index < this.groups.GetGroup(0).Count)
			{
				return (DocumentElement)this.groups.GetGroup(0)[index];
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ会丞", 9));
		}
		if (this.GetVisibleCount() > 1)
		{
			for (int i = 0; i < this.groups.GetGroupCount(); i++)
			{
				if (index < 0)
				{
					throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ会丞", 9));
				}
				if (index < this.groups.GetGroup(i).Count)
				{
					return (DocumentElement)this.groups.GetGroup(i)[index];
				}
				index -= this.groups.GetGroup(i).Count;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ会丞", 9));
		}
		// Throws when the visible count is zero or less, and also for negative or out-of-range
		// indexes.
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ会丞", 9));
	}

	[SpecialName]
	internal override float GetTotalWidth()
	{
		float num = 0f;
		foreach (object obj in this)
		{
			LayoutItem item = (LayoutItem)obj;
			num += item.GetElement().GetTotalWidth();
		}
		return num;
	}

	[SpecialName]
	internal int GetVisibleCount()
	{
		return this.GetLineCount();
	}

	[SpecialName]
	internal override PointF GetLocation()
	{
		// The group's location is its first item's location, so this throws on an empty group.
		return this.GetItem(0).GetLocation();
	}

	[SpecialName]
	internal override void SetLocation(PointF location)
	{
		base.SetLocation(location);
	}

	[SpecialName]
	internal int GetTotalCount()
	{
		int num = 0;
		// Sums the sizes of all inner groups; a single group is read directly.
		if (this.groups.GetGroupCount() == 1)
		{
			num = this.groups.GetGroup(0).Count;
		}
		else
		{
			num = 0;
			for (int i = 0; i < this.groups.GetGroupCount(); i++)
			{
				num += this.groups.GetGroup(i).Count;
			}
		}
		return num;
	}

	static LayoutGroup()
	{
		// The sentinel -1 is used by AlignToBaseline to detect an unset baseline.
		LayoutGroup.UnsetBaseline = -1f;
	}
}
