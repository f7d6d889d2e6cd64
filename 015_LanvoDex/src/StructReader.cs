/// <summary>
/// Parses a token into struct T with the converter CssConverterRegistry returns for T; Parse throws
/// CssUnexpectedTokenException when that converter's TryParse fails.
/// </summary>
class StructReader<T> : ValueParser<T> where T : struct
{
    public override bool TryParse(CssToken token, out T value)
    {
        IEnumConverter<T> converter = CssConverterRegistry.GetConverter<T>();
        return converter.TryParse(token, out value);
    }
    public override T Parse(CssToken token)
    {
        T value;
        if (TryParse(token, out value))
            return value;
        throw new CssUnexpectedTokenException(token);
    }
}
