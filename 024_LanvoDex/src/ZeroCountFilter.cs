/// <summary>
/// Matches only contexts whose value reached through ajqj().joh() is exactly zero.
/// </summary>
internal class ZeroCountFilter : ActionFilter
{
    public ZeroCountFilter(CssToken2 token) : base(token)
    {
    }

    internal override bool Matches(ActionContext context)
    {
        return context.ajqj().joh().__ne7f6c011776e8db7cd330b54() == 0;
    }
}
