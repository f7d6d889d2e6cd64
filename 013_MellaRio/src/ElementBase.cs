/// <summary>
/// Empty base type for header and footer parts, holding no state; HeaderFooterField derives from
/// it.
/// </summary>
internal class HeaderFooterElement
{
	public HeaderFooterElement()
	{
	}
}
