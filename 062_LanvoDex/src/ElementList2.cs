using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

internal class ElementList2 : ElementGroup2
{
	private static float verticalOverlapThreshold = 0.75f;

	public ElementList2()
	{
	}

	internal override void Accept(RenderContext context)
	{
		base.Accept(context);
		PageWriter.DrawBounds(context, Bounds(), PageWriter.ListPen);
	}

	internal override bool AddElement(LayoutElement element)
	{
		if (element is TextRunSequence || element is ImageElement)
		{
			if (LayoutGeometry.GetVerticalOverlapRatio(element, this) >= verticalOverlapThreshold || LayoutGeometry.GetVerticalOverlapRatio(this, element) >= verticalOverlapThreshold)
			{
				bool added = false;
				foreach (LayoutItem item in this)
				{
					PointF location = item.GetElement().Location();
					if (!LayoutGeometry.IsNearlyEqual(location.Y, element.Location().Y))
					{
						continue;
					}
					RectangleF itemBounds = item.GetElement().Bounds();
					if (!LayoutGeometry.IsNearlyEqualWithin(itemBounds.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (!(item.GetElement() is TextRunSequence))
					{
						continue;
					}
					((ElementGroup2)(TextRunSequence)item.GetElement()).AddElement(element);
					added = true;
					break;
				}
				if (!added)
				{
					base.AddElement(element);
				}
				return true;
			}
			base.AddElement(element);
			return true;
		}
		ElementList2 list = element as ElementList2;
		if (list != null)
		{
			foreach (LayoutItem item in list)
			{
				AddElement(item.GetElement());
			}
			return true;
		}
		TextRunElement run = element as TextRunElement;
		if (run != null)
		{
			TextRunSequence sequence = new TextRunSequence(run);
			AddElement((LayoutElement)sequence);
			return true;
		}
		ElementGroup2 group = element as ElementGroup2;
		if (group != null)
		{
			foreach (LayoutItem item in group)
			{
				AddElement(item.GetElement());
			}
			return true;
		}
		return false;
	}

	internal override void AddRange(ArrayList elements)
	{
		foreach (LayoutElement item in elements)
		{
			AddElement(item);
		}
	}

	internal float HasFormattedElements()
	{
		double num;
		if (ColumnCount > 2)
		{
			num = ValueStatistics.GetTypicalValue(AllValid());
			num /= Spacing();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}

	internal ArrayList GetGaps(int start, int end)
	{
		if (start < 0 || end > ColumnCount)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 14) + ToString());
		}
		ArrayList arrayList = new ArrayList();
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			PointF point = GetItemAt(i + start + 1).Location();
			float y = point.Y;
			PointF point2 = GetItemAt(i + start).Location();
			double gap = y - point2.Y;
			arrayList.Add(gap);
		}
		return arrayList;
	}

	internal ArrayList AllValid()
	{
		ArrayList arrayList = new ArrayList();
		if (ColumnCount <= 1)
		{
			return arrayList;
		}
		double previous = GetItemAt(0).Location().Y;
		for (int i = 1; i < ColumnCount; i++)
		{
			double y = GetItemAt(i).Location().Y;
			double gap = y - previous;
			arrayList.Add(gap);
			previous = y;
		}
		return arrayList;
	}

	internal int IndexOfLine(LayoutElement element)
	{
		for (int i = 1; i < ColumnCount; i++)
		{
			PointF point = GetItemAt(i).Location();
			if (point.Y == element.Location().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float LineHeight()
	{
		double num = 0.0;
		if (ColumnCount > 1)
		{
			ArrayList arrayList = AllValid();
			num = ValueStatistics.GetTypicalValue(arrayList);
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (Parent() != null)
		{
			ElementList2 parentList = Parent() as ElementList2;
			if (parentList != null)
			{
				ArrayList gaps = parentList.AllValid();
				int index = parentList.IndexOfLine(this);
				if (index > -1)
				{
					num = (double)gaps[index];
				}
				else
				{
					num = parentList.LineHeight();
				}
				if (num < 6.0 && Bounds().Height - num > 1.0)
				{
					num = Bounds().Height;
				}
			}
		}
		if (num == 0.0)
		{
			if (ColumnCount == 1)
			{
				for (int i = 0; i < GetItemAt(0).PointCount; i++)
				{
					if (GetItemAt(0).GetItemAt(i) is ImageElement)
					{
						num = Math.Max(num, 1.0);
					}
					else
					{
						RectangleF value = GetItemAt(0).GetItemAt(i).Bounds();
						num = Math.Max(num, value.Height + 0.5);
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
		return DetectAlignment();
	}

	private HorizontalAlignmentEnum DetectAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
}
