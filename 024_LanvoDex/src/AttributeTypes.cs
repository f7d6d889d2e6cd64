/*
 * UrlValue and VerticalAlignValue are CSS value nodes that keep a parsed value and turn it back
 * into text in BuildValue. UrlValue holds a url and an optional attribute type. Its factory
 * methods mark an instance as null or empty by setting a flag after construction, and BuildValue
 * checks these flags before it looks at the url. VerticalAlignValue holds either a keyword or a
 * length, and isKeyword tells which of the two fields is set.
 */
using System.Text;

internal class UrlValue : CssValueNode {
    private readonly string url;
    private readonly UrlAttributeType? urlAttributeType;
    /// <summary>
    /// Only CreateEmpty and CreateNull set these flags, so an instance made directly by a
    /// constructor reports neither.
    /// </summary>
    private bool isEmptyUrl;
    private bool isNullUrl;

    internal UrlValue(CssToken token, string url) : this(token, url, null) {
    }

    internal UrlValue(CssToken token, string url, UrlAttributeType? urlAttributeType) : base(token) {
        this.url = url;
        this.urlAttributeType = urlAttributeType;
    }

    public UrlAttributeType? AttributeType() {
        return urlAttributeType;
    }

    public string Url() {
        return url;
    }

    public bool IsEmptyUrl() {
        return isEmptyUrl;
    }

    public bool IsNullUrl() {
        return isNullUrl;
    }

    /// <summary>
    /// The null flag is checked first, then the empty flag, and each returns fixed keyword text
    /// instead of the url. Otherwise the result is the url, followed by a space and the EnumParser
    /// name when a type is set. For example, url "a.png" with Repeat gives "a.png" plus a space and
    /// the name GetName returns for Repeat.
    /// </summary>
    protected override string BuildValue() {
        if (IsNullUrl()) {
            return "repeat";
        }
        if (IsEmptyUrl()) {
            return "no-repeat";
        }
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(Url());
        UrlAttributeType? urlAttributeType = this.urlAttributeType;
        if (urlAttributeType.HasValue) {
            stringBuilder.Append(" "
                            + EnumParser.GetNames<UrlAttributeType>().GetName(this.urlAttributeType.Value));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// This returns the empty-flagged instance from CreateEmptyValue, not the null-flagged one that
    /// CreateDefaultNullValue builds.
    /// </summary>
    public static UrlValue CreateDefaultNull() {
        return CreateEmptyValue();
    }
    internal static UrlValue CreateNull(CssToken token) {
        // Null and empty instances both store a null url; only the flag set next tells them apart.
        UrlValue urlValue = new UrlValue(token, null);
        urlValue.isNullUrl = true;
        return urlValue;
    }
    internal static UrlValue CreateDefaultNullValue() {
        return CreateNull(CssToken.CreateDefault());
    }
    internal static UrlValue CreateEmpty(CssToken token) {
        UrlValue urlValue = new UrlValue(token, null);
        urlValue.isEmptyUrl = true;
        return urlValue;
    }
    internal static UrlValue CreateEmptyValue() {
        return CreateEmpty(CssToken.CreateDefault());
    }
    internal enum UrlAttributeType : int {
        Mix = 0,
        Repeat = 1,
    }
}
internal class VerticalAlignValue : CssValueNode {
    private readonly CssLength length;
    private readonly bool isKeyword;
    private readonly LanvoDex.General.Paper.Css.Model.VerticalAlign verticalAlign;

    internal VerticalAlignValue(CssToken token, LanvoDex.General.Paper.Css.Model.VerticalAlign verticalAlign) : base(token) {
        this.verticalAlign = verticalAlign;
        isKeyword = true;
    }

    /// <summary>
    /// This constructor leaves verticalAlign at the enum's default value, and the keyword
    /// constructor leaves length unset, so callers should check IsKeyword before reading either
    /// field.
    /// </summary>
    internal VerticalAlignValue(CssToken token, CssLength length) : base(token) {
        this.length = length;
        isKeyword = false;
    }

    protected override string BuildValue() {
        StringBuilder stringBuilder = new StringBuilder();
        if (IsKeyword()) {
            stringBuilder.Append(EnumParser.GetNames<LanvoDex.General.Paper.Css.Model.VerticalAlign>().GetName(Keyword()));
        } else {
            // Because of the cast to object, Append writes the length's ToString text.
            stringBuilder.Append((object)Length());
        }
        return stringBuilder.ToString();
    }

    public LanvoDex.General.Paper.Css.Model.VerticalAlign Keyword() {
        return verticalAlign;
    }

    public CssLength Length() {
        return length;
    }

    public bool IsKeyword() {
        return isKeyword;
    }
    public static VerticalAlignValue CreateBaseline() {
        return new VerticalAlignValue(CssToken.CreateDefault(), LanvoDex.General.Paper.Css.Model.VerticalAlign.Baseline);
    }
}
