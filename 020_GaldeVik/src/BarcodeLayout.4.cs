/*
 * Turns the segments yielded by an edge enumerator into decoded text records added to a
 * caller-supplied list, and estimates a cell size from a rectangular image region. CollectPaths
 * traverses each segment's selected side into an EdgeList and anchors every edge at a centroid. It
 * then merges groups when there are several edges, builds up to two layout candidates per ready
 * edge and decodes each surviving one. ComputeEdgeCost thresholds pixels into a bit matrix,
 * compares adjacent columns and counts sharp jumps in that sequence to get a cell count, writing
 * the shared static CellHeight and CellWidth.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class BarcodeLayout
{
    /// <summary>
    /// Returns null when no edges were collected, when no candidate became an EncodingInput, or
    /// when any decode step throws; otherwise returns the same result list with one record added
    /// per non-blank decoded text.
    /// </summary>
    internal static PathBuilderList CollectPaths(IEdgeEnumerator edges, sprᤠ image, PathBuilderList result)
    {
        EdgeList edgeList = new EdgeList();
        while (edges.MoveNext())
        {
            Document2 document = edges.CurrentSegment();
            int sideIndex = document.ᜃ();
            sprᤸ side = document.ᜀ(sideIndex);
            TraverseSide(side, 0, document, edgeList, image);
        }
        // An empty edge list would make the index-0 access below fail, so the method exits here.
        if (edgeList.Count == 0)
        {
            return null;
        }
        foreach (Edge edge in edgeList)
        {
            edge.SetAnchor(ComputeCentroid(edge, image));
        }
        // A single edge has nothing to merge with, so it is marked ready directly; with more
        // edges, MergeCellGroups decides readiness.
        if (edgeList.Count <= 1)
        {
            edgeList.ᜀ(0).SetReady(true);
        }
        else
        {
            MergeCellGroups(edgeList, image);
        }

        ArrayList inputs = new ArrayList();
        foreach (Edge edge in edgeList)
        {
            if (!edge.GetReady())
            {
                continue;
            }
            ArrayList candidates = new ArrayList();
            LayoutInfo layoutInfo;
            LayoutInfo groupedInfo;
            sprᤨ grouped = BuildBarLayout(edge, image, true, out groupedInfo);
            if (grouped != null)
            {
                candidates.Add(grouped);
            }
            // Each build keeps its own layout, so each candidate carries the layout from the
            // build that produced it.
            sprᤨ single = BuildBarLayout(edge, image, false, out layoutInfo);
            if (single != null)
            {
                candidates.Add(single);
            }
            // A candidate whose matrix test succeeds against an already accepted input is cleared,
            // and at most one candidate is cleared per existing input.
            foreach (EncodingInput existing in inputs)
            {
                for (int i = 0; i < candidates.Count; i++)
                {
                    if (candidates[i] != null && (candidates[i] as sprᤨ).ᜀ(existing.Matrix))
                    {
                        candidates[i] = null;
                        break;
                    }
                }
            }
            foreach (sprᤨ candidate in candidates)
            {
                if (candidate == null)
                {
                    continue;
                }
                // A failed construction is swallowed, so one bad candidate does not discard the
                // others.
                try
                {
                    inputs.Add(new EncodingInput(candidate, edge.GetSide(), candidate == grouped ? groupedInfo : layoutInfo));
                }
                catch
                {
                }
            }
        }
        if (inputs.Count == 0)
        {
            return null;
        }

        try
        {
            foreach (EncodingInput input in inputs)
            {
                StringList2 symbols;
                string encoded = EncodeSymbol(input, out symbols);
                string text = BarcodeDecoder.Decode(encoded);
                // Null or whitespace-only results are skipped rather than producing empty records.
                if (text == null || text.Trim() == "")
                {
                    continue;
                }
                TextVinRecord record = new TextVinRecord(text.ToCharArray(), EncodingMode.ᜠ);
                LayoutInfo mask = input.Mask;
                // Mask points are copied only when the layout has something set.
                if (!mask.AreAllEmpty)
                {
                    Point[] points = input.Mask.ToPoints();
                    for (int i = 0; i < points.Length; i++)
                    {
                        record.Points().Add(points[i]);
                    }
                }
                result.Add(record);
            }
        }
        catch
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Returns -1 when end is not below start; otherwise it returns the estimated cell count and
    /// also sets CellHeight and CellWidth.
    /// </summary>
    private static int ComputeEdgeCost(sprᤠ image, Point start, Point end)
    {
        int height = end.Y - start.Y;
        if (height <= 0)
        {
            return -1;
        }
        ByteMatrix matrix = new ByteMatrix(end.X - start.X, end.Y - start.Y);
        for (int x = 0; x < matrix.Rows(); x++)
        {
            for (int y = 0; y < matrix.Columns(); y++)
            {
                // Pixels darker than 128 become 1 and all others 0, read at an offset from start.
                byte bit = (byte)((image.ᜀ(start.X + x, start.Y + y) < 128) ? 1 : 0);
                matrix.ᜀ(x, y, bit);
            }
        }

        PathList columns = new PathList();
        for (int col = 0; col < matrix.Columns(); col++)
        {
            sprᤸ column = new sprᤸ();
            columns.Add(column);
            for (int row = 0; row < matrix.Rows(); row++)
            {
                column.Add((int)matrix.ᜀ(row, col));
            }
        }

        // Each difference is the length mismatch plus the positions where two adjacent columns
        // disagree; columns 0,1,1 and 1,1,0 give 2.
        sprᤸ differences = new sprᤸ();
        for (int i = 1; i < columns.Count; i++)
        {
            sprᤸ previous = columns.ᜀ(i - 1);
            sprᤸ current = columns.ᜀ(i);
            int common = Math.Min(current.Count, previous.Count);
            int difference = Math.Abs(current.Count - previous.Count);
            for (int j = 0; j < common; j++)
            {
                difference += Math.Abs(current.ᜀ(j) - previous.ᜀ(j));
            }
            differences.Add(difference);
        }

        // Zero differences are raised to 1 so the ratio division below never divides by zero.
        int count = 0;
        for (int i = 0; i < differences.Count; i++)
        {
            if (differences.ᜀ(i) == 0)
            {
                differences.ᜂ(i, 1);
            }
        }

        // Ratios at or below 1 are clamped to 1, so only growth counts; a jump from 2 to 12 gives
        // 6.
        sprᜳ ratios = new sprᜳ();
        for (int i = 1; i < differences.Count; i++)
        {
            int current = differences.ᜀ(i);
            int previous = differences.ᜀ(i - 1);
            float ratio = (float)current / (float)previous;
            if (ratio <= 1f)
            {
                ratio = 1f;
            }
            ratios.Add(ratio);
        }

        // The leading run of 1s is reset to 0, stopping before the last entry.
        for (int i = 0; i < differences.Count - 1; i++)
        {
            if (differences.ᜀ(i) != 1)
            {
                break;
            }
            differences.ᜂ(i, 0);
        }

        // Consecutive rising ratios are multiplied into one, so a gradual rise of 3 then 2 becomes
        // 6 and passes the threshold once.
        for (int i = 1; i < ratios.Count; i++)
        {
            float ratio = ratios.ᜀ(i);
            if (ratio > 1f && i < ratios.Count - 1 && ratios.ᜀ(i + 1) > 1f)
            {
                ratios.ᜀ(i, ratios.ᜀ(i) * ratios.ᜀ(i + 1));
                ratios.RemoveAt(i + 1);
                i--;
            }
        }

        // Each merged ratio above 5 marks another cell, and the increment afterwards adds the
        // first cell.
        foreach (float value in ratios)
        {
            if (value > 5f)
            {
                count++;
            }
        }
        count++;

        // When the sequence ends nonzero and the last zero run ended more than two entries before
        // the end, one cell is taken back.
        int lastGap = -1;
        if (differences.ᜀ(differences.Count - 1) > 0)
        {
            for (int i = differences.Count - 2; i >= 0; i--)
            {
                if (differences.ᜀ(i) != 0 && differences.ᜀ(i + 1) == 0)
                {
                    lastGap = i;
                    break;
                }
            }
            if (lastGap >= 0 && differences.Count - 1 > lastGap + 2)
            {
                count--;
            }
        }

        // Height over count is snapped to a whole number when close to one: 97/12 ≈ 8.08 becomes
        // 8, and 95/12 ≈ 7.92 becomes 8.
        CellHeight = (float)height / (float)count;
        if (Math.Abs((int)CellHeight - CellHeight) <= 0.1)
        {
            CellHeight = (int)CellHeight;
        }
        else if (Math.Abs((int)CellHeight - CellHeight) >= 0.9)
        {
            CellHeight = (int)CellHeight + 1;
        }
        CellWidth = CellHeight;
        return count;
    }
}
