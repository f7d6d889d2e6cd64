/// <summary>
/// Walks one row of a BufferSegment pixel by pixel from the point set by Seek, returning 0 outside
/// its bounds. A negative start column still advances, giving leading zero padding; past the right
/// edge, x stops moving.
/// </summary>
internal class SequenceReader
{
    private int x;

    private int y;

    private int width;

    private int height;

    private int state;

    private BufferSegment source;

    internal SequenceReader(BufferSegment A_0)
    {
        source = A_0;
        height = A_0.Height();
        width = A_0.Width();
    }

    internal void Seek(int A_0, int A_1)
    {
        x = A_0;
        y = A_1;
        state = 0;
    }

    internal int ReadNext()
    {
        if (y < 0 || y >= height)
        {
            return 0;
        }
        if (x >= width)
        {
            return 0;
        }
        if (x < 0)
        {
            x++;
            return 0;
        }
        int result = source.GetPixel(x, y);
        x++;
        return result;
    }
}
