using System;
using System.Drawing;

/// <summary>
/// Estimates row counts and module sizes of a barcode region from its thresholded pixels.
/// </summary>
internal partial class spr៑
{
    private int ᜆ(sprᤠ image, Point topLeft, Point bottomLeft, Point topRight)
    {
        Point origin = topLeft;
        Point corner = new Point(topRight.X, bottomLeft.Y);
        int height = corner.Y - origin.Y;
        if (height <= 0)
        {
            return -1;
        }

        int threshold = image.ᜀ();
        sprᡇ bits = new sprᡇ(corner.X - origin.X, corner.Y - origin.Y);
        for (int x = 0; x < bits.ᜂ(); x++)
        {
            for (int y = 0; y < bits.ᜁ(); y++)
            {
                bits.ᜀ(x, y, (byte)(image.ᜀ(origin.X + x, origin.Y + y) < threshold ? 1 : 0));
            }
        }

        ia rows = new ia();
        for (int y = 0; y < bits.ᜁ(); y++)
        {
            sprᤸ row = new sprᤸ();
            rows.Add(row);
            for (int x = 0; x < bits.ᜂ(); x++)
            {
                row.Add((int)bits.ᜀ(x, y));
            }
        }

        sprᤸ rowDifferences = new sprᤸ();
        for (int i = 1; i < rows.Count; i++)
        {
            sprᤸ previous = rows.ᜀ(i - 1);
            sprᤸ current = rows.ᜀ(i);
            int common = Math.Min(current.Count, previous.Count);
            int difference = Math.Abs(current.Count - previous.Count);
            for (int j = 0; j < common; j++)
            {
                difference += Math.Abs(current.ᜀ(j) - previous.ᜀ(j));
            }
            rowDifferences.Add(difference);
        }

        int count = 0;
        sprᜳ ratios = new sprᜳ();
        for (int i = 1; i < rowDifferences.Count; i++)
        {
            // Consecutive differences are compared as ratios; any ratio at or below 1 is clamped
            // to 1 so only rises count. A zero previous difference yields infinity or NaN, and NaN
            // fails the later greater-than-5 test.
            float ratio = (float)rowDifferences.ᜀ(i) / (float)rowDifferences.ᜀ(i - 1);
            if (ratio <= 1f)
            {
                ratio = 1f;
            }
            ratios.Add(ratio);
        }

        // Leading differences of exactly 1 are zeroed, but the last entry is always kept.
        for (int i = 0; i < rowDifferences.Count - 1 && rowDifferences.ᜀ(i) == 1; i++)
        {
            rowDifferences.ᜂ(i, 0);
        }

        for (int k = 0; k < ratios.Count; k++)
        {
            if (ratios.ᜀ(k) > 1f && k < ratios.Count - 1 && ratios.ᜀ(k + 1) > 1f)
            {
                // Runs of rising ratios are folded into one product, so a gradual jump over
                // several rows counts once. For example 2.5 then 3 becomes 7.5, which passes the
                // greater-than-5 test.
                ratios.ᜀ(k, ratios.ᜀ(k) * ratios.ᜀ(k + 1));
                ratios.RemoveAt(k + 1);
                k--;
            }
        }

        foreach (float ratio in ratios)
        {
            if (ratio > 5f)
            {
                count++;
            }
        }

        // N boundaries separate N + 1 rows, so the count starts one above the boundary total.
        count++;
        int lastEdge = -1;
        // If the region ends with change after a quiet stretch, more than two entries past the
        // last falling edge are taken as partial content, and one row is dropped.
        if (rowDifferences.ᜀ(rowDifferences.Count - 1) > 0)
        {
            for (int i = rowDifferences.Count - 2; i >= 0; i--)
            {
                if (rowDifferences.ᜀ(i) != 0 && rowDifferences.ᜀ(i + 1) == 0)
                {
                    lastEdge = i;
                    break;
                }
            }
            if (lastEdge >= 0 && rowDifferences.Count - 1 > lastEdge + 2)
            {
                count--;
            }
        }

        // Row height is derived from the final count; for example a height of 120 with 6 rows
        // stores 20.
        ᜊ = (float)height / (float)count;
        return count;
    }

    private int ᜅ(sprᤠ image, Point topLeft, Point bottomLeft, Point topRight)
    {
        Point origin = topLeft;
        Point corner = new Point(topRight.X, bottomLeft.Y);
        int height = corner.Y - origin.Y;
        if (height <= 0)
        {
            return -1;
        }

        int threshold = image.ᜀ();
        sprᡇ bits = new sprᡇ(corner.X - origin.X, corner.Y - origin.Y);
        for (int x = 0; x < bits.ᜂ(); x++)
        {
            for (int y = 0; y < bits.ᜁ(); y++)
            {
                bits.ᜀ(x, y, (byte)(image.ᜀ(origin.X + x, origin.Y + y) < threshold ? 1 : 0));
            }
        }

        return this.ᜀ(bits);
    }

    /// <summary>
    /// Returns -1 for null or empty bits; otherwise it counts rows and stores the row height in ᜊ.
    /// </summary>
    private int ᜀ(sprᡇ bits)
    {
        if (bits == null || bits.ᜂ() == 0 || bits.ᜁ() == 0)
        {
            return -1;
        }

        ia rows = new ia();
        for (int y = 0; y < bits.ᜁ(); y++)
        {
            sprᤸ row = new sprᤸ();
            rows.Add(row);
            for (int x = 0; x < bits.ᜂ(); x++)
            {
                row.Add((int)bits.ᜀ(x, y));
            }
        }

        sprᤸ differences = new sprᤸ();
        for (int i = 1; i < rows.Count; i++)
        {
            sprᤸ previous = rows.ᜀ(i - 1);
            sprᤸ current = rows.ᜀ(i);
            int common = Math.Min(current.Count, previous.Count);
            int difference = Math.Abs(current.Count - previous.Count);
            for (int j = 0; j < common; j++)
            {
                difference += Math.Abs(current.ᜀ(j) - previous.ᜀ(j));
            }
            differences.Add(difference);
        }

        int count = 0;
        // Zero differences are raised to 1 so every value has a histogram bin at or above 1.
        for (int i = 0; i < differences.Count; i++)
        {
            if (differences.ᜀ(i) == 0)
            {
                differences.ᜂ(i, 1);
            }
        }

        int[] values = differences.ᜂ();
        int maximum = int.MinValue;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] > maximum)
            {
                maximum = values[i];
            }
        }

        // The histogram is indexed by difference value, so its size is the largest difference plus
        // one.
        int[] histogram = new int[maximum + 1];
        for (int i = 0; i < values.Length; i++)
        {
            histogram[values[i]]++;
        }

        int threshold = av.ᜀ(histogram);
        for (int i = 0; i < differences.Count; i++)
        {
            // Each difference is reduced to 1 above the histogram threshold and 0 otherwise.
            differences.ᜂ(i, differences.ᜀ(i) > threshold ? 1 : 0);
        }

        for (int i = 0; i < differences.Count - 1 && differences.ᜀ(i) == 1; i++)
        {
            differences.ᜂ(i, 0);
        }

        // Adjacent nonzero entries merge into one, so a boundary spread over several rows counts
        // once.
        for (int i = 0; i < differences.Count - 1; i++)
        {
            if (differences.ᜀ(i) != 0 && differences.ᜀ(i + 1) != 0)
            {
                differences.ᜂ(i, differences.ᜀ(i) + differences.ᜀ(i + 1));
                differences.RemoveAt(i + 1);
                i--;
            }
        }

        for (int i = 0; i < differences.Count; i++)
        {
            if (differences.ᜀ(i) != 0)
            {
                count++;
            }
        }

        count++;
        sprᤸ gaps = new sprᤸ();
        for (int i = 0; i < differences.Count; i++)
        {
            if (differences.ᜀ(i) != 0)
            {
                gaps.Add(i);
            }
        }

        // Walking backwards turns stored positions into distances from the previous boundary
        // without overwriting values still needed.
        for (int i = gaps.Count - 1; i >= 1; i--)
        {
            gaps.ᜂ(i, gaps.ᜀ(i) - gaps.ᜀ(i - 1));
        }

        if (gaps.Count > 0 && gaps.ᜀ(0) == 0)
        {
            gaps.RemoveAt(0);
        }

        // A gap more than 1.6 times the mean is taken to hide a missed boundary and adds one row.
        // With no boundary the gap list is empty and no row is added here.
        float meanGap = (float)gaps.ᜅ() / (float)gaps.Count;
        for (int i = 1; i < gaps.Count; i++)
        {
            if (gaps.ᜀ(i) > 1.6 * meanGap)
            {
                count++;
            }
        }

        int lastEdge = -1;
        if (differences.ᜀ(differences.Count - 1) > 0)
        {
            for (int i = differences.Count - 2; i >= 0; i--)
            {
                if (differences.ᜀ(i) != 0 && differences.ᜀ(i + 1) == 0)
                {
                    lastEdge = i;
                    break;
                }
            }
            if (lastEdge >= 0 && differences.Count - 1 > lastEdge + 2)
            {
                count--;
            }
        }

        ᜊ = (float)bits.ᜁ() / (float)count;
        return count;
    }

    /// <summary>
    /// Returns -1 for an empty height; otherwise it takes the most common leading run width and
    /// divides it by 8.
    /// </summary>
    private float ᜄ(sprᤠ image, Point topLeft, Point bottomLeft, Point topRight)
    {
        Point origin = topLeft;
        Point corner = new Point(topRight.X, bottomLeft.Y);
        int height = corner.Y - origin.Y;
        if (height <= 0)
        {
            return -1f;
        }

        int threshold = image.ᜀ();
        sprᤸ leadingWidths = new sprᤸ();
        // The bound is inclusive, so the bottom pixel row is scanned too, unlike the bitmap
        // methods.
        for (int y = origin.Y; y <= corner.Y; y++)
        {
            fs scanner = new fs(origin.X, y, corner.X, y, image, (sprᝯ)null);
            sprᤸ runs = scanner.ᜀ(threshold);
            leadingWidths.Add(runs.ᜀ(0));
        }

        int bestWidth = int.MaxValue;
        int bestCount = 0;
        // Widths from 200 down to 3 are scanned. A smaller width replaces the best one only if it
        // occurs more than 10% more often, so ties keep the larger width.
        for (int width = 200; width >= 3; width--)
        {
            int occurrences = 0;
            for (int i = 0; i < leadingWidths.Count; i++)
            {
                if (width == leadingWidths.ᜀ(i))
                {
                    occurrences++;
                }
            }
            if (width < bestWidth && occurrences > bestCount * 1.1)
            {
                bestWidth = width;
                bestCount = occurrences;
            }
        }

        // If a neighbouring width also occurs, the fractional size is kept; otherwise it is
        // rounded to a whole number. For example a best width of 20 gives 2.5, or 2 when rounded,
        // since Math.Round rounds halves to even.
        if (leadingWidths.Contains(bestWidth - 1) || leadingWidths.Contains(bestWidth + 1))
        {
            return bestWidth / 8f;
        }
        return (int)Math.Round((double)(bestWidth / 8f));
    }
}
