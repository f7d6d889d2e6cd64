/*
 * Turns a canvas's drawn paths into line segments and finds table cells among them. Construction
 * sorts paths into lines and rectangles, then Finish adds rectangle and frame edges and has the
 * store merge, connect and pair the segments; Load must run afterwards. Load takes each pair's
 * best cell, splits the leftover horizontal and vertical segments into groups before and after
 * that cell, and matches each group again. SplitSegments and MatchGroup recurse into each other,
 * and every cell found is collected in _items.
 */
using System.Collections;
using System.Drawing;

internal class PageCache
{
    /// <summary>
    /// Filled by Load as an array copy of _items; stays null when no cell was found or Load has not
    /// run.
    /// </summary>
    private CellInfo[] _loadedPages;
    private readonly PageStore _store;
    private readonly Canvas4 _canvas;
    /// <summary>
    /// Holds CellInfo results in the order found: each pair's best cell first, then cells from its
    /// recursive sub-groups.
    /// </summary>
    private readonly ArrayList _items = new ArrayList();
    internal PageCache(Canvas4 canvas)
    {
        _canvas = canvas;
        _store = new PageStore(_canvas);
        _items.Clear();
        CollectSegments();
    }
    /// <summary>
    /// Builds the cache over an existing store without reading paths; only the Finish steps run,
    /// and _canvas stays unset.
    /// </summary>
    internal PageCache(PageStore store)
    {
        _store = store;
        Finish();
    }
    internal void Load()
    {
        // Each pair gets its own matcher; a pair with no best link adds nothing and its segments
        // are not split.
        for (int i = 0; i < _store.PairCount(); i++)
        {
            NetworkPair pair = _store.GetPair(i);
            TreeMatcher matcher = new TreeMatcher(pair);
            if (matcher.BestLink() == null)
                continue;
            _items.Add(matcher.BestLink());
            ArrayList firstIndices;
            // The first set is handled as horizontal (compared by Y against the cell's top and
            // bottom), the second as vertical (compared by X against left and right).
            SegmentList first = matcher.CollectUnusedFirst(out firstIndices);
            SplitSegments(true, first, firstIndices, matcher);
            ArrayList secondIndices;
            SegmentList second = matcher.CollectUnusedSecond(out secondIndices);
            SplitSegments(false, second, secondIndices, matcher);
        }
        if (_items.Count == 0)
            return;
        _loadedPages = new CellInfo[_items.Count];
        for (int i = 0; i < _items.Count; i++)
        {
            _loadedPages[i] = (CellInfo)_items[i];
        }
    }
    /// <summary>
    /// Three-state scan over segments in stored order. State 0 gathers segments starting before the
    /// cell and closes the group with the cell's top or left edge. State 1 skips segments starting
    /// within the cell. State 2 opens a new group with the bottom or right edge and gathers every
    /// remaining segment. Each group holding more than its bounding edge goes to MatchGroup. The
    /// first segment past the cell ends state 0, so the scan relies on segments being ordered by
    /// start coordinate.
    /// </summary>
    private void SplitSegments(bool horizontal, SegmentList segments, ArrayList indices, TreeMatcher matcher)
    {
        int state = 0;
        SegmentList part = new SegmentList();
        ArrayList partIndices = new ArrayList();
        for (int i = 0; i < segments.Count(); i++)
        {
            LineSegment2 segment = segments.GetAt(i);
            switch (state)
            {
                case 0:
                    {
                        bool passed = !IsBefore(segment, horizontal, matcher.BestLink());
                        if (!passed)
                        {
                            part.AddSegment(segment);
                            partIndices.Add(i);
                        }
                        if (passed || i == segments.Count() - 1)
                        {
                            part.AddSegment(horizontal ? matcher.BestLink().TopEdge() : matcher.BestLink().LeftEdge());
                            state = 1;
                            if (part.Count() > 1)
                            {
                                MatchGroup(horizontal, part, partIndices, indices, matcher);
                                partIndices.Clear();
                            }
                            else
                            {
                                // No segment lay before the cell, so the current segment is
                                // scanned again in state 1 instead of being skipped.
                                i--;
                            }
                        }
                        break;
                    }
                case 1:
                    if (IsAfter(segment, horizontal, matcher.BestLink()))
                    {
                        part = new SegmentList();
                        state = 2;
                        // Steps back so the segment that ended state 1 becomes the first member of
                        // the after-group in state 2.
                        i--;
                    }
                    break;
                case 2:
                    if (part.Count() == 0)
                        part.AddSegment(horizontal ? matcher.BestLink().BottomEdge() : matcher.BestLink().RightEdge());
                    part.AddSegment(segment);
                    partIndices.Add(i);
                    // The after-group is matched only at the last segment; a count above one means
                    // it holds at least one segment besides the bounding edge.
                    if (i == segments.Count() - 1 && part.Count() > 1)
                        MatchGroup(horizontal, part, partIndices, indices, matcher);
                    break;
            }
        }
    }
    /// <summary>
    /// Matches one group against all crossing segments of the parent network: horizontal groups go
    /// with the verticals, vertical groups with the horizontals. It records the sub-cell and splits
    /// the sub-matcher's leftovers the same way. It then marks, in the parent matcher, the group's
    /// segments that the sub-matcher used.
    /// </summary>
    private void MatchGroup(bool horizontal, SegmentList part, ArrayList partIndices, ArrayList indices, TreeMatcher matcher)
    {
        NetworkPair pair = new NetworkPair();
        pair.AddSegments(part);
        pair.AddSegments(horizontal ? matcher.Network().Verticals() : matcher.Network().Horizontals());
        TreeMatcher subMatcher = new TreeMatcher(pair);
        if (subMatcher.BestLink() == null)
            return;
        _items.Add(subMatcher.BestLink());
        ArrayList secondIndices;
        SegmentList second = subMatcher.CollectUnusedSecond(out secondIndices);
        SplitSegments(false, second, secondIndices, subMatcher);
        ArrayList firstIndices;
        SegmentList first = subMatcher.CollectUnusedFirst(out firstIndices);
        SplitSegments(true, first, firstIndices, subMatcher);
        // partIndices gives each member's position in the leftover list, and indices maps that
        // position to the parent's own segment index, so the used flag lands on the original
        // segment.
        for (int i = 0; i < partIndices.Count; i++)
        {
            if (horizontal)
            {
                if (subMatcher.FirstUsed()[i])
                    matcher.FirstUsed()[(int)indices[(int)partIndices[i]]] = true;
            }
            else if (subMatcher.SecondUsed()[i])
            {
                matcher.SecondUsed()[(int)indices[(int)partIndices[i]]] = true;
            }
        }
    }
    /// <summary>
    /// Only the start point is compared, and strictly: with a cell bottom of 100, a horizontal
    /// segment starting at Y 120 is after it, but one at Y 100 is not.
    /// </summary>
    private static bool IsAfter(LineSegment2 segment, bool horizontal, CellInfo cell)
    {
        if (horizontal)
            return segment.StartPoint().Y > cell.Bounds().Bottom;
        return segment.StartPoint().X > cell.Bounds().Right;
    }
    /// <summary>
    /// Mirror of IsAfter: with a cell top of 100, a horizontal segment starting at Y 80 lies before
    /// it; the end point is ignored.
    /// </summary>
    private static bool IsBefore(LineSegment2 segment, bool horizontal, CellInfo cell)
    {
        if (horizontal)
            return segment.StartPoint().Y < cell.Bounds().Top;
        return segment.StartPoint().X < cell.Bounds().Left;
    }
    private void CollectSegments()
    {
        // Entries that are not ChartPath are skipped; each shape's layer is set to its index in
        // the path list.
        for (int i = 0; i < _store.Paths().Count; i++)
        {
            ChartPath path = _store.Paths()[i] as ChartPath;
            if (path == null)
                continue;
            if (LineSegment2.IsLine(path))
            {
                LineSegment2 line = new LineSegment2(path);
                line.SetLayer(i);
                _store.AddSegment(line);
            }
            else if (Element2.IsRectangle(path))
            {
                Element2 rectangle = new Element2(path);
                rectangle.SetLayer(i);
                RectangleF bounds = rectangle.Bounds();
                // A rectangle under 3 units in either dimension, such as 200 by 2, is treated as a
                // rule. If IsThin holds it becomes one line; otherwise its four edges are stored
                // as separate segments.
                if (bounds.Width < 3f || bounds.Height < 3f)
                {
                    if (rectangle.IsThin())
                    {
                        _store.AddSegment(rectangle.ToLine());
                    }
                    else
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            _store.AddSegment(rectangle.Edges()[j]);
                        }
                    }
                }
                else
                {
                    _store.Rectangles().Add(rectangle);
                }
            }
        }
        Finish();
    }
    /// <summary>
    /// Order matters: rectangle and frame edges are added before MergeSegments and ConnectSegments,
    /// and BuildPairs works on the merged, connected set.
    /// </summary>
    private void Finish()
    {
        _store.AddSegments(_store.Rectangles().GetEdges());
        _store.AddSegments(CollectItems());
        _store.MergeSegments();
        _store.ConnectSegments();
        _store.BuildPairs();
    }
    /// <summary>
    /// Returns the four edges of every frame in the store as one list.
    /// </summary>
    internal SegmentList CollectItems()
    {
        SegmentList segments = new SegmentList();
        for (int i = 0; i < _store.Frames().Count(); i++)
        {
            for (int j = 0; j < 4; j++)
            {
                segments.AddSegment(_store.Frames().GetAt(i).Edges()[j]);
            }
        }
        return segments;
    }
    internal PageStore Store
    {
        get { return _store; }
    }
    internal CellInfo[] LoadedPages
    {
        get { return _loadedPages; }
    }
}
