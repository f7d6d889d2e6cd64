/*
 * Writes a text run as XML, splitting it into child elements per line and per formatted segment.
 * WriteRecord opens one outer element, walks the merged segments and passes each piece with its
 * span value to WriteLines. WriteLines turns each line break into a closed and reopened parent
 * element.
 */
using System;
using System.Xml;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter8
{
	internal static void WriteRecord(XmlWriter writer, RangeSegmenter segmenter, string style)
	{
		string str2 = RecordTableEnumerator.b("", 12);
		if (segmenter == null || segmenter.Text() == null || segmenter.Text() == "")
		{
			return;
		}
		string str = segmenter.Text();
		writer.WriteStartElement(str2);
		if (style != null && style != "")
		{
			writer.WriteAttributeString(str2, str2, null, style);
		}
		if (segmenter.Segments() == null || segmenter.Segments().Count == 0)
		{
			SheetXmlWriter8.WriteLines(writer, str, segmenter.Span(), style);
		}
		else
		{
			// Each segment gives a start offset in Row and a length in Column, and text between
			// segments is written with the segmenter's own span. For example, with text "abcdef"
			// and one segment at 2 of length 3, "ab" is written first, then "cde", leaving i at 4.
			segmenter.MergeSegments();
			int i = -1;
			string str1 = null;
			for (int i1 = 0; i1 < segmenter.Segments().Count; i1++)
			{
				CellReference nums = (CellReference)segmenter.Segments()[i1];
				if (nums.Row() >= str.Length)
				{
					break;
				}
				if (nums.Row() - i != 1)
				{
					str1 = str.Substring(i + 1, nums.Row() - i - 1);
					SheetXmlWriter8.WriteLines(writer, str1, segmenter.Span(), style);
				}
				if (nums.Row() + nums.Column() < str.Length)
				{
					str1 = str.Substring(nums.Row(), nums.Column());
				}
				else
				{
					str1 = str.Substring(nums.Row());
				}
				// Segments without a current target get span 0.
				int span = nums.CurrentTarget() == null ? 0 : nums.Target().Index();
				SheetXmlWriter8.WriteLines(writer, str1, span, style);
				i = nums.Row() + nums.Column() - 1;
				if (i >= str.Length)
				{
					break;
				}
			}
		}
		writer.WriteEndElement();
	}

	private static void WriteLines(XmlWriter writer, string text, int span, string style)
	{
		string[] strArrays = text.Split(new char[] { '\n' });
		for (int num = 0; num < strArrays.Length; num++)
		{
			if (strArrays[num] != null && strArrays[num] != "")
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 4));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, string.Concat(RecordTableEnumerator.b("", 4), SpreadsheetHelpers.FormatInt(span)));
				writer.WriteString(strArrays[num]);
				writer.WriteEndElement();
			}
			// After every piece but the last, the open parent is closed and a new one is started
			// with the style, so the caller's final WriteEndElement closes the last one.
			if (num != strArrays.Length - 1)
			{
				writer.WriteEndElement();
				writer.WriteStartElement(RecordTableEnumerator.b("", 4));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null, style);
			}
		}
	}
}
