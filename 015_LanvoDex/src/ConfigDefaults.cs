internal partial class ConfigDefaults
{
    #region local-vars

    /// <summary>
    /// Static and unassigned here, so it reads zero until set.
    /// </summary>
    private static int bufferSize;
    /// <summary>
    /// Each string key maps to its own string list; null until assigned.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> keyedGroups;
    private static System.Collections.Generic.List<string> itemList;

    #endregion
}
