/*
 * Reads a plot-area element by routing each child, by local name, to a series, axis, data-table or
 * gridlines sub-reader and passing the result to a target supplied by the caller. The first entry
 * method writes to a GlyphSink and handles only data-table and axis children. ReadPlotArea, which
 * ChartSpaceReader calls, writes to an ActionHolder and also handles series and gridlines. Both
 * methods loop while TryMoveToAttribute succeeds for the same fixed name, skip nameless or
 * unmapped nodes with ikr(), and send a set of recognised but unread names to ikq().
 */
using System.Collections.Generic;
using LanvoDex.Actions;

internal class PlotAreaReader : ChartElementReaderBase, IInitializer
{
	private IElementResolver axis;

	private IParameterResolver series;

	private GridlinesReader gridlines;

	private DataTableReader dataTable;

	public PlotAreaReader(ReaderContext context)
		: base(context)
	{
	}

	internal IParameterResolver Series
	{
		get
		{
			if (series == null)
			{
				// Each sub-reader is built from iko() on first access and reused for all later
				// children; assigning through a setter beforehand swaps in another implementation.
				series = new SeriesModel(iko());
			}
			return series;
		}
		set
		{
			series = value;
		}
	}

	public IElementResolver Axis
	{
		get
		{
			if (axis == null)
			{
				axis = new AxisModel2(iko());
			}
			return axis;
		}
		set
		{
			axis = value;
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

	public GridlinesReader Gridlines
	{
		get
		{
			if (gridlines == null)
			{
				gridlines = new GridlinesModel(iko());
			}
			return gridlines;
		}
		set
		{
			gridlines = value;
		}
	}

	public void __n5feceb66ffc86f38d952786c(XmlElementReader reader, GlyphSink sink)
	{
		ikp(reader);
		while (ikn.TryMoveToAttribute(PdfNamedAction.b("忨慮恡戯", 16)))
		{
			string text = ikn.LocalName();
			if (text == null)
			{
				ikr();
				continue;
			}
			// This map is cached statically. The same name can sit at a different index here than
			// in afol: the key at index 7 here is index 8 there. The two maps are therefore kept
			// apart, and their case numbers cannot be swapped between methods.
			if (GlyphNameMaps.afok == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
				dictionary.Add(PdfNamedAction.b("忨慮恡戯", 16), 0);
				dictionary.Add(PdfNamedAction.b("凭崝撯戡", 16), 1);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯", 16), 2);
				dictionary.Add(PdfNamedAction.b("我戓戆战旐忨慮恡戯", 16), 3);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐凭崝撯戡", 16), 4);
				dictionary.Add(PdfNamedAction.b("我戓戆战旐凭崝撯戡", 16), 5);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯怵戲", 16), 6);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯戩戲", 16), 7);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯扯户户", 16), 8);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯户扯扻户", 16), 9);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯啫崭户扻户", 16), 10);
				GlyphNameMaps.afok = dictionary;
			}
			int index;
			if (!GlyphNameMaps.afok.TryGetValue(text, out index))
			{
				ikr();
				continue;
			}
			switch (index)
			{
			case 0:
				// Here index 0 goes to the data-table reader, whereas ReadPlotArea sends the same
				// name to Series.
				sink.exr(DataTable.__n5feceb66ffc86f38d952786c(ikn));
				break;
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
				// Six names share one axis handler, and whatever the axis reader returns is added
				// to the sink through exm.
				sink.exm(Axis.__n5feceb66ffc86f38d952786c(ikn));
				break;
			case 7:
			case 8:
			case 9:
			case 10:
				// These names are mapped but not read into the sink.
				ikq();
				break;
			default:
				ikr();
				break;
			}
		}
	}

	/// <summary>
	/// Fills the holder passed by ChartSpaceReader. No exception is caught here, so a failure
	/// reaches that caller's try block, which then returns null for the whole chart.
	/// </summary>
	public void ReadPlotArea(XmlElementReader reader, ActionHolder holder)
	{
		ikp(reader);
		while (ikn.TryMoveToAttribute(PdfNamedAction.b("忨慮恡戯", 16)))
		{
			string text = ikn.LocalName();
			if (text == null)
			{
				ikr();
				continue;
			}
			if (GlyphNameMaps.afol == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
				dictionary.Add(PdfNamedAction.b("忨慮恡戯", 16), 0);
				dictionary.Add(PdfNamedAction.b("凭崝撯戡", 16), 1);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯", 16), 2);
				dictionary.Add(PdfNamedAction.b("我戓戆战旐忨慮恡戯", 16), 3);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐凭崝撯戡", 16), 4);
				dictionary.Add(PdfNamedAction.b("我戓戆战旐凭崝撯戡", 16), 5);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯怵戲", 16), 6);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯城戲", 16), 7);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯戩戲", 16), 8);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯扯户户", 16), 9);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯栢户户", 16), 10);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯啫崭户扻户", 16), 11);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯扁户啫崭户扻户", 16), 12);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯栢栢户啫崭户扻户", 16), 13);
				dictionary.Add(PdfNamedAction.b("戡戓戕战旐忨慮恡戯怵崢啫崭户扻户", 16), 14);
				GlyphNameMaps.afol = dictionary;
			}
			int index;
			if (!GlyphNameMaps.afol.TryGetValue(text, out index))
			{
				ikr();
				continue;
			}
			switch (index)
			{
			case 0:
				// Indexes 0 and 2 both read a series. Index 1 uses the data table's
				// __n6b86b273ff34fce19d6b804e method rather than the one the GlyphSink path calls.
				holder.lts(Series.__n5feceb66ffc86f38d952786c(ikn));
				break;
			case 1:
				holder.lts(DataTable.__n6b86b273ff34fce19d6b804e(ikn));
				break;
			case 2:
				holder.lts(Series.__n5feceb66ffc86f38d952786c(ikn));
				break;
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
				// Indexes 3 to 8 all go through the single Axis reader and are added through exm.
				holder.exm(Axis.__n5feceb66ffc86f38d952786c(ikn));
				break;
			case 9:
				// The gridlines result is cast to BrushFactory2 before it is passed to lts; a
				// result of any other type throws InvalidCastException.
				holder.lts((BrushFactory2)Gridlines.__n5feceb66ffc86f38d952786c(ikn));
				break;
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
				// Indexes 10 to 14 are recognised but handed to ikq() without being read.
				ikq();
				break;
			default:
				ikr();
				break;
			}
		}
	}
}
