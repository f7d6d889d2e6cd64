/*
 * Parses a token into a T through the converter registered for T; GetRequiredValue throws
 * UnexpectedTokenException where TryGetValue would return false.
 */
using LanvoDex.General.Paper.Css.Model;

internal class ValueReader<T> : ValueParser<T> where T : struct
{
    public override bool TryGetValue(Token token, out T value)
    {
        IEnumConverter<T> converter = CssConverterRegistry.GetConverter<T>();
        return converter.TryParse(token, out value);
    }

    public override T GetRequiredValue(Token token)
    {
        T result;
        if (!TryGetValue(token, out result))
        {
            throw new UnexpectedTokenException(token);
        }
        return result;
    }
}
