/*
 * Groups layout items into lines by vertical position and derives spacing measures from them. Add
 * sorts incoming items: text blocks and container elements either become new items or merge into a
 * text block on the same line. Containers and collections are flattened, and guide names are
 * wrapped, then re-added. GetVerticalDeltas supplies the Y gaps between consecutive items, which
 * AverageGap and MinimumHeight build on; MinimumHeight may use the parent container's gaps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementContainer : ElementCollection2
{
	/// <summary>
	/// Vertical overlap fraction, checked in both directions, below which an incoming item stays a
	/// separate line.
	/// </summary>
	private static float Threshold = 0.75f;

	private static float Tolerance = 1.5f;

	public ElementContainer()
	{
	}

	internal override void Render(Document A_0)
	{
		// Children are drawn first so the bounds rectangle lands on top of them.
		base.RenderChildren(A_0);
		DrawingHelper.DrawRectangle(A_0, Bounds, DrawingHelper.BoundsColor);
	}

	internal override bool Add(LayoutItem2 A_0)
	{
		bool flag = true;
		if (A_0 is TextBlock || A_0 is ContainerElement)
		{
			// If either item overlaps the other by 0.75 or more, it becomes a merge candidate.
			if (LayoutGeometry.VerticalOverlap(A_0, this) < Threshold && LayoutGeometry.VerticalOverlap(this, A_0) < Threshold)
			{
				base.Add(A_0);
				return flag;
			}
			bool added = false;
			// A merge needs an almost equal Y location, top edges within 1.5 units and an existing
			// text block; the first match wins.
			foreach (LayoutItem item in this)
			{
				if (!LayoutGeometry.AlmostEqual(item.Element().Location.Y, A_0.Location.Y))
				{
					continue;
				}
				if (!LayoutGeometry.AlmostEqual(item.Element().Bounds.Y, A_0.Bounds.Y, 1.5))
				{
					continue;
				}
				if (item.Element() is TextBlock)
				{
					((TextBlock)item.Element()).Add(A_0);
					added = true;
					break;
				}
			}
			if (!added)
			{
				base.Add(A_0);
			}
			return flag;
		}
		// Each child is re-added through this method, so it passes the same merge rules; this
		// branch is checked before the general collection branch below.
		ElementContainer container = A_0 as ElementContainer;
		if (container != null)
		{
			foreach (LayoutItem item2 in container)
			{
				Add(item2.Element());
			}
			return flag;
		}
		GuideName guideName = A_0 as GuideName;
		if (guideName != null)
		{
			// The wrapper takes the text-block path above.
			TextBlock textBlock = new TextBlock(guideName);
			Add(textBlock);
			return flag;
		}
		ElementCollection2 collection = A_0 as ElementCollection2;
		if (collection != null)
		{
			foreach (LayoutItem item3 in collection)
			{
				Add(item3.Element());
			}
			return flag;
		}
		flag = false;
		return flag;
	}

	internal override void AddRange(ArrayList A_0)
	{
		foreach (LayoutItem2 item in A_0)
		{
			Add(item);
		}
	}

	internal float AverageGap
	{
		get
		{
			double num;
			// Two or fewer items report zero; otherwise the mean gap is expressed in units of
			// Margin.
			if (ItemCount() > 2)
			{
				num = StatisticsHelper.Average(GetVerticalDeltas());
				num /= (double)Margin;
			}
			else
			{
				num = 0.0;
			}
			return (float)num;
		}
	}

	/// <summary>
	/// Gives the A_1 - A_0 - 1 gaps starting at item A_0; A_0 = 2, A_1 = 5 yields the gaps 2→3 and
	/// 3→4. A negative start or an end past the count throws.
	/// </summary>
	internal ArrayList GetVerticalDeltas(int A_0, int A_1)
	{
		ArrayList arrayList = default(ArrayList);
		int num;
		if (A_1 > ItemCount())
		{
			throw new ArgumentException("取坐标间隔错误" + ToString());
		}
		if (A_0 >= 0)
		{
			arrayList = new ArrayList();
			num = A_1 - A_0 - 1;
			for (int i = 0; i < num; i++)
			{
				PointF pointF = this.ItemAt(i + A_0 + 1).Location;
				float y = pointF.Y;
				PointF pointF2 = this.ItemAt(i + A_0).Location;
				double num2 = y - pointF2.Y;
				arrayList.Add(num2);
			}
			return arrayList;
		}
		throw new ArgumentException("取坐标间隔错误" + ToString());
	}

	/// <summary>
	/// Items at Y 10, 24 and 38 give 14, 14; fewer than two items give an empty list.
	/// </summary>
	internal ArrayList GetVerticalDeltas()
	{
		ArrayList arrayList = new ArrayList();
		if (ItemCount() > 1)
		{
			PointF pointF = this.ItemAt(0).Location;
			double num = pointF.Y;
			for (int i = 1; i < ItemCount(); i++)
			{
				PointF pointF2 = this.ItemAt(i).Location;
				double num2 = pointF2.Y;
				double num3 = num2 - num;
				arrayList.Add(num3);
				num = num2;
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Finds the first item from index 1 whose Y exactly equals A_0's and returns the index before
	/// it, which is that item's gap position in GetVerticalDeltas. Item 0 is never matched, and no
	/// match gives -1.
	/// </summary>
	internal int IndexOfPreceding(LayoutItem2 A_0)
	{
		if (ItemCount() >= 1)
		{
			int num = 1;
			while (true)
			{
				if (num >= ItemCount())
				{
					return -1;
				}
				PointF pointF = this.ItemAt(num).Location;
				double y = pointF.Y;
				PointF pointF2 = A_0.Location;
				if (y != pointF2.Y)
				{
					num++;
					continue;
				}
				break;
			}
			return num - 1;
		}
		return -1;
	}

	internal float MinimumHeight
	{
		get
		{
			double a = 0.0;
			if (ItemCount() > 1)
			{
				ArrayList deltas = GetVerticalDeltas();
				a = StatisticsHelper.Average(deltas);
				// Rounds to the nearest half unit before the int cast truncates: mean 13.3 becomes
				// 26.6, then 27, then 13.5, then 13.
				a *= 2.0;
				a = Math.Round(a);
				a /= 2.0;
			}
			else if (Parent() != null)
			{
				ElementContainer parent = Parent() as ElementContainer;
				if (parent != null)
				{
					ArrayList parentDeltas = parent.GetVerticalDeltas();
					// A lone item takes the gap before it in the parent, or the parent's minimum
					// height if it is not found there.
					int index = parent.IndexOfPreceding(this);
					if (index <= -1)
					{
						a = parent.MinimumHeight;
					}
					else
					{
						a = (double)parentDeltas[index];
					}
					// A gap under 6 that is more than 1 below this container's height is replaced
					// by the height.
					if (a < 6.0 && Bounds.Height - a > 1.0)
					{
						a = Bounds.Height;
					}
				}
			}
			// Falls back to the single item's tallest child plus 0.5, counting container element
			// children as 1, then to 12.
			if (a == 0.0)
			{
				if (ItemCount() == 1)
				{
					for (int i = 0; i < this.ItemAt(0).Count; i++)
					{
						if (this.ItemAt(0).GetChild(i) is ContainerElement)
						{
							a = Math.Max(a, 1.0);
						}
						else
						{
							a = Math.Max(a, this.ItemAt(0).GetChild(i).Bounds.Height + 0.5);
						}
					}
				}
				if (a == 0.0)
				{
					a = 12.0;
				}
			}
			if (a < 0.0)
			{
				return 0;
			}
			return (int)a;
		}
	}

	internal HorizontalAlignmentEnum Alignment
	{
		get
		{
			return DetectAlignment();
		}
	}

	private HorizontalAlignmentEnum DetectAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	/// <summary>
	/// Records per-item distances from this container's edges: left edges in A_0, right edges in
	/// A_2 and origin X in A_1. Any container element child returns false. The last item adds only
	/// a left distance unless it is alone. The result is true once a right distance is recorded.
	/// </summary>
	private bool TryGetIndents(out ArrayList A_0, out ArrayList A_1, out ArrayList A_2)
	{
		bool result = true;
		A_0 = new ArrayList();
		A_1 = new ArrayList();
		A_2 = new ArrayList();
		for (int num = 0; num < this.ItemCount(); num++)
		{
			for (int num3 = 0; num3 < this.ItemAt(num).Count; num3++)
			{
				if (this.ItemAt(num).GetChild(num3) is ContainerElement)
				{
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
		for (int num2 = 0; num2 < this.ItemCount(); num2++)
		{
			double left = this.ItemAt(num2).Bounds.Left;
			A_0.Add(Math.Abs(left - Bounds.Left));
			if (num2 != this.ItemCount() - 1 || this.ItemCount() == 1)
			{
				double right = this.ItemAt(num2).Bounds.Right;
				A_2.Add(Math.Abs(right - Bounds.Right));
				double x = this.ItemAt(num2).Origin().X;
				A_1.Add(Math.Abs(x - Origin().X));
				result = true;
			}
		}
		return result;
	}
}
