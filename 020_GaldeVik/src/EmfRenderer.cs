/*
 * Opens a Graphics that records into an EMF-only metafile written to the given stream, sized from
 * the descriptor's two values rounded to whole pixels (99.5 gives 100); the returned Graphics is
 * not disposed here.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class EmfRenderer : IImageEncoder
{
	public Graphics Render(DerivedFieldDescriptor A_0, MemoryStream A_1)
	{
		int width = (int)(A_0.ᜇ() + 0.5);
		int height = (int)(A_0.alx() + 0.5);
		Graphics result = null;
		using (Graphics screen = Graphics.FromHwndInternal(IntPtr.Zero))
		{
			IntPtr hdc = screen.GetHdc();
			Metafile image = new Metafile(A_1, hdc, new RectangleF(0f, 0f, width, height), MetafileFrameUnit.Pixel, EmfType.EmfOnly);
			screen.ReleaseHdc();
			result = Graphics.FromImage(image);
			result.PageUnit = GraphicsUnit.Inch;
			result.SetClip(new RectangleF(0f, 0f, width, height));
		}
		result.PageUnit = GraphicsUnit.Pixel;
		return result;
	}
}
