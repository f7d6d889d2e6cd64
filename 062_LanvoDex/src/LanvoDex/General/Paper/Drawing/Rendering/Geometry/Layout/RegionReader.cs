/*
 * Rebuilds a GDI+ Region from a binary list of rectangles, and turns a Region back into a
 * GeometryPath with one rectangle figure per scan rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace LanvoDex.General.Paper.Drawing.Rendering.Geometry.Layout
{
	internal class RegionReader
	{
		private RegionReader()
		{
		}

		public static Region ReadRegion(BinaryReader A_0)
		{
			// Of the four header values only the third, the rectangle count, is used, and the
			// bounding rectangle after them is read and discarded. With a count of 2 the method
			// consumes 16 + 16 + 32 = 64 bytes.
			A_0.ReadUInt32();
			A_0.ReadUInt32();
			uint num = A_0.ReadUInt32();
			A_0.ReadUInt32();
			RegionReader.ReadRect(A_0);
			using (GraphicsPath graphicsPath = new GraphicsPath())
			{
				for (int i = 0; i < num; i++)
				{
					RectangleF rect = RegionReader.ReadRect(A_0);
					graphicsPath.AddRectangle(rect);
				}
				return new Region(graphicsPath);
			}
		}

		private static RectangleF ReadRect(BinaryReader A_0)
		{
			// Each rectangle is four 32-bit integers in left, top, right, bottom order.
			float left = (float)A_0.ReadInt32();
			float top = (float)A_0.ReadInt32();
			float right = (float)A_0.ReadInt32();
			float bottom = (float)A_0.ReadInt32();
			return RectangleF.FromLTRB(left, top, right, bottom);
		}

		public static GeometryPath ToScans(Region A_0)
		{
			GeometryPath result = new GeometryPath();
			RectangleF[] regionScans;
			using (Matrix matrix = new Matrix())
			{
				// An identity matrix returns the scans in the region's own coordinates. The matrix
				// is disposed once the scans are taken, and the caller keeps ownership of A_0.
				regionScans = A_0.GetRegionScans(matrix);
			}
			for (int i = 0; i < regionScans.Length; i++)
			{
				RectangleF rect = regionScans[i];
				result.Add3(PathFigure2.CreateRectanglePath(rect));
			}
			return result;
		}
	}
}
