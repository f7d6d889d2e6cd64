/*
 * Groups layout elements into rows and works out their spacing and line height from the vertical
 * positions of those rows. Add sorts each incoming element by type: text runs and rows that
 * overlap the group enough are merged into an existing text run on the same line, nested groups
 * and containers are flattened into their items, and sources are wrapped in a new TextRunGroup
 * first. The gap methods list the Y distances between consecutive rows, and Height and Spacing
 * reduce those gaps through SeriesStatistics.afdr. A group with one row borrows its height from
 * the gaps of its parent ElementGroup.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementGroup : ElementContainer
{
	public ElementGroup()
	{
	}

	static ElementGroup()
	{
		// kmf is the overlap threshold that Add checks, in either direction, before it tries
		// merging.
		kmf = 0.75f;
		kmg = 1.5f;
	}

	internal override void Draw(LayoutContext2 context)
	{
		base.kll(context);
		DrawHelper.akxn(context, Bounds(), DrawHelper.akxk);
	}

	internal float FirstRowHeight()
	{
		if (kmc() == 0)
		{
			return 0;
		}
		ElementList cell = kll(0);
		return cell.wyx();
	}

	internal override bool Add(ElementBase2 element)
	{
		bool flag = true;
		if (element is TextRunGroup || element is RowElement)
		{
			if (GeometryUtility.amnb(element, this) >= kmf || GeometryUtility.amnb(this, element) >= kmf)
			{
				bool merged = false;
				// An element is merged only into a TextRunGroup whose location Y and bounds Y both
				// match the element's through GeometryUtility.ammu; if none matches, it is added
				// as a new item.
				foreach (ElementItem item in this)
				{
					if (!GeometryUtility.ammu(item.myn().Location().Y, element.Location().Y))
					{
						continue;
					}
					if (!GeometryUtility.ammu(item.myn().Bounds().Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (item.myn() is TextRunGroup)
					{
						((TextRunGroup)item.myn()).Add(element);
						merged = true;
						break;
					}
				}
				if (!merged)
				{
					base.Add(element);
				}
			}
			else
			{
				base.Add(element);
			}
		}
		else if (element is ElementGroup)
		{
			ElementGroup group = (ElementGroup)element;
			// Nested groups and containers are not kept as children; each of their items goes back
			// through Add one at a time.
			foreach (ElementItem item in group)
			{
				Add(item.myn());
			}
		}
		else if (element is ElementSource)
		{
			TextRunGroup runs = new TextRunGroup((ElementSource)element);
			Add(runs);
		}
		else if (element is ElementContainer)
		{
			ElementContainer container = (ElementContainer)element;
			foreach (ElementItem item in container)
			{
				Add(item.myn());
			}
		}
		else
		{
			flag = false;
		}
		return flag;
	}

	internal override void AddRange(ArrayList elements)
	{
		foreach (ElementBase2 element in elements)
		{
			Add(element);
		}
	}

	internal float Spacing()
	{
		double spacing;
		// With two rows or fewer the spacing is 0.
		if (kmc() > 2)
		{
			spacing = SeriesStatistics.afdr(GetRowGaps());
			spacing /= Margin();
		}
		else
		{
			spacing = 0d;
		}
		return (float)spacing;
	}

	internal ArrayList GetRowGaps(int start, int end)
	{
		if (start < 0 || end > kmc())
		{
			int q=4;
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("",q) + ToString());
		}
		ArrayList gaps = new ArrayList();
		// Gives one gap per pair of neighbouring rows from start to end - 1: start 2 and end 5
		// give rows 3 minus 2 and 4 minus 3. If end is not greater than start, the list is empty.
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			double gap = kll(i + start + 1).Location().Y - kll(i + start).Location().Y;
			gaps.Add(gap);
		}
		return gaps;
	}

	internal ArrayList GetRowGaps()
	{
		ArrayList gaps = new ArrayList();
		if (kmc() > 1)
		{
			double previous = kll(0).Location().Y;
			for (int i = 1; i < kmc(); i++)
			{
				double current = kll(i).Location().Y;
				gaps.Add(current - previous);
				previous = current;
			}
		}
		return gaps;
	}

	internal int GetGapIndex(ElementBase2 element)
	{
		// Row 0 is never matched, so a match at row i gives index i - 1, the gap that ends at that
		// row. Y must match exactly.
		for (int i = 1; i < kmc(); i++)
		{
			if (kll(i).Location().Y == element.Location().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float Height()
	{
		double heigth = 0d;
		if (kmc() > 1)
		{
			ArrayList line = GetRowGaps();
			heigth = SeriesStatistics.afdr(line);
			// Rounds to the nearest half: 13.3 becomes 26.6, then 27, then 13.5. The int cast at
			// the end then returns 13.
			heigth *= 2d;
			heigth = Math.Round(heigth);
			heigth /= 2d;
		}
		else if (kkz() != null)
		{
			ElementGroup parent = kkz() as ElementGroup;
			if (parent != null)
			{
				ArrayList gaps = parent.GetRowGaps();
				int index = parent.GetGapIndex(this);
				if (index > -1)
				{
					heigth = (double)gaps[index];
				}
				else
				{
					heigth = parent.Height();
				}
				// A borrowed height under 6 is replaced by the group's own bounds height when that
				// is more than 1 larger.
				if (heigth < 6d && Bounds().Height - heigth > 1d)
				{
					heigth = Bounds().Height;
				}
			}
		}
		if (heigth == 0d)
		{
			if (kmc() == 1)
			{
				for (int i = 0; i < kll(0).wyw(); i++)
				{
					// Non-row items count with their height plus 0.5, and row items count as 1.
					// When every step gives 0, the default is 12.
					RowElement row = kll(0).__n5feceb66ffc86f38d952786c(i) as RowElement;
					if (row == null)
					{
						heigth = Math.Max(heigth, kll(0).__n5feceb66ffc86f38d952786c(i).Bounds().Height + 0.5);
						continue;
					}
					heigth = Math.Max(heigth, 1d);
				}
			}
			if (heigth == 0d)
			{
				heigth = 12d;
			}
		}
		if (heigth < 0d)
		{
			return 0;
		}
		return (int)heigth;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return GetAlignment();
	}

	private HorizontalAlignmentEnum GetAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
}
