/*
 * Holds a region read from a metafile as a bounding box plus a list of RectangleF pieces. The WMF
 * reader walks scan lines, each giving a top and bottom and a set of left/right pairs, and turns
 * every pair into one rectangle. The EMF reader reads the rectangles directly. Both readers
 * replace the list contents, and Rectangles hands out that same list.
 */
using System;
using System.Collections;

using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class RegionObject : IGdiObject
{
    /// <summary>
    /// Neither reader fills this; it is set only through ObjectIndex.
    /// </summary>
    private int _objectIndex;

    /// <summary>
    /// Reads a WMF region object: header, bounds and scan lines.
    /// </summary>
    /// <param name="objectData"></param>
    internal void ReadRegion(MetafileReader objectData)
    {
        // Any read error is swallowed, so the fields keep whatever was read before the failure; a
        // failure before the list is cleared leaves the old rectangles in place.
        try
        {
            /* int nextInChain = */
            objectData.ReadInt16();
            /* int objectType = */
            objectData.ReadInt16();
            /* int objectCount = */
            objectData.ReadInt32();
            /* int regionSize = */
            objectData.ReadInt16();
            int scanCount = objectData.ReadInt16();
            /* int maxScan = */
            objectData.ReadInt16();

            this._bounds = objectData.ReadRect();
            _rects.Clear();

            for (int i = 0; i < scanCount; i++)
            {
                // Scan
                int count = objectData.ReadUInt16();
                int top = objectData.ReadUInt16();
                int bottom = objectData.ReadUInt16();
                // The count holds the number of x values, two per rectangle, so a count of 4
                // yields two rectangles spanning top to bottom.
                for (int j = 0; j < count / 2; j++)
                {
                    int left = objectData.ReadUInt16();
                    int right = objectData.ReadUInt16();
                    // Width and height come from differences, so left 10, right 30, top 5 and
                    // bottom 15 give a 20 by 10 rectangle.
                    _rects.Add(new RectangleF(left, top, right - left, bottom - top));
                }
                /* int count2 = */
                objectData.ReadUInt16();
            }
        }
        catch (Exception)
        {
        }
    }

    internal void ReadRegion(BinaryRecordReader objectData)
    {
        /* int size = */
        objectData.ReadInt32();
        /* int type = */
        objectData.ReadInt32();
        // This reader has no error handling, so a failed read reaches the caller; a zero or
        // negative count leaves the list empty.
        int numRects = objectData.ReadInt32();
        /* int rgnSize = */
        objectData.ReadInt32();
        this._bounds = objectData.readRect();
        _rects.Clear();

        for (int i = 0; i < numRects; i++)
        {
            // Rect
            _rects.Add(objectData.readRect());
        }
    }

    /// <summary>
    /// Holds boxed RectangleF values; readonly fixes only the reference, and Rectangles exposes
    /// this same list to callers.
    /// </summary>
    private readonly ArrayList _rects =
      new ArrayList();

    private RectangleF _bounds = RectangleF.Empty;

    internal RectangleF Bounds
    {
        get { return _bounds; }
        set { _bounds = value; }
    }

    internal ArrayList Rectangles { get { return _rects; } }

    public MfGdiObjectType ObjectType { get { return MfGdiObjectType.Region; } }

    public int ObjectIndex
    {
        get { return _objectIndex; }
        set { _objectIndex = value; }
    }
}
