/// <summary>
/// Joins the standard strings and then the custom strings into one index range. With 10 standard
/// and 3 custom, index 4 reads standard 4, index 11 reads custom[1], and index 13 falls back to the
/// standard lookup.
/// </summary>
internal class CompositeStringList : NumberFormatBase
{
    public CompositeStringList(StringTableSet source) : base(source)
    {
    }

    public override string GetItem(int index)
    {
        if (index < GetSource().GetStandardCount())
        {
            return GetSource().GetStandardStrings().GetString(index);
        }
        if (index < GetSource().GetCustomStrings().Count + GetSource().GetStandardCount())
        {
            return GetSource().GetCustomStrings()[index - GetSource().GetStandardCount()];
        }
        return GetSource().GetStandardStrings().GetString(index);
    }
}
