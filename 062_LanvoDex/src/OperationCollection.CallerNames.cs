/// <summary>
/// The parsed content operations list under the names its 024 callers use (IContentElementList in
/// DocumentContext: ᜃ() for the count, ᜂ() to clear it).
/// </summary>
internal partial class OperationCollection
{
    internal int ᜃ() { return Count(); }
    internal void ᜂ() { Clear(); }
}
