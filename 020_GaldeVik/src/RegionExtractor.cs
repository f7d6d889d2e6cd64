/*
 * Converts a bounded barcode region of an image into a grid of bits, with one grid row for each
 * sampled scan row. Segment derives a row height from the region and its segment list, then
 * estimates a module width from the pixel runs of the region's rows. Only if both estimates are
 * positive does it binarise the region into a BitMatrix and pass it to BuildGrid. BuildGrid
 * samples one row per row band, merges thin runs, and fits the runs into per-segment patterns of
 * 10 or 17 modules before expanding them into bit paths. The moduleWidth and rowHeight fields
 * carry Segment's estimates into BuildGrid, so BuildGrid must run after Segment has set them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Scans barcode
/// </summary>
internal class RegionExtractor
{
    private readonly BoundedRegion region;
    /// <summary>
    /// Both estimates start at -1, and Segment overwrites them before it calls BuildGrid, which
    /// reads them directly for row stepping and module rounding.
    /// </summary>
    private float moduleWidth = -1f;
    private float rowHeight = -1f;

    internal RegionExtractor(BoundedRegion region)
    {
        this.region = region;
    }

    internal BitGrid Segment(sprᤠ image)
    {
        Rectangle bounds = this.region.Bounds;
        int rowCount = sprᤧ.ᜀ(this.region.Bounds, image);
        int segmentCount = 0;
        // Counts the region's segments equal to BarcodeSegment.ᜁ; that count and the first row
        // count go to sprᤧ.ᜀ.
        foreach (BarcodeSegment segment in this.region.Segments)
        {
            if (segment == BarcodeSegment.ᜁ)
            {
                segmentCount++;
            }
        }
        int adjustedCount = sprᤧ.ᜀ(rowCount, segmentCount);
        // The adjusted count replaces the first one only when it is positive, so a zero or
        // negative result keeps the original row count.
        if (adjustedCount > 0)
        {
            rowCount = adjustedCount;
        }
        // Example: a 50-pixel-high region with 4 rows gives rowHeight 12.5, which BuildGrid later
        // splits into a whole step of 12 and a fraction of 0.5.
        this.rowHeight = (float)bounds.Height / (float)rowCount;
        if (this.rowHeight <= 0f)
        {
            return null;
        }
        int width = bounds.Width;
        int height = bounds.Height;
        int left = bounds.Left;
        int right = bounds.Right;
        int top = bounds.Y;
        int bottom = bounds.Y + height;
        sprᜳ widths = new sprᜳ();
        for (int y = top; y < bottom; y++)
        {
            RegionTracer tracer = new RegionTracer(left, y, left + width, y, image, (ScanOptions2)null);
            int start = tracer.ᜃ();
            sprᤸ runs = tracer.ComputeRow(start);
            // Only rows that reach 14 runs contribute a width estimate, so rows that cross too few
            // bars are ignored.
            if (runs.ᜄ() >= 14)
            {
                sprᤸ head = runs.ᜁ(0, 5);
                sprᤸ tail = runs.ᜁ(6, 13);
                // Dividing by 10 and 17 matches the module totals that BuildGrid uses for the two
                // segment kinds, and the two per-module estimates are averaged.
                float estimate = (head.ᜅ() / 10f + tail.ᜅ() / 17f) / 2f;
                widths.Add(estimate);
            }
        }
        this.moduleWidth = widths.ᜅ() / widths.Count;
        // The negated comparison also rejects NaN, not just zero and negative widths.
        if (!(this.moduleWidth > 0f))
        {
            return null;
        }
        BitMatrix matrix = new BitMatrix(width, height);
        for (int x = left; x < right; x++)
        {
            for (int y = top; y < bottom; y++)
            {
                // Pixels whose value exceeds 128 are stored as 0 and all others as 1, using
                // coordinates relative to the region's top-left corner.
                matrix.ᜀ(x - left, y - top, (byte)((image.ᜀ(x, y) > 128) ? 0 : 1));
            }
        }
        return this.BuildGrid(this.region, matrix);
    }

    private BitGrid BuildGrid(BoundedRegion area, BitMatrix matrix)
    {
        Point topLeft = new Point(0, 0);
        Point bottomRight = new Point(matrix.Rows() - 1, matrix.Columns() - 1);
        // Sampling starts half a row band down, so each sample falls near the middle of a band;
        // with rowHeight 12.5 that is row 6, with a step of 12 and a fraction of 0.5.
        int startRow = (int)(topLeft.Y + this.rowHeight / 2f);
        int lastRow = bottomRight.Y;
        int step = (int)this.rowHeight;
        float drift = 0f;
        float fraction = Math.Abs((int)this.rowHeight - this.rowHeight);
        float carry = 0f;
        int firstColumn = topLeft.X;
        int lastColumn = bottomRight.X;
        PathList paths = new PathList();
        sprᤸ previous = new sprᤸ();
        int row = startRow;
        while (row <= lastRow)
        {
            bool dark = true;
            sprᤸ runs = new sprᤸ();
            // The fraction accumulates once per sampled row, and whenever it exceeds 1 the row
            // moves down one extra pixel. With a fraction of 0.5 this happens on every third row,
            // which keeps sampling aligned with the true band height.
            if (carry > 1f)
            {
                row++;
                carry--;
            }
            if (row > lastRow)
            {
                break;
            }
            // Builds alternating run lengths across the row: the first pixel fixes the starting
            // colour, and each colour change opens a new run.
            for (int x = firstColumn; x <= lastColumn; x++)
            {
                int value = matrix.ᜀ(x, row);
                if (runs.Count == 0)
                {
                    dark = value < 1;
                    runs.Add(1);
                }
                else if (value < 1 == dark)
                {
                    runs.ᜂ(runs.Count - 1, runs.ᜀ(runs.Count - 1) + 1);
                }
                else
                {
                    runs.Add(1);
                    dark = !dark;
                }
            }
            carry += fraction;
            // Runs of a single pixel are only merged when a module is wider than 2 pixels, because
            // at smaller widths a one-pixel run can be a real module.
            if (this.moduleWidth > 2f)
            {
                for (int i = 0; i < runs.Count; i++)
                {
                    int run = runs.ᜀ(i);
                    if (run > 1)
                    {
                        continue;
                    }
                    // A one-pixel leading run with value 0 in column 0 is folded into the
                    // following run.
                    if (i == 0 && matrix.ᜀ(i, row) == 0)
                    {
                        runs.ᜂ(i + 1, runs.ᜀ(i + 1) + run);
                        runs.RemoveAt(i);
                        i--;
                    }
                    else if (i == runs.Count - 1 && matrix.ᜀ(lastColumn, row) == 1)
                    {
                        runs.ᜂ(i - 1, runs.ᜀ(i - 1) + run);
                        runs.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        // For an inner run, the run is removed only when IsThinLine accepts the
                        // pixel at its column. In that case the run and its successor are both
                        // added to the preceding run, which drops two entries and keeps the
                        // colours alternating.
                        int x = (i == 0) ? firstColumn : (runs.ᜀ(0, i) - 1 + firstColumn);
                        if (IsThinLine(new Point(x, row), matrix))
                        {
                            runs.ᜂ(i - 1, runs.ᜀ(i - 1) + (runs.ᜀ(i) + runs.ᜀ(i + 1)));
                            runs.RemoveAt(i);
                            runs.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
            // When the check against the previous accepted row succeeds, this row is discarded.
            // The row moves back by half a step, and drift occasionally adds one pixel so that the
            // fractional height is not lost.
            if (runs.ᜀ(previous))
            {
                row -= step / 2;
                drift += fraction;
                if (fraction > 0f && (int)Math.Round((double)drift) == 1)
                {
                    row++;
                    drift = 1f - drift;
                }
            }
            else
            {
                previous = new sprᤸ(runs.ᜂ());
                sprᤸ remaining = runs.ᜁ();
                PathList characters = new PathList();
                while (remaining.ᜄ() > 0)
                {
                    // Slicing stops when remaining.ᜄ() is at most 3 or every segment of the region
                    // already has a pattern. Patterns are assigned to segments in order.
                    if (remaining.ᜄ() <= 3 || characters.Count == area.Segments.Length)
                    {
                        break;
                    }
                    // Default segments take 6 runs totalling 10 modules; all other segments take 8
                    // runs totalling 17 modules.
                    int runCount = (area.Segments[characters.Count] == default(BarcodeSegment)) ? 6 : 8;
                    int moduleCount = (area.Segments[characters.Count] == default(BarcodeSegment)) ? 10 : 17;
                    sprᤸ slice = remaining.ᜁ(0, runCount - 1);
                    if (slice == null)
                    {
                        remaining.Clear();
                        continue;
                    }
                    sprᜳ modules = new sprᜳ();
                    foreach (int value in slice)
                    {
                        modules.Add((float)value);
                    }
                    // Each run is divided by moduleWidth, and any leftover fraction is handed on
                    // to the next entry. Example with moduleWidth 3: a 7-pixel run gives a ratio
                    // of 2.333, so it becomes 2 and 0.333 is added to the next entry. An 8-pixel
                    // run gives 2.667, whose fraction is at least 0.4, so it rounds straight up to
                    // 3.
                    for (int i = 0; i < modules.Count; i++)
                    {
                        float ratio = modules.ᜀ(i) / this.moduleWidth;
                        int units = (int)ratio;
                        float remainder = (units == 0) ? (1f - ratio) : (ratio - units);
                        float fractionPart = ratio - (int)ratio;
                        if (fractionPart >= 0.4)
                        {
                            units++;
                            remainder = 0f;
                        }
                        if (Math.Abs(remainder - 0f) <= 0.01)
                        {
                            modules.ᜀ(i, (float)units);
                        }
                        else if (i < modules.Count - 1)
                        {
                            if (remainder < 0.5)
                            {
                                modules.ᜀ(i, (float)((units > 0) ? units : 1));
                                modules.ᜀ(i + 1, modules.ᜀ(i + 1) + remainder);
                            }
                            else
                            {
                                modules.ᜀ(i, (float)(units + 1));
                                modules.ᜀ(i + 1, modules.ᜀ(i + 1) - (1f - remainder));
                            }
                        }
                        else
                        {
                            modules.ᜀ(i, (float)((units > 0) ? units : 1));
                            while (modules.ᜅ() > moduleCount)
                            {
                                modules.ᜀ(modules.Count - 1, modules.ᜀ(modules.Count - 1) - 1f);
                            }
                            while (modules.ᜅ() < moduleCount)
                            {
                                modules.ᜀ(modules.Count - 1, modules.ᜀ(modules.Count - 1) + 1f);
                            }
                        }
                    }
                    sprᤸ pattern = new sprᤸ();
                    foreach (float value in modules)
                    {
                        pattern.Add((int)value);
                    }
                    // After truncation to integers the total can drift again. These loops add to
                    // the first entry equal to pattern.ᜃ(), or subtract from the first entry equal
                    // to pattern.ᜀ() that exceeds 1, until the total matches.
                    int total = pattern.ᜅ();
                    while (total < moduleCount)
                    {
                        int smallest = pattern.ᜃ();
                        for (int i = 0; i < pattern.ᜄ(); i++)
                        {
                            if (pattern.ᜀ(i) == smallest)
                            {
                                pattern.ᜂ(i, pattern.ᜀ(i) + 1);
                                break;
                            }
                        }
                        total = pattern.ᜅ();
                    }
                    total = pattern.ᜅ();
                    while (total > moduleCount)
                    {
                        int largest = pattern.ᜀ();
                        for (int i = 0; i < pattern.ᜄ(); i++)
                        {
                            if (pattern.ᜀ(i) == largest && largest > 1)
                            {
                                pattern.ᜂ(i, pattern.ᜀ(i) - 1);
                                break;
                            }
                        }
                        total = pattern.ᜅ();
                    }
                    characters.Add(pattern);
                    remaining.RemoveRange(0, runCount);
                }
                runs.Clear();
                foreach (sprᤸ character in characters)
                {
                    runs.AddRange(character.ᜂ());
                }
                sprᤸ path = new sprᤸ();
                // Even-indexed runs expand to 1s and odd-indexed runs to 0s, one value per module,
                // so each path is a row of module bits.
                for (int i = 0; i < runs.Count; i++)
                {
                    int color = (i % 2 == 0) ? 1 : 0;
                    for (int k = 0; k < runs.ᜀ(i); k++)
                    {
                        path.Add(color);
                    }
                }
                paths.Add(path);
            }
            row += step;
        }
        int shortest = int.MaxValue;
        int longest = int.MinValue;
        for (int i = 0; i < paths.Count; i++)
        {
            if (longest < paths.ᜀ(i).ᜄ())
            {
                longest = paths.ᜀ(i).ᜄ();
            }
            if (shortest > paths.ᜀ(i).ᜄ())
            {
                shortest = paths.ᜀ(i).ᜄ();
            }
        }
        // If path lengths differ by more than a factor of 1.5, the rows are too inconsistent to
        // form a grid, and null is returned.
        if ((float)longest / (float)shortest > 1.5f)
        {
            return null;
        }
        // With no paths, longest stays at int.MinValue, so this check returns null even though the
        // ratio test above passed.
        if (longest <= 0 || paths.Count <= 0)
        {
            return null;
        }
        // The grid is longest bits wide and has one row per path. Shorter paths leave their
        // trailing bits unset.
        BitGrid grid = new BitGrid(longest, paths.Count);
        for (int i = 0; i < paths.Count; i++)
        {
            for (int j = 0; j < paths.ᜀ(i).ᜄ() && j < longest; j++)
            {
                if (paths.ᜀ(i).ᜀ(j) == 1)
                {
                    grid.SetBit(i, j);
                }
            }
        }
        return grid;
    }

    /// <summary>
    /// Returns true only when the pixel differs from the one above it and the pixels above and
    /// below match. Rows at the top or bottom edge treat the missing neighbour as true.
    /// </summary>
    private static bool IsThinLine(Point point, BitMatrix matrix)
    {
        bool current = matrix.ᜀ(point.X, point.Y) < 128;
        bool above = true;
        if (point.Y > 0)
        {
            above = matrix.ᜀ(point.X, point.Y - 1) < 128;
        }
        bool below = true;
        if (point.Y < matrix.Columns() - 1)
        {
            below = matrix.ᜀ(point.X, point.Y + 1) < 128;
        }
        if (current == above)
        {
            return false;
        }
        return above == below;
    }
}
