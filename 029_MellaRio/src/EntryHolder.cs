/// <summary>
/// Pairs a string label with a FontInfo2 value in two mutable fields.
/// </summary>
internal class EntryHolder
{
    internal string Label;
    internal FontInfo2 Details;
}
