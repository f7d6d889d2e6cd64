/*
 * Integer width and height pair in sequential layout, convertible to SizeF.
 */
using System.Drawing;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct SizeConverter
{
   public int Width;
   public int Height;
   
   public static SizeF ToSizeF(SizeConverter size)
	{
		return new SizeF((float)size.Width, (float)size.Height);
	}
}
