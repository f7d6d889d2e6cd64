/*
 * Finds the bounding box of a path's points and turns a width and height derived from it into
 * device units for a canvas. Both offset methods scan every point for the smallest and largest X
 * and Y, then hand the result to ConvertToDeviceUnits. On input, x and y are subtracted from the
 * derived size; on output, they receive the converted result. The return value is false, with x
 * and y left unchanged, for an empty path or an unsupported page unit.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class GraphicsPathHelper
{
	public static bool GetPathMinOffset(Canvas context, GraphicsPath path, ref float x, ref float y)
	{
		float maxX = 0f;
		float maxY = 0f;
		float minX = 0f;
		float minY = 0f;
		if (path.PathData.Points.Length > 0)
		{
			maxX = path.PathData.Points[0].X;
			maxY = path.PathData.Points[0].Y;
			minX = path.PathData.Points[0].X;
			minY = path.PathData.Points[0].Y;
			int count = path.PathData.Points.Length;
			PointF[] points = path.PathData.Points;
			for (int i = 1; i < count; i++)
			{
				if (points[i].X < minX)
				{
					minX = points[i].X;
				}
				if (points[i].Y < minY)
				{
					minY = points[i].Y;
				}
				if (points[i].X > maxX)
				{
					maxX = points[i].X;
				}
				if (points[i].Y > maxY)
				{
					maxY = points[i].Y;
				}
			}
			// Only a negative minimum counts, and only by its size. For points (-5,2) and (10,8)
			// with x=0, minX becomes 5 and the width is 5+10=15; minY becomes 0 and the height is
			// 8.
			if (minX < 0f)
			{
				minX = -minX;
			}
			else
			{
				minX = 0f;
			}
			if (minY < 0f)
			{
				minY = -minY;
			}
			else
			{
				minY = 0f;
			}
			// Unlike GetPathMaxOffset, this passes the corrected minimum rather than the raw one.
			return ConvertToDeviceUnits(context, minX + maxX - x, minY + maxY - y, ref x, ref y);
		}
		return false;
	}

	public static bool GetPathMaxOffset(Canvas context, GraphicsPath path, ref float x, ref float y)
	{
		PointF[] points = null;
		float maxX = 0f;
		float maxY = 0f;
		float minX = 0f;
		float minY = 0f;
		if (path.PathData.Points.Length > 0)
		{
			points = path.PathData.Points;
			maxX = path.PathData.Points[0].X;
			maxY = path.PathData.Points[0].Y;
			minX = path.PathData.Points[0].X;
			minY = path.PathData.Points[0].Y;
			int count = path.PathData.Points.Length;
			for (int i = 1; i < count; i++)
			{
				if (points[i].X < minX)
				{
					minX = points[i].X;
				}
				if (points[i].Y < minY)
				{
					minY = points[i].Y;
				}
				if (points[i].X > maxX)
				{
					maxX = points[i].X;
				}
				if (points[i].Y > maxY)
				{
					maxY = points[i].Y;
				}
			}
			// The raw extremes are added here, so (-5,2) and (10,8) with x=0 give a width of
			// -5+10=5.
			return ConvertToDeviceUnits(context, minX + maxX - x, minY + maxY - y, ref x, ref y);
		}
		return false;
	}

	public static bool ConvertToDeviceUnits(Canvas context, float width, float height, ref float x, ref float y)
	{
		GraphicsUnit graphicsUnit = context.PageUnit();
		// The Canvas slots are shifted: PageScale() holds DPI X and DpiX() holds DPI Y.
		float dpiX = context.PageScale();
		float dpiY = context.DpiX();
		// x and y are written only in the cases that return true. World and any unlisted unit
		// leave them as they were.
		switch (graphicsUnit)
		{
		case GraphicsUnit.World:
			return false;
		case GraphicsUnit.Display:
		case GraphicsUnit.Pixel:
			x = width;
			y = height;
			return true;
		case GraphicsUnit.Point:
			// A point is 1/72 inch, so 72 points at 96 DPI gives 96 pixels.
			x = 1f / 72f * dpiX * width;
			y = 1f / 72f * dpiY * height;
			return true;
		case GraphicsUnit.Inch:
			x = dpiX * width;
			y = dpiY * height;
			return true;
		case GraphicsUnit.Document:
			// A document unit is 1/300 inch.
			x = 1f / 300f * dpiX * width;
			y = 1f / 300f * dpiY * height;
			return true;
		case GraphicsUnit.Millimeter:
			// 0.03937008 is inches per millimetre, so 25.4 mm at 96 DPI gives about 96.
			x = 0.03937008f * dpiX * width;
			y = 0.03937008f * dpiY * height;
			return true;
		default:
			return false;
		}
	}
}
