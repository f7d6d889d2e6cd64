/*
 * Computes, for every pixel and each of four 8-bit channels, the smallest or largest value inside
 * a window of 2 * radiusX + 1 by 2 * radiusY + 1 pixels, clipped at the image edges. Initialize
 * sets the radii and the mode, and FilterImage then runs two passes: a horizontal pass from source
 * into target, and a vertical pass that reads target and rewrites it in place. Each pass keeps a
 * circular per-channel buffer of the values in the window, along with the current best value and
 * its slot. It rescans that buffer only when the best value's slot leaves the window. Rows
 * narrower than the window, and columns shorter than it, go to separate routines that treat the
 * whole row or column as the buffer.
 */
using System.Drawing;

/// <summary>
/// Minimum/maximum filter over a rectangular window, applied per colour channel
/// as a horizontal pass followed by a vertical pass.
/// </summary>
internal class SlidingWindowFilter
{
    /// <summary>
    /// Channels are the four bytes of a packed colour, in the order ToColor passes them to
    /// Color.FromArgb.
    /// </summary>
    private const int ChannelCount = 4;

    /// <summary>
    /// Half-widths of the window; zero until Initialize accepts positive radii.
    /// </summary>
    private int radiusX;
    private int radiusY;
    /// <summary>
    /// When true, a value beats the current best if it is greater or equal; when false, if it is
    /// smaller or equal.
    /// </summary>
    private bool useMaximum;
    /// <summary>
    /// Window side lengths, 2 * radius + 1; FilterImage treats a zero here as never initialised.
    /// </summary>
    private int windowWidth;
    private int windowHeight;

    /// <summary>
    /// Sets the window radii and whether the largest or the smallest value wins.
    /// Radii that are not positive leave the filter unchanged.
    /// </summary>
    public void Initialize(int radiusX, int radiusY, bool useMaximum)
    {
        // Both radii must be positive together, so one bad radius rejects the whole call and
        // earlier settings stay in force. Example: Initialize(2, 1, true) gives a 5 by 3 window.
        if (radiusX > 0 && radiusY > 0)
        {
            this.radiusX = radiusX;
            this.radiusY = radiusY;
            this.windowWidth = 2 * radiusX + 1;
            this.windowHeight = 2 * radiusY + 1;
            this.useMaximum = useMaximum;
        }
    }

    /// <summary>
    /// Rectangle at the origin covering the whole bitmap.
    /// </summary>
    public Rectangle GetBitmapBounds(Bitmap bitmap)
    {
        return new Rectangle(0, 0, bitmap.Width, bitmap.Height);
    }

    public Rectangle GetImageBounds(Image image)
    {
        return new Rectangle(0, 0, image.Width, image.Height);
    }

    /// <summary>
    /// Filters the source rows into the target, then filters the target's columns in place.
    /// </summary>
    public Bitmap FilterImage(Bitmap source, Bitmap target)
    {
        // The source size drives both passes, but target pixels are addressed as row *
        // target.Width + column, so target rows are target.Width pixels apart.
        int width = source.Width;
        int height = source.Height;
        int sourceStride = source.Width;
        int targetStride = target.Width;

        // A zero size means Initialize never accepted radii. The window then matches the zero
        // radii and spans a single pixel.
        if (windowWidth == 0)
        {
            windowWidth = 2 * radiusX + 1;
        }
        if (windowHeight == 0)
        {
            windowHeight = 2 * radiusY + 1;
        }

        // Scratch arrays shared by the helper calls below: current holds the pixel just read, best
        // the running extreme per channel, and bestIndex the window slot it came from.
        int[] current = new int[ChannelCount];
        int[] best = new int[ChannelCount];
        int[] bestIndex = new int[ChannelCount];

        // The sliding path needs at least one full window per row, that is width >= 2 * radiusX +
        // 1; narrower rows go to FilterRowsNarrow.
        if (width > 2 * radiusX)
        {
            // One buffer is reused for every row, since Reset and the fill loops write every slot
            // before Replace first rescans it.
            int[][] window = CreateWindow(windowWidth);
            for (int row = 0; row < height; row++)
            {
                int sourceIndex = row * sourceStride;
                int targetIndex = row * targetStride;
                // position names the slot holding the oldest pixel, which the next Replace
                // overwrites; after the fill it is slot 0, holding pixel 0 of the row.
                int position = 0;

                // Output pixel 0 sees only pixels 0 to radiusX, so the window is half filled
                // before the first write.
                ReadChannels(source, sourceIndex++, current);
                Reset(window, current, best, bestIndex);
                for (int k = 1; k <= radiusX; k++)
                {
                    ReadChannels(source, sourceIndex++, current);
                    Add(window, k, current, best, bestIndex);
                }
                PixelHelpers.WritePixel(ref target, targetIndex++, ToColor(best));

                // Each step adds one pixel on the right while the left edge is still clipped at
                // column 0; output k covers pixels 0 to k + radiusX, and after this loop all
                // windowWidth slots are filled.
                for (int k = 1; k <= radiusX; k++)
                {
                    ReadChannels(source, sourceIndex++, current);
                    Add(window, k + radiusX, current, best, bestIndex);
                    PixelHelpers.WritePixel(ref target, targetIndex++, ToColor(best));
                }

                // In the steady state, output k covers k - radiusX to k + radiusX, so reading
                // pixel k + radiusX evicts pixel k - radiusX - 1 from the oldest slot. Example:
                // width 6 and radiusX 1 give k = 2 to 4, reading pixels 3 to 5 into slots 0, 1 and
                // 2.
                for (int k = radiusX + 1; k <= width - 1 - radiusX; k++)
                {
                    ReadChannels(source, sourceIndex++, current);
                    Replace(window, position, current, best, bestIndex, windowWidth);
                    PixelHelpers.WritePixel(ref target, targetIndex++, ToColor(best));
                    position = (position + 1) % windowWidth;
                }

                // newest is the slot written by the last read, just behind position. The last
                // radiusX outputs read nothing new; each one drops the oldest slot, and remaining
                // counts the slots still in the window after that drop.
                int newest = position == 0 ? windowWidth - 1 : position - 1;
                int remaining = windowWidth - 1;
                // Continuing the example, width 6 and radiusX 1 leave position 0 on pixel 3 and
                // newest 2 on pixel 5; output 5 drops slot 0, leaving pixels 4 and 5.
                for (int k = width - radiusX; k < width; k++)
                {
                    Drain(window, position, newest, remaining, windowWidth, best, bestIndex);
                    PixelHelpers.WritePixel(ref target, targetIndex++, ToColor(best));
                    position = (position + 1) % windowWidth;
                    remaining--;
                }
            }
        }
        else
        {
            FilterRowsNarrow(source, target);
        }

        // The vertical pass overwrites target in place. Writes trail reads by radiusY rows, and
        // the window keeps copies of the values read, so no pixel is overwritten before it has
        // been read.
        if (height > 2 * radiusY)
        {
            int[][] window = CreateWindow(windowHeight);
            // scanLength is the column window size, so Replace rescans every slot of the column
            // buffer.
            int scanLength = 2 * radiusY + 1;
            for (int column = 0; column < width; column++)
            {
                // Indices step by targetStride, so each read or write moves one row down the same
                // column.
                int readIndex = column;
                int targetIndex = column;
                int position = 0;

                ReadChannels(target, readIndex, current);
                readIndex += targetStride;
                Reset(window, current, best, bestIndex);
                for (int k = 1; k <= radiusY; k++)
                {
                    ReadChannels(target, readIndex, current);
                    readIndex += targetStride;
                    Add(window, k, current, best, bestIndex);
                }
                // The column goes through the same fill, grow, slide and drain phases as a row in
                // the horizontal pass.
                PixelHelpers.WritePixel(ref target, targetIndex, ToColor(best));
                targetIndex += targetStride;

                for (int k = 1; k <= radiusY; k++)
                {
                    ReadChannels(target, readIndex, current);
                    readIndex += targetStride;
                    Add(window, k + radiusY, current, best, bestIndex);
                    PixelHelpers.WritePixel(ref target, targetIndex, ToColor(best));
                    targetIndex += targetStride;
                }

                for (int k = radiusY + 1; k <= height - 1 - radiusY; k++)
                {
                    ReadChannels(target, readIndex, current);
                    readIndex += targetStride;
                    Replace(window, position, current, best, bestIndex, scanLength);
                    PixelHelpers.WritePixel(ref target, targetIndex, ToColor(best));
                    targetIndex += targetStride;
                    position = (position + 1) % windowHeight;
                }

                // 2 * radiusY is the last slot, the same value as windowHeight - 1 in the
                // horizontal form.
                int newest = position == 0 ? 2 * radiusY : position - 1;
                int remaining = windowHeight - 1;
                for (int k = height - radiusY; k < height; k++)
                {
                    Drain(window, position, newest, remaining, windowHeight, best, bestIndex);
                    PixelHelpers.WritePixel(ref target, targetIndex, ToColor(best));
                    targetIndex += targetStride;
                    position = (position + 1) % windowHeight;
                    remaining--;
                }
            }
        }
        else
        {
            // Heights up to 2 * radiusY go to FilterColumnsShort, which reads the horizontal
            // result from target; source only supplies the size there.
            FilterColumnsShort(source, target);
        }

        return target;
    }

    /// <summary>
    /// Horizontal pass for images not wider than the window.
    /// </summary>
    private void FilterRowsNarrow(Bitmap source, Bitmap target)
    {
        // The buffer here holds the whole row, indexed by column, and never wraps.
        int width = source.Width;
        int height = source.Height;
        int[] current = new int[ChannelCount];
        int[] best = new int[ChannelCount];
        int[] bestIndex = new int[ChannelCount];

        // With width > radiusX, outputs near the edges can see only part of the row. With width <=
        // radiusX, every window spans the whole row, and one row-wide extreme serves all outputs.
        if (width > radiusX)
        {
            int[][] window = CreateWindow(width);
            for (int row = 0; row < height; row++)
            {
                int sourceIndex = row * source.Width;
                int targetIndex = row * target.Width;
                // removed is the column that leaves the window next; output k past radiusX covers
                // columns k - radiusX to width - 1.
                int removed = 0;

                ReadChannels(source, sourceIndex++, current);
                Reset(window, current, best, bestIndex);
                for (int k = 1; k <= radiusX; k++)
                {
                    ReadChannels(source, sourceIndex++, current);
                    Add(window, k, current, best, bestIndex);
                }
                PixelHelpers.WritePixel(ref target, targetIndex++, ToColor(best));

                // Grows the window until it holds the last column, writing outputs 1 to width -
                // radiusX - 1.
                for (int k = 1; k <= width - radiusX - 1; k++)
                {
                    ReadChannels(source, sourceIndex++, current);
                    Add(window, k + radiusX, current, best, bestIndex);
                    PixelHelpers.WritePixel(ref target, targetIndex++, ToColor(best));
                }

                // Outputs width - radiusX to radiusX see the whole row, just as the previous
                // output does, so its colour is copied. Example: width 5 and radiusX 3 repeat
                // output 1 for outputs 2 and 3.
                for (int k = width - radiusX; k <= radiusX; k++)
                {
                    PixelHelpers.WritePixel(ref target, targetIndex, PixelHelpers.ReadPixel(target, targetIndex - 1));
                    targetIndex++;
                }

                // Only the left edge moves now; a channel rescans the remaining columns only if
                // its best came from the column just dropped.
                for (int k = radiusX + 1; k < width; k++)
                {
                    for (int channel = 0; channel < ChannelCount; channel++)
                    {
                        if (bestIndex[channel] == removed)
                        {
                            RescanFrom(removed + 1, width, window[channel], ref best[channel], ref bestIndex[channel]);
                        }
                    }
                    removed++;
                    PixelHelpers.WritePixel(ref target, targetIndex++, ToColor(best));
                }
            }
        }
        else
        {
            // The row-wide extreme is seeded from the first pixel and written to every output
            // pixel of the row.
            for (int row = 0; row < height; row++)
            {
                int sourceIndex = row * source.Width;
                int targetIndex = row * target.Width;

                ReadChannels(source, sourceIndex++, best);
                for (int k = 1; k < width; k++)
                {
                    ReadChannels(source, sourceIndex++, current);
                    for (int channel = 0; channel < ChannelCount; channel++)
                    {
                        if (IsPreferred(current[channel], best[channel], useMaximum))
                        {
                            best[channel] = current[channel];
                        }
                    }
                }

                for (int k = 0; k < width; k++)
                {
                    PixelHelpers.WritePixel(ref target, targetIndex++, ToColor(best));
                }
            }
        }
    }

    /// <summary>
    /// Vertical pass, in place on the target, for images not taller than the window.
    /// </summary>
    private void FilterColumnsShort(Bitmap source, Bitmap target)
    {
        int width = source.Width;
        int height = source.Height;
        int stride = target.Width;
        int[] current = new int[ChannelCount];
        int[] best = new int[ChannelCount];
        int[] bestIndex = new int[ChannelCount];

        // Mirrors FilterRowsNarrow down each column of target, with rows stride pixels apart and
        // the buffer holding the whole column.
        if (height > radiusY)
        {
            int[][] window = CreateWindow(height);
            for (int column = 0; column < width; column++)
            {
                int readIndex = column;
                int targetIndex = column;
                int removed = 0;

                ReadChannels(target, readIndex, current);
                readIndex += stride;
                Reset(window, current, best, bestIndex);
                for (int k = 1; k <= radiusY; k++)
                {
                    ReadChannels(target, readIndex, current);
                    readIndex += stride;
                    Add(window, k, current, best, bestIndex);
                }
                PixelHelpers.WritePixel(ref target, targetIndex, ToColor(best));
                targetIndex += stride;

                for (int k = 1; k <= height - radiusY - 1; k++)
                {
                    ReadChannels(target, readIndex, current);
                    readIndex += stride;
                    Add(window, k + radiusY, current, best, bestIndex);
                    PixelHelpers.WritePixel(ref target, targetIndex, ToColor(best));
                    targetIndex += stride;
                }

                for (int k = height - radiusY; k <= radiusY; k++)
                {
                    // Copies the output one row up, which the previous loop or this one has
                    // already written.
                    PixelHelpers.WritePixel(ref target, targetIndex, PixelHelpers.ReadPixel(target, targetIndex - target.Width));
                    targetIndex += stride;
                }

                for (int k = radiusY + 1; k < height; k++)
                {
                    for (int channel = 0; channel < ChannelCount; channel++)
                    {
                        if (bestIndex[channel] == removed)
                        {
                            RescanFrom(removed + 1, height, window[channel], ref best[channel], ref bestIndex[channel]);
                        }
                    }
                    removed++;
                    PixelHelpers.WritePixel(ref target, targetIndex, ToColor(best));
                    targetIndex += stride;
                }
            }
        }
        else
        {
            // Every output in the column sees the whole column, so one extreme is written to all
            // of its pixels.
            for (int column = 0; column < width; column++)
            {
                int readIndex = column;
                int targetIndex = column;

                ReadChannels(target, readIndex, best);
                readIndex += stride;
                for (int k = 1; k < height; k++)
                {
                    ReadChannels(target, readIndex, current);
                    readIndex += stride;
                    for (int channel = 0; channel < ChannelCount; channel++)
                    {
                        if (IsPreferred(current[channel], best[channel], useMaximum))
                        {
                            best[channel] = current[channel];
                        }
                    }
                }

                for (int k = 0; k < height; k++)
                {
                    PixelHelpers.WritePixel(ref target, targetIndex, ToColor(best));
                    targetIndex += stride;
                }
            }
        }
    }

    /// <summary>
    /// One array of the given length per channel, zero-filled.
    /// </summary>
    private static int[][] CreateWindow(int size)
    {
        int[][] window = new int[ChannelCount][];
        for (int channel = 0; channel < ChannelCount; channel++)
        {
            window[channel] = new int[size];
        }
        return window;
    }

    /// <summary>
    /// Channel 0 takes bits 24 to 31 of the packed value and channel 3 the lowest byte; ToColor
    /// passes channels 0 to 3 to Color.FromArgb as alpha, red, green and blue.
    /// </summary>
    private static void ReadChannels(Bitmap bitmap, long index, int[] channels)
    {
        int argb = PixelHelpers.ColorToInt(PixelHelpers.ReadPixel(bitmap, index));
        channels[0] = (argb >> 24) & 255;
        channels[1] = (argb >> 16) & 255;
        channels[2] = (argb >> 8) & 255;
        channels[3] = argb & 255;
    }

    private static Color ToColor(int[] channels)
    {
        return Color.FromArgb(channels[0], channels[1], channels[2], channels[3]);
    }

    /// <summary>
    /// Starts a new row or column window: slot 0 holds the first pixel, which is also the best so
    /// far in every channel.
    /// </summary>
    private static void Reset(int[][] window, int[] current, int[] best, int[] bestIndex)
    {
        for (int channel = 0; channel < ChannelCount; channel++)
        {
            window[channel][0] = current[channel];
            best[channel] = current[channel];
            bestIndex[channel] = 0;
        }
    }

    /// <summary>
    /// Stores a new value in a slot that held nothing and updates the best value.
    /// </summary>
    private void Add(int[][] window, int slot, int[] current, int[] best, int[] bestIndex)
    {
        // Ties move bestIndex to the newer slot, because IsPreferred accepts equality; the newer
        // slot leaves the window later, so rescans are needed less often.
        for (int channel = 0; channel < ChannelCount; channel++)
        {
            window[channel][slot] = current[channel];
            if (IsPreferred(current[channel], best[channel], useMaximum))
            {
                best[channel] = current[channel];
                bestIndex[channel] = slot;
            }
        }
    }

    /// <summary>
    /// Overwrites the oldest slot; rescans the window when the best value was the one dropped.
    /// </summary>
    private void Replace(int[][] window, int slot, int[] current, int[] best, int[] bestIndex, int scanLength)
    {
        // The new value is stored before the test, so a rescan caused by losing the old best
        // already includes it.
        for (int channel = 0; channel < ChannelCount; channel++)
        {
            window[channel][slot] = current[channel];
            // If the overwritten slot held the best, only a full rescan can find the new extreme;
            // otherwise comparing the new value with best is enough.
            if (bestIndex[channel] == slot)
            {
                RescanFrom(0, scanLength, window[channel], ref best[channel], ref bestIndex[channel]);
            }
            else if (IsPreferred(current[channel], best[channel], useMaximum))
            {
                best[channel] = current[channel];
                bestIndex[channel] = slot;
            }
        }
    }

    /// <summary>
    /// Drops the oldest slot without adding a new value, near the end of a row or column.
    /// </summary>
    private void Drain(int[][] window, int position, int newest, int remaining, int size, int[] best, int[] bestIndex)
    {
        // next is the oldest slot left once the slot at position is dropped.
        int next = (position + 1) % size;
        for (int channel = 0; channel < ChannelCount; channel++)
        {
            // Channels whose best sits in another slot keep it, because dropping a value can only
            // change the extreme if it was that value.
            if (bestIndex[channel] == position)
            {
                // Seeds the search with the newest value; RescanCircular then checks remaining - 1
                // slots from next, which are the values between the dropped slot and newest.
                // Example: with window 3, position 0, newest 2 and remaining 2, only slot 1 is
                // checked.
                best[channel] = window[channel][newest];
                RescanCircular(remaining, window[channel], next, ref best[channel], ref bestIndex[channel], size);
            }
        }
    }

    /// <summary>
    /// Scans values[start] to values[length - 1]; callers pass start below length. Later equal
    /// values win, so bestIndex ends on the last occurrence of the extreme.
    /// </summary>
    private void RescanFrom(int start, int length, int[] values, ref int best, ref int bestIndex)
    {
        best = values[start];
        bestIndex = start;
        for (int i = start + 1; i < length; i++)
        {
            int value = values[i];
            if (IsPreferred(value, best, useMaximum))
            {
                best = value;
                bestIndex = i;
            }
        }
    }

    /// <summary>
    /// Visits count - 1 slots starting at position and wrapping at size; best and bestIndex arrive
    /// already seeded, so a count of 1 visits nothing.
    /// </summary>
    private void RescanCircular(int count, int[] values, int position, ref int best, ref int bestIndex, int size)
    {
        for (int i = 1; i < count; i++)
        {
            int value = values[position];
            if (IsPreferred(value, best, useMaximum))
            {
                best = value;
                bestIndex = position;
            }
            position = (position + 1) % size;
        }
    }

    /// <summary>
    /// Equal values return true in both modes, so with maximum this accepts value &gt;= current,
    /// and otherwise value &lt;= current.
    /// </summary>
    private static bool IsPreferred(int value, int current, bool maximum)
    {
        if (value > current)
        {
            return maximum;
        }
        if (value == current)
        {
            return true;
        }
        return !maximum;
    }
}
