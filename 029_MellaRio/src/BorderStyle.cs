/// <summary>
/// Holds an offset and a flag; CopyFrom overwrites both.
/// </summary>
internal class BorderStyle
{
    internal int Offset;
    internal bool HasValue;

    internal void CopyFrom(BorderStyle source)
    {
        this.Offset = source.Offset;
        this.HasValue = source.HasValue;
    }
}
