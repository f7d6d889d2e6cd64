/*
 * Scans a sequence of run widths for a window of near-equal runs, then checks that candidate
 * against the binarized image. Each candidate's anchor must not repeat an already known edge. The
 * anchor's region must be framed by the opposite value, and run sequences read across and down
 * through it must pass the same width test. TraceBarcodeElements drives the search, ExtractSymbol
 * builds the candidate Edge from the row widths, and MatchesPattern applies the identical width
 * test to sequences rebuilt from the image. Accepted edges get their end point, span, order and
 * side set and are appended to the shared EdgeList.
 */
using System;
using System.Drawing;
using GaldeVik.WebUI;

internal partial class BarcodeLayout
{
    private static void TraceBarcodeElements(sprᤸ rows, int start, Document2 document, EdgeList edges, sprᤠ image, Edge.EdgeSide side)
    {
        // Left uses a 9-width pattern and Right a 13-width one; ExtractSymbol and MatchesPattern
        // test patternLength - 2 widths, giving 7 or 11, which are odd as both require. Any other
        // side throws.
        int patternLength;
        int minRuns;
        switch (side)
        {
            case Edge.EdgeSide.Left:
                patternLength = 9;
                minRuns = 5;
                break;

            case Edge.EdgeSide.Right:
                patternLength = 13;
                minRuns = 7;
                break;

            default:
                throw new sprᤩ(BarCodeHtmlHelper.DecodeString("", 0x10));
        }

        for (int index = start; index < rows.Count; index++)
        {
            // Windows too close to the end of rows are skipped rather than ending the loop.
            if (index + (patternLength - 1) > rows.Count)
            {
                continue;
            }

            Edge edge = ExtractSymbol(rows, index, patternLength - 2, document);
            if (edge == null)
            {
                continue;
            }

            Point anchor = edge.GetAnchor();
            int left = anchor.X - ScanDefaults.Spacing;
            int top = anchor.Y - ScanDefaults.Spacing;
            int right = anchor.X + ScanDefaults.Spacing;
            int bottom = anchor.Y + ScanDefaults.Spacing;

            // A candidate whose spacing box around the anchor already holds a known edge's anchor
            // is dropped, so one feature yields one edge.
            bool known = false;
            foreach (Edge existing in edges)
            {
                if (ContainsPoint(existing.GetAnchor(), new Rectangle(left, top, right, bottom)))
                {
                    known = true;
                    break;
                }
            }
            if (known)
            {
                continue;
            }

            // Image values below 128 become 0 and all others 255; every comparison below uses this
            // same two-level form.
            int color = image.ᜀ(anchor.X, anchor.Y) < 128 ? 0 : 255;

            // Each of the four walks moves outward from the anchor until the value flips. If it
            // reaches the bound first, the point stays default (0,0) and IsEmpty rejects the
            // candidate below.
            Point leftEdge = default(Point);
            int x = anchor.X;
            while (x > image.ᜋ().Left)
            {
                int value = image.ᜀ(x, anchor.Y) < 128 ? 0 : 255;
                if (value != color)
                {
                    leftEdge = new Point(x, anchor.Y);
                    break;
                }
                x--;
            }

            Point rightEdge = default(Point);
            x = anchor.X;
            while (x < image.ᜋ().Right)
            {
                int value = image.ᜀ(x, anchor.Y) < 128 ? 0 : 255;
                if (value != color)
                {
                    rightEdge = new Point(x, anchor.Y);
                    break;
                }
                x++;
            }

            Point topEdge = default(Point);
            int y = anchor.Y;
            while (y > image.ᜋ().Top)
            {
                int value = image.ᜀ(anchor.X, y) < 128 ? 0 : 255;
                if (value != color)
                {
                    topEdge = new Point(anchor.X, y);
                    break;
                }
                y--;
            }

            Point bottomEdge = default(Point);
            y = anchor.Y;
            while (y < image.ᜋ().Bottom)
            {
                int value = image.ᜀ(anchor.X, y) < 128 ? 0 : 255;
                if (value != color)
                {
                    bottomEdge = new Point(anchor.X, y);
                    break;
                }
                y++;
            }

            if (leftEdge.IsEmpty || rightEdge.IsEmpty || topEdge.IsEmpty || bottomEdge.IsEmpty)
            {
                continue;
            }

            int topLeft = image.ᜀ(leftEdge.X, topEdge.Y) < 128 ? 0 : 255;
            int topRight = image.ᜀ(rightEdge.X, topEdge.Y) < 128 ? 0 : 255;
            int bottomRight = image.ᜀ(rightEdge.X, bottomEdge.Y) < 128 ? 0 : 255;
            int bottomLeft = image.ᜀ(leftEdge.X, bottomEdge.Y) < 128 ? 0 : 255;

            // The four corners formed by the flip coordinates must all share one value, opposite
            // the anchor's, so the anchor region is enclosed.
            bool framed = topLeft == topRight && topLeft == bottomRight && topLeft == bottomLeft && topLeft != color;
            if (!framed)
            {
                continue;
            }

            // For Left, runCount is 4 and the rebuilt sequence holds 3 + 1 + 3 = 7 widths; for
            // Right, it is 6 and holds 11. Both equal patternLength - 2.
            int runCount = minRuns - 1;

            ShapeElement firstScan = new ShapeElement(anchor.X, anchor.Y, 0, anchor.Y, image, (ScanOptions2)null, (Border)null);
            ShapeElement secondScan = new ShapeElement(anchor.X, anchor.Y, image.ᜋ().Left, anchor.Y, image, (ScanOptions2)null, (Border)null);
            sprᤸ firstRuns = firstScan.ComputeRow(firstScan.GetValue());
            sprᤸ secondRuns = secondScan.ComputeRow(secondScan.GetValue());

            if (firstRuns.Count < runCount || secondRuns.Count < runCount)
            {
                continue;
            }

            // The first scan's runs are added in reverse, then the two runs at the anchor are
            // merged, then the second scan's runs follow. The merge subtracts 1 because both scans
            // start on the anchor pixel, which would otherwise be counted twice.
            sprᤸ horizontal = new sprᤸ();
            for (int k = runCount - 1; k > 0; k--)
            {
                horizontal.Add(firstRuns.ᜀ(k));
            }
            horizontal.Add(firstRuns.ᜀ(0) + secondRuns.ᜀ(0) - 1);
            for (int k = 1; k < runCount; k++)
            {
                horizontal.Add(secondRuns.ᜀ(k));
            }

            if (!MatchesPattern(horizontal, 0, patternLength - 2))
            {
                continue;
            }

            Point shifted = new Point(anchor.X - horizontal.ᜁ(0, runCount - 2).ᜅ(), anchor.Y);
            ShapeElement shiftedUp = new ShapeElement(shifted.X, shifted.Y, shifted.X, 0, image, (ScanOptions2)null, (Border)null);
            ShapeElement shiftedDown = new ShapeElement(shifted.X, shifted.Y, shifted.X, image.ᜋ().Bottom, image, (ScanOptions2)null, (Border)null);
            sprᤸ shiftedUpRuns = shiftedUp.ComputeRow(shiftedUp.GetValue());
            sprᤸ shiftedDownRuns = shiftedDown.ComputeRow(shiftedDown.GetValue());

            // The first up and down runs at the shifted column must together reach at least
            // GetSlope() * (runCount - 1) * 2. For Left, that is slope * 6.
            if (shiftedUpRuns.ᜀ(0) + shiftedDownRuns.ᜀ(0) < edge.GetSlope() * (runCount - 1) * 2f)
            {
                continue;
            }

            ShapeElement upScan = new ShapeElement(anchor.X, anchor.Y, anchor.X, 0, image, (ScanOptions2)null, (Border)null);
            ShapeElement downScan = new ShapeElement(anchor.X, anchor.Y, anchor.X, image.ᜋ().Bottom, image, (ScanOptions2)null, (Border)null);
            sprᤸ upRuns = upScan.ComputeRow(upScan.GetValue());
            sprᤸ downRuns = downScan.ComputeRow(downScan.GetValue());

            if (upRuns.Count < runCount || downRuns.Count < runCount)
            {
                continue;
            }

            // Built the same way as the horizontal sequence, but from upward and downward scans
            // through the anchor column.
            sprᤸ vertical = new sprᤸ();
            for (int k = runCount - 1; k > 0; k--)
            {
                vertical.Add(upRuns.ᜀ(k));
            }
            vertical.Add(upRuns.ᜀ(0) + downRuns.ᜀ(0) - 1);
            for (int k = 1; k < runCount; k++)
            {
                vertical.Add(downRuns.ᜀ(k));
            }

            if (!MatchesPattern(vertical, 0, patternLength - 2))
            {
                continue;
            }

            // middle is the length of all upward runs beyond the first, plus half of the merged
            // centre run. For up runs 5,3,4 and down run 6, it is 3 + 4 + (5 + 6 - 1) / 2 = 12.
            float middle = 0f;
            for (int k = 1; k < upRuns.Count; k++)
            {
                middle += upRuns.ᜀ(k);
            }
            middle += (upRuns.ᜀ(0) + downRuns.ᜀ(0) - 1) / 2f;

            // Horizontal edges keep the anchor X and take middle as Y; other edges take middle as
            // X and keep the anchor Y.
            if (edge.GetHorizontal())
            {
                edge.SetEndPoint((float)anchor.X, middle);
            }
            else
            {
                edge.SetEndPoint(middle, (float)anchor.Y);
            }

            int total = 0;
            foreach (int run in vertical)
            {
                total += run;
            }
            // The same 4 is added to the vertical total and to the edge's row sum, and the total
            // becomes both span and order.
            total += 4;

            edge.SetRowSum(edge.GetRowSum() + 4);
            edge.SetSpan(total);
            edge.SetOrder(total);
            edge.SetSide(side);
            edges.Add(edge);

            // Together with the loop's own increment, this moves index past the whole accepted
            // window of patternLength widths.
            index += patternLength - 1;
        }
    }

    /// <summary>
    /// Returns null unless count is odd and the window fits in rows. A null result means the caller
    /// tries the next start index.
    /// </summary>
    private static Edge ExtractSymbol(sprᤸ rows, int start, int count, Document2 document)
    {
        if ((count & 1) == 0)
        {
            return null;
        }
        if (start + count > rows.Count)
        {
            return null;
        }

        int[] widths = new int[count];
        int sum = 0;
        for (int i = 0; i < count; i++)
        {
            widths[i] = rows.ᜀ(start + i);
            sum += widths[i];
        }

        // For count 7 this is (int)(3.5 - 0.5) = 3, the centre index. Its width is left out of the
        // average.
        int middle = (int)(count / 2d - 0.5);
        sum -= widths[middle];
        float average = (float)sum / (float)(count - 1);
        // tolerance is three quarters of the average, rounded. For widths 4,5,4,6,4,3,4, the
        // average is 24 / 6 = 4 and the tolerance is 3, so every width passes.
        float tolerance = (int)Math.Round(average / 2d + average / 4d);

        // This pass tests every width against the average, the centre included.
        for (int i = 0; i < count; i++)
        {
            if (Math.Abs(widths[i] - average) > tolerance)
            {
                return null;
            }
        }

        // The pairwise pass skips the centre, so only the outer widths must agree with one another
        // within tolerance.
        for (int i = 0; i < count; i++)
        {
            for (int j = i; j < count; j++)
            {
                if (i == middle || j == middle)
                {
                    continue;
                }
                if (Math.Abs(widths[i] - widths[j]) > tolerance)
                {
                    return null;
                }
            }
        }

        // The Edge spans rows indices start through start + count - 1 inclusive.
        return new Edge(rows, start, start + count - 1, document);
    }

    /// <summary>
    /// Applies the same odd-count, fit, average and pairwise tests as ExtractSymbol but only
    /// reports the result. The caller passes the rebuilt horizontal and vertical sequences with
    /// start 0.
    /// </summary>
    private static bool MatchesPattern(sprᤸ rows, int start, int count)
    {
        if ((count & 1) == 0)
        {
            return false;
        }
        if (start + count > rows.Count)
        {
            return false;
        }

        int[] widths = new int[count];
        int total = 0;
        for (int k = 0; k < count; k++)
        {
            widths[k] = rows.ᜀ(start + k);
            total += widths[k];
        }

        int center = (int)(count / 2d - 0.5);
        total -= widths[center];
        float mean = (float)total / (float)(count - 1);
        float allowed = (int)Math.Round(mean / 2d + mean / 4d);

        for (int k = 0; k < count; k++)
        {
            if (Math.Abs(widths[k] - mean) > allowed)
            {
                return false;
            }
        }

        for (int first = 0; first < count; first++)
        {
            for (int second = first; second < count; second++)
            {
                if (first == center || second == center)
                {
                    continue;
                }
                if (Math.Abs(widths[first] - widths[second]) > allowed)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
