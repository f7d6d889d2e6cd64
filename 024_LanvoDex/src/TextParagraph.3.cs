/*
 * Groups text lines and inline objects into a paragraph by their layout position, and derives
 * vertical spacing figures from the Y coordinates of its children. ProcessElement routes each
 * input by type. A line or inline object that overlaps the paragraph enough is merged into a
 * TextLine at the same height, or else appended as a child. Fragments are wrapped in a new
 * TextLine, and paragraphs and other containers are flattened by recursing over their children.
 * ComputeSpacings produces the Y differences that AverageGap and TextHeight reduce through
 * NumericHelper.Evaluate.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class TextParagraph : ElementBase
{
	internal static float MinOverlapRatio;

	internal static float LineTolerance;

	internal override void Render(PaintContext A_0)
	{
		base.Render(A_0);
		DebugPainter.DrawBounds(A_0, this.Bounds(), DebugPainter.ParagraphColor);
	}

	internal override bool ProcessElement(LayoutElement A_0)
	{
		if (A_0 is TextLine || A_0 is InlineObject)
		{
			// Overlap is tested in both directions, so an element passes whether it covers the
			// paragraph or is covered by it.
			if (FloatComparer.OverlapRatio(A_0, this) >= MinOverlapRatio || FloatComparer.OverlapRatio(this, A_0) >= MinOverlapRatio)
			{
				bool merged = false;
				foreach (object obj in this)
				{
					ElementWrapper wrapper = (ElementWrapper)obj;
					// A child qualifies only if its location Y is close and its bounds Y lies
					// within 1.5. Only the first matching TextLine receives the element; a
					// non-line child at the same height is skipped and the scan goes on.
					if (!FloatComparer.AreClose(wrapper.Element().Location().Y, A_0.Location().Y))
					{
						continue;
					}
					if (!FloatComparer.AreClose(wrapper.Element().Bounds().Y, A_0.Bounds().Y, 1.5))
					{
						continue;
					}
					if (wrapper.Element() is TextLine)
					{
						((ElementBase)((TextLine)wrapper.Element())).ProcessElement(A_0);
						merged = true;
						break;
					}
				}
				// When no line at this height was found, the element becomes its own child of the
				// paragraph.
				if (!merged)
				{
					base.ProcessElement(A_0);
				}
			}
			else
			{
				base.ProcessElement(A_0);
			}
			return true;
		}
		TextParagraph paragraph = A_0 as TextParagraph;
		if (paragraph != null)
		{
			foreach (object obj2 in paragraph)
			{
				ElementWrapper wrapper2 = (ElementWrapper)obj2;
				this.ProcessElement(wrapper2.Element());
			}
			return true;
		}
		TextFragment fragment = A_0 as TextFragment;
		if (fragment != null)
		{
			// The wrapped fragment re-enters this method through the line branch above.
			TextLine line = new TextLine(fragment);
			this.ProcessElement((LayoutElement)line);
			return true;
		}
		ElementBase container = A_0 as ElementBase;
		if (container == null)
		{
			// Returning false tells the caller the element was not absorbed.
			return false;
		}
		foreach (object obj3 in container)
		{
			ElementWrapper wrapper3 = (ElementWrapper)obj3;
			this.ProcessElement(wrapper3.Element());
		}
		return true;
	}

	internal override void ProcessAll(ArrayList A_0)
	{
		foreach (object obj in A_0)
		{
			LayoutElement element = (LayoutElement)obj;
			this.ProcessElement(element);
		}
	}

	internal float AverageGap()
	{
		double num;
		if (this.Count() > 2)
		{
			num = NumericHelper.Evaluate(this.ComputeSpacings());
			num /= this.SpanCount();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}

	internal ArrayList ComputeDeltas(int A_0, int A_1)
	{
		if (A_0 < 0)
		{
			throw new ArgumentException("" + this.ToString());
		}
		// Each of the A_1 - A_0 - 1 entries is the Y of one child minus the Y of the child before
		// it. For example, A_0 = 1 and A_1 = 4 give Y(2) - Y(1) and Y(3) - Y(2). If A_1 <= A_0 +
		// 1, the list is empty.
		if (A_1 <= this.Count())
		{
			ArrayList arrayList = new ArrayList();
			int num = A_1 - A_0 - 1;
			for (int i = 0; i < num; i++)
			{
				PointF pointF = this.ItemAt(i + A_0 + 1).Location();
				float y = pointF.Y;
				PointF pointF2 = this.ItemAt(i + A_0).Location();
				double num2 = y - pointF2.Y;
				arrayList.Add(num2);
			}
			return arrayList;
		}
		throw new ArgumentException("" + this.ToString());
	}

	internal ArrayList ComputeSpacings()
	{
		ArrayList arrayList = new ArrayList();
		// For children at Y values 10, 24 and 38, the result is [14, 14]. With fewer than two
		// children, the list is empty.
		if (this.Count() > 1)
		{
			PointF pointF = this.ItemAt(0).Location();
			double num = (double)pointF.Y;
			for (int i = 1; i < this.Count(); i++)
			{
				PointF pointF2 = this.ItemAt(i).Location();
				double num3 = (double)pointF2.Y;
				double num2 = num3 - num;
				arrayList.Add(num2);
				num = num3;
			}
		}
		return arrayList;
	}

	internal int IndexOfLine(LayoutElement A_0)
	{
		// Returning i - 1 maps a matching child to the ComputeSpacings entry that ends at that
		// child. The comparison is exact, and child 0 is never matched.
		int i = 1;
		while (i < this.Count())
		{
			PointF pointF = this.ItemAt(i).Location();
			if ((double)pointF.Y == (double)A_0.Location().Y)
			{
				return i - 1;
			}
			i++;
		}
		return -1;
	}

	internal float TextHeight()
	{
		double num = 0.0;
		if (this.Count() > 1)
		{
			ArrayList arrayList = this.ComputeSpacings();
			num = NumericHelper.Evaluate(arrayList);
			// Rounds to the nearest half: 13.3 becomes 26.6, then 27, then 13.5. The final int
			// cast then truncates this to 13.
			num *= 2.0;
			num = System.Math.Round(num);
			num /= 2.0;
		}
		else if (this.Parent() != null)
		{
			TextParagraph parent = this.Parent() as TextParagraph;
			if (parent != null)
			{
				ArrayList spacings = parent.ComputeSpacings();
				int index = parent.IndexOfLine((LayoutElement)this);
				if (index > -1)
				{
					num = (double)spacings[index];
				}
				else
				{
					num = parent.TextHeight();
				}
				// A spacing under 6 is replaced by this paragraph's own height when that height is
				// more than 1 larger.
				if (num < 6.0)
				{
					RectangleF rectangleF = this.Bounds();
					if ((double)rectangleF.Height - num > 1.0)
					{
						RectangleF rectangleF2 = this.Bounds();
						num = (double)rectangleF2.Height;
					}
				}
			}
		}
		if (num == 0.0)
		{
			if (this.Count() == 1)
			{
				// With a single child, inline objects count as 1 and other items count as their
				// height plus 0.5.
				for (int i = 0; i < this.ItemAt(0).ChildCount(); i++)
				{
					InlineObject inlineObject = this.ItemAt(0).ItemAt(i) as InlineObject;
					if (inlineObject != null)
					{
						num = System.Math.Max(num, 1.0);
					}
					else
					{
						RectangleF childBounds = this.ItemAt(0).ItemAt(i).Bounds();
						num = System.Math.Max(num, childBounds.Height + 0.5);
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
		return (float)((int)num);
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return this.DetectAlignment();
	}

	private HorizontalAlignmentEnum DetectAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	static TextParagraph()
	{
		// MinOverlapRatio sets the threshold for the overlap test in ProcessElement.
		TextParagraph.MinOverlapRatio = 0.75f;
		TextParagraph.LineTolerance = 1.5f;
	}
}
