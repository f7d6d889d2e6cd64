/*
 * Turns a barcode region of an image into a di of module bits by sampling it one pixel row at a
 * time. Each sampled row is split into alternating runs of like pixels, and groups of runs are
 * scaled from pixels to whole modules by dividing by this.ᜉ. Each row is then rebuilt between
 * fixed start and stop patterns. Row spacing comes from this.ᜊ, and its fractional part is carried
 * from row to row. Finished rows are trimmed, checked for similar widths and written into the
 * matrix.
 */
using System;
using System.Collections.Generic;

internal partial class spr៑
{
    /// <summary>
    /// Returns null when this.ᜂ() is not positive, the region has no height, this.ᜉ is not
    /// positive, or row widths disagree; with binarize set it tries another image first and falls
    /// back to the original on any failure.
    /// </summary>
    private di ᜀ(sprᤠ image, System.Drawing.Point topLeft, System.Drawing.Point bottomLeft, System.Drawing.Point topRight, bool binarize)
    {
        sprᡇ binary = null;
        if (binarize)
        {
            try
            {
                // An image narrower than 35 or shorter than 3 pixels, a non-positive this.ᜂ()
                // afterwards, or any other exception lands in the catch, which drops the binary
                // image.
                binary = this.ᜃ(image);
                if ((binary.ᜂ() < 35) || (binary.ᜁ() < 3))
                {
                    throw new Exception();
                }
                this.ᜀ(this.ᜀ(binary));
                if (this.ᜂ() <= 0)
                {
                    throw new Exception();
                }
            }
            catch
            {
                binary = null;
            }
        }
        bool useBinary = binary != null;
        if (this.ᜂ() <= 0)
        {
            return null;
        }
        System.Drawing.Point start = topLeft;
        // The end corner takes its X from topRight and its Y from bottomLeft, so the region is
        // handled as an axis-aligned rectangle; on the binary path it is replaced by the whole
        // image.
        System.Drawing.Point end = new System.Drawing.Point(topRight.X, bottomLeft.Y);
        if (end.Y - start.Y <= 0)
        {
            return null;
        }
        float moduleWidth = this.ᜉ;
        if (moduleWidth <= 0f)
        {
            return null;
        }
        if (useBinary)
        {
            start = new System.Drawing.Point(0, 0);
            end = new System.Drawing.Point(binary.ᜂ() - 1, binary.ᜁ() - 1);
        }
        // The first scan goes half a step into the region; with this.ᜊ at 6.5 and start.Y at 10, y
        // starts at 13, steps 6 pixels, and carries 0.5 per row.
        int y = (int)(start.Y + (this.ᜊ / 2f));
        int bottom = end.Y;
        int rowStep = (int)this.ᜊ;
        float fraction = 0f;
        float rowRemainder = Math.Abs(((int)this.ᜊ) - this.ᜊ);
        float drift = 0f;
        int left = start.X;
        int right = end.X;
        ia rows = new ia();
        sprᤸ previousRuns = new sprᤸ();
        while (y <= bottom)
        {
            bool dark = true;
            sprᤸ runs = new sprᤸ();
            // Once the carried fractions pass one pixel, y moves down one more pixel to catch up.
            if (drift > 1f)
            {
                y++;
                drift--;
            }
            if (y > bottom)
            {
                break;
            }
            int threshold = useBinary ? 1 : image.ᜀ();
            for (int x = left; x <= right; x++)
            {
                int value = useBinary ? binary.ᜀ(x, y) : image.ᜀ(x, y);
                bool isDark = value < threshold;
                // The first pixel opens run 0 whatever its shade, and each change of shade opens a
                // new run.
                if (runs.Count == 0)
                {
                    dark = isDark;
                    runs.Add(1);
                }
                else if (isDark == dark)
                {
                    runs.ᜂ(runs.Count - 1, runs.ᜀ(runs.Count - 1) + 1);
                }
                else
                {
                    runs.Add(1);
                    dark = !dark;
                }
            }
            drift += rowRemainder;
            // With modules wider than two pixels, a one-pixel run counts as noise: at either end
            // it is added to its neighbour; in the middle it is joined with both neighbours, so 5,
            // 1, 4 becomes 10 and shades still alternate.
            if (this.ᜉ > 2f)
            {
                for (int index = 0; index < runs.Count; index++)
                {
                    int run = runs.ᜀ(index);
                    if (run > 1)
                    {
                        continue;
                    }
                    if (index == 0)
                    {
                        runs.ᜂ(index + 1, runs.ᜀ(index + 1) + run);
                        runs.RemoveAt(index);
                        index--;
                    }
                    else if (index == runs.Count - 1)
                    {
                        runs.ᜂ(index - 1, runs.ᜀ(index - 1) + run);
                        runs.RemoveAt(index);
                        index--;
                    }
                    else
                    {
                        runs.ᜂ(index - 1, runs.ᜀ(index - 1) + (runs.ᜀ(index) + runs.ᜀ(index + 1)));
                        runs.RemoveAt(index);
                        runs.RemoveAt(index);
                        index--;
                    }
                }
            }
            // When runs.ᜀ(previousRuns) holds, no row is kept and y steps back half a step before
            // the full step below, so with a step of 7 the next scan is 4 pixels on.
            if (runs.ᜀ(previousRuns))
            {
                y -= rowStep / 2;
                fraction += rowRemainder;
                if ((rowRemainder > 0f) && ((int)Math.Round((double)fraction) == 1))
                {
                    y++;
                    fraction = 1f - fraction;
                }
            }
            else
            {
                previousRuns = new sprᤸ(runs.ᜂ());
                sprᤸ codewordRuns = runs.ᜁ();
                sprᤸ startPattern = new sprᤸ(new int[] { 8, 1, 1, 1, 1, 1, 1, 3 });
                sprᤸ stopPattern = new sprᤸ(new int[] { 7, 1, 1, 3, 1, 1, 1, 2, 1 });
                ia codewords = new ia();
                codewordRuns = codewordRuns.ᜁ(8, codewordRuns.ᜄ() - 10);
                while (codewordRuns.ᜄ() > 0)
                {
                    sprᤸ group = codewordRuns.ᜁ(0, 7);
                    // A null group ends this row: clearing the runs exits the loop, keeping only
                    // groups already scaled.
                    if (group == null)
                    {
                        codewordRuns.Clear();
                        continue;
                    }
                    sprᜳ widths = new sprᜳ();
                    foreach (int length in group)
                    {
                        widths.Add(length);
                    }
                    for (int index = 0; index < widths.Count; index++)
                    {
                        // Each run is scaled to modules and the rounding error is carried into the
                        // next run in pixels, so errors do not pile up; with a divisor of 2.5,
                        // width 6 gives 2.4, the 0.4 moves on as 1 pixel, 4 becomes 5, and the
                        // result is 2 and 2.
                        float scaled = widths.ᜀ(index) / this.ᜉ;
                        int whole = (int)scaled;
                        float rest = scaled - whole;
                        if (Math.Abs(rest - 0f) <= 0.01)
                        {
                            widths.ᜀ(index, whole);
                        }
                        else if (index < widths.Count - 1)
                        {
                            if (rest < 0.5)
                            {
                                widths.ᜀ(index, whole > 0 ? whole : 1);
                                widths.ᜀ(index + 1, widths.ᜀ(index + 1) + rest * this.ᜉ);
                            }
                            else
                            {
                                widths.ᜀ(index, whole + 1);
                                widths.ᜀ(index + 1, widths.ᜀ(index + 1) - (1f - rest) * this.ᜉ);
                            }
                        }
                        else
                        {
                            // The last width has no neighbour to carry into, so it takes up the
                            // difference: lowered (not below 1) while widths.ᜅ() exceeds 17,
                            // raised while it is under 17.
                            widths.ᜀ(index, whole > 0 ? whole : 1);
                            while ((widths.ᜅ() > 17f) && (widths.ᜀ(widths.Count - 1) > 1f))
                            {
                                widths.ᜀ(widths.Count - 1, widths.ᜀ(widths.Count - 1) - 1f);
                            }
                            while (widths.ᜅ() < 17f)
                            {
                                widths.ᜀ(widths.Count - 1, widths.ᜀ(widths.Count - 1) + 1f);
                            }
                        }
                    }
                    sprᤸ moduleRuns = new sprᤸ();
                    foreach (float width in widths)
                    {
                        moduleRuns.Add((int)width);
                    }
                    codewords.Add(moduleRuns);
                    codewordRuns.RemoveRange(0, 8);
                }
                runs.Clear();
                // Start and stop come from the fixed patterns, not from the scanned pixels.
                runs.AddRange(startPattern.ᜂ());
                foreach (sprᤸ codeword in codewords)
                {
                    runs.AddRange(codeword.ᜂ());
                }
                runs.AddRange(stopPattern.ᜂ());
                sprᤸ modules = new sprᤸ();
                for (int index = 0; index < runs.Count; index++)
                {
                    // Even-indexed runs become 1, so every row opens with the 8 one-modules of
                    // startPattern.
                    int bit = (index % 2 == 0) ? 1 : 0;
                    for (int count = 0; count < runs.ᜀ(index); count++)
                    {
                        modules.Add(bit);
                    }
                }
                rows.Add(modules);
            }
            y += rowStep;
        }
        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            // 17 and 18 are the module totals of startPattern and stopPattern. If the rest is 1 to
            // 7 modules past a multiple of 17, trailing modules are dropped: 107 leaves 72, 72 %
            // 17 is 4, so 4 go. A remainder of 8 or more is kept.
            int extra = rows.ᜀ(rowIndex).Count - 17 - 18;
            if (extra % 17 != 0)
            {
                while ((rows.ᜀ(rowIndex).Count - 17 - 18) % 17 != 0 && (rows.ᜀ(rowIndex).Count - 17 - 18) % 17 < 8)
                {
                    rows.ᜀ(rowIndex).RemoveAt(rows.ᜀ(rowIndex).Count - 1);
                }
            }
        }
        int minWidth = int.MaxValue;
        int maxWidth = int.MinValue;
        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            if (maxWidth < rows.ᜀ(rowIndex).ᜄ())
            {
                maxWidth = rows.ᜀ(rowIndex).ᜄ();
            }
            if (minWidth > rows.ᜀ(rowIndex).ᜄ())
            {
                minWidth = rows.ᜀ(rowIndex).ᜄ();
            }
        }
        // With no rows the ratio is negative and the next check returns null; a zero minWidth with
        // a positive maxWidth gives infinity and returns null here.
        if (((float)maxWidth / minWidth) > 1.5f)
        {
            return null;
        }
        if (maxWidth <= 0)
        {
            return null;
        }
        if (rows.Count > 0)
        {
            // matrix.ᜀ(rowIndex, column) is called only for 1 modules; columns past a shorter
            // row's end are left untouched.
            di matrix = new di(maxWidth, rows.Count);
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                for (int column = 0; column < rows.ᜀ(rowIndex).ᜄ() && column < maxWidth; column++)
                {
                    if (rows.ᜀ(rowIndex).ᜀ(column) == 1)
                    {
                        matrix.ᜀ(rowIndex, column);
                    }
                }
            }
            return matrix;
        }
        return null;
    }
}
