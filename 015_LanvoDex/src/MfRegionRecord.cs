/*
 * Reads a metafile region record into a bounding rectangle and a list of RectangleF pieces that
 * make up the region. The 16-bit ReadFrom decodes scan lines, each giving one vertical band and
 * several horizontal spans. The 32-bit ReadFrom reads a count followed by that many rectangles.
 * Both clear Regions before filling it.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class MfRegionRecord : MfObject
{
    /// <summary>
    /// Callers get this same list through Regions, so changes they make show here.
    /// </summary>
    private readonly ArrayList regions = new ArrayList();
    private RectangleF bounds = RectangleF.Empty;

    internal RectangleF Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    internal ArrayList Regions
    {
        get
        {
            return regions;
        }
    }

    public MfGdiObjectType ObjectType
    {
        get
        {
            return MfGdiObjectType.Region;
        }
    }

    private int handle;

    public int Handle
    {
        get
        {
            return handle;
        }
        set
        {
            handle = value;
        }
    }

    internal void ReadFrom(MetafileReader2 reader)
    {
        // Any exception ends reading; rectangles added before it stay in Regions.
        try
        {
            reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadInt32();
            reader.ReadInt16();
            // Number of scan lines that follow the bounds.
            var scanCount = reader.ReadInt16();
            reader.ReadInt16();
            bounds = reader.ReadRectangleReversed();
            regions.Clear();
            var scan = 0;
            while (scan < scanCount)
            {
                // Count covers left and right values together, so count / 2 pairs follow.
                var count = reader.ReadUInt16();
                var top = reader.ReadUInt16();
                var bottom = reader.ReadUInt16();
                var index = 0;
                while (index < count / 2)
                {
                    var left = reader.ReadUInt16();
                    var right = reader.ReadUInt16();
                    // Each pair becomes a rectangle filling the scan's band; for example, top 10,
                    // bottom 20, left 0, right 5 gives (0, 10, 5, 10).
                    regions.Add(new RectangleF(left, top, right - left, bottom - top));
                    index++;
                }
                // A trailing word ends each scan and is skipped to reach the next one.
                reader.ReadUInt16();
                scan++;
            }
        }
        catch (Exception)
        {
        }
    }

    internal void ReadFrom(MetafileReader reader)
    {
        reader.ReadInt32();
        reader.ReadInt32();
        // The third 32-bit value is the rectangle count; read errors here are not caught.
        var count = reader.ReadInt32();
        reader.ReadInt32();
        bounds = reader.ReadRectangleFromInts();
        regions.Clear();
        var index = 0;
        while (index < count)
        {
            regions.Add(reader.ReadRectangleFromInts());
            index++;
        }
    }
}
