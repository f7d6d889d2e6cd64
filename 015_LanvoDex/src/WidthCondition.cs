/// <summary>
/// Media condition that matches when the screen width equals the given value.
/// </summary>
internal class WidthCondition : BinaryCondition2, ICondition
{
    public WidthCondition(Token name, Token value)
        : base(name, value)
    {
    }

    public override bool IsMatch(MediaContext context)
    {
        return GetValue().ToNumber() == context.ScreenSize.Width;
    }
}
