/*
 * Pairs an HTML element tag with its text name, which is looked up once, in the constructor, from
 * a shared static table. The table maps tags to strings returned by PdfNamedAction.DecryptString
 * with key 13. It is filled on the first read of TagNames, and every later instance uses that same
 * table.
 */
using LanvoDex.Actions;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;
using System.Collections;

internal class ElementKey
{
	private readonly HtmlElementTag tag;

	private readonly string name;

	private static Hashtable tagNames;

	public ElementKey(HtmlElementTag A_0)
	{
		tag = A_0;
		// The name is resolved now and cached, so later reads of Name do no lookup.
		name = GetName(A_0);
	}

	public HtmlElementTag Tag
	{
		get
		{
			return tag;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	private static void Register(string A_0, HtmlElementTag A_1)
	{
		// The tag is the key and the name is the value; Hashtable.Add throws ArgumentException if
		// a tag is registered twice, so each tag may appear only once below.
		TagNames.Add(A_1, A_0);
	}

	private static Hashtable TagNames
	{
		get
		{
			int key = 13;
			// Registration runs only while the table is unset, and later reads return the table
			// already built.
			if (tagNames == null)
			{
				tagNames = new Hashtable();
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Body);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.I);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Font);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Head);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Html);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.P);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.B);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Br);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Link);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Img);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Span);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Script);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Style);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Title);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Table);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Sub);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Sup);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Td);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Tr);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Ul);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Li);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Ol);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Div);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Meta);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Embed);
				Register(PdfNamedAction.DecryptString("", key), HtmlElementTag.Object);
			}
			return tagNames;
		}
	}

	private static string GetName(HtmlElementTag A_0)
	{
		// A tag that was never registered yields null rather than an exception, because the
		// Hashtable indexer returns null for a missing key.
		return (string)TagNames[A_0];
	}
}
