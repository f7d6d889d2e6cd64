/*
 * Gathers page elements into a horizontal group and derives line spacing from the vertical
 * positions of its lines. Draw routes each incoming element. Text joins an existing TextBlock on
 * the same row when the overlap is large enough. Shapes are wrapped in a TextBlock, and nested
 * groups are flattened by recursing on their children. ComputeGaps gives the row-to-row distances
 * that Margin and ContentWidth average. A group with one line falls back to its parent
 * HorizontalLayout's gaps.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class HorizontalLayout : LayoutGroup
{
	/// <summary>
	/// Set to 0.75 in the static constructor; text must reach it in either overlap direction before
	/// merging into an existing row is tried.
	/// </summary>
	private static float minOverlap;

	internal override void Render(PageCanvas A_0)
	{
		base.Render(A_0);
		// Drawn after base.Render, so the layout frame lies over the children.
		ElementPainter.DrawFrame(A_0, this.Bounds(), ElementPainter.LayoutPen);
	}
	internal override bool Draw(Element A_0)
	{
		bool result = true;
		if (A_0 is TextBlock || A_0 is TextElement)
		{
			if (ElementMath.Overlap(A_0, this) >= HorizontalLayout.minOverlap || ElementMath.Overlap(this, A_0) >= HorizontalLayout.minOverlap)
			{
				bool merged = false;
				foreach (ElementNode node in this)
				{
					System.Drawing.PointF point = node.Content().Location();
					if (ElementMath.NearlyEqual(point.Y, A_0.Location().Y))
					{
						System.Drawing.RectangleF a = node.Content().Bounds();
						// Rows must agree on Location().Y and on bounds Y within 1.5, and only a
						// TextBlock can absorb the text; otherwise the element becomes a new child
						// through base.Draw.
						if (ElementMath.NearlyEqual(a.Y, A_0.Bounds().Y, 1.5) && node.Content() is TextBlock)
						{
							((LayoutGroup)((TextBlock)node.Content())).Draw(A_0);
							merged = true;
							break;
						}
					}
				}
				if (!merged)
				{
					base.Draw(A_0);
				}
			}
			else
			{
				base.Draw(A_0);
			}
			return result;
		}
		HorizontalLayout layout = A_0 as HorizontalLayout;
		if (layout != null)
		{
			foreach (ElementNode node2 in layout)
			{
				this.Draw(node2.Content());
			}
			return result;
		}
		ShapeElement shapeElement = A_0 as ShapeElement;
		if (shapeElement != null)
		{
			this.Draw(new TextBlock(shapeElement));
			return result;
		}
		LayoutGroup group = A_0 as LayoutGroup;
		if (group != null)
		{
			foreach (ElementNode node3 in group)
			{
				this.Draw(node3.Content());
			}
			return result;
		}
		result = false;
		return result;
	}
	internal override void ArrangeChildren(ArrayList A_0)
	{
		foreach (object obj in A_0)
		{
			// Each item is cast to Element, so a non-Element entry throws InvalidCastException.
			Element A_2 = (Element)obj;
			this.Draw(A_2);
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal float Margin()
	{
		double num;
		if (this.LineCount() > 2)
		{
			num = MathHelper.Average(this.ComputeGaps());
			// Average line gap divided by Indent; with two or fewer lines the result is 0.
			num /= (double)this.Indent();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}
	internal ArrayList ComputeDifferences(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > this.LineCount())
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 17) + this.ToString());
		}
		ArrayList arrayList = new ArrayList();
		// Covers lines A_0 through A_1 - 1: A_0 = 1 and A_1 = 4 yield Y2 - Y1 and Y3 - Y2, and a
		// span of one line or less yields an empty list.
		int count = A_1 - A_0 - 1;
		for (int i = 0; i < count; i++)
		{
			double difference = (double)(this.Line(i + A_0 + 1).Location().Y - this.Line(i + A_0).Location().Y);
			arrayList.Add(difference);
		}
		return arrayList;
	}
	internal ArrayList ComputeGaps()
	{
		ArrayList arrayList = new ArrayList();
		if (this.LineCount() > 1)
		{
			double previous = (double)this.Line(0).Location().Y;
			for (int i = 1; i < this.LineCount(); i++)
			{
				double current = (double)this.Line(i).Location().Y;
				// Line Y positions 100, 112 and 124 give gaps 12 and 12.
				arrayList.Add(current - previous);
				previous = current;
			}
		}
		return arrayList;
	}
	internal int IndexOfMatch(Element A_0)
	{
		for (int i = 1; i < this.LineCount(); i++)
		{
			if (this.Line(i).Location().Y == A_0.Location().Y)
			{
				// Returns i - 1, which indexes the ComputeGaps entry ending at line i.
				return i - 1;
			}
		}
		return -1;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal float ContentWidth()
	{
		double num = 0.0;
		if (this.LineCount() > 1)
		{
			ArrayList arrayList = this.ComputeGaps();
			num = MathHelper.Average(arrayList);
			num *= 2.0;
			// Rounds the average to the nearest half: 12.3 becomes 24.6, then 25, then 12.5. The
			// final int cast cuts this to 12.
			num = Math.Round(num);
			num /= 2.0;
		}
		else
		{
			HorizontalLayout parent = this.Parent() as HorizontalLayout;
			if (parent != null)
			{
				ArrayList parentGaps = parent.ComputeGaps();
				int index = parent.IndexOfMatch(this);
				if (index <= -1)
				{
					// With no line at this group's Y, the parent's own estimate is used, which can
					// recurse further up.
					num = (double)parent.ContentWidth();
				}
				else
				{
					num = (double)parentGaps[index];
				}
				if (num < 6.0)
				{
					System.Drawing.RectangleF rectangleF = this.Bounds();
					// A spacing under 6 is replaced by this group's height when the height exceeds
					// it by more than 1.
					if ((double)rectangleF.Height - num > 1.0)
					{
						num = (double)this.Bounds().Height;
					}
				}
			}
		}
		if (num == 0.0 && this.LineCount() == 1)
		{
			for (int j = 0; j < this.Line(0).Count(); j++)
			{
				TextElement textElement = this.Line(0).Item(j) as TextElement;
				if (textElement != null)
				{
					// Text items count as 1 and other items as their height plus 0.5; the largest
					// wins.
					num = Math.Max(num, 1.0);
				}
				else
				{
					float height = this.Line(0).Item(j).Bounds().Height;
					num = Math.Max(num, (double)height + 0.5);
				}
			}
		}
		if (num == 0.0)
		{
			num = 12.0;
		}
		if (num < 0.0)
		{
			return 0f;
		}
		return (float)((int)num);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
	{
		return this.DefaultAlignment();
	}
	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}
	internal float PreferredHeight()
	{
		if (this.LineCount() == 0)
		{
			return 0f;
		}
		return this.Line(0).LineHeight();
	}
	public HorizontalLayout()
	{
	}
	static HorizontalLayout()
	{
		HorizontalLayout.minOverlap = 0.75f;
	}
}
