/*
 * Builds rows from layout elements by vertical position and measures the spacing between them.
 * ProcessNode merges an element or text fragment that overlaps the table enough into an existing
 * child node on the same row, or appends it otherwise. Nested tables, groups and text lines are
 * flattened into that same path. ComputeGaps takes differences between consecutive item Y
 * positions, and these gaps feed AverageSpacing and ColumnWidth. ColumnWidth falls back to the
 * parent's gaps, then child heights, then 12.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TableLayout : LayoutGroup
{
	/// <summary>
	/// Overlap ratio, checked in either direction, that an element must reach before it is matched
	/// against existing rows.
	/// </summary>
	internal static float MinRatio;

	/// <summary>
	/// Tolerance passed to NearlyEqual when comparing bounds Y of a candidate row.
	/// </summary>
	internal static float MaxRatio;

	internal override void Paint(DrawContext A_0)
	{
		base.Paint(A_0);
		BoundsPainter.Draw(A_0, GetBounds(), BoundsPainter.DefaultPen);
	}

	internal override bool ProcessNode(LayoutElement A_0)
	{
		bool flag = false;
		if (A_0 is ElementNode || A_0 is TextFragment)
		{
			if (FloatUtil.OverlapRatio(A_0, this) >= MinRatio || FloatUtil.OverlapRatio(this, A_0) >= MinRatio)
			{
				flag = false;
				foreach (LayoutItem item in this)
				{
					if (FloatUtil.NearlyEqual(item.GetElement().GetPosition().Y, A_0.GetPosition().Y) && FloatUtil.NearlyEqual(item.GetElement().GetBounds().Y, A_0.GetBounds().Y, (double)MaxRatio) && item.GetElement() is ElementNode)
					{
						((LayoutGroup)(ElementNode)item.GetElement()).ProcessNode(A_0);
						flag = true;
						break;
					}
				}
				if (flag)
				{
					return true;
				}
			}
			// Reached when the overlap is too small or no same-row node exists, so the element is
			// added as a new item.
			base.ProcessNode(A_0);
			return true;
		}
		TableLayout tableLayout = A_0 as TableLayout;
		if (tableLayout != null)
		{
			foreach (LayoutItem item2 in tableLayout)
			{
				ProcessNode(item2.GetElement());
			}
			return true;
		}
		TextLine line = A_0 as TextLine;
		if (line != null)
		{
			// Wrapping the line lets it re-enter the element branch above.
			ElementNode elementNode = new ElementNode(line);
			ProcessNode(elementNode);
			return true;
		}
		LayoutGroup group = A_0 as LayoutGroup;
		if (group != null)
		{
			foreach (LayoutItem item3 in group)
			{
				ProcessNode(item3.GetElement());
			}
			return true;
		}
		return false;
	}

	internal override void AppendAll(ArrayList A_0)
	{
		foreach (LayoutElement item in A_0)
		{
			ProcessNode(item);
		}
	}

	internal float AverageSpacing()
	{
		// Fewer than three items give 0.
		if (ItemCount() > 2)
		{
			return (float)(MathHelper.Compute(ComputeGaps()) / SpacingDivisor());
		}
		return 0f;
	}

	internal ArrayList ComputeDeltas(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > ItemCount())
		{
			throw new ArgumentException(Pdf3DRendermode.DecodeString("籋絭굯ⲱ텳병\u0601\u0181炃汅\u0507䁉態䍍", 10) + this);
		}
		ArrayList arrayList = new ArrayList();
		// Yields A_1 - A_0 - 1 deltas, e.g. A_0=0, A_1=3 gives Y1-Y0 and Y2-Y1.
		for (int i = A_0; i < A_1 - 1; i++)
		{
			arrayList.Add((double)(GetItem(i + 1).GetPosition().Y - GetItem(i).GetPosition().Y));
		}
		return arrayList;
	}

	internal ArrayList ComputeGaps()
	{
		double num = 0.0;
		ArrayList arrayList = new ArrayList();
		if (ItemCount() > 1)
		{
			num = GetItem(0).GetPosition().Y;
			for (int i = 1; i < ItemCount(); i++)
			{
				// Example: Y values 10, 22, 36 give gaps 12 and 14. Fewer than two items give an
				// empty list.
				double num2 = GetItem(i).GetPosition().Y;
				arrayList.Add(num2 - num);
				num = num2;
			}
		}
		return arrayList;
	}

	internal int FindIndex(LayoutElement A_0)
	{
		// Item 0 is skipped, so i - 1 is the index in ComputeGaps of the gap ending at the matched
		// item.
		for (int i = 1; i < ItemCount(); i++)
		{
			if (GetItem(i).GetPosition().Y == A_0.GetPosition().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float ColumnWidth()
	{
		double num = 0.0;
		if (ItemCount() > 1)
		{
			ArrayList arrayList = ComputeGaps();
			num = MathHelper.Compute(arrayList);
			// Rounds to the nearest half, e.g. 12.3 to 24.6 to 25 to 12.5.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (GetParent() != null && GetParent() is TableLayout)
		{
			TableLayout obj = (TableLayout)GetParent();
			ArrayList arrayList = obj.ComputeGaps();
			int num4 = obj.FindIndex(this);
			if (num4 > -1)
			{
				num = (double)arrayList[num4];
			}
			else
			{
				// Not found among the parent's items, so the parent's own width is used.
				num = obj.ColumnWidth();
			}
			// A gap under 6 that is more than 1 below this table's height is replaced by the
			// height, e.g. gap 4 with height 10 gives 10.
			if (num < 6.0 && GetBounds().Height - num > 1.0)
			{
				num = GetBounds().Height;
			}
		}
		if (num == 0.0)
		{
			if (ItemCount() == 1)
			{
				// Text fragments count as 1; other children count as their height plus 0.5.
				for (int i = 0; i < GetItem(0).ChildCount(); i++)
				{
					if (GetItem(0).GetItem(i) is TextFragment)
					{
						num = Math.Max(num, 1.0);
					}
					else
					{
						num = Math.Max(num, GetItem(0).GetItem(i).GetBounds().Height + 0.5);
					}
				}
			}
			if (num == 0.0)
			{
				num = 12.0;
			}
		}
		if (num < 0.0)
		{
			return 0f;
		}
		// The fractional part is truncated, so 12.5 returns 12.
		return (int)num;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	static TableLayout()
	{
		MinRatio = 0.75f;
		MaxRatio = 1.5f;
	}
}
