/// <summary>
/// Two matchers test whether the operand read through the base class equals an item's width, one
/// against its primary size and one against its secondary size.
/// </summary>
internal class PrimaryWidthCheck : SizeMatchBase, ISizeMatcher
{
    public PrimaryWidthCheck(TokenReader A_0, TokenReader A_1)
        : base(A_0, A_1)
    {
    }

    public override bool Matches(SizedItem A_0)
    {
        return GetOperand().ReadValue() == A_0.GetPrimarySize().Width;
    }
}

internal class SecondaryWidthCheck : SizeMatchBase, ISizeMatcher
{
    public SecondaryWidthCheck(TokenReader A_0, TokenReader A_1)
        : base(A_0, A_1)
    {
    }

    public override bool Matches(SizedItem A_0)
    {
        // Any width that differs from the operand fails the match.
        return GetOperand().ReadValue() == A_0.GetSecondarySize().Width;
    }
}
