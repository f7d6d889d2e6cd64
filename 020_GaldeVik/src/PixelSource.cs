/*
 * Base pixel source describing an empty 0×0 image whose every pixel reads 255; subclasses override
 * size, GetPixel and Dispose(bool).
 */
using System;

internal class PixelSource : IDisposable
{
    public virtual int GetWidth() { return 0; }
    public virtual int GetHeight() { return 0; }

    public virtual byte GetPixel(int x, int y)
    {
        return 255;
    }

    public void Dispose()
    {
        this.Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    ~PixelSource()
    {
        this.Dispose(false);
        GC.SuppressFinalize(this);
    }
}
