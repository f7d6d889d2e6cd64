/*
 * Adds 255 times the amount's A to a pixel's A and carries over its other three components.
 */
using System;

internal class OpacityFilter : ColorFilter2
{
    public override IPixel Apply(IPixel p)
    {
        return new IPixel(p.GetX(), p.GetC(), p.GetY(),
                          p.GetA() + MathUtil.Int32(255.0 * GetAmount().GetA()));
    }

    protected override ColorFilter2 CreateInstance()
    {
        return new OpacityFilter();
    }

}
