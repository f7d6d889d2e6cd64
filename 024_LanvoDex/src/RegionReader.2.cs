using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

/// <summary>
/// Reads regions from binary region data and converts regions to paths.
/// </summary>
internal class RegionReader
{
	private RegionReader() : base() { }

	#region Members
	/// <summary>
	/// Reads a region made of rectangles.
	/// </summary>
	/// <returns>
	/// The region.
	/// </returns>
	public static Region ReadRegion(BinaryReader reader)
	{
		reader.ReadUInt32();
		reader.ReadUInt32();
		uint size = reader.ReadUInt32();
		reader.ReadUInt32();

		ReadRectangle(reader);
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			for (int i = 0; i < size; ++i)
			{
				graphicsPath.AddRectangle(ReadRectangle(reader));
			}
			return new Region(graphicsPath);
		}
	}

	private static RectangleF ReadRectangle(BinaryReader reader)
	{
		return RectangleF.FromLTRB(reader.ReadInt32(),
									reader.ReadInt32(),
									reader.ReadInt32(),
									reader.ReadInt32());
	}

	/// <summary>
	/// Converts a region to a path of its scan rectangles.
	/// </summary>
	/// <param name="clip">The clipping region.</param>
	/// <returns>
	/// The path.
	/// </returns>
	public static ChartPath ToRegionPaths(Region clip)
	{
		ChartPath path = new ChartPath();
		using (Matrix matrix = new Matrix())
		{
			RectangleF[] scans = clip.GetRegionScans(matrix);
			for (int i = 0; i < scans.Length; ++i)
			{
				RectangleF rectangle = scans[i];
				path.__n454f63ac30c8322997ef025e((ChartElement)PathFigure2.olh(rectangle));
			}
		}
		return path;
	}

	# endregion
}
