/*
 * Collects page fragments into a group of rows and measures the vertical rhythm of those rows.
 * Accept takes inline boxes and spans directly. If such a fragment overlaps the group strongly
 * enough, it is merged into an existing inline box on the same row instead of becoming a new
 * child. Text chunks, nested groups and other containers are unwrapped and their parts are fed
 * back through Accept. The metric methods read only the Y origins of the group's items.
 * ComputeGaps supplies the gaps that Spacing and LineHeight average, and LineHeight falls back to
 * the parent group's gaps when this group has only one item.
 */
using System;
using System.Collections;

using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class ElementGroup : FragmentContainer
{
	/// <summary>
	/// The bounds are drawn after the base rendering, so the outline sits on top of the group's
	/// content.
	/// </summary>
	internal override void Render(RenderContext context)
	{
		base.Render(context);
		DebugPainter.DrawBounds(context, Bounds(), DebugPainter.GroupColor);
	}

	internal override bool Accept(IFragment fragment)
	{
		bool flag = true;
		if (fragment is InlineBox || fragment is Span)
		{
			// Overlap is tested in both directions against MergeThreshold, which the static
			// constructor sets to 0.75, so a fragment that mostly covers the group, or is mostly
			// covered by it, qualifies.
			if (GeometryHelper.OverlapRatio(fragment, this) >= MergeThreshold || GeometryHelper.OverlapRatio(this, fragment) >= MergeThreshold)
			{
				bool merged = false;
				foreach (ChildCell child in this)
				{
					// The fragment merges into the first child that is an InlineBox whose origin Y
					// is nearly equal to the fragment's and whose bounds Y is within 1.5 of it;
					// the loop stops after that merge.
					if (GeometryHelper.NearlyEqual(child.Content().Origin().Y, fragment.Origin().Y)
						&& GeometryHelper.NearlyEqual(child.Content().Bounds().Y, fragment.Bounds().Y, 1.5)
						&& child.Content() is InlineBox)
					{
						((InlineBox)child.Content()).Accept(fragment);
						merged = true;
						break;
					}
				}
				if (!merged)
				{
					base.Accept(fragment);
				}
			}
			else
			{
				base.Accept(fragment);
			}
		}
		else
		{
			if (fragment is TextChunk)
			{
				TextChunk chunk = fragment as TextChunk;
				InlineBox inline = new InlineBox(chunk);
				// The chunk is wrapped in an InlineBox and sent through Accept again, so it gets
				// the same overlap and row-merge handling.
				Accept(inline);
			}
			else if (fragment is ElementGroup)
			{
				ElementGroup group = fragment as ElementGroup;
				foreach (ChildCell cell in group)
				{
					Accept(cell.Content());
				}
			}
			else if (fragment is FragmentContainer)
			{
				FragmentContainer container = fragment as FragmentContainer;
				foreach (ChildCell cell in container)
				{
					Accept(cell.Content());
				}
			}
			else
			{
				// Any other fragment type is rejected, and the caller sees false.
				flag = false;
			}
		}
		return flag;
	}

	internal override void VisitAll(ArrayList fragments)
	{
		foreach (object obj in fragments)
		{
			IFragment fragment = (IFragment)obj;
			Accept(fragment);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float Spacing()
	{
		double spacing;
		// Needs at least three items, which gives two or more gaps; the mean gap is divided by
		// FontSize to express spacing in font-size units.
		if (ItemCount() > 2)
		{
			spacing = UnitConverter.Mean(ComputeGaps());
			spacing /= FontSize();
		}
		else
		{
			spacing = 0.0;
		}
		return (float)spacing;
	}

	internal ArrayList ComputeDeltas(int start, int end)
	{
		ArrayList deltas;
		// The end index is exclusive: start 0 and end 3 yield the two deltas between items 0–1 and
		// 1–2.
		if (start < 0 || end > ItemCount())
		{
			throw new ArgumentException("" + ToString());
		}
		deltas = new ArrayList();
		int count = end - start - 1;
		int i = 0;
		while (i < count)
		{
			PointF next = ItemAt(i + start + 1).Origin();
			float y = next.Y;
			PointF current = ItemAt(i + start).Origin();
			double value = y - current.Y;
			deltas.Add(value);
			i++;
		}
		return deltas;
	}

	internal ArrayList ComputeGaps()
	{
		double previousY;
		ArrayList gaps;
		// Fewer than two items gives an empty list; otherwise there is one gap per consecutive
		// pair, e.g. Y values 10, 22, 35 give gaps 12 and 13.
		if (ItemCount() > 1)
		{
			PointF first = ItemAt(0).Origin();
			previousY = first.Y;
			gaps = new ArrayList();
			int index = 1;
			while (index < ItemCount())
			{
				PointF point = ItemAt(index).Origin();
				double value = point.Y;
				double gap = value - previousY;
				gaps.Add(gap);
				previousY = value;
				index++;
			}
		}
		else
		{
			gaps = new ArrayList();
		}
		return gaps;
	}

	internal int FindRowIndex(IFragment fragment)
	{
		int index = 1;
		while (index < this.ItemCount())
		{
			PointF point = this.ItemAt(index).Origin();
			// Exact float equality is used, and the index of the preceding item is returned. That
			// value is the position of the gap leading into the matching item within ComputeGaps.
			if ((double)point.Y == (double)fragment.Origin().Y)
			{
				return index - 1;
			}
			index++;
		}
		return -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float LineHeight()
	{
		double height = 0.0;
		if (this.ItemCount() > 1)
		{
			ArrayList gaps = this.ComputeGaps();
			height = UnitConverter.Mean(gaps);
			// Rounds to the nearest half unit before truncating: gaps 12 and 13.2 have mean 12.6,
			// doubled to 25.2, rounded to 25, halved to 12.5, and the final cast returns 12.
			// Math.Round uses banker's rounding, so a doubled value of 24.5 becomes 24.
			height *= 2.0;
			height = Math.Round(height);
			height /= 2.0;
		}
		else
		{
			ElementGroup parent = this.Parent() as ElementGroup;
			if (parent != null)
			{
				ArrayList parentGaps = parent.ComputeGaps();
				int row = parent.FindRowIndex(this);
				if (row > -1)
				{
					height = (double)parentGaps[row];
				}
				else
				{
					height = parent.LineHeight();
				}
				// A parent gap under 6 is replaced by this group's own height when the group is
				// more than 1 taller than that gap.
				if (height < 6.0 && this.Bounds().Height - height > 1.0)
				{
					height = this.Bounds().Height;
				}
			}
		}
		if (height == 0.0)
		{
			// With one item, each Span child counts as height 1 and each other child counts as its
			// height plus 0.5; the largest value wins, and 12 is used if everything is still zero.
			if (this.ItemCount() == 1)
			{
				int i = 0;
				while (i < this.ItemAt(0).ChildCount())
				{
					Span span = this.ItemAt(0).ItemAt(i) as Span;
					if (span != null)
					{
						height = Math.Max(height, 1.0);
					}
					else
					{
						RectangleF rectF = this.ItemAt(0).ItemAt(i).Bounds();
						height = Math.Max(height, (double)(rectF.Height + 0.5));
					}
					i++;
				}
			}
			if (height == 0.0)
			{
				height = 12.0;
			}
		}
		if (height < 0.0)
		{
			return 0;
		}
		return (int)height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal HorizontalAlignmentEnum Alignment()
	{
		return this.DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	public ElementGroup()
	{
	}

	static ElementGroup()
	{
		ElementGroup.MergeThreshold = 0.75f;
		ElementGroup.RowTolerance = 1.5f;
	}
}
