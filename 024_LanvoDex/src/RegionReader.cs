/*
 * Builds a GDI+ Region from a binary rectangle list, and turns a Region back into a PdfPath2 made
 * of one rectangle figure per scan.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class RegionReader {
    private RegionReader() {
    }
    public static Region ReadRegion(BinaryReader reader) {
        // Header: two unused uint fields, the rectangle count, another unused field, then a
        // bounding rectangle that is read and discarded.
        reader.ReadUInt32();
        reader.ReadUInt32();
        uint count = reader.ReadUInt32();
        reader.ReadUInt32();
        ReadRectangle(reader);
        using (GraphicsPath path = new GraphicsPath()) {
            for (uint i = 0u; i < count; i++) {
                path.AddRectangle(ReadRectangle(reader));
            }
            return new Region(path);
        }
    }
    private static RectangleF ReadRectangle(BinaryReader reader) {
        // Fields are left, top, right and bottom as int32; for example, 10,20,30,50 gives a
        // 20-by-30 rectangle at (10,20).
        return RectangleF.FromLTRB((float)reader.ReadInt32(), (float)reader.ReadInt32(), (float)reader.ReadInt32(), (float)reader.ReadInt32());
    }
    public static PdfPath2 ConvertRegion(Region region) {
        PdfPath2 path = new PdfPath2();
        RectangleF[] scans;
        using (Matrix matrix = new Matrix()) {
            scans = region.GetRegionScans(matrix);
        }
        foreach (RectangleF rectangle in scans) {
            path.AddElement(PathFigure2.FromRectangle(rectangle));
        }
        return path;
    }
}
