/*
 * Holds elements in groups kept in items and indexes them as one flat sequence. Add moves each
 * paragraph onto the Y of the first paragraph added, and this happens before the element is
 * stored. ElementAt and ItemCount let callers walk every element across the groups. AverageGap,
 * TotalWidth and MeasureHeight combine the measurements of those elements.
 */
using System;
using System.Drawing;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class Column : sprᷚ
{
    #region constructor
    /// <summary>
    /// The baseline starts at the unset sentinel so that the first paragraph added will fix it.
    /// </summary>
    internal Column()
    {
        baseline = unset;
    }

    internal Column(ArrayList A_0)
    {
        baseline = unset;
        items.ᜀ(A_0);
    }

    /// <summary>
    /// A Column argument is copied one element at a time through Add, so its paragraphs are also
    /// aligned to this column's baseline.
    /// </summary>
    internal Column(Element A_0)
    {
        baseline = unset;
        if (A_0 is Column)
        {
            Column local1 = A_0 as Column;
            for (int num1 = 0; num1 < local1.ItemCount(); num1++)
            {
                Add(local1.ElementAt(num1));
            }
        }
        else
        {
            Add(A_0);
        }
    }
    #endregion
    #region methods
    internal sprᬸ GetChildAt(int A_0)
    {
        return new sprᬸ(0, A_0, items);
    }
    internal override bool Add(Element A_0)
    {
        ParagraphElement paragraph = A_0 as ParagraphElement;
        if (paragraph != null)
        {
            // Alignment runs before base.Add, so the stored paragraph already sits on the shared
            // baseline.
            AlignToBaseline(paragraph);
        }
        return base.Add(A_0);
    }
    #endregion
    private void AlignToBaseline(ParagraphElement A_0)
    {
        // The first paragraph sets the baseline. A later paragraph at a different Y keeps its X
        // and takes the baseline Y.
        if (baseline == unset)
        {
            baseline = A_0.Origin().Y;
        }
        else if (A_0.Origin().Y != baseline)
        {
            PointF pointF1 = A_0.Origin();
            A_0.Origin(new PointF(pointF1.X, baseline));
        }
    }
    internal void Translate(PointF A_0)
    {
        // Shifts every element's origin by A_0. For example, (10, 5) moved by (2, -1) becomes (12,
        // 4).
        for (int num1 = 0; num1 < ItemCount(); num1++)
        {
            PointF pointF1 = ElementAt(num1).Origin();
            ElementAt(num1).Origin(new PointF(pointF1.X + A_0.X, pointF1.Y + A_0.Y));
        }
    }
    #region properties
    internal override float AverageGap()
    {
        // With n elements, the sum holds n per-element gaps and n - 1 gaps between neighbours, so
        // it is divided by 2n - 1. For 3 elements that is 5 terms. An empty column returns 0.
        float num1 = 0f;
        if (ItemCount() > 0)
        {
            num1 = ElementAt(ItemCount() - 1).AverageGap();
            for (int num2 = 0; num2 < (ItemCount() - 1); num2++)
            {
                num1 += (float)LayoutGeometry.GetHorizontalGap(ElementAt(num2), ElementAt(num2 + 1));
                num1 += ElementAt(num2).AverageGap();
            }
            return num1 / (2 * ItemCount() - 1);
        }
        return 0f;
    }
    internal RectangleF Bounds()
    {
        return base.Bounds();
    }
    internal Element ElementAt(int A_0)
    {
        // With one child, the index goes straight into group 0. With more, the loop subtracts each
        // group's count. For groups of sizes 2 and 3, index 3 gives item 1 of the second group. A
        // negative index, an index past the end, or no children throws InvalidOperationException.
        if (ChildCount() == 1)
        {
            if (A_0 < 0)
            {
                throw new InvalidOperationException("");
            }
            if (A_0 < items.ᜀ(0).Count)
            {
                return (Element)items.ᜀ(0)[A_0];
            }
            throw new InvalidOperationException("");
        }
        if (ChildCount() <= 1)
        {
            throw new InvalidOperationException("");
        }
        for (int num1 = 0; num1 < items.ᜋ(); num1++)
        {
            if (A_0 < 0)
            {
                throw new InvalidOperationException("");
            }
            if (A_0 < items.ᜀ(num1).Count)
            {
                return (Element)items.ᜀ(num1)[A_0];
            }
            A_0 -= items.ᜀ(num1).Count;
        }
        throw new InvalidOperationException("");
    }
    internal override float TotalWidth()
    {
        float num2 = 0f;
        foreach (sprᬸ child in this)
        {
            num2 += child.ᜇ().TotalWidth();
        }
        return num2;
    }
    internal int ChildCount()
    {
        if (hdz() > 1)
        {
            return hdz();
        }
        return hdz();
    }
    internal override PointF Origin()
    {
        // The origin is the first element's, so on an empty column ElementAt throws.
        return this.ElementAt(0).Origin();
    }
    internal override void Origin(PointF A_0)
    {
        base.Origin(A_0);
    }
    internal int ItemCount()
    {
        // Sums the sizes of all groups. Groups of 2 and 3 give 5.
        int count = 0;
        for (int i = 0; i < items.ᜋ(); i++)
            count += items.ᜀ(i).Count;
        return count;
    }
    internal float MeasureHeight()
    {
        // Only paragraphs count, either directly or through a StyledTextRun, whose own enumeration
        // and Elements() are both scanned. With no paragraphs the result is 0.
        float maxHeight = 0f;

        //Collect the max height.
        foreach (sprᬸ pair in this)
        {
            ParagraphElement entity = pair.ᜇ() as ParagraphElement;
            if (entity != null)
            {
                maxHeight = Math.Max(maxHeight, entity.ᜁ().ᜃ(entity.ᜍ()).Height);
            }
            else
            {
                StyledTextRun entities = pair.ᜇ() as StyledTextRun;
                if (entities != null)
                {
                    foreach (sprᬸ child in entities)
                    {
                        maxHeight = MaxHeight(maxHeight, child);
                    }

                    foreach (sprᬸ child in entities.Elements())
                    {
                        maxHeight = MaxHeight(maxHeight, child);
                    }
                }
            }

        }
        return maxHeight;
    }

    private static float MaxHeight(float maxHeight, sprᬸ pair)
    {
        // Anything other than a ParagraphElement leaves maxHeight unchanged.
        ParagraphElement entity = pair.ᜇ() as ParagraphElement;
        if (entity != null)
            maxHeight = Math.Max(maxHeight, entity.ᜁ().ᜃ(entity.ᜍ()).Height);
        return maxHeight;
    }

    #endregion

    #region fields
    /// <summary>
    /// The sentinel -1 marks a baseline that is not yet set.
    /// </summary>
    private static float unset = -1f;

    private float baseline;

    #endregion
}
