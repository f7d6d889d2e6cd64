/// <summary>
/// Plain value record with three short fields, a separator character, an enabled flag and a name.
/// All are assembly-visible mutable fields, set together by the constructor.
/// </summary>
internal struct RecordHeader
{
    internal short Width;

    internal short Height;

    internal char Separator;

    internal short Depth;

    internal bool IsEnabled;

    internal string Name;

    internal RecordHeader(short width, short height, char separator, short depth, bool isEnabled, string name)
    {
        Width = width;
        Height = height;
        Separator = separator;
        Depth = depth;
        IsEnabled = isEnabled;
        Name = name;
    }
}
