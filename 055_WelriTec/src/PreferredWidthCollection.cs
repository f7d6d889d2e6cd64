/*
 * Stores a preferred width in the base collection as a float value under key 1 and an FtsWidth
 * unit under key 2, defaulting to 0 and Auto. Width() and the checks built on it treat a
 * non-positive Point or Percentage value as Auto.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class PreferredWidthCollection : WordAttrCollection
{
    internal const short ValueKey = 1;
    internal const short UnitKey = 2;

    internal float Value()
    {
        return (float) base[1];
    }

    internal void Value(float A_0)
    {
        base[1] = A_0;
    }

    internal FtsWidth Width()
    {
        // Example: Percentage with value 0 or -5 gives Auto, while Point with value 100 stays
        // Point.
        FtsWidth unit = (FtsWidth) base[2];
        if ((this.Value() <= 0f) && ((unit == FtsWidth.Point) || (unit == FtsWidth.Percentage)))
        {
            return FtsWidth.Auto;
        }
        return unit;
    }

    internal void Unit(FtsWidth A_0)
    {
        base[2] = A_0;
    }

    internal FtsWidth Unit()
    {
        return (FtsWidth) base[2];
    }

    internal void Width(FtsWidth A_0)
    {
        // Writes the same key 2 as Unit(FtsWidth).
        base[2] = A_0;
    }

    internal bool HasWidth()
    {
        return ((this.Value() != 0f) && (this.Width() != FtsWidth.Auto));
    }

    internal float ValueInPoints()
    {
        if (this.Width() == FtsWidth.Point)
        {
            // Example: a stored 1440 gives 72, and any Width() other than Point gives 0.
            return (this.Value() / 20f);
        }
        return 0f;
    }

    internal bool IsPointUnit()
    {
        // Reads the raw unit, so this can be true even when Width() reports Auto.
        return (this.Unit() == FtsWidth.Point);
    }

    public PreferredWidthCollection(FormatBase A_0, int A_1) : base(A_0, A_1)
    {
    }

    internal PreferredWidthCollection()
    {
    }

    internal PreferredWidthCollection(FtsWidth A_0, int A_1)
    {
        this.Unit(A_0);
        this.Value((float) A_1);
    }

    protected override object GetDefValue(int A_0)
    {
        switch (A_0)
        {
            case 1:
                return 0f;

            case 2:
                return FtsWidth.Auto;
        }
        // Only keys 1 and 2 have defaults, and any other key throws.
        throw new ArgumentOutOfRangeException("A_0");
    }
}
