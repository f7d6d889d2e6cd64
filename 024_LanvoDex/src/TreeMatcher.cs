/*
 * Finds a nested grid of cells where two sets of segments cross, and records which segments the
 * chosen grid uses. The constructor sorts the first set horizontally and the second vertically,
 * then calcLongest runs the recursive findLongest. findLongest takes two bounding lines, collects
 * the segments of the other set that connect to both, builds the outer cell from them and recurses
 * into each gap with the roles swapped, nesting sub-cells inside it. The flags in block and pblock
 * are set as cells are built and are read back by the Collect and Used methods.
 */
using System;
using System.Collections;
using System.Drawing;

class TreeMatcher
{
    /// <summary>
    /// Used flags for second segments, indexed like SecondSegments and set in getOuterRectangle.
    /// </summary>
    private bool[] block;
    /// <summary>
    /// Used flags for first segments, indexed like FirstSegments.
    /// </summary>
    private bool[] pblock;
    /// <summary>
    /// Root of the cell tree chosen by calcLongest, or null when none was found.
    /// </summary>
    private CellInfo longest;
    private readonly NetworkPair graph;

    internal TreeMatcher(NetworkPair network)
    {
        this.graph = network;
        // With fewer than two segments in either set no cell can be bounded, so longest, block and
        // pblock stay null.
        if (this.graph.FirstSegments().Count() > 1 && this.graph.SecondSegments().Count() > 1)
        {
            this.graph.FirstSegments().SortHorizontal();
            this.graph.SecondSegments().SortVertical();
            this.block = new bool[this.graph.SecondSegments().Count()];
            this.pblock = new bool[this.graph.FirstSegments().Count()];
            this.calcLongest();
        }
    }

    private void calcLongest()
    {
        // First pass: pairs of second segments act as bounding lines.
        this.findLongest(false, 0, this.graph.FirstSegments().Count() - 1, 0, this.graph.SecondSegments().Count() - 1, ref this.longest);
        CellInfo line = this.longest;
        // Snapshots of the first pass's flags, restored below if the second pass does not win.
        bool[] pbloc = (bool[])(this.pblock.Clone());
        bool[] bloc = (bool[])(this.block.Clone());
        if (this.longest == null || this.longest.GetLength() == 0)
        {
            // Flags left by the failed pass are cleared so the pass starting from first segments
            // begins fresh.
            this.removeBlocked();
            this.longest = null;
            this.findLongest(true, 0, this.graph.FirstSegments().Count() - 1, 0, this.graph.SecondSegments().Count() - 1, ref this.longest);
        }
        // The second result is kept only if it exists and is strictly longer; with both results
        // null, the first pass's flags are restored.
        if (this.longest != null && (line == null || this.longest.GetLength() > line.GetLength()))
        {
            return;
        }
        this.longest = line;
        this.pblock = pbloc;
        this.block = bloc;
    }

    private void removeBlocked()
    {
        DrawingUtils.FillArray(this.pblock, false);
        DrawingUtils.FillArray(this.block, false);
    }

    private void findLongest(bool useFirst, int lowA, int highA, int lowB, int highB, ref CellInfo result)
    {
        // Decides by useFirst which index pair holds the bounding lines and which is scanned for
        // crossings.
        getSwappedIfNecessary(useFirst, lowA, highA, highB, lowB, out int first, out int last, out int from, out int to);
        ArrayList orderedPoints = this.getOrderedPoints(!useFirst, from, to, this.getOneOfLines(useFirst, first), this.getOneOfLines(useFirst, last));
        // With at most one crossing no cell fits, so the first bounding line moves inward while
        // lines stay apart, e.g. first 0, last 3 retries with 1 and 3, then 2 and 3.
        if (orderedPoints.Count <= 1)
        {
            if (first + 1 < last)
            {
                if (useFirst)
                {
                    this.findLongest(useFirst, first + 1, last, from, to, ref result);
                    return;
                }
                this.findLongest(useFirst, from, to, first + 1, last, ref result);
            }
            return;
        }

        CellInfo cell = this.getOuterRectangle(useFirst, orderedPoints, first, last, 0, orderedPoints.Count - 1);
        if (cell == null)
        {
            return;
        }
        // At the top level the first cell becomes the root; in recursive calls result is the
        // parent cell and the new one is added inside it.
        if (result != null)
        {
            result.AddInner(cell);
        }
        else
        {
            result = cell;
        }

        // With exactly two crossings the only gap is the cell just built, so there is nothing
        // finer to search.
        if (orderedPoints.Count <= 2)
        {
            return;
        }

        // Each neighbouring pair of crossings becomes the bounding lines of a sub-search with
        // useFirst flipped, limited to the current bounding range, and its cells attach to cell.
        for (int i = 0; i < orderedPoints.Count - 1; i++)
        {
            if (!useFirst)
            {
                this.findLongest(!useFirst, (int)orderedPoints[i], (int)orderedPoints[i + 1], first, last, ref cell);
            }
            else
            {
                this.findLongest(!useFirst, first, last, (int)orderedPoints[i], (int)orderedPoints[i + 1], ref cell);
            }
        }
    }

    private static void getSwappedIfNecessary(bool useFirst, int lowA, int highA, int highB, int lowB, out int lineLow, out int lineHigh, out int rangeLow, out int rangeHigh)
    {
        if (useFirst)
        {
            lineLow = lowA;
            lineHigh = highA;
            rangeLow = lowB;
            rangeHigh = highB;
        }
        else
        {
            lineLow = lowB;
            lineHigh = highB;
            rangeLow = lowA;
            rangeHigh = highA;
        }
    }

    private LineSegment2 getOneOfLines(bool useFirst, int index)
    {
        if (!useFirst)
        {
            return this.graph.SecondSegments().GetAt(index);
        }
        return this.graph.FirstSegments().GetAt(index);
    }

    /// <summary>
    /// Returns, in ascending order, the indices from..to of the chosen set's segments that connect
    /// to both lines; empty when from exceeds to.
    /// </summary>
    private ArrayList getOrderedPoints(bool useFirst, int from, int to, LineSegment2 lineA, LineSegment2 lineB)
    {
        ArrayList arrayList = new ArrayList();
        SegmentList list;
        if (useFirst)
        {
            list = this.graph.FirstSegments();
        }
        else
        {
            list = this.graph.SecondSegments();
        }

        for (int i = from; i <= to; i++)
        {
            LineSegment2 segment = list.GetAt(i);
            if (segment.IsConnectedWith(lineA) && segment.IsConnectedWith(lineB))
            {
                arrayList.Add(i);
            }
        }

        return arrayList;
    }

    /// <summary>
    /// Builds the cell from the outermost crossings and the two bounding lines, and marks those
    /// four segments used before the size check, so a rejected zero-width or zero-height cell still
    /// leaves its flags set.
    /// </summary>
    private CellInfo getOuterRectangle(bool useFirst, ArrayList indices, int first, int last, int startIndex, int endIndex)
    {
        CellInfo cell;
        if (useFirst)
        {
            cell = new CellInfo(this.graph.SecondSegments().GetAt((int)indices[startIndex]), this.graph.FirstSegments().GetAt(first), this.graph.SecondSegments().GetAt((int)indices[endIndex]), this.graph.FirstSegments().GetAt(last), !useFirst);
            this.pblock[first] = (this.pblock[last] = true);
            this.block[(int)indices[startIndex]] = (this.block[(int)indices[endIndex]] = true);
        }
        else
        {
            cell = new CellInfo(this.graph.SecondSegments().GetAt(first), this.graph.FirstSegments().GetAt((int)indices[startIndex]), this.graph.SecondSegments().GetAt(last), this.graph.FirstSegments().GetAt((int)indices[endIndex]), !useFirst);
            this.pblock[(int)indices[startIndex]] = (this.pblock[(int)indices[endIndex]] = true);
            this.block[first] = (this.block[last] = true);
        }

        RectangleF rectangleF = cell.GetBounds();
        if (rectangleF.Width <= 0f)
        {
            return null;
        }
        RectangleF rectangleF2 = cell.GetBounds();
        if (rectangleF2.Height <= 0f)
        {
            return null;
        }

        return cell;
    }

    /// <summary>
    /// Null when the constructor skipped the search or no cell was found.
    /// </summary>
    internal CellInfo BestLink()
    {
        return this.longest;
    }

    /// <summary>
    /// Second segments not used by any built cell, with their positions in SecondSegments in the
    /// parallel indices list.
    /// </summary>
    internal SegmentList CollectUnusedSecond(out ArrayList indices)
    {
        indices = new ArrayList();
        SegmentList list = new SegmentList();
        for (int i = 0; i < this.block.Length; i++)
        {
            if (this.block[i])
            {
                continue;
            }
            list.AddSegment(this.graph.SecondSegments().GetAt(i));
            indices.Add(i);
        }
        return list;
    }

    /// <summary>
    /// Same as CollectUnusedSecond, but for first segments using pblock.
    /// </summary>
    internal SegmentList CollectUnusedFirst(out ArrayList indices)
    {
        indices = new ArrayList();
        SegmentList list = new SegmentList();
        for (int i = 0; i < this.pblock.Length; i++)
        {
            if (this.pblock[i])
            {
                continue;
            }
            list.AddSegment(this.graph.FirstSegments().GetAt(i));
            indices.Add(i);
        }
        return list;
    }

    /// <summary>
    /// Returns the field itself, so changes by the caller affect later Collect calls.
    /// </summary>
    internal bool[] SecondUsed()
    {
        return this.block;
    }

    internal bool[] FirstUsed()
    {
        return this.pblock;
    }

    internal NetworkPair Network()
    {
        return this.graph;
    }
}
