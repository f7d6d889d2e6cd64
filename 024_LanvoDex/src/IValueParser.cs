/// <summary>
/// Formats, parses and converts values of a struct type T.
/// </summary>
internal interface IValueParser<T> : spr2740
    where T : struct
{
    string Format(T value);
    bool TryParse(string text, out T result);
    bool TryConvert(ComponentValue2 source, out T result);
}
