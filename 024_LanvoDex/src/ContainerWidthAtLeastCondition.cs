/// <summary>
/// Matches when the length in pixels is greater than or equal to the device area width.
/// </summary>
internal class ContainerWidthAtLeastCondition : SameWidthOfOtherRule
{
    public ContainerWidthAtLeastCondition(CssTerm relOp, CssTerm length)
        : base(relOp, length)
    {
    }

    public override bool Evaluate(BoxGeometry features)
    {
        return GetLength().GetPixelLengthValue() >= features.GetDeviceArea().Width;
    }
}
