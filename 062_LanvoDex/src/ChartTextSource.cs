/*
 * Holds a series title in one of three forms: plain text, a reference to cached values, or rich
 * text. The text and rich-text setters record which form was set last in textType. GetText prefers
 * rich text and otherwise falls back to SeriesText.
 */
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartTextSource
{
	public DmlChartTxType TextType()
	{
		return this.textType;
	}

	public sprṇ SeriesReference()
	{
		return this.reference;
	}

	public void SeriesReference(sprṇ value)
	{
		this.reference = value;
	}

	public string SeriesText()
	{
		// When sprᾘ.ᜋ rejects the current text, the first cached reference entry is cast to
		// ChartValue and its text is stored, so later calls return the cached string.
		if (!sprᾘ.ᜋ(this.text) && this.reference != null && this.reference.ᜀ().ᜀ()[0] != null)
		{
			this.text = ((ChartValue)this.reference.ᜀ().ᜀ()[0]).Text();
		}
		return this.text;
	}

	public void SeriesText(string value)
	{
		this.textType = DmlChartTxType.SeriesText;
		this.text = value;
	}

	public qc RichText()
	{
		return this.richText;
	}

	public void RichText(qc value)
	{
		this.textType = DmlChartTxType.ChartText;
		this.richText = value;
	}

	internal string GetText()
	{
		if (this.richText == null)
		{
			return this.SeriesText();
		}
		StringBuilder stringBuilder = new StringBuilder();
		foreach (object obj in this.richText.ᜂ())
		{
			sprᬦ paragraph = (sprᬦ)obj;
			foreach (object obj2 in paragraph.ᜁ())
			{
				sprᤗ run = (sprᤗ)obj2;
				// Only bo runs contribute text; other run kinds are skipped, so a paragraph with
				// none adds nothing.
				if (run is bo)
				{
					stringBuilder.Append(((bo)run).ᜀ());
				}
			}
		}
		return stringBuilder.ToString();
	}

	private string text;

	private qc richText;

	private sprṇ reference;

	private DmlChartTxType textType;
}
