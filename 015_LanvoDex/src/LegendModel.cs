/*
 * Holds legend settings and a table of per-series legend entries keyed by series index. Format and
 * style objects are created on first access.
 */
using System;
using System.Collections;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class LegendModel
{
	private readonly Hashtable entries = new Hashtable();
	private ElementConfig format = null;
	private ChartDocument2 style = null;
	private PlotLayout layout = null;
	private LegendPosition position;
	private bool visible = false;

	internal PlotLayout Layout2()
	{
		return layout;
	}

	internal void Layout2(PlotLayout value)
	{
		layout = value;
	}

	internal LegendPosition Position2()
	{
		return position;
	}

	internal void Position2(LegendPosition value)
	{
		position = value;
	}

	internal bool Visible2()
	{
		return visible;
	}

	internal void Visible2(bool value)
	{
		visible = value;
	}

	internal ElementConfig Format2()
	{
		if (format == null)
			format = new ElementConfig();

		return format;
	}

	internal ChartDocument2 Style()
	{
		if (style == null)
			style = new ChartDocument2();

		return style;
	}

	/// <summary>
	/// Keyed by the entry's own Index. A second entry with the same index replaces the first.
	/// </summary>
	internal void AddEntry(SeriesState value)
	{
		entries[value.Index] = value;
	}

	/// <summary>
	/// Returns null when no entry was added for that index, because the Hashtable indexer yields
	/// null for a missing key.
	/// </summary>
	internal SeriesState GetEntry(int serIdx)
	{
		return (SeriesState)entries[serIdx];
	}
}
