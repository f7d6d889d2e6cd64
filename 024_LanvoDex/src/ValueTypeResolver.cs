/// <summary>
/// Parses a struct value of type T through the converter EnumConverter.xgk supplies for T. The
/// overload without an out parameter throws UrlParseException when that parse fails.
/// </summary>
internal class ValueTypeResolver<T> : ValueParser<T> where T : struct {
    public override bool __n5feceb66ffc86f38d952786c(CssTokenReader reader, out T value) {
        IValueConverter<T> converter = EnumConverter.xgk<T>();
        return converter.TryDecodeValue(reader, out value);
    }
    public override T __n5feceb66ffc86f38d952786c(CssTokenReader reader) {
        T value;
        if (!__n5feceb66ffc86f38d952786c(reader, out value)) {
            throw new UrlParseException(reader);
        }
        return value;
    }
}
