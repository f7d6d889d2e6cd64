/*
 * Groups layout entries into a paragraph and measures their spacing. VisitElement is where content
 * comes in: ProcessItems feeds it each item, and it flattens nested paragraphs and other
 * containers into their children and wraps text runs in TextBlock. It then either merges a text or
 * layout element into a TextBlock on the same line or passes it to the base class. The measuring
 * methods read the first-point Y of each entry in order: ComputeColumnGaps and ComputeDeltas take
 * differences of neighbouring values, FindRowIndex maps an element to a slot in the gap list, and
 * ComputeFitWidth and AverageGap reduce the gaps to one number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment;


internal partial class ParagraphLayout : sprᷛ
{
	#region implemented abstract members of sprᷛ

	internal override void ApplyLayout(sprὦ target)
	{
		base.ApplyLayout(target);
		PaintHelper.ᜀ(target, Bounds(), PaintHelper.ᜃ);
	}

	internal override bool VisitElement(ElementEnumerator element)
	{
        bool result = true;

        if (element is TextBlock || element is LayoutElement)
        {
            // Merging is tried only when the spr៏.ᜑ measure reaches hcn (0.75) in either argument
            // order; otherwise the element goes straight to the base class.
            if (spr៏.ᜑ(element, this) >= hcn || spr៏.ᜑ(this, element) >= hcn)
            {
                bool merged = false;
                IEnumerator enumerator = GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        sprᬹ two = (sprᬹ)enumerator.Current;
                        PointF location = two.ᜇ().Location();
                        PointF location2 = element.Location();
                        // A candidate must pass two checks: its location Y must match under
                        // spr៏.ᜀ, and its bounds Y must match under the 1.5 form of the same test.
                        if (!spr៏.ᜀ(location.Y, location2.Y))
                        {
                            continue;
                        }
                        RectangleF rectangleF = two.ᜇ().Bounds();
                        if (!spr៏.ᜀ(rectangleF.Y, element.Bounds().Y, 1.5))
                        {
                            continue;
                        }
                        // Matching children that are not TextBlock are skipped. Only the first
                        // matching TextBlock receives the element, and the search stops there.
                        if (two.ᜇ() is TextBlock)
                        {
                            ((sprᷛ)two.ᜇ()).VisitElement(element);
                            merged = true;
                            break;
                        }
                    }
                }
                finally
                {
                    if (enumerator is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }
                if (!merged)
                {
                    base.VisitElement(element);
                }
                return result;
            }
            base.VisitElement(element);
            return result;
        }
        ParagraphLayout paragraph = element as ParagraphLayout;
        if (paragraph != null)
        {
            IEnumerator enumerator2 = paragraph.GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    sprᬹ c3 = (sprᬹ)enumerator2.Current;
                    // Each child is run through this method again, so deeply nested paragraphs are
                    // flattened into this one.
                    VisitElement(c3.ᜇ());
                }
            }
            finally
            {
                if (enumerator2 is IDisposable disposable2)
                {
                    disposable2.Dispose();
                }
            }
            return result;
        }
        TextRunEnumerator run = element as TextRunEnumerator;
        if (run != null)
        {
            TextBlock textRun = new TextBlock(run);
            // The new TextBlock re-enters this method and so takes the TextBlock branch above,
            // where it may be merged.
            VisitElement((ElementEnumerator)textRun);
            return result;
        }
        sprᷛ container = element as sprᷛ;
        if (container != null)
        {
            IEnumerator enumerator3 = container.GetEnumerator();
            try
            {
                while (enumerator3.MoveNext())
                {
                    sprᬹ item = (sprᬹ)enumerator3.Current;
                    VisitElement(item.ᜇ());
                }
            }
            finally
            {
                if (enumerator3 is IDisposable disposable3)
                {
                    disposable3.Dispose();
                }
            }
            return result;
        }
        // The only false result; callers that ignore it lose the element without notice.
        result = false;
        return result;
	}

	internal override void ProcessItems(ArrayList items)
	{
		// The foreach casts every item, so anything that is not an ElementEnumerator throws
		// InvalidCastException. Each item's result from VisitElement is discarded.
		foreach (ElementEnumerator item in items)
		{
			VisitElement(item);
		}
	}

	internal float AverageGap()
	{
		double num = 0.0;
		// Needs more than two entries, so at least two gaps exist. If Spacing() is 0, the double
		// division gives infinity or NaN rather than throwing.
		if (hcl() > 2)
		{
			num = MathUtil.ᜀ(ComputeColumnGaps());
			num /= (double)Spacing();
		}
		return (float)num;
	}

	internal ArrayList ComputeDeltas(int startIndex, int endIndex)
	{
		if (startIndex < 0 || endIndex > hcl())
		{
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11) + ToString());
		}
		ArrayList arrayList = new ArrayList();
		// endIndex is exclusive. For start 1 and end 4 the list holds two values, Y2-Y1 and Y3-Y2.
		// When endIndex is at most startIndex+1, the list is empty.
		int num = endIndex - startIndex - 1;
		for (int i = 0; i < num; i++)
		{
			double v = ᜀ(i + startIndex + 1).GetFirstPoint().Y - ᜀ(i + startIndex).GetFirstPoint().Y;
			arrayList.Add(v);
		}
		return arrayList;
	}

	internal ArrayList ComputeColumnGaps()
	{
		ArrayList arrayList = new ArrayList();
		if (hcl() <= 1)
		{
			return arrayList;
		}
		double num = ᜀ(0).GetFirstPoint().Y;
		// Gaps between neighbouring entries: first-point Y values 100, 112 and 126 give [12, 14].
		// Fewer than two entries give an empty list.
		for (int i = 1; i < hcl(); i++)
		{
			double num2 = ᜀ(i).GetFirstPoint().Y;
			double v = num2 - num;
			arrayList.Add(v);
			num = num2;
		}
		return arrayList;
	}

	internal int FindRowIndex(ElementEnumerator element)
	{
		// Starts at 1 and returns i-1, so the result indexes the gap that ends at the matching
		// entry in ComputeColumnGaps. A match on entry 0 is never found. The float comparison is
		// exact, so the Y values must match to the bit.
		for (int i = 1; i < hcl(); i++)
		{
			if (ᜀ(i).GetFirstPoint().Y == element.Location().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float ComputeFitWidth()
	{
		double num = 0.0;
		if (hcl() > 1)
		{
			ArrayList gaps = ComputeColumnGaps();
			num = MathUtil.ᜀ(gaps);
			// Doubling, rounding and halving snaps to the nearest 0.5: 12.3 becomes 24.6, then 25,
			// then 12.5. Math.Round rounds ties to even, so 12.25 becomes 12.
			num *= 2.0;
			num = Math.Round(num);
			num /= 2.0;
		}
		else if (ᜧ() != null)
		{
			ParagraphLayout parent = ᜧ() as ParagraphLayout;
			if (parent != null)
			{
				ArrayList arrayList = parent.ComputeColumnGaps();
				// When this paragraph has at most one entry, the parent's gap at this paragraph's
				// row is used. If it has no row there, the parent's own fit width is used, which
				// can recurse up the chain.
				int num2 = parent.FindRowIndex((ElementEnumerator)this);
				if (num2 > -1)
				{
					num = (double)arrayList[num2];
				}
				else
				{
					num = parent.ComputeFitWidth();
				}
				// A gap under 6 is replaced by this paragraph's height when the height exceeds it
				// by more than 1.
				if (num < 6.0)
				{
					RectangleF rectangleF = Bounds();
					if ((double)rectangleF.Height - num > 1.0)
					{
						num = Bounds().Height;
					}
				}
			}
		}
		if (num == 0.0)
		{
			if (hcl() == 1)
			{
				// With a single entry, the tallest child height plus 0.5 is used, and
				// LayoutElement children count as 1. If nothing is found, 12 is the fallback.
				for (int num3 = 0; num3 < ᜀ(0).GetLeafCount(); num3++)
				{
					LayoutElement element = ᜀ(0).GetChild(num3) as LayoutElement;
					if (element != null)
					{
						num = Math.Max(num, 1.0);
					}
					else
					{
						num = Math.Max(num, ᜀ(0).GetChild(num3).Bounds().Height + 0.5);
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
		// Negative results become 0. Otherwise the cast truncates, so 12.5 is returned as 12.
		return (float)(int)num;
	}

	internal Format.HorizontalAlignmentEnum Alignment()
	{
		return this.DetectAlignment();
	}

	private Format.HorizontalAlignmentEnum DetectAlignment()
	{
        return Format.HorizontalAlignmentEnum.Left;
	}

	private bool CollectOffsets(out ArrayList leftOffsets, out ArrayList centerOffsets, out ArrayList rightOffsets)
	{
		bool result = true;
		leftOffsets = new ArrayList();
		centerOffsets = new ArrayList();
		rightOffsets = new ArrayList();
		for (int i = 0; i < hcl(); i++)
		{
			for (int j = 0; j < ᜀ(i).GetLeafCount(); j++)
			{
				// Any LayoutElement leaf in any entry makes the method return false with only
				// empty lists.
				if (ᜀ(i).GetChild(j) is LayoutElement)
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
		for (int k = 0; k < hcl(); k++)
		{
			leftOffsets.Add(Math.Abs((double)ᜀ(k).ᜇ().Left - Bounds().Left));
			// When there are several entries, the last one adds only a left offset. The result is
			// true only if at least one right and center offset was added.
			if (k == hcl() - 1 && hcl() != 1)
			{
				continue;
			}
			rightOffsets.Add(Math.Abs((double)ᜀ(k).ᜇ().Right - Bounds().Right));
			centerOffsets.Add(Math.Abs((double)ᜀ(k).ᜨ().X - ᜨ().X));
			result = true;
		}
		return result;
	}

	internal float GetFirstHeight()
	{
		if (hcl() == 0)
		{
			return 0f;
		}
		NodeList nodeList = ᜀ(0);
		return nodeList.GetMaxHeight();
	}

	#endregion //ParagraphLayout

	#region static members

	static ParagraphLayout()
	{
		// hcn is the threshold VisitElement compares against before it tries to merge into a
		// TextBlock.
		hcn = 0.75f;
		hco = 1.5f;
	}

	#endregion //static members
}
