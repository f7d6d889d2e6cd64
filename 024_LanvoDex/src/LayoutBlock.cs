/*
 * Collects text lines and boxes into a block and exposes statistics over the vertical gaps between
 * their anchors. AddElement sends each incoming element by type: lines and boxes that pass the
 * 0.75 threshold test join an existing TextLine cell at matching positions or are appended, while
 * nested blocks, flow containers and other collections are flattened by recursive calls.
 * VerticalGaps feeds AverageGap and ContentHeight, and ContentHeight falls back to the parent
 * block's gaps, then child heights, then 12.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal partial class LayoutBlock : ElementCollection
{
	static LayoutBlock()
	{
		// hxg is the threshold AddElement compares against in both argument orders.
		hxg = 0.75f;
		hxh = 1.5f;
	}

	internal override void Render(RenderContext A_0)
	{
		base.Render(A_0);
		RenderHelper.ᜀ(A_0, get_Bounds(), RenderHelper.ᜃ);
	}

	internal override bool AddElement(spr⃔ A_0)
	{
		bool flag = true;
		if (A_0 is TextLine || A_0 is ElementBox)
		{
			// Either ordering reaching 0.75 starts the merge search; otherwise the element is
			// appended directly.
			if (Geometry.ᜑ(A_0, this) >= hxg || Geometry.ᜑ(this, A_0) >= hxg)
			{
				bool flag2 = false;
				foreach (ElementCell item in this)
				{
					PointF pointF = item.ᜇ().ᜂ();
					if (!Geometry.ᜀ(pointF.Y, A_0.ᜂ().Y))
						continue;
					RectangleF rectangleF = item.ᜇ().ᜇ();
					// A cell absorbs the element only if both coordinates match (this one within
					// 1.5) and it holds a TextLine; the first match stops the search.
					if (!Geometry.ᜀ(rectangleF.Y, A_0.ᜇ().Y, 1.5))
						continue;
					if (!(item.ᜇ() is TextLine))
						continue;
					((ElementCollection)(TextLine)item.ᜇ()).AddElement(A_0);
					flag2 = true;
					break;
				}
				if (!flag2)
					base.AddElement(A_0);
			}
			else
			{
				base.AddElement(A_0);
			}
		}
		else if (A_0 is LayoutBlock)
		{
			foreach (ElementCell item2 in (LayoutBlock)A_0)
			{
				AddElement(item2.ᜇ());
			}
		}
		else if (A_0 is FlowContainer)
		{
			// A FlowContainer is wrapped in a new TextLine and re-added, so it passes through the
			// line branch.
			TextLine item3 = new TextLine((FlowContainer)A_0);
			AddElement(item3);
		}
		else if (A_0 is ElementCollection)
		{
			foreach (ElementCell item4 in (ElementCollection)A_0)
			{
				AddElement(item4.ᜇ());
			}
		}
		else
		{
			// False only for unhandled types; the flattening branches report true whatever their
			// inner adds return.
			flag = false;
		}
		return flag;
	}
	internal override void AddRange(ArrayList A_0)
	{
		foreach (spr⃔ item in A_0)
		{
			AddElement(item);
		}
	}
	[SpecialName]
	internal float AverageGap()
	{
		double num = 0.0;
		if (get_ElementCount() > 2)
		{
			num = StatisticsHelper.ᜀ(VerticalGaps());
			num /= get_Height();
		}
		return (float)num;
	}
	internal ArrayList ComputeDeltas(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > get_ElementCount())
			throw new ArgumentException("Array index out of bounds. " + ToString());
		ArrayList arrayList = new ArrayList();
		// Counts consecutive pairs in the range: A_0=2, A_1=5 gives two deltas, element 3 minus 2
		// and element 4 minus 3.
		int num = A_1 - A_0 - 1;
		for (int i = 0; i < num; i++)
		{
			double num2 = GetElement(i + A_0 + 1).get_Anchor().Y - GetElement(i + A_0).get_Anchor().Y;
			arrayList.Add(num2);
		}
		return arrayList;
	}
	internal ArrayList VerticalGaps()
	{
		ArrayList arrayList = new ArrayList();
		// Yields ElementCount-1 neighbour differences; empty for zero or one element.
		if (get_ElementCount() > 1)
		{
			double num = GetElement(0).get_Anchor().Y;
			for (int i = 1; i < get_ElementCount(); i++)
			{
				double num2 = GetElement(i).get_Anchor().Y;
				double num3 = num2 - num;
				arrayList.Add(num3);
				num = num2;
			}
		}
		return arrayList;
	}
	internal int IndexOfItem(spr⃔ A_0)
	{
		// Returns i-1, the VerticalGaps index of the gap ending at the matching element; element 0
		// is never matched.
		for (int i = 1; i < get_ElementCount(); i++)
		{
			PointF start = GetElement(i).get_Anchor();
			if (start.Y == A_0.ᜂ().Y)
				return i - 1;
		}
		return -1;
	}
	[SpecialName]
	internal float ContentHeight()
	{
		double num = 0.0;
		if (get_ElementCount() > 1)
		{
			ArrayList arrayList = VerticalGaps();
			num = StatisticsHelper.ᜀ(arrayList);
			// Rounds to the nearest half: 13.3 becomes 13.5, then the final int cast truncates it
			// to 13.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (ᜧ() != null)
		{
			LayoutBlock parent = ᜧ() as LayoutBlock;
			if (parent != null)
			{
				ArrayList arrayList2 = parent.VerticalGaps();
				int num2 = parent.IndexOfItem(this);
				if (num2 > -1)
				{
					num = (double)arrayList2[num2];
				}
				else
				{
					num = parent.ContentHeight();
				}
				// A parent gap below 6 that is more than 1 under this block's bounds height is
				// replaced by that height.
				if (num < 6.0 && get_Bounds().Height - num > 1.0)
				{
					num = get_Bounds().Height;
				}
			}
		}
		if (num == 0.0)
		{
			if (get_ElementCount() == 1)
			{
				for (int i = 0; i < GetElement(0).ElementCount(); i++)
				{
					if (GetElement(0).GetElement(i) is ElementBox)
					{
						// Boxes count as height 1; other children count their height plus 0.5.
						num = Math.Max(num, 1.0);
					}
					else
					{
						num = Math.Max(num, GetElement(0).GetElement(i).ᜇ().Height + 0.5);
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
			return 0;
		}
		return (int)num;
	}
	[SpecialName]
	internal HorizontalAlignmentEnum HorizontalAlignment()
	{
		return DefaultHorizontalAlignment();
	}
	private HorizontalAlignmentEnum DefaultHorizontalAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
	internal float LeadingHeight()
	{
		if (get_ElementCount() == 0)
		{
			return 0f;
		}
		ElementList alm2 = GetElement(0);
		return alm2.ComputeMaxHeight();
	}
}
