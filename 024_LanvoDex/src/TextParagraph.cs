/*
 * Builds a paragraph out of text lines and non-text elements, merging an item into an existing
 * line at the same height and flattening nested runs, lists and paragraphs. GetWidthDeltas turns
 * the children's Y positions into line gaps. AverageGap and ColumnHeight take the median of those
 * gaps. IndexOfElement maps a child to its gap, so a one-line paragraph can borrow its gap from a
 * parent paragraph.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;

internal partial class TextParagraph : ElementList
{
	internal override void Accept(IElementVisitor visitor)
	{
		// Children are visited before this paragraph's own bounds are marked in the paragraph
		// style.
		base.Accept(visitor);
		BoundsMarker.Mark(visitor, Bounds(), BoundsMarker.ParagraphStyle);
	}

	internal override bool AddElement(Element element)
	{
		bool result = true;
		if (element is TextLine || element is NonTextElement)
		{
			// If the overlap is under 0.75 both ways, the element is appended as is. Otherwise a
			// TextLine child at the same Y, with its top within 1.5, absorbs it.
			if (FloatTolerance.OverlapRatio(element, this) < LowScaleFactor && FloatTolerance.OverlapRatio(this, element) < LowScaleFactor)
			{
				base.AddElement(element);
				return result;
			}
			bool added = false;
			foreach (ElementNode node in this)
			{
				Element child = node.Value();
				if (FloatTolerance.AreEqual(child.Position().Y, element.Position().Y)
					&& FloatTolerance.AreEqual(child.Bounds().Y, element.Bounds().Y, 1.5)
					&& child is TextLine)
				{
					((ElementList)(TextLine)child).AddElement(element);
					added = true;
					break;
				}
			}
			if (!added)
			{
				base.AddElement(element);
			}
		}
		else if (element is TextParagraph)
		{
			// This branch must come before the general ElementList branch, because a paragraph is
			// also an ElementList.
			foreach (ElementNode node in (TextParagraph)element)
			{
				AddElement(node.Value());
			}
		}
		else if (element is TextRun)
		{
			TextRun run = (TextRun)element;
			// The run is wrapped in a line so it goes through the overlap and merge test above.
			AddElement((Element)new TextLine(run));
		}
		else if (element is ElementList)
		{
			foreach (ElementNode node in (ElementList)element)
			{
				AddElement(node.Value());
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal override void AddElements(ArrayList elements)
	{
		foreach (Element element in elements)
		{
			AddElement(element);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float AverageGap()
	{
		double num = 0.0;
		if (ChildCount() > 2)
		{
			num = Statistics.Median(GetWidthDeltas());
			num /= (double)AverageWidthValue();
		}
		return (float)num;
	}

	internal ArrayList GetSpacings(int start, int end)
	{
		if (start < 0 || end > ChildCount())
		{
			throw new ArgumentException("Specified argument was out of the range of valid values:" + ToString());
		}
		ArrayList arrayList = new ArrayList();
		// Yields end - start - 1 gaps; for example, start 1 and end 4 give slot2 - slot1 and slot3
		// - slot2.
		int num = end - start - 1;
		for (int i = 0; i < num; i++)
		{
			float y = GetSlot(i + start + 1).Position().Y;
			float y2 = GetSlot(i + start).Position().Y;
			double value = y - y2;
			arrayList.Add(value);
		}
		return arrayList;
	}

	internal ArrayList GetWidthDeltas()
	{
		ArrayList arrayList = new ArrayList();
		if (ChildCount() > 1)
		{
			double num = GetSlot(0).Position().Y;
			for (int i = 1; i < ChildCount(); i++)
			{
				float y = GetSlot(i).Position().Y;
				double value = (double)y - num;
				arrayList.Add(value);
				num = y;
			}
		}
		return arrayList;
	}

	internal int IndexOfElement(Element element)
	{
		// Starting at 1 makes the result the index of the GetWidthDeltas gap that ends at the
		// matching child.
		for (int i = 1; i < ChildCount(); i++)
		{
			if (GetSlot(i).Position().Y == element.Position().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal float ColumnHeight()
	{
		double num = 0.0;
		if (ChildCount() > 1)
		{
			ArrayList arrayList = GetWidthDeltas();
			num = Statistics.Median(arrayList);
			// Rounds to the nearest 0.5 before the int cast; for example, 13.3 becomes 13.5 and is
			// returned as 13.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (Parent() != null)
		{
			TextParagraph parent = Parent() as TextParagraph;
			if (parent != null)
			{
				ArrayList arrayList2 = parent.GetWidthDeltas();
				int index = parent.IndexOfElement((Element)this);
				if (index > -1)
				{
					num = (double)arrayList2[index];
				}
				else
				{
					num = parent.ColumnHeight();
				}
				// A gap under 6 that is more than 1 below this paragraph's height is replaced by
				// that height.
				if (num < 6.0 && Bounds().Height - num > 1.0)
				{
					num = Bounds().Height;
				}
			}
		}
		if (num == 0.0)
		{
			if (ChildCount() == 1)
			{
				// With a single line, a non-text element counts as 1 and text counts as its height
				// plus 0.5.
				for (int i = 0; i < GetSlot(0).ElementCount(); i++)
				{
					if (GetSlot(0).GetElement(i) is NonTextElement)
					{
						num = Math.Max(num, 1.0);
					}
					else
					{
						num = Math.Max(num, GetSlot(0).GetElement(i).Bounds().Height + 0.5);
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

	[System.Runtime.CompilerServices.SpecialName]
	internal HorizontalAlignmentEnum Alignment()
	{
		return DetectAlignment();
	}

	private HorizontalAlignmentEnum DetectAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	static TextParagraph()
	{
		LowScaleFactor = 0.75f;
		HighScaleFactor = 1.5f;
	}
}
