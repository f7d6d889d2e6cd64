/*
 * Collects layout blocks into a vertical list of items and derives line measures from their Y
 * positions. Add flattens nested groups and collections into their elements and wraps slots in a
 * ComposedElement. It merges composed elements or text runs into an existing composed item on the
 * same line when the ElementComparer.anjj checks reach kqf. GetDeltas yields the Y gaps between
 * neighbouring items, and AverageSpacing, IndexOf and ContentHeight build on those gaps.
 * ContentHeight falls back to the parent group's gap or to fixed defaults when the group has too
 * few items.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class LayoutGroup : LayoutCollection
{

    /// <summary>
    /// Runs the base handling on the region first, then passes this group's bounds and
    /// RenderHelper.altb to RenderHelper.alte.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(ClipRegion2 region)
    {
        base.kpl(region);
        RenderHelper.alte(region, Bounds(), RenderHelper.altb);
        return;
    }


    internal override bool Add(Block element)
    {
        if (element is ComposedElement || element is TextRun2)
        {
            // Merging is tried when either direction of ElementComparer.anjj reaches kqf (0.75,
            // set in the static constructor); otherwise the element is appended as a new item.
            if (ElementComparer.anjj(element, this) >= LayoutGroup.kqf || ElementComparer.anjj(this, element) >= LayoutGroup.kqf)
            {
                bool merged = false;
                // A cell qualifies only if its element's location Y and its bounds Y both pass
                // ElementComparer.anjc against the new element, the second with 1.5 as an extra
                // argument, and if that element is a ComposedElement; the first such cell receives
                // the element.
                foreach (Cell cell in this)
                {
                    PointF location = cell.nel().Location();
                    if (!ElementComparer.anjc(location.Y, element.Location().Y))
                    {
                        continue;
                    }
                    RectangleF rect = cell.nel().Bounds();
                    if (!ElementComparer.anjc(rect.Y, element.Bounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (cell.nel() is ComposedElement)
                    {
                        ((ComposedElement)cell.nel()).Add(element);
                        merged = true;
                        break;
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
            // Composed elements and text runs are always accepted, whether merged or appended.
            return true;
        }

        // Each nested cell's element goes back through Add, so deeper nesting is flattened
        // recursively and its pieces can still merge into items on the same line.
        LayoutGroup group = element as LayoutGroup;
        if (group != null)
        {
            foreach (Cell cell in group)
            {
                Add(cell.nel());
            }
            return true;
        }


        LayoutSlot slot = element as LayoutSlot;
        if (slot != null)
        {
            // Wrapping the slot first sends it through the composed-element branch above.
            ComposedElement composed = new ComposedElement(slot);
            Add(composed);
            return true;
        }

        LayoutCollection collection = element as LayoutCollection;
        if (collection != null)
        {
            foreach (Cell cell in collection)
            {
                Add(cell.nel());
            }
            return true;
        }

        // Any other block type is rejected, and false tells the caller nothing was added.
        return false;
    }



    /// <summary>
    /// Adds each element of the list.
    /// </summary>
    /// <param name="elements"></param>
    internal override void __n5feceb66ffc86f38d952786c(ArrayList elements)
    {

        // The result of Add is ignored, so rejected blocks are skipped without notice.
        foreach (Block block in elements)
        {
            Add(block);
        }
        return;
    }

    /// <summary>
    /// Average vertical distance between the items, divided by the margin.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal float AverageSpacing()
    {
        double num = default;
        // At least three items, giving two or more gaps, are required, and fewer return 0; a zero
        // Margin gives infinity or NaN from the double division rather than an exception.
        if (kqc() > 2)
        {
            num = MathHelper.afuu(this.GetDeltas());
            num /= (double)Margin();
        }
        else
        {
            num = 0.0;
        }

        return (float)num;
    }

    /// <summary>
    /// Vertical distances between neighbouring items in a range.
    /// </summary>
    /// <param name="startIndex">Start index</param>
    /// <param name="endIndex">End index</param>
    /// <returns></returns>
    internal ArrayList GetDeltasBetween(int startIndex, int endIndex)
    {

        // endIndex is exclusive: items startIndex to endIndex-1 yield endIndex-startIndex-1 gaps,
        // so 1 and 4 give Y2-Y1 and Y3-Y2. A range of one item or less gives an empty list, and
        // out-of-range indices throw ArgumentException.
        if (startIndex >= 0 && endIndex <= kqc())
        {
            ArrayList arrayList = new ArrayList();
            int num = endIndex - startIndex - 1;
            int num2 = 0;
            while (num2 < num)
            {
                float y = kpl(num2 + startIndex + 1).Location().Y;
                float y2 = kpl(num2 + startIndex).Location().Y;
                double num3 = y - y2;
                arrayList.Add(num3);
                num2++;
            }
            return arrayList;
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4) + ToString());
    }



    /// <summary>
    /// Vertical distances between neighbouring items.
    /// </summary>
    /// <returns></returns>
    internal ArrayList GetDeltas()
    {
        double num = 0.0;
        // Each gap is the current Y minus the previous Y, boxed as a double, so n items yield n-1
        // entries; Y values 100, 112 and 126 give 12 and 14. Fewer than two items give an empty
        // list.
        if (kqc() > 1)
        {
            ArrayList arrayList = new ArrayList();
            num = kpl(0).Location().Y;
            int num2 = 1;
            while (num2 < kqc())
            {
                float y = kpl(num2).Location().Y;
                double num3 = y - num;
                arrayList.Add(num3);
                num = y;
                num2++;
            }
            return arrayList;
        }
        return new ArrayList();
    }




    /// <summary>
    /// Index of the delta that belongs to the item on the same line as the element, or -1.
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal int IndexOf(Block element)
    {
        // Starts at 1 because the returned num-1 indexes GetDeltas, where entry k is the gap
        // ending at item k+1; a match on item 0 is never reported. Y values are compared with
        // exact float equality.
        int num = 1;

        while (num < kqc())
        {
            if (this.kpl(num).Location().Y != element.Location().Y)
            {
                num++;
                continue;
            }
            return num - 1;
        }

        return -1;
    }

    /// <summary>
    /// To calculate the  distance of  two line
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal float ContentHeight()
    {
        double num = 0.0;
        // With several items, the MathHelper.afuu result over the gaps is rounded to the nearest
        // 0.5 by doubling, applying Math.Round (midpoints to even) and halving, so 12.3 becomes
        // 24.6, then 25, then 12.5.
        if (kqc() > 1)
        {
            ArrayList arrayList = this.GetDeltas();
            double num2 = MathHelper.afuu(arrayList);
            num2 *= 2.0;
            num2 = Math.Round(num2);
            num2 /= 2.0;
            num = num2;
        }
        else if (koz() != null)
        {
            // With one item or none, the gap this group occupies in its parent is used. If the
            // parent finds no item at this group's Y, the parent's own ContentHeight is taken,
            // which can recurse further up.
            LayoutGroup parent = koz() as LayoutGroup;
            if (parent != null)
            {
                ArrayList deltas = parent.GetDeltas();
                int index = parent.IndexOf(this);
                if (index <= -1)
                {
                    num = parent.ContentHeight();
                }
                else
                {
                    num = (double)deltas[index];
                }
                // A gap under 6 that is more than 1 below this group's own height is replaced by
                // that height.
                if (num < 6.0 && Bounds().Height - num > 1.0)
                {
                    num = Bounds().Height;
                }
            }
        }

        // If the result is still zero and there is a single item, non-text-run children contribute
        // their height plus 0.5, the largest winning, while text runs only ensure at least 1.
        if (num == 0.0 && kqc() == 1)
        {
            for (int i = 0; i < this.kpl(0).xlr(); i++)
            {
                TextRun2 textRun = this.kpl(0).__n5feceb66ffc86f38d952786c(i) as TextRun2;
                if (textRun == null)
                {
                    num = System.Math.Max(num, this.kpl(0).__n5feceb66ffc86f38d952786c(i).Bounds().Height + 0.5);
                }
                else
                {
                    num = System.Math.Max(num, 1.0);
                }
            }
        }

        // 12 is used when no earlier step produced a height; a negative value, which arises when
        // later items sit above earlier ones, is clamped to 0.
        if (num == 0.0)
        {
            num = 12.0;
        }

        if (num < 0.0)
        {
            return 0f;
        }
        // The int cast truncates toward zero, so a rounded 12.5 is returned as 12.
        return (int)num;
    }


    /// <summary>
    /// Get the Alignment of the table 
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
    {
        // Always Left; no item is examined.
        return this.GetDefaultAlignment();
    }


    /// <summary>
    /// Get the left Alignment of the table 
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }


    /// <summary>
    /// Collects the left, start and right offsets of the items against the group.
    /// </summary>
    /// <param name="leftOffsets"></param>
    /// <param name="startOffsets"></param>
    /// <param name="rightOffsets"></param>
    private bool GetEdgeOffsets(out ArrayList leftOffsets, out ArrayList startOffsets, out ArrayList rightOffsets)
    {
        // A text run among the children of any item ends the method with false and three empty
        // lists.
        bool result = true;
        leftOffsets = new ArrayList();
        startOffsets = new ArrayList();
        rightOffsets = new ArrayList();

        for (int i = 0; i < kqc(); i++)
        {
            for (int j = 0; j < this.kpl(i).xlr(); j++)
            {
                if (this.kpl(i).__n5feceb66ffc86f38d952786c(j) is TextRun2)
                {
                    result = false;
                }
            }
        }

        if (!result)
        {
            return result;
        }

        // Left offsets cover every item, while right and start offsets skip the last item when
        // there are several, so with n > 1 items they hold n-1 entries and a single item
        // contributes to all three. The result is true only if at least one right offset was
        // added, so an empty group returns false.
        result = false;
        for (int i = 0; i < kqc(); i++)
        {
            leftOffsets.Add(System.Math.Abs((double)this.kpl(i).Bounds().Left - this.Bounds().Left));
            if (i == kqc() - 1 && kqc() != 1)
            {
                continue;
            }
            rightOffsets.Add(System.Math.Abs((double)this.kpl(i).Bounds().Right - this.Bounds().Right));
            startOffsets.Add(System.Math.Abs((double)this.kpl(i).koy().X - this.koy().X));
            result = true;
        }

        return result;
    }




    internal float FirstWidth()
    {
        // An empty group reports width 0 instead of reaching kpl(0).
        if (kqc() == 0)
        {
            return 0f;
        }
        Column column = this.kpl(0);

        return column.xls();
    }

    static LayoutGroup()
    {
        // kqf is the threshold that Add compares both ElementComparer.anjj results against.
        LayoutGroup.kqf = 0.75f;
        LayoutGroup.kqg = 1.5f;
    }
}
