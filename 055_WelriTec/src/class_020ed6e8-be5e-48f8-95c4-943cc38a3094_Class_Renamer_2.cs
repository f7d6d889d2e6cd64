/*
 * Writes symbols and merge fields as XML elements through the shared xmlWriter, and keeps
 * per-instance lists of the font names and codes they use. A symbol becomes an element holding run
 * properties and an inner element whose attributes give its hex character code and font name. A
 * merge field that has already been converted to text goes to WriteMergeFieldText or
 * WriteMergeField. Any other merge field becomes a field element: WriteFieldInstruction writes its
 * instruction attribute, and then its text items or a single text run follow.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

partial class sprố : IDisposable
{
	/// <summary>
	/// Looks A_0 up in a table of 14 keys and picks the code for that index, with indices 0 and 1
	/// sharing one code. The chosen code is added to dpm() once. A null or unknown A_0 keeps the
	/// initial code.
	/// </summary>
	void WriteTypeCode(string A_0)
	{
		string code = "".Substring(8);
		int index;
		if (A_0 != null)
		{
			// The table is built only on the first call and is reused by every later call.
			if (LookupTables.ᜰ == null)
			{
				LookupTables.ᜰ = new Dictionary<string, int>(14)
				{
					{  "".Substring(8), 0 },
					{  "".Substring(8), 1 },
					{  "".Substring(8), 2 },
					{  "".Substring(8), 3 },
					{  "".Substring(8), 4 },
					{  "".Substring(8), 5 },
					{  "".Substring(8), 6 },
					{  "".Substring(8), 7 },
					{  "".Substring(8), 8 },
					{  "".Substring(8), 9 },
					{  "".Substring(8), 10 },
					{  "".Substring(8), 11 },
					{  "".Substring(8), 12 },
					{  "".Substring(8), 13 }
				};
			}
			if (LookupTables.ᜰ.TryGetValue(A_0, out index))
			{
				switch (index)
				{
				case 0:
				case 1:
					code = "".Substring(8);
					break;
				case 2:
					code = "".Substring(8);
					break;
				case 3:
					code = "".Substring(8);
					break;
				case 4:
					code = "".Substring(8);
					break;
				case 5:
					code = "".Substring(8);
					break;
				case 6:
					code = "".Substring(8);
					break;
				case 7:
					code = "".Substring(8);
					break;
				case 8:
					code = "".Substring(8);
					break;
				case 9:
					code = "".Substring(8);
					break;
				case 10:
					code = "".Substring(8);
					break;
				case 11:
					code = "".Substring(8);
					break;
				case 12:
					code = "".Substring(8);
					break;
				case 13:
					code = "".Substring(8);
					break;
				}
			}
		}
		// When code is null, nothing is added.
		if (code == null)
		{
			return;
		}
		// The membership check keeps dpm() free of duplicates, so repeated calls with the same A_0
		// add nothing.
		if (!dpm().Contains(code))
		{
			dpm().Add(code);
		}
	}

	void WriteSymbol(WelriTec.Fields.Symbol A_0)
	{
		xmlWriter.WriteStartElement("".Substring(19), "".Substring(19));
		WriteRunProperties(A_0.CharacterFormat);
		xmlWriter.WriteStartElement("".Substring(19), "".Substring(19));
		// The character code is written as uppercase hex after a fixed prefix; for example, 61623
		// becomes F0B7.
		xmlWriter.WriteAttributeString("".Substring(19), "".Substring(19), "".Substring(19) + Convert.ToString(A_0.CharacterCode, 16).ToUpper());
		xmlWriter.WriteAttributeString("".Substring(19), "".Substring(19), A_0.FontName);
		// The font list is created on first use, and each font name is recorded only once per
		// instance.
		if (fontNames == null)
		{
			fontNames = new List<string>();
		}
		if (!fontNames.Contains(A_0.FontName))
		{
			fontNames.Add(A_0.FontName);
		}
		// The inner element is closed first, then the outer one, in reverse of the order they were
		// opened.
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	void WriteMergeField2(WelriTec.Fields.MergeField A_0)
	{
		// The converted-text paths are taken only when Text is not null; otherwise the field is
		// written as a full field element.
		if (A_0.ConvertedToText && A_0.Text != null)
		{
			if (A_0.IsToTextOfMergeFieldEvent)
			{
				WriteMergeFieldText(A_0);
			}
			else
			{
				WriteMergeField(A_0);
			}
			return;
		}
		// The field element must be opened before WriteFieldInstruction, because XmlWriter accepts
		// attributes only after a start element and before any content.
		xmlWriter.WriteStartElement("".Substring(5), "".Substring(5));
		WriteFieldInstruction(A_0);
		// Text items, when present, are exported as paragraphs inside the field; otherwise one run
		// carries Text with the field's character format.
		if (A_0.TextItems.Count > 0)
		{
			int count = A_0.TextItems.Count;
			for (int i = 0; i < count; i++)
			{
				ExportParagraph(A_0.TextItems[i]);
			}
		}
		else
		{
			xmlWriter.WriteStartElement("".Substring(5), "".Substring(5));
			WriteRunProperties(A_0.CharacterFormat);
			xmlWriter.WriteStartElement("".Substring(5), "".Substring(5));
			xmlWriter.WriteString(A_0.Text);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
	}

	void WriteFieldInstruction(WelriTec.Fields.MergeField A_0)
	{
		// Parts are appended in a fixed order: prefix, field name, text before, text after, date
		// format, number format, case switch, and finally FormattingString with no separator in
		// front of it.
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("".Substring(13));
		if (A_0.Prefix != string.Empty)
		{
			stringBuilder.AppendFormat(A_0.Prefix);
			stringBuilder.Append("".Substring(13));
		}
		stringBuilder.Append(A_0.FieldName);
		if (A_0.TextBefore != string.Empty)
		{
			stringBuilder.Append("".Substring(13) + Separator + "".Substring(13));
			stringBuilder.Append(A_0.TextBefore);
		}
		if (A_0.TextAfter != string.Empty)
		{
			stringBuilder.Append("".Substring(13) + Separator + "".Substring(13));
			stringBuilder.Append(A_0.TextAfter);
		}
		if (!string.IsNullOrEmpty(A_0.DateFormat))
		{
			stringBuilder.Append("".Substring(13) + Separator + "".Substring(13));
			// Date and number formats are wrapped in fieldMarker on both sides.
			stringBuilder.Append(fieldMarker + A_0.DateFormat + fieldMarker);
		}
		if (!string.IsNullOrEmpty(A_0.NumberFormat))
		{
			stringBuilder.Append("".Substring(13) + Separator + "".Substring(13));
			stringBuilder.Append(fieldMarker + A_0.NumberFormat + fieldMarker);
		}
		if (A_0.TextFormat != WelriTec.Documents.TextFormat.None)
		{
			stringBuilder.Append("".Substring(13) + Separator + "".Substring(13));
			stringBuilder.Append(GetCaseSwitch(A_0.TextFormat));
		}
		stringBuilder.Append(A_0.FormattingString);
		// The instruction is written as an attribute on the element that is currently open.
		xmlWriter.WriteAttributeString("".Substring(13), "".Substring(13), stringBuilder.ToString());
	}

	string GetCaseSwitch(WelriTec.Documents.TextFormat A_0)
	{
		// TextFormat.None, and any value not listed below, yields an empty string.
		string text = "";
		switch (A_0)
		{
		case WelriTec.Documents.TextFormat.Uppercase:
			text = "".Substring(1);
			break;
		case WelriTec.Documents.TextFormat.Lowercase:
			text = "".Substring(1);
			break;
		case WelriTec.Documents.TextFormat.FirstCapital:
			text = "".Substring(1);
			break;
		case WelriTec.Documents.TextFormat.Titlecase:
			text = "".Substring(1);
			break;
		}
		return text;
	}

	void WriteMergeFieldText(WelriTec.Fields.MergeField A_0)
	{
		// When Text is empty, nothing is written, even if TextBefore or TextAfter is set.
		if (string.IsNullOrEmpty(A_0.Text))
		{
			return;
		}
		// One run holds up to three text elements in the order before, main, after, and each of
		// them carries the same attribute.
		xmlWriter.WriteStartElement("".Substring(12), "".Substring(12));
		WriteRunProperties(A_0.CharacterFormat);
		if (!string.IsNullOrEmpty(A_0.TextBefore))
		{
			xmlWriter.WriteStartElement("".Substring(12), "".Substring(12));
			xmlWriter.WriteAttributeString("".Substring(12), "".Substring(12), "".Substring(12), "".Substring(12));
			xmlWriter.WriteString(A_0.TextBefore);
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteStartElement("".Substring(12), "".Substring(12));
		xmlWriter.WriteAttributeString("".Substring(12), "".Substring(12), "".Substring(12), "".Substring(12));
		xmlWriter.WriteString(A_0.Text);
		xmlWriter.WriteEndElement();
		if (!string.IsNullOrEmpty(A_0.TextAfter))
		{
			xmlWriter.WriteStartElement("".Substring(12), "".Substring(12));
			xmlWriter.WriteAttributeString("".Substring(12), "".Substring(12), "".Substring(12), "".Substring(12));
			xmlWriter.WriteString(A_0.TextAfter);
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
	}
}
