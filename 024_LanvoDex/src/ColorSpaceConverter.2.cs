/// <summary>
/// Builds a new pixel array that shows one channel of an RGB-ordered image, either a value derived
/// through lookup tables or a single source colour. The method reads buffer[x, y, 0..2] as red,
/// green and blue, and only reads it, writing results into a fresh xSize by ySize by 3 array. It
/// reports GetChannelData first, makes one progress call per column while it works, and reports
/// Ready just before returning.
/// </summary>
internal class ColorSpaceConverter
{
   
    /// <summary>
    /// Y, Cb and Cr come from summed table lookups; R, G and B are copied from the matching source
    /// slot.
    /// </summary>
    public enum ChannelType
    {
        Y = 0,
        Cb = 1,
        Cr = 2,
        R = 3,
        G = 4,
        B = 5
    }
    /// <summary>
    /// The buffer must be at least xSize by ySize by 3, or indexing throws. A channelType outside
    /// the six cases matches no branch, so the result stays all zero while both listener calls
    /// still happen.
    /// </summary>
    public static byte[,,] ConvertChannels(byte[,,] buffer, bool grayscale, int xSize, int ySize, ChannelType channelType, ImageProcessing.IScanlineSink rowProgress, ImageProcessing.IOperationListener operationListener)
    {
        operationListener.Invoke(ImageProcessing.CurrentOperation.GetChannelData);
        // Total pixel count, passed as the progress total; e.g. 4 by 3 gives 12.
        int bytesLength = xSize * ySize;
        // A new array starts as all zeros, and the non-grayscale colour branches rely on that for
        // the slots they leave unwritten.
        byte[,,] Channel = new byte[xSize, ySize, 3];
        switch (channelType)
        {
            case ChannelType.Y:
            {
                for (int x = 0; x < xSize; x++)
                {
                    // Called before each column, so for a 4 by 3 image the done count runs 0, 3,
                    // 6, 9 and never reaches the total of 12.
                    rowProgress.Invoke(bytesLength, ySize * x);
                    for (int y = 0; y < ySize; y++)
                    {
                        // Each table lookup is in 16.16 fixed point, so ">> 16" drops the
                        // fraction. The result is used directly as the luminance value, so dark
                        // pixels stay dark and bright pixels stay bright.
                        Channel[x, y, 0] = (byte)((ChannelTables.RToY[buffer[x, y, 0]] + ChannelTables.GToY[buffer[x, y, 1]] + ChannelTables.BToY[buffer[x, y, 2]]) >> 16);
                        // Copying the value into all three slots makes the result a gray image of
                        // that channel.
                        Channel[x, y, 1] = Channel[x, y, 0];
                        Channel[x, y, 2] = Channel[x, y, 0];
                    }
                }
                break;
            }
            case ChannelType.Cb:
            {
                for (int x = 0; x < xSize; x++)
                {
                    rowProgress.Invoke(bytesLength, ySize * x);
                    for (int y = 0; y < ySize; y++)
                    {
                        // Same sum-and-shift pattern as the Y case, using the Cb tables; the byte
                        // cast keeps only the low 8 bits of the shifted sum.
                        Channel[x, y, 0] = (byte)((ChannelTables.RToCb[buffer[x, y, 0]] + ChannelTables.GToCb[buffer[x, y, 1]] + ChannelTables.BToCb[buffer[x, y, 2]]) >> 16);
                        Channel[x, y, 1] = Channel[x, y, 0];
                        Channel[x, y, 2] = Channel[x, y, 0];
                    }
                }
                break;
            }
            case ChannelType.Cr:
            {
                for (int x = 0; x < xSize; x++)
                {
                    rowProgress.Invoke(bytesLength, ySize * x);
                    for (int y = 0; y < ySize; y++)
                    {
                        Channel[x, y, 0] = (byte)((ChannelTables.RToCr[buffer[x, y, 0]] + ChannelTables.GToCr[buffer[x, y, 1]] + ChannelTables.BToCr[buffer[x, y, 2]]) >> 16);
                        Channel[x, y, 1] = Channel[x, y, 0];
                        Channel[x, y, 2] = Channel[x, y, 0];
                    }
                }
                break;
            }
            case ChannelType.R:
            {
                // Grayscale spreads red into all three slots. Otherwise only slot 0 is written and
                // green and blue stay zero, so the output shows the red part alone.
                if (grayscale)
                {
                    for (int x = 0; x < xSize; x++)
                    {
                        rowProgress.Invoke(bytesLength, ySize * x);
                        for (int y = 0; y < ySize; y++)
                        {
                            Channel[x, y, 0] = buffer[x, y, 0];
                            Channel[x, y, 1] = buffer[x, y, 0];
                            Channel[x, y, 2] = buffer[x, y, 0];
                        }
                    }
                }
                else
                {
                    for (int x = 0; x < xSize; x++)
                    {
                        rowProgress.Invoke(bytesLength, ySize * x);
                        for (int y = 0; y < ySize; y++)
                        {
                            Channel[x, y, 0] = buffer[x, y, 0];
                        }
                    }
                }
                break;
            }
            case ChannelType.G:
            {
                if (grayscale)
                {
                    for (int x = 0; x < xSize; x++)
                    {
                        rowProgress.Invoke(bytesLength, ySize * x);
                        for (int y = 0; y < ySize; y++)
                        {
                            Channel[x, y, 0] = buffer[x, y, 1];
                            Channel[x, y, 1] = buffer[x, y, 1];
                            Channel[x, y, 2] = buffer[x, y, 1];
                        }
                    }
                }
                else
                {
                    for (int x = 0; x < xSize; x++)
                    {
                        rowProgress.Invoke(bytesLength, ySize * x);
                        for (int y = 0; y < ySize; y++)
                        {
                            // Only the green slot is set; red and blue keep the zero from
                            // allocation.
                            Channel[x, y, 1] = buffer[x, y, 1];
                        }
                    }
                }
                break;
            }
            case ChannelType.B:
            {
                if (grayscale)
                {
                    for (int x = 0; x < xSize; x++)
                    {
                        rowProgress.Invoke(bytesLength, ySize * x);
                        for (int y = 0; y < ySize; y++)
                        {
                            Channel[x, y, 0] = buffer[x, y, 2];
                            Channel[x, y, 1] = buffer[x, y, 2];
                            Channel[x, y, 2] = buffer[x, y, 2];
                        }
                    }
                }
                else
                {
                    for (int x = 0; x < xSize; x++)
                    {
                        rowProgress.Invoke(bytesLength, ySize * x);
                        for (int y = 0; y < ySize; y++)
                        {
                            // Only the blue slot is set, giving a blue-only image.
                            Channel[x, y, 2] = buffer[x, y, 2];
                        }
                    }
                }
                break;
            }
        }
        // Reached only after the chosen branch finishes; an exception inside the loops skips this
        // call.
        operationListener.Invoke(ImageProcessing.CurrentOperation.Ready);
        return Channel;
    }
}
