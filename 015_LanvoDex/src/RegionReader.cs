/*
 * Reads a count-prefixed list of rectangles from binary data and unions them into a GDI+ Region.
 * It also turns a Region back into a path geometry built from its scan rectangles.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

static class RegionReader
{
	public static Region ReadRegion(BinaryReader reader)
	{
		reader.ReadUInt32();
		reader.ReadUInt32();
		// Of the four header values, only the third, the rectangle count, is kept. The rectangle
		// read next is discarded before the listed ones are read.
		uint rectCount = reader.ReadUInt32();
		reader.ReadUInt32();
		ReadRectangle(reader);
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			for (int i = 0; i < rectCount; i++)
			{
				graphicsPath.AddRectangle(ReadRectangle(reader));
			}
			return new Region(graphicsPath);
		}
	}

	private static RectangleF ReadRectangle(BinaryReader reader)
	{
		return RectangleF.FromLTRB(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
	}

	public static PathGeometry2 ConvertRegion(Region region)
	{
		PathGeometry2 path = new PathGeometry2();
		RectangleF[] array;
		using (Matrix matrix = new Matrix())
		{
			array = region.GetRegionScans(matrix);
		}
		foreach (RectangleF rectangle in array)
		{
			path.hvi(PathBuilder4.FromRectangle(rectangle));
		}
		return path;
	}
}
