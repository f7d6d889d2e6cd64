/*
 * A list of page elements kept in rows, where the elements count as one flat sequence. Flow
 * containers added to the list are snapped onto the Y of the first one added, so they share one
 * line. The list also computes its combined width, its average spacing and the tallest measured
 * text height, and it can shift every element by an offset.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementList : ElementCollection
{
	/// <summary>
	/// Marks that no line Y has been taken yet.
	/// </summary>
	private static float unsetPosition = -1f;

	private float yPosition;

	internal ElementList()
	{
		yPosition = unsetPosition;
	}

	/// <param name="A_0"></param>
	internal ElementList(ArrayList A_0)
	{
		yPosition = unsetPosition;
		this.rows.AddRow(A_0);
	}

	/// <param name="A_0"></param>
	internal ElementList(PageElement A_0)
	{
		yPosition = unsetPosition;
		// A list passed in is flattened, so its elements are added one by one and each flow
		// container among them is aligned.
		ElementList elementList = A_0 as ElementList;
		if (elementList != null)
		{
			for (int i = 0; i < elementList.ElementCount(); i++)
			{
				this.AddElement(elementList.GetElement(i));
			}
		}
		else
		{
			this.AddElement(A_0);
		}
	}

	/// <param name="A_0"></param>
	internal ElementCell GetChildSlot(int A_0)
	{
		return new ElementCell(0, A_0, this.rows);
	}

	/// <param name="A_0"></param>
	internal override bool AddElement(PageElement A_0)
	{
		FlowContainer flowContainer = A_0 as FlowContainer;
		if (flowContainer != null)
		{
			this.AlignToLine(flowContainer);
		}
		return base.AddElement(A_0);
	}

	/// <param name="A_0"></param>
	private void AlignToLine(FlowContainer A_0)
	{
		// The first flow container sets the line. If its Y is exactly -1, the list stays unset and
		// the next container sets the line instead.
		if (yPosition == unsetPosition)
		{
			yPosition = A_0.Anchor.Y;
			return;
		}
		PointF pointF = A_0.Anchor;
		if (pointF.Y == yPosition)
		{
			return;
		}
		PointF pointF2 = A_0.Anchor;
		A_0.Anchor = new PointF(pointF2.X, yPosition);
	}

	/// <param name="A_0"></param>
	internal void Translate(PointF A_0)
	{
		for (int i = 0; i < ElementCount(); i++)
		{
			PointF pointF = this.GetElement(i).Anchor;
			this.GetElement(i).Anchor = new PointF(pointF.X + A_0.X, pointF.Y + A_0.Y);
		}
	}

	internal override float AverageWidth
	{
		get
		{
			if (ElementCount() <= 0)
			{
				return 0f;
			}
			float num = 0f;
			// Adds each gap between neighbours and each element's width except the last, then
			// divides by the n widths plus n-1 gaps. With widths 10, 10, 10 and gaps 2, 2 this
			// gives 34/5 = 6.8. A single element returns its own width.
			for (int i = 0; i < ElementCount() - 1; i++)
			{
				num += (float)Geometry.Distance(this.GetElement(i), this.GetElement(i + 1));
				num += this.GetElement(i).AverageWidth;
			}
			float num2 = 0f;
			num2 = this.GetElement(ElementCount() - 1).AverageWidth;
			return (num + num2) / (float)(2 * ElementCount() - 1);
		}
	}

	internal new RectangleF FirstBounds
	{
		get
		{
			return base.FirstBounds;
		}
	}

	/// <param name="A_0"></param>
	internal PageElement GetElement(int A_0)
	{
		// One row is the quick path; otherwise the flat index is reduced by each row's count. For
		// rows of 3 and 2, index 4 becomes 1 in the second row.
		if (this.RowCount() == 1)
		{
			if (A_0 >= 0 && A_0 < this.rows.GetRow(0).Count)
			{
				return (PageElement)this.rows.GetRow(0)[A_0];
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		if (this.RowCount() > 1)
		{
			for (int num = 0; num < this.rows.GetRowCount(); num++)
			{
				if (A_0 < 0)
				{
					break;
				}
				if (A_0 < this.rows.GetRow(num).Count)
				{
					return (PageElement)this.rows.GetRow(num)[A_0];
				}
				A_0 -= this.rows.GetRow(num).Count;
			}
		}
		// Reached on negative, too-large or empty indexes.
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
	}

	internal override float MaxWidth
	{
		get
		{
			// The sum of the maximum widths of all enumerated cells, as if they were laid end to
			// end.
			float num = 0f;
			foreach (ElementCell item in this)
			{
				num += item.Element.MaxWidth;
			}
			return num;
		}
	}

	internal int RowCount()
	{
		if (base.ElementCount <= 1)
		{
			return base.ElementCount;
		}
		return base.ElementCount;
	}

	internal override PointF Anchor
	{
		get
		{
			// Reads the first element's anchor, so it throws on an empty list.
			return this.GetElement(0).Anchor;
		}
		set
		{
			base.Anchor = value;
		}
	}

	internal new int ElementCount()
	{
		if (this.rows.GetRowCount() == 1)
		{
			return this.rows.GetRow(0).Count;
		}
		int result = 0;
		for (int i = 0; i < this.rows.GetRowCount(); i++)
		{
			result += this.rows.GetRow(i).Count;
		}
		return result;
	}

	internal float ComputeMaxHeight()
	{
		// Starts at 0, so a list with no measurable text gives 0. Direct flow containers are
		// measured, and inside text lines both their cells and their children are measured.
		float num = 0f;
		foreach (ElementCell item in this)
		{
			FlowContainer flowContainer = item.Element as FlowContainer;
			if (flowContainer != null)
			{
				float num2 = num;
				SizeF sizeF = flowContainer.GetFont().MeasureString(flowContainer.Content);
				num = Math.Max(num2, sizeF.Height);
				continue;
			}
			TextLine textLine = item.Element as TextLine;
			if (textLine == null)
			{
				continue;
			}
			foreach (ElementCell item2 in textLine)
			{
				num = ElementList.MaxContainerHeight(num, item2);
			}
			foreach (ElementCell item3 in textLine.Children())
			{
				num = ElementList.MaxContainerHeight(num, item3);
			}
		}
		return num;
	}

	/// <param name="A_0"></param>
	/// <param name="A_1"></param>
	private static float MaxContainerHeight(float A_0, ElementCell A_1)
	{
		// Only flow containers raise the running maximum; any other cell leaves it unchanged.
		FlowContainer flowContainer = A_1.Element as FlowContainer;
		if (flowContainer != null)
		{
			float num = A_0;
			SizeF sizeF = flowContainer.GetFont().MeasureString(flowContainer.Content);
			A_0 = Math.Max(num, sizeF.Height);
		}
		return A_0;
	}
}
