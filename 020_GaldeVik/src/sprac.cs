/*
 * Tracks a four-cornered region that starts from one sprᥕ pattern and grows when neighbouring
 * patterns with a matching module size and position merge into it. Merging moves the right-side
 * corners and averages module size and ᜋ. The file also holds helpers that filter run-length rows
 * by length and by sums over groups of 8, that keep only repeated rows, and that drop exact
 * duplicates. Two estimators derive a module height from column scans, store it in ᜊ, and divide
 * the region height by it to get a row count.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class spr៑
{
    private const int acx = 8;
    private const int acy = 9;
    private const int acz = 8;
    private const int ada = 8;
    private const int adb = 17;

    /// <summary>
    /// The four corners come from the constructor's leftTop, rightTop, leftBottom and rightBottom.
    /// A merge can later move ade and adg.
    /// </summary>
    internal Point adc;

    internal Point ade;

    internal Point adf;

    internal Point adg;

    /// <summary>
    /// Module size. It is seeded from the pattern, averaged on each merge and rounded by ᜃ().
    /// </summary>
    private float ᜉ;

    /// <summary>
    /// Module height last derived by ᜈ or ᜇ.
    /// </summary>
    private float ᜊ;

    /// <summary>
    /// Averaged with the other pattern's ᜁ() on each merge, so earlier values lose half their
    /// weight each time: 10 merged with 20 gives 15, and then merged with 30 gives 22.5.
    /// </summary>
    private double ᜋ;

    private double ᜌ;

    internal int ᜁ()
    {
        return ᜍ;
    }

    internal int ᜄ()
    {
        // (int)(x + 0.5) rounds half up for non-negative values, so a row height of 12.5 returns
        // 13.
        return (int)(ᜌ + 0.5);
    }

    internal int ᜂ()
    {
        return ᜎ;
    }

    /// <summary>
    /// Values below 3 are ignored, so ᜎ stays int.MinValue until a value of at least 3 is set.
    /// </summary>
    internal void ᜀ(int value)
    {
        if (value >= 3)
        {
            ᜎ = value;
        }
    }

    internal int ᜃ()
    {
        return (int)(ᜉ + 0.5);
    }

    internal int ᜀ()
    {
        return (int)(ᜋ + 0.5);
    }

    private int ᜍ = -1;
    private int ᜎ = int.MinValue;


    private spr៑(Point leftTop, Point rightTop, Point leftBottom, Point rightBottom, float moduleSize, int averageValue, double rowHeight)
    {
        this.adc = leftTop;
        this.ade = rightTop;
        this.adf = leftBottom;
        this.adg = rightBottom;
        this.ᜉ = moduleSize;
        this.ᜋ = averageValue;
        this.ᜌ = rowHeight;
    }

    /// <summary>
    /// Both top corners take the pattern's ᜃ() point and both bottom corners take its ᜀ() point, so
    /// the region starts with zero width.
    /// </summary>
    internal spr៑(sprᥕ pattern)
        : this(pattern.ᜃ(), pattern.ᜃ(), pattern.ᜀ(), pattern.ᜀ(), pattern.ᜄ(), pattern.ᜁ(), pattern.ᜂ())
    {
    }

    /// <summary>
    /// Module sizes must differ by less than half the smaller one: sizes 4 and 5 give a tolerance
    /// of 2 and pass, while 4 and 7 fail.
    /// </summary>
    internal bool ᜀ(sprᥕ other, sprᤠ image)
    {
        float tolerance = this.ᜉ < other.ᜄ() ? this.ᜉ : other.ᜄ();
        tolerance = tolerance / 2f;
        if (!(Math.Abs(this.ᜉ - other.ᜄ()) < tolerance))
        {
            return false;
        }

        // The shape of the right edge picks the axis, and both the offset to the other pattern and
        // the current extent from ade to adc are measured along it. The allowed offset is the
        // larger of four tolerances and half the extent: a tolerance of 2 with an extent of 30
        // allows 15.
        bool horizontal = Math.Abs(this.ade.X - this.adg.X) > Math.Abs(this.ade.Y - this.adg.Y);
        int distance = Math.Abs(this.ade.X - other.ᜃ().X);
        int extent = Math.Abs(this.ade.X - this.adc.X);
        if (horizontal)
        {
            distance = Math.Abs(this.ade.Y - other.ᜃ().Y);
            extent = Math.Abs(this.ade.Y - this.adc.Y);
        }

        int maxDistance = Math.Max((int)(tolerance * 2f * 2f), extent / 2);
        if (distance > maxDistance)
        {
            return false;
        }

        // The segment from ade to the other pattern's top point is split into runs at the
        // threshold from scanner.ᜃ(). A single run counts as a join, as do runs at odd positions
        // that total less than two module sizes.
        fs scanner = new fs(this.ade.X, this.ade.Y, other.ᜃ().X, other.ᜃ().Y, image, null);
        int threshold = scanner.ᜃ();
        sprᤸ runs = scanner.ᜀ(threshold);
        bool merged = false;
        bool sameHeight = false;
        if (runs.Count == 1)
        {
            merged = true;
        }
        else
        {
            int oddSum = 0;
            for (int index = 0; index < runs.Count; index++)
            {
                if (index % 2 != 0)
                {
                    oddSum += runs.ᜀ(index);
                }
            }
            if (oddSum < this.ᜉ * 2f)
            {
                merged = true;
            }
        }

        // On a join, ade moves to the other top point. adg moves only when the rounded row height
        // is within 2 of other.ᜂ(), for example 12 against 13.
        if (merged)
        {
            this.ᜉ = (this.ᜉ + other.ᜄ()) / 2f;
            this.ade = other.ᜃ();
            this.ᜋ += other.ᜁ();
            this.ᜋ /= 2d;
        }

        if (!merged)
        {
            return merged;
        }

        if (Math.Abs(this.ᜄ() - other.ᜂ()) < 2d)
        {
            sameHeight = true;
        }
        if (sameHeight)
        {
            this.adg = other.ᜀ();
        }
        return merged;
    }


    /// <summary>
    /// Keeps rows of at least 41 entries whose middle section, between the first 16 and the last
    /// 17, splits into groups of 8 that each sum to at least 17. Rows are padded in place with 1s
    /// until that middle length is a multiple of 8, so callers also see the longer rows: 45 entries
    /// grow to 49, leaving indexes 16 to 31 as two groups.
    /// </summary>
    private sprᤸ[] ᜂ(sprᤸ[] rows)
    {
        ia result = new ia();
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
            sprᤸ row = rows[rowIndex];
            int count = row.Count;
            if (count < 41)
            {
                continue;
            }

            int payload = count - 33;
            while (payload % 8 != 0)
            {
                row.Add(1);
                payload = row.Count - 33;
            }

            count = row.Count;
            sprᤸ body = new sprᤸ();
            for (int index = 16; index < count - 17; index++)
            {
                body.Add(row.ᜀ(index));
            }

            bool valid = true;
            for (int start = 0; start < body.Count; start += 8)
            {
                int sum = 0;
                for (int index = start; index < start + 8; index++)
                {
                    sum += body.ᜀ(index);
                }
                if (sum < 17)
                {
                    valid = false;
                    break;
                }
            }

            if (valid)
            {
                result.Add(row);
            }
        }
        return result.ᜀ();
    }

    /// <summary>
    /// Keeps every copy of a row whose ToString text occurs more than once and drops rows that
    /// occur once, preserving input order.
    /// </summary>
    private sprᤸ[] ᜁ(sprᤸ[] rows)
    {
        Hashtable hashtable = new Hashtable();
        foreach (sprᤸ row in rows)
        {
            string key = row.ToString();
            if (!hashtable.ContainsKey(key))
            {
                hashtable[key] = 1;
            }
            else
            {
                hashtable[key] = (int)hashtable[key] + 1;
            }
        }

        ia result = new ia();
        foreach (sprᤸ row in rows)
        {
            string key = row.ToString();
            if (!hashtable.ContainsKey(key))
            {
                continue;
            }
            if ((int)hashtable[key] == 1)
            {
                continue;
            }
            result.Add(row);
        }
        return result.ᜀ();
    }

    /// <summary>
    /// Compares length, then entries one by one, keeping the first occurrence in input order. Each
    /// row is checked against all kept rows, so cost grows with the square of the count.
    /// </summary>
    private static sprᤸ[] ᜀ(sprᤸ[] rows)
    {
        ia result = new ia();
        foreach (sprᤸ row in rows)
        {
            bool found = false;
            for (int index = 0; index < result.Count; index++)
            {
                sprᤸ existing = result.ᜀ(index);
                if (existing.Count != row.Count)
                {
                    continue;
                }
                bool equal = true;
                for (int position = 0; position < existing.Count; position++)
                {
                    if (existing.ᜀ(position) != row.ᜀ(position))
                    {
                        equal = false;
                        break;
                    }
                }
                if (equal)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                result.Add(row);
            }
        }
        return result.ᜀ();
    }


    /// <summary>
    /// Skips columns with fewer than 3 runs or with a runs.ᜀ() to runs.ᜃ() ratio of 10 or more,
    /// then averages runs.ᜃ() over the columns that remain. A mean of 4.5 becomes 4.0, so a height
    /// of 100 gives 25 rows.
    /// </summary>
    private int ᜈ(sprᤠ image, Point top, Point bottom, Point right)
    {
        int columns = 0;
        float total = 0f;
        for (int x = top.X; x <= right.X; x++)
        {
            sprᤸ runs = this.ᜀ(new Point(x, top.Y), new Point(x, bottom.Y), image, image.ᜀ());
            int runCount = runs.Count;
            int minRun = runs.ᜃ();
            int maxRun = runs.ᜀ();
            float ratio = (float)maxRun / (float)minRun;
            if (ratio >= 10f || runCount < 3)
            {
                continue;
            }
            total += runs.ᜃ();
            columns++;
        }
        // Half a pixel is subtracted from the mean run length, which slightly raises the row
        // count; when no column qualifies, -1 is returned.
        if (columns == 0)
        {
            return -1;
        }
        float moduleSize = total / columns - 0.5f;
        this.ᜊ = moduleSize;
        return (int)Math.Round((double)((bottom.Y - top.Y) / moduleSize));
    }

    private int ᜇ(sprᤠ image, Point top, Point bottom, Point right)
    {
        Point start = top;
        Point end = new Point(right.X, bottom.Y);
        int height = end.Y - start.Y;
        if (height <= 0)
        {
            return -1;
        }

        sprᤸ firstRuns = new sprᤸ();
        // Only the first run of each column is kept, and only when it is longer than 2 and shorter
        // than half the height.
        for (int x = start.X; x <= end.X; x++)
        {
            fs scanner = new fs(x, start.Y, x, end.Y, image, null);
            sprᤸ runs = scanner.ᜀ(image.ᜀ());
            if (runs.ᜀ(0) > 2 && runs.ᜀ(0) < height * 0.5)
            {
                firstRuns.Add(runs.ᜀ(0));
            }
        }

        // Sorting makes values ascending, and frequencies stays parallel to it with one count per
        // distinct length.
        firstRuns.Sort();
        sprᤸ candidates = new sprᤸ();
        sprᤸ values = new sprᤸ();
        sprᤸ frequencies = new sprᤸ();
        for (int index = 0; index < firstRuns.ᜄ(); index++)
        {
            if (values.Contains(firstRuns.ᜀ(index)))
            {
                continue;
            }
            values.Add(firstRuns.ᜀ(index));
            int occurrences = 0;
            for (int other = 0; other < firstRuns.ᜄ(); other++)
            {
                if (firstRuns.ᜀ(other) == firstRuns.ᜀ(index))
                {
                    occurrences++;
                }
            }
            frequencies.Add(occurrences);
        }

        int limit = frequencies.ᜄ() > 3 ? 3 : frequencies.ᜄ();
        // Each pass moves into candidates the first value whose count equals frequencies.ᜀ() and
        // removes it from both lists. At most three picks are made, and ties go to the smaller
        // length.
        for (int pick = 0; pick < limit; pick++)
        {
            int highest = frequencies.ᜀ();
            for (int index = 0; index < frequencies.ᜄ(); index++)
            {
                if (frequencies.ᜀ(index) != highest)
                {
                    continue;
                }
                candidates.Add(values.ᜀ(index));
                frequencies.RemoveAt(index);
                values.RemoveAt(index);
                break;
            }
        }

        // If candidates also holds this value plus one, the larger one is used, so 4 with 5
        // present gives 5.
        int moduleSize = candidates.ᜃ();
        if (candidates.Contains(moduleSize + 1))
        {
            moduleSize++;
        }
        this.ᜊ = moduleSize;
        // Adding 0.4 before rounding biases the result upward: a height of 102 with size 5 gives
        // 20.4 + 0.4 = 20.8, which rounds to 21.
        float modules = (float)(height / this.ᜊ + 0.4);
        return (int)Math.Round((double)modules);
    }
}
