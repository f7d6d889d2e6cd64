/// <summary>
/// CSS converter formatting T and parsing it from tokens or strings.
/// </summary>
internal interface IEnumConverter<T> : ICssConverter where T : struct
{
    string Format(T value);

    T Parse(Token token);

    T Parse(string text);

    bool TryParse(Token token, out T value);

    bool TryParse(string text, out T value);
}
