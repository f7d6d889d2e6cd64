/*
 * Color filter that scales only the second of four color components by the settings factor.
 */
using System;

internal class ScaledTransform : ColorFilter
{
    public override ColorValue Scale(ColorValue A_0)
    {
        // The product is passed through AngleMath.Normalize, while the other three components are
        // copied unchanged.
        return new ColorValue(A_0.GetFirst(), AngleMath.Normalize(A_0.GetSecond() * GetSettings().GetFactor()), A_0.GetThird(), A_0.GetFourth());
    }

    protected override ColorFilter Clone()
    {
        // The class declares no fields, so a new instance is a full copy.
        return new ScaledTransform();
    }
}
