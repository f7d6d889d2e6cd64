/*
 * Reads one XML element into a ServiceLocator. After passing the reader to nkl, it returns null
 * unless the current element's local name matches the expected value. Otherwise it walks the child
 * elements and fills one ServiceLocator property for each recognised name, handing every other
 * name to nkn. Each Read helper creates its object and sets one attribute value on it. It then
 * passes each nested element to Context and attaches every non-null result to the object.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles;

internal class StyleSheetParser : ActionBase2, IResolver
{
	#region Class Parts

	private ElementContext context;

	public ElementContext Context
	{
		get
		{
			// The context is built from nkk() on first read. A value given through SetContext is
			// used instead, and setting null makes the next read build a new one.
			if (context == null)
			{
				context = new ActionBuilder(nkk());
			}

			return context;
		}
	}

	public void SetContext(ElementContext value)
	{
		context = value;
	}

	#endregion

	#region Constructor

	public StyleSheetParser(IElementSource source)
		: base(source)
	{
	}

	#endregion

	#region Methods

	public ServiceLocator __n5feceb66ffc86f38d952786c(XmlElementReader reader)
	{
		ServiceLocator result = null;
		string name;

		nkl(reader);

		if (nkj.LocalName != PdfNamedAction.b("", 12))
		{
			return null;
		}

		result = new ServiceLocator();

		// A name that appears twice overwrites the earlier property value. A null name and an
		// unrecognised name both go to nkn.
		while (nkj.MoveToNamedElement("fontRef"))
		{
			if ((name = nkj.LocalName) == null)
			{
				nkn();
			}
			else if (name == "effectRef")
			{
				result.Renderer = ReadLevelledItem();
			}
			else if (name == "fillStyle")
			{
				result.Layout = ReadColorScheme();
			}
			else if (name == "fillRef")
			{
				result.Styles = ReadFontIndexedElement();
			}
			else if (name == "lineRef")
			{
				result.Converter = ReadNumberedItem();
			}
			else
			{
				nkn();
			}
		}

		return result;
	}

	#endregion

	#region Methods parts

	private NumberedItem ReadNumberedItem()
	{
		NumberedItem item = new NumberedItem();
		item.Level = nkj.GetAttributeInt(PdfNamedAction.b("", 2), 0);

		this.ReadChildItems(item);

		return item;
	}

	private FontIndexedElement ReadFontIndexedElement()
	{
		FontIndexedElement element = new FontIndexedElement();
		string value = nkj.GetAttribute(PdfNamedAction.b("", 15), string.Empty);

		// If the attribute matches none of the compared values, FontIndex keeps the value the new
		// element started with.
		if (value != null)
		{
			if (value == PdfNamedAction.b("", 15))
			{
				element.FontIndex = DmlFontCollectionIndex.Major;
			}
			else if (value == PdfNamedAction.b("", 15))
			{
				element.FontIndex = DmlFontCollectionIndex.Minor;
			}
			else if (value == PdfNamedAction.b("", 15))
			{
				element.FontIndex = DmlFontCollectionIndex.None;
			}
		}

		this.ReadChildItems(element);

		return element;
	}

	private ColorScheme ReadColorScheme()
	{
		ColorScheme scheme = new ColorScheme();
		scheme.adlk(nkj.GetAttributeInt(PdfNamedAction.b("", 15), 0));

		this.ReadChildItems(scheme);

		return scheme;
	}

	private LevelledItem ReadLevelledItem()
	{
		LevelledItem item = new LevelledItem();
		item.Depth = nkj.GetAttributeInt(PdfNamedAction.b("", 0), 0);

		this.ReadChildItems(item);

		return item;
	}

	/// <summary>
	/// The owner's element name is captured before the loop, because LocalName changes as the
	/// reader moves into the children. Null results from Context are skipped, so pnn only receives
	/// non-null collections.
	/// </summary>
	private void ReadChildItems(OwnedObject owner)
	{
		IItemCollection2 items = null;
		string name = nkj.LocalName;

		while (nkj.MoveToNamedElement(name))
		{
			items = Context.ReadDestinationType(nkj);

			if (items != null)
			{
				owner.pnn(items);
			}
		}
	}

	#endregion
}
