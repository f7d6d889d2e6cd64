/// <summary>
/// Holds label text, an integer index and an spr4587 data value.
/// </summary>
internal struct LabelEntry
{
    public string text;
    public int index;
    public spr4587 data;
}
