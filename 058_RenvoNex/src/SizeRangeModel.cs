/*
 * Mutable minimum and maximum sizes that convert to and from a SizeRange. Reading copies only the
 * values whose Specified flag is set, and writing marks a value as specified only when it is above
 * zero.
 */
using System;

internal class SizeRangeModel
{
    private int minimumSize;
    private int maximumSize;

    public SizeRangeModel()
    {
    }

    /// <summary>
    /// A null argument throws. An unspecified bound keeps the default 0, which ToSizeRange later
    /// treats as unset.
    /// </summary>
    internal SizeRangeModel(SizeRange sizeRange)
    {
        if (sizeRange != null)
        {
            if (sizeRange.MinimumSizeSpecified)
            {
                this.minimumSize = sizeRange.jqo();
            }
            if (sizeRange.MaximumSizeSpecified)
            {
                this.maximumSize = sizeRange.jqq();
            }
        }
        else
        {
            throw new ArgumentNullException("sizeRange");
        }
    }

    public int MinimumSize
    {
        get
        {
            return this.minimumSize;
        }
        set
        {
            this.minimumSize = value;
        }
    }

    public int MaximumSize
    {
        get
        {
            return this.maximumSize;
        }
        set
        {
            this.maximumSize = value;
        }
    }

    internal SizeRange ToSizeRange()
    {
        SizeRange range = new SizeRange();
        // Zero or negative counts as absent: MaximumSize 0 with MinimumSize 5 gives a range in
        // which only MinimumSizeSpecified is true.
        if (this.MaximumSize > 0)
        {
            range.jqq(this.MaximumSize);
            range.MaximumSizeSpecified = true;
        }
        if (this.MinimumSize > 0)
        {
            range.jqo(this.MinimumSize);
            range.MinimumSizeSpecified = true;
        }
        return range;
    }
}
