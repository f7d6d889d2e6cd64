/// <summary>
/// Matches on the device's bits per pixel. Negative numbers are rejected at construction; zero, the
/// default without a number, matches any positive value; other numbers need equality.
/// </summary>
internal class HeightCondition : NumberFeature, IRule
{
    public HeightCondition(CssTerm relOp, CssTerm number)
        : base(relOp, number)
    {
        if (GetNumber() < 0)
            throw new CssParseException(number);
    }

    public HeightCondition(CssTerm relOp)
        : base(relOp, 0)
    {
    }

    public override bool Evaluate(BoxGeometry features)
    {
        if (GetNumber() == 0)
        {
            return features.GetDevice().GetBitsPerPixel() > GetNumber();
        }

        return features.GetDevice().GetBitsPerPixel() == GetNumber();
    }
}
