/*
 * Serializes document styles as markup through the shared writer and namespace map. WriteStyle
 * emits one style element: a type attribute chosen from the style's TypeCode and runtime type, an
 * identifier, optional flag elements, name, base, link and next references, and then the
 * formatting. Paragraph styles get a paragraph-properties block with a list override, followed by
 * character properties. Table styles go to WriteListProperties, which writes only their
 * non-default sections and then one conditional-format element per region entry, using
 * WriteFormatProperties and GetPropertyName.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Writes one complete style element. Every attribute of the opening element is written before
	/// the first child element is started.
	/// </summary>
	private void WriteStyle(Style style, Document document)
	{
		string name = style.Name;
		string baseStyleName = string.Empty;
		string styleType = string.Empty;
		PenStyle typeCode = style.TypeCode;
		switch (typeCode)
		{
		// List styles whose name matches one of the listed names return before anything is
		// written, so no element is emitted for them.
		case PenStyle.List:
			if (name == "a" || name == "a" || name == "a" || name == "a")
			{
				return;
			}
			styleType = "a";
			break;
		case PenStyle.Other:
			styleType = "a";
			break;
		// For any other type code, the runtime type decides: table style first, then paragraph
		// style, otherwise a third kind.
		default:
			if (style is TableStyleDefinition)
			{
				styleType = "a";
			}
			else if (style is ParagraphStyle)
			{
				styleType = "a";
			}
			else
			{
				styleType = "a";
			}
			break;
		}
		writer.StartFullElement("a", "a", namespaceMap["a"]);
		writer.WriteEncodedAttribute("a", namespaceMap["a"], styleType);
		string styleId = style.StyleId;
		Dictionary<string, string> styleNameIds = document.StyleNameIds;
		// StyleNameIds maps identifiers to names, so this is a reverse lookup. If some key K has
		// the style's name as its value, K becomes the identifier; the loop stops at the first
		// such key in enumeration order.
		if (styleNameIds.ContainsValue(name))
		{
			foreach (string key in styleNameIds.Keys)
			{
				if (styleNameIds[key] == name)
				{
					writer.WriteEncodedAttribute("a", namespaceMap["a"], key);
					break;
				}
			}
		}
		else
		{
			// With no mapping, the StyleId is used. One specific identifier is replaced first,
			// then a substring is removed from whatever value remains.
			if (styleId == "a")
			{
				styleId = "a";
			}
			writer.WriteEncodedAttribute("a", namespaceMap["a"], styleId.Replace("a", string.Empty));
		}
		// Custom styles get one attribute. Other styles get a different attribute only when
		// ShouldExportStyle accepts them; otherwise neither is written.
		if (style.IsCustomStyle)
		{
			writer.WriteEncodedAttribute("a", namespaceMap["a"], "a");
		}
		else if (ShouldExportStyle(style))
		{
			writer.WriteEncodedAttribute("a", namespaceMap["a"], "a");
		}
		writer.StartElementInNamespace("a", namespaceMap["a"]);
		writer.WriteEncodedAttribute("a", namespaceMap["a"], name);
		writer.EndElement();
		// The base style reference is resolved the same way as the style's own identifier: a
		// reverse lookup first, then the name with the same substitution and removal.
		if (style.BaseStyle != null)
		{
			baseStyleName = style.BaseStyle.Name;
			writer.StartElementInNamespace("a", namespaceMap["a"]);
			Dictionary<string, string> baseStyleNameIds = document.StyleNameIds;
			if (baseStyleNameIds.ContainsValue(baseStyleName))
			{
				foreach (string key in baseStyleNameIds.Keys)
				{
					// This indexes styleNameIds, which refers to the same document.StyleNameIds
					// dictionary as baseStyleNameIds.
					if (styleNameIds[key] == baseStyleName)
					{
						writer.WriteEncodedAttribute("a", namespaceMap["a"], key);
						break;
					}
				}
			}
			else
			{
				if (baseStyleName == "a")
				{
					baseStyleName = "a";
				}
				writer.WriteEncodedAttribute("a", namespaceMap["a"], baseStyleName.Replace("a", string.Empty));
			}
			writer.EndElement();
		}
		// Each of these boolean settings is written as an empty element, and only when it is true.
		if (style.AutomaticallyUpdate)
		{
			writer.StartElementInNamespace("a", namespaceMap["a"]);
			writer.EndElement();
		}
		if (!string.IsNullOrEmpty(style.LinkStyle))
		{
			writer.StartElementInNamespace("a", namespaceMap["a"]);
			writer.WriteEncodedAttribute("a", namespaceMap["a"], style.LinkStyle.Replace("a", string.Empty));
			writer.EndElement();
		}
		if (!string.IsNullOrEmpty(style.NextStyle))
		{
			string nextStyle = style.NextStyle.Replace("a", string.Empty);
			writer.StartElementInNamespace("a", namespaceMap["a"]);
			writer.WriteEncodedAttribute("a", namespaceMap["a"], nextStyle);
			writer.EndElement();
		}
		if (style.IsSemiHidden)
		{
			writer.StartElementInNamespace("a", namespaceMap["a"]);
			writer.EndElement();
		}
		if (style.UnhideWhenUsed)
		{
			writer.StartElementInNamespace("a", namespaceMap["a"]);
			writer.EndElement();
		}
		if (style.IsPrimaryStyle)
		{
			writer.StartElementInNamespace("a", namespaceMap["a"]);
			writer.EndElement();
		}
		if (style is ParagraphStyle)
		{
			// The list override comes first inside the paragraph-properties element. A
			// non-negative ListIndex takes priority and is written with ListLevel.
			ParagraphStyle paragraphStyle = style as ParagraphStyle;
			writer.StartElementInNamespace("a", namespaceMap["a"]);
			if (paragraphStyle.ListIndex >= 0)
			{
				WriteListLevelOverride(paragraphStyle.ListIndex, paragraphStyle.ListLevel);
			}
			else if (paragraphStyle.ListFormat.CurrentListStyle == null && !paragraphStyle.ListFormat.IsEmptyList)
			{
				if (paragraphStyle.ListFormat.ListLevelNumber > 0 || (!paragraphStyle.ListFormat.IsDefault && paragraphStyle.ListFormat.HasKey(0)))
				{
					WriteListLevelOverride(-1, paragraphStyle.ListFormat.ListLevelNumber);
				}
			}
			else
			{
				// Otherwise the defaults are id 0 and level -1. An empty list format therefore
				// writes WriteListLevelOverride(0, -1), while a non-empty one looks up its id and
				// takes its level only when key 0 is set.
				int listId = 0;
				int listLevelNumber = -1;
				if (!paragraphStyle.ListFormat.IsEmptyList)
				{
					listId = GetListId(paragraphStyle.ListFormat);
					if (paragraphStyle.ListFormat.HasKey(0))
					{
						listLevelNumber = paragraphStyle.ListFormat.ListLevelNumber;
					}
				}
				WriteListLevelOverride(listId, listLevelNumber);
			}
			// No paragraph is passed, since this format belongs to the style itself.
			WriteParagraphFormat(paragraphStyle.ParagraphFormat, (Paragraph)null);
			writer.EndElement();
			// Character properties are written after the paragraph-properties element closes, as a
			// sibling inside the style element.
			WriteCharacterProperties(style.CharacterFormat);
		}
		else if (style is TableStyleDefinition)
		{
			WriteListProperties(style as TableStyleDefinition);
		}
		else
		{
			WriteCharacterProperties(style.CharacterFormat);
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes the table-level sections of a table style, each only when it is not default, and then
	/// the per-region conditional formats.
	/// </summary>
	private void WriteListProperties(TableStyleDefinition tableStyle)
	{
		if (!tableStyle.GetParagraphFormat().IsDefault)
		{
			writer.StartElementInNamespace("a", namespaceMap["a"]);
			if (tableStyle.ListFormat().CurrentListStyle == null && !tableStyle.ListFormat().IsEmptyList)
			{
				if (tableStyle.ListFormat().ListLevelNumber > 0)
				{
					WriteListLevelOverride(-1, tableStyle.ListFormat().ListLevelNumber);
				}
			}
			else
			{
				// Unlike the paragraph-style branch, the level is taken here whenever the list
				// format is not empty, with no key-0 check.
				int listId = 0;
				int listLevelNumber = -1;
				if (!tableStyle.ListFormat().IsEmptyList)
				{
					listId = GetListId(tableStyle.ListFormat());
					listLevelNumber = tableStyle.ListFormat().ListLevelNumber;
				}
				WriteListLevelOverride(listId, listLevelNumber);
			}
			WriteParagraphFormat(tableStyle.GetParagraphFormat(), (Paragraph)null);
			writer.EndElement();
		}
		if (!tableStyle.CharacterFormat.IsDefault)
		{
			WriteCharacterProperties(tableStyle.CharacterFormat);
		}
		if (!tableStyle.GetCellFormat().IsDefault)
		{
			WriteCellFormat(tableStyle.GetCellFormat());
		}
		if (!tableStyle.GetShading().IsDefault)
		{
			WriteBorderFormat(tableStyle.GetShading());
		}
		if (!tableStyle.GetListFormat().IsDefault)
		{
			WriteCharacterFormat(tableStyle.GetListFormat());
		}
		// Each entry produces one conditional-format element, whose type attribute comes from
		// GetPropertyName.
		foreach (KeyValuePair<BorderStyle3, TableStyleImpl> entry in tableStyle.Entries())
		{
			WriteFormatProperties(entry.Key, entry.Value);
		}
	}

	/// <summary>
	/// Writes one region's element, including only the format parts that differ from their
	/// defaults, in a fixed order.
	/// </summary>
	private void WriteFormatProperties(BorderStyle3 region, TableStyleImpl format)
	{
		writer.StartFullElement("a", "a", namespaceMap["a"]);
		writer.WriteEncodedAttribute("a", namespaceMap["a"], GetPropertyName(region));
		if (!format.ParagraphFormatAccessor.IsDefault)
		{
			writer.StartElementInNamespace("a", namespaceMap["a"]);
			WriteParagraphFormat(format.ParagraphFormatAccessor, (Paragraph)null);
			writer.EndElement();
		}
		if (!format.CharacterFormat.IsDefault)
		{
			WriteCharacterProperties(format.CharacterFormat);
		}
		if (!format.ShadingFormatAccessor.IsDefault)
		{
			WriteCellFormat(format.ShadingFormatAccessor);
		}
		if (!format.BorderFormatAccessor.IsDefault)
		{
			WriteBorderFormat(format.BorderFormatAccessor);
		}
		if (!format.CharacterFormatAccessor.IsDefault)
		{
			WriteCharacterFormat(format.CharacterFormatAccessor);
		}
		writer.EndElement();
	}

	/// <summary>
	/// Maps each of the twelve listed regions to its attribute value. Any other value yields an
	/// empty string, which is still written as the attribute.
	/// </summary>
	private string GetPropertyName(BorderStyle3 region)
	{
		switch (region)
		{
		case BorderStyle3.FirstRow:
			return "a";
		case BorderStyle3.LastRow:
			return "a";
		case BorderStyle3.FirstColumn:
			return "a";
		case BorderStyle3.LastColumn:
			return "a";
		case BorderStyle3.OddColumnBanding:
			return "a";
		case BorderStyle3.EvenColumnBanding:
			return "a";
		case BorderStyle3.OddRowBanding:
			return "a";
		case BorderStyle3.EvenRowBanding:
			return "a";
		case BorderStyle3.TopRightCell:
			return "a";
		case BorderStyle3.TopLeftCell:
			return "a";
		case BorderStyle3.BottomRightCell:
			return "a";
		case BorderStyle3.BottomLeftCell:
			return "a";
		default:
			return "";
		}
	}
}
