/// <summary>
/// Resolves a NamedItem to a FontParserBase.
/// </summary>
internal interface IResolver
{
    FontParserBase Resolve(NamedItem item);
}
