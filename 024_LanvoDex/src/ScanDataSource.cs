/*
 * Replays a list of ImagePlane objects, one plane per ReadScanData call. Width and precision come
 * from the first plane, and height is the number of planes. Reset must be called before reading:
 * currentIndex starts at -1, and planes[-1] throws.
 */
#region

using System.Collections.Generic;
using LanvoDex.General.Render.Decode.Jpeg;

#endregion

internal class ScanDataSource : ImageSource
{
    private int currentIndex = -1;
    private List<ImagePlane> planes;

    private Colorspace colorSpace;

    internal ScanDataSource(List<ImagePlane> A_0, Colorspace A_1)
    {
        planes = A_0;
        colorSpace = A_1;
    }

    public int Width()
    {
        return planes[0].zwt();
    }

    public int Height()
    {
        return planes.Count;
    }

    public Colorspace ColorSpace()
    {
        return colorSpace;
    }

    public int Precision()
    {
        return planes[0].zwu(0).acfe();
    }

    public void Reset()
    {
        currentIndex = 0;
    }

    public byte[] ReadScanData()
    {
        // There is no end check, so reading past the last plane throws
        // ArgumentOutOfRangeException.
        ImagePlane plane = planes[currentIndex];
        List<byte> list = new List<byte>();
        // Flattens the plane channel by channel, taking acfe() values from each channel. Each
        // value is cut down to its low byte.
        for (int i = 0; i < plane.zwt(); i++)
        {
            ChannelInfo channel = plane.zwu(i);
            for (int j = 0; j < channel.acfe(); j++)
            {
                list.Add((byte)channel.acfe(j));
            }
        }
        currentIndex++;
        return list.ToArray();
    }

    public void Flush()
    {
    }
}
