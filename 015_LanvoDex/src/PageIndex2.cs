/*
 * Groups line segments of a shape into SelectionOverlay objects. The constructor wraps the shape
 * in a GroupNode at level -1 and gathers its PathGeometry2 children into the pending list. Add
 * puts each segment into the first overlay that reports it visible, or into a new one, and Collect
 * does this for every box of a BoxList. RemoveOverlaps then folds intersecting overlays together,
 * and RunAll and FinishAll call LinkEdges and UnlinkEdges on each remaining overlay.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

[DefaultMember("Item")]
internal class PageIndex2
{
    private ArrayList overlays;
    private GroupNode reader;
    private SegmentList result;
    private ArrayList pending;

    internal PageIndex2(SizedShape shape)
    {
        this.overlays = new ArrayList();
        this.reader = new GroupNode(new ShapeRegion(shape));
        this.reader.SetLevel(-1);
        this.LoadPaths(shape);
    }

    internal GroupNode Reader()
    {
        return this.reader;
    }

    /// <summary>
    /// Built from the GroupNode's node list on the first call and cached for later calls.
    /// </summary>
    internal SegmentList Result()
    {
        if (this.result == null)
        {
            // Throws when converting the GroupNode to a ShapeRegion yields null.
            if (!((ShapeRegion)this.Reader() != null))
            {
                throw new InvalidOperationException("");
            }
            this.result = this.Reader().GetNodeList();
        }
        return this.result;
    }

    internal int Count()
    {
        return this.overlays.Count;
    }

    internal SelectionOverlay GetItem(int index)
    {
        return (SelectionOverlay)this.overlays[index];
    }

    internal ArrayList Pending()
    {
        return this.pending;
    }

    internal void Collect(BoxList boxes)
    {
        for (int i = 0; i < boxes.Count(); i++)
        {
            this.Add(boxes.GetBox(i));
        }
    }

    internal void Add(LineSegment3 segment)
    {
        // First match wins: when several overlays accept the segment, only the lowest index
        // receives it.
        int index = this.FindIndex(segment);
        if (index != -1)
        {
            this.GetItem(index).ProcessEdges(segment);
            return;
        }
        SelectionOverlay overlay = new SelectionOverlay();
        overlay.ProcessEdges(segment);
        this.AddOverlay(overlay);
    }

    internal void RemoveOverlaps()
    {
        // Flags are indexed by position, which stays valid because nothing is removed until all
        // passes finish.
        bool[] merged = new bool[this.Count()];
        bool changed;
        // Passes repeat until one merges nothing.
        do
        {
            changed = false;
            for (int i = this.Count() - 1; i >= 0; i--)
            {
                if (merged[i])
                {
                    continue;
                }
                for (int j = i - 1; j >= 0; j--)
                {
                    if (merged[j])
                    {
                        continue;
                    }
                    RectangleF intersection = RectangleF.Intersect(this.GetItem(i).GetBounds(), this.GetItem(j).GetBounds());
                    // Intersect returns an empty rectangle for disjoint bounds, but edge contact
                    // counts: (0,0,10,10) and (10,0,5,10) meet in (10,0,0,10), height 10, so they
                    // merge; a shared corner alone gives 0 by 0 and does not.
                    if (intersection.Width != 0f || intersection.Height != 0f)
                    {
                        // The higher-index overlay absorbs the lower one, which is flagged and
                        // skipped from then on.
                        this.GetItem(i).Merge(this.GetItem(j));
                        merged[j] = true;
                        changed = true;
                    }
                }
            }
        }
        while (changed);
        // Removal runs from the end so the lower indexes still to be checked stay valid.
        for (int k = this.Count() - 1; k >= 0; k--)
        {
            if (merged[k])
            {
                this.overlays.RemoveAt(k);
            }
        }
    }

    internal void FinishAll()
    {
        for (int i = 0; i < this.Count(); i++)
        {
            this.GetItem(i).UnlinkEdges();
        }
    }

    internal void RunAll()
    {
        for (int i = 0; i < this.Count(); i++)
        {
            this.GetItem(i).LinkEdges();
        }
    }

    private int FindIndex(LineSegment3 segment)
    {
        int found = -1;
        for (int i = 0; i < this.Count(); i++)
        {
            if (this.GetItem(i).IsVisible(segment))
            {
                found = i;
                break;
            }
        }
        return found;
    }

    private void AddOverlay(SelectionOverlay overlay)
    {
        this.overlays.Add(overlay);
    }

    private void LoadPaths(SizedShape shape)
    {
        this.pending = new ArrayList();
        ChartElement element = shape;
        // If the first child is a series element, its children are scanned instead and the shape's
        // other direct children are ignored.
        if (element.ChildCount() > 0 && (object)element.GetChild(0) is ChartSeriesElement)
        {
            element = (object)element.GetChild(0) as ChartElement;
        }
        for (int i = 0; i < element.ChildCount(); i++)
        {
            // Only direct children are examined, and any that are not PathGeometry2 are skipped.
            PathGeometry2 path = (object)element.GetChild(i) as PathGeometry2;
            if (path != null)
            {
                this.pending.Add(path);
            }
        }
    }
}
