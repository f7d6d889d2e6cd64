/*
 * Builds a group of layout items ordered by vertical position. It merges text that falls on a line
 * already present and flattens nested groups and blocks into its own item list. Add sorts incoming
 * elements by type: text and flow elements either become new items or are absorbed by a TextGroup
 * item on the same line, sections are wrapped in a TextGroup, and groups and blocks are unpacked
 * recursively. The spacing helpers read the item Y locations in order. MaxHeight falls back to the
 * parent group's gaps when this group has at most one item.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ItemGroup : ElementBlock {
	/// <summary>
	/// Set to 0.75 in the static constructor; either overlap ratio must reach it before line
	/// merging is attempted.
	/// </summary>
	private static readonly float OverlapThreshold;

	/// <summary>
	/// Set to 1.5; the allowed difference between the top edge of an item's bounds and that of the
	/// incoming element.
	/// </summary>
	private static readonly float LineTolerance;

	internal override void Render(Canvas2 g)
	{
		base.Render(g);
		// The border is drawn after the base content, so it sits on top of it.
		LayoutHelper2.Rectangle(g, Bounds(), LayoutHelper2.TableCellPen);
	}

	internal override bool Add(Element element)
	{
		bool flag = true;
		if (element is TextGroup || element is FlowElement)
		{
			// When neither element covers the other enough, the element becomes its own item
			// without any line matching.
			if (ElementMath.OverlapRatio(element, this) < OverlapThreshold && ElementMath.OverlapRatio(this, element) < OverlapThreshold)
			{
				base.Add(element);
				return flag;
			}
			bool merged = false;
			IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					LayoutItem item = (LayoutItem)enumerator.Current;
					PointF location = item.Content().Location();
					// An item must match on location Y and on bounds Y within LineTolerance, and
					// must be a TextGroup; the first such item absorbs the element.
					if (!ElementMath.NearlyEqual(location.Y, element.Location().Y))
					{
						continue;
					}
					RectangleF rectangleF = item.Content().Bounds();
					if (!ElementMath.NearlyEqual(rectangleF.Y, element.Bounds().Y, (double)LineTolerance))
					{
						continue;
					}
					if (!(item.Content() is TextGroup))
					{
						continue;
					}
					((TextGroup)item.Content()).Add(element);
					merged = true;
					break;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// When no line matched, the element is appended as a new item.
			if (!merged)
			{
				base.Add(element);
			}
			return flag;
		}
		ItemGroup group = element as ItemGroup;
		if (group != null)
		{
			IEnumerator groupEnumerator = group.GetEnumerator();
			try
			{
				while (groupEnumerator.MoveNext())
				{
					LayoutItem item = (LayoutItem)groupEnumerator.Current;
					// Each content is re-added through Add, so it passes the same overlap and
					// merge checks.
					Add(item.Content());
				}
			}
			finally
			{
				IDisposable disposable = groupEnumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return flag;
		}
		Section2 section = element as Section2;
		if (section != null)
		{
			// Wrapping the section sends it through the TextGroup branch above.
			TextGroup textGroup = new TextGroup(section);
			Add(textGroup);
			return flag;
		}
		ElementBlock block = element as ElementBlock;
		if (block == null)
		{
			// Any other element type is rejected with false and nothing is added.
			flag = false;
			return flag;
		}
		IEnumerator blockEnumerator = block.GetEnumerator();
		try
		{
			while (blockEnumerator.MoveNext())
			{
				LayoutItem item = (LayoutItem)blockEnumerator.Current;
				Add(item.Content());
			}
		}
		finally
		{
			IDisposable disposable = blockEnumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return flag;
	}

	internal override void Add(ArrayList rows)
	{
		foreach (Element r in rows)
		{
			// Rows are added in list order; their bool results are ignored.
			Add(r);
		}
	}

	internal float AverageSpacing()
	{
		double num;
		// With two or fewer items the result is 0; otherwise the gap sum is divided by GapCount.
		if (ItemCount() > 2)
		{
			num = MathUtil.Sum(Differences());
			num /= GapCount();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}

	internal ArrayList Differences(int start, int end)
	{
		if (start < 0 || end > ItemCount())
		{
			throw new ArgumentException("本参数 ''start'' 必须为非负整数。" + ToString());
		}
		ArrayList arrayList = new ArrayList();
		// Yields the gaps between items start to end-1; e.g. start 1, end 4 gives two gaps: items
		// 1→2 and 2→3.
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			PointF next = Column(i + start + 1).Location();
			PointF current = Column(i + start).Location();
			double difference = next.Y - current.Y;
			arrayList.Add(difference);
		}
		return arrayList;
	}

	internal ArrayList Differences()
	{
		ArrayList arrayList = new ArrayList();
		if (ItemCount() <= 1)
		{
			return arrayList;
		}
		// Gaps between consecutive items, n-1 entries; e.g. Y 100, 112, 130 gives 12 and 18.
		// Unsorted items give negative gaps.
		double num = Column(0).Location().Y;
		for (int i = 1; i < ItemCount(); i++)
		{
			PointF p = Column(i).Location();
			double num3 = p.Y;
			double num4 = num3 - num;
			arrayList.Add(num4);
			num = num3;
		}
		return arrayList;
	}

	internal int IndexOfRow(Element row)
	{
		int i = 1;
		while (i < ItemCount())
		{
			PointF a = Column(i).Location();
			if ((double)a.Y == row.Location().Y)
			{
				// A match at item i maps to i-1, the index of the gap in Differences that ends at
				// item i; Y must match exactly.
				return i - 1;
			}
			i++;
		}
		return -1;
	}

	internal float MaxHeight()
	{
		double height = 0.0;
		if (ItemCount() > 1)
		{
			ArrayList differences = Differences();
			height = MathUtil.Sum(differences);
			// Rounds the gap sum to the nearest 0.5; e.g. 12.3+11.9=24.2 → 48.4 → 48 → 24.
			height *= 2.0;
			height = Math.Round(height);
			height /= 2.0;
		}
		else if (Parent() != null)
		{
			ItemGroup parent = Parent() as ItemGroup;
			if (parent != null)
			{
				ArrayList parentDifferences = parent.Differences();
				int index = parent.IndexOfRow(this);
				// No parent item at this Y, so the parent's own height is used.
				if (index <= -1)
				{
					height = parent.MaxHeight();
				}
				else
				{
					height = (double)parentDifferences[index];
				}
				// A gap under 6 on content more than 1 taller uses the bounds height instead.
				if (height < 6.0 && Bounds().Height - height > 1.0)
				{
					height = Bounds().Height;
				}
			}
		}
		if (height == 0.0)
		{
			// A single item uses its tallest non-flow cell plus 0.5, flow cells counting as 1;
			// with nothing found, 12 is used.
			if (ItemCount() == 1)
			{
				for (int i = 0; i < Column(0).CellCount(); i++)
				{
					FlowElement flowElement = Column(0).Cell(i) as FlowElement;
					if (flowElement == null)
					{
						height = Math.Max(height, Column(0).Cell(i).Bounds().Height + 0.5);
					}
					else
					{
						height = Math.Max(height, 1.0);
					}
				}
			}
			if (height == 0.0)
			{
				height = 12.0;
			}
		}
		if (height < 0.0)
		{
			return 0f;
		}
		// Negative heights clamp to 0; otherwise the fraction is dropped, e.g. 24.5 gives 24.
		return (int)height;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	private bool GetColumnContainer(out ArrayList distanceToLefts, out ArrayList distanceToOrigins, out ArrayList distanceToRights)
	{
		bool result = true;
		distanceToLefts = new ArrayList();
		distanceToOrigins = new ArrayList();
		distanceToRights = new ArrayList();
		for (int i = 0; i < ItemCount(); i++)
		{
			for (int j = 0; j < Column(i).CellCount(); j++)
			{
				if (Column(i).Cell(j) is FlowElement)
				{
					// Any flow cell aborts with false and empty lists. Otherwise every item gets a
					// left distance, but right and origin distances skip the last item unless it
					// is the only one.
					result = false;
					break;
				}
			}
		}
		if (!result)
		{
			return result;
		}
		result = false;
		for (int num = 0; num < ItemCount(); num++)
		{
			distanceToLefts.Add(Math.Abs((double)Column(num).Bounds().Left - Bounds().Left));
			if (num != ItemCount() - 1 || ItemCount() == 1)
			{
				distanceToRights.Add(Math.Abs((double)Column(num).Bounds().Right - Bounds().Right));
				distanceToOrigins.Add(Math.Abs((double)Column(num).Origin().X - Origin().X));
				result = true;
			}
		}
		return result;
	}

	internal float FirstWidth()
	{
		if (ItemCount() == 0)
		{
			// An empty group reports width 0.
			return 0f;
		}
		Column2 spr = Column(0);
		return spr.Width();
	}

	public ItemGroup()
	{
	}

	static ItemGroup()
	{
		OverlapThreshold = 0.75f;
		LineTolerance = 1.5f;
	}
}
