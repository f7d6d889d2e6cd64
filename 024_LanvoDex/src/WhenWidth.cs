/// <summary>
/// Media conditions that each test one numeric value from a wrapped token against the page width,
/// the device width or the screen colour depth, plus a conjunction of two conditions. Each class
/// puts its test in IsWidthFit. The maximum and minimum page-width variants reuse
/// EqualWidthCondition's construction and replace only the comparison.
/// </summary>
internal class EqualWidthCondition : WhenWidth, IMediaCondition
{

    public EqualWidthCondition(CssValue2 sourceToken, CssValue2 wrap)
        : base(sourceToken, wrap)
    {

    }
    public override bool IsWidthFit(UDocument document)
    {
        // Uses exact double equality, so a value of 800 fits only a page exactly 800 wide.
        return GetWrap().GetDouble() == document.GetPageSize().Width;
    }
}
internal class ColorBitsCondition : WhenDeclare, IMediaCondition
{

    public ColorBitsCondition(CssValue2 sourceToken, CssValue2 wrap)
        : base(sourceToken, wrap)
    {
        // Negative bit counts are rejected at construction.
        if (GetIntValue() < 0)
        {
            throw new CssParseException(wrap);
        }
    }
    public ColorBitsCondition(CssValue2 sourceToken)
        : base(sourceToken, 0)
    {

    }
    public override bool IsWidthFit(UDocument document)
    {
        // Zero means no count was given, so any screen with more than zero colour bits fits.
        // Otherwise the bit count must match exactly, so 8 fits only an 8-bit screen.
        if (GetIntValue() == 0)
        {
            return document.GetScreen().GetColorBits() > GetIntValue();
        }
        else
        {
            return document.GetScreen().GetColorBits() == GetIntValue();
        }
    }
}
internal class MaxWidthCondition : EqualWidthCondition
{

    public MaxWidthCondition(CssValue2 sourceToken, CssValue2 wrap)
        : base(sourceToken, wrap)
    {

    }
    public override bool IsWidthFit(UDocument document)
    {

        // Fits when the page is at least as wide as the value: 600 fits an 800-wide page.
        return GetWrap().GetDouble() <= document.GetPageSize().Width;
    }
}

internal class MinWidthCondition : EqualWidthCondition
{

    public MinWidthCondition(CssValue2 sourceToken, CssValue2 wrap)
        : base(sourceToken, wrap)
    {

    }
    public override bool IsWidthFit(UDocument document)
    {

        // Fits when the page is no wider than the value.
        return GetWrap().GetDouble() >= document.GetPageSize().Width;
    }
}
internal class MinDeviceWidthCondition : WhenDeviceWidth
{

    public MinDeviceWidthCondition(CssValue2 sourceToken, CssValue2 wrap)
        : base(sourceToken, wrap)
    {

    }
    public override bool IsWidthFit(UDocument document)
    {

        // Fits when the device is no wider than the value.
        return GetWrap().GetDouble() >= document.GetDeviceSize().Width;
    }
}
internal partial class AndCondition : MediaConditionBase, IMediaCondition
{

    public AndCondition(IMediaCondition left, IMediaCondition right)
    {
        this.left = left;
        this.right = right;
    }
    public override bool IsWidthFit(UDocument document)
    {
        // Short-circuits, so the right condition is evaluated only when the left one fits; both
        // operands are tested through IsFit.
        if (left.IsFit(document))
        {
            return right.IsFit(document);
        }
        return false;
    }
    public override string ToString()
    {
        return string.Concat(left, "", right);
    }
}
