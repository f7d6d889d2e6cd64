/*
 * Reads codeword data from an image by trying several sampling routes over the four corner fields
 * adc, ade, adf and adg, and keeps the best result. Each route sets up a column reading through
 * this.ᜀ, runs a detector, feeds its codewords into a sprᤅ three slots at a time, and copies them
 * into a sprᤸ. ᜇ runs three of these routes, keeps the candidate with the lowest ᜁ(n.pg) score,
 * and stores that route's row count in the field ᜍ. ᜄ(image) can be called first to push the
 * corners outward, which changes the points every route reads from.
 */
using GaldeVik;
using System;
using System.Collections;
using System.Drawing;

internal partial class spr៑
{
    /// <summary>
    /// Each route has its own try with an empty catch, so a throw in one route still lets the
    /// others run. Candidates are ranked by lowest score, then by highest Count. For example,
    /// scores 2, 1, 1 with counts 10, 8, 12 give index 2. Ties on both keep the earlier one because
    /// the comparison is strict. If every route fails or is filtered out, the result is null.
    /// </summary>
    internal sprᤸ ᜇ(sprᤠ image)
    {
        sprᤸ rightCodewords = null;
        sprᤸ leftCodewords = null;
        sprᤸ centerCodewords = null;
        int rightRowIndicator = this.ᜁ();
        int leftRowIndicator = this.ᜁ();
        int centerRowIndicator = this.ᜁ();
        try
        {
            rightCodewords = this.DecodeRight(image, out rightRowIndicator);
            // CountRows returns -1 when no codeword triple matched, so a right result without a
            // row count is thrown away.
            if (rightRowIndicator == -1)
            {
                rightCodewords = null;
            }
        }
        catch
        {
        }
        try
        {
            leftCodewords = this.DecodeLeft(image, out leftRowIndicator);
        }
        catch
        {
        }
        try
        {
            centerCodewords = this.DecodeCenter(image, out centerRowIndicator);
        }
        catch
        {
        }
        ia allCodewords = new ia();
        // A candidate is kept only when it is non-empty and has more entries than the value held
        // in its first entry.
        if ((rightCodewords != null) && (rightCodewords.Count > 0) && (rightCodewords.Count > rightCodewords.ᜀ(0)))
        {
            allCodewords.Add(rightCodewords);
        }
        if ((leftCodewords != null) && (leftCodewords.Count > 0) && (leftCodewords.Count > leftCodewords.ᜀ(0)))
        {
            allCodewords.Add(leftCodewords);
        }
        if ((centerCodewords != null) && (centerCodewords.Count > 0) && (centerCodewords.Count > centerCodewords.ᜀ(0)))
        {
            allCodewords.Add(centerCodewords);
        }
        if (allCodewords.Count == 0)
        {
            return null;
        }
        int lowestScore = int.MaxValue;
        for (int codewordsRow = 0; codewordsRow < allCodewords.Count; codewordsRow += 1)
        {
            int score = allCodewords.ᜀ(codewordsRow).ᜁ(n.pg);
            if (score < lowestScore)
            {
                lowestScore = score;
            }
        }
        int bestCount = int.MinValue;
        int bestIndex = int.MinValue;
        for (int codewordsRow = 0; codewordsRow < allCodewords.Count; codewordsRow += 1)
        {
            if (allCodewords.ᜀ(codewordsRow).ᜁ(n.pg) != lowestScore)
            {
                continue;
            }
            if (allCodewords.ᜀ(codewordsRow).Count > bestCount)
            {
                bestCount = allCodewords.ᜀ(codewordsRow).Count;
                bestIndex = codewordsRow;
            }
        }
        // Positions in allCodewords shift when candidates are filtered out, so the winner is
        // matched back to its route by comparison. The center test is a separate if, so a center
        // match overrides the other two. If nothing matches, ᜍ keeps its earlier value.
        if (allCodewords.ᜀ(bestIndex).ᜀ(rightCodewords))
        {
            ᜍ = rightRowIndicator;
        }
        else if (allCodewords.ᜀ(bestIndex).ᜀ(leftCodewords))
        {
            ᜍ = leftRowIndicator;
        }
        if (allCodewords.ᜀ(bestIndex).ᜀ(centerCodewords))
        {
            ᜍ = centerRowIndicator;
        }
        return allCodewords.ᜀ(bestIndex);
    }
    /// <summary>
    /// A null return means setup, detection, the codeword count or the final copy failed. rowCount
    /// is assigned before anything can throw, so callers always get a value.
    /// </summary>
    private sprᤸ DecodeRight(sprᤠ image, out int rowCount)
    {
        rowCount = this.ᜁ();
        di detected = null;
        try
        {
            this.ᜀ(ᜆ(image, adc, ade, adf));
            // A non-positive value from ᜂ() after setup means there is nothing to read, so the
            // detector is not run.
            if (ᜂ() <= 0)
            {
                return null;
            }
            detected = ᜃ(image, adc, ade, adf);
            if (detected == null)
            {
                return null;
            }
        }
        catch
        {
            return null;
        }
        sprᤸ[] codewordsArray = detected.ᜀ();
        sprᤅ codewords = new sprᤅ(ᜉ);
        int codewordsCount = 0;
        while (codewordsCount < codewordsArray.Length)
        {
            // Codewords go in with slot index 0, 1, 2, 0, …, so consecutive triples line up with
            // CountRows' grouping.
            codewords.ᜀ(codewordsArray[codewordsCount], codewordsCount % 3);
            codewordsCount += 1;
        }
        if (codewords.ᜁ() <= 0)
        {
            return null;
        }
        rowCount = this.CountRows(codewords);
        sprᤸ codeData = new sprᤸ();
        if (!codewords.ᜀ(codeData))
        {
            return null;
        }
        return codeData;
    }
    private sprᤸ DecodeLeft(sprᤠ image, out int rowCount)
    {
        rowCount = this.ᜁ();
        Point firstColumnTopLeft = adc;
        // This alternate top point takes the X of adc and the Y of adf. It is used only when the
        // first attempt fails or throws.
        Point firstColumnTopRight = new Point(adc.X, adf.Y);
        Point firstColumnBottomLeft = ade;
        Point firstColumnBottomRight = adf;
        bool useColumnLeft = false;
        int awayh = Math.Abs((adc.Y - adf.Y));
        int awayv = Math.Abs((ade.Y - adg.Y));
        int leftColumnWidth = Math.Abs((adc.X - ade.X));
        int rightColumnWidth = Math.Abs((adf.X - adg.X));
        // The flag is set when either pair of top or bottom corners differs in Y, or either
        // column's ends differ in X, by more than twice ᜉ. For example, with ᜉ = 4, adc.Y = 10 and
        // adf.Y = 20 give 10 > 8.
        if ((awayh > 2 * ᜉ)
                    || (awayv > 2 * ᜉ)
                    || (leftColumnWidth > 2 * ᜉ)
                    || (rightColumnWidth > 2 * ᜉ))
        {
            useColumnLeft = true;
        }
        di detected = null;
        try
        {
            this.ᜀ(ᜅ(image, firstColumnTopLeft, firstColumnBottomLeft, firstColumnBottomRight));
            detected = this.ᜀ(image, firstColumnTopLeft, firstColumnBottomLeft, adf, useColumnLeft);
        }
        catch
        {
        }
        // A failed first attempt is retried once with the substituted top point. A second failure
        // ends with null.
        if (detected == null)
        {
            try
            {
                this.ᜀ(ᜅ(image, firstColumnTopRight, firstColumnBottomLeft, firstColumnBottomRight));
                detected = this.ᜀ(image, firstColumnTopRight, firstColumnBottomLeft, firstColumnBottomRight, useColumnLeft);
                if (detected == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
        sprᤸ[] codewordsArray = detected.ᜀ();
        sprᤅ codewords = new sprᤅ(ᜉ);
        int codewordsCount = 0;
        while (codewordsCount < codewordsArray.Length)
        {
            codewords.ᜀ(codewordsArray[codewordsCount], codewordsCount % 3);
            codewordsCount += 1;
        }
        if (codewords.ᜁ() <= 0)
        {
            return null;
        }
        rowCount = this.CountRows(codewords);
        sprᤸ returnArray = new sprᤸ();
        if (!codewords.ᜀ(returnArray))
        {
            return null;
        }
        return returnArray;
    }
    /// <summary>
    /// This follows the same two-attempt pattern as DecodeLeft, but calls the detector overload
    /// without the flag.
    /// </summary>
    private sprᤸ DecodeCenter(sprᤠ image, out int rowCount)
    {
        rowCount = this.ᜁ();
        Point firstColumnTopLeft = adc;
        Point firstColumnTopRight = new Point(adc.X, adf.Y);
        Point firstColumnBottomLeft = ade;
        Point firstColumnBottomRight = adf;
        di detected = null;
        try
        {
            this.ᜀ(ᜅ(image, firstColumnTopLeft, firstColumnBottomLeft, firstColumnBottomRight));
            detected = this.ᜀ(image, firstColumnTopLeft, firstColumnBottomLeft, adf);
        }
        catch
        {
        }
        if (detected == null)
        {
            try
            {
                this.ᜀ(ᜅ(image, firstColumnTopRight, firstColumnBottomLeft, firstColumnBottomRight));
                detected = this.ᜀ(image, firstColumnTopRight, firstColumnBottomLeft, firstColumnBottomRight);
                if (detected == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
        sprᤸ[] codewordsArray = detected.ᜀ();
        sprᤅ codewords = new sprᤅ(ᜉ);
        int codewordsCount = 0;
        while (codewordsCount < codewordsArray.Length)
        {
            codewords.ᜀ(codewordsArray[codewordsCount], codewordsCount % 3);
            codewordsCount += 1;
        }
        if (codewords.ᜁ() <= 0)
        {
            return null;
        }
        rowCount = this.CountRows(codewords);
        sprᤸ codeData = new sprᤸ();
        if (!codewords.ᜀ(codeData))
        {
            return null;
        }
        return codeData;
    }
    /// <summary>
    /// Walks whole triples only and skips any triple whose middle ᜃ() differs from its last ᜄ().
    /// The first surviving triple sets the answer, and -1 means none did.
    /// </summary>
    private int CountRows(sprᤅ codewords)
    {
        // total is read once, while the loop bound re-queries ᜁ() on each pass.
        int total = codewords.ᜁ();
        ArrayList rows = new ArrayList();
        for (int first = 0; first + 2 < codewords.ᜁ(); first += 3)
        {
            int second = first + 1;
            int third = first + 2;
            n middle = codewords.ᜀ(second);
            n last = codewords.ᜀ(third);
            int middleValue = middle.ᜃ();
            if (middleValue != last.ᜄ())
            {
                continue;
            }
            // Evaluated left to right with integer division. With total 9 and first 0, middleValue
            // 17 gives (17 - 0 - 2) / 3 = 5. With first 3, middleValue 41 gives (41 - 30 - 2) / 3
            // = 3.
            int rowNumber = (middleValue - 30 * (second - 1) / 3 - (total - 1) % 3) / 3;
            rows.Add(rowNumber);
        }
        if (rows.Count <= 0)
        {
            return -1;
        }
        return (int)rows[0];
    }
    /// <summary>
    /// This is the same pipeline as DecodeRight, using setup ᜇ and detector ᜂ, but it computes no
    /// row count.
    /// </summary>
    private sprᤸ ᜂ(sprᤠ image)
    {
        di detected = null;
        try
        {
            this.ᜀ(ᜇ(image, adc, ade, adf));
            if (ᜂ() <= 0)
            {
                return null;
            }
            detected = ᜂ(image, adc, ade, adf);
            if (detected == null)
            {
                return null;
            }
        }
        catch
        {
            return null;
        }
        sprᤸ[] codewordsArray = detected.ᜀ();
        sprᤅ codewords = new sprᤅ(ᜉ);
        int codewordsCount = 0;
        while (codewordsCount < codewordsArray.Length)
        {
            codewords.ᜀ(codewordsArray[codewordsCount], codewordsCount % 3);
            codewordsCount += 1;
        }
        if (codewords.ᜁ() <= 0)
        {
            return null;
        }
        sprᤸ codeData = new sprᤸ();
        if (!codewords.ᜀ(codeData))
        {
            return null;
        }
        return codeData;
    }
    /// <summary>
    /// This is identical to ᜂ(image) except that the detector is ᜁ.
    /// </summary>
    private sprᤸ ᜁ(sprᤠ image)
    {
        di detected = null;
        try
        {
            this.ᜀ(ᜇ(image, adc, ade, adf));
            if (ᜂ() <= 0)
            {
                return null;
            }
            detected = ᜁ(image, adc, ade, adf);
            if (detected == null)
            {
                return null;
            }
        }
        catch
        {
            return null;
        }
        sprᤸ[] codewordsArray = detected.ᜀ();
        sprᤅ codewords = new sprᤅ(ᜉ);
        int codewordsCount = 0;
        while (codewordsCount < codewordsArray.Length)
        {
            codewords.ᜀ(codewordsArray[codewordsCount], codewordsCount % 3);
            codewordsCount += 1;
        }
        if (codewords.ᜁ() <= 0)
        {
            return null;
        }
        sprᤸ codeData = new sprᤸ();
        if (!codewords.ᜀ(codeData))
        {
            return null;
        }
        return codeData;
    }
    /// <summary>
    /// This route reads from adc, ade and adg, and hands detection to the static sprᢋ.ᜀ.
    /// </summary>
    private sprᤸ ᜀ(sprᤠ image)
    {
        di detected = null;
        try
        {
            this.ᜀ(ᜈ(image, adc, ade, adg));
            // A strictly negative ᜂ() is replaced by passing ᜄ() back through this.ᜀ. Zero is left
            // as it is.
            if (ᜂ() < 0)
            {
                this.ᜀ(ᜄ());
            }
            detected = sprᢋ.ᜀ(image, adc, ade, adg, ᜄ(), ᜂ(), image.ᜀ());
        }
        catch
        {
            return null;
        }
        sprᤸ[] codewordsArray = detected.ᜀ();
        sprᤅ codewords = new sprᤅ(ᜉ);
        int codewordsCount = 0;
        while (codewordsCount < codewordsArray.Length)
        {
            codewords.ᜀ(codewordsArray[codewordsCount], codewordsCount % 3);
            codewordsCount += 1;
        }
        if (codewords.ᜁ() <= 0)
        {
            return null;
        }
        sprᤸ codeData = new sprᤸ();
        if (!codewords.ᜀ(codeData))
        {
            return null;
        }
        return codeData;
    }
    /// <summary>
    /// Samples along the segment between the two points, with the length taken from image.ᜀ(). The
    /// overload below takes the length from the caller instead.
    /// </summary>
    private sprᤸ SampleLine(System.Drawing.Point start, System.Drawing.Point end, sprᤠ image)
    {
        return new fs(start.X, start.Y, end.X, end.Y, image, (sprᝯ)null).ᜀ(image.ᜀ());
    }
    private sprᤸ ᜀ(System.Drawing.Point start, System.Drawing.Point end, sprᤠ image, int length)
    {
        return new fs(start.X, start.Y, end.X, end.Y, image, (sprᝯ)null).ᜀ(length);
    }
    /// <summary>
    /// Each corner first moves by sprᡑ.ᜁ, with -1 for the top corners and 1 for the bottom ones.
    /// Then ExtendColumns slides the top pair down and the bottom pair up.
    /// </summary>
    internal void ᜄ(sprᤠ image)
    {
        Point left_column_top = sprᡑ.ᜁ(adc, -1, image, this.ᜀ());
        Point left_column_bottom = sprᡑ.ᜁ(ade, 1, image, this.ᜀ());
        Point right_column_top = sprᡑ.ᜁ(adf, -1, image, this.ᜀ());
        Point right_column_bottom = sprᡑ.ᜁ(adg, 1, image, this.ᜀ());
        this.ExtendColumns(ref left_column_top, ref right_column_top, 0, 1, image);
        this.ExtendColumns(ref left_column_bottom, ref right_column_bottom, 0, -1, image);
        // A new point replaces a corner only if it lies further out (a smaller Y on top, a larger
        // Y at the bottom), so corners never move inward.
        if (left_column_top.Y < adc.Y)
        {
            adc = left_column_top;
        }
        if (right_column_top.Y < adf.Y)
        {
            adf = right_column_top;
        }
        if (left_column_bottom.Y > ade.Y)
        {
            ade = left_column_bottom;
        }
        if (right_column_bottom.Y > adg.Y)
        {
            adg = right_column_bottom;
        }
    }
    /// <summary>
    /// Each pass samples the line between the two points and re-tests both ends with ᜀ and ᜁ. Only
    /// an end that failed moves by (stepX, stepY). The loop ends when both tests pass, or as soon
    /// as either point leaves image.ᜋ(). In that case the points come back already moved past the
    /// edge.
    /// </summary>
    private void ExtendColumns(ref Point left, ref Point right, int stepX, int stepY, sprᤠ image)
    {
        bool isLeft = false;
        bool isRight = false;
        while (!isLeft || !isRight)
        {
            sprᤸ previousLine = this.SampleLine(left, right, image);
            isLeft = this.ᜀ(previousLine);
            isRight = ᜁ(previousLine);
            if (!isLeft)
            {
                left.X += stepX;
                left.Y += stepY;
            }
            if (!isRight)
            {
                right.X += stepX;
                right.Y += stepY;
            }
            if (!image.ᜋ().Contains(left))
            {
                return;
            }
            if (!image.ᜋ().Contains(right))
            {
                return;
            }
        }
    }
}
