/*
 * Holds a url together with an optional attribute, or one of two bare forms, mix and repeat, that
 * carry no url. The factory methods build the mix and repeat forms with a null url and set their
 * flag, and BuildCss writes the value back out, checking those flags before it looks at the url.
 */
using System.Text;

internal class UrlValue : CssValue2
{
    private readonly string _url;
    private readonly UrlAttributeType? _urlAttribute;
    /// <summary>
    /// The two flags are set only by CreateMix and CreateRepeat, and after that they do not change.
    /// </summary>
    private bool _repeat = false;
    private bool _mix = false;

    /// <summary>
    /// This constructor leaves the attribute null, so BuildCss writes only the url.
    /// </summary>
    internal UrlValue(TokenReader property, string url)
        : this(property, url, null)
    {
    }

    internal UrlValue(TokenReader property, string url, UrlAttributeType? urlAttribute)
        : base(property)
    {
        this._url = url;
        this._urlAttribute = urlAttribute;
    }

    public UrlAttributeType? UrlType
    {
        get { return this._urlAttribute; }
    }
    public string Url
    {
        get { return this._url; }
    }

    public bool IsRepeat
    {
        get { return this._repeat; }
    }
    public bool IsMix
    {
        get { return this._mix; }
    }
    override protected string BuildCss
    {
        get
        {
            // Mix is checked before repeat, and both are checked before the url, which is null in
            // those forms.
            if (IsMix)
                return "";
            if (IsRepeat)
                return "";

            StringBuilder sb = new StringBuilder();

            sb.Append(Url);
            UrlAttributeType? attr = _urlAttribute;
            // When an attribute is present, its text comes from the registered enum converter and
            // is added after the url with a space between them.
            if (attr != null)
                sb.Append(" " + CssEnumRegistry.GetConverter<UrlAttributeType>().Format(attr.Value));

            return sb.ToString();
        }
    }

    /// <summary>
    /// Returns a new repeat value with an empty source token on every call.
    /// </summary>
    public static UrlValue DefaultValue
    {
        get { return CreateDefaultRepeat(); }
    }

    internal static UrlValue CreateMix(TokenReader property)
    {
        UrlValue urls = new UrlValue(property, null);
        urls._mix = true;
        return urls;
    }

    internal static UrlValue CreateDefaultMix()
    {
        return CreateMix(TokenReader.Empty());
    }

    internal static UrlValue CreateRepeat(TokenReader property)
    {
        UrlValue urls = new UrlValue(property, null);
        urls._repeat = true;
        return urls;
    }

    internal static UrlValue CreateDefaultRepeat()
    {
        return CreateRepeat(TokenReader.Empty());
    }

    /// <summary>
    /// This attribute is separate from the _mix and _repeat flags. It is only added after a url,
    /// and it never sets either flag.
    /// </summary>
    internal enum UrlAttributeType
    {
        Mix = 0,
        Repeat = 1
    }
}
