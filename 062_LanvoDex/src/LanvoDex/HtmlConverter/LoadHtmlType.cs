/*
 * Tells whether HTML input is given as a URL or as source code.
 */
namespace LanvoDex.HtmlConverter
{
    public enum LoadHtmlType
    {
        URL,
        SourceCode
    }
}
