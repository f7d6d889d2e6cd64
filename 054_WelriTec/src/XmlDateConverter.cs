// Reads the xsd:dateTime stamps of docx revision marks (w:ins/w:del/w:trPr w:date); no stamp reads as DateTime.MinValue.
using System;
using System.Xml;

internal static class XmlDateConverter
{
	internal static DateTime ToDateTime(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return DateTime.MinValue;
		}
		return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);
	}
}
