/*
 * Serializes an object array as nested XML. WriteArray opens a container element whose name
 * depends on the literal flag and on the first value's type, and writes the count through
 * ChartXmlHelper.awqz. It then emits one indexed element per value, and each of those wraps the
 * text that FormatValue produces.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartSeriesXmlWriter
{
	private void WriteArray(XmlWriter writer, object[] values, bool isLiteral)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("剞亵亼亸亞亚亜亘亚亀亸亄亨亜亟亀佢亚亶亰丄亩亪亨亾亶", 22));
		}
		if (values == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("偞倁偆偂偄偍偓偍僃偆偦偎偒偓倀偓侀偍偕偆偠偝偆偨", 36));
		}
		string elementName = null;
		// The first item's type picks the container name, so values must hold at least one item;
		// an empty array throws at values[0].
		if (isLiteral)
		{
			if (values[0] is string)
			{
				elementName = RecordTableEnumerator.b("ucϭϟϮ愷愹忆快憉懗抓憇懗戊忓恞忶扸我戌憍恉慠戊愸愸抍憅戹", 0);
			}
			else
			{
				elementName = RecordTableEnumerator.b("", 8);
			}
		}
		else if (values[0] is string)
		{
			elementName = RecordTableEnumerator.b("ӮӦ", 2);
		}
		else
		{
			elementName = RecordTableEnumerator.b("", 8);
		}
		writer.WriteStartElement(elementName, RecordTableEnumerator.b("剛亏傖傒倕傊傄傒偣悞惧智憖慏慓慝愚徫忯徵忷徛忯徏忷徕怴", 37));
		int l = values.Length;
		ChartXmlHelper.awqz(writer, RecordTableEnumerator.b("ɭǫʆຬық", 17), l.ToString());
		for (int i = 0; i < l; i++)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("入佟兞冄冎冀冄兛彣式位帍彅彀彇彅张怙恭悦恵怣恷恕悦憯愱", 39), RecordTableEnumerator.b("ħȿˈϣɠȪɠЩɠȱϣ", 14));
			// The index is the zero-based position, e.g. 0, 1, 2 for three values.
			writer.WriteAttributeString(RecordTableEnumerator.b("Ῑ\u1ffeῤΐ῎\u1ff6Ώ", 10), i.ToString());
			writer.WriteStartElement(RecordTableEnumerator.b("ːɬ̷˽̷̥ȴہ", 10), RecordTableEnumerator.b("Ŀ˃ư˰ʴ˰ɛ˰ɿʴ", 15));
			writer.WriteString(FormatValue(values[i]));
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private string FormatValue(object value)
	{
		string result = null;
		if (value == null)
		{
			result = "";
		}
		else if (value is double)
		{
			// XmlConvert gives culture-invariant text, so 1.5 stays "1.5" rather than "1,5"; null
			// becomes an empty string.
			result = XmlConvert.ToString((double)value);
		}
		else if (value is float)
		{
			result = XmlConvert.ToString((float)value);
		}
		else
		{
			result = value.ToString();
		}
		return result;
	}

	private delegate void SeriesWriteCallback(XmlWriter writer, XlsChartSerie serie);
}
