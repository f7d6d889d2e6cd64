/// <summary>
/// Pairs a name with a ColorFormat built with true; CopyFrom overwrites both from another item.
/// </summary>
internal class NamedItem
{
    internal string Name;
    internal ColorFormat Options;

    internal NamedItem(string name)
    {
        Name = name;
        Options = new ColorFormat(true);
    }

    internal void CopyFrom(NamedItem source)
    {
        Name = source.Name;
        Options.CopyFrom(source.Options);
    }
}
