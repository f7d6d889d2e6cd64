/*
 * Integer point in sequential layout, convertible to and from System.Drawing points.
 */
using System.Drawing;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct Point11
{
   public int X;
   public int Y;
   public Point11(int x, int y)
   {
      X = x;
      Y = y;
   }
   public Point11(int value)
   {
      // The low 16 bits become X and the signed shift gives Y, so 327683 gives X 3 and Y 5.
      X = value & 65535;
      Y = value >> 16;
   }
   
   public static Point ToPoint(Point11 point)
	{
		return new Point(point.X, point.Y);
	}
   
   public static PointF ToPointF(Point11 point)
	{
		return new PointF((float)point.X, (float)point.Y);
	}
   
   public static Point11 FromPoint(Point point)
	{
		return new Point11(point.X, point.Y);
	}
}
