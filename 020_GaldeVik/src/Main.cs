/*
 * Converts a rectangle of an image into a bit matrix. It samples horizontal scan lines, turns each
 * into alternating dark/light run lengths, removes thin runs and snaps the rest to whole module
 * counts. When the ᜅ check fails, it re-cuts the runs into eight-element groups between a start
 * and a stop group. Each accepted line becomes a row of 1s and 0s, and the rows fill a matrix as
 * wide as the longest row. The module width from ᜄ and the row pitch in ᜊ drive both the sampling
 * and the rounding.
 */
using System;
using System.Collections.Generic;

internal partial class spr៑
{
    /// <summary>
    /// Returns null for a non-positive height, a non-positive module width, or no usable rows.
    /// Otherwise it returns a matrix with one row per accepted scan line.
    /// </summary>
    private di ᜃ(sprᤠ A_0, System.Drawing.Point A_1, System.Drawing.Point A_2, System.Drawing.Point A_3)
    {
        System.Drawing.Point topLeft = A_1;
        // The rectangle takes its right edge from A_3.X and its bottom from A_2.Y, while A_1 alone
        // gives the top-left corner.
        System.Drawing.Point bottomRight = new System.Drawing.Point(A_3.X, A_2.Y);
        int height = bottomRight.Y - topLeft.Y;
        if (height <= 0)
        {
            return null;
        }
        float moduleWidth = ᜄ(A_0, A_1, A_2, A_3);
        if (moduleWidth <= 0f)
        {
            return null;
        }
        // Scanning starts and ends half a row pitch inside the rectangle, so each sample falls in
        // the middle of a row band rather than on its border.
        int startY = (int)(topLeft.Y + ᜊ / 2f);
        int endY = (int)(bottomRight.Y - ᜊ / 2f);
        int rowStep = (int)ᜊ;
        // This is the fractional part of the pitch; with ᜊ = 3.4, rowStep is 3 and fraction is
        // 0.4.
        float fraction = Math.Abs((int)ᜊ - ᜊ);
        float accumulated = 0f;
        int startX = topLeft.X;
        int endX = bottomRight.X;
        int threshold = A_0.ᜀ();
        ia rows = new ia();
        sprᤸ previousRuns = new sprᤸ();
        int y = startY;
        while (y <= endY)
        {
            bool dark = true;
            sprᤸ runs = new sprᤸ();
            // This catches up the fraction lost by the integer step. With fraction 0.4,
            // accumulated reaches 1.2 after three lines and the fourth starts one pixel lower.
            // With fraction 0.6, every line after the first gets the extra pixel.
            if ((fraction >= 0.5 && accumulated >= 0.5) || (fraction < 0.5 && accumulated >= 1f))
            {
                y++;
                accumulated = 0f;
            }
            int x = startX;
            while (x <= endX)
            {
                int pixel = A_0.ᜀ(x, y);
                // Each run's colour is implied by its position, because runs alternate. The first
                // pixel alone decides whether the first run is dark.
                if (runs.Count == 0)
                {
                    dark = pixel < threshold;
                    runs.Add(1);
                }
                else if (pixel < threshold == dark)
                {
                    runs.ᜂ(runs.Count - 1, runs.ᜀ(runs.Count - 1) + 1);
                }
                else
                {
                    runs.Add(1);
                    dark = !dark;
                }
                x++;
            }
            accumulated += fraction;
            int index = 0;
            while (index < runs.Count)
            {
                int run = runs.ᜀ(index);
                // Runs no wider than half a module are treated as noise. Only runs at least three
                // places from the end are examined after the first one.
                if (run <= moduleWidth / 2f)
                {
                    if (index == 0)
                    {
                        // A thin first run is folded into the run after it. Index is decremented
                        // so the merged element is re-checked.
                        runs.ᜂ(index + 1, runs.ᜀ(index + 1) + run);
                        runs.RemoveAt(index);
                        index--;
                    }
                    else if (index < runs.Count - 3)
                    {
                        int before = runs.ᜀ(index - 1);
                        int next = runs.ᜀ(index + 1);
                        int afterNext = runs.ᜀ(index + 2);
                        // If the next two runs are also thin, all three are merged into the
                        // current run.
                        if (next <= moduleWidth / 2f && afterNext <= moduleWidth / 2f)
                        {
                            runs.ᜂ(index, runs.ᜀ(index) + runs.ᜀ(index + 1));
                            runs.ᜂ(index, runs.ᜀ(index) + runs.ᜀ(index + 2));
                            runs.RemoveAt(index + 1);
                            runs.RemoveAt(index + 1);
                            index--;
                        }
                        else if (before > moduleWidth / 2f && next > moduleWidth / 2f)
                        {
                            runs.ᜂ(index - 1, runs.ᜀ(index - 1) + runs.ᜀ(index));
                            runs.ᜂ(index - 1, runs.ᜀ(index - 1) + runs.ᜀ(index + 1));
                            runs.RemoveAt(index);
                            runs.RemoveAt(index);
                            index -= 2;
                        }
                        else
                        {
                            runs.RemoveAt(index);
                            index--;
                        }
                    }
                }
                index++;
            }
            // When runs.ᜀ(previousRuns) is true, the line is not added. y is pulled back by half a
            // step, so with rowStep 4 the net advance is 2 instead of 4.
            if (runs.ᜀ(previousRuns))
            {
                y -= rowStep / 2;
            }
            else
            {
                // The cleaned pixel runs are kept before quantizing, for comparison with the next
                // scan line.
                previousRuns = new sprᤸ(runs.ᜂ());
                int roundedWidth = (int)Math.Round((double)moduleWidth);
                int i = 0;
                while (i < runs.Count)
                {
                    // A run shorter than one module still counts as one module.
                    if (runs.ᜀ(i) < moduleWidth)
                    {
                        runs.ᜂ(i, roundedWidth);
                    }
                    i++;
                }
                i = 0;
                while (i < runs.Count)
                {
                    // Each run is rounded to the nearest multiple of the module width. With
                    // moduleWidth 3.2 (rounded 3), a run of 8 leaves remainder 2 > 1.6 and becomes
                    // 9, while a run of 7 leaves 1 and becomes 6.
                    int remainder = runs.ᜀ(i) % roundedWidth;
                    if (remainder != 0)
                    {
                        if (remainder > moduleWidth / 2f)
                        {
                            runs.ᜂ(i, runs.ᜀ(i) - remainder + roundedWidth);
                        }
                        else
                        {
                            runs.ᜂ(i, runs.ᜀ(i) - remainder);
                        }
                    }
                    i++;
                }
                i = 0;
                while (i < runs.Count)
                {
                    // Runs are now expressed in modules, so the example runs become 3 and 2.
                    runs.ᜂ(i, runs.ᜀ(i) / roundedWidth);
                    i++;
                }
                // A result of (ᜅ - 35) that is a multiple of 17 keeps the quantized runs as they
                // are. Otherwise they are regrouped below.
                if ((runs.ᜅ() - 17 - 18) % 17 != 0)
                {
                    sprᤸ remaining = runs.ᜁ();
                    sprᤸ startPattern = null;
                    sprᤸ stopPattern = null;
                    ia codewords = new ia();
                    try
                    {
                        // The first eight positions form the start group and the last nine the
                        // stop group. The throw sends any failed ᜅ check, like any other exception
                        // here, to the catch.
                        startPattern = remaining.ᜁ(0, 7);
                        stopPattern = remaining.ᜁ(remaining.ᜄ() - 9, remaining.ᜄ() - 1);
                        if (startPattern.ᜅ() != 17 || stopPattern.ᜅ() != 18)
                        {
                            throw new Exception();
                        }
                        remaining = remaining.ᜁ(8, remaining.ᜄ() - 10);
                        while (remaining.ᜄ() > 0)
                        {
                            int total = 0;
                            int position = 0;
                            // A short tail is padded with 1s to eight elements, so every group
                            // reads eight values.
                            while (remaining.ᜄ() > 0 && remaining.ᜄ() < 8)
                            {
                                remaining.Add(1);
                            }
                            while (position < 8)
                            {
                                total += remaining.ᜀ(position);
                                position++;
                            }
                            sprᤸ codeword = remaining.ᜁ(0, position - 1);
                            // A group whose ᜅ is not 17 is adjusted. First it borrows the next
                            // element or drops its last one, depending on whether the raw total is
                            // at most 17. Then it decrements the first element above 1 until ᜅ is
                            // no longer above 17, and grows the first element until ᜅ reaches 17.
                            if (codeword.ᜅ() != 17)
                            {
                                if (codeword.Count % 2 == 1)
                                {
                                    if (total <= 17)
                                    {
                                        codeword.Add(remaining.ᜀ(position));
                                        position++;
                                    }
                                    else
                                    {
                                        codeword.RemoveAt(codeword.ᜄ() - 1);
                                        position--;
                                    }
                                }
                                while (codeword.ᜅ() > 17)
                                {
                                    int w = 0;
                                    while (w < codeword.ᜄ())
                                    {
                                        if (codeword.ᜀ(w) > 1)
                                        {
                                            codeword.ᜂ(w, codeword.ᜀ(w) - 1);
                                            break;
                                        }
                                        w++;
                                    }
                                }
                                while (codeword.ᜅ() < 17)
                                {
                                    codeword.ᜂ(0, codeword.ᜀ(0) + 1);
                                }
                            }
                            sprᤸ copy = new sprᤸ();
                            copy.AddRange(codeword);
                            codewords.Add(copy);
                            // The consumed elements are removed. Reaching or passing the end
                            // empties the list and ends the loop.
                            if (position >= remaining.ᜄ())
                            {
                                remaining.Clear();
                            }
                            else
                            {
                                remaining = remaining.ᜁ(position, remaining.ᜄ() - 1);
                            }
                        }
                    }
                    catch
                    {
                        // On any failure the regrouping is abandoned and runs keep their quantized
                        // values.
                        codewords.Clear();
                    }
                    if (codewords.Count > 0 && startPattern != null && stopPattern != null)
                    {
                        runs.Clear();
                        runs.AddRange(startPattern);
                        foreach (sprᤸ codeword in codewords)
                        {
                            runs.AddRange(codeword);
                        }
                        runs.AddRange(stopPattern);
                    }
                }
                // Expansion always writes the first run as 1s and then alternates, whatever colour
                // the first pixel had.
                bool bit = true;
                sprᤸ row = new sprᤸ();
                int r = 0;
                while (r < runs.Count)
                {
                    int j = 0;
                    while (j < runs.ᜀ(r))
                    {
                        row.Add(bit ? 1 : 0);
                        j++;
                    }
                    bit = !bit;
                    r++;
                }
                rows.Add(row);
            }
            y += rowStep;
        }
        // maxWidth stays at int.MinValue when no row was collected, and the check below then
        // returns null.
        int maxWidth = int.MinValue;
        int k = 0;
        while (k < rows.Count)
        {
            if (maxWidth < rows.ᜀ(k).ᜄ())
            {
                maxWidth = rows.ᜀ(k).ᜄ();
            }
            k++;
        }
        if (maxWidth <= 0 || rows.Count <= 0)
        {
            return null;
        }
        di matrix = new di(maxWidth, rows.Count);
        int rowIndex = 0;
        while (rowIndex < rows.Count)
        {
            int column = 0;
            while (column < rows.ᜀ(rowIndex).ᜄ())
            {
                // Only cells holding 1 are passed to matrix.ᜀ. Rows shorter than maxWidth leave
                // their trailing cells untouched.
                if (rows.ᜀ(rowIndex).ᜀ(column) == 1)
                {
                    matrix.ᜀ(rowIndex, column);
                }
                column++;
            }
            rowIndex++;
        }
        return matrix;
    }
}
