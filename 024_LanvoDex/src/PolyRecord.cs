/*
 * Pairs a bounding box with a uint Count and a points array; nothing here keeps Count equal to the
 * array's length.
 */
using System.Windows.Forms;
using LanvoDex.Native;

internal struct PolyRecord
{
    public BoundingBox3 Bounds;

    public uint Count;

    public EmfPointConverter[] Points;
}
