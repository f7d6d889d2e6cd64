class StructReader<T> : IParser<T> where T : struct
{
    public override bool TryParseValue(CssToken token, out T value)
    {
        IGenericStringConverter<T> converter = CssValueRegistry.umv<T>();
        return converter.TryParseValue(token, out value);
    }
    public override T ParseValue(CssToken token)
    {
        T value;
        if (TryParseValue(token, out value))
            return value;
        throw new CssUnexpectedTokenException(token);
    }
}
