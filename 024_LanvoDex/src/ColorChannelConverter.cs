/*
 * Builds a new rows×columns×3 byte image from a source image. For Y, Cb and Cr it derives one
 * value per pixel from all three source planes through lookup tables. For R, G and B it copies a
 * single plane through CopyChannel. The reporter gets GetChannelData before the work and Ready
 * after it, and progress is reported once per row against the same pixel total.
 */
using ProgressTracking;

internal class ColorChannelConverter
{
    public enum ChannelType
    {
        Y,
        Cb,
        Cr,
        R,
        G,
        B
    }

    /// <summary>
    /// The source must have at least rows×columns×3 elements, or indexing throws. The grayscale
    /// flag only affects R, G and B.
    /// </summary>
    public static byte[,,] ConvertChannels(byte[,,] source, bool grayscale, int rows, int columns, ColorChannelConverter.ChannelType channel, ProgressListener progress, OperationReporter reporter)
    {
        reporter.__n5feceb66ffc86f38d952786c(CurrentOperation.GetChannelData);
        // For 2 rows of 3 columns, num is 6, and the two rows report 0 and then 3 pixels done.
        int num = rows * columns;
        // A new array starts all zero, so planes that are never written stay 0.
        byte[,,] array = new byte[rows, columns, 3];
        switch (channel)
        {
            case ChannelType.Y:
            {
                int row = 0;
                while (row < rows)
                {
                    progress.__n5feceb66ffc86f38d952786c(num, columns * row);
                    int col = 0;
                    while (col < columns)
                    {
                        // Addition binds tighter than >>, so the three table values are summed
                        // first and then shifted right 16 bits. The cast keeps the low 8 bits.
                        array[row, col, 0] = (byte)(LookupTables.zhh[source[row, col, 0]] + LookupTables.zhi[source[row, col, 1]] + LookupTables.zhj[source[row, col, 2]] >> 16);
                        // Copying the value into planes 1 and 2 makes all three planes equal
                        // whatever grayscale says.
                        array[row, col, 1] = array[row, col, 0];
                        array[row, col, 2] = array[row, col, 0];
                        col++;
                    }
                    row++;
                }
                break;
            }
            case ChannelType.Cb:
            {
                int row = 0;
                while (row < rows)
                {
                    progress.__n5feceb66ffc86f38d952786c(num, columns * row);
                    int col = 0;
                    while (col < columns)
                    {
                        array[row, col, 0] = (byte)(LookupTables.zhk[source[row, col, 0]] + LookupTables.zhl[source[row, col, 1]] + LookupTables.zhm[source[row, col, 2]] >> 16);
                        array[row, col, 1] = array[row, col, 0];
                        array[row, col, 2] = array[row, col, 0];
                        col++;
                    }
                    row++;
                }
                break;
            }
            case ChannelType.Cr:
            {
                int row = 0;
                while (row < rows)
                {
                    progress.__n5feceb66ffc86f38d952786c(num, columns * row);
                    int col = 0;
                    while (col < columns)
                    {
                        array[row, col, 0] = (byte)(LookupTables.zhn[source[row, col, 0]] + LookupTables.zho[source[row, col, 1]] + LookupTables.zhp[source[row, col, 2]] >> 16);
                        array[row, col, 1] = array[row, col, 0];
                        array[row, col, 2] = array[row, col, 0];
                        col++;
                    }
                    row++;
                }
                break;
            }
            case ChannelType.R:
                CopyChannel(source, array, rows, columns, 0, grayscale, num, progress);
                break;
            case ChannelType.G:
                CopyChannel(source, array, rows, columns, 1, grayscale, num, progress);
                break;
            case ChannelType.B:
                CopyChannel(source, array, rows, columns, 2, grayscale, num, progress);
                break;
        }
        reporter.__n5feceb66ffc86f38d952786c(CurrentOperation.Ready);
        return array;
    }

    private static void CopyChannel(byte[,,] source, byte[,,] array, int rows, int columns, int index, bool grayscale, int num, ProgressListener progress)
    {
        int row = 0;
        while (row < rows)
        {
            progress.__n5feceb66ffc86f38d952786c(num, columns * row);
            int col = 0;
            while (col < columns)
            {
                // With grayscale, the chosen plane fills all three output planes; otherwise only
                // that same plane is written and the other two stay zero.
                if (grayscale)
                {
                    array[row, col, 0] = source[row, col, index];
                    array[row, col, 1] = source[row, col, index];
                    array[row, col, 2] = source[row, col, index];
                }
                else
                {
                    array[row, col, index] = source[row, col, index];
                }
                col++;
            }
            row++;
        }
    }
}
