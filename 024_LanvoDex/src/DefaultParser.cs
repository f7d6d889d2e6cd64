/// <summary>
/// A ParserBase with no behavior of its own.
/// </summary>
internal class DefaultParser : ParserBase
{
	public DefaultParser()
	{
	}
}
