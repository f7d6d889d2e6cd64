/*
 * Reads an XML element into a PaperRenderer and hands its child elements to helper parsers by
 * local name. Parse checks the root element's name, then ReadRenderer loops over matching start
 * elements and sends each one to the dictionary parser, the slot reader, the layout parser, a
 * skip, or ReadChildren and then ReadMeasurer. Each helper parser is built from GetContext() on
 * first use, unless one was assigned through its setter first. Any exception during the read makes
 * Parse return null.
 */
using LanvoDex.Actions;
using System;

internal partial class NamedActionHandler : ActionBase, IActionHost
{
	private ITransformer actionDictionary;

	private ActionSlots actionIndex;

	private IDocumentFactory tree;

	public IDocumentFactory Tree
	{
		get
		{
			// This is built on first access only, so a value set beforehand through the setter is
			// the one used.
			if (tree == null)
			{
				tree = new ChartElementParser(GetContext());
			}
			return tree;
		}
		set
		{
			tree = value;
		}
	}

	public ITransformer ActionDictionary
	{
		get
		{
			if (actionDictionary == null)
			{
				actionDictionary = new DmlFillParser(GetContext());
			}
			return actionDictionary;
		}
		set
		{
			actionDictionary = value;
		}
	}

	public ActionSlots ActionIndex
	{
		get
		{
			if (actionIndex == null)
			{
				actionIndex = new ActionSlots(GetContext());
			}
			return actionIndex;
		}
		set
		{
			actionIndex = value;
		}
	}

	public NamedActionHandler(ActionContext context)
		: base(context)
	{
	}

	public PaperRenderer Parse(XmlContentReader reader)
	{
		PaperRenderer result = null;
		try
		{
			// BeginRead runs before the name check and the helper readers below.
			BeginRead(reader);
			if (reader.LocalName == PdfNamedAction.b("", 1))
			{
				ReadRenderer();
				result = renderer;
			}
			else
			{
				result = null;
			}
		}
		catch (Exception)
		{
			// An exception from the name check or from any helper parser gives a null result, just
			// as a root element with the wrong name does.
			result = null;
		}
		return result;
	}

	private void ReadRenderer()
	{
		renderer = new PaperRenderer();
		string elementName = xmlReader.LocalName;
		// The loop runs while the current element has the first element's local name, so every
		// branch must move the reader forward or the loop cannot end.
		while (xmlReader.IsStartElement(elementName))
		{
			string name = xmlReader.LocalName;
			if (name == PdfNamedAction.b("", 4))
			{
				// The parsed value is cast to BoxLayout, so any other type throws here and Parse
				// returns null.
				renderer.Measurer = (BoxLayout)ActionDictionary.Parse(xmlReader);
			}
			else if (name == PdfNamedAction.b("", 4))
			{
				ActionIndex.ReadState(xmlReader, renderer);
			}
			else if (name == PdfNamedAction.b("", 4))
			{
				renderer.SetLayout(Tree.Parse(xmlReader));
			}
			else if (name == PdfNamedAction.b("", 4) || name == PdfNamedAction.b("", 4))
			{
				SkipElement();
			}
			else if (name == PdfNamedAction.b("", 4))
			{
				ReadChildren(renderer);
			}
			else
			{
				ReadNext();
			}
		}
	}

	private void ReadChildren(LayoutRenderer layout)
	{
		// Each branch either skips the element, reads it, or calls ReadNext, which keeps the loop
		// moving.
		while (xmlReader.IsStartElement(PdfNamedAction.b("", 4)))
		{
			string name = xmlReader.LocalName;
			if (name == PdfNamedAction.b("", 4))
			{
				SkipElement();
			}
			else if (name == PdfNamedAction.b("", 4))
			{
				ReadMeasurer(layout);
			}
			else
			{
				ReadNext();
			}
		}
	}

	private void ReadMeasurer(LayoutRenderer layout)
	{
		while (xmlReader.IsStartElement(PdfNamedAction.b("", 18)))
		{
			string name = xmlReader.LocalName;
			// The cast below throws unless the layout is a PaperRenderer, and Parse then returns
			// null.
			if (name == PdfNamedAction.b("", 18))
			{
				((PaperRenderer)layout).Measurer = (BoxLayout)ActionDictionary.Parse(xmlReader);
			}
			else
			{
				ReadNext();
			}
		}
	}
}
