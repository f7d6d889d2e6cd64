/*
 * Holds a GDI+ Region that only ever shrinks. Attach intersects it with a path, and Link
 * intersects it with another chain member's region. Next hands out an independent clone, so later
 * narrowing of either copy leaves the other alone. Null arguments are ignored, and both hit tests
 * throw NotSupportedException.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ClipRegion : IChainable
{
    private Region region;

    public ClipRegion()
    {
        // A default Region is infinite, so the first intersection leaves exactly the given shape.
        this.region = new Region();
    }

    private ClipRegion(Region region)
    {
        this.region = region;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object NativeRegion()
    {
        return this.region;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void NativeRegion(object value)
    {
        this.region = (Region)value;
    }

    public void Attach(Graphics2 path)
    {
        if (path == null)
        {
            return;
        }
        this.region.Intersect((GraphicsPath)path.NativePath());
    }

    public void Link(IChainable other)
    {
        if (other == null)
        {
            return;
        }
        // The other member's NativeRegion must be a Region.
        this.region.Intersect((Region)other.NativeRegion());
    }

    public bool HitTest(LayerContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException("context");
        }
        throw new NotSupportedException();
    }

    public bool Contains(LayerContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException("context");
        }
        throw new NotSupportedException();
    }

    public IChainable Next()
    {
        return new ClipRegion(this.region.Clone());
    }
}
