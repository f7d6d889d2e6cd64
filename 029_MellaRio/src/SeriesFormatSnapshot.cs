/*
 * Holds a fixed set of series formatting parts given at construction and returns them unchanged.
 * Unlike the adapter, its getters set no flags on anything.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using System.Runtime.CompilerServices;

internal class SeriesFormatSnapshot : ChartFormatBase
{
	private XlsChartBorder border;

	private XlsChartInterior interior;

	private ChartFill fill;

	private ChartShadow shadow;

	private Format3D format3D;

	public SeriesFormatSnapshot(XlsChartBorder border, XlsChartInterior interior, ChartFill fill, ChartShadow shadow, Format3D format3D)
	{
		this.border = border;
		this.interior = interior;
		this.fill = fill;
		this.shadow = shadow;
		this.format3D = format3D;
	}

	[SpecialName]
	public bool GetIsBorderSupported()
	{
		// Border support is derived here and is true only when a border was supplied.
		return border != null;
	}

	[SpecialName]
	public XlsChartBorder GetBorder()
	{
		return border;
	}

	[SpecialName]
	public XlsChartInterior GetInterior()
	{
		return interior;
	}

	[SpecialName]
	public ChartFill GetFill()
	{
		return fill;
	}

	[SpecialName]
	public ChartShadow GetShadow()
	{
		return shadow;
	}

	[SpecialName]
	public Format3D GetFormat3D()
	{
		return format3D;
	}
}
