class StructReader<T> : ValueParser<T> where T : struct
{
    public override bool TryParse(CssToken token, out T value)
    {
        IGenericStringConverter<T> converter = CssValueRegistry.umv<T>();
        return converter.TryParseValue(token, out value);
    }
    public override T Parse(CssToken token)
    {
        T value;
        if (TryParse(token, out value))
            return value;
        throw new CssUnexpectedTokenException(token);
    }
}
