/*
 * Reads a chart-space XML element into a ChartDocumentContext by handing each recognised child to
 * a sub-reader for the plot area, title, legend or data table, and storing what comes back on the
 * context held in tbk. The public entry method first passes the reader to ikp and then checks the
 * root's local name before running ReadContent. A wrong root name or any exception during reading
 * yields null rather than a partly filled context. Each sub-reader is created on first property
 * access, and a setter can replace it before reading starts.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class ChartSpaceReader : ChartElementReaderBase, IChartSpaceReader
{
	private PlotAreaReader plotArea;

	private IGlyphMapper title;

	private ITextContainer legend;

	private DataTableReader dataTable;

	public ChartSpaceReader(ReaderContext context)
		: base(context)
	{
	}

	public IGlyphMapper Title
	{
		get
		{
			// Built once from iko() and reused for every later title element read by this
			// instance; the other three properties follow the same pattern.
			if (title == null)
			{
				title = new LazyWriter(iko());
			}
			return title;
		}
		set
		{
			title = value;
		}
	}

	public PlotAreaReader PlotArea
	{
		get
		{
			if (plotArea == null)
			{
				plotArea = new PlotAreaReader(iko());
			}
			return plotArea;
		}
		set
		{
			plotArea = value;
		}
	}

	public ITextContainer Legend
	{
		get
		{
			if (legend == null)
			{
				legend = new TextStyleReader(iko());
			}
			return legend;
		}
		set
		{
			legend = value;
		}
	}

	public DataTableReader DataTable
	{
		get
		{
			if (dataTable == null)
			{
				dataTable = new DataTableModel(iko());
			}
			return dataTable;
		}
		set
		{
			dataTable = value;
		}
	}

	public ChartDocumentContext __n5feceb66ffc86f38d952786c(XmlElementReader reader)
	{
		ChartDocumentContext result;
		ikp(reader);
		try
		{
			string text = reader.LocalName();
			if (text != null && text == PdfNamedAction.b("亯砱艳", 9))
			{
				ReadContent();
				result = tbk;
			}
			else
			{
				result = null;
			}
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	private void ReadContent()
	{
		// A new context is made on each call, so reusing the reader for another chart does not
		// carry over earlier results.
		tbk = new ChartDocumentContext();
		string elementName = ikn.LocalName();
		// Loops while TryMoveToAttribute succeeds for the element name captured above, and
		// dispatches on the current local name; nameless and unmapped nodes go to ikr().
		while (ikn.TryMoveToAttribute(elementName))
		{
			string text = ikn.LocalName();
			if (text == null)
			{
				ikr();
				continue;
			}
			// The name-to-index map is built on first use and cached in a static field that every
			// instance shares.
			if (GlyphNameMaps.CharCodeMap62 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(PdfNamedAction.b("弸栻堩嗑懡", 1), 0);
				dictionary.Add(PdfNamedAction.b("寪梯媠敳懀怣戥", 1), 1);
				dictionary.Add(PdfNamedAction.b("弸栻堩嗑懡", 1), 2);
				dictionary.Add(PdfNamedAction.b("寪梯媠敳懀怣戥", 1), 3);
				dictionary.Add(PdfNamedAction.b("弸栻堩嗑懡怵戹", 1), 4);
				dictionary.Add(PdfNamedAction.b("寪梯媠敳懀怣戥戹", 1), 5);
				dictionary.Add(PdfNamedAction.b("弸栻堩嗑懡怵戹戫", 1), 6);
				GlyphNameMaps.CharCodeMap62 = dictionary;
			}
			int index;
			if (!GlyphNameMaps.CharCodeMap62.TryGetValue(text, out index))
			{
				ikr();
				continue;
			}
			switch (index)
			{
			case 0:
				// tbk is passed as an ActionHolder so that ReadPlotArea can attach series, axes
				// and gridlines directly to the same context.
				PlotArea.ReadPlotArea(ikn, (ActionHolder)tbk);
				break;
			case 1:
				tbk.lts(Title.__n5feceb66ffc86f38d952786c(ikn));
				break;
			case 2:
				tbk.adrk(Legend.__n5feceb66ffc86f38d952786c(ikn));
				break;
			case 3:
				// Cases 3 and 4 write into the object returned by adrk(), so a ChartDataModel is
				// created first if no earlier element set one. Case 3 also casts Legend to
				// TextStyleReader; the default instance is one, but a replacement of another type
				// throws, and the entry method then returns null.
				if (tbk.adrk() == null)
				{
					tbk.adrk(new ChartDataModel());
				}
				((TextStyleReader)Legend).ApplyTextRun(ikn, tbk.adrk().adqc(), PdfNamedAction.b("亯砱艳", 1));
				break;
			case 4:
				if (tbk.adrk() == null)
				{
					tbk.adrk(new ChartDataModel());
				}
				tbk.adrk().adqa(DataTable.__n6b86b273ff34fce19d6b804e(ikn));
				break;
			case 5:
			case 6:
				// These two mapped names go to ikq() rather than to ikr() like unknown names.
				ikq();
				break;
			default:
				ikr();
				break;
			}
		}
	}
}
