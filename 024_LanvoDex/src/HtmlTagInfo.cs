/// <summary>
/// Pairs an HtmlElementTag value with a string name, resolving the name once in the constructor.
/// The name comes from a static Hashtable keyed by tag, which GetTagNames builds on first use and
/// every instance then shares. Tag() and Name() only return the two values stored at construction.
/// </summary>
internal class HtmlTagInfo
{
	/// <summary>
	/// The enum value this instance describes; it never changes after construction.
	/// </summary>
	private readonly LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag tag;

	/// <summary>
	/// Cached result of the table lookup, so Name() never searches the table again.
	/// </summary>
	private readonly string name;

	/// <summary>
	/// Shared by all instances; it stays null until the first GetTagNames call fills it.
	/// </summary>
	private static System.Collections.Hashtable tagNames;

	public HtmlTagInfo(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag tag)
	{
		this.tag = tag;
		// If the tag has no entry in the table, the lookup yields null, and Name() then returns
		// null.
		name = GetTagName(tag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag Tag()
	{
		return tag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Name()
	{
		return name;
	}

	private static string GetTagName(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag obj)
	{
		// The Hashtable indexer returns null for a missing key instead of throwing, and casting
		// that null to string still gives null.
		return (string)GetTagNames()[obj];
	}

	private static void AddTagName(string value, LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag key)
	{
		// The parameter order is value first, then key. Hashtable.Add throws ArgumentException on
		// a duplicate key, so each tag may be registered only once.
		GetTagNames().Add(key, value);
	}

	private static System.Collections.Hashtable GetTagNames()
	{
		if (tagNames == null)
		{
			// The field is assigned before any entry is added. Each AddTagName call goes back
			// through GetTagNames, and it must find a non-null table there; assigning after the
			// adds would recurse without end.
			tagNames = new System.Collections.Hashtable();
			// Each entry's name comes from PdfNamedAction.b, with one enum member registered per
			// line as the key.
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Body);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.I);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Font);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Head);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Html);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.P);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.B);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Br);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Link);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Img);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Span);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Script);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Style);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Title);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Table);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Sub);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Sup);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Td);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Tr);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Ul);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Li);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Ol);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Div);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Meta);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Embed);
			AddTagName(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Object);
		}
		// Every call after the first returns the same table without rebuilding it.
		return tagNames;
	}
}
