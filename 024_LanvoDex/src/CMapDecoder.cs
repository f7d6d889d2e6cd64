internal partial class CMapDecoder
{
    static int num = 0;

    /// <summary>
    /// Shared by every instance; stays null until assigned, mapping each name to a string list.
    /// </summary>
    static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> fieldsByName;

    /// <summary>
    /// Also null until assigned.
    /// </summary>
    static System.Collections.Generic.List<string> pendingKeys;
}
