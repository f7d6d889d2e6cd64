/*
 * Reads a rectangle-list region from a binary stream into a GDI+ Region, and turns a Region back
 * into its scan rectangles. ReadRegion keeps only the third header value, the rectangle count,
 * skips the other three and a bounding rectangle, then combines the rectangles through a
 * GraphicsPath.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class RegionReader
{
   private RegionReader()
   {
   }

   public static Region ReadRegion(BinaryReader A_0)
   {
      A_0.ReadUInt32();
      A_0.ReadUInt32();
      uint count = A_0.ReadUInt32();
      A_0.ReadUInt32();
      ReadRectangle(A_0);
      using (var graphicsPath = new GraphicsPath())
      {
         for (int i = 0; i < count; i++)
         {
            graphicsPath.AddRectangle(ReadRectangle(A_0));
         }
         return new Region(graphicsPath);
      }
   }

   private static RectangleF ReadRectangle(BinaryReader A_0)
   {
      // Each rectangle is four 32-bit integers in left, top, right, bottom order.
      return RectangleF.FromLTRB((float)((double)A_0.ReadInt32()), (float)((double)A_0.ReadInt32()), (float)((double)A_0.ReadInt32()), (float)((double)A_0.ReadInt32()));
   }

   public static GraphicsPath3 ToRectangleList(Region A_0)
   {
      GraphicsPath3 result = new GraphicsPath3();
      RectangleF[] regionScans;
      using (Matrix matrix = new Matrix())
      {
         // An identity matrix returns the scans untransformed, in the region's own coordinates.
         regionScans = A_0.GetRegionScans(matrix);
      }
      RectangleF[] array = regionScans;
      for (int i = 0; i < array.Length; i++)
      {
         RectangleF rectangleF = array[i];
         result.__n454f63ac30c8322997ef025e((PdfElement2)BezierSegment2.omm(rectangleF));
      }
      return result;
   }
}
