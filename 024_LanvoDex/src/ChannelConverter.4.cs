/*
 * Builds a new width-by-height three-channel byte image from one chosen channel of the source,
 * which is indexed [x, y, c] with c 0, 1 and 2 read by the Red, Green and Blue cases. The three
 * derived channels combine all source components through table lookups and always write the same
 * value to every output component. The Red, Green and Blue cases either copy the one component
 * into all three (grayscale) or keep it in its own slot with the other two at zero. The status
 * callback brackets the work, and progress is reported once per column.
 */
using global::System;
using global::System.Drawing;
using global::System.Text;
using global::System.Reflection;
using global::System.Collections.Generic;

#pragma warning disable 1591, 1574, 0162

internal class ChannelConverter
{
    /// <summary>
    /// Callers must pass a width and height no larger than the source's first two dimensions, since
    /// the loops index source directly. Progress receives the pixel total and the number of pixels
    /// finished before the current column.
    /// </summary>
    public static byte[,,] ConvertChannels(byte[,,] source, bool grayscale, int width, int height, ChannelType channel, ProgressHelper.ProgressCallback progress, ProgressHelper.StatusCallback status)
    {
        status(ProgressHelper.CurrentOperation.GetChannelData);
        int total = width * height;
        // A fresh array starts all zero. That is what leaves the unselected components black in
        // non-grayscale mode, and it leaves every pixel zero if channel matches no case.
        byte[,,] result = new byte[width, height, 3];

        switch (channel)
        {
            case ChannelType.Luma:
                for (int x = 0; x < width; x++)
                {
                    // For width 4 and height 3, total is 12 and the calls report 0, 3, 6 and 9. No
                    // call reports 12, so completion is signalled only by the Ready status.
                    progress(total, height * x);
                    for (int y = 0; y < height; y++)
                    {
                        // The three looked-up terms are summed and shifted right by 16, which
                        // divides by 65536 with truncation, and the result is then cast to byte.
                        result[x, y, 0] = (byte)((ColorTables.ztl[source[x, y, 0]] + ColorTables.ztm[source[x, y, 1]] + ColorTables.ztn[source[x, y, 2]]) >> 16);
                        result[x, y, 1] = result[x, y, 0];
                        result[x, y, 2] = result[x, y, 0];
                    }
                }

                break;

            case ChannelType.BlueDifference:
                for (int x = 0; x < width; x++)
                {
                    progress(total, height * x);
                    for (int y = 0; y < height; y++)
                    {
                        result[x, y, 0] = (byte)((ColorTables.zto[source[x, y, 0]] + ColorTables.ztp[source[x, y, 1]] + ColorTables.ztq[source[x, y, 2]]) >> 16);
                        result[x, y, 1] = result[x, y, 0];
                        result[x, y, 2] = result[x, y, 0];
                    }
                }

                break;

            case ChannelType.RedDifference:
                for (int x = 0; x < width; x++)
                {
                    progress(total, height * x);
                    for (int y = 0; y < height; y++)
                    {
                        result[x, y, 0] = (byte)((ColorTables.ztr[source[x, y, 0]] + ColorTables.zts[source[x, y, 1]] + ColorTables.ztt[source[x, y, 2]]) >> 16);
                        result[x, y, 1] = result[x, y, 0];
                        result[x, y, 2] = result[x, y, 0];
                    }
                }

                break;

            case ChannelType.Red:
                for (int x = 0; x < width; x++)
                {
                    progress(total, height * x);
                    for (int y = 0; y < height; y++)
                    {
                        if (grayscale)
                        {
                            result[x, y, 0] = source[x, y, 0];
                            result[x, y, 1] = source[x, y, 0];
                            result[x, y, 2] = source[x, y, 0];
                        }
                        else
                        {
                            result[x, y, 0] = source[x, y, 0];
                        }
                    }
                }

                break;

            case ChannelType.Green:
                for (int x = 0; x < width; x++)
                {
                    progress(total, height * x);
                    for (int y = 0; y < height; y++)
                    {
                        if (grayscale)
                        {
                            result[x, y, 0] = source[x, y, 1];
                            result[x, y, 1] = source[x, y, 1];
                            result[x, y, 2] = source[x, y, 1];
                        }
                        else
                        {
                            result[x, y, 1] = source[x, y, 1];
                        }
                    }
                }

                break;

            case ChannelType.Blue:
                for (int x = 0; x < width; x++)
                {
                    progress(total, height * x);
                    for (int y = 0; y < height; y++)
                    {
                        if (grayscale)
                        {
                            result[x, y, 0] = source[x, y, 2];
                            result[x, y, 1] = source[x, y, 2];
                            result[x, y, 2] = source[x, y, 2];
                        }
                        else
                        {
                            result[x, y, 2] = source[x, y, 2];
                        }
                    }
                }

                break;
        }

        status(ProgressHelper.CurrentOperation.Ready);
        return result;
    }

    public ChannelConverter()
    {
    }

    public enum ChannelType
    {
        Luma = 0,
        BlueDifference = 1,
        RedDifference = 2,
        Red = 3,
        Green = 4,
        Blue = 5,
    }
}
