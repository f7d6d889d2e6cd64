/*
 * Converts regions to and from other forms: ReadRegion builds a Region from a binary record of
 * integer rectangles, and ToShape turns a Region's scan rectangles into a path made of rectangle
 * segments.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

#region Factories

static class RegionReader
{
    #region Methods (3)

    public
    static
    Region
    ReadRegion
    (
    BinaryReader aInput
    )
    {
    // Two leading 32-bit values, then the count, then one more value and a rectangle are read. All
    // of them except the count are read only to advance the stream.
    aInput.ReadUInt32();
    aInput.ReadUInt32();

    var entryCount = aInput.ReadUInt32();

    aInput.ReadUInt32();
    ReadRectangle( aInput );

    var path = new GraphicsPath();

    for (int i = 0;i < entryCount;i++) {
        path.AddRectangle( ReadRectangle( aInput ) );
        }

    return new Region( path );
    }

    private
    static
    RectangleF
    ReadRectangle
    (
    BinaryReader aInput
    )
    {
    // Reads four 32-bit integers as left, top, right and bottom, in that order.
    return RectangleF.FromLTRB(
        aInput.ReadInt32(),
        aInput.ReadInt32(),
        aInput.ReadInt32(),
        aInput.ReadInt32()
        );
    }

    public
    static
    BitmapData2
    ToShape
    (
    Region aRegion
    )
    {
    var result = new BitmapData2();
    RectangleF[] rectangleDatas;

    using (var transform = new Matrix()) {
        rectangleDatas = aRegion.GetRegionScans( transform );
        }

    foreach (var rectangleData in rectangleDatas) {
        result.AddSegment( (PathSegment) ClipNode.FromRectangle( rectangleData ) );
        }

    return result;
    }
    #endregion Methods
}
#endregion Factories
