/*
 * Builds an ImageRecord at the origin whose size comes from two values read by a ByteReader over
 * nii() and cast to float, with nii() also passed as the third argument.
 */
using System.Drawing;

internal class ImageHeaderReader : BinaryReaderBase
{
    public ImageHeaderReader(byte[] data) : base(data)
    {
    }
    protected override ChartElement CreateResult()
    {
        return new ImageRecord(new PointF(), this.ReadSize(), this.nii());
    }
    private SizeF ReadSize()
    {
        using (ByteReader reader = new ByteReader(this.nii()))
        {
            return new SizeF((float)reader.xzv(), (float)reader.xzw());
        }
    }
}
