/*
 * Serializes a document style into a WordprocessingML w:style element, using the XML writer and
 * namespace map shared across the partial DocxPackageWriter class. WriteStyle chooses the style
 * type, resolves the style and base-style ids through the document's StyleNameIds table, and
 * writes the flag elements. It then passes the formatting to paragraph, character or table writers
 * according to the style's runtime class. Table styles go through WriteFormatting, which writes
 * the style's own property groups and then one tblStylePr per conditional format via
 * WriteConditionalFormat, which takes its type value from ConditionalFormatName.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Core.Biff_Records;
using WelriTec.Fields.DocPropertyTypes;
using WelriTec.Collections;
using WelriTec.Fields;
using System.Collections;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Writes one style element, or nothing at all for the four reserved table style names. The
    /// type attribute comes from TypeCode first; for any other code it falls back on the runtime
    /// class, checking ConditionalFormatSource before ParagraphStyle, and anything else is written
    /// as a character style.
    /// </summary>
    private void WriteStyle(Style style, Document document)
    {
        string styleName = style.Name;
        string baseName = string.Empty;
        string typeName = string.Empty;
        WordStyleType typeCode = style.TypeCode;
        switch (typeCode)
        {
            case WordStyleType.TableStyle:
                // These reserved names return before any element is started, so the writer is left
                // exactly as it was found.
                if (styleName == "ReservedTableStyleA"
                    || styleName == "ReservedTableStyleB"
                    || styleName == "ReservedTableStyleC"
                    || styleName == "ReservedTableStyleD")
                {
                    return;
                }
                typeName = "table";
                break;
            case WordStyleType.ListStyle:
                typeName = "list";
                break;
            default:
                if (style is ConditionalFormatSource)
                {
                    typeName = "table";
                }
                else if (style is ParagraphStyle)
                {
                    typeName = "paragraph";
                }
                else
                {
                    typeName = "character";
                }
                break;
        }
        writer.WriteStartElement("w", "style", namespaceMap["w"]);
        writer.WriteAttributeString("type", namespaceMap["w"], typeName);
        string styleId = style.StyleId;
        // StyleNameIds holds ids as keys and style names as values, so finding an id for a name
        // needs a reverse search over the keys.
        Dictionary<string, string> styleNameIds = document.StyleNameIds;
        // When the name appears as a value, the first key in enumeration order whose value equals
        // it becomes the id. For example, with "Heading1" mapped to "heading 1", a style named
        // "heading 1" gets styleId "Heading1". ContainsValue ensures the loop finds a match.
        if (styleNameIds.ContainsValue(styleName))
        {
            Dictionary<string, string>.KeyCollection keys = styleNameIds.Keys;
            using (IEnumerator<string> keyEnumerator = keys.GetEnumerator())
            {
                while (keyEnumerator.MoveNext())
                {
                    string key = keyEnumerator.Current;
                    if (styleNameIds[key] == styleName)
                    {
                        writer.WriteAttributeString("styleId", namespaceMap["w"], key);
                        break;
                    }
                }
            }
        }
        else
        {
            // Otherwise the style's own id is used with all spaces removed, so "My Style" becomes
            // "MyStyle"; the one listed id is replaced first.
            if (styleId == "UnmappedStyleId")
            {
                styleId = "MappedStyleId";
            }
            writer.WriteAttributeString("styleId", namespaceMap["w"], styleId.Replace(" ", string.Empty));
        }
        // customStyle and default never appear together: a custom style gets no default flag even
        // when ShouldWriteStyle would accept it.
        if (style.IsCustomStyle)
        {
            writer.WriteAttributeString("customStyle", namespaceMap["w"], "1");
        }
        else if (ShouldWriteStyle(style))
        {
            writer.WriteAttributeString("default", namespaceMap["w"], "1");
        }
        writer.WriteStartElement("name", namespaceMap["w"]);
        // The display name keeps its spaces; only ids and style references have them removed.
        writer.WriteAttributeString("val", namespaceMap["w"], styleName);
        writer.WriteEndElement();
        if (style.BaseStyle != null)
        {
            baseName = style.BaseStyle.Name;
            writer.WriteStartElement("basedOn", namespaceMap["w"]);
            Dictionary<string, string> baseNameIds = document.StyleNameIds;
            // The base style is resolved the same way as the style id: a base name found in
            // StyleNameIds is referenced by its mapped key, otherwise by its space-stripped name.
            if (baseNameIds.ContainsValue(baseName))
            {
                Dictionary<string, string>.KeyCollection baseKeys = baseNameIds.Keys;
                using (IEnumerator<string> baseEnumerator = baseKeys.GetEnumerator())
                {
                    while (baseEnumerator.MoveNext())
                    {
                        string key = baseEnumerator.Current;
                        if (styleNameIds[key] == baseName)
                        {
                            writer.WriteAttributeString("val", namespaceMap["w"], key);
                            break;
                        }
                    }
                }
            }
            else
            {
                if (baseName == "UnmappedBaseStyle")
                {
                    baseName = "MappedBaseStyle";
                }
                writer.WriteAttributeString("val", namespaceMap["w"], baseName.Replace(" ", string.Empty));
            }
            writer.WriteEndElement();
        }
        // The elements from here to qFormat are empty markers: presence means on, and nothing is
        // written when the flag is false.
        if (style.AutomaticallyUpdate)
        {
            writer.WriteStartElement("autoRedefine", namespaceMap["w"]);
            writer.WriteEndElement();
        }
        // link and next are written with spaces stripped but without the StyleNameIds lookup used
        // for the id and base style.
        if (!string.IsNullOrEmpty(style.LinkStyle))
        {
            writer.WriteStartElement("link", namespaceMap["w"]);
            writer.WriteAttributeString("val", namespaceMap["w"], style.LinkStyle.Replace(" ", string.Empty));
            writer.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(style.NextStyle))
        {
            string nextStyle = style.NextStyle.Replace(" ", string.Empty);
            writer.WriteStartElement("next", namespaceMap["w"]);
            writer.WriteAttributeString("val", namespaceMap["w"], nextStyle);
            writer.WriteEndElement();
        }
        if (style.IsSemiHidden)
        {
            writer.WriteStartElement("semiHidden", namespaceMap["w"]);
            writer.WriteEndElement();
        }
        if (style.UnhideWhenUsed)
        {
            writer.WriteStartElement("unhideWhenUsed", namespaceMap["w"]);
            writer.WriteEndElement();
        }
        if (style.IsPrimaryStyle)
        {
            writer.WriteStartElement("qFormat", namespaceMap["w"]);
            writer.WriteEndElement();
        }
        if (style is ParagraphStyle)
        {
            ParagraphStyle pStyle = style as ParagraphStyle;
            writer.WriteStartElement("pPr", namespaceMap["w"]);
            // Numbering comes from one of three sources in priority order: an explicit ListIndex,
            // then a list style or an explicitly empty list, then a bare level. An empty list
            // writes id 0 with level -1; for a real list style the level is passed only when
            // HasKey(0) holds, otherwise -1.
            if (pStyle.ListIndex >= 0)
            {
                WriteListOverrideValues(pStyle.ListIndex, pStyle.ListLevel);
            }
            else if (pStyle.ListFormat.CurrentListStyle != null || pStyle.ListFormat.IsEmptyList)
            {
                int listId = 0;
                int listLevel = -1;
                if (!pStyle.ListFormat.IsEmptyList)
                {
                    listId = FindListOverrideId(pStyle.ListFormat);
                    if (pStyle.ListFormat.HasKey(0))
                    {
                        listLevel = pStyle.ListFormat.ListLevelNumber;
                    }
                }
                WriteListOverrideValues(listId, listLevel);
            }
            else if (pStyle.ListFormat.ListLevelNumber > 0
                || (!pStyle.ListFormat.IsDefault && pStyle.ListFormat.HasKey(0)))
            {
                WriteListOverrideValues(-1, pStyle.ListFormat.ListLevelNumber);
            }
            // paragraph format
            WriteParagraphFormat(pStyle.ParagraphFormat, (Paragraph)null);
            // pPr is closed before the character format is written, so run properties follow
            // paragraph properties as siblings inside the style.
            writer.WriteEndElement();
            // character format
            WriteCharacterFormat(style.CharacterFormat);
        }
        else if (style is ConditionalFormatSource)
        {
            // Table styles carry paragraph, run, table, row and conditional properties, all
            // written by WriteFormatting.
            WriteFormatting(style as ConditionalFormatSource);
        }
        else
        {
            // List and character styles write only their run formatting.
            WriteCharacterFormat(style.CharacterFormat);
        }
        writer.WriteEndElement();
    }

    #region conditional format style
    /// <summary>
    /// Writes the body of a table style: each property group only when it is not default, then one
    /// tblStylePr per conditional format in the enumerator's order.
    /// </summary>
    private void WriteFormatting(ConditionalFormatSource conditionalStyleFormats)
    {
        if (!conditionalStyleFormats.GetParagraphFormat().IsDefault)
        {
            writer.WriteStartElement("pPr", namespaceMap["w"]);
            // Numbering is written only inside pPr, so it is skipped whenever the paragraph format
            // is default, even if a list is set. As in WriteStyle, an empty list writes id 0 and
            // level -1, but here a real list's level is passed without a HasKey check.
            if (conditionalStyleFormats.GetListFormat().CurrentListStyle != null
                || conditionalStyleFormats.GetListFormat().IsEmptyList)
            {
                int listId = 0;
                int listLevel = -1;
                if (!conditionalStyleFormats.GetListFormat().IsEmptyList)
                {
                    listId = FindListOverrideId(conditionalStyleFormats.GetListFormat());
                    listLevel = conditionalStyleFormats.GetListFormat().ListLevelNumber;
                }
                WriteListOverrideValues(listId, listLevel);
            }
            else
            {
                // Without a list, a level of zero or less writes nothing.
                var listLevelNumber = conditionalStyleFormats.GetListFormat().ListLevelNumber;
                if (listLevelNumber > 0)
                {
                    WriteListOverrideValues(-1, conditionalStyleFormats.GetListFormat().ListLevelNumber);
                }
            }
            WriteParagraphFormat(
                conditionalStyleFormats.GetParagraphFormat(),
                (Paragraph)null);
            writer.WriteEndElement();
        }
        if (!conditionalStyleFormats.CharacterFormat.IsDefault)
        {
            WriteCharacterFormat(conditionalStyleFormats.CharacterFormat);
        }
        if (!conditionalStyleFormats.GetTableFormat().IsDefault)
        {
            WriteTableProperties(conditionalStyleFormats.GetTableFormat());
        }
        if (!conditionalStyleFormats.GetRowFormat().IsDefault)
        {
            WriteRowStyle(conditionalStyleFormats.GetRowFormat());
        }
        if (!conditionalStyleFormats.GetTableFormat().IsDefault)
        {
            WriteTableProperties(conditionalStyleFormats.GetTableFormat());
        }
        // Every conditional entry becomes its own tblStylePr after all the base property groups,
        // keyed by its formatting code.
        using (IEnumerator<KeyValuePair<ConditionalFormattingCode, ConditionalFormatProperties>> eator = conditionalStyleFormats.GetConditionalFormats().GetEnumerator())
            while (eator.MoveNext())
            {
                var pair = eator.Current;
                WriteConditionalFormat(pair.Key, pair.Value);
            }
    }
    /// <summary>
    /// Writes one conditional block, a tblStylePr whose type comes from ConditionalFormatName and
    /// which holds pPr, run, table, row and cell properties, each only when not default. Unlike
    /// WriteFormatting, it writes no list numbering.
    /// </summary>
    private void WriteConditionalFormat(ConditionalFormattingCode formattingCode, ConditionalFormatProperties format)
    {
        writer.WriteStartElement("w", "tblStylePr", namespaceMap["w"]);
        writer.WriteAttributeString("type", namespaceMap["w"], ConditionalFormatName(formattingCode));
        if (!format.GetParagraphFormat().IsDefault)
        {
            writer.WriteStartElement("pPr", namespaceMap["w"]);
            WriteParagraphFormat(
                format.GetParagraphFormat(),
                (Paragraph)null);
            writer.WriteEndElement();
        }
        if (!format.CharacterFormat.IsDefault)
        {
            WriteCharacterFormat(format.CharacterFormat);
        }
        if (!format.GetTableFormat().IsDefault)
        {
            WriteTableProperties(format.GetTableFormat());
        }
        if (!format.GetRowFormat().IsDefault)
        {
            WriteRowStyle(format.GetRowFormat());
        }
        if (!format.GetCellFormat().IsDefault)
        {
            WriteCellFormat(format.GetCellFormat());
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Maps a formatting code to its tblStylePr type value. A code not listed keeps the initial
    /// empty string, which WriteConditionalFormat then writes as an empty type attribute.
    /// </summary>
    private string ConditionalFormatName(ConditionalFormattingCode formattingCode)
    {
        string a = "";
        switch (formattingCode)
        {
            case ConditionalFormattingCode.FirstRow:
                a = "firstRow";
                break;
            case ConditionalFormattingCode.LastRow:
                a = "lastRow";
                break;
            case ConditionalFormattingCode.FirstColumn:
                a = "firstCol";
                break;
            case ConditionalFormattingCode.LastColumn:
                a = "lastCol";
                break;
            case ConditionalFormattingCode.EvenRowBanding:
                a = "band1Horz";
                break;
            case ConditionalFormattingCode.OddRowBanding:
                a = "band2Horz";
                break;
            case ConditionalFormattingCode.EvenColumnBanding:
                a = "band1Vert";
                break;
            case ConditionalFormattingCode.OddColumnBanding:
                a = "band2Vert";
                break;
            case ConditionalFormattingCode.FirstRowLastCell:
                a = "nwCell";
                break;
            case ConditionalFormattingCode.FirstRowFirstCell:
                a = "neCell";
                break;
            case ConditionalFormattingCode.LastRowLastCell:
                a = "seCell";
                break;
            case ConditionalFormattingCode.LastRowFirstCell:
                a = "swCell";
                break;
        }
        return a;
    }
    #endregion
}
