/// <summary>
/// A record of six strings. WorkbookRecordSet.DetachEntry matches its Key against trailing integers
/// it parses.
/// </summary>
internal class ReferenceEntry
{
    internal string Key;
    internal string Source;
    internal string Target;
    internal string Reference;
    internal string Suffix;
    internal string Alias;
}
