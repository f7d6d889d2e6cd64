/// <summary>
/// Turns a width-by-height RGB byte image into a new three-plane image that shows one selected
/// channel. The Y, Cb and Cr channels are computed per pixel from lookup tables and written to all
/// three planes. R, G and B go through CopyChannel, either as gray or into their own plane only.
/// Every path walks the image column by column and reports progress once per column. The status
/// listener is set to GetChannelData before the work and to Ready before the result is returned.
/// </summary>
internal class ChannelConverter
{
    /// <summary>
    /// The source is indexed [x, y, plane] and must be at least width by height by 3, or the reads
    /// throw IndexOutOfRangeException. The source is only read; the output is always a new array.
    /// </summary>
    public static byte[,,] ConvertChannels(byte[,,] source, bool grayscale, int width, int height, ChannelType channel, Progress.ProgressListener progress, Progress.StatusListener status)
    {
        status.__n5feceb66ffc86f38d952786c(Progress.CurrentOperation.GetChannelData);
        // Progress is reported as done out of total before each column, so for width 4 and height
        // 3 the calls are 0, 3, 6 and 9 out of 12, and 12 itself is never reported here.
        int total = width * height;
        // A new byte array starts all zero, so a channel value outside the switch returns an
        // all-black image.
        byte[,,] result = new byte[width, height, 3];

        switch (channel)
        {
            case ChannelType.Y:
                for (int x = 0; x < width; x++)
                {
                    progress.__n5feceb66ffc86f38d952786c(total, height * x);
                    for (int y = 0; y < height; y++)
                    {
                        // Addition binds tighter than the shift, so the three table values are
                        // summed first, then shifted right by 16 and truncated to a byte.
                        result[x, y, 0] = (byte)(ColorTables.zaa[source[x, y, 0]] + ColorTables.zab[source[x, y, 1]] + ColorTables.zac[source[x, y, 2]] >> 16);
                        result[x, y, 1] = result[x, y, 0];
                        result[x, y, 2] = result[x, y, 0];
                    }
                }
                break;
            case ChannelType.Cb:
                for (int x = 0; x < width; x++)
                {
                    progress.__n5feceb66ffc86f38d952786c(total, height * x);
                    for (int y = 0; y < height; y++)
                    {
                        result[x, y, 0] = (byte)(ColorTables.zad[source[x, y, 0]] + ColorTables.zae[source[x, y, 1]] + ColorTables.zaf[source[x, y, 2]] >> 16);
                        result[x, y, 1] = result[x, y, 0];
                        result[x, y, 2] = result[x, y, 0];
                    }
                }
                break;
            case ChannelType.Cr:
                for (int x = 0; x < width; x++)
                {
                    progress.__n5feceb66ffc86f38d952786c(total, height * x);
                    for (int y = 0; y < height; y++)
                    {
                        result[x, y, 0] = (byte)(ColorTables.zag[source[x, y, 0]] + ColorTables.zah[source[x, y, 1]] + ColorTables.zai[source[x, y, 2]] >> 16);
                        result[x, y, 1] = result[x, y, 0];
                        result[x, y, 2] = result[x, y, 0];
                    }
                }
                break;
            case ChannelType.R:
                CopyChannel(source, result, 0, grayscale, width, height, total, progress);
                break;
            case ChannelType.G:
                CopyChannel(source, result, 1, grayscale, width, height, total, progress);
                break;
            case ChannelType.B:
                CopyChannel(source, result, 2, grayscale, width, height, total, progress);
                break;
        }

        status.__n5feceb66ffc86f38d952786c(Progress.CurrentOperation.Ready);
        return result;
    }

    /// <summary>
    /// With grayscale, the chosen plane is copied into all three planes: for index 1, pixel (10,
    /// 200, 30) becomes (200, 200, 200). Without it, only that plane is copied and the others keep
    /// their zero, giving (0, 200, 0).
    /// </summary>
    private static void CopyChannel(byte[,,] source, byte[,,] result, int index, bool grayscale, int width, int height, int total, Progress.ProgressListener progress)
    {
        for (int x = 0; x < width; x++)
        {
            progress.__n5feceb66ffc86f38d952786c(total, height * x);
            for (int y = 0; y < height; y++)
            {
                if (grayscale)
                {
                    result[x, y, 0] = source[x, y, index];
                    result[x, y, 1] = source[x, y, index];
                    result[x, y, 2] = source[x, y, index];
                }
                else
                {
                    result[x, y, index] = source[x, y, index];
                }
            }
        }
    }

    public ChannelConverter()
    {
    }

    public enum ChannelType
    {
        Y = 0,
        Cb = 1,
        Cr = 2,
        R = 3,
        G = 4,
        B = 5,
    }
}
