/// <summary>
/// Wraps a length that may be absent: a null length means unset, and the text output then falls
/// back to a fixed string. Unset returns a new empty-token instance on each read.
/// </summary>
internal class OptionalValue : CssExpression
{
    private readonly CssLength m_value;

    internal OptionalValue(Token token, CssLength value) : base(token)
    {
        m_value = value;
    }

    internal OptionalValue(Token token) : base(token)
    {
    }

    public bool IsUnset
    {
        get { return m_value == null; }
    }

    public CssLength Value
    {
        get { return m_value; }
    }

    protected override string BuildText()
    {
        if (!IsUnset)
        {
            return m_value.ToString();
        }
        return Strings.OptionalValueUnsetText;
    }

    public static OptionalValue Unset
    {
        get { return new OptionalValue(Token.CreateEmpty()); }
    }
}
