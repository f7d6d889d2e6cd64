/*
 * Point with 16-bit coordinates in sequential layout, converted to and from System.Drawing points.
 */
using System.Drawing;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct Point12
{
   public short X;
   public short Y;
   public Point12(short x, short y)
   {
      X = x;
      Y = y;
   }
   
   public static Point ToPoint(Point12 point)
	{
		return new Point(point.X, point.Y);
	}
   
   public static PointF ToPointF(Point12 point)
	{
		return new PointF((float)point.X, (float)point.Y);
	}
   
   public static Point12 FromPoint(Point point)
	{
		// The unchecked casts keep only the low 16 bits, so an X of 70000 becomes 4464.
		return new Point12((short)point.X, (short)point.Y);
	}
	
	public static Point12 FromPointF(PointF point)
	{
		// Casting a float to short truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
		return new Point12((short)point.X, (short)point.Y);
	}
}
