/*
 * Keeps four bounds (a position and an extent, each paired with a gap or padding value) plus a
 * style byte, and rebuilds the context's list of RangeSelection2 entries from them. ParseSpec and
 * ResizeBounds set the bounds, push two derived counts into the context through ardp and ardn,
 * then call BuildRuns. BuildRuns replaces the list registered with ardo and sets style according
 * to which bounds are nonzero. Kind reads and writes style as an AlignmentKind3 whose meaning
 * depends on whether gap and padding are zero. ShiftHorizontal and ShiftVertical resize the bounds
 * when a count changes at an index, and shift the ranges and active cell of every selection in the
 * list returned by arfx.
 */
using System;
internal class ParagraphBorder
{
    private WorkbookContext context = null;
    private int position = 0;
    /// <summary>
    /// Stored as a short, so the Extent and Width setters narrow an int; in an unchecked context
    /// values outside -32768..32767 lose their high bits, for example 40000 becomes -25536.
    /// </summary>
    private short extent = 0;
    private int gap = 0;
    private int padding = 0;
    /// <summary>
    /// Starts at 3, which Kind reads as Full, Top, Left or TopLeft depending on which of gap and
    /// padding are zero.
    /// </summary>
    private byte style = 3;
    internal ParagraphBorder(WorkbookContext context)
    {
        this.context = context;
    }
    public int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }
    public int Extent
    {
        get
        {
            return (int)this.extent;
        }
        set
        {
            this.extent = (short)value;
        }
    }
    public AlignmentKind3 Kind
    {
        get
        {
            // The case is chosen by which of padding and gap are zero, and only then is style
            // read. Both zero gives Full whatever style is. Only gap nonzero gives Bottom for
            // style 2, otherwise Top. Only padding nonzero gives Right for style 1, otherwise
            // Left. Both nonzero maps 0, 1 and 2 to BottomRight, TopRight and BottomLeft, and any
            // other value to TopLeft.
            if (this.padding == 0)
            {
                if (this.gap == 0)
                {
                    return AlignmentKind3.Full;
                }
                if (this.style == 2)
                {
                    return AlignmentKind3.Bottom;
                }
                return AlignmentKind3.Top;
            }
            if (this.gap == 0)
            {
                if (this.style == 1)
                {
                    return AlignmentKind3.Right;
                }
                return AlignmentKind3.Left;
            }
            switch (this.style)
            {
                case 0:
                    return AlignmentKind3.BottomRight;
                case 1:
                    return AlignmentKind3.TopRight;
                case 2:
                    return AlignmentKind3.BottomLeft;
                default:
                    return AlignmentKind3.TopLeft;
            }
        }
        set
        {
            // Style is written only when value is a kind the current zero/nonzero shape can
            // report; any other value leaves style unchanged. For example, with padding 0 and gap
            // 5, setting Left does nothing. With both zero, style is reset to 3 whatever value is.
            if (this.padding == 0)
            {
                if (this.gap == 0)
                {
                    this.style = 3;
                    return;
                }
                if (value == AlignmentKind3.Bottom)
                {
                    this.style = 2;
                    return;
                }
                if (value == AlignmentKind3.Top)
                {
                    this.style = 3;
                }
                return;
            }
            if (this.gap == 0)
            {
                if (value == AlignmentKind3.Left)
                {
                    this.style = 3;
                    return;
                }
                if (value == AlignmentKind3.Right)
                {
                    this.style = 1;
                }
                return;
            }
            switch (value)
            {
                case AlignmentKind3.BottomLeft:
                    this.style = 2;
                    return;
                case AlignmentKind3.BottomRight:
                    this.style = 0;
                    return;
                case AlignmentKind3.TopLeft:
                    this.style = 3;
                    return;
                case AlignmentKind3.TopRight:
                    this.style = 1;
                    return;
            }
        }
    }
    /// <summary>
    /// Writes the raw byte without the shape check Kind's setter applies; BuildRuns and
    /// ResizeBounds overwrite it later.
    /// </summary>
    internal byte Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }
    internal void ShiftHorizontal(int index, int count)
    {
        // Nothing changes unless index is below extent and lies in the span starting at argi()
        // with length padding. A shrink is ignored when padding is already 1 or less.
        if (this.extent <= index)
        {
            return;
        }
        if (this.padding <= 1 && count < 0)
        {
            return;
        }
        int a = this.context.argi();
        if (index < a || index >= a + this.padding)
        {
            return;
        }
        // Padding never drops below 1. If padding is 3 and count is -5, the sum is -2, so count
        // becomes -2 and padding becomes 1; extent then moves by -2, not -5.
        int num2 = this.padding + count;
        if (num2 > 0)
        {
            this.padding = num2;
        }
        else
        {
            count = -this.padding + 1;
            this.padding = 1;
        }
        ResourceItem items = this.context.arfx();
        bool flag = false;
        // Uses the clamped count, so extent moves by the same amount as padding.
        this.extent = (short)((int)this.extent + count);
        int num = 0;
        while (num < items.Count)
        {
            RangeSelection2 selection = (RangeSelection2)items[num];
            for (int i = 0; i < selection.Ranges.Count; i++)
            {
                flag = false;
                CellRange5 range = (CellRange5)selection.Ranges[i];
                // lsk returns the adjusted range. When it sets flag, the result is discarded and
                // the old range stays; flag is cleared before each range so one result cannot
                // carry over to the next.
                range = RangeMerger.lsk(range, index, count, ref flag);
                if (!flag)
                {
                    selection.Ranges[i] = range;
                }
            }
            if (selection.Column >= index)
            {
                // A deletion may not move the active column left of the point of deletion.
                selection.Column = selection.Column + count;
                // Example: column 7, index 5, count -4 gives 3, which is raised back to 5.
                if (selection.Column < index)
                {
                    selection.Column = index;
                }
            }
            num++;
        }
    }
    internal void ShiftVertical(int index, int count)
    {
        // Mirrors ShiftHorizontal, using position, gap, argh(), RangeMerger.lsl and Row, with the
        // same rule that gap never drops below 1.
        if (this.position <= index)
        {
            return;
        }
        if (this.gap <= 1 && count < 0)
        {
            return;
        }
        int a = this.context.argh();
        if (index < a || index >= a + this.gap)
        {
            return;
        }
        int num2 = this.gap + count;
        if (num2 > 0)
        {
            this.gap = num2;
        }
        else
        {
            count = -this.gap + 1;
            this.gap = 1;
        }
        this.position = this.position + count;
        ResourceItem items = this.context.arfx();
        bool flag = false;
        int num = 0;
        while (num < items.Count)
        {
            RangeSelection2 selection = (RangeSelection2)items[num];
            for (int i = 0; i < selection.Ranges.Count; i++)
            {
                flag = false;
                CellRange5 range = (CellRange5)selection.Ranges[i];
                range = RangeMerger.lsl(range, index, count, ref flag);
                if (!flag)
                {
                    selection.Ranges[i] = range;
                }
            }
            if (selection.Row >= index)
            {
                selection.Row = selection.Row + count;
                // Same clamp as for columns: the active row cannot end up before index.
                if (selection.Row < index)
                {
                    selection.Row = index;
                }
            }
            num++;
        }
    }
    /// <summary>
    /// Copies all five bound fields but keeps this object's context, and does not rebuild the
    /// selection list.
    /// </summary>
    internal void CopyFrom(ParagraphBorder other)
    {
        this.position = other.position;
        this.extent = other.extent;
        this.gap = other.gap;
        this.padding = other.padding;
        this.style = other.style;
    }
    /// <summary>
    /// Offset and Width are second names for the same fields as Position and Extent.
    /// </summary>
    internal int Offset
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }
    internal int Width
    {
        get
        {
            return (int)this.extent;
        }
        set
        {
            this.extent = (short)value;
        }
    }
    internal int Gap
    {
        get
        {
            return this.gap;
        }
        set
        {
            this.gap = value;
        }
    }
    internal int Padding
    {
        get
        {
            return this.padding;
        }
        set
        {
            this.padding = value;
        }
    }
    /// <summary>
    /// DateConverter.anfe splits spec into num and num2, which become position and extent. The four
    /// branches depend on which of the two is zero.
    /// </summary>
    internal void ParseSpec(string spec)
    {
        int num;
        int num2;
        DateConverter.anfe(spec, out num, out num2);
        if (num == 0)
        {
            if (num2 == 0)
            {
                // With both zero, every bound is set to fixed values instead of being measured.
                this.padding = 8070;
                this.gap = 4275;
                this.position = 15;
                this.extent = 8;
            }
            else
            {
                this.gap = 0;
                // Padding is the sum of xlk(i) over the first num2 indices, scaled by 72 and 20,
                // divided by fgt() and rounded half up; 8 or more uses the fixed 8070. The loop
                // adds onto whatever padding already holds.
                if (num2 < 8)
                {
                    Worksheet2 sheet = this.context.ardu();
                    for (int i = 0; i < num2; i++)
                    {
                        this.padding += sheet.xlk(i);
                    }
                    // Example: a sum of 300 with fgt() returning 96 gives 300 * 1440 / 96 = 4500,
                    // and adding 0.5 before truncation keeps it at 4500.
                    this.padding = (int)(this.padding * 72f * 20f / this.context.ardr().fgt() + 0.5);
                }
                else
                {
                    this.padding = 8070;
                }
                this.extent = (short)num2;
                this.position = 0;
            }
        }
        else if (num2 == 0)
        {
            this.padding = 0;
            if (num >= 15)
            {
                this.gap = 4275;
            }
            else
            {
                Worksheet2 sheet = this.context.ardu();
                for (int i = 0; i < num; i++)
                {
                    // Each xlt(i) * 20 is rounded on its own before being added, so rounding
                    // happens per index rather than once on the total.
                    this.gap += (int)(sheet.xlt(i) * 20d + 0.5);
                }
            }
            this.position = num;
            this.extent = 0;
        }
        else
        {
            if (num >= 15)
            {
                this.gap = 4275;
            }
            else
            {
                Worksheet2 sheet = this.context.ardu();
                for (int i = 0; i < num; i++)
                {
                    this.gap += (int)(sheet.xlt(i) * 20d + 0.5);
                }
            }
            if (num2 >= 8)
            {
                this.padding = 8070;
            }
            else
            {
                Worksheet2 sheet = this.context.ardu();
                for (int i = 0; i < num2; i++)
                {
                    this.padding += sheet.xlk(i);
                }
                this.padding = (int)(this.padding * 72f * 20f / this.context.ardr().fgt() + 0.5);
            }
            this.position = num;
            this.extent = (short)num2;
        }
        // Only the part beyond 15 and 8 is passed on, never a negative value: num 20 passes 5, num
        // 10 passes 0.
        this.context.ardp(num - 15 > 0 ? num - 15 : 0);
        this.context.ardn(num2 - 8 > 0 ? num2 - 8 : 0);
        this.BuildRuns();
    }
    internal void BuildRuns()
    {
        // The new list is registered with ardo before it is filled, replacing the earlier one; the
        // selections below are added to that same object.
        ResourceItem items = new ResourceItem(this.context);
        this.context.ardo(items);
        RangeSelection2 selection = null;
        if (this.position != 0)
        {
            if (this.extent != 0)
            {
                // The first selection, code 3, always sits at (argh(), argi()). The others sit at
                // (position, argi()), (argh(), extent) and (position, extent).
                selection = new RangeSelection2(3);
                selection.SetCell(this.context.argh(), this.context.argi());
                items.Add(selection);
                selection = new RangeSelection2(2);
                selection.SetCell(this.position, this.context.argi());
                items.Add(selection);
                selection = new RangeSelection2(1);
                selection.SetCell(this.context.argh(), (int)this.extent);
                items.Add(selection);
                selection = new RangeSelection2(0);
                // Style follows the branch: 0 when both position and extent are set, 2 when only
                // position is, 1 when position is zero. These match BottomRight, Bottom and Right
                // in Kind.
                this.style = 0;
                selection.SetCell(this.position, (int)this.extent);
                items.Add(selection);
                return;
            }
            selection = new RangeSelection2(3);
            selection.SetCell(this.context.argh(), this.context.argi());
            items.Add(selection);
            selection = new RangeSelection2(2);
            this.style = 2;
            selection.SetCell(this.position, (int)this.extent);
            items.Add(selection);
            return;
        }
        else
        {
            // Also taken when extent is zero, in which case the second selection sits at (0, 0).
            selection = new RangeSelection2(3);
            selection.SetCell(this.context.argh(), this.context.argi());
            items.Add(selection);
            selection = new RangeSelection2(1);
            this.style = 1;
            selection.SetCell(this.position, (int)this.extent);
            items.Add(selection);
            return;
        }
    }
    internal void SetBounds(int gap, int padding, int position, int extent)
    {
        this.gap = gap;
        this.padding = padding;
        this.position = position;
        this.extent = (short)extent;
    }
    /// <summary>
    /// Assigns the same fields as SetBounds with a different argument order; neither rebuilds
    /// selections nor touches style.
    /// </summary>
    internal void SetBoundsSwapped(int position, int extent, int gap, int padding)
    {
        this.gap = gap;
        this.padding = padding;
        this.position = position;
        this.extent = (short)extent;
    }
    internal void ResizeBounds(int position, int extent, int gap, int padding)
    {
        // A zero gap forces position to zero, and a zero padding forces extent to zero; if both
        // end up zero, the call throws.
        if (gap == 0)
        {
            position = 0;
        }
        if (padding == 0)
        {
            extent = 0;
        }
        if (position == 0 && extent == 0)
        {
            throw new ArgumentException();
        }
        this.position = position;
        this.extent = (short)extent;
        this.gap = gap;
        this.padding = padding;
        int num = 0;
        int num2 = 0;
        if (position == 0)
        {
            this.style = 1;
            this.gap = 0;
            // Example: extent 10 and padding 4 give num2 = 6. A padding larger than extent is cut
            // down to extent and leaves num2 at 0; gap and num follow the same rule against
            // position.
            if (padding <= extent)
            {
                num2 = extent - padding;
            }
            else
            {
                this.padding = extent;
            }
        }
        else if (extent == 0)
        {
            this.style = 2;
            this.padding = 0;
            if (gap <= position)
            {
                num = position - gap;
            }
            else
            {
                this.gap = position;
            }
        }
        else
        {
            this.style = 0;
            if (padding <= extent)
            {
                num2 = extent - padding;
            }
            else
            {
                this.padding = extent;
            }
            if (gap <= position)
            {
                num = position - gap;
            }
            else
            {
                this.gap = position;
            }
        }
        Worksheet2 sheet = this.context.ardu();
        // Hidden rows are not counted. Each hidden row from num up to the split lowers the count
        // by one.
        if (num != 0)
        {
            for (int i = num; i < position; i++)
            {
                // atjh returns -1 when the row has no entry, and such rows are not counted as
                // hidden.
                int index = sheet.xkp().atjh(i);
                if (index != -1)
                {
                    Row2 row = sheet.xkp().atjd(index);
                    if (row.arjv())
                    {
                        num--;
                    }
                }
            }
        }
        if (num2 != 0)
        {
            for (int i = num2; i < extent; i++)
            {
                int index = sheet.xma().atvu(i);
                if (index != -1)
                {
                    CellEntry entry = sheet.xma().atvp(index);
                    if (entry.apep())
                    {
                        num2--;
                    }
                }
            }
        }
        // The reduced counts go to the context before BuildRuns replaces the selection list and
        // sets style again.
        this.context.ardp(num);
        this.context.ardn(num2);
        this.BuildRuns();
    }
}
