/*
 * Groups segments into regions and then merges regions whose bounds intersect. The constructor
 * wraps the canvas in a cursor and collects the canvas's annotations. LoadSource and AddSegment
 * put each segment into the first region that accepts it, or into a new region. ComputeOverlaps
 * then folds intersecting regions together until none are left, and RefreshRegions and
 * UpdateRegions run a per-region step over every remaining region. Handle is created from the
 * cursor on first use and cached.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using LanvoDex.Collections;
using LanvoDex.Annotations.Appearance;

[System.Reflection.DefaultMember("Item")]
internal class RegionCollection
{
#region Fields

    private readonly ArrayList regions;

    private CursorReader cursor;

    private NodeHandle handle;

    private ArrayList annotations;
#endregion

#region Constructors

    internal RegionCollection(Canvas2 canvas) :
        base()
    {
        regions = new ArrayList();
        cursor = new CursorReader(new NodeAdapter(canvas));
        cursor.hqg(-1);
        LoadAnnotations(canvas);
    }
#endregion

#region Properties

    internal CursorReader Cursor()
    {
        return cursor;
    }

    internal NodeHandle Handle()
    {
        if (handle == null)
        {
            if (Cursor() == null)
            {
                throw new InvalidOperationException("");
            }
            handle = Cursor().tdp();
        }
        return handle;
    }

    internal int Count()
    {
        return regions.Count;
    }

    internal Region2 GetRegion(int index)
    {
        return (Region2)regions[index];
    }

    internal ArrayList PendingAnnotations()
    {
        return annotations;
    }
#endregion

#region Methods

    internal void LoadSource(SegmentList segments)
    {
        for (int i = 0; i < segments.SegmentCount(); i++)
        {
            AddSegment(segments.afuo(i));
        }
    }

    internal void AddSegment(Segment segment)
    {
        // IndexOfRegion returns the first region whose ndv accepts the segment, or -1 when none
        // does.
        int num = IndexOfRegion(segment);
        if (num == -1)
        {
            Region2 region = new Region2();
            region.ndw(segment);
            AddRegion(region);
        }
        else
        {
            GetRegion(num).ndw(segment);
        }
    }

    internal void ComputeOverlaps()
    {
        // Entries mark regions absorbed into another, indexed by their position before any
        // removal.
        bool[] flagArray = new bool[Count()];
        bool flag = true;
        // Whole passes repeat as long as the previous one merged something, so the loop stops only
        // after a pass with no merge.
        while (flag)
        {
            flag = false;
            for (int i = Count() - 1; i >= 0; i--)
            {
                if (flagArray[i])
                {
                    continue;
                }
                for (int j = i - 1; j >= 0; j--)
                {
                    if (flagArray[j])
                    {
                        continue;
                    }
                    RectangleF rectangleF = RectangleF.Intersect(GetRegion(i).ndz(), GetRegion(j).ndz());
                    // RectangleF.Intersect yields an empty rectangle when there is no overlap, so
                    // regions that only touch still count. Example: (0,0,10,10) and (10,0,10,10)
                    // give width 0 and height 10, so they merge.
                    if (rectangleF.Width != 0f || rectangleF.Height != 0f)
                    {
                        // The earlier region j is folded into the later region i and then skipped
                        // in all later comparisons.
                        GetRegion(i).__n5feceb66ffc86f38d952786c(GetRegion(j));
                        flagArray[j] = true;
                        flag = true;
                    }
                }
            }
        }
        // Removal runs from the end so that earlier indices still match the positions flagArray
        // recorded.
        for (int i = Count() - 1; i >= 0; i--)
        {
            if (flagArray[i])
            {
                regions.RemoveAt(i);
            }
        }
    }

    internal void RefreshRegions()
    {
        for (int i = 0; i < Count(); i++)
        {
            GetRegion(i).ndy();
        }
    }

    internal void UpdateRegions()
    {
        for (int i = 0; i < Count(); i++)
        {
            GetRegion(i).ndx();
        }
    }

    private int IndexOfRegion(Segment segment)
    {
        int num = -1;
        for (int i = 0; i < Count(); i++)
        {
            if (GetRegion(i).ndv(segment))
            {
                num = i;
                break;
            }
        }
        return num;
    }

    private void AddRegion(Region2 region)
    {
        regions.Add(region);
    }

    private void LoadAnnotations(Canvas2 canvas)
    {
        annotations = new ArrayList();
        ChartContext2 context = canvas;
        // When the first child is a TreeNode, annotations are collected from that child's children
        // instead of the canvas's own.
        if (context.igh() > 0 && context.igg(0) is TreeNode)
        {
            context = context.igg(0) as ChartContext2;
        }
        for (int i = 0; i < context.igh(); i++)
        {
            Annotation annotation = context.igg(i) as Annotation;
            // Children that are not annotations are skipped.
            if (annotation == null)
            {
                continue;
            }
            annotations.Add(annotation);
        }
    }
#endregion
}
