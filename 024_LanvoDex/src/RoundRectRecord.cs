/*
 * Pairs a BoundingBox3 with a SizeValue2 end value.
 */
using System.Drawing.Imaging;

internal struct RoundRectRecord
{
    public BoundingBox3 Bounds;

    public SizeValue2 End;
}
