/// <summary>
/// Pairs a four-character tag with a uint16 offset; ResourceBlock.Load collects these before any
/// entry is parsed.
/// </summary>
class NameReference
{
    public string Name;
    public ushort Index;

    public NameReference(string name, ushort index)
    {
        Index = index;
        Name = name;
    }
}
