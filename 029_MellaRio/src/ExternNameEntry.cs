/// <summary>
/// Named-entry type for an external name record, adding nothing to its base.
/// </summary>
internal class ExternNameEntry : NameEntry
{
    internal ExternNameEntry(SpreadsheetFactory application, object parent, ExternNameRecord builtIn, int index)
        : base(application, parent, builtIn, index)
    {
    }
}
