/*
 * Chooses whether the input is a URL or HTML source, with URL at 0.
 */
namespace LanvoDex.HtmlConverter
{
	public enum LoadHtmlType
	{
		URL,
		SourceCode
	}
}
