/// <summary>
/// A read cursor over one row of a JBIG2 bitmap, as 062 PlaneBitmap's generic-region decoder uses it to gather the
/// template context (held by no folder): SetPointer(x, y) places it, NextPixel() returns the pixel there and steps
/// right. Pixels outside the bitmap (rows above the first, columns left of 0 or past the width) read as 0, as the
/// context template takes them.
/// </summary>
internal class BitmapPointer
{
    private readonly PlaneBitmap bitmap;
    private int x;
    private int y;
    private bool inside;

    internal BitmapPointer(PlaneBitmap bitmap)
    {
        this.bitmap = bitmap;
    }

    internal void SetPointer(int x, int y)
    {
        this.x = x;
        this.y = y;
        inside = y >= 0 && y < bitmap.Height && x < bitmap.Width;
    }

    internal int NextPixel()
    {
        if (!inside)
        {
            return 0;
        }
        int pixel = (x < 0 || x >= bitmap.Width) ? 0 : bitmap.GetPixel(x, y);
        x++;
        return pixel;
    }
}
