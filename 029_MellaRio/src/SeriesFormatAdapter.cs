/*
 * Exposes a series data format through getters that forward to the wrapped format. The border,
 * interior and fill getters first set the matching Has flag, so just reading one of them marks the
 * format as having those properties.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Runtime.CompilerServices;

internal class SeriesFormatAdapter : ChartFormatBase
{
	private XlsChartSerieDataFormat format;

	public SeriesFormatAdapter(XlsChartSerieDataFormat format)
	{
		int num = 4;
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		this.format = format;
	}

	[SpecialName]
	public bool GetIsBorderSupported()
	{
		return format.IsBorderSupported;
	}

	[SpecialName]
	public XlsChartBorder GetBorder()
	{
		format.HasLineProperties = true;
		return format.LineProperties;
	}

	[SpecialName]
	public XlsChartInterior GetInterior()
	{
		format.HasInterior = true;
		// The as cast yields null if the interior is not an XlsChartInterior.
		return format.Interior as XlsChartInterior;
	}

	[SpecialName]
	public ChartFill GetFill()
	{
		format.HasInterior = true;
		// The fill also sets the interior flag, the same flag the interior getter sets.
		return format.Fill as ChartFill;
	}

	[SpecialName]
	public ChartShadow GetShadow()
	{
		return format.Shadow;
	}

	[SpecialName]
	public Format3D GetFormat3D()
	{
		return format.Format3D;
	}
}
