/*
 * Splits a rectangle into equal-width, side-by-side FlowBox slots and forwards placement, advance
 * and height calls to the slot at currentIndex, moving on to the next slot when content reports
 * its layout done. Layout must run before any other member, since slots stays null until then.
 * currentIndex only grows and is not reset by Layout.
 */
using System.Drawing;

internal class PageLayout : IParagraphArea
{
    private RectangleF bounds;
    private FlowBox[] slots;
    private int currentIndex;
    private bool isEnabled;

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    public FlowBox[] PageSlots
    {
        get
        {
            return slots;
        }
    }

    private FlowBox CurrentSlot
    {
        get
        {
            // Null once the index passes the array, which turns Place, Advance and
            // SetCurrentHeight into no-ops.
            if (currentIndex < slots.Length)
            {
                return slots[currentIndex];
            }

            return null;
        }
    }

    public void Place(ITextSpacing spacing, TransformBase2 transform)
    {
        if (CurrentSlot == null)
        {
            return;
        }

        // The current IsEnabled value is copied into the slot on each call, so later changes
        // affect only later placements.
        CurrentSlot.isEnabled = IsEnabled;
        CurrentSlot.Add(spacing, transform);

        if (!spacing.IsLayoutDone())
        {
            return;
        }

        // When a later slot exists, the content is removed from this slot and placed again in the
        // next one; the recursion stops once content is not done or the last slot keeps it.
        if (currentIndex < slots.Length - 1)
        {
            CurrentSlot.Remove(spacing);
            currentIndex++;
            Place(spacing, transform);
        }
    }

    public void Advance(double amount)
    {
        if (CurrentSlot == null)
        {
            return;
        }

        CurrentSlot.Advance(amount);
    }

    public void SetCurrentHeight(double height)
    {
        if (CurrentSlot == null)
        {
            return;
        }

        CurrentSlot.Extend(height);
    }

    public double MaxScale
    {
        get
        {
            // Starts at 0.0, so slots whose scales are all zero or negative give 0.
            double max = 0.0;
            FlowBox[] array = slots;
            foreach (FlowBox slot in array)
            {
                if (max < slot.Scale())
                {
                    max = slot.Scale();
                }
            }

            return max;
        }
    }

    public double MinY
    {
        get
        {
            // Reads slot 0 only; Layout always creates at least one slot.
            return slots[0].MinY();
        }
    }

    public double FirstSlotHeight
    {
        get
        {
            return slots[0].Height();
        }
    }

    public void Layout(ITextAnchor anchor, RectangleF area)
    {
        bounds = area;
        int count = anchor.Index();
        if (count == 0)
        {
            // Zero is treated as one, so the whole area becomes a single slot and the division
            // below never divides by zero.
            count = 1;
        }

        double gap = anchor.Offset();
        // Gaps sit only between slots: width 500, count 3, gap 10 gives (500 - 20) / 3 = 160, with
        // lefts at X, X + 170 and X + 340.
        double width = (bounds.Width - gap * (double)(count - 1)) / (double)count;
        slots = new FlowBox[count];
        for (int j = 0; j < count; j++)
        {
            FlowBox slot = new FlowBox();
            slot.SetHeight(bounds.Height);
            slot.SetWidth(width);
            slot.SetLeft(bounds.X + (width + gap) * j);
            slot.SetTop(bounds.Y);
            slots[j] = slot;
        }
    }
}
