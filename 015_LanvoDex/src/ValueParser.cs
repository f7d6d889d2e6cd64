/// <summary>
/// Parses a value from a token.
/// </summary>
internal abstract class ValueParser<T>
{
    /// <summary>
    /// Tries to parse the token.
    /// </summary>
    public abstract bool TryParse(Token token, out T value);

    /// <summary>
    /// Parses the token.
    /// </summary>
    public abstract T Parse(Token token);

    protected ValueParser()
    {
    }
}
