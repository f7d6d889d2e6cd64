/*
 * Wraps an int array of widths with a bounds-checked indexer, a deep-copying Clone and conversion
 * to a PdfArray.
 */
using System;
using LanvoDex.Actions;

internal class WidthArray : IWidthCollection
{
    private int[] widths;

    public override int this[int A_0]
    {
        get
        {
            if (A_0 < 0 || A_0 >= this.widths.Length)
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
            return this.widths[A_0];
        }
    }

    public override int Count => this.widths.Length;

    internal WidthArray(int[] A_0)
    {
        if (A_0 == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        // The caller's array is stored without copying, so later changes to it show through.
        this.widths = A_0;
    }

    public override IWidthCollection Clone()
    {
        WidthArray widthArray = this.MemberwiseClone() as WidthArray;
        // Copying the array keeps the clone's widths independent of this instance.
        widthArray.widths = (int[])this.widths.Clone();
        return widthArray;
    }

    internal override PdfArray ToValueList() => new PdfArray(this.widths);
}
