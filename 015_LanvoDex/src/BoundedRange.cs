/*
 * Maps every index in one inclusive integer interval to a single stored value; WriteTo and
 * CloneRange serialize and copy it for ValueRange users.
 */
using System;
using LanvoDex.Actions;

internal class BoundedRange : ValueRange
{
    private int minimum;
    private int maximum;
    private int rangeValue;

    internal override int Minimum => this.minimum;

    internal override int Maximum => this.maximum;

    internal override int this[int A_0]
    {
        get
        {
            // For a range built as (3, 5, 10), indexes 3, 4 and 5 all return 10, and index 6
            // throws.
            if (this.Minimum > A_0 || A_0 > this.Maximum)
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 14), PdfNamedAction.b("", 14));
            return this.rangeValue;
        }
    }

    public BoundedRange(int A_0, int A_1, int A_2)
    {
        // Equal bounds are accepted and give a range with one index.
        if (A_0 > A_1)
            throw new ArgumentException(PdfNamedAction.b("", 4));
        this.minimum = A_0;
        this.maximum = A_1;
        this.rangeValue = A_2;
    }

    internal override void WriteTo(PdfArray A_0)
    {
        A_0.ᜃ((sprỶ)new sprỘ(this.Minimum));
        A_0.ᜃ((sprỶ)new sprỘ(this.Maximum));
        A_0.ᜃ((sprỶ)new sprỘ(this.rangeValue));
    }

    internal override ValueRange CloneRange() => this.MemberwiseClone() as ValueRange;
}
