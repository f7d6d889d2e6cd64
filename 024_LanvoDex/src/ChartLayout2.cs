/*
 * Reads chart XML into chart model objects. Each internal method takes an XmlReaderBase and hands
 * it to oys. It then walks the children through oyp with ReadToElement and sends each local name
 * to a setter, to a nested reader method, or to oyt or oyu. Readers nest: ReadLegend,
 * ReadTitleContainer and ReadDataLabelAttribute call ReadChartFormat, ReadChartContext and
 * Populate, and ReadChartContext reaches ReadDataReference, which can look its formula up again
 * through an evaluator. Private helpers skip oys and read from wherever oyp was left, so they only
 * work mid-read. The name-to-index tables are built lazily in static LookupTables fields and
 * shared by all instances.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Common;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

/// <summary>
/// Its only fields are the two helpers below, each created on first use; the reading position
/// itself lives behind oyp and oyr, reached through ActionBase2.
/// </summary>
internal class ChartLayout2 : ActionBase2
{
	/// <summary>
	/// Created by GetPageWriter on first use; Populate(LineStyle) is the only method that uses it.
	/// </summary>
	private PageWriter2 pageWriter;

	/// <summary>
	/// Created by GetActionEmitter on first use; only ReadInto(ChartDataContainer) and
	/// ReadChartContext use it.
	/// </summary>
	private PdfActionEmitter actionEmitter;

	public ChartLayout2(ActionContext context)
		: base(context)
	{
	}

	/// <summary>
	/// Builds the writer from oyr() on the first call and returns the cached instance afterwards,
	/// so later calls do not consult oyr() again.
	/// </summary>
	private PageWriter2 GetPageWriter()
	{
		if (pageWriter == null)
		{
			pageWriter = new PageWriter2(oyr());
		}
		return pageWriter;
	}

	/// <summary>
	/// Same lazy pattern as GetPageWriter: one emitter per ChartLayout2, built from oyr() the first
	/// time it is needed.
	/// </summary>
	private PdfActionEmitter GetActionEmitter()
	{
		if (actionEmitter == null)
		{
			actionEmitter = new PdfActionEmitter(oyr());
		}
		return actionEmitter;
	}

	/// <summary>
	/// Fills an existing container rather than returning a new one. Two matched children are read
	/// by the action emitter into the objects from container.Options() and container.Formatting().
	/// A third is read by the single-argument ahps overload and appended with AddDataItem, so each
	/// occurrence of that child adds one more item.
	/// </summary>
	internal void ReadInto(XmlReaderBase reader, ChartDataContainer container)
	{
		oys(reader);
		while (oyp.ReadToElement(PdfNamedAction.b("骀", 0)))
		{
			string name = oyp.CurrentLocalName();
			// A null local name gives no key to compare, so it is consumed by oyu like any unknown
			// element; most loops in this class open with the same guard.
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("骁", 0))
			{
				GetActionEmitter().ahps(oyp, container.Options());
			}
			else if (name == PdfNamedAction.b("骁", 0))
			{
				GetActionEmitter().ahps(oyp, container.Formatting());
			}
			else if (name == PdfNamedAction.b("骁", 0))
			{
				container.AddDataItem(GetActionEmitter().ahps(oyp));
			}
			else
			{
				oyu();
			}
		}
	}

	/// <summary>
	/// Fills lineStyle from the children of the current element. The name picks an index from a
	/// fifteen-entry table, and the index picks the action. Indexes 0 to 5 share one path through
	/// the page writer's afbj() parser. Index 6 goes through afbk() and is cast to IEvaluator,
	/// which selects a different yvz overload. Indexes 7 to 14 are passed to oyt, and names missing
	/// from the table reach oyu.
	/// </summary>
	internal void Populate(XmlReaderBase reader, LineStyle lineStyle)
	{
		oys(reader);
		while (oyp.ReadToElement(PdfNamedAction.b("骀", 3)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			// The table is built only while the static field is still null, then reused by every
			// later call and instance; capacity 15 matches the fifteen keys added. A new key needs
			// a matching case below, or its index would fall to default.
			if (LookupTables.aulp == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
				dictionary.Add(PdfNamedAction.b("骁", 3), 0);
				dictionary.Add(PdfNamedAction.b("骇", 3), 1);
				dictionary.Add(PdfNamedAction.b("骇", 3), 2);
				dictionary.Add(PdfNamedAction.b("骇", 3), 3);
				dictionary.Add(PdfNamedAction.b("骇", 3), 4);
				dictionary.Add(PdfNamedAction.b("骇", 3), 5);
				dictionary.Add(PdfNamedAction.b("骇", 3), 6);
				dictionary.Add(PdfNamedAction.b("骇", 3), 7);
				dictionary.Add(PdfNamedAction.b("骇", 3), 8);
				dictionary.Add(PdfNamedAction.b("骇", 3), 9);
				dictionary.Add(PdfNamedAction.b("骇", 3), 10);
				dictionary.Add(PdfNamedAction.b("骇", 3), 11);
				dictionary.Add(PdfNamedAction.b("骇", 3), 12);
				dictionary.Add(PdfNamedAction.b("骇", 3), 13);
				dictionary.Add(PdfNamedAction.b("骇", 3), 14);
				LookupTables.aulp = dictionary;
			}
			int index;
			// TryGetValue keeps unknown names out of the switch; they are consumed by oyu and the
			// loop moves on to the next element.
			if (!LookupTables.aulp.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				lineStyle.yvz(GetPageWriter().afbj().__n5feceb66ffc86f38d952786c(oyp));
				break;
			case 6:
				lineStyle.yvz((IEvaluator)GetPageWriter().afbk().__n5feceb66ffc86f38d952786c(oyp));
				break;
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
	}

	/// <summary>
	/// Captures the local name of the element the reader is on before looping and uses it to bound
	/// ReadToElement, so it works for whichever wrapper it is called on. Only one child is
	/// forwarded to Populate, which fills the same lineStyle; any other child goes to oyu.
	/// </summary>
	internal void ReadInto(XmlReaderBase reader, LineStyle lineStyle)
	{
		oys(reader);
		string endName = oyp.CurrentLocalName();
		while (oyp.ReadToElement(endName))
		{
			string name = oyp.CurrentLocalName();
			if (name == PdfNamedAction.b("", 13))
			{
				Populate(oyp, lineStyle);
			}
			else
			{
				oyu();
			}
		}
	}

	/// <summary>
	/// Builds a new LegendModel from a seven-entry table. Index 0 nests ReadChartFormat, 1 appends
	/// one LegendEntry per occurrence, and 2 parses a position string. Index 3 reads a flag
	/// defaulting to true, 4 and 5 fill sub-objects taken from the legend itself, and 6 goes to
	/// oyt. The model is returned even when no child matched, with only its constructor defaults.
	/// </summary>
	internal LegendModel ReadLegend(XmlReaderBase reader)
	{
		oys(reader);
		LegendModel legend = new LegendModel();
		while (oyp.ReadToElement(PdfNamedAction.b("骀", 13)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.StringIndexTableAulq == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(PdfNamedAction.b("骁", 13), 0);
				dictionary.Add(PdfNamedAction.b("骇", 13), 1);
				dictionary.Add(PdfNamedAction.b("骇", 13), 2);
				dictionary.Add(PdfNamedAction.b("骇", 13), 3);
				dictionary.Add(PdfNamedAction.b("骇", 13), 4);
				dictionary.Add(PdfNamedAction.b("骇", 13), 5);
				dictionary.Add(PdfNamedAction.b("骇", 13), 6);
				LookupTables.StringIndexTableAulq = dictionary;
			}
			int index;
			if (!LookupTables.StringIndexTableAulq.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
				legend.ajab(ReadChartFormat(oyp));
				break;
			case 1:
				// ReadLegendEntry continues from oyp's current position, so it must run right here
				// while the reader sits on the entry element.
				legend.AddEntry(ReadLegendEntry());
				break;
			case 2:
				// A missing attribute yields the empty string, so what an empty position means is
				// decided by ParseLegendPosition.
				legend.ajab(EnumParsers.ParseLegendPosition(oyp.GetAttributeOrDefault(PdfNamedAction.b("骁", 13), "")));
				break;
			case 3:
				legend.ajab(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("骁", 13), true));
				break;
			case 4:
				Populate(oyp, legend.ajae());
				break;
			case 5:
				ReadInto(oyp, legend.ajab());
				break;
			case 6:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
		return legend;
	}

	/// <summary>
	/// Called only from ReadLegend and does not call oys. It reads a bool attribute defaulting to
	/// true and an int attribute defaulting to 0. One child is forwarded to ReadInto on the entry's
	/// own sub-object from apaa(), and one name is passed to oyt. A new entry is returned even when
	/// nothing matched.
	/// </summary>
	private LegendEntry ReadLegendEntry()
	{
		LegendEntry result = new LegendEntry();
		while (oyp.ReadToElement(PdfNamedAction.b("骀", 17)))
		{
			string text = oyp.CurrentLocalName();
			if (text == null)
			{
				oyu();
			}
			else if (text == PdfNamedAction.b("骁", 17))
			{
				result.apaa(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("骁", 17), true));
			}
			else if (text == PdfNamedAction.b("骁", 17))
			{
				result.apaa(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("骁", 17), 0));
			}
			else if (text == PdfNamedAction.b("骁", 17))
			{
				ReadInto(oyp, result.apaa());
			}
			else if (text == PdfNamedAction.b("骀", 17))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
		return result;
	}

	/// <summary>
	/// Each matching child is read by ReadFormat, which continues from the same oyp position, and
	/// the result goes to adre. There is no null check here: the only test is string equality, so a
	/// null name fails it and reaches oyu with the other unknown names.
	/// </summary>
	internal spr2086 ReadFormatList(XmlReaderBase reader)
	{
		oys(reader);
		spr2086 result = new spr2086();
		while (oyp.ReadToElement(PdfNamedAction.b("骀", 2)))
		{
			string text = oyp.CurrentLocalName();
			if (text == PdfNamedAction.b("骁", 2))
			{
				result.adre(ReadFormat());
			}
			else
			{
				oyu();
			}
		}
		return result;
	}

	/// <summary>
	/// Reads one format entry without calling oys, using a six-entry table. Index 0 reads a data
	/// label through CreateDataLabel(null), where ReadItemIndex passes items.Factory() instead.
	/// Index 1 reads an int defaulting to 0. Indexes 2 to 4 fill sub-objects from oym(), oyk() and
	/// oyn(), and 5 goes to oyt.
	/// </summary>
	private spr10520 ReadFormat()
	{
		spr10520 result = new spr10520();
		while (oyp.ReadToElement(PdfNamedAction.b("骀", 3)))
		{
			string text = oyp.CurrentLocalName();
			if (text == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.aulr == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(PdfNamedAction.b("骁", 3), 0);
				dictionary.Add(PdfNamedAction.b("骇", 3), 1);
				dictionary.Add(PdfNamedAction.b("骇", 3), 2);
				dictionary.Add(PdfNamedAction.b("骇", 3), 3);
				dictionary.Add(PdfNamedAction.b("骇", 3), 4);
				dictionary.Add(PdfNamedAction.b("骇", 3), 5);
				LookupTables.aulr = dictionary;
			}
			int num;
			if (!LookupTables.aulr.TryGetValue(text, out num))
			{
				oyu();
				continue;
			}
			switch (num)
			{
			case 0:
				result.oyk(CreateDataLabel(null));
				break;
			case 1:
				result.oyk(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("骁", 3), 0));
				break;
			case 2:
				ReadInto(oyp, result.oym());
				break;
			case 3:
				Populate(oyp, result.oyk());
				break;
			case 4:
				ReadInto(oyp, result.oyn());
				break;
			case 5:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns a new LayoutSettings from a seven-entry table. Each index has its own default for a
	/// missing attribute: 100 for indexes 0 and 1, 30 for 2, true for 3, and 0 for 4 and 5. For
	/// example, a child mapped to index 2 with no attribute calls aaxb(30). Indexes 3 and 5 both go
	/// through aaxd, one with a bool and one with an int.
	/// </summary>
	internal LayoutSettings ReadLayoutSettings(XmlReaderBase reader)
	{
		oys(reader);
		LayoutSettings settings = new LayoutSettings();
		while (oyp.ReadToElement(PdfNamedAction.b("", 3)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.auls == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(PdfNamedAction.b("", 3), 0);
				dictionary.Add(PdfNamedAction.b("", 3), 1);
				dictionary.Add(PdfNamedAction.b("", 3), 2);
				dictionary.Add(PdfNamedAction.b("", 3), 3);
				dictionary.Add(PdfNamedAction.b("", 3), 4);
				dictionary.Add(PdfNamedAction.b("", 3), 5);
				dictionary.Add(PdfNamedAction.b("", 3), 6);
				LookupTables.auls = dictionary;
			}
			int index;
			if (!LookupTables.auls.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
				settings.aawz(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 3), 100));
				break;
			case 1:
				settings.aaxa(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 3), 100));
				break;
			case 2:
				settings.aaxb(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 3), 30));
				break;
			case 3:
				settings.aaxd(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 3), true));
				break;
			case 4:
				settings.aawy(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 3), 0));
				break;
			case 5:
				settings.aaxd(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 3), 0));
				break;
			case 6:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
		return settings;
	}

	/// <summary>
	/// Each of five matched children sets one bool through rtk, rtl, rtj, rtm or rtn. A child with
	/// no attribute passes true, so a bare element turns its setting on. A child appearing twice
	/// leaves the later value.
	/// </summary>
	internal spr5059 ReadProtection(XmlReaderBase reader)
	{
		oys(reader);
		spr5059 protection = new spr5059();
		while (oyp.ReadToElement(PdfNamedAction.b("", 8)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 8))
			{
				protection.rtk(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 8), true));
			}
			else if (name == PdfNamedAction.b("", 8))
			{
				protection.rtl(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 8), true));
			}
			else if (name == PdfNamedAction.b("", 8))
			{
				protection.rtj(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 8), true));
			}
			else if (name == PdfNamedAction.b("", 8))
			{
				protection.rtm(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 8), true));
			}
			else if (name == PdfNamedAction.b("", 8))
			{
				protection.rtn(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 8), true));
			}
			else
			{
				oyu();
			}
		}
		return protection;
	}

	/// <summary>
	/// The level comes from an int attribute defaulting to 0. The label is the element's text
	/// content read by ReadStringContent, not an attribute.
	/// </summary>
	internal StyleEntry ReadStyleEntry(XmlReaderBase reader)
	{
		oys(reader);
		StyleEntry entry = new StyleEntry();
		while (oyp.ReadToElement(PdfNamedAction.b("", 2)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 2))
			{
				entry.SetLevel(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 2), 0));
			}
			else if (name == PdfNamedAction.b("", 2))
			{
				entry.SetLabel(oyp.ReadStringContent());
			}
			else if (name == PdfNamedAction.b("", 2))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
		return entry;
	}

	/// <summary>
	/// Marks settings as enabled before any child is read, so this call enables them even for an
	/// empty element. Two children fill the primary and secondary buffers through ReadInto
	/// overloads, and the dpi attribute defaults to 150 when absent.
	/// </summary>
	internal void ReadInto(XmlReaderBase reader, RenderSettings settings)
	{
		oys(reader);
		settings.SetIsEnabled(true);
		while (oyp.ReadToElement(PdfNamedAction.b("", 16)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				ReadInto(oyp, settings.GetPrimaryBuffer());
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				settings.SetDpi(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 16), 150));
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				ReadInto(oyp, settings.GetSecondaryBuffer());
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
	}

	/// <summary>
	/// Adds one int per matching child, in document order, using 0 when the attribute is absent,
	/// then returns the collected values as an array.
	/// </summary>
	internal int[] ReadIntArray(XmlReaderBase reader)
	{
		oys(reader);
		IntList values = IntList.CreateAllocated();
		while (oyp.ReadToElement(PdfNamedAction.b("", 3)))
		{
			string name = oyp.CurrentLocalName();
			if (name == PdfNamedAction.b("", 3))
			{
				values.Add(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 3), 0));
			}
			else
			{
				oyu();
			}
		}
		return values.ToArray();
	}

	/// <summary>
	/// Each matching child becomes one ReadBandFormat call, which reads from the same oyp position
	/// and adds exactly one entry to model.
	/// </summary>
	internal void ReadInto(XmlReaderBase reader, BandFormatsModel model)
	{
		oys(reader);
		while (oyp.ReadToElement(PdfNamedAction.b("", 13)))
		{
			string name = oyp.CurrentLocalName();
			if (name == PdfNamedAction.b("", 13))
			{
				ReadBandFormat(model);
			}
			else
			{
				oyu();
			}
		}
	}

	/// <summary>
	/// Collects an index, 0 if absent, and one LineStyle from the children. It then calls
	/// model.atfx once after the loop even when nothing matched, so an empty band element still
	/// adds an entry with index 0 and a default LineStyle. A repeated index child overwrites the
	/// earlier value, while repeated style children keep filling the same LineStyle.
	/// </summary>
	private void ReadBandFormat(BandFormatsModel model)
	{
		int index = 0;
		LineStyle lineStyle = new LineStyle();
		while (oyp.ReadToElement(PdfNamedAction.b("", 16)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				index = oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 16), 0);
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				Populate(oyp, lineStyle);
			}
			else
			{
				oyu();
			}
		}
		model.atfx(index, lineStyle);
	}

	/// <summary>
	/// Six-entry table. Indexes 0 to 3 set bool options defaulting to true, 4 fills the object from
	/// aaxr() through Populate, and 5 fills aaxv() through ReadInto. Unlike most table-driven
	/// readers here, no index is sent to oyt; only names missing from the table reach oyu.
	/// </summary>
	internal ChartStyle ReadChartStyle(XmlReaderBase reader)
	{
		oys(reader);
		ChartStyle style = new ChartStyle();
		while (oyp.ReadToElement(PdfNamedAction.b("", 10)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.ault == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(PdfNamedAction.b("", 10), 0);
				dictionary.Add(PdfNamedAction.b("", 10), 1);
				dictionary.Add(PdfNamedAction.b("", 10), 2);
				dictionary.Add(PdfNamedAction.b("", 10), 3);
				dictionary.Add(PdfNamedAction.b("", 10), 4);
				dictionary.Add(PdfNamedAction.b("", 10), 5);
				LookupTables.ault = dictionary;
			}
			int index;
			if (!LookupTables.ault.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
				style.aaxr(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 10), true));
				break;
			case 1:
				style.aaxs(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 10), true));
				break;
			case 2:
				style.aaxt(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 10), true));
				break;
			case 3:
				style.aaxu(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 10), true));
				break;
			case 4:
				Populate(oyp, style.aaxr());
				break;
			case 5:
				ReadInto(oyp, style.aaxv());
				break;
			default:
				oyu();
				break;
			}
		}
		return style;
	}

	/// <summary>
	/// Bounded by the current element's own name, as ReadInto(LineStyle) is. One child sets an int
	/// defaulting to 0, one is read as a nested AxisGroup, and one fills the object from aldx()
	/// through Populate.
	/// </summary>
	internal SeriesStyle ReadSeriesStyle(XmlReaderBase reader)
	{
		oys(reader);
		string endName = oyp.CurrentLocalName();
		SeriesStyle style = new SeriesStyle();
		while (oyp.ReadToElement(endName))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 13))
			{
				style.aldw(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 13), 0));
			}
			else if (name == PdfNamedAction.b("", 13))
			{
				style.aldw(ReadAxisGroup(oyp));
			}
			else if (name == PdfNamedAction.b("", 13))
			{
				Populate(oyp, style.aldx());
			}
			else if (name == PdfNamedAction.b("", 13))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
		return style;
	}

	/// <summary>
	/// Six-entry table: 0 nests ReadChartFormat, which may hand oya a null; 1 sets a flag
	/// defaulting to true; 2 installs and fills a line style; 3 nests ReadChartContext; 4 fills
	/// oyd() through ReadInto; and 5 goes to oyt.
	/// </summary>
	internal TitleContainer ReadTitleContainer(XmlReaderBase reader)
	{
		oys(reader);
		TitleContainer container = new TitleContainer();
		while (oyp.ReadToElement(PdfNamedAction.b("", 4)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.aulu == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(PdfNamedAction.b("", 4), 0);
				dictionary.Add(PdfNamedAction.b("", 4), 1);
				dictionary.Add(PdfNamedAction.b("", 4), 2);
				dictionary.Add(PdfNamedAction.b("", 4), 3);
				dictionary.Add(PdfNamedAction.b("", 4), 4);
				dictionary.Add(PdfNamedAction.b("", 4), 5);
				LookupTables.aulu = dictionary;
			}
			int index;
			if (!LookupTables.aulu.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
				container.oya(ReadChartFormat(oyp));
				break;
			case 1:
				container.oya(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 4), true));
				break;
			case 2:
				// The new LineStyle reaches oya before oyb() is called, and Populate writes into
				// whatever oyb() returns at that point; swapping these two lines changes which
				// object gets filled.
				container.oya(new LineStyle());
				Populate(oyp, container.oyb());
				break;
			case 3:
				container.oya(ReadChartContext(oyp));
				break;
			case 4:
				ReadInto(oyp, container.oyd());
				break;
			case 5:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
		return container;
	}

	/// <summary>
	/// Unlike the element readers, this walks with MoveToNextSibling and reads CurrentValue and
	/// CurrentBool. Null and unknown names go to oyw instead of oyu, the same pattern as the first
	/// pass of ReadPoint.
	/// </summary>
	internal PageSettings2 ReadPageSettings(XmlReaderBase reader)
	{
		oys(reader);
		PageSettings2 settings = new PageSettings2();
		while (oyp.MoveToNextSibling())
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyw();
			}
			else if (name == PdfNamedAction.b("", 9))
			{
				settings.Name(oyp.CurrentValue());
			}
			else if (name == PdfNamedAction.b("", 9))
			{
				settings.IsEnabled(oyp.CurrentBool());
			}
			else
			{
				oyw();
			}
		}
		return settings;
	}

	/// <summary>
	/// Three children set doubles through ahoo, ahoq and ahop, each 0 when the attribute is absent.
	/// A fourth parses an orientation, and one name goes to oyt.
	/// </summary>
	internal void ReadInto(XmlReaderBase reader, spr5254 target)
	{
		oys(reader);
		while (oyp.ReadToElement(PdfNamedAction.b("", 16)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				target.ahoo(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 16), 0d));
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				target.ahoq(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 16), 0d));
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				target.ahop(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 16), 0d));
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				// When the attribute is missing, a default string is passed to ParseOrientation
				// instead, so the stored enum always comes from the parser.
				target.ahoo(EnumParsers.ParseOrientation(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16))));
			}
			else if (name == PdfNamedAction.b("", 16))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
	}

	/// <summary>
	/// One child parses a built-in unit, falling back to a default string when the attribute is
	/// missing. Another sets a double defaulting to 0, and a third nests ReadTitle; all three go
	/// through ahpg overloads.
	/// </summary>
	internal AxisDisplayUnit ReadDisplayUnit(XmlReaderBase reader)
	{
		oys(reader);
		AxisDisplayUnit unit = new AxisDisplayUnit();
		while (oyp.ReadToElement(PdfNamedAction.b("", 17)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 17))
			{
				unit.ahpg(EnumParsers.ParseBuiltInUnit(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17))));
			}
			else if (name == PdfNamedAction.b("", 17))
			{
				unit.ahpg(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 17), 0d));
			}
			else if (name == PdfNamedAction.b("", 17))
			{
				// ReadTitle returns null for an element with no children, so ahpg can be given
				// null here.
				unit.ahpg(ReadTitle());
			}
			else if (name == PdfNamedAction.b("", 17))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
		return unit;
	}

	/// <summary>
	/// Reads a title in place without calling oys. isEmpty turns false on the first child of any
	/// name, even one later sent to oyu, so null is returned only when the element has no child
	/// elements at all.
	/// </summary>
	private ChartTitle ReadTitle()
	{
		ChartTitle title = new ChartTitle();
		bool isEmpty = true;
		while (oyp.ReadToElement(PdfNamedAction.b("", 3)))
		{
			isEmpty = false;
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 3))
			{
				title.oya(ReadChartFormat(oyp));
			}
			else if (name == PdfNamedAction.b("", 3))
			{
				Populate(oyp, title.oyb());
			}
			else if (name == PdfNamedAction.b("", 3))
			{
				title.oya(ReadChartContext(oyp));
			}
			else if (name == PdfNamedAction.b("", 3))
			{
				ReadInto(oyp, title.oyd());
			}
			else
			{
				oyu();
			}
		}
		if (isEmpty)
		{
			return null;
		}
		return title;
	}

	/// <summary>
	/// Starts from null and creates a ChartFormat only when the layout child appears;
	/// ReadManualLayout then continues inside that child. A second such child replaces the first
	/// object, so the last one wins. An element without that child returns null, which callers
	/// store as is.
	/// </summary>
	internal ChartFormat ReadChartFormat(XmlReaderBase reader)
	{
		oys(reader);
		ChartFormat format = null;
		while (oyp.ReadToElement(PdfNamedAction.b("", 3)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 3))
			{
				format = new ChartFormat();
				ReadManualLayout(format);
			}
			else if (name == PdfNamedAction.b("", 3))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
		return format;
	}

	/// <summary>
	/// Ten-entry table. Indexes 0 to 3 set doubles defaulting to 0 through aozn, aozs, aozp and
	/// aozt. Indexes 4 to 7 parse layout-mode strings into those same four setter names in a
	/// different order: index 4 calls aozp, while index 2 also calls aozp but with a double. Index
	/// 8 parses a layout target, and 9 goes to oyt.
	/// </summary>
	private void ReadManualLayout(ChartFormat format)
	{
		while (oyp.ReadToElement(PdfNamedAction.b("", 11)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.aulv == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
				dictionary.Add(PdfNamedAction.b("", 11), 0);
				dictionary.Add(PdfNamedAction.b("", 11), 1);
				dictionary.Add(PdfNamedAction.b("", 11), 2);
				dictionary.Add(PdfNamedAction.b("", 11), 3);
				dictionary.Add(PdfNamedAction.b("", 11), 4);
				dictionary.Add(PdfNamedAction.b("", 11), 5);
				dictionary.Add(PdfNamedAction.b("", 11), 6);
				dictionary.Add(PdfNamedAction.b("", 11), 7);
				dictionary.Add(PdfNamedAction.b("", 11), 8);
				dictionary.Add(PdfNamedAction.b("", 11), 9);
				LookupTables.aulv = dictionary;
			}
			int index;
			if (!LookupTables.aulv.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
				format.aozn(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 11), 0d));
				break;
			case 1:
				format.aozs(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 11), 0d));
				break;
			case 2:
				format.aozp(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 11), 0d));
				break;
			case 3:
				format.aozt(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 11), 0d));
				break;
			case 4:
				format.aozp(EnumParsers.ParseLayoutMode(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11))));
				break;
			case 5:
				format.aozn(EnumParsers.ParseLayoutMode(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11))));
				break;
			case 6:
				format.aozs(EnumParsers.ParseLayoutMode(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11))));
				break;
			case 7:
				format.aozt(EnumParsers.ParseLayoutMode(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11))));
				break;
			case 8:
				format.aozp(EnumParsers.ParseLayoutTarget(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11))));
				break;
			case 9:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
	}

	/// <summary>
	/// Builds a ChartContext. One child installs new RenderOptions through aldo, then the emitter
	/// fills aldr() with an extra name argument. Another child stores element text, and a third
	/// nests ReadDataReference.
	/// </summary>
	internal ChartContext ReadChartContext(XmlReaderBase reader)
	{
		oys(reader);
		ChartContext context = new ChartContext();
		while (oyp.ReadToElement(PdfNamedAction.b("", 6)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 6))
			{
				context.aldo(new RenderOptions());
				GetActionEmitter().ahps(oyp, context.aldr(), PdfNamedAction.b("", 6));
			}
			else if (name == PdfNamedAction.b("", 6))
			{
				context.aldo(oyp.ReadStringContent());
			}
			else if (name == PdfNamedAction.b("", 6))
			{
				context.aldo(ReadDataReference(oyp));
			}
			else if (name == PdfNamedAction.b("", 6))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
		return context;
	}

	/// <summary>
	/// Builds a data reference from the element the reader is on, bounded by that element's own
	/// name. After the children are read, it may swap the parsed values for ones looked up from the
	/// formula text through an spr913 evaluator. Each guard below returns the reference as parsed
	/// when it fails.
	/// </summary>
	internal spr635 ReadDataReference(XmlReaderBase reader)
	{
		oys(reader);
		string endName = oyp.CurrentLocalName();
		spr635 result = new spr635();
		// The value type is derived from the current element's name through ParseValueType. The
		// ChartValue is installed before any child is read so the ReadInto and Populate branches
		// below fill it.
		result.aoxe(new ChartValue(ParseValueType(endName), true));
		while (oyp.ReadToElement(endName))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 10))
			{
				result.aoxe(oyp.ReadStringContent());
			}
			else if (name == PdfNamedAction.b("", 10))
			{
				ReadInto(oyp, result.aoxe());
			}
			else if (name == PdfNamedAction.b("", 10))
			{
				ReadInto(oyp, result.aoxe());
			}
			else if (name == PdfNamedAction.b("", 10))
			{
				Populate(oyp, result.aoxe());
			}
			else if (name == PdfNamedAction.b("", 10))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
		// A second lookup is tried only when the parsed value has no entries, or exactly one entry
		// whose text equals the string checked below. With two or more entries the data read from
		// the document is kept.
		if (result.aoxe().ahob().Count() != 0 && result.aoxe().ahob().Count() != 1)
		{
			return result;
		}
		if (result.aoxe().ahob().Count() == 1)
		{
			IntObjectMap.Cursor cursor = result.aoxe().ahob().GetCursor();
			cursor.MoveNext();
			AxisSegment segment = (AxisSegment)cursor.Value();
			if (!segment.__nd4735e3a265e16eee03f5971().Equals(PdfNamedAction.b("", 10)))
			{
				return result;
			}
		}
		// The object from oyr() must also be an spr913; any other type, or null, keeps the
		// document's values.
		if (!(oyr().__nef2d127de37b942baad06145() is spr913))
		{
			return result;
		}
		spr913 evaluator = oyr().__nef2d127de37b942baad06145() as spr913;
		if (evaluator == null)
		{
			return result;
		}
		// Every occurrence of one fixed string is removed from the formula text taken from aoxd()
		// before the first lookup.
		string formula = result.aoxd();
		formula = formula.Replace(PdfNamedAction.b("", 10), "");
		ChartValue value = evaluator.__n5feceb66ffc86f38d952786c(formula);
		// If the direct lookup finds nothing and the formula splits on '!' into exactly two parts,
		// the range part is rebuilt into a builder that already starts with a fixed string.
		// Letters are copied, a separator string goes before the first digit of each digit run,
		// another string goes before each ':', and anything else is dropped. For example, $A$1:B2
		// becomes A, separator, 1, colon string, :, B, separator, 2, with both dollar signs gone.
		// The sheet part, a joining string and the rebuilt range are then looked up again. Zero or
		// several '!' skip this step.
		if (value == null)
		{
			StringBuilder builder = new StringBuilder(PdfNamedAction.b("", 10));
			string[] parts = formula.Split(new char[] { '!' });
			if (parts.Length == 2)
			{
				string sheet = parts[0];
				string range = parts[1];
				char[] chars = range.ToCharArray();
				bool inDigits = false;
				for (int i = 0; i < chars.Length; i++)
				{
					char ch = chars[i];
					if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z'))
					{
						builder.Append(ch);
						inDigits = false;
					}
					if (ch >= '0' && ch <= '9')
					{
						if (!inDigits)
						{
							builder.Append(PdfNamedAction.b("", 10));
						}
						builder.Append(ch);
						inDigits = true;
					}
					if (ch == ':')
					{
						builder.Append(PdfNamedAction.b("", 10));
						builder.Append(ch);
						inDigits = false;
					}
				}
				value = evaluator.__n5feceb66ffc86f38d952786c(sheet + PdfNamedAction.b("", 10) + builder.ToString());
			}
		}
		// Only a non-null lookup result replaces the value; if both attempts return null, the
		// reference keeps what was parsed.
		if (value != null)
		{
			result.aoxe(value);
		}
		return result;
	}

	/// <summary>
	/// Maps a reference element's name to a value type; null and any name that matches none of the
	/// three comparisons both give None.
	/// </summary>
	private static DmlChartValueType ParseValueType(string name)
	{
		if (name == null)
		{
			return DmlChartValueType.None;
		}
		if (name == PdfNamedAction.b("", 11))
		{
			return DmlChartValueType.MultiLvlString;
		}
		if (name == PdfNamedAction.b("", 11))
		{
			return DmlChartValueType.Numeric;
		}
		if (name == PdfNamedAction.b("", 11))
		{
			return DmlChartValueType.String;
		}
		return DmlChartValueType.None;
	}

	/// <summary>
	/// Fills a multi-level value. One child sets an int defaulting to 0 through ahod, one is
	/// expanded by ReadMultiLevel, and one goes to oyt.
	/// </summary>
	internal void Populate(XmlReaderBase reader, ChartValue value)
	{
		oys(reader);
		while (oyp.ReadToElement(PdfNamedAction.b("", 6)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 6))
			{
				value.ahod(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 6), 0));
			}
			else if (name == PdfNamedAction.b("", 6))
			{
				ReadMultiLevel(value);
			}
			else if (name == PdfNamedAction.b("", 6))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
	}

	/// <summary>
	/// Reads each matching child as a String point and groups the points by point.wti(). The level
	/// for that key is fetched with aovk and, if absent, created and stored with aovi before the
	/// point's text is added. For example, points keyed 0, 0 and 1 give two level objects, the
	/// first holding two texts.
	/// </summary>
	private void ReadMultiLevel(ChartValue value)
	{
		while (oyp.ReadToElement(PdfNamedAction.b("", 18)))
		{
			string name = oyp.CurrentLocalName();
			if (name == PdfNamedAction.b("", 18))
			{
				AxisSegment point = ReadPoint(oyp, DmlChartValueType.String);
				spr7433 level = (spr7433)value.ahob().aovk(point.wti());
				if (level == null)
				{
					level = new spr7433(point.wti());
					value.ahob().aovi(point.wti(), level);
				}
				level.__n5feceb66ffc86f38d952786c(point.__nd4735e3a265e16eee03f5971());
			}
			else
			{
				oyu();
			}
		}
	}

	/// <summary>
	/// Bounded by the current element's own name. Children set text, an int defaulting to 0, or add
	/// a point parsed by ReadPoint with the value's own type from ahof(), so string and numeric
	/// values read points differently.
	/// </summary>
	internal void ReadInto(XmlReaderBase reader, ChartValue value)
	{
		oys(reader);
		string endName = oyp.CurrentLocalName();
		while (oyp.ReadToElement(endName))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 15))
			{
				value.ahod(oyp.ReadStringContent());
			}
			else if (name == PdfNamedAction.b("", 15))
			{
				value.ahod(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 15), 0));
			}
			else if (name == PdfNamedAction.b("", 15))
			{
				value.ahod(ReadPoint(oyp, value.ahof()));
			}
			else if (name == PdfNamedAction.b("", 15))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
		// The pass below runs only for Numeric values. After value.ahod() is called, each entry
		// from ahob().Entries() whose aizr() fails Guard.abpq gets value.ahoc() through aizp;
		// String and other types return before this step.
		if (value.ahof() != DmlChartValueType.Numeric)
		{
			return;
		}
		value.ahod();
		foreach (ChartDataLabel label in value.ahob().Entries())
		{
			if (!Guard.abpq(label.aizr()))
			{
				label.aizp(value.ahoc());
			}
		}
	}

	/// <summary>
	/// Reads one point in two passes. The first walks with MoveToNextSibling, takes an index from
	/// CurrentInt and a format code from CurrentValue, and sends other names to oyw. The second
	/// uses ReadToElement to take the text of a child element; a later text child overwrites an
	/// earlier one. Index defaults to 0, text and format code to null.
	/// </summary>
	internal AxisSegment ReadPoint(XmlReaderBase reader, DmlChartValueType valueType)
	{
		oys(reader);
		int index = 0;
		string text = null;
		string formatCode = null;
		while (oyp.MoveToNextSibling())
		{
			string attributeName = oyp.CurrentLocalName();
			if (attributeName == null)
			{
				oyw();
			}
			else if (attributeName == PdfNamedAction.b("", 14))
			{
				index = oyp.CurrentInt();
			}
			else if (attributeName == PdfNamedAction.b("", 14))
			{
				formatCode = oyp.CurrentValue();
			}
			else
			{
				oyw();
			}
		}
		while (oyp.ReadToElement(PdfNamedAction.b("", 14)))
		{
			string name = oyp.CurrentLocalName();
			if (name == PdfNamedAction.b("", 14))
			{
				text = oyp.ReadStringContent();
			}
			else
			{
				oyu();
			}
		}
		if (valueType == DmlChartValueType.String)
		{
			// The String type keeps the raw text and ignores any format code that was read.
			return new spr9230(index, text);
		}
		// Every other type, including None and MultiLvlString, takes this numeric path: the text,
		// still null if no text child was seen, is converted by NumberFormatter3.atgk and kept
		// with the format code.
		double number = NumberFormatter3.atgk(text);
		return new ChartDataLabel(index, number, formatCode);
	}

	/// <summary>
	/// Eight-entry table. Indexes 0 and 3 set flags defaulting to true, and 1 and 2 set ints
	/// defaulting to 0, paired on the ywi and ywh overloads. Index 4 fills ywl() through ReadInto,
	/// 5 nests ReadAxisGroup, 6 fills ywn() through Populate, and 7 goes to oyt.
	/// </summary>
	internal AxisInfo ReadAxisInfo(XmlReaderBase reader)
	{
		oys(reader);
		AxisInfo info = new AxisInfo();
		while (oyp.ReadToElement(PdfNamedAction.b("", 1)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.aulw == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add(PdfNamedAction.b("", 1), 0);
				dictionary.Add(PdfNamedAction.b("", 1), 1);
				dictionary.Add(PdfNamedAction.b("", 1), 2);
				dictionary.Add(PdfNamedAction.b("", 1), 3);
				dictionary.Add(PdfNamedAction.b("", 1), 4);
				dictionary.Add(PdfNamedAction.b("", 1), 5);
				dictionary.Add(PdfNamedAction.b("", 1), 6);
				dictionary.Add(PdfNamedAction.b("", 1), 7);
				LookupTables.aulw = dictionary;
			}
			int index;
			if (!LookupTables.aulw.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
				info.ywi(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 1), true));
				break;
			case 1:
				info.ywh(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 1), 0));
				break;
			case 2:
				info.ywi(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 1), 0));
				break;
			case 3:
				info.ywh(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 1), true));
				break;
			case 4:
				ReadInto(oyp, info.ywl());
				break;
			case 5:
				info.ywi(ReadAxisGroup(oyp));
				break;
			case 6:
				Populate(oyp, info.ywn());
				break;
			case 7:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
		return info;
	}

	/// <summary>
	/// Returns a new AxisGroup. Three flags default to true, and a picture format is parsed from a
	/// default string when the attribute is absent. A double defaults to 0. The ahox overloads are
	/// shared by a flag, the picture format and the double.
	/// </summary>
	internal AxisGroup ReadAxisGroup(XmlReaderBase reader)
	{
		oys(reader);
		AxisGroup group = new AxisGroup();
		while (oyp.ReadToElement(PdfNamedAction.b("", 17)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 17))
			{
				group.ahoz(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 17), true));
			}
			else if (name == PdfNamedAction.b("", 17))
			{
				group.ahox(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 17), true));
			}
			else if (name == PdfNamedAction.b("", 17))
			{
				group.ahow(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 17), true));
			}
			else if (name == PdfNamedAction.b("", 17))
			{
				group.ahox(EnumParsers.ParsePictureFormat(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17))));
			}
			else if (name == PdfNamedAction.b("", 17))
			{
				group.ahox(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 17), 0d));
			}
			else
			{
				oyu();
			}
		}
		return group;
	}

	/// <summary>
	/// The marker's int child defaults to 5 rather than the 0 used elsewhere. Another child fills
	/// aniq() through Populate, and the symbol child is parsed into a marker style.
	/// </summary>
	internal void ReadInto(XmlReaderBase reader, spr1357 marker)
	{
		oys(reader);
		while (oyp.ReadToElement(PdfNamedAction.b("", 8)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 8))
			{
				marker.anio(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 8), 5));
			}
			else if (name == PdfNamedAction.b("", 8))
			{
				Populate(oyp, marker.aniq());
			}
			else if (name == PdfNamedAction.b("", 8))
			{
				string symbol = oyp.GetAttributeOrDefault(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
				// One specific symbol string is swapped for another before parsing, so
				// ParseMarkerStyle never gets the first form from this path; a missing attribute
				// falls back to a default string first.
				if (symbol.Equals(PdfNamedAction.b("", 8)))
				{
					symbol = PdfNamedAction.b("", 8);
				}
				marker.anio(EnumParsers.ParseMarkerStyle(symbol));
			}
			else if (name == PdfNamedAction.b("", 8))
			{
				oyt();
			}
			else
			{
				oyu();
			}
		}
	}

	/// <summary>
	/// Sixteen-entry table. Indexes 0 to 14 are read into the single settings object from
	/// items.Factory(), so repeated names overwrite shared settings. Index 15 builds one
	/// DataLabelAccessor from those same settings and adds it with AddItem, once per occurrence.
	/// </summary>
	internal ItemIndex ReadItemIndex(XmlReaderBase reader)
	{
		oys(reader);
		ItemIndex items = new ItemIndex();
		while (oyp.ReadToElement(PdfNamedAction.b("", 14)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.StringIndexTableAulx == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
				dictionary.Add(PdfNamedAction.b("", 14), 0);
				dictionary.Add(PdfNamedAction.b("", 14), 1);
				dictionary.Add(PdfNamedAction.b("", 14), 2);
				dictionary.Add(PdfNamedAction.b("", 14), 3);
				dictionary.Add(PdfNamedAction.b("", 14), 4);
				dictionary.Add(PdfNamedAction.b("", 14), 5);
				dictionary.Add(PdfNamedAction.b("", 14), 6);
				dictionary.Add(PdfNamedAction.b("", 14), 7);
				dictionary.Add(PdfNamedAction.b("", 14), 8);
				dictionary.Add(PdfNamedAction.b("", 14), 9);
				dictionary.Add(PdfNamedAction.b("", 14), 10);
				dictionary.Add(PdfNamedAction.b("", 14), 11);
				dictionary.Add(PdfNamedAction.b("", 14), 12);
				dictionary.Add(PdfNamedAction.b("", 14), 13);
				dictionary.Add(PdfNamedAction.b("", 14), 14);
				dictionary.Add(PdfNamedAction.b("", 14), 15);
				LookupTables.StringIndexTableAulx = dictionary;
			}
			int index;
			if (!LookupTables.StringIndexTableAulx.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
				ReadDataLabelAttribute(items.Factory());
				break;
			case 15:
				items.AddItem(CreateDataLabel(items.Factory()));
				break;
			default:
				oyu();
				break;
			}
		}
		return items;
	}

	/// <summary>
	/// Each child, whatever its name, goes to ReadDataLabelAttribute, which does its own name
	/// lookup; the accessor's attributes from GetAttributes() receive the values, while the
	/// constructor receives settings, which may be null.
	/// </summary>
	private DataLabelAccessor CreateDataLabel(DataLabelSettings settings)
	{
		DataLabelAccessor accessor = new DataLabelAccessor(settings);
		while (oyp.ReadToElement(PdfNamedAction.b("", 12)))
		{
			ReadDataLabelAttribute(accessor.GetAttributes());
		}
		return accessor;
	}

	/// <summary>
	/// Handles exactly the one element oyp is on and does not loop; the caller's ReadToElement loop
	/// advances the reader. An eighteen-entry table maps the name to one DmlChartDataLabelAttrs
	/// key. Bool flags default to true, and the index defaults to 0. Index 17 goes to oyt, and
	/// names outside the table reach oyu.
	/// </summary>
	private void ReadDataLabelAttribute(DataLabelSettings settings)
	{
		string name = oyp.CurrentLocalName();
		if (name == null)
		{
			oyu();
			return;
		}
		if (LookupTables.auly == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
			dictionary.Add(PdfNamedAction.b("", 5), 0);
			dictionary.Add(PdfNamedAction.b("", 5), 1);
			dictionary.Add(PdfNamedAction.b("", 5), 2);
			dictionary.Add(PdfNamedAction.b("", 5), 3);
			dictionary.Add(PdfNamedAction.b("", 5), 4);
			dictionary.Add(PdfNamedAction.b("", 5), 5);
			dictionary.Add(PdfNamedAction.b("", 5), 6);
			dictionary.Add(PdfNamedAction.b("", 5), 7);
			dictionary.Add(PdfNamedAction.b("", 5), 8);
			dictionary.Add(PdfNamedAction.b("", 5), 9);
			dictionary.Add(PdfNamedAction.b("", 5), 10);
			dictionary.Add(PdfNamedAction.b("", 5), 11);
			dictionary.Add(PdfNamedAction.b("", 5), 12);
			dictionary.Add(PdfNamedAction.b("", 5), 13);
			dictionary.Add(PdfNamedAction.b("", 5), 14);
			dictionary.Add(PdfNamedAction.b("", 5), 15);
			dictionary.Add(PdfNamedAction.b("", 5), 16);
			dictionary.Add(PdfNamedAction.b("", 5), 17);
			LookupTables.auly = dictionary;
		}
		int index;
		if (!LookupTables.auly.TryGetValue(name, out index))
		{
			oyu();
			return;
		}
		switch (index)
		{
		case 0:
			settings.Set(DmlChartDataLabelAttrs.Delete, oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 5), true));
			return;
		case 1:
			settings.Set(DmlChartDataLabelAttrs.DLblPos, EnumParsers.ParseDataLabelPosition(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5))));
			return;
		case 2:
			settings.Set(DmlChartDataLabelAttrs.Idx, oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 5), 0));
			return;
		case 3:
			settings.Set(DmlChartDataLabelAttrs.Layout, ReadChartFormat(oyp));
			return;
		case 4:
			// The NumFmt value is read by ReadPageSettings, which walks this element with
			// MoveToNextSibling instead of ReadToElement.
			settings.Set(DmlChartDataLabelAttrs.NumFmt, ReadPageSettings(oyp));
			return;
		case 5:
			settings.Set(DmlChartDataLabelAttrs.Separator, oyp.ReadStringContent());
			return;
		case 6:
			settings.Set(DmlChartDataLabelAttrs.ShowBubbleSize, oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 5), true));
			return;
		case 7:
			settings.Set(DmlChartDataLabelAttrs.ShowCatName, oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 5), true));
			return;
		case 8:
			settings.Set(DmlChartDataLabelAttrs.ShowLegendKey, oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 5), true));
			return;
		case 9:
			settings.Set(DmlChartDataLabelAttrs.ShowPercent, oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 5), true));
			return;
		case 10:
			settings.Set(DmlChartDataLabelAttrs.ShowSerName, oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 5), true));
			return;
		case 11:
			settings.Set(DmlChartDataLabelAttrs.ShowVal, oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 5), true));
			return;
		case 12:
			settings.Set(DmlChartDataLabelAttrs.ShowLeaderLines, oyq().GetAttributeBoolOrDefault(PdfNamedAction.b("", 5), true));
			return;
		case 13:
		{
			// A fresh LineStyle is built for each occurrence and filled by Populate before being
			// stored under SpPr.
			LineStyle shapeStyle = new LineStyle();
			Populate(oyp, shapeStyle);
			settings.Set(DmlChartDataLabelAttrs.SpPr, shapeStyle);
			return;
		}
		case 14:
			settings.Set(DmlChartDataLabelAttrs.Tx, ReadChartContext(oyp));
			return;
		case 15:
		{
			// Text properties get their own new ChartDataContainer, filled through
			// ReadInto(ChartDataContainer) with the same action emitter used elsewhere.
			ChartDataContainer textProperties = new ChartDataContainer();
			ReadInto(oyp, textProperties);
			settings.Set(DmlChartDataLabelAttrs.TxPr, textProperties);
			return;
		}
		case 16:
		{
			LineStyle leaderLines = new LineStyle();
			ReadInto(oyq(), leaderLines);
			settings.Set(DmlChartDataLabelAttrs.LeaderLines, leaderLines);
			return;
		}
		case 17:
			oyt();
			return;
		default:
			oyu();
			return;
		}
	}

	/// <summary>
	/// Nine-entry table. Indexes 0 to 2 parse type, direction and value-type strings, each
	/// defaulting to the empty string when the attribute is missing. Indexes 3 and 4 fill the plus
	/// and minus value objects, and 5 sets a flag defaulting to true. Index 6 fills Label() through
	/// Populate, 7 reads a double defaulting to 0, and 8 goes to oyt.
	/// </summary>
	internal ErrorBarSettings ReadErrorBars(XmlReaderBase reader)
	{
		oys(reader);
		ErrorBarSettings errorBars = new ErrorBarSettings();
		while (oyp.ReadToElement(PdfNamedAction.b("", 6)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.StringIndexTableAulz == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add(PdfNamedAction.b("", 6), 0);
				dictionary.Add(PdfNamedAction.b("", 6), 1);
				dictionary.Add(PdfNamedAction.b("", 6), 2);
				dictionary.Add(PdfNamedAction.b("", 6), 3);
				dictionary.Add(PdfNamedAction.b("", 6), 4);
				dictionary.Add(PdfNamedAction.b("", 6), 5);
				dictionary.Add(PdfNamedAction.b("", 6), 6);
				dictionary.Add(PdfNamedAction.b("", 6), 7);
				dictionary.Add(PdfNamedAction.b("", 6), 8);
				LookupTables.StringIndexTableAulz = dictionary;
			}
			int index;
			if (!LookupTables.StringIndexTableAulz.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
				errorBars.ajas(EnumParsers.ParseErrorBarType(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 6), "")));
				break;
			case 1:
				errorBars.ajas(EnumParsers.ParseErrorBarDirection(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 6), "")));
				break;
			case 2:
				errorBars.ajas(EnumParsers.ParseErrorValueType(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 6), "")));
				break;
			case 3:
				ReadInto(oyp, errorBars.PlusValues());
				break;
			case 4:
				ReadInto(oyp, errorBars.MinusValues());
				break;
			case 5:
				errorBars.ajas(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 6), true));
				break;
			case 6:
				Populate(oyp, errorBars.Label());
				break;
			case 7:
				errorBars.ajas(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 6), 0d));
				break;
			case 8:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
		return errorBars;
	}

	/// <summary>
	/// Bounded by the current element's own name. Two children install a new literal ChartValue
	/// (String or Numeric, second argument false) and fill it in place. Three others build a
	/// reference with ReadDataReference, whose ChartValue is created with true instead.
	/// </summary>
	internal void ReadInto(XmlReaderBase reader, ChartAxisBinding binding)
	{
		oys(reader);
		string endName = oyp.CurrentLocalName();
		while (oyp.ReadToElement(endName))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
			}
			else if (name == PdfNamedAction.b("", 0))
			{
				binding.atft(new ChartValue(DmlChartValueType.String, false));
				ReadInto(oyp, binding.atfs());
			}
			else if (name == PdfNamedAction.b("", 0))
			{
				binding.atft(new ChartValue(DmlChartValueType.Numeric, false));
				ReadInto(oyp, binding.atfs());
			}
			else if (name == PdfNamedAction.b("", 0))
			{
				binding.atft(ReadDataReference(oyp));
			}
			else if (name == PdfNamedAction.b("", 0))
			{
				binding.atft(ReadDataReference(oyp));
			}
			else if (name == PdfNamedAction.b("", 0))
			{
				binding.atft(ReadDataReference(oyp));
			}
			else
			{
				oyu();
			}
		}
	}

	/// <summary>
	/// Twelve-entry table mapping each name to one of the aoyf, aoyh or aoyj overloads, with
	/// default 0, 0d or true for absent attributes. Index 5 stores element text, 8 fills aoyp()
	/// through Populate, 9 nests ReadLabelContainer, 10 parses a trendline type with an
	/// empty-string default, and 11 goes to oyt.
	/// </summary>
	internal ChartMarker ReadMarker(XmlReaderBase reader)
	{
		oys(reader);
		ChartMarker marker = new ChartMarker();
		while (oyp.ReadToElement(PdfNamedAction.b("", 18)))
		{
			string name = oyp.CurrentLocalName();
			if (name == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.auma == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
				dictionary.Add(PdfNamedAction.b("", 18), 0);
				dictionary.Add(PdfNamedAction.b("", 18), 1);
				dictionary.Add(PdfNamedAction.b("", 18), 2);
				dictionary.Add(PdfNamedAction.b("", 18), 3);
				dictionary.Add(PdfNamedAction.b("", 18), 4);
				dictionary.Add(PdfNamedAction.b("", 18), 5);
				dictionary.Add(PdfNamedAction.b("", 18), 6);
				dictionary.Add(PdfNamedAction.b("", 18), 7);
				dictionary.Add(PdfNamedAction.b("", 18), 8);
				dictionary.Add(PdfNamedAction.b("", 18), 9);
				dictionary.Add(PdfNamedAction.b("", 18), 10);
				dictionary.Add(PdfNamedAction.b("", 18), 11);
				LookupTables.auma = dictionary;
			}
			int index;
			if (!LookupTables.auma.TryGetValue(name, out index))
			{
				oyu();
				continue;
			}
			switch (index)
			{
			case 0:
				marker.aoyf(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 18), 0d));
				break;
			case 1:
				marker.aoyh(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 18), true));
				break;
			case 2:
				marker.aoyj(oyp.GetAttributeBoolOrDefault(PdfNamedAction.b("", 18), true));
				break;
			case 3:
				marker.aoyh(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 18), 0d));
				break;
			case 4:
				marker.aoyj(oyp.GetAttributeDoubleOrDefault(PdfNamedAction.b("", 18), 0d));
				break;
			case 5:
				marker.aoyh(oyp.ReadStringContent());
				break;
			case 6:
				marker.aoyf(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 18), 0));
				break;
			case 7:
				marker.aoyj(oyp.GetAttributeIntOrDefault(PdfNamedAction.b("", 18), 0));
				break;
			case 8:
				Populate(oyp, marker.aoyp());
				break;
			case 9:
				marker.aoyh(ReadLabelContainer());
				break;
			case 10:
				marker.aoyh(EnumParsers.ParseTrendlineType(oyp.GetAttributeOrDefault(PdfNamedAction.b("", 18), "")));
				break;
			case 11:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
		return marker;
	}

	/// <summary>
	/// Reads in place without calling oys, using a six-entry table that assigns ServiceContainer
	/// properties directly. Primary may be set to null when ReadChartFormat finds no layout child.
	/// Index and Lookup are filled in place through Populate and ReadInto, and Tertiary comes from
	/// ReadChartContext.
	/// </summary>
	private ServiceContainer ReadLabelContainer()
	{
		ServiceContainer result = new ServiceContainer();
		while (oyp.ReadToElement(PdfNamedAction.b("骀", 0)))
		{
			string text = oyp.CurrentLocalName();
			if (text == null)
			{
				oyu();
				continue;
			}
			if (LookupTables.aumb == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(PdfNamedAction.b("骁", 0), 0);
				dictionary.Add(PdfNamedAction.b("骇", 0), 1);
				dictionary.Add(PdfNamedAction.b("骇", 0), 2);
				dictionary.Add(PdfNamedAction.b("骇", 0), 3);
				dictionary.Add(PdfNamedAction.b("骇", 0), 4);
				dictionary.Add(PdfNamedAction.b("骇", 0), 5);
				LookupTables.aumb = dictionary;
			}
			int value;
			if (!LookupTables.aumb.TryGetValue(text, out value))
			{
				oyu();
				continue;
			}
			switch (value)
			{
			case 0:
				result.Primary = ReadChartFormat(oyp);
				break;
			case 1:
				result.Secondary = ReadPageSettings(oyp);
				break;
			case 2:
				Populate(oyp, result.Index);
				break;
			case 3:
				result.Tertiary = ReadChartContext(oyp);
				break;
			case 4:
				ReadInto(oyp, result.Lookup);
				break;
			case 5:
				oyt();
				break;
			default:
				oyu();
				break;
			}
		}
		return result;
	}
}
