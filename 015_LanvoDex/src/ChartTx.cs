/*
 * Holds the text of a chart element, either a plain series string or a chart title made of runs,
 * and TextType records which setter ran last. ComposeText prefers the title and otherwise falls
 * back to Text.
 */
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartTx
{
	private string text;

	private ChartTextSource chartTitle;

	private ChartSeries series;

	private DmlChartTxType textType;

	public DmlChartTxType TextType
	{
		get
		{
			return textType;
		}
	}

	public ChartSeries Series
	{
		get
		{
			return series;
		}
		set
		{
			series = value;
		}
	}

	public string Text
	{
		get
		{
			if (SupportUtil.HasContent(text))
			{
				return text;
			}
			// Without its own text, the value comes from the series' first entry and is cached in
			// the field for later reads.
			if (series != null && series.ᜀ.ᜀ[0] != null)
			{
				text = ((AxisScale)series.ᜀ.ᜀ[0]).ᜁ;
			}
			return text;
		}
		set
		{
			textType = DmlChartTxType.SeriesText;
			text = value;
		}
	}

	public ChartTextSource ChartTitle
	{
		get
		{
			return chartTitle;
		}
		set
		{
			textType = DmlChartTxType.ChartText;
			chartTitle = value;
		}
	}

	internal string ComposeText()
	{
		if (ChartTitle == null)
		{
			return Text;
		}
		StringBuilder stringBuilder = new StringBuilder();
		foreach (sprᾍ item in ChartTitle.ᜂ)
		{
			foreach (SeriesItem item2 in item.ᜁ)
			{
				if (item2 is TextElement)
				{
					stringBuilder.Append(((TextElement)item2).ᜀ);
				}
			}
		}
		return stringBuilder.ToString();
	}
}
