/*
 * Reads chart-related model objects from an XmlContentReader, with one method per element kind
 * that either returns a new model or fills one the caller passes in, and calls the other methods
 * for nested elements. Each internal reader first calls nkl with the reader it was given and
 * afterwards reads only through nkj. It loops while nkj.IsStartElement returns true for its
 * argument and dispatches on nkj.LocalName(), and most unmatched names go to nkn. The larger
 * dispatches map names to switch indexes through dictionaries built on first use and stored in
 * SymbolTables fields, so every later call reuses them. Private helpers such as ReadSeriesState,
 * ReadShapeEntry or ReadLayoutValues skip the nkl call and continue from wherever the calling loop
 * left nkj, so they belong only inside another reader's loop.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps no parsed data between calls: each result is either a new object built during the call or
/// an object supplied by the caller, and the only per-instance state is the two helpers created on
/// demand below.
/// </summary>
internal class ChartPartReader : ActionBase
{
	/// <summary>
	/// Null until Slots is first read, then kept for the life of this instance.
	/// </summary>
	private ActionSlots actionSlots;

	/// <summary>
	/// Null until TextReader is first read, then kept for the life of this instance.
	/// </summary>
	private DmlTextReader textReader;

	public ChartPartReader(ActionContext context)
		: base(context)
	{
	}

	/// <summary>
	/// The first access builds ActionSlots from nkk() and stores it, and every later access returns
	/// that same object, so all ReadShapeProperties calls on this instance share one set of slots.
	/// </summary>
	private ActionSlots Slots
	{
		get
		{
			if (actionSlots == null)
			{
				actionSlots = new ActionSlots(nkk());
			}
			return actionSlots;
		}
	}

	/// <summary>
	/// Built from nkk() on first access and then reused; ReadTextProperties and ReadAxisReference
	/// read through it.
	/// </summary>
	private DmlTextReader TextReader
	{
		get
		{
			if (textReader == null)
			{
				textReader = new DmlTextReader(nkk());
			}
			return textReader;
		}
	}

	/// <summary>
	/// Fills the caller's document and returns nothing. The first two branches install a fresh
	/// CellStyle or NodeChain before TextReader writes into it, so a repeated child replaces the
	/// earlier one. The third branch appends a section for each match, so repeats accumulate.
	/// </summary>
	internal void ReadTextProperties(XmlContentReader reader, ChartDocument2 document)
	{
		nkl(reader);
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 12)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				// Installed first and then read back through GetStyle, so ApplyTextProperties
				// writes into the object the document now holds rather than into an older style.
				document.SetStyle(new CellStyle());
				TextReader.ApplyTextProperties(nkj, document.GetStyle());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				// Same order as the style branch: SetBody installs the new NodeChain, and GetBody
				// hands that chain to ApplyTextEffects.
				document.SetBody(new NodeChain());
				TextReader.ApplyTextEffects(nkj, document.GetBody());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				// Each matching child adds one more section; nothing here clears sections that
				// were added earlier.
				document.AddSection(TextReader.adxd(nkj));
			}
			else
			{
				nkn();
			}
		}
	}

	/// <summary>
	/// Fills the caller's config in place. Known names are looked up in a shared table, and each
	/// index picks one of three paths: Settings, Context, or nkm.
	/// </summary>
	internal void ReadShapeProperties(XmlContentReader reader, ElementConfig config)
	{
		nkl(reader);
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 15)))
		{
			string text;
			// A null local name cannot be looked up, so it goes to nkn and the loop moves on
			// before the table is consulted.
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			// Built once, on the first non-null name seen by any instance, and cached in
			// SymbolTables.aplb; later calls skip straight to TryGetValue.
			if (SymbolTables.aplb == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 11);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 12);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 13);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 14);
				SymbolTables.aplb = dictionary;
			}
			int index;
			// A name missing from the table is handed to nkn, and continue restarts the loop at
			// the next element.
			if (!SymbolTables.aplb.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			// Indexes 0 through 5 share one path: the object from Slots.Target() reads from nkj
			// and its result goes to config.Settings. When several of these names appear, Settings
			// is called once per element in document order.
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				config.Settings(Slots.Target().__n5feceb66ffc86f38d952786c(nkj));
				break;
			case 6:
				// The cast requires Resolver's result to be an ActionValue; any other type throws
				// InvalidCastException here.
				config.Context((ActionValue)Slots.Resolver().__n5feceb66ffc86f38d952786c(nkj));
				break;
			// Indexes 7 through 14 are known names, yet they go to nkm instead of the nkn used for
			// names missing from the table.
			default:
				nkm();
				break;
			}
		}
	}

	/// <summary>
	/// Uses the current element's own local name, captured right after nkl, as the loop argument,
	/// so one method serves any parent name. Only one child name is handled, and
	/// ReadShapeProperties reads it into the caller's config.
	/// </summary>
	internal void ReadSeriesProperties(XmlContentReader reader, ElementConfig config)
	{
		nkl(reader);
		string parentName = nkj.LocalName();
		while (nkj.IsStartElement(parentName))
		{
			if (nkj.LocalName() == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				ReadShapeProperties(nkj, config);
			}
			else
			{
				nkn();
			}
		}
	}

	/// <summary>
	/// Builds a new LegendModel from the current element's children and always returns it, even
	/// when no child matches.
	/// </summary>
	internal LegendModel ReadDataLabels(XmlContentReader reader)
	{
		nkl(reader);
		LegendModel result = new LegendModel();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 14)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			// Seven names with indexes 0 to 6, cached in SymbolTables.aplc after the first build.
			if (SymbolTables.aplc == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 6);
				SymbolTables.aplc = dictionary;
			}
			int index;
			if (!SymbolTables.aplc.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			case 0:
				// ReadGridLines returns null when its inner layout element is absent, and that
				// null is passed straight to Layout2.
				result.Layout2(ReadGridLines(nkj));
				break;
			case 1:
				// ReadSeriesState takes no reader and continues on nkj where this loop stands;
				// each match adds one more entry, so entries keep document order.
				result.AddEntry(ReadSeriesState());
				break;
			case 2:
				// The attribute text goes through ChartEnumParser.ParseLegendPosition, so the
				// parser decides what an unknown or missing value becomes.
				result.Position2(ChartEnumParser.ParseLegendPosition(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 14), "")));
				break;
			case 3:
				// True is the default argument, so the attribute only changes the result when the
				// element says otherwise.
				result.Visible2(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 14), true));
				break;
			case 4:
				// Format2() supplies the object that ReadShapeProperties fills in place; nothing
				// is assigned back to the model.
				ReadShapeProperties(nkj, result.Format2());
				break;
			case 5:
				// Style() hands over the document object that ReadTextProperties fills; that
				// method installs a new style and body inside it for each matching child.
				ReadTextProperties(nkj, result.Style());
				break;
			case 6:
				nkm();
				break;
			default:
				nkn();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the children of the element the calling loop is on into a new SeriesState; the visible
	/// flag defaults to true and the index to 0 when their attributes are absent.
	/// </summary>
	private SeriesState ReadSeriesState()
	{
		SeriesState result = new SeriesState();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 19)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result.Visible(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 19), true));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result.Index(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 19), 0));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				// Detail() supplies the document that ReadTextProperties fills in place.
				ReadTextProperties(nkj, result.Detail());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Collects one ShapeEntry per matching child into a new ShapeRegistry, in document order;
	/// other children go to nkn.
	/// </summary>
	internal ShapeRegistry ReadSeriesFormat(XmlContentReader reader)
	{
		nkl(reader);
		ShapeRegistry result = new ShapeRegistry();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 11)))
		{
			if (nkj.LocalName() == LanvoDex.Actions.PdfNamedAction.b("", 11))
			{
				result.Register(ReadShapeEntry());
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Reads one entry's children without calling nkl, continuing from the position
	/// ReadSeriesFormat left in nkj.
	/// </summary>
	private ShapeEntry ReadShapeEntry()
	{
		ShapeEntry result = new ShapeEntry();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 7)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			if (SymbolTables.apld == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 7), 5);
				SymbolTables.apld = dictionary;
			}
			int index;
			if (!SymbolTables.apld.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			case 0:
				// Passes null as the defaults to ReadLabelDefaults, unlike ReadDataTable, which
				// passes its provider. The same method name nke also takes the int in the next
				// case, so the argument type picks the overload.
				result.nke(ReadLabelDefaults(null));
				break;
			case 1:
				result.nke(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 7), 0));
				break;
			case 2:
				// nkf(), nkg() and nkh() each hand an object to a nested reader that fills it in
				// place; none of their results is assigned back.
				ReadCategoryAxis(nkj, result.nkf());
				break;
			case 3:
				ReadShapeProperties(nkj, result.nkg());
				break;
			case 4:
				ReadTextProperties(nkj, result.nkh());
				break;
			case 5:
				nkm();
				break;
			default:
				nkn();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a new DisplayOptions whose settings come from attributes of its children, using the
	/// default arguments 100, 100, 30, true, 0 and 0 for indexes 0 to 5 in that order.
	/// </summary>
	internal DisplayOptions ReadChartSpace(XmlContentReader reader)
	{
		nkl(reader);
		DisplayOptions result = new DisplayOptions();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 19)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			if (SymbolTables.aple == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 19), 6);
				SymbolTables.aple = dictionary;
			}
			int index;
			if (!SymbolTables.aple.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			case 0:
				// For example, a matching child whose attribute is missing passes the default 100
				// to Zoom, while a child that carries an attribute passes its parsed value.
				result.Zoom(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 19), 100));
				break;
			case 1:
				result.Margin(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 19), 100));
				break;
			case 2:
				result.Opacity(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 19), 30));
				break;
			case 3:
				result.IsVisible(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 19), true));
				break;
			case 4:
				result.Angle(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 19), 0));
				break;
			case 5:
				result.Rotation(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 19), 0));
				break;
			case 6:
				nkm();
				break;
			default:
				nkn();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads five boolean flags, each defaulting to true. Unlike the table-driven readers it has no
	/// nkm branch, so every unmatched child goes to nkn.
	/// </summary>
	internal RenderFlags ReadMarker(XmlContentReader reader)
	{
		nkl(reader);
		RenderFlags result = new RenderFlags();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 19)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result.HasLabels(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 19), true));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result.HasLeaderLines(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 19), true));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result.ShowValues(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 19), true));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result.ShowCategories(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 19), true));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				result.ShowSeriesNames(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 19), true));
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Index and Label are plain assignments, so if a child repeats, the last occurrence wins.
	/// </summary>
	internal ElementStyle2 ReadSeriesEntry(XmlContentReader reader)
	{
		nkl(reader);
		ElementStyle2 result = new ElementStyle2();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 13)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 13))
			{
				result.Index = nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 13), 0);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 13))
			{
				// The label is the element's text from ReadString, not an attribute.
				result.Label = nkj.ReadString();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 13))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Fills the caller's element. The primary and secondary option sets are filled in place
	/// through ReadSeriesProperties, and the threshold comes from an attribute.
	/// </summary>
	internal void ReadLegend(XmlContentReader reader, ChartElement2 element)
	{
		nkl(reader);
		// Set before the loop, so any call marks the element enabled, even one whose element has
		// no children at all.
		element.IsEnabled = true;
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 2)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 2))
			{
				ReadSeriesProperties(nkj, element.PrimaryOptions);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 2))
			{
				// 150 is the default argument for this threshold attribute.
				element.Threshold = nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 2), 150);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 2))
			{
				ReadSeriesProperties(nkj, element.SecondaryOptions);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 2))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
	}

	/// <summary>
	/// Returns one int per matching child, in document order, with duplicates kept; an element
	/// whose attribute is absent adds the default 0.
	/// </summary>
	internal int[] ReadSeriesIndexes(XmlContentReader reader)
	{
		nkl(reader);
		IntList list = new IntList();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 19)))
		{
			if (nkj.LocalName() == LanvoDex.Actions.PdfNamedAction.b("", 19))
			{
				list.Add(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 19), 0));
			}
			else
			{
				nkn();
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Builds a new ItemTable with one entry per matching child; ReadItem reads each entry.
	/// </summary>
	internal ItemTable ReadErrorBars(XmlContentReader reader)
	{
		nkl(reader);
		ItemTable result = new ItemTable();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 0)))
		{
			if (nkj.LocalName() == LanvoDex.Actions.PdfNamedAction.b("", 0))
			{
				ReadItem(result);
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Reads one item's index and shape config from the current element's children, then stores
	/// them together once the loop ends.
	/// </summary>
	private void ReadItem(ItemTable table)
	{
		// Stays 0 unless an index child appears; a second index child overwrites the first.
		int index = 0;
		// A single config receives every shape child of this item, so repeated shape children
		// write into the same object.
		ElementConfig config = new ElementConfig();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 5)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 5))
			{
				index = nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 5), 0);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 5))
			{
				ReadShapeProperties(nkj, config);
			}
			else
			{
				nkn();
			}
		}
		// Called only after the loop, when both parts are known. For example, an item with no
		// index child is stored at index 0, so two such items both reach SetItem with index 0.
		table.SetItem(index, config);
	}

	/// <summary>
	/// Builds a new ChartSeriesFlags. Four boolean flags default to true, and two layout objects
	/// from the result are filled in place.
	/// </summary>
	internal ChartSeriesFlags ReadTrendline(XmlContentReader reader)
	{
		nkl(reader);
		ChartSeriesFlags result = new ChartSeriesFlags();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 5)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			if (SymbolTables.aplf == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 5);
				SymbolTables.aplf = dictionary;
			}
			int index;
			if (!SymbolTables.aplf.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			case 0:
				result.ShowLabels(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 5), true));
				break;
			case 1:
				result.ShowMarkers(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 5), true));
				break;
			case 2:
				result.IsSmooth(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 5), true));
				break;
			case 3:
				result.IsStacked(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 5), true));
				break;
			case 4:
				// PrimaryLayout() is filled as a shape config and SecondaryLayout() as a text
				// document; the two getters feed different nested readers.
				ReadShapeProperties(nkj, result.PrimaryLayout());
				break;
			case 5:
				ReadTextProperties(nkj, result.SecondaryLayout());
				break;
			default:
				nkn();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Like ReadSeriesProperties, it loops on the current element's own name, so it accepts
	/// whatever parent it is called on.
	/// </summary>
	internal AxisBinding ReadCategoryReference(XmlContentReader reader)
	{
		nkl(reader);
		string parentName = nkj.LocalName();
		AxisBinding result = new AxisBinding();
		while (nkj.IsStartElement(parentName))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				result.Index(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 12), 0));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				// ReadPictureOptions returns a new object for each match, so a repeated child
				// replaces the owner set earlier.
				result.Owner(ReadPictureOptions(nkj));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				ReadShapeProperties(nkj, result.Cache());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a new ChartDocument. The same name nju is used to set a layout, a flag, a shape
	/// config and an axis reference, with the argument type choosing the overload.
	/// </summary>
	internal ChartDocument ReadValueAxis(XmlContentReader reader)
	{
		nkl(reader);
		ChartDocument result = new ChartDocument();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 13)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			if (SymbolTables.aplg == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 5);
				SymbolTables.aplg = dictionary;
			}
			int index;
			if (!SymbolTables.aplg.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			case 0:
				result.nju(ReadGridLines(nkj));
				break;
			case 1:
				result.nju(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 13), true));
				break;
			case 2:
				// Installs a new ElementConfig first so that the parameterless nju() returns it
				// for ReadShapeProperties to fill; without this step the read would target
				// whatever nju() held before.
				result.nju(new ElementConfig());
				ReadShapeProperties(nkj, result.nju());
				break;
			case 3:
				result.nju(ReadAxisReference(nkj));
				break;
			case 4:
				ReadTextProperties(nkj, result.njx());
				break;
			case 5:
				nkm();
				break;
			default:
				nkn();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads attributes instead of child elements: it loops while
	/// nkj.MoveToFirstNamespaceDeclaration() returns true, takes Value() for one name and
	/// HasXmlnsValue() for another, and hands every other name to nkp.
	/// </summary>
	internal NamedActionState ReadNumberFormatSpec(XmlContentReader reader)
	{
		nkl(reader);
		NamedActionState result = new NamedActionState();
		while (nkj.MoveToFirstNamespaceDeclaration())
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				result.Name(nkj.Value());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				result.Enabled(nkj.HasXmlnsValue());
			}
			else
			{
				nkp();
			}
		}
		return result;
	}

	/// <summary>
	/// Writes straight into the caller's scaling object. Size, Minimum and Maximum are doubles with
	/// default 0.0, and the orientation text goes through ChartEnumParser.ParseOrientation.
	/// </summary>
	internal void ReadDataPointValues(XmlContentReader reader, AxisScaling scaling)
	{
		nkl(reader);
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 11)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 11))
			{
				scaling.Size = nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 11), 0.0);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 11))
			{
				scaling.Minimum = nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 11), 0.0);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 11))
			{
				scaling.Maximum = nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 11), 0.0);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 11))
			{
				// Both the attribute name and its fallback text come from b, so ParseOrientation
				// always receives a string produced here.
				scaling.Orientation = ChartEnumParser.ParseOrientation(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11)));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 11))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
	}

	/// <summary>
	/// Builds a new ManualLayout from its unit, value and layout box children, plus one name that
	/// goes to nkm.
	/// </summary>
	internal ManualLayout ReadUpDownBars(XmlContentReader reader)
	{
		nkl(reader);
		ManualLayout result = new ManualLayout();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 5)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 5))
			{
				result.Unit = ChartEnumParser.ParseBuiltInUnit(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Actions.PdfNamedAction.b("", 5)));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 5))
			{
				result.Value = nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 5), 0.0);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 5))
			{
				// ReadStyleCache takes no reader and reads this element's children from nkj's
				// current position; a repeated child replaces LayoutBox.
				result.LayoutBox = ReadStyleCache();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 5))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the children of the calling loop's current element into a new ChartStyleCache;
	/// unmatched children, including any that other readers send to nkm, go to nkn here.
	/// </summary>
	private ChartStyleCache ReadStyleCache()
	{
		ChartStyleCache result = new ChartStyleCache();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 13)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 13))
			{
				result.LayoutOptions(ReadGridLines(nkj));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 13))
			{
				ReadShapeProperties(nkj, result.Style());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 13))
			{
				result.Options(ReadAxisReference(nkj));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 13))
			{
				ReadTextProperties(nkj, result.Format());
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Returns null unless a matching child appears. Each match builds a fresh PlotLayout and fills
	/// it, so when the child repeats, only the last one is returned.
	/// </summary>
	internal PlotLayout ReadGridLines(XmlContentReader reader)
	{
		nkl(reader);
		PlotLayout result = null;
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 8)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				// Created just before ReadLayoutValues so that method can set values directly on
				// it.
				result = new PlotLayout();
				ReadLayoutValues(result);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Sets up to four doubles, four modes and a target on the given layout, one attribute per
	/// child. For example, children for X = 0.1 and Width = 0.5 call X(0.1) and Width(0.5), and
	/// every value left unset keeps whatever the constructor gave it.
	/// </summary>
	private void ReadLayoutValues(PlotLayout layout)
	{
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 4)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			if (SymbolTables.aplh == null)
			{
				// Ten entries, with indexes 0 to 9, cached in SymbolTables.aplh.
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 4), 9);
				SymbolTables.aplh = dictionary;
			}
			int index;
			if (!SymbolTables.aplh.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			case 0:
				layout.X(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 4), 0.0));
				break;
			case 1:
				layout.Y(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 4), 0.0));
				break;
			case 2:
				layout.Width(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 4), 0.0));
				break;
			case 3:
				layout.Height(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 4), 0.0));
				break;
			case 4:
				// XMode, WidthMode, HeightMode and YMode all parse through
				// ChartEnumParser.ParseLayoutMode; only the setter differs between these four
				// cases.
				layout.XMode(ChartEnumParser.ParseLayoutMode(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4))));
				break;
			case 5:
				layout.WidthMode(ChartEnumParser.ParseLayoutMode(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4))));
				break;
			case 6:
				layout.HeightMode(ChartEnumParser.ParseLayoutMode(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4))));
				break;
			case 7:
				layout.YMode(ChartEnumParser.ParseLayoutMode(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4))));
				break;
			case 8:
				// The target uses its own parser, ParseLayoutTarget, and is the only non-mode enum
				// here.
				layout.Target(ChartEnumParser.ParseLayoutTarget(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4))));
				break;
			case 9:
				nkm();
				break;
			default:
				nkn();
				break;
			}
		}
	}

	/// <summary>
	/// Builds a new SeriesTextSource from a source reference, a series name read as element text,
	/// or a string reference read by ReadStringReference.
	/// </summary>
	internal SeriesTextSource ReadAxisReference(XmlContentReader reader)
	{
		nkl(reader);
		SeriesTextSource result = new SeriesTextSource();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 3)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 3))
			{
				// A new ElementContainer goes to SourceRef before ApplyNamedAttribute receives
				// result.SourceRefValue(), with a third string naming what it should read.
				result.SourceRef(new ElementContainer());
				TextReader.ApplyNamedAttribute(nkj, result.SourceRefValue(), LanvoDex.Actions.PdfNamedAction.b("", 3));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 3))
			{
				result.SeriesName(nkj.ReadString());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 3))
			{
				result.TextData(ReadStringReference(nkj));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 3))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a NamedAction2 whose target series type depends on the element's own local name,
	/// captured before its children are read.
	/// </summary>
	internal NamedAction2 ReadStringReference(XmlContentReader reader)
	{
		nkl(reader);
		string parentName = nkj.LocalName();
		NamedAction2 result = new NamedAction2();
		// The series is created before the loop so every branch below fills the same target, and
		// its value type is fixed by then for ReadDataLabelValues to check.
		result.Target(new ChartValueSeries(ParseValueType(parentName), true));
		while (nkj.IsStartElement(parentName))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				result.Name(nkj.ReadString());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				// Two different child names both go through ReadDataLabelValues into the one
				// target series.
				ReadDataLabelValues(nkj, result.Target());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				ReadDataLabelValues(nkj, result.Target());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				ReadValueSeries(nkj, result.Target());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Maps three names to MultiLvlString, Numeric and String. Any other name, including null,
	/// falls through every comparison and yields None.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType ParseValueType(string name)
	{
		if (name == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.MultiLvlString;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.b("", 9))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.String;
		}
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.None;
	}

	/// <summary>
	/// Fills the caller's series with its index and with the points that ReadValuePoint reads from
	/// each matching child.
	/// </summary>
	internal void ReadValueSeries(XmlContentReader reader, ChartValueSeries series)
	{
		nkl(reader);
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 14)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 14))
			{
				series.Index = nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 14), 0);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 14))
			{
				ReadValuePoint(series);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 14))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
	}

	/// <summary>
	/// Reads the children of the calling loop's current element as string points and places each
	/// one in series.Items by its rank.
	/// </summary>
	private void ReadValuePoint(ChartValueSeries series)
	{
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 12)))
		{
			if (nkj.LocalName() == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				// String is forced here, so ReadTypedValue builds a StringChartValue; its Rank is
				// then the key into series.Items.
				DataPoint2 point = ReadTypedValue(nkj, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.String);
				// A null lookup means the rank is new and a MultiLevelStringValue is stored there.
				// Otherwise the existing entry, which the cast requires to be a
				// MultiLevelStringValue, receives this point's label.
				if (series.Items[point.Rank] != null)
				{
					MultiLevelStringValue value = (MultiLevelStringValue)series.Items[point.Rank];
					value.__n5feceb66ffc86f38d952786c(point.GetLabel());
				}
				else
				{
					series.Items[point.Rank] = new MultiLevelStringValue(point.Rank);
				}
			}
			else
			{
				nkn();
			}
		}
	}

	/// <summary>
	/// Fills the caller's series from a label, an index and its values, looping on the element's
	/// own name. Each value is read by ReadTypedValue using series.ValueType, so the series must
	/// have its type before this call.
	/// </summary>
	internal void ReadDataLabelValues(XmlContentReader reader, ChartValueSeries series)
	{
		nkl(reader);
		string parentName = nkj.LocalName();
		while (nkj.IsStartElement(parentName))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 16))
			{
				series.SetLabel(nkj.ReadString());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 16))
			{
				series.Index = nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 16), 0);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 16))
			{
				series.Add(ReadTypedValue(nkj, series.ValueType));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 16))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
		// The pass over Items below runs only for Numeric series; other types return once the
		// children are read.
		if (series.ValueType != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric)
		{
			return;
		}
		// Items is enumerated as DictionaryEntry, and each value is cast to FormattedNumericValue,
		// the type ReadTypedValue builds for non-String types; an item of any other type would
		// throw here.
		foreach (DictionaryEntry entry in series.Items)
		{
			FormattedNumericValue value = (FormattedNumericValue)entry.Value;
			// Only values whose format code fails DataUtilities.IsNonEmpty receive series.Label,
			// so a value that carries its own code keeps it.
			if (!DataUtilities.IsNonEmpty(value.GetFormatCode()))
			{
				value.__n5feceb66ffc86f38d952786c(series.Label);
			}
		}
	}

	/// <summary>
	/// Works in two phases: first it walks the attributes for the index and the format code, then
	/// it walks the child elements for the text. For example, with index 3 and child text "2.5"
	/// under Numeric, the result is FormattedNumericValue(3, ParseDoubleOrZero("2.5"), formatCode).
	/// </summary>
	internal DataPoint2 ReadTypedValue(XmlContentReader reader, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType valueType)
	{
		nkl(reader);
		// Index stays 0, and text and formatCode stay null, when their attribute or child is
		// absent.
		int index = 0;
		string text = null;
		string formatCode = null;
		while (nkj.MoveToFirstNamespaceDeclaration())
		{
			string name = nkj.LocalName();
			if (name == LanvoDex.Actions.PdfNamedAction.b("", 6))
			{
				// The index is read from the attribute's value with ValueAsInt rather than through
				// a default-taking helper.
				index = nkj.ValueAsInt();
			}
			else if (name == LanvoDex.Actions.PdfNamedAction.b("", 6))
			{
				formatCode = nkj.Value();
			}
			else
			{
				// Attributes other than the index and the format code go to nkp, matching
				// ReadNumberFormatSpec.
				nkp();
			}
		}
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 6)))
		{
			if (nkj.LocalName() == LanvoDex.Actions.PdfNamedAction.b("", 6))
			{
				// When the text child repeats, only the last one is kept.
				text = nkj.ReadString();
			}
			else
			{
				nkn();
			}
		}
		// Only String yields a StringChartValue; every other type, including None and
		// MultiLvlString, takes the numeric path.
		if (valueType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.String)
		{
			return new StringChartValue(index, text);
		}
		return new FormattedNumericValue(index, InvariantConvert.ParseDoubleOrZero(text), formatCode);
	}

	/// <summary>
	/// Builds a new ParseState2 from two boolean and two int attributes, a marker, picture options
	/// and a shape config, each from its own child name.
	/// </summary>
	internal ParseState2 ReadScatterSeries(XmlContentReader reader)
	{
		nkl(reader);
		ParseState2 result = new ParseState2();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 17)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			if (SymbolTables.apli == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 7);
				SymbolTables.apli = dictionary;
			}
			int index;
			if (!SymbolTables.apli.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			case 0:
				result.IsComplete(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 17), true));
				break;
			case 1:
				result.Offset(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 17), 0));
				break;
			case 2:
				result.Index(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 17), 0));
				break;
			case 3:
				result.IsDeferred(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 17), true));
				break;
			case 4:
				// GetOrCreateStyle() and GetOrCreateElementConfig() supply the objects that the
				// nested readers fill in place.
				ReadCategoryAxis(nkj, result.GetOrCreateStyle());
				break;
			case 5:
				result.ParseScope(ReadPictureOptions(nkj));
				break;
			case 6:
				ReadShapeProperties(nkj, result.GetOrCreateElementConfig());
				break;
			case 7:
				nkm();
				break;
			default:
				nkn();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a new ChartPictureOptions: three booleans that default to true, a format from
	/// ChartEnumParser.ParsePictureFormat, and a scale that defaults to 0.0.
	/// </summary>
	internal ChartPictureOptions ReadPictureOptions(XmlContentReader reader)
	{
		nkl(reader);
		ChartPictureOptions result = new ChartPictureOptions();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 8)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				result.ShowFill = nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 8), true);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				result.ShowBorder = nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 8), true);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				result.ShowShadow = nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 8), true);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				result.Format = ChartEnumParser.ParsePictureFormat(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b("", 8)));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 8))
			{
				result.Scale = nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 8), 0.0);
			}
			else
			{
				nkn();
			}
		}
		return result;
	}

	/// <summary>
	/// Fills the caller's marker. Two branches both go through aiwm, one passing an int with
	/// default 5 and the other a parsed marker style, and the shape child fills aiwo() in place.
	/// </summary>
	internal void ReadCategoryAxis(XmlContentReader reader, MarkerProperties marker)
	{
		nkl(reader);
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 9)))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				marker.aiwm(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 9), 5));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				ReadShapeProperties(nkj, marker.aiwo());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				marker.aiwm(ChartEnumParser.ParseMarkerStyle(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Actions.PdfNamedAction.b("", 9))));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 9))
			{
				nkm();
			}
			else
			{
				nkn();
			}
		}
	}

	/// <summary>
	/// Builds a new ItemRegistry from sixteen known names. Two have their own handling, and the
	/// rest become label attributes on the registry's provider.
	/// </summary>
	internal ItemRegistry ReadDataTable(XmlContentReader reader)
	{
		nkl(reader);
		ItemRegistry result = new ItemRegistry();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 8)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			// Sixteen names with indexes 0 to 15, cached in SymbolTables.NameIndex62.
			if (SymbolTables.NameIndex62 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 11);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 12);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 13);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 14);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 8), 15);
				SymbolTables.NameIndex62 = dictionary;
			}
			int index;
			if (!SymbolTables.NameIndex62.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			// Only indexes 14 and 15 have their own cases. Every other known name, 0 to 13, falls
			// to default, where ReadLabelAttribute reads the same local name again against its own
			// table.
			case 14:
				ReadSeriesProperties(nkj, result.Format());
				break;
			case 15:
				// Each match registers a new accessor built on result.Provider(), so every
				// registered accessor wraps the registry's shared defaults.
				result.Register(ReadLabelDefaults(result.Provider()));
				break;
			default:
				ReadLabelAttribute(result.Provider());
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Wraps the given defaults in a new accessor; ReadShapeEntry passes null here. Every child of
	/// the calling loop's current element is applied to result.LabelStore() through
	/// ReadLabelAttribute.
	/// </summary>
	private DataLabelAccessor ReadLabelDefaults(DataLabelDefaults defaults)
	{
		DataLabelAccessor result = new DataLabelAccessor(defaults);
		// No name check here, because ReadLabelAttribute does its own lookup and passes unknown
		// names to nkn.
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 5)))
		{
			ReadLabelAttribute(result.LabelStore());
		}
		return result;
	}

	/// <summary>
	/// Handles exactly one element and returns without looping, so the caller's loop is what moves
	/// on to the next child. Each known name becomes one SetAttribute call, keyed by a
	/// DmlChartDataLabelAttrs member.
	/// </summary>
	private void ReadLabelAttribute(DataLabelDefaults defaults)
	{
		string text;
		if ((text = nkj.LocalName()) == null)
		{
			nkn();
			return;
		}
		// Sixteen names with indexes 0 to 15, cached in SymbolTables.aplk and separate from the
		// table ReadDataTable uses.
		if (SymbolTables.aplk == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 0);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 1);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 2);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 3);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 4);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 5);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 6);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 7);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 8);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 9);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 10);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 11);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 12);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 13);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 14);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 18), 15);
			SymbolTables.aplk = dictionary;
		}
		int index;
		if (!SymbolTables.aplk.TryGetValue(text, out index))
		{
			nkn();
			return;
		}
		switch (index)
		{
		case 0:
			// The boolean flags in this switch all default to true when their attribute is absent.
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Delete, nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 18), true));
			break;
		case 1:
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.DLblPos, ChartEnumParser.ParseDataLabelPosition(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Actions.PdfNamedAction.b("", 18))));
			break;
		case 2:
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Idx, nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 18), 0));
			break;
		case 3:
			// ReadGridLines may return null, and that null is stored as the Layout attribute.
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Layout, ReadGridLines(nkj));
			break;
		case 4:
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.NumFmt, ReadNumberFormatSpec(nkj));
			break;
		case 5:
			// The separator is the element's text, not an attribute.
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Separator, nkj.ReadString());
			break;
		case 6:
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowBubbleSize, nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 18), true));
			break;
		case 7:
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowCatName, nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 18), true));
			break;
		case 8:
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowLegendKey, nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 18), true));
			break;
		case 9:
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowPercent, nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 18), true));
			break;
		case 10:
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowSerName, nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 18), true));
			break;
		case 11:
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.ShowVal, nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 18), true));
			break;
		case 12:
		{
			// SpPr and TxPr each get a fresh object that the nested reader fills before it is
			// stored, so no two attributes share one object.
			ElementConfig config = new ElementConfig();
			ReadShapeProperties(nkj, config);
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.SpPr, config);
			break;
		}
		case 13:
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.Tx, ReadAxisReference(nkj));
			break;
		case 14:
		{
			ChartDocument2 document = new ChartDocument2();
			ReadTextProperties(nkj, document);
			defaults.SetAttribute(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartDataLabelAttrs.TxPr, document);
			break;
		}
		case 15:
			nkm();
			break;
		default:
			nkn();
			break;
		}
	}

	/// <summary>
	/// Builds a new ErrorBarModel: three enum attributes, custom minus and plus sources, an end-cap
	/// flag that defaults to true, a shape config and a double value that defaults to 0.0.
	/// </summary>
	internal ErrorBarModel ReadRichText(XmlContentReader reader)
	{
		nkl(reader);
		ErrorBarModel result = new ErrorBarModel();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 5)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			if (SymbolTables.apll == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 8);
				SymbolTables.apll = dictionary;
			}
			int index;
			if (!SymbolTables.apll.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			case 0:
				result.Type2(ChartEnumParser.ParseErrorBarType(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 5), "")));
				break;
			case 1:
				result.Direction2(ChartEnumParser.ParseErrorBarDirection(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 5), "")));
				break;
			case 2:
				result.ValueType2(ChartEnumParser.ParseErrorValueType(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 5), "")));
				break;
			case 3:
				// The minus and plus sources are filled in place by ReadSeriesText, which picks
				// the kind of series to create from the child's name.
				ReadSeriesText(nkj, result.CustomMinusSource2());
				break;
			case 4:
				ReadSeriesText(nkj, result.CustomPlusSource2());
				break;
			case 5:
				result.NoEndCap2(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 5), true));
				break;
			case 6:
				ReadShapeProperties(nkj, result.Format2());
				break;
			case 7:
				result.Value2(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 5), 0.0));
				break;
			case 8:
				nkm();
				break;
			default:
				nkn();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Sets either an active series or a source on the caller's data, looping on the element's own
	/// name.
	/// </summary>
	internal void ReadSeriesText(XmlContentReader reader, SeriesData data)
	{
		nkl(reader);
		string parentName = nkj.LocalName();
		while (nkj.IsStartElement(parentName))
		{
			string text = nkj.LocalName();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				// ActiveSeries receives a new String series before its getter is handed to
				// ReadDataLabelValues, so the values land in the new series. The Numeric branch
				// works the same way, and a later match of either kind replaces the earlier
				// series.
				data.ActiveSeries(new ChartValueSeries(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.String, false));
				ReadDataLabelValues(nkj, data.ActiveSeries());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				data.ActiveSeries(new ChartValueSeries(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric, false));
				ReadDataLabelValues(nkj, data.ActiveSeries());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", 1) || text == LanvoDex.Actions.PdfNamedAction.b("", 1) || text == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				data.Source(ReadStringReference(nkj));
			}
			else
			{
				nkn();
			}
		}
	}

	/// <summary>
	/// Builds a new TrendlineFormat from doubles and ints whose defaults are 0.0 and 0, two flags
	/// that default to true, a name read as text, a shape config, a line style and a kind.
	/// </summary>
	internal TrendlineFormat ReadBubbleSeries(XmlContentReader reader)
	{
		nkl(reader);
		TrendlineFormat result = new TrendlineFormat();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 14)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			if (SymbolTables.aplm == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 14), 11);
				SymbolTables.aplm = dictionary;
			}
			int index;
			if (!SymbolTables.aplm.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			case 0:
				result.Intercept(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 14), 0.0));
				break;
			case 1:
				result.DisplayEquation(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 14), true));
				break;
			case 2:
				result.DisplayRSquared(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 14), true));
				break;
			case 3:
				result.Forward(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 14), 0.0));
				break;
			case 4:
				result.Backward(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 14), 0.0));
				break;
			case 5:
				result.Name(nkj.ReadString());
				break;
			case 6:
				result.Order(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 14), 0));
				break;
			case 7:
				result.Period(nkj.GetAttributeInt(LanvoDex.Actions.PdfNamedAction.b("", 14), 0));
				break;
			case 8:
				ReadShapeProperties(nkj, result.Label());
				break;
			case 9:
				// ReadDocumentObjects takes no reader and continues on nkj at this child's
				// position.
				result.LineStyle(ReadDocumentObjects());
				break;
			case 10:
				result.Kind(ChartEnumParser.ParseTrendlineType(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 14), "")));
				break;
			case 11:
				nkm();
				break;
			default:
				nkn();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the children of the calling loop's current element into a new DocumentObjects; it has
	/// the same layout, shape, axis-reference and text branches as ReadStyleCache, plus a
	/// number-format spec, through a shared table.
	/// </summary>
	private DocumentObjects ReadDocumentObjects()
	{
		DocumentObjects result = new DocumentObjects();
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 13)))
		{
			string text;
			if ((text = nkj.LocalName()) == null)
			{
				nkn();
				continue;
			}
			// Six names with indexes 0 to 5, cached in SymbolTables.apln.
			if (SymbolTables.apln == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 5);
				SymbolTables.apln = dictionary;
			}
			int index;
			if (!SymbolTables.apln.TryGetValue(text, out index))
			{
				nkn();
				continue;
			}
			switch (index)
			{
			case 0:
				result.Info(ReadGridLines(nkj));
				break;
			case 1:
				// ReadNumberFormatSpec reads attributes of the current element, not its children,
				// so this branch consumes no child elements of its own.
				result.Encryption(ReadNumberFormatSpec(nkj));
				break;
			case 2:
				ReadShapeProperties(nkj, result.Catalog());
				break;
			case 3:
				result.Security(ReadAxisReference(nkj));
				break;
			case 4:
				ReadTextProperties(nkj, result.Trailer());
				break;
			case 5:
				nkm();
				break;
			default:
				nkn();
				break;
			}
		}
		return result;
	}
}
