/*
 * A CSS value holding a URL with an optional attribute type, or else the marker for an inherited
 * or a none value. Factory methods set the markers after construction. RenderText writes either a
 * fixed keyword or the URL followed by the formatted type.
 */
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Text;

internal class UrlAttributeValue : CssValueNode
{
	private readonly string url;

	private readonly UrlAttributeType? attributeType;

	/// <summary>
	/// Neither flag is readonly, because the factories set them just after calling the constructor.
	/// </summary>
	private bool isNone;

	private bool isInherited;

	internal UrlAttributeValue(CssToken token, string url)
		: this(token, url, null)
	{
	}

	internal UrlAttributeValue(CssToken token, string url, UrlAttributeType? attributeType)
		: base(token)
	{
		this.url = url;
		this.attributeType = attributeType;
	}

	[SpecialName]
	public UrlAttributeType? AttributeType()
	{
		return attributeType;
	}

	[SpecialName]
	public string Url()
	{
		return url;
	}

	[SpecialName]
	public bool IsNone()
	{
		return isNone;
	}

	[SpecialName]
	public bool IsInherited()
	{
		return isInherited;
	}

	[SpecialName]
	protected override string RenderText()
	{
		int num = 15;
		// Inherited is checked before none. No factory sets both flags, so the order only matters
		// if both were set.
		if (IsInherited())
		{
			return LanvoDex.Actions.PdfNamedAction.b("", num);
		}
		if (IsNone())
		{
			return LanvoDex.Actions.PdfNamedAction.b("", num);
		}
		StringBuilder val = new StringBuilder();
		val.Append(Url());
		UrlAttributeType? val2 = attributeType;
		// The type suffix is added only when a type was given. For example, a URL with Repeat gets
		// a separator and the registry's text for Repeat.
		if (val2.HasValue)
		{
			UrlAttributeType? val3 = attributeType;
			val.Append(LanvoDex.Actions.PdfNamedAction.b("", num) + CssValueRegistry.umv<UrlAttributeType>().FormatValue(val3.Value));
		}
		return val.ToString();
	}

	[SpecialName]
	public static UrlAttributeValue Default()
	{
		// The default is the none value on an empty token, so its Url is null.
		return CreateNoneDefault();
	}

	internal static UrlAttributeValue CreateInherited(CssToken token)
	{
		// Inherited and none values carry a null URL. Callers must check the flags before using
		// Url.
		UrlAttributeValue obj = new UrlAttributeValue(token, null);
		obj.isInherited = true;
		return obj;
	}

	internal static UrlAttributeValue CreateInheritedFromRoot()
	{
		return CreateInherited(CssToken.CreateEmpty());
	}

	internal static UrlAttributeValue CreateNone(CssToken token)
	{
		UrlAttributeValue obj = new UrlAttributeValue(token, null);
		obj.isNone = true;
		return obj;
	}

	internal static UrlAttributeValue CreateNoneDefault()
	{
		return CreateNone(CssToken.CreateEmpty());
	}

	internal enum UrlAttributeType
	{
		Mix = 0,
		Repeat = 1
	}
}
