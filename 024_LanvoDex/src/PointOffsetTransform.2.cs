/*
 * Shifts an extent's length value by base.iag().afap(). It returns a new Extent that keeps
 * extent.ybm() unchanged.
 */
#pragma warning disable 1570, 1584, 1591

using System.Drawing.Imaging;

internal class PointOffsetTransform : PointTransform
{
    public override Extent Transform(Extent extent)
    {
        LengthValue length = new LengthValue(extent);
        length.aftf(length.afth() + base.iag().afap());
        return new Extent(extent.ybm(), length.aftg());
    }

    protected override PointTransform Clone()
    {
        return new PointOffsetTransform();
    }
}
