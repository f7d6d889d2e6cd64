/// <summary>
/// Reads an enum value of type T from a TokenReader with the parser EnumParser.ᜁ supplies; the
/// single-argument overload throws bln when reading fails.
/// </summary>
internal class EnumTokenReader<T> : sprᬎ<T> where T : struct
{
    public override bool ᜀ(TokenReader reader, out T value)
    {
        sprᬞ<T> parser = EnumParser.ᜁ<T>();
        return parser.ᜇ(reader, out value);
    }

    public override T ᜀ(TokenReader reader)
    {
        T value;
        if (!ᜀ(reader, out value))
        {
            throw new bln(reader);
        }

        return value;
    }

    public EnumTokenReader()
    {
    }
}
