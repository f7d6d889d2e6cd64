/// <summary>
/// Finds a FontParserBase for a given NamedResource through a single Find method.
/// </summary>
interface ILookup
{
	FontParserBase Find(NamedResource resource);
}
