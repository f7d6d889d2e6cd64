using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    #region Method
    private void WriteStyle(Style style, Document document)
    {
        string name = style.Name;
        string baseName = string.Empty;
        string typeName = string.Empty;

        switch (style.TypeCode)
        {
            case WelriTec.Core.Biff_Records.WordStyleType.TableStyle:
                if (name == WelriTec.BookmarkStart.b("", 9)
                    || name == WelriTec.BookmarkStart.b("", 9)
                    || name == WelriTec.BookmarkStart.b("", 9)
                    || name == WelriTec.BookmarkStart.b("", 9))
                {
                    return;
                }
                typeName = WelriTec.BookmarkStart.b("", 9);
                break;

            case WelriTec.Core.Biff_Records.WordStyleType.ListStyle:
                typeName = WelriTec.BookmarkStart.b("", 9);
                break;

            default:
                if (style is TableStyle2)
                {
                    typeName = WelriTec.BookmarkStart.b("", 9);
                }
                else if (style is ParagraphStyle)
                {
                    typeName = WelriTec.BookmarkStart.b("", 9);
                }
                else
                {
                    typeName = WelriTec.BookmarkStart.b("", 9);
                }
                break;
        }

        this.writer.aext(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
        this.writer.aexr(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)], typeName);
        string styleId = style.StyleId;
        Dictionary<string, string> styleNameIds = document.StyleNameIds;

        if (styleNameIds.ContainsValue(name))
        {
            foreach (string key in styleNameIds.Keys)
            {
                if (styleNameIds[key] == name)
                {
                    this.writer.aexr(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)], key);
                    break;
                }
            }
        }
        else
        {
            if (styleId == WelriTec.BookmarkStart.b("", 9))
            {
                styleId = WelriTec.BookmarkStart.b("", 9);
            }
            this.writer.aexr(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)], styleId.Replace(WelriTec.BookmarkStart.b("", 9), string.Empty));
        }

        if (style.IsCustomStyle)
        {
            this.writer.aexr(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)], WelriTec.BookmarkStart.b("", 9));
        }
        else if (this.IsExportableStyle(style))
        {
            this.writer.aexr(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)], WelriTec.BookmarkStart.b("", 9));
        }

        this.writer.aexu(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
        this.writer.aexr(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)], name);
        this.writer.aexs();

        if (style.BaseStyle != null)
        {
            baseName = style.BaseStyle.Name;
            this.writer.aexu(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
            Dictionary<string, string> baseStyleNameIds = document.StyleNameIds;

            if (styleNameIds.ContainsValue(baseName))
            {
                foreach (string key in baseStyleNameIds.Keys)
                {
                    if (styleNameIds[key] == baseName)
                    {
                        this.writer.aexr(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)], key);
                        break;
                    }
                }
            }
            else
            {
                if (baseName == WelriTec.BookmarkStart.b("", 9))
                {
                    baseName = WelriTec.BookmarkStart.b("", 9);
                }
                this.writer.aexr(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)], baseName.Replace(WelriTec.BookmarkStart.b("", 9), string.Empty));
            }
            this.writer.aexs();
        }

        if (style.AutomaticallyUpdate)
        {
            this.writer.aexu(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
            this.writer.aexs();
        }

        if (!string.IsNullOrEmpty(style.LinkStyle))
        {
            this.writer.aexu(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
            this.writer.aexr(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)], style.LinkStyle.Replace(WelriTec.BookmarkStart.b("", 9), string.Empty));
            this.writer.aexs();
        }

        if (!string.IsNullOrEmpty(style.NextStyle))
        {
            string nextStyle = style.NextStyle.Replace(WelriTec.BookmarkStart.b("", 9), string.Empty);
            this.writer.aexu(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
            this.writer.aexr(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)], nextStyle);
            this.writer.aexs();
        }

        if (style.IsSemiHidden)
        {
            this.writer.aexu(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
            this.writer.aexs();
        }

        if (style.UnhideWhenUsed)
        {
            this.writer.aexu(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
            this.writer.aexs();
        }

        if (style.IsPrimaryStyle)
        {
            this.writer.aexu(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);
            this.writer.aexs();
        }

        if (style is ParagraphStyle)
        {
            ParagraphStyle paragraphStyle = style as ParagraphStyle;
            this.writer.aexu(WelriTec.BookmarkStart.b("", 9), this.namespaceMap[WelriTec.BookmarkStart.b("", 9)]);

            if (paragraphStyle.ListIndex >= 0)
            {
                this.WriteOptionalValues(paragraphStyle.ListIndex, paragraphStyle.ListLevel);
            }
            else if (paragraphStyle.ListFormat.CurrentListStyle != null || paragraphStyle.ListFormat.IsEmptyList)
            {
                int listId = 0;
                int levelNumber = -1;
                if (!paragraphStyle.ListFormat.IsEmptyList)
                {
                    listId = this.GetListIdentifier(paragraphStyle.ListFormat);
                    if (paragraphStyle.ListFormat.HasKey(0))
                    {
                        levelNumber = paragraphStyle.ListFormat.ListLevelNumber;
                    }
                }
                this.WriteOptionalValues(listId, levelNumber);
            }
            else if (paragraphStyle.ListFormat.ListLevelNumber > 0
                || (!paragraphStyle.ListFormat.IsDefault && paragraphStyle.ListFormat.HasKey(0)))
            {
                this.WriteOptionalValues(-1, paragraphStyle.ListFormat.ListLevelNumber);
            }

            this.WriteParagraphFormat(paragraphStyle.ParagraphFormat, null);
            this.writer.aexs();
            this.WriteCharacterProperties(style.CharacterFormat);
        }
        else if (style is TableStyle2)
        {
            this.WriteParagraphFormat(style as TableStyle2);
        }
        else
        {
            this.WriteCharacterProperties(style.CharacterFormat);
        }

        this.writer.aexs();
    }

    private void WriteParagraphFormat(TableStyle2 tableStyle)
    {
        if (!tableStyle.GetParagraphFormat().IsDefault)
        {
            this.writer.aexu(WelriTec.BookmarkStart.b("", 15), this.namespaceMap[WelriTec.BookmarkStart.b("", 15)]);

            if (tableStyle.GetListFormat().CurrentListStyle != null || tableStyle.GetListFormat().IsEmptyList)
            {
                int listId = 0;
                int levelNumber = -1;
                if (!tableStyle.GetListFormat().IsEmptyList)
                {
                    listId = this.GetListIdentifier(tableStyle.GetListFormat());
                    levelNumber = tableStyle.GetListFormat().ListLevelNumber;
                }
                this.WriteOptionalValues(listId, levelNumber);
            }
            else if (tableStyle.GetListFormat().ListLevelNumber > 0)
            {
                this.WriteOptionalValues(-1, tableStyle.GetListFormat().ListLevelNumber);
            }

            this.WriteParagraphFormat(tableStyle.GetParagraphFormat(), null);
            this.writer.aexs();
        }

        if (!(tableStyle.CharacterFormat.IsDefault))
        {
            this.WriteCharacterProperties(tableStyle.CharacterFormat);
        }

        if (!(tableStyle.GetTableFormat().IsDefault))
        {
            this.WriteTableProperties(tableStyle.GetTableFormat());
        }

        if (!(tableStyle.GetRowFormat().IsDefault))
        {
            this.WriteParagraphProperties(tableStyle.GetRowFormat());
        }

        if (!(tableStyle.GetCellFormat().IsDefault))
        {
            this.WriteRunProperties(tableStyle.GetCellFormat());
        }

        foreach (KeyValuePair<WelriTec.Documents.ConditionalFormattingCode, TableStyle2> pair in tableStyle.GetConditionalStyles())
        {
            this.WriteProperty(pair.Key, pair.Value);
        }
    }

    private void WriteProperty(WelriTec.Documents.ConditionalFormattingCode kind, TableStyle2 rule)
    {
        this.writer.aext(WelriTec.BookmarkStart.b("", 16), WelriTec.BookmarkStart.b("", 16), this.namespaceMap[WelriTec.BookmarkStart.b("", 16)]);
        this.writer.aexr(WelriTec.BookmarkStart.b("", 16), this.namespaceMap[WelriTec.BookmarkStart.b("", 16)], this.GetPropertyName(kind));

        if (!(rule.GetParagraphFormat().IsDefault))
        {
            this.writer.aexu(WelriTec.BookmarkStart.b("", 16), this.namespaceMap[WelriTec.BookmarkStart.b("", 16)]);
            this.WriteParagraphFormat(rule.GetParagraphFormat(), null);
            this.writer.aexs();
        }

        if (!(rule.CharacterFormat.IsDefault))
        {
            this.WriteCharacterProperties(rule.CharacterFormat);
        }

        if (!(rule.GetTableFormat().IsDefault))
        {
            this.WriteTableProperties(rule.GetTableFormat());
        }

        if (!(rule.GetRowFormat().IsDefault))
        {
            this.WriteParagraphProperties(rule.GetRowFormat());
        }

        if (!(rule.GetCellFormat().IsDefault))
        {
            this.WriteRunProperties(rule.GetCellFormat());
        }

        this.writer.aexs();
    }

    private string GetPropertyName(WelriTec.Documents.ConditionalFormattingCode kind)
    {
        string name;
        switch (kind)
        {
            case WelriTec.Documents.ConditionalFormattingCode.FirstRow:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.LastRow:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.FirstColumn:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.LastColumn:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.OddColumnBanding:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.EvenColumnBanding:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.OddRowBanding:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.EvenRowBanding:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.FirstRowLastCell:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.FirstRowFirstCell:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.LastRowLastCell:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            case WelriTec.Documents.ConditionalFormattingCode.LastRowFirstCell:
                name = WelriTec.BookmarkStart.b("", 6);
                break;

            default:
                name = "";
                break;
        }
        return name;
    }

#if WELRITEC_DOCXPACKAGEWRITER_45_2_CELLSTYLE_COPY // repeat of the built .47.3 WriteRunProperties (the table style cell format writer, same steps), which the calls above use
    private void WriteListStyle(CellFormatSettings settings)
    {
        this.writer.aexu(WelriTec.BookmarkStart.b("", 5), this.namespaceMap[WelriTec.BookmarkStart.b("", 5)]);

        if (!settings.Borders().IsDefault && settings.HasValue(1))
        {
            this.writer.aexu(WelriTec.BookmarkStart.b("", 5), this.namespaceMap[WelriTec.BookmarkStart.b("", 5)]);
            this.WriteBorders(settings.Borders(), 8);
            this.writer.aexs();
        }

        this.WriteBorderProperties(settings);

        if (!settings.IsNoWrap())
        {
            this.writer.aexu(WelriTec.BookmarkStart.b("", 5), this.namespaceMap[WelriTec.BookmarkStart.b("", 5)]);
            this.writer.aexs();
        }

        if (!settings.Paddings().IsDefault && settings.HasValue(2))
        {
            this.writer.aexu(WelriTec.BookmarkStart.b("", 5), this.namespaceMap[WelriTec.BookmarkStart.b("", 5)]);
            this.WritePaddings(settings.Paddings());
            this.writer.aexs();
        }

        this.WriteVerticalAlignment(settings.VerticalAlignment());
        this.writer.aexs();
    }
#endif
    #endregion
}
