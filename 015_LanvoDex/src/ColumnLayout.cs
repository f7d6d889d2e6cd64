/*
 * Splits a rectangle into equal-width, side-by-side slots and flows text through them one slot at
 * a time. Arrange must run first, because it builds the slot array that every other member reads.
 * Layout fills the current slot. While the text still overflows and a later slot exists, it
 * finishes that slot and moves to the next, so the current index only grows. Advance and
 * SetCurrentSlotHeight act on whichever slot is current.
 */
using System.Runtime.CompilerServices;
using System.Drawing;

internal class ColumnLayout : IDimensions
{
    /// <summary>
    /// Area last given to Arrange; every slot position is derived from it.
    /// </summary>
    private RectangleF bounds;

    private LayoutBox[] slots;

    /// <summary>
    /// Index of the slot now receiving text; Layout moves it forward and nothing here moves it
    /// back.
    /// </summary>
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

    public LayoutBox[] Slots
    {
        get
        {
            return slots;
        }
    }

    private LayoutBox CurrentSlot
    {
        get
        {
            if (currentIndex < slots.Length)
            {
                return slots[currentIndex];
            }
            return null;
        }
    }

    /// <summary>
    /// Recurses once per slot change, so the depth is bounded by the slot count; overflow left over
    /// on the last slot stays in the text.
    /// </summary>
    public void Layout(ITextLayout text, IMetricProvider metrics)
    {
        if (CurrentSlot == null)
        {
            return;
        }
        CurrentSlot.IsEnabled = IsEnabled;
        CurrentSlot.Layout(text, metrics);
        if (!text.HasOverflow())
        {
            return;
        }
        if (currentIndex < slots.Length - 1)
        {
            CurrentSlot.Finish(text);
            currentIndex++;
            Layout(text, metrics);
        }
    }

    public void Advance(double value)
    {
        if (CurrentSlot == null)
        {
            return;
        }
        CurrentSlot.Advance(value);
    }

    public void SetCurrentSlotHeight(double value)
    {
        if (CurrentSlot == null)
        {
            return;
        }
        CurrentSlot.Height = value;
    }

    public double Offset
    {
        get
        {
            // Starting at zero means the result is never negative, even if every slot offset is.
            double num = 0.0;
            LayoutBox[] array = slots;
            int index = 0;
            while (index < array.Length)
            {
                LayoutBox box = array[index];
                if (num < box.Offset)
                {
                    num = box.Offset;
                }
                index++;
            }
            return num;
        }
    }

    public double Width
    {
        get
        {
            // Arrange gives all slots the same width and top, so the first slot speaks for all of
            // them.
            return slots[0].Width;
        }
    }

    public double Top
    {
        get
        {
            return slots[0].Top;
        }
    }

    public void Arrange(ITextLayoutInfo info, RectangleF area)
    {
        bounds = area;
        int count = info.LineCount;
        if (count == 0)
        {
            count = 1;
        }
        double spacing = info.Spacing;
        // Spacing goes only between slots: width 300, spacing 10 and three slots give (300 - 20) /
        // 3 ≈ 93.33 each, placed at X offsets 0, 103.33 and 206.67.
        double width = (bounds.Width - spacing * (count - 1)) / count;
        slots = new LayoutBox[count];
        for (int i = 0; i < count; i++)
        {
            LayoutBox box = new LayoutBox();
            box.Height = bounds.Height;
            box.Width = width;
            box.X = bounds.X + (width + spacing) * i;
            box.Y = bounds.Y;
            slots[i] = box;
        }
    }
}
