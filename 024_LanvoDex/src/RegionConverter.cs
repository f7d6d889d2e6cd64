using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

/// <summary>
/// Provides methods for converting a region to other formats.
/// </summary>
internal class RegionConverter
{
    private RegionConverter()
    {
    }

    public static Region ReadRegion(BinaryReader reader)
    {
        reader.ReadUInt32();
        reader.ReadUInt32();
        uint count = reader.ReadUInt32();
        reader.ReadUInt32();
        ReadRectangle(reader);
        using (GraphicsPath path = new GraphicsPath())
        {
            for (int index = 0; index < count; index++)
                path.AddRectangle(ReadRectangle(reader));
            return new Region(path);
        }
    }

    private static RectangleF ReadRectangle(BinaryReader reader)
    {
        return RectangleF.FromLTRB((float)reader.ReadInt32(), (float)reader.ReadInt32(), (float)reader.ReadInt32(), (float)reader.ReadInt32());
    }

    /// <summary>
    /// Converts a region to a figure built from its scan rectangles.
    /// </summary>
    /// <param name="aRegion"></param>
    /// <returns></returns>
    public static TextElement ConvertRegion(Region aRegion)
    {
        RectangleF[] rs;

        int index = 0;

        TextElement region = new TextElement();
        //Matrix transform to getting region info
        using (Matrix m = new Matrix())
        {
            rs = aRegion.GetRegionScans(m); //Get region info
        }

        for (index = 0; index < rs.Length; index++)
        {
            RectangleF r = rs[index];
            //Each rectangle is a part of the region
            region.Add(FigurePath.CreateRectangle(r));
        }
        return region;
    }
}
