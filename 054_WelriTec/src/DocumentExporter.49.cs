/*
 * Writes one style definition as nested XML elements through the shared `writer` and
 * `namespaceMap`. `WriteStyle` chooses a type value from the style's kind and class, then writes
 * the style's id, name, base style, flags and links. It then writes the formatting: paragraph
 * styles get list and paragraph properties followed by character properties, and conditional
 * styles are handed to `WriteTableStyle`. `WriteTableStyle` writes only the non-default sections
 * and then one element per conditional format through `WriteConditionalFormat`, which takes its
 * name from `GetConditionalFormatName`. Each element opened here is closed before the method
 * returns, so the writer's nesting stays balanced.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// Writes one style element, or nothing at all for table styles named "6" to "9". The outer
	/// element opened below stays open until the last line, and every property element is written
	/// inside it.
	/// </summary>
	private void WriteStyle(Style A_0, Document A_1)
	{
		string text = A_0.Name;
		string baseName = string.Empty;
		string text3 = string.Empty;
		WelriTec.Core.Biff_Records.WordStyleType tcode = A_0.TypeCode;
		// Table styles get "19" and list styles get "32". Any other type is decided by runtime
		// class: ConditionalStyle gives "19", ParagraphStyle gives "1", and anything else gives
		// "2".
		switch (tcode)
		{
		case WelriTec.Core.Biff_Records.WordStyleType.TableStyle:
			// This return runs before any element is opened, so a skipped style leaves no partial
			// output.
			if (text == "6" || text == "7" || text == "8" || text == "9")
			{
				return;
			}
			text3 = "19";
			break;
		case WelriTec.Core.Biff_Records.WordStyleType.ListStyle:
			text3 = "32";
			break;
		default:
			if ((object)A_0 is ConditionalStyle)
			{
				text3 = "19";
			}
			else if ((object)A_0 is ParagraphStyle)
			{
				text3 = "1";
			}
			else
			{
				text3 = "2";
			}
			break;
		}
		writer.WriteStartElement("13", "13", namespaceMap["13"]);
		writer.WriteAttribute("13", namespaceMap["13"], text3);
		string styleId = A_0.StyleId;
		Dictionary<string, string> styleNameIds = A_1.StyleNameIds;
		// If the style name appears as a value in StyleNameIds, the first key holding it (in
		// dictionary enumeration order) is written as the id. Otherwise StyleId is written, with
		// "21" turned into "22" and every "20" removed; for example, "X20Y" becomes "XY".
		if (!styleNameIds.ContainsValue(text))
		{
			if (styleId == "21")
			{
				styleId = "22";
			}
			writer.WriteAttribute("14", namespaceMap["14"], styleId.Replace("20", string.Empty));
		}
		else
		{
			foreach (string key in styleNameIds.Keys)
			{
				if (styleNameIds[key] == text)
				{
					writer.WriteAttribute("20", namespaceMap["20"], key);
					break;
				}
			}
		}
		// The two flags are exclusive: a custom style writes "0" and never reaches the
		// IsExportableStyle check.
		if (A_0.IsCustomStyle)
		{
			writer.WriteAttribute("20", namespaceMap["20"], "0");
		}
		else if (IsExportableStyle(A_0))
		{
			writer.WriteAttribute("24", namespaceMap["24"], "1");
		}
		writer.WriteStartElement("14", namespaceMap["14"]);
		writer.WriteAttribute("14", namespaceMap["14"], text);
		writer.WriteEndElement();
		// The base style reference is resolved the same way as the id: a reverse lookup in
		// StyleNameIds first, otherwise the name with "15" turned into "16" and every "17"
		// removed.
		if (A_0.BaseStyle != null)
		{
			baseName = A_0.BaseStyle.Name;
			writer.WriteStartElement("20", namespaceMap["20"]);
			Dictionary<string, string> styleNameIds2 = A_1.StyleNameIds;
			if (!styleNameIds.ContainsValue(baseName))
			{
				if (baseName == "15")
				{
					baseName = "16";
				}
				writer.WriteAttribute("20", namespaceMap["20"], baseName.Replace("17", string.Empty));
			}
			else
			{
				foreach (string key2 in styleNameIds2.Keys)
				{
					if (styleNameIds[key2] == baseName)
					{
						writer.WriteAttribute("20", namespaceMap["20"], key2);
						break;
					}
				}
			}
			writer.WriteEndElement();
		}
		// These flag elements are empty, because their presence alone carries the meaning. Each
		// one is written only when its property is true.
		if (A_0.AutomaticallyUpdate)
		{
			writer.WriteStartElement("31", namespaceMap["31"]);
			writer.WriteEndElement();
		}
		// LinkStyle and NextStyle are written only when they are non-empty, and each has every
		// occurrence of its own substring stripped.
		if (!string.IsNullOrEmpty(A_0.LinkStyle))
		{
			writer.WriteStartElement("20", namespaceMap["20"]);
			writer.WriteAttribute("20", namespaceMap["20"], A_0.LinkStyle.Replace("18", string.Empty));
			writer.WriteEndElement();
		}
		if (!string.IsNullOrEmpty(A_0.NextStyle))
		{
			string value = A_0.NextStyle.Replace("32", string.Empty);
			writer.WriteStartElement("20", namespaceMap["20"]);
			writer.WriteAttribute("20", namespaceMap["20"], value);
			writer.WriteEndElement();
		}
		if (A_0.IsSemiHidden)
		{
			writer.WriteStartElement("36", namespaceMap["36"]);
			writer.WriteEndElement();
		}
		if (A_0.UnhideWhenUsed)
		{
			writer.WriteStartElement("35", namespaceMap["35"]);
			writer.WriteEndElement();
		}
		if (A_0.IsPrimaryStyle)
		{
			writer.WriteStartElement("33", namespaceMap["33"]);
			writer.WriteEndElement();
		}
		if ((object)A_0 is ParagraphStyle)
		{
			ParagraphStyle paraStyle = (object)A_0 as ParagraphStyle;
			writer.WriteStartElement("20", namespaceMap["20"]);
			// List data follows a fixed order of precedence. A ListIndex of 0 or more wins. Next,
			// an empty list writes index 0 and level -1, while a current list style writes
			// GetListIndex, plus the level only when key 0 is present. Failing both, a level-only
			// entry with index -1 is written. If none of these apply, no dimensions are written.
			if (paraStyle.ListIndex >= 0)
			{
				WriteDimensions(paraStyle.ListIndex, paraStyle.ListLevel);
			}
			else if (paraStyle.ListFormat.CurrentListStyle != null || paraStyle.ListFormat.IsEmptyList)
			{
				int listIndex = 0;
				int listLevelNum = -1;
				if (!paraStyle.ListFormat.IsEmptyList)
				{
					listIndex = GetListIndex(paraStyle.ListFormat);
					if (paraStyle.ListFormat.HasKey(0))
					{
						listLevelNum = paraStyle.ListFormat.ListLevelNumber;
					}
				}
				WriteDimensions(listIndex, listLevelNum);
			}
			else if (paraStyle.ListFormat.ListLevelNumber > 0 || (!paraStyle.ListFormat.IsDefault && paraStyle.ListFormat.HasKey(0)))
			{
				WriteDimensions(-1, paraStyle.ListFormat.ListLevelNumber);
			}
			// Paragraph properties go inside the element opened above. Character properties follow
			// after it is closed, as a sibling element.
			ApplyParagraphFormat(paraStyle.ParagraphFormat, (Paragraph)null);
			writer.WriteEndElement();
			WriteCharacterFormat2(A_0.CharacterFormat);
		}
		else if ((object)A_0 is ConditionalStyle)
		{
			WriteTableStyle((object)A_0 as ConditionalStyle);
		}
		else
		{
			WriteCharacterFormat2(A_0.CharacterFormat);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes only the sections whose format is not default, in a fixed order: paragraph,
	/// character, table, row, cell, then conditional formats. Unlike WriteStyle, a non-empty list
	/// always writes its level, with no HasKey check.
	/// </summary>
	private void WriteTableStyle(ConditionalStyle A_0)
	{
		if (!A_0.GetParagraphFormat().IsDefault)
		{
			writer.WriteStartElement("20", namespaceMap["20"]);
			if (A_0.GetListFormat().CurrentListStyle != null || A_0.GetListFormat().IsEmptyList)
			{
				int listIndex = 0;
				int listLevelNum = -1;
				if (!A_0.GetListFormat().IsEmptyList)
				{
					listIndex = GetListIndex(A_0.GetListFormat());
					listLevelNum = A_0.GetListFormat().ListLevelNumber;
				}
				WriteDimensions(listIndex, listLevelNum);
			}
			else if (A_0.GetListFormat().ListLevelNumber > 0)
			{
				WriteDimensions(-1, A_0.GetListFormat().ListLevelNumber);
			}
			ApplyParagraphFormat(A_0.GetParagraphFormat(), (Paragraph)null);
			writer.WriteEndElement();
		}
		if (!A_0.CharacterFormat.IsDefault)
		{
			WriteCharacterFormat2(A_0.CharacterFormat);
		}
		if (!A_0.GetTableFormat().IsDefault)
		{
			WriteRowAlignment(A_0.GetTableFormat());
		}
		if (!A_0.GetRowFormat().IsDefault)
		{
			WriteRowFormat(A_0.GetRowFormat());
		}
		if (!A_0.GetCellFormat().IsDefault)
		{
			WriteCellBorders(A_0.GetCellFormat());
		}
		// Each conditional format becomes its own element, placed after the style's own
		// formatting.
		foreach (KeyValuePair<ConditionalFormattingCode, ConditionalFormatting> item in A_0.GetConditionalFormats())
		{
			WriteConditionalFormat(item.Key, item.Value);
		}
	}

	/// <summary>
	/// Opens one element named by the code, then writes the same non-default sections as
	/// WriteTableStyle, leaving out list data.
	/// </summary>
	private void WriteConditionalFormat(ConditionalFormattingCode A_0, ConditionalFormatting A_1)
	{
		writer.WriteStartElement("18", "18", namespaceMap["18"]);
		writer.WriteAttribute("18", namespaceMap["18"], GetConditionalFormatName(A_0));
		if (!A_1.GetParagraphFormat().IsDefault)
		{
			writer.WriteStartElement("18", namespaceMap["18"]);
			ApplyParagraphFormat(A_1.GetParagraphFormat(), (Paragraph)null);
			writer.WriteEndElement();
		}
		if (!A_1.CharacterFormat.IsDefault)
		{
			WriteCharacterFormat2(A_1.CharacterFormat);
		}
		if (!A_1.GetTableFormat().IsDefault)
		{
			WriteRowAlignment(A_1.GetTableFormat());
		}
		if (!A_1.GetRowFormat().IsDefault)
		{
			WriteRowFormat(A_1.GetRowFormat());
		}
		if (!A_1.GetCellFormat().IsDefault)
		{
			WriteCellBorders(A_1.GetCellFormat());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// A code not listed in the switch returns an empty string, which is then written as the
	/// attribute value.
	/// </summary>
	private string GetConditionalFormatName(ConditionalFormattingCode A_0)
	{
		string result = "";
		switch (A_0)
		{
		case ConditionalFormattingCode.FirstRowLastCell:
			result = "2";
			break;
		case ConditionalFormattingCode.LastRow:
			result = "3";
			break;
		case ConditionalFormattingCode.LastColumn:
			result = "7";
			break;
		case ConditionalFormattingCode.EvenRowBanding:
			result = "9";
			break;
		case ConditionalFormattingCode.FirstRow:
			result = "13";
			break;
		case ConditionalFormattingCode.EvenColumnBanding:
			result = "14";
			break;
		case ConditionalFormattingCode.LastRowFirstCell:
			result = "5";
			break;
		case ConditionalFormattingCode.OddRowBanding:
			result = "10";
			break;
		case ConditionalFormattingCode.OddColumnBanding:
			result = "11";
			break;
		case ConditionalFormattingCode.FirstColumn:
			result = "13";
			break;
		case ConditionalFormattingCode.FirstRowFirstCell:
			result = "12";
			break;
		case ConditionalFormattingCode.LastRowLastCell:
			result = "3";
			break;
		}
		return result;
	}
}
