/*
 * Applies a per-channel minimum or maximum filter to a bitmap. Apply first slides a horizontal
 * window along each row from source into target, then slides a vertical window down each column of
 * target and rewrites it in place. Configure sets the radii and the min/max choice; until it
 * accepts values the radii stay 0 and useMaximum is false, so each window holds a single pixel.
 * For each of the four channels the code keeps the values in a buffer and tracks the index of the
 * current best one, rescanning the buffer only when that entry leaves the window. When a dimension
 * is too short for one full window, that pass goes to FilterRowsDirect or FilterColumnsDirect,
 * which buffer a whole row or column instead of a ring.
 */
using System;
using System.Drawing;

internal class SlidingWindowFilter
{
    /// <summary>
    /// Number of pixels taken on each side of the centre along a row. Configure stores only
    /// positive values; the field is 0 until then.
    /// </summary>
    private int horizontalRadius;

    /// <summary>
    /// Number of pixels taken above and below the centre along a column, under the same rule as
    /// horizontalRadius.
    /// </summary>
    private int verticalRadius;

    /// <summary>
    /// True selects the largest channel value in each window and false the smallest. It defaults to
    /// false, so an unconfigured filter takes minima.
    /// </summary>
    private bool useMaximum;

    // Width of the sliding window (2 * horizontalRadius + 1).
    private int windowWidth;

    // Height of the sliding window (2 * verticalRadius + 1).
    private int windowHeight;

    /// <summary>
    /// Scans the values from start + 2 up to (excluding) end and keeps the preferred one.
    /// </summary>
    private void ScanForward(int start, int end, ref int value, int[] values, ref int best, ref int bestIndex)
    {
        // The caller has already seeded best with values[start + 1], and start is the index
        // leaving the window, so the scan starts two past it and stops before end. For example,
        // with left = 0 and width = 5 the seed is index 1 and this loop checks indices 2, 3 and 4.
        for (int index = start + 2; index < end; index++)
        {
            // value is only a scratch slot; on return it holds the last scanned entry.
            value = values[index];
            // IsPreferred returns true on ties, so among equal values the highest index is kept.
            // That index stays inside the window longest, which delays the next rescan.
            if (IsPreferred(value, best, useMaximum))
            {
                best = value;
                bestIndex = index;
            }
        }
    }

    /// <summary>
    /// Scans count - 1 values of a ring buffer, starting at index, and keeps the preferred one.
    /// </summary>
    private void ScanRing(int count, ref int value, ref int[] values, ref int index, ref int best, ref int bestIndex, int length)
    {
        // The caller seeds best with the newest slot, so only count - 1 further values are read,
        // starting at index. Apply keeps newest equal to (slot + remaining) mod length, so these
        // are exactly the slots between the departing one and the newest.
        for (int i = 1; i < count; i++)
        {
            value = values[index];
            if (IsPreferred(value, best, useMaximum))
            {
                best = value;
                bestIndex = index;
            }
            // The index wraps modulo the ring length. Because index is passed by reference, Apply
            // hands each channel its own copy of the start slot.
            index = (index + 1) % length;
        }
    }

    /// <summary>
    /// Sets the window radii and whether the maximum (true) or the minimum (false) is taken.
    /// Values that are not positive leave the settings unchanged.
    /// </summary>
    public void Configure(int horizontalRadius, int verticalRadius, bool maximum)
    {
        // Both radii must be positive. If either is zero or negative, all five fields keep their
        // earlier values, including useMaximum, so one axis can never be given a radius of 0 here.
        if (horizontalRadius > 0 && verticalRadius > 0)
        {
            this.horizontalRadius = horizontalRadius;
            this.verticalRadius = verticalRadius;
            // A radius of 2 gives a window of 5. Apply uses these sizes as the lengths of its ring
            // buffers.
            windowWidth = 2 * horizontalRadius + 1;
            windowHeight = 2 * verticalRadius + 1;
            useMaximum = maximum;
        }
    }

    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Method to get the bounding rectangle for the given System.Drawing.Bitmap instance.
    /// </summary>
    /// <param name="bitmap">An instance of the System.Drawing.Bitmap from which we can get the bounding rectangle.</param>
    /// <returns>An instance of System.Drawing.Rectangle is returned.</returns>
    public Rectangle GetBounds(Bitmap bitmap)
    {
        // The rectangle starts at the origin and spans the whole bitmap.
        return new Rectangle(0, 0, bitmap.Width, bitmap.Height);
    }

    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Method to get the bounding rectangle for the given System.Drawing.Image instance.
    /// </summary>
    /// <param name="image">An instance of the System.Drawing.Image from which we can get the bounding rectangle.</param>
    /// <returns>An instance of System.Drawing.Rectangle is returned.</returns>
    public Rectangle GetBounds(Image image)
    {
        // This is the same as the Bitmap overload. A variable of static type Bitmap binds to that
        // overload instead.
        return new Rectangle(0, 0, image.Width, image.Height);
    }

    /// <summary>
    /// Tells whether the candidate is to be preferred over the current value:
    /// the larger one when maximum is true, the smaller one otherwise. Equal values are preferred.
    /// </summary>
    private static bool IsPreferred(int candidate, int current, bool maximum)
    {
        // A greater candidate wins only in maximum mode, an equal one always wins, and a smaller
        // one wins only in minimum mode. For example, with maximum false, candidate 3 and current
        // 5 returns true.
        if (candidate > current)
        {
            return maximum;
        }
        // This line is reached only when candidate <= current, so it catches equality.
        if (candidate >= current)
        {
            return true;
        }
        // Here candidate < current, so a smaller value is preferred exactly when minima are
        // wanted.
        return !maximum;
    }

    /// <summary>
    /// Filters the rows of the source image into the target image without a ring buffer.
    /// </summary>
    private void FilterRowsDirect(Bitmap source, Bitmap target)
    {
        // Apply calls this when width <= 2 * horizontalRadius, that is, when no column's window
        // fits completely inside the row. It writes every target pixel of each row.
        int width = source.Width;
        int height = source.Height;
        int newA = 0;
        int newR = 0;
        int newG = 0;
        int newB = 0;

        // If width > horizontalRadius, some windows still miss part of the row. Otherwise every
        // window covers the whole row and one value per row is enough.
        if (width > horizontalRadius)
        {
            // These buffers hold the whole row, indexed by column, so nothing is ever overwritten
            // within a row and no ring arithmetic is needed.
            int[] alphas = new int[width];
            int[] reds = new int[width];
            int[] greens = new int[width];
            int[] blues = new int[width];
            for (int row = 0; row < height; row++)
            {
                // Positions are linear indices row * Width + column. Each image uses its own
                // width.
                int sourcePos = row * source.Width;
                int targetPos = row * target.Width;
                int left = 0;
                int bestAIndex = 0;
                int bestRIndex = 0;
                int bestGIndex = 0;
                int bestBIndex = 0;
                // The channels are split from the packed value read through ColorConverter2.kdi.
                // Alpha is shifted down to 0..255, red and green are only masked and stay at their
                // bit positions, and blue is the low byte. Masking keeps the order within each
                // channel, and the shifts for red and green happen only when a colour is built.
                int pixel = ColorConverter2.kdi(ColorConverter2.kdi(source, (long)sourcePos++));
                int bestA = (pixel >> 24) & 0xFF;
                int bestR = pixel & 0xFF0000;
                int bestG = pixel & 0xFF00;
                int bestB = pixel & 0xFF;
                alphas[0] = bestA;
                reds[0] = bestR;
                greens[0] = bestG;
                blues[0] = bestB;

                // Columns 1..horizontalRadius exist because width > horizontalRadius. This builds
                // the window for column 0, whose left side is clamped at 0.
                for (int k = 1; k <= horizontalRadius; k++)
                {
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(source, (long)sourcePos++));
                    newA = (next >> 24) & 0xFF;
                    newR = next & 0xFF0000;
                    newG = next & 0xFF00;
                    newB = next & 0xFF;
                    alphas[k] = newA;
                    reds[k] = newR;
                    greens[k] = newG;
                    blues[k] = newB;
                    if (IsPreferred(newA, bestA, useMaximum))
                    {
                        bestA = newA;
                        bestAIndex = k;
                    }
                    if (IsPreferred(newR, bestR, useMaximum))
                    {
                        bestR = newR;
                        bestRIndex = k;
                    }
                    if (IsPreferred(newG, bestG, useMaximum))
                    {
                        bestG = newG;
                        bestGIndex = k;
                    }
                    if (IsPreferred(newB, bestB, useMaximum))
                    {
                        bestB = newB;
                        bestBIndex = k;
                    }
                }

                // Column 0 receives the best of columns 0..horizontalRadius.
                ColorConverter2.kdi(ref target, (long)targetPos++, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));

                // This loop reads the remaining columns up to width - 1. Nothing leaves the window
                // yet, so output column k is the best of columns 0..k + horizontalRadius and only
                // the new value needs comparing.
                for (int k = 1; k <= width - horizontalRadius - 1; k++)
                {
                    int index = k + horizontalRadius;
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(source, (long)sourcePos++));
                    bestA = alphas[bestAIndex];
                    newA = (next >> 24) & 0xFF;
                    alphas[index] = newA;
                    if (IsPreferred(newA, bestA, useMaximum))
                    {
                        bestA = newA;
                        bestAIndex = index;
                    }
                    bestR = reds[bestRIndex];
                    newR = next & 0xFF0000;
                    reds[index] = newR;
                    if (IsPreferred(newR, bestR, useMaximum))
                    {
                        bestR = newR;
                        bestRIndex = index;
                    }
                    bestG = greens[bestGIndex];
                    newG = next & 0xFF00;
                    greens[index] = newG;
                    if (IsPreferred(newG, bestG, useMaximum))
                    {
                        bestG = newG;
                        bestGIndex = index;
                    }
                    bestB = blues[bestBIndex];
                    newB = next & 0xFF;
                    blues[index] = newB;
                    if (IsPreferred(newB, bestB, useMaximum))
                    {
                        bestB = newB;
                        bestBIndex = index;
                    }
                    ColorConverter2.kdi(ref target, (long)targetPos++, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                }

                // For these middle columns the window spans the whole row on both sides. The
                // previous output already holds the whole-row best, so it is copied. For example,
                // with width 5 and radius 3, columns 2 and 3 copy column 1. Since width <= 2 *
                // radius, this loop runs at least once.
                for (int k = width - horizontalRadius; k <= horizontalRadius; k++)
                {
                    // This reads back the target pixel written just before, so the writes of this
                    // row must happen strictly left to right.
                    ColorConverter2.kdi(ref target, (long)targetPos, ColorConverter2.kdi(target, (long)(targetPos - 1)));
                    targetPos++;
                }

                // In the trailing columns the window is k - horizontalRadius..width - 1, and left
                // is the column that just dropped out, starting at 0. With width 5 and radius 3,
                // column 4 covers columns 1..4 after column 0 drops.
                for (int k = horizontalRadius + 1; k < width; k++)
                {
                    // A channel needs a rescan only if its best sat in the departing column.
                    // Otherwise the stored best is still inside the window.
                    if (bestAIndex != left)
                    {
                        bestA = alphas[bestAIndex];
                    }
                    else
                    {
                        // The search is seeded with the first column still inside the window, and
                        // ScanForward covers the rest up to the row end.
                        bestA = alphas[left + 1];
                        bestAIndex = left + 1;
                        ScanForward(left, width, ref newA, alphas, ref bestA, ref bestAIndex);
                    }
                    if (bestRIndex != left)
                    {
                        bestR = reds[bestRIndex];
                    }
                    else
                    {
                        bestR = reds[left + 1];
                        bestRIndex = left + 1;
                        ScanForward(left, width, ref newR, reds, ref bestR, ref bestRIndex);
                    }
                    if (bestGIndex != left)
                    {
                        bestG = greens[bestGIndex];
                    }
                    else
                    {
                        bestG = greens[left + 1];
                        bestGIndex = left + 1;
                        ScanForward(left, width, ref newG, greens, ref bestG, ref bestGIndex);
                    }
                    if (bestBIndex != left)
                    {
                        bestB = blues[bestBIndex];
                    }
                    else
                    {
                        bestB = blues[left + 1];
                        bestBIndex = left + 1;
                        ScanForward(left, width, ref newB, blues, ref bestB, ref bestBIndex);
                    }
                    // left advances only after all four channels have used the old value.
                    left++;
                    ColorConverter2.kdi(ref target, (long)targetPos++, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                }
            }
        }
        else
        {
            // Here width <= horizontalRadius, so every column's window spans the entire row. One
            // best per channel is computed and written to the whole row.
            for (int row = 0; row < height; row++)
            {
                int sourcePos = row * source.Width;
                int targetPos = row * target.Width;
                int pixel = ColorConverter2.kdi(ColorConverter2.kdi(source, (long)sourcePos++));
                int bestA = (pixel >> 24) & 0xFF;
                int bestR = pixel & 0xFF0000;
                int bestG = pixel & 0xFF00;
                int bestB = pixel & 0xFF;
                for (int k = 1; k < width; k++)
                {
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(source, (long)sourcePos++));
                    newA = (next >> 24) & 0xFF;
                    newR = next & 0xFF0000;
                    newG = next & 0xFF00;
                    newB = next & 0xFF;
                    if (IsPreferred(newA, bestA, useMaximum))
                    {
                        bestA = newA;
                    }
                    if (IsPreferred(newR, bestR, useMaximum))
                    {
                        bestR = newR;
                    }
                    if (IsPreferred(newG, bestG, useMaximum))
                    {
                        bestG = newG;
                    }
                    if (IsPreferred(newB, bestB, useMaximum))
                    {
                        bestB = newB;
                    }
                }
                // The same colour fills all width positions of the row.
                for (int k = 0; k < width; k++)
                {
                    ColorConverter2.kdi(ref target, (long)targetPos++, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                }
            }
        }
    }

    /// <summary>
    /// Filters the columns of the target image in place without a ring buffer.
    /// </summary>
    private void FilterColumnsDirect(Bitmap source, Bitmap target)
    {
        // Apply calls this when height <= 2 * verticalRadius. It reads and writes target in place,
        // and source supplies only the width and height.
        int width = source.Width;
        int height = source.Height;
        int offset = 0;
        // Adding the target width to a linear position moves one row down.
        int stride = target.Width;
        int newA = 0;
        int newR = 0;
        int newG = 0;
        int newB = 0;

        // As in FilterRowsDirect, if height > verticalRadius a window can still miss part of the
        // column. Otherwise every window covers the whole column.
        if (height > verticalRadius)
        {
            // These buffers hold the whole column, indexed by row, and are reused for every
            // column.
            int[] alphas = new int[height];
            int[] reds = new int[height];
            int[] greens = new int[height];
            int[] blues = new int[height];
            for (int column = 0; column < width; column++)
            {
                int targetPos = offset + column;
                // readPos runs ahead of targetPos. By the end of the growth loop every row of the
                // column has been copied into the arrays, so the later in-place writes never read
                // a value that has already been overwritten.
                int readPos = offset + column;
                int top = 0;
                int bestAIndex = 0;
                int bestRIndex = 0;
                int bestGIndex = 0;
                int bestBIndex = 0;
                // The pixel read here is the output of the row pass, not of source.
                int pixel = ColorConverter2.kdi(ColorConverter2.kdi(target, (long)readPos));
                readPos += stride;
                int bestA = (pixel >> 24) & 0xFF;
                int bestR = pixel & 0xFF0000;
                int bestG = pixel & 0xFF00;
                int bestB = pixel & 0xFF;
                alphas[0] = bestA;
                reds[0] = bestR;
                greens[0] = bestG;
                blues[0] = bestB;

                // Rows 1..verticalRadius are read to build the window for row 0, whose top is
                // clamped at 0.
                for (int k = 1; k <= verticalRadius; k++)
                {
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(target, (long)readPos));
                    readPos += stride;
                    newA = (next >> 24) & 0xFF;
                    newR = next & 0xFF0000;
                    newG = next & 0xFF00;
                    newB = next & 0xFF;
                    alphas[k] = newA;
                    reds[k] = newR;
                    greens[k] = newG;
                    blues[k] = newB;
                    if (IsPreferred(newA, bestA, useMaximum))
                    {
                        bestA = newA;
                        bestAIndex = k;
                    }
                    if (IsPreferred(newR, bestR, useMaximum))
                    {
                        bestR = newR;
                        bestRIndex = k;
                    }
                    if (IsPreferred(newG, bestG, useMaximum))
                    {
                        bestG = newG;
                        bestGIndex = k;
                    }
                    if (IsPreferred(newB, bestB, useMaximum))
                    {
                        bestB = newB;
                        bestBIndex = k;
                    }
                }

                // Row 0 receives the best of rows 0..verticalRadius, written before any lower row
                // has been replaced.
                ColorConverter2.kdi(ref target, (long)targetPos, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                targetPos += stride;

                // Reads continue down to row height - 1. Output row k is the best of rows 0..k +
                // verticalRadius, and row k has already been read into the arrays before it is
                // overwritten.
                for (int k = 1; k <= height - verticalRadius - 1; k++)
                {
                    int index = k + verticalRadius;
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(target, (long)readPos));
                    readPos += stride;
                    bestA = alphas[bestAIndex];
                    newA = (next >> 24) & 0xFF;
                    alphas[index] = newA;
                    if (IsPreferred(newA, bestA, useMaximum))
                    {
                        bestA = newA;
                        bestAIndex = index;
                    }
                    bestR = reds[bestRIndex];
                    newR = next & 0xFF0000;
                    reds[index] = newR;
                    if (IsPreferred(newR, bestR, useMaximum))
                    {
                        bestR = newR;
                        bestRIndex = index;
                    }
                    bestG = greens[bestGIndex];
                    newG = next & 0xFF00;
                    greens[index] = newG;
                    if (IsPreferred(newG, bestG, useMaximum))
                    {
                        bestG = newG;
                        bestGIndex = index;
                    }
                    bestB = blues[bestBIndex];
                    newB = next & 0xFF;
                    blues[index] = newB;
                    if (IsPreferred(newB, bestB, useMaximum))
                    {
                        bestB = newB;
                        bestBIndex = index;
                    }
                    ColorConverter2.kdi(ref target, (long)targetPos, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                    targetPos += stride;
                }

                // Middle rows whose window spans the whole column copy the row written just above
                // them, which already holds the column-wide best.
                for (int k = height - verticalRadius; k <= verticalRadius; k++)
                {
                    ColorConverter2.kdi(ref target, (long)targetPos, ColorConverter2.kdi(target, (long)(targetPos - target.Width)));
                    targetPos += stride;
                }

                // In the trailing rows the window is k - verticalRadius..height - 1, and top is
                // the row dropping out.
                for (int k = verticalRadius + 1; k < height; k++)
                {
                    if (bestAIndex != top)
                    {
                        bestA = alphas[bestAIndex];
                    }
                    else
                    {
                        bestA = alphas[top + 1];
                        bestAIndex = top + 1;
                        // The search is seeded with top + 1, and ScanForward checks top + 2
                        // through height - 1.
                        ScanForward(top, height, ref newA, alphas, ref bestA, ref bestAIndex);
                    }
                    if (bestRIndex != top)
                    {
                        bestR = reds[bestRIndex];
                    }
                    else
                    {
                        bestR = reds[top + 1];
                        bestRIndex = top + 1;
                        ScanForward(top, height, ref newR, reds, ref bestR, ref bestRIndex);
                    }
                    if (bestGIndex != top)
                    {
                        bestG = greens[bestGIndex];
                    }
                    else
                    {
                        bestG = greens[top + 1];
                        bestGIndex = top + 1;
                        ScanForward(top, height, ref newG, greens, ref bestG, ref bestGIndex);
                    }
                    if (bestBIndex != top)
                    {
                        bestB = blues[bestBIndex];
                    }
                    else
                    {
                        bestB = blues[top + 1];
                        bestBIndex = top + 1;
                        ScanForward(top, height, ref newB, blues, ref bestB, ref bestBIndex);
                    }
                    // top advances only after all four channels have been handled.
                    top++;
                    ColorConverter2.kdi(ref target, (long)targetPos, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                    targetPos += target.Width;
                }
            }
        }
        else
        {
            // Here height <= verticalRadius, so every window spans the whole column. One best per
            // channel is written to every row of that column.
            for (int column = 0; column < width; column++)
            {
                int targetPos = offset + column;
                int readPos = offset + column;
                int pixel = ColorConverter2.kdi(ColorConverter2.kdi(target, (long)readPos));
                readPos += stride;
                int bestA = (pixel >> 24) & 0xFF;
                int bestR = pixel & 0xFF0000;
                int bestG = pixel & 0xFF00;
                int bestB = pixel & 0xFF;
                for (int k = 1; k < height; k++)
                {
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(target, (long)readPos));
                    readPos += stride;
                    newA = (next >> 24) & 0xFF;
                    newR = next & 0xFF0000;
                    newG = next & 0xFF00;
                    newB = next & 0xFF;
                    if (IsPreferred(newA, bestA, useMaximum))
                    {
                        bestA = newA;
                    }
                    if (IsPreferred(newR, bestR, useMaximum))
                    {
                        bestR = newR;
                    }
                    if (IsPreferred(newG, bestG, useMaximum))
                    {
                        bestG = newG;
                    }
                    if (IsPreferred(newB, bestB, useMaximum))
                    {
                        bestB = newB;
                    }
                }
                // The same colour is written down the full column, one row at a time.
                for (int k = 0; k < height; k++)
                {
                    ColorConverter2.kdi(ref target, (long)targetPos, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                    targetPos += target.Width;
                }
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Filters the source image into the target image: first along the rows,
    /// then along the columns of the target, using ring buffers of the window size.
    /// </summary>
    /// <param name="source">The source image.</param>
    /// <param name="target">The destination image.</param>
    /// <returns>The destination image.</returns>
    public Bitmap Apply(Bitmap source, Bitmap target)
    {
        // The offsets are 0, so a position is row * stride + column in each image.
        int sourceOffset = 0;
        int targetOffset = 0;
        int width = source.Width;
        int height = source.Height;
        int sourceStride = source.Width;
        // The loops run over the width and height of source but address target with its own width,
        // so target must be at least as wide and as tall as source.
        int targetStride = target.Width;
        // Both sizes are still 0 only if Configure never accepted values. The window then covers
        // just the centre pixel, matching radii of 0.
        if (windowWidth == 0)
        {
            windowWidth = 2 * horizontalRadius + 1;
        }
        if (windowHeight == 0)
        {
            windowHeight = 2 * verticalRadius + 1;
        }
        int newA = 0;
        int newR = 0;
        int newG = 0;
        int newB = 0;

        // The ring path needs at least one full window in the row, that is, width >= 2 *
        // horizontalRadius + 1. For example, with radius 2 a width of 5 uses rings and a width of
        // 4 goes to FilterRowsDirect.
        if (width > 2 * horizontalRadius)
        {
            // Each ring holds one window of a single channel and is reused for every row. The row
            // loop overwrites all of its slots before reading them.
            int[] alphas = new int[windowWidth];
            int[] reds = new int[windowWidth];
            int[] greens = new int[windowWidth];
            int[] blues = new int[windowWidth];
            for (int row = 0; row < height; row++)
            {
                int sourcePos = sourceOffset + row * sourceStride;
                int targetPos = targetOffset + row * targetStride;
                // slot is the ring index of the oldest value, which is the next one to be
                // overwritten. After the growth loop the ring holds columns 0..2 *
                // horizontalRadius in slots of the same number, so slot 0 holds column 0.
                int slot = 0;
                int bestAIndex = 0;
                int bestRIndex = 0;
                int bestGIndex = 0;
                int bestBIndex = 0;
                // Column 0 of the row is split into channels the same way as in FilterRowsDirect.
                int pixel = ColorConverter2.kdi(ColorConverter2.kdi(source, (long)sourcePos++));
                int bestA = (pixel >> 24) & 0xFF;
                int bestR = pixel & 0xFF0000;
                int bestG = pixel & 0xFF00;
                int bestB = pixel & 0xFF;
                alphas[0] = bestA;
                reds[0] = bestR;
                greens[0] = bestG;
                blues[0] = bestB;

                for (int k = 1; k <= horizontalRadius; k++)
                {
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(source, (long)sourcePos++));
                    newA = (next >> 24) & 0xFF;
                    newR = next & 0xFF0000;
                    newG = next & 0xFF00;
                    newB = next & 0xFF;
                    alphas[k] = newA;
                    reds[k] = newR;
                    greens[k] = newG;
                    blues[k] = newB;
                    if (IsPreferred(newA, bestA, useMaximum))
                    {
                        bestA = newA;
                        bestAIndex = k;
                    }
                    if (IsPreferred(newR, bestR, useMaximum))
                    {
                        bestR = newR;
                        bestRIndex = k;
                    }
                    if (IsPreferred(newG, bestG, useMaximum))
                    {
                        bestG = newG;
                        bestGIndex = k;
                    }
                    if (IsPreferred(newB, bestB, useMaximum))
                    {
                        bestB = newB;
                        bestBIndex = k;
                    }
                }

                // The masks keep every channel within 0..255 after the shifts, so this check holds
                // and Color.FromArgb, which rejects components outside that range, gets valid
                // arguments.
                if (bestA <= 255 && (bestR >> 16) <= 255 && (bestG >> 8) <= 255 && bestB <= 255)
                {
                    ColorConverter2.kdi(ref target, (long)targetPos, Color.FromArgb(bestA, bestR >> 16, bestG >> 8, bestB));
                }
                targetPos++;

                // Window still growing towards its full width.
                for (int k = 1; k <= horizontalRadius; k++)
                {
                    // Index runs from horizontalRadius + 1 to 2 * horizontalRadius and fills the
                    // rest of the ring without overwriting anything. Output column k covers
                    // columns 0..k + horizontalRadius.
                    int index = k + horizontalRadius;
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(source, (long)sourcePos++));
                    bestA = alphas[bestAIndex];
                    newA = (next >> 24) & 0xFF;
                    alphas[index] = newA;
                    if (IsPreferred(newA, bestA, useMaximum))
                    {
                        bestA = newA;
                        bestAIndex = index;
                    }
                    bestR = reds[bestRIndex];
                    newR = next & 0xFF0000;
                    reds[index] = newR;
                    if (IsPreferred(newR, bestR, useMaximum))
                    {
                        bestR = newR;
                        bestRIndex = index;
                    }
                    bestG = greens[bestGIndex];
                    newG = next & 0xFF00;
                    greens[index] = newG;
                    if (IsPreferred(newG, bestG, useMaximum))
                    {
                        bestG = newG;
                        bestGIndex = index;
                    }
                    bestB = blues[bestBIndex];
                    newB = next & 0xFF;
                    blues[index] = newB;
                    if (IsPreferred(newB, bestB, useMaximum))
                    {
                        bestB = newB;
                        bestBIndex = index;
                    }
                    // After this loop the ring is full, with windowWidth values.
                    ColorConverter2.kdi(ref target, (long)targetPos++, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                }

                // Full window sliding over the row.
                for (int k = horizontalRadius + 1; k <= width - 1 - horizontalRadius; k++)
                {
                    // This reads column k + horizontalRadius into the slot that held column k -
                    // horizontalRadius - 1, the one leaving. The value is stored before the
                    // comparison so that a rescan sees the arriving value and not the departing
                    // one.
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(source, (long)sourcePos++));
                    newA = (next >> 24) & 0xFF;
                    newR = next & 0xFF0000;
                    newG = next & 0xFF00;
                    newB = next & 0xFF;
                    alphas[slot] = newA;
                    reds[slot] = newR;
                    greens[slot] = newG;
                    blues[slot] = newB;

                    // If the best was in another slot, it is still inside the window, so comparing
                    // it with the new value alone gives the new best.
                    if (bestAIndex != slot)
                    {
                        bestA = alphas[bestAIndex];
                        if (IsPreferred(newA, bestA, useMaximum))
                        {
                            bestA = newA;
                            bestAIndex = slot;
                        }
                    }
                    else
                    {
                        // The old best was just overwritten, so all windowWidth slots are
                        // rescanned, the new value included.
                        bestA = alphas[0];
                        bestAIndex = 0;
                        for (int j = 1; j < windowWidth; j++)
                        {
                            newA = alphas[j];
                            if (IsPreferred(newA, bestA, useMaximum))
                            {
                                bestA = newA;
                                bestAIndex = j;
                            }
                        }
                    }

                    if (bestRIndex != slot)
                    {
                        bestR = reds[bestRIndex];
                        if (IsPreferred(newR, bestR, useMaximum))
                        {
                            bestR = newR;
                            bestRIndex = slot;
                        }
                    }
                    else
                    {
                        bestR = reds[0];
                        bestRIndex = 0;
                        for (int j = 1; j < windowWidth; j++)
                        {
                            newR = reds[j];
                            if (IsPreferred(newR, bestR, useMaximum))
                            {
                                bestR = newR;
                                bestRIndex = j;
                            }
                        }
                    }

                    if (bestGIndex != slot)
                    {
                        bestG = greens[bestGIndex];
                        if (IsPreferred(newG, bestG, useMaximum))
                        {
                            bestG = newG;
                            bestGIndex = slot;
                        }
                    }
                    else
                    {
                        bestG = greens[0];
                        bestGIndex = 0;
                        for (int j = 1; j < windowWidth; j++)
                        {
                            newG = greens[j];
                            if (IsPreferred(newG, bestG, useMaximum))
                            {
                                bestG = newG;
                                bestGIndex = j;
                            }
                        }
                    }

                    if (bestBIndex != slot)
                    {
                        bestB = blues[bestBIndex];
                        if (IsPreferred(newB, bestB, useMaximum))
                        {
                            bestB = newB;
                            bestBIndex = slot;
                        }
                    }
                    else
                    {
                        bestB = blues[0];
                        bestBIndex = 0;
                        for (int j = 1; j < windowWidth; j++)
                        {
                            newB = blues[j];
                            if (IsPreferred(newB, bestB, useMaximum))
                            {
                                bestB = newB;
                                bestBIndex = j;
                            }
                        }
                    }

                    // Output column k is the best of columns k - horizontalRadius..k +
                    // horizontalRadius. slot then moves to the next oldest value. For width 10 and
                    // radius 2, k runs from 3 to 7, and k = 3 replaces column 0 with column 5.
                    ColorConverter2.kdi(ref target, (long)targetPos++, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                    slot = (slot + 1) % windowWidth;
                }

                // Window shrinking at the end of the row.
                int newest = slot == 0 ? windowWidth - 1 : slot - 1;
                // remaining is the number of values left in the window once the oldest drops out:
                // 2 * horizontalRadius at the first step, one fewer at each later step. newest
                // stays equal to (slot + remaining) mod windowWidth throughout.
                int remaining = windowWidth - 1;
                // In the last horizontalRadius columns nothing new is read and the window shrinks
                // from the left to k - horizontalRadius..width - 1. Continuing the example with
                // width 10 and radius 2, column 8 drops column 5 and column 9 drops column 6.
                for (int k = width - horizontalRadius; k < width; k++)
                {
                    // This is the slot just after the departing one, which is the oldest value
                    // still in the window.
                    int start = (slot + 1) % windowWidth;
                    // The seed is the newest value, and ScanRing covers the other remaining - 1.
                    // Each channel gets a fresh scanIndex because ScanRing advances it by
                    // reference. If the best is elsewhere, the stored best is still valid and
                    // needs no work.
                    if (bestAIndex == slot)
                    {
                        bestA = alphas[newest];
                        int scanIndex = start;
                        ScanRing(remaining, ref newA, ref alphas, ref scanIndex, ref bestA, ref bestAIndex, windowWidth);
                    }
                    if (bestRIndex == slot)
                    {
                        bestR = reds[newest];
                        int scanIndex = start;
                        ScanRing(remaining, ref newR, ref reds, ref scanIndex, ref bestR, ref bestRIndex, windowWidth);
                    }
                    if (bestGIndex == slot)
                    {
                        bestG = greens[newest];
                        int scanIndex = start;
                        ScanRing(remaining, ref newG, ref greens, ref scanIndex, ref bestG, ref bestGIndex, windowWidth);
                    }
                    if (bestBIndex == slot)
                    {
                        bestB = blues[newest];
                        int scanIndex = start;
                        ScanRing(remaining, ref newB, ref blues, ref scanIndex, ref bestB, ref bestBIndex, windowWidth);
                    }
                    ColorConverter2.kdi(ref target, (long)targetPos++, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                    // The departing slot moves forward even though nothing is written into the
                    // ring during this phase.
                    slot = (slot + 1) % windowWidth;
                    // Together with the advance of slot, this keeps newest at slot + remaining.
                    remaining--;
                }
            }
        }
        else
        {
            // The row is too short for a full ring window, so the whole-row buffering path is
            // used.
            FilterRowsDirect(source, target);
        }

        // The column pass runs on target in place, using the row-pass results. It follows the same
        // grow, slide and shrink scheme as the row pass, with windowHeight-long rings.
        if (height > 2 * verticalRadius)
        {
            // These rings are allocated once and reused for every column.
            int[] alphas = new int[windowHeight];
            int[] reds = new int[windowHeight];
            int[] greens = new int[windowHeight];
            int[] blues = new int[windowHeight];
            for (int column = 0; column < width; column++)
            {
                int targetPos = targetOffset + column;
                // readPos leads targetPos by verticalRadius rows. Row k is written only after rows
                // up to k + verticalRadius have been read into the ring, and the ring still holds
                // every row the remaining windows need, so overwriting target is harmless.
                int readPos = targetOffset + column;
                // slot has the same meaning as in the row pass: it is the ring index of the oldest
                // row.
                int slot = 0;
                int bestAIndex = 0;
                int bestRIndex = 0;
                int bestGIndex = 0;
                int bestBIndex = 0;
                int pixel = ColorConverter2.kdi(ColorConverter2.kdi(target, (long)readPos));
                readPos += targetStride;
                int bestA = (pixel >> 24) & 0xFF;
                int bestR = pixel & 0xFF0000;
                int bestG = pixel & 0xFF00;
                int bestB = pixel & 0xFF;
                alphas[0] = bestA;
                reds[0] = bestR;
                greens[0] = bestG;
                blues[0] = bestB;

                for (int k = 1; k <= verticalRadius; k++)
                {
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(target, (long)readPos));
                    readPos += targetStride;
                    newA = (next >> 24) & 0xFF;
                    newR = next & 0xFF0000;
                    newG = next & 0xFF00;
                    newB = next & 0xFF;
                    alphas[k] = newA;
                    reds[k] = newR;
                    greens[k] = newG;
                    blues[k] = newB;
                    if (IsPreferred(newA, bestA, useMaximum))
                    {
                        bestA = newA;
                        bestAIndex = k;
                    }
                    if (IsPreferred(newR, bestR, useMaximum))
                    {
                        bestR = newR;
                        bestRIndex = k;
                    }
                    if (IsPreferred(newG, bestG, useMaximum))
                    {
                        bestG = newG;
                        bestGIndex = k;
                    }
                    if (IsPreferred(newB, bestB, useMaximum))
                    {
                        bestB = newB;
                        bestBIndex = k;
                    }
                }

                // The masks keep the components within the range Color.FromArgb accepts, so this
                // check passes.
                if (bestA <= 255 && (bestR >> 16) <= 255 && (bestG >> 8) <= 255 && bestB <= 255)
                {
                    ColorConverter2.kdi(ref target, (long)targetPos, Color.FromArgb(bestA, bestR >> 16, bestG >> 8, bestB));
                }
                // Moving by the target width steps to the same column one row down.
                targetPos += target.Width;

                // Window still growing towards its full height.
                for (int k = 1; k <= verticalRadius; k++)
                {
                    // Index runs from verticalRadius + 1 to 2 * verticalRadius and fills the ring
                    // without overwriting anything. Output row k covers rows 0..k +
                    // verticalRadius.
                    int index = k + verticalRadius;
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(target, (long)readPos));
                    readPos += targetStride;
                    bestA = alphas[bestAIndex];
                    newA = (next >> 24) & 0xFF;
                    alphas[index] = newA;
                    if (IsPreferred(newA, bestA, useMaximum))
                    {
                        bestA = newA;
                        bestAIndex = index;
                    }
                    bestR = reds[bestRIndex];
                    newR = next & 0xFF0000;
                    reds[index] = newR;
                    if (IsPreferred(newR, bestR, useMaximum))
                    {
                        bestR = newR;
                        bestRIndex = index;
                    }
                    bestG = greens[bestGIndex];
                    newG = next & 0xFF00;
                    greens[index] = newG;
                    if (IsPreferred(newG, bestG, useMaximum))
                    {
                        bestG = newG;
                        bestGIndex = index;
                    }
                    bestB = blues[bestBIndex];
                    newB = next & 0xFF;
                    blues[index] = newB;
                    if (IsPreferred(newB, bestB, useMaximum))
                    {
                        bestB = newB;
                        bestBIndex = index;
                    }
                    ColorConverter2.kdi(ref target, (long)targetPos, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                    targetPos += targetStride;
                }

                // Full window sliding over the column.
                for (int k = verticalRadius + 1; k <= height - 1 - verticalRadius; k++)
                {
                    // This reads row k + verticalRadius into the slot of row k - verticalRadius -
                    // 1, the row leaving the window.
                    int next = ColorConverter2.kdi(ColorConverter2.kdi(target, (long)readPos));
                    readPos += targetStride;
                    newA = (next >> 24) & 0xFF;
                    newR = next & 0xFF0000;
                    newG = next & 0xFF00;
                    newB = next & 0xFF;
                    alphas[slot] = newA;
                    reds[slot] = newR;
                    greens[slot] = newG;
                    blues[slot] = newB;

                    if (bestAIndex != slot)
                    {
                        bestA = alphas[bestAIndex];
                        if (IsPreferred(newA, bestA, useMaximum))
                        {
                            bestA = newA;
                            bestAIndex = slot;
                        }
                    }
                    else
                    {
                        // 2 * verticalRadius is windowHeight - 1, so this rescan covers every slot
                        // of the ring, including the value just stored.
                        bestA = alphas[0];
                        bestAIndex = 0;
                        for (int j = 1; j <= 2 * verticalRadius; j++)
                        {
                            newA = alphas[j];
                            if (IsPreferred(newA, bestA, useMaximum))
                            {
                                bestA = newA;
                                bestAIndex = j;
                            }
                        }
                    }

                    if (bestRIndex != slot)
                    {
                        bestR = reds[bestRIndex];
                        if (IsPreferred(newR, bestR, useMaximum))
                        {
                            bestR = newR;
                            bestRIndex = slot;
                        }
                    }
                    else
                    {
                        bestR = reds[0];
                        bestRIndex = 0;
                        for (int j = 1; j <= 2 * verticalRadius; j++)
                        {
                            newR = reds[j];
                            if (IsPreferred(newR, bestR, useMaximum))
                            {
                                bestR = newR;
                                bestRIndex = j;
                            }
                        }
                    }

                    if (bestGIndex != slot)
                    {
                        bestG = greens[bestGIndex];
                        if (IsPreferred(newG, bestG, useMaximum))
                        {
                            bestG = newG;
                            bestGIndex = slot;
                        }
                    }
                    else
                    {
                        bestG = greens[0];
                        bestGIndex = 0;
                        for (int j = 1; j <= 2 * verticalRadius; j++)
                        {
                            newG = greens[j];
                            if (IsPreferred(newG, bestG, useMaximum))
                            {
                                bestG = newG;
                                bestGIndex = j;
                            }
                        }
                    }

                    if (bestBIndex != slot)
                    {
                        bestB = blues[bestBIndex];
                        if (IsPreferred(newB, bestB, useMaximum))
                        {
                            bestB = newB;
                            bestBIndex = slot;
                        }
                    }
                    else
                    {
                        bestB = blues[0];
                        bestBIndex = 0;
                        for (int j = 1; j <= 2 * verticalRadius; j++)
                        {
                            newB = blues[j];
                            if (IsPreferred(newB, bestB, useMaximum))
                            {
                                bestB = newB;
                                bestBIndex = j;
                            }
                        }
                    }

                    // Output row k is the best of rows k - verticalRadius..k + verticalRadius.
                    ColorConverter2.kdi(ref target, (long)targetPos, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                    targetPos += targetStride;
                    // The ring index wraps at windowHeight, matching the ring length.
                    slot = (slot + 1) % windowHeight;
                }

                // Window shrinking at the end of the column.
                int newest = slot == 0 ? 2 * verticalRadius : slot - 1;
                // As in the row pass, newest stays equal to (slot + remaining) mod windowHeight
                // while the window shrinks.
                int remaining = windowHeight - 1;
                // In the last verticalRadius rows nothing is read and the window loses its top row
                // at each step.
                for (int k = height - verticalRadius; k < height; k++)
                {
                    int start = (slot + 1) % windowHeight;
                    // A channel rescans only when its best is in the departing slot. The seed is
                    // the newest row, and ScanRing checks the other remaining - 1.
                    if (bestAIndex == slot)
                    {
                        bestA = alphas[newest];
                        int scanIndex = start;
                        ScanRing(remaining, ref newA, ref alphas, ref scanIndex, ref bestA, ref bestAIndex, windowHeight);
                    }
                    if (bestRIndex == slot)
                    {
                        bestR = reds[newest];
                        int scanIndex = start;
                        ScanRing(remaining, ref newR, ref reds, ref scanIndex, ref bestR, ref bestRIndex, windowHeight);
                    }
                    if (bestGIndex == slot)
                    {
                        bestG = greens[newest];
                        int scanIndex = start;
                        ScanRing(remaining, ref newG, ref greens, ref scanIndex, ref bestG, ref bestGIndex, windowHeight);
                    }
                    if (bestBIndex == slot)
                    {
                        bestB = blues[newest];
                        int scanIndex = start;
                        ScanRing(remaining, ref newB, ref blues, ref scanIndex, ref bestB, ref bestBIndex, windowHeight);
                    }
                    ColorConverter2.kdi(ref target, (long)targetPos, Color.FromArgb((int)(byte)bestA, (int)(byte)(bestR >> 16), (int)(byte)(bestG >> 8), (int)(byte)bestB));
                    targetPos += targetStride;
                    slot = (slot + 1) % windowHeight;
                    // With one fewer row left, newest still equals slot + remaining after slot
                    // advances.
                    remaining--;
                }
            }
        }
        else
        {
            // The column is too short for a full ring window, so the whole-column path finishes
            // the pass in place.
            FilterColumnsDirect(source, target);
        }

        // The same target instance that was passed in is returned, now holding both passes.
        return target;
    }
}
