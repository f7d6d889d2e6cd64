using System.Reflection;

/// <summary>
/// DefaultMember makes get_Item the C# indexer.
/// </summary>
[DefaultMember("Item")]
internal interface IIndexedCollection : BlockBase
{
    /// <summary>
    /// Cascaded styles for a match context, with or without inherited values.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    CascadedStyleSet get_Item(MatchContext context, bool inherited);
}
