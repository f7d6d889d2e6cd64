/*
 * Represents a URL component in one of three states: inherited, initial, or a URL with an optional
 * attribute type. The flags are private and set only by the CreateInherited and CreateInitial
 * factories through object initializers, which leave the URL null; the constructors alone produce
 * the URL state. ToCssString checks the inherited flag first, then the initial flag, and writes
 * the URL only when neither is set.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Text;

internal class UrlValue : ComponentBase
{
    internal enum UrlAttributeType
    {
        Mix,
        Repeat
    }
    readonly string url;

    readonly UrlAttributeType? attributeType;

    private bool isInitial;

    private bool isInherited;

    internal UrlValue(TokenReader token, string url) : this(token, url, null)
    {
    }
    internal UrlValue(TokenReader token, string url, UrlAttributeType? attributeType) : base(token)
    {
        this.url = url;
        this.attributeType = attributeType;

    }
    public UrlAttributeType? AttributeType()
    {
        return attributeType;

    }
    public string Url()
    {
        return url;

    }
    public bool IsInitial()
    {
        return isInitial;

    }
    public bool IsInherited()
    {
        return isInherited;

    }
    /// <summary>
    /// In the URL state the attribute type, when present, is formatted by the registered enum
    /// handler and appended after one space.
    /// </summary>
    protected override string ToCssString()
    {
        if (IsInherited())
        {
            return "()";
        }
        if (IsInitial())
        {
            return "attr()";
        }
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(Url());
        if (attributeType.HasValue)
        {
            stringBuilder.Append(" " + CssEnumRegistry.GetHandler<UrlAttributeType>().Format(attributeType.Value));
        }
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Returns the initial state with an empty token, not a URL of zero length.
    /// </summary>
    public static UrlValue Empty()
    {
        return CreateInitialDefault();
    }
    internal static UrlValue CreateInherited(TokenReader token)
    {
        return new UrlValue(token, null)
        {
            isInherited = true
        };
    }
    internal static UrlValue CreateInheritedDefault()
    {
        return CreateInherited(TokenReader.Empty());
    }
    internal static UrlValue CreateInitial(TokenReader token)
    {
        return new UrlValue(token, null)
        {
            isInitial = true
        };
    }
    internal static UrlValue CreateInitialDefault()
    {
        return CreateInitial(TokenReader.Empty());
    }
}
