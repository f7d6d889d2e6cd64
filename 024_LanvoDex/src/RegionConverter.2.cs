/*
 * Reads a region from binary data as a header, a bounding rectangle and a list of rectangles. It
 * also turns a GDI+ region back into a shape group built from the region's scan rectangles.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class RegionConverter
{
	private RegionConverter()
	{
	}

	public static Region ReadRegion(BinaryReader reader)
	{
		// Of the four header words, only the third one, the rectangle count, is kept. The bounding
		// rectangle that follows is read and discarded.
		reader.ReadUInt32();
		reader.ReadUInt32();
		uint count = reader.ReadUInt32();
		reader.ReadUInt32();
		ReadRectangle(reader);
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			for (uint i = 0u; i < count; i++)
			{
				graphicsPath.AddRectangle(ReadRectangle(reader));
			}
			return new Region(graphicsPath);
		}
	}

	private static RectangleF ReadRectangle(BinaryReader reader)
	{
		// Four integers are read in left, top, right, bottom order.
		return RectangleF.FromLTRB(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
	}

	public static AxisShapeGroup ConvertRegion(Region region)
	{
		AxisShapeGroup result = new AxisShapeGroup();
		Matrix matrix = new Matrix();
		using (matrix)
		{
			RectangleF[] regionScans = region.GetRegionScans(matrix);
			foreach (RectangleF rectangle in regionScans)
			{
				result.igq(PathFigure2.FromRectangle(rectangle));
			}
		}
		return result;
	}
}
