/// <summary>
/// Scales a color's alpha by this transform's opacity value and leaves red, green and blue
/// unchanged.
/// </summary>
internal class OpacityColorTransform : ColorTransform
{
public OpacityColorTransform() {

}

public override ColorValue Apply(ColorValue A_0)
{
    // The alpha-times-opacity product is turned back into a byte by ColorConverter.ToByte.
    return new ColorValue(A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue(), ColorConverter.ToByte(A_0.GetAlpha() * GetOpacity().GetValue()));
}

protected override ColorTransform Create()
{

    return new OpacityColorTransform();
}
}
