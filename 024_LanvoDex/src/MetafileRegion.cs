/*
 * Holds a region as a bounding rectangle plus a list of RectangleF pieces, and fills both from one
 * of two binary layouts. ParseRegion reads a scan-based layout in which each scan gives one
 * rectangle for each left/right pair. LoadRegion reads a plain list of rectangles. Both methods
 * clear Regions once the header is read, so loading again replaces the earlier pieces instead of
 * adding to them.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class MetafileRegion : EmfRecord
{
    private readonly ArrayList regions = new ArrayList();
    private RectangleF bounds = RectangleF.Empty;
    private int pageIndex;

    internal RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    internal ArrayList Regions
    {
        get { return regions; }
    }

    public MfGdiObjectType ObjectType
    {
        get { return MfGdiObjectType.Region; }
    }

    public int PageIndex
    {
        get { return pageIndex; }
        set { pageIndex = value; }
    }

    internal void ParseRegion(MetafileReader reader)
    {
        // Any read failure is swallowed, which leaves the bounds and any rectangles added before
        // the failure.
        try
        {
            reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadInt32();
            reader.ReadInt16();
            int scanCount = reader.ReadInt16();
            reader.ReadInt16();
            bounds = reader.ReadRectangle();
            regions.Clear();
            for (int i = 0; i < scanCount; i++)
            {
                int pointCount = reader.ReadUInt16();
                int top = reader.ReadUInt16();
                int bottom = reader.ReadUInt16();
                // Each pair shares the scan's top and bottom. Example: pointCount 4, top 10,
                // bottom 20 and values 5, 15, 30, 40 give the rectangles (5,10,10,10) and
                // (30,10,10,10).
                for (int j = 0; j < pointCount / 2; j++)
                {
                    int left = reader.ReadUInt16();
                    int right = reader.ReadUInt16();
                    regions.Add(new RectangleF(left, top, right - left, bottom - top));
                }
                reader.ReadUInt16();
            }
        }
        catch (Exception)
        {
        }
    }

    internal void LoadRegion(BinaryReader2 reader)
    {
        // Only the third Int32, the rectangle count, is kept; the other three header values are
        // skipped.
        reader.ReadInt32();
        reader.ReadInt32();
        int count = reader.ReadInt32();
        reader.ReadInt32();
        bounds = reader.ReadRectangle();
        regions.Clear();
        for (int i = 0; i < count; i++)
        {
            regions.Add(reader.ReadRectangle());
        }
    }
}
