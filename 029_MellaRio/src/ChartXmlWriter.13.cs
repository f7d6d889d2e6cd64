/*
 * Writes an object array as one XML element containing a count element followed by one indexed
 * point per value. The element name depends on the flag and on whether the first value is a
 * string. Each point's text comes from ConvertToString, which formats numbers
 * culture-independently.
 */
using System;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter
{
	private delegate void SerieWriter(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie);

	private void WriteArray(XmlWriter writer, object[] values, bool useAlternateTags)
	{
		string elementName;
		int key = 7;

		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (values == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}

		if (useAlternateTags)
		{
			// Only the first value's type picks the element name, and an empty array throws
			// IndexOutOfRangeException here before any output.
			if (values[0] is string)
			{
				elementName = RecordTableEnumerator.b("", key);
			}
			else
			{
				elementName = RecordTableEnumerator.b("", key);
			}
		}
		else
		{
			if (values[0] is string)
			{
				elementName = RecordTableEnumerator.b("", key);
			}
			else
			{
				elementName = RecordTableEnumerator.b("", key);
			}
		}

		writer.WriteStartElement(elementName, RecordTableEnumerator.b("", key));

		int count = values.Length;

		// The count is written before the points, so it always equals the number of point elements
		// that follow.
		ChartTextAreaWriter.WriteNamedElement(writer, RecordTableEnumerator.b("", key), count.ToString());
		int num = 0;
		while (num < count)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			// The attribute holds the zero-based position, so the third value gets "2".
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), num.ToString());
			writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			writer.WriteString(ConvertToString(values[num]));
			writer.WriteEndElement();
			writer.WriteEndElement();
			num++;
		}

		writer.WriteEndElement();
	}

	private string ConvertToString(object value)
	{
		string result;

		if (value == null)
		{
			// Null becomes empty text, but its point is still written, so the indices stay
			// contiguous.
			return "";
		}
		if (value is double)
		{
			// XmlConvert ignores the current culture, so 1.5 is written as "1.5" and never "1,5".
			result = XmlConvert.ToString((double)value);
			return result;
		}
		if (value is float)
		{
			result = XmlConvert.ToString((float)value);
			return result;
		}
		result = value.ToString();

		return result;
	}
}
