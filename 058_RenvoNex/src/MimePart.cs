/// <summary>
/// Holds a named byte payload with get and set pairs, plus a static test of whether a part's name
/// matches one fixed header name, ignoring case.
/// </summary>
internal class MimePart
{
    private string name;

    private byte[] data;

    public MimePart(string name, byte[] data)
    {
        this.name = name;
        this.data = data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Name(string value)
    {
        name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Data()
    {
        return data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Data(byte[] value)
    {
        data = value;
    }

    /// <summary>
    /// Throws if part or its name is null, because Name() and Equals are called on them directly.
    /// </summary>
    internal static bool MatchesName(MimePart part)
    {
        return part.Name().Equals(HeaderNames.ilm(ErrorCode4.Value8), System.StringComparison.OrdinalIgnoreCase);
    }
}
