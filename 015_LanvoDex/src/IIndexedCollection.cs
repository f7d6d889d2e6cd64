using System.Reflection;

/// <summary>
/// The rule list read by its C# indexer (get_Item; its implementer NodeList2 declares this[MatchContext, bool]).
/// </summary>
internal interface IIndexedCollection : BlockBase
{
    /// <summary>
    /// Cascaded styles for a match context, with or without inherited values.
    /// </summary>
    CascadedStyleSet this[MatchContext context, bool inherited] { get; }
}
