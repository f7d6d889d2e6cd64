/*
 * Builds a group of text-like elements: each incoming TextSpan or LayoutBox is either merged into
 * an existing TextSpan on the same line or stored as a child, and nested groups, containers and
 * TextRun values are flattened into that same path. The children's Y locations then drive the
 * spacing helpers: GetDeltas turns them into gaps, IndexOf maps a child to the gap ending at it,
 * and ComputeRequiredHeight derives a whole-number height from those gaps, the parent group or a
 * single child's content.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementGroup : ElementContainer
{
	private static readonly float MinOverlapRatio = 0.75f;

	internal override void Draw(Canvas2 canvas)
	{
		base.ctg(canvas);
		DrawHelper.rbs(canvas, Bounds(), DrawHelper.rbp);
	}

	internal override bool Add(ElementBase2 element)
	{
		bool flag = true;
		if (element is TextSpan || element is LayoutBox)
		{
			// Merging is tried only when zka reaches 0.75 in either direction; otherwise the
			// element becomes a separate child.
			if (FloatComparer.zka(element, this) >= MinOverlapRatio || FloatComparer.zka(this, element) >= MinOverlapRatio)
			{
				bool merged = false;
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ContentItem item = (ContentItem)enumerator.Current;
						PointF pointF = item.cuq().Location();
						if (!FloatComparer.zjt(pointF.Y, element.Location().Y))
						{
							continue;
						}
						RectangleF rectangleF = item.cuq().Bounds();
						if (!FloatComparer.zjt(rectangleF.Y, element.Bounds().Y, 1.5))
						{
							continue;
						}
						// Only a TextSpan child can absorb the element, and the first one passing
						// both Y checks wins; a LayoutBox child on the same line is skipped.
						if (item.cuq() is TextSpan)
						{
							((TextSpan)item.cuq()).Add(element);
							merged = true;
							break;
						}
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = enumerator as IDisposable) != null)
					{
						disposable.Dispose();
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
		else if (element is ElementGroup group)
		{
			IEnumerator enumerator2 = group.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ContentItem groupItem = (ContentItem)enumerator2.Current;
					Add(groupItem.cuq());
				}
			}
			finally
			{
				IDisposable disposable2;
				if ((disposable2 = enumerator2 as IDisposable) != null)
				{
					disposable2.Dispose();
				}
			}
		}
		else if (element is TextRun textRun)
		{
			TextSpan span = new TextSpan(textRun);
			// The wrapped run goes back through Add, so it gets the same overlap and merge test as
			// any other TextSpan.
			Add(span);
		}
		else if (element is ElementContainer container)
		{
			IEnumerator enumerator3 = container.GetEnumerator();
			try
			{
				while (enumerator3.MoveNext())
				{
					ContentItem containerItem = (ContentItem)enumerator3.Current;
					Add(containerItem.cuq());
				}
			}
			finally
			{
				IDisposable disposable3;
				if ((disposable3 = enumerator3 as IDisposable) != null)
				{
					disposable3.Dispose();
				}
			}
		}
		else
		{
			// Any other element type is rejected: nothing is stored and false is returned.
			flag = false;
		}
		return flag;
	}

	internal override void AddRange(ArrayList elements)
	{
		IEnumerator enumerator = elements.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementBase2 element = (ElementBase2)enumerator.Current;
				Add(element);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	internal float AverageGap()
	{
		double num = 0.0;
		if (ctz() > 2)
		{
			num = Statistics.lbd(GetDeltas());
			return (float)(num / (double)Offset());
		}
		return (float)num;
	}

	internal ArrayList GetDeltas(int start, int end)
	{
		if (start >= 0 && end <= ctz())
		{
			ArrayList arrayList = new ArrayList();
			// One gap per adjacent pair from start up to end minus one: start 2 and end 5 give Y3
			// − Y2 and Y4 − Y3, and end − start below 2 gives an empty list.
			int num = end - start - 1;
			for (int i = 0; i < num; i++)
			{
				PointF pointF = ctg(i + start + 1).Location();
				double value = pointF.Y - ctg(i + start).Location().Y;
				arrayList.Add(value);
			}
			return arrayList;
		}
		throw new ArgumentException("Illegal operation from:" + ToString());
	}

	internal ArrayList GetDeltas()
	{
		ArrayList arrayList = new ArrayList();
		if (ctz() > 1)
		{
			double num = (double)ctg(0).Location().Y;
			for (int i = 1; i < ctz(); i++)
			{
				double num2 = (double)ctg(i).Location().Y;
				double value = num2 - num;
				arrayList.Add(value);
				num = num2;
			}
		}
		return arrayList;
	}

	internal int IndexOf(ElementBase2 element)
	{
		for (int i = 1; i < ctz(); i++)
		{
			if (ctg(i).Location().Y == element.Location().Y)
			{
				// The search starts at 1 and returns i − 1, the position in GetDeltas of the gap
				// ending at the matching child; child 0 is never matched and Y must be exactly
				// equal.
				return i - 1;
			}
		}
		return -1;
	}

	internal float ComputeRequiredHeight()
	{
		double num = 0.0;
		if (ctz() > 1)
		{
			ArrayList deltas = GetDeltas();
			num = Statistics.lbd(deltas);
			// Rounds to the nearest half: 13.7 becomes 27.4, then 27, then 13.5, and the final int
			// cast later truncates it to 13.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (csu() is ElementGroup parent)
		{
			ArrayList parentDeltas = parent.GetDeltas();
			int index = parent.IndexOf(this);
			if (index <= -1)
			{
				num = parent.ComputeRequiredHeight();
			}
			else
			{
				num = (double)parentDeltas[index];
			}
			// A gap under 6 is replaced by this group's own height when that height exceeds it by
			// more than 1.
			if (num < 6.0)
			{
				RectangleF rectangleF = Bounds();
				if ((double)rectangleF.Height - num > 1.0)
				{
					RectangleF rectangleF2 = Bounds();
					num = rectangleF2.Height;
				}
			}
		}
		if (num == 0.0)
		{
			// With one child and no height yet, the tallest sub-element plus 0.5 is used, a
			// LayoutBox counting as at least 1; 12 is the final fallback.
			if (ctz() == 1)
			{
				for (int i = 0; i < this.ctg(0).acsy(); i++)
				{
					if (this.ctg(0).__n5feceb66ffc86f38d952786c(i) is LayoutBox)
					{
						num = Math.Max(num, 1.0);
					}
					else
					{
						double num4 = num;
						RectangleF rectangleF3 = this.ctg(0).__n5feceb66ffc86f38d952786c(i).Bounds();
						num = Math.Max(num4, rectangleF3.Height + 0.5);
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
		return (int)num;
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
