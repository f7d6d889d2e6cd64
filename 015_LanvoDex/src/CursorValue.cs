/*
 * Holds a CSS cursor value that is either one CursorType keyword or a url reference, and rebuilds
 * its CSS text for the CssValue2 base. The url constructor fixes the type to CursorType.Url, while
 * the keyword constructor leaves the url null.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CursorValue : CssValue2
{
    private readonly CursorType _cursorType;
    private string _url;

    internal CursorValue(TokenReader token, CursorType cursorType)
        : base(token)
    {
        _cursorType = cursorType;
    }

    internal CursorValue(TokenReader token, string url)
        : base(token)
    {
        _cursorType = CursorType.Url;
        _url = url;
    }

    public string Url
    {
        get { return _url; }
    }

    public CursorType CursorType
    {
        get { return _cursorType; }
    }

    protected override string BuildText()
    {
        var builder = new StringBuilder();

        switch (CursorType)
        {
            case CursorType.Url:
                // The url is inserted as-is, with no quotes or escaping, so "hand.cur" gives
                // url(hand.cur). A Url type made through the keyword constructor has a null url
                // and prints url().
                builder.AppendFormat("url({0})", Url);
                break;

            default:
                builder.Append(CssEnumRegistry.GetConverter<CursorType>().Format(CursorType));
                break;
        }

        return builder.ToString();
    }

    public static CursorValue CreateDefault()
    {
        return new CursorValue(TokenReader.ᜀ(), CursorType.Auto);
    }
}
