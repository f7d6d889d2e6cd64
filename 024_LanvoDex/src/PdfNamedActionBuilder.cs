/*
 * Reads an XML element into a ContentElement. The public entry method accepts the element only if
 * its local name is one of three expected names, then ReadContent walks its children. Each child
 * name is looked up in a shared table of seven names, built once, and sent to one of four
 * collaborators or to a skip handler. Each collaborator is created on first use from oyr() unless
 * a setter has already supplied one.
 */
using System.Collections.Generic;

internal class PdfNamedActionBuilder : ActionBase2, IPdfActionSource
{
	private PageWriter2 actionWriter;

	private PageEncoder actionReader;

	private PdfActionFormatter actionFormatter;

	private IResolver3 actionResolver;

	public PdfNamedActionBuilder(ActionContext context) : base(context)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PageEncoder ActionReader()
	{
		// The reader is created only when none is stored, so any instance passed to
		// SetActionReader is used instead.
		if (actionReader == null)
		{
			actionReader = new PdfActionTokenReader(oyr());
		}
		return actionReader;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetActionReader(PageEncoder value)
	{
		actionReader = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PageWriter2 ActionWriter()
	{
		if (actionWriter == null)
		{
			actionWriter = new PageWriter2(oyr());
		}
		return actionWriter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetActionWriter(PageWriter2 value)
	{
		actionWriter = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfActionFormatter ActionFormatter()
	{
		if (actionFormatter == null)
		{
			actionFormatter = new PdfActionEmitter(oyr());
		}
		return actionFormatter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetActionFormatter(PdfActionFormatter value)
	{
		actionFormatter = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IResolver3 ActionResolver()
	{
		if (actionResolver == null)
		{
			actionResolver = new PageDestinationWriter(oyr());
		}
		return actionResolver;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetActionResolver(IResolver3 value)
	{
		actionResolver = value;
	}

	/// <summary>
	/// Any exception during reading, including a failed cast in case 3, makes this return null and
	/// discards the partly built element.
	/// </summary>
	public ContentElement __n5feceb66ffc86f38d952786c(XmlReaderBase reader)
	{
		ContentElement result;
		oys(reader);
		try
		{
			string text = reader.CurrentLocalName();
			// An element whose name is not accepted returns null without reading any of its
			// children.
			if (text != null && (text == LanvoDex.Actions.PdfNamedAction.b("", 19) || text == LanvoDex.Actions.PdfNamedAction.b("", 19) || text == LanvoDex.Actions.PdfNamedAction.b("", 19)))
			{
				ReadContent();
				result = afas;
			}
			else
			{
				result = null;
			}
		}
		catch (System.Exception)
		{
			result = null;
		}
		return result;
	}

	private void ReadContent()
	{
		afas = new ContentElement();
		string value = ReaderSource.CurrentLocalName();
		// Passes the parent element's name, captured before the loop, so reading continues only
		// while ReadToElement returns true for that parent.
		while (ReaderSource.ReadToElement(value))
		{
			string name = ReaderSource.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			// The table is stored statically, so it is built on the first call and reused by every
			// later instance; a repeated key would make Add throw.
			if (LookupTables.StringIndexTableAvfu == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 6);
				LookupTables.StringIndexTableAvfu = dictionary;
			}
			int index;
			if (!LookupTables.StringIndexTableAvfu.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
				ActionWriter().afbi(ReaderSource, (IDrawingContext)afas);
				break;
			case 1:
				afas.__ne7f6c011776e8db7cd330b54(ActionReader().__n5feceb66ffc86f38d952786c(ReaderSource));
				break;
			case 2:
				afas.SetTarget(ActionFormatter().__n5feceb66ffc86f38d952786c(ReaderSource));
				break;
			case 3:
				// Creates an empty RenderPipeline when no index-2 child has come first, so the
				// options have a target; a later index-2 child replaces it through SetTarget.
				if (afas.GetTarget() == null)
				{
					afas.SetTarget(new RenderPipeline());
				}
				((PdfActionEmitter)ActionFormatter()).ahps(ReaderSource, afas.GetTarget().Options(), LanvoDex.Actions.PdfNamedAction.b("", 15));
				break;
			case 4:
				if (afas.GetTarget() == null)
				{
					afas.SetTarget(new RenderPipeline());
				}
				afas.GetTarget().Options(ActionResolver().Find(ReaderSource));
				break;
			case 5:
			case 6:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
	}
}
