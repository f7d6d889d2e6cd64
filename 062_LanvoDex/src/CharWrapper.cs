// Written from its callers: the character key of 024 ComparableElement (Equals compares two CharWrappers by uis(), as it compares two
// ElementIdentity keys by Value; 024 LanvoDex.2.3.cs's glyph map turns a char into such a key with ToGlyph(char)).
internal class CharWrapper : ComparableElement
{
    private readonly char value;

    internal CharWrapper(char value)
    {
        this.value = value;
    }

    internal char uis()
    {
        return value;
    }

    public override string ToString()
    {
        return value.ToString();
    }
}
