/// <summary>
/// Represents a CSS value holding a URL with an optional type, or one of two special states, unset
/// and default, that carry a null URL. BuildValue turns an instance into text. For either special
/// state it returns a fixed string and never reads the URL. Otherwise it writes the URL and, when a
/// type is present, a separator followed by the type's text from CssFactory.xhj. Only the factory
/// methods set the state flags; the constructors leave both flags false.
/// </summary>
internal class UrlAttribute : ValueNode
{
    private readonly string url;

    private readonly System.Nullable<UrlAttributeType> attributeType;

    /// <summary>
    /// Set only through object initializers in CreateUnset and CreateDefault, and each of those
    /// sets just one of the two flags.
    /// </summary>
    private bool isUnset;

    private bool isDefault;

    /// <summary>
    /// Passes a null type, so BuildValue writes only the URL.
    /// </summary>
    internal UrlAttribute(CssToken2 token, string url) : this(token, url, default(System.Nullable<UrlAttributeType>))
    {
    }

    internal UrlAttribute(CssToken2 token, string url, System.Nullable<UrlAttributeType> attributeType) : base(token)
    {
        this.url = url;
        this.attributeType = attributeType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<UrlAttributeType> AttributeType()
    {
        return attributeType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Url()
    {
        return url;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsUnset()
    {
        return isUnset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsDefault()
    {
        return isDefault;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildValue()
    {
        // These checks come first because the special instances hold a null URL.
        if (IsUnset())
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 0);
        }
        if (IsDefault())
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 0);
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(Url());
        System.Nullable<UrlAttributeType> type = attributeType;
        if (type.HasValue)
        {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 0) + CssFactory.xhj<UrlAttributeType>().__n6b51d431df5d7f141cbececc(attributeType.Value));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Each call builds a new unset instance using the token from CssToken2.zdw().
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static UrlAttribute Empty()
    {
        return CreateUnsetWithDefaultContext();
    }

    internal static UrlAttribute CreateDefault(CssToken2 token)
    {
        return new UrlAttribute(token, (string)null)
        {
            isDefault = true,
        };
    }

    internal static UrlAttribute CreateWithDefaultContext()
    {
        return CreateDefault(CssToken2.zdw());
    }

    internal static UrlAttribute CreateUnset(CssToken2 token)
    {
        return new UrlAttribute(token, (string)null)
        {
            isUnset = true,
        };
    }

    internal static UrlAttribute CreateUnsetWithDefaultContext()
    {
        return CreateUnset(CssToken2.zdw());
    }

    /// <summary>
    /// Optional qualifier that BuildValue appends after the URL when present.
    /// </summary>
    internal enum UrlAttributeType : int
    {
        Mix = 0,
        Repeat = 1,
    }
}
