/*
 * IsWithin checks that a rectangle lies wholly inside a bitmap's bounds; DrawRegion copies a
 * source rectangle into a destination rectangle, scaling if the sizes differ, then disposes its
 * Graphics.
 */
using System.Drawing;

internal class ImageUtil
{
	internal static bool IsWithin(Bitmap src, Rectangle sourceRect)
	{
		Rectangle srcRect = new Rectangle(new Point(0, 0), src.Size);
		return (srcRect.Contains(sourceRect));
	}

	internal static void DrawRegion(ref Bitmap destination, Bitmap source,
		Rectangle targetRect, Rectangle sourceRect)
	{
		Graphics g = Graphics.FromImage(destination);

		try
		{
			g.DrawImage(source, targetRect, sourceRect, GraphicsUnit.Pixel);
		}
		finally
		{
			if (g != null)
				g.Dispose();
		}
	}
}
