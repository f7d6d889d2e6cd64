/// <summary>
/// Reports a match when the first operand's read value equals the context element's width.
/// </summary>
internal class WidthRule : RuleBase, IMatchable
{
    public WidthRule(TokenReader first, TokenReader second) : base(first, second) { }

    public override bool HasSameWidth(ElementContext context)
    {
        return GetFirstOperand().ReadValue() == context.GetElement().Width;
    }
}
