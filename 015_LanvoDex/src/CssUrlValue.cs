/// <summary>
/// Holds a CSS url value, optionally tagged with a UrlAttributeType, or a state marked by the isMix
/// or isRepeat flag. The Create factories build the flag states: they leave url null and set the
/// flag after construction. For those states BuildText returns a fixed string instead of the url.
/// </summary>
internal class CssUrlValue : CssExpression
{
	private readonly string url;

	private readonly UrlAttributeType? urlType;

	private bool isRepeat;

	private bool isMix;

	public UrlAttributeType? UrlType()
	{
		return urlType;
	}

	public string Url()
	{
		return url;
	}

	public bool IsRepeat()
	{
		return isRepeat;
	}

	public bool IsMix()
	{
		return isMix;
	}

	protected override string BuildText()
	{
		System.Text.StringBuilder stringBuilder = null;
		UrlAttributeType? urlAttributeType;
		while (true)
		{
			// isMix is tested before isRepeat, and the loop body runs only once, breaking out only
			// when neither flag is set.
			if (IsMix())
			{
				return LanvoDex.Actions.PdfNamedAction.b("", 0);
			}
			if (!IsRepeat())
			{
				break;
			}
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		}
		stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(Url());
		urlAttributeType = urlType;
		// The converter's text for the type is appended only when a type was given.
		if (urlAttributeType.HasValue)
		{
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 0) + CssConverterRegistry.GetConverter<UrlAttributeType>().__nef2d127de37b942baad06145(urlType.Value));
		}
		return stringBuilder.ToString();
	}

	public static CssUrlValue Default()
	{
		// The default value is the repeat state with an empty token.
		return CreateRepeatDefault();
	}

	internal CssUrlValue(Token token, string url)
		: this(token, url, (UrlAttributeType?)null)
	{
	}

	internal CssUrlValue(Token token, string url, UrlAttributeType? urlType)
		: base(token)
	{
		this.url = url;
		this.urlType = urlType;
	}

	internal static CssUrlValue CreateMix(Token token)
	{
		return new CssUrlValue(token, null)
		{
			isMix = true
		};
	}

	internal static CssUrlValue CreateMixDefault()
	{
		return CreateMix(Token.CreateEmpty());
	}

	internal static CssUrlValue CreateRepeat(Token token)
	{
		return new CssUrlValue(token, null)
		{
			isRepeat = true
		};
	}

	internal static CssUrlValue CreateRepeatDefault()
	{
		return CreateRepeat(Token.CreateEmpty());
	}

	internal enum UrlAttributeType
	{
		Mix,
		Repeat
	}
}
