/*
 * Turns document fields into WordML output on a shared xmlWriter. It registers a field switch name
 * in the list that GetFieldSwitches returns, and it writes symbol elements while collecting the
 * font names they use into the fontNames list. It also builds the merge-field code attribute,
 * using FormatCaseSwitch for the case section.
 */
using System;
using System.Text;
using System.Collections.Generic;

using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{
	private void ResolveFieldSwitch(string name)
	{
		Dictionary<string, int> elementValue = new Dictionary<string, int>(14) {
		{ "Author", 0 },
		{ "LastModifiedBy", 1 },
		{ "Comments", 2 },
		{ "Keywords", 3 },
		{ "Revision", 4 },
		{ "Company", 5 },
		{ "Category", 6 },
		{ "DocSecurity", 7 },
		{ "Hyperlinkbase", 8 },
		{ "Manager", 9 },
		{ "Status", 10 },
		{ "Subject", 11 },
		{ "Title", 12 },
		{ "Version", 13 }
	};
		string documentProperty = null;
		// Every branch, including a null or unknown name, sets the same switch name, so the call
		// only ever ensures that one entry exists.
		if (name != null && elementValue.TryGetValue(name, out int n))
		{
			switch (n)
			{
				case 0:
					documentProperty = "DocumentProperty";
					break;
				case 1:
					documentProperty = "DocumentProperty";
					break;
				case 2:
					documentProperty = "DocumentProperty";
					break;
				case 3:
					documentProperty = "DocumentProperty";
					break;
				case 4:
					documentProperty = "DocumentProperty";
					break;
				case 5:
					documentProperty = "DocumentProperty";
					break;
				case 6:
					documentProperty = "DocumentProperty";
					break;
				case 7:
					documentProperty = "DocumentProperty";
					break;
				case 8:
					documentProperty = "DocumentProperty";
					break;
				case 9:
					documentProperty = "DocumentProperty";
					break;
				case 10:
					documentProperty = "DocumentProperty";
					break;
				case 11:
					documentProperty = "DocumentProperty";
					break;
				case 12:
					documentProperty = "DocumentProperty";
					break;
				case 13:
					documentProperty = "DocumentProperty";
					break;
				default:
					documentProperty = "DocumentProperty";
					break;
			}
		}
		else
		{
			documentProperty = "DocumentProperty";
		}
		if (documentProperty == null)
			return;
		// The Contains check keeps the switch list free of duplicates when this runs for many
		// fields.
		if (GetFieldSwitches().Contains(documentProperty))
			return;
		GetFieldSwitches().Add(documentProperty);
	}

	private void WriteSymbol(Symbol field)
	{
		xmlWriter.WriteStartElement("symbol", "urn:schemas-wordml");
		WriteCharacterFormat3(field.CharacterFormat);
		xmlWriter.WriteStartElement("font", "urn:schemas-wordml");
		// The code is written in uppercase hex with a 0x prefix, so CharacterCode 255 becomes
		// "0xFF".
		xmlWriter.WriteAttributeString("value", "urn:schemas-wordml", "0x" + Convert.ToString(field.CharacterCode, 16).ToUpper());
		xmlWriter.WriteAttributeString("fontname", "urn:schemas-wordml", field.FontName);
		// fontNames is created on first use and then gains each distinct font name once.
		if (fontNames == null)
		{
			fontNames = new List<string>();
			fontNames.Add(field.FontName);
		}
		else if (!fontNames.Contains(field.FontName))
		{
			fontNames.Add(field.FontName);
		}
		// The first call closes the font element and the second closes the symbol element, in
		// nesting order.
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	private void WriteMergeFieldAttributes(MergeField field)
	{
		// Sections are joined by the "mergeformat" separator in a fixed order: prefix, field name,
		// text before, text after, date format, number format, case, then the formatting string.
		// With only FieldName "Name" set, the result is "mergeformatName".
		StringBuilder code = new StringBuilder();
		code.Append("mergeformat");
		// Prefix and the text parts are compared against the empty string, while the date and
		// number formats use IsNullOrEmpty.
		if (field.Prefix != string.Empty)
		{
			code.AppendFormat(field.Prefix);
			code.Append("mergeformat");
		}
		code.Append(field.FieldName);
		if (field.TextBefore != string.Empty)
		{
			code.Append("mergeformat" + SwitchPrefix + "mergeformat");
			code.Append(field.TextBefore);
		}
		if (field.TextAfter != string.Empty)
		{
			code.Append("mergeformat" + SwitchPrefix + "mergeformat");
			code.Append(field.TextAfter);
		}
		if (!string.IsNullOrEmpty(field.DateFormat))
		{
			code.Append("mergeformat" + SwitchPrefix + "mergeformat");
			code.Append(SwitchQuote + field.DateFormat + SwitchQuote);
		}
		if (!string.IsNullOrEmpty(field.NumberFormat))
		{
			code.Append("mergeformat" + SwitchPrefix + "mergeformat");
			code.Append(SwitchQuote + field.NumberFormat + SwitchQuote);
		}
		if (field.TextFormat != TextFormat.None)
		{
			code.Append("mergeformat" + SwitchPrefix + "mergeformat");
			code.Append(FormatCaseSwitch(field.TextFormat));
		}
		code.Append(field.FormattingString);
		xmlWriter.WriteAttributeString("mergeformat", "urn:schemas-wordml", code.ToString());
	}

	/// <summary>
	/// Returns the case keyword for the given TextFormat, or an empty string for any value without
	/// a case.
	/// </summary>
	private string FormatCaseSwitch(TextFormat textFormat)
	{
		string attribute = string.Empty;
		switch (textFormat)
		{
			case TextFormat.Uppercase:
				attribute = "firstCapital";
				break;
			case TextFormat.Lowercase:
				attribute = "lowercase";
				break;
			case TextFormat.FirstCapital:
				attribute = "upperFirst";
				break;
			case TextFormat.Titlecase:
				attribute = "titlecase";
				break;
			default:
				break;
		}

		return attribute;
	}
}
