/*
 * Turns document styles, borders, frame settings, list membership and tables into markup text for
 * the converter. WriteStyle appends to the shared DocumentBuilder() output and records each
 * written style name in Replacements(), so a style is written once; Aliases() supplies the names
 * appended for a style, its base style and its linked style. The Format* helpers build and return
 * strings instead of writing them, leaving placement to the caller. Tables go through WriteTable,
 * which raises nestingDepth while WriteRow appends each row's markup to HeaderBuilder() and hands
 * the cells to WriteCellItems. List formatting also records one style name per list level in
 * ImageIds().
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocToWpfConverter : DocumentWriterBase
{
    #region private methods
    /// <summary>
    /// Writes one style's entry to DocumentBuilder() in a fixed order: an optional alias part,
    /// paragraph formatting for type 0, character formatting for every style, then the base and
    /// linked style aliases and the converted name. The name is recorded in Replacements() only at
    /// the end, so the early return at 17 makes a repeated call for the same name write nothing.
    /// </summary>
    private void WriteStyle(Style style)
    {
        const int stringKey = 0;
        string strStyle = null, strClass = null, styleName = null;

        // The leading fragment pair is appended only while the documentBuilder field is still
        // null.
        if (documentBuilder == null)
            DocumentBuilder().Append(BookmarkStart.b("", stringKey) + Separator + BookmarkStart.b("", stringKey));
        if (Replacements().ContainsKey(style.Name))
            return;

        // strStyle stays empty unless the style's name has an alias, and that value, empty or not,
        // is what Replacements() records for the name at 80.
        strStyle = string.Empty;
        if (style.StyleType == 0)
        {
            if (Aliases().ContainsKey(style.Name))
                strStyle = Separator + BookmarkStart.b("", stringKey) + Aliases()[style.Name];
        }
        else if (style.StyleType == StyleType.CharacterStyle)
        {
            if (Aliases().ContainsKey(style.Name))
                strStyle = Separator + BookmarkStart.b("", stringKey) + Aliases()[style.Name];
        }

        DocumentBuilder().Append(BookmarkStart.b("", stringKey));
        DocumentBuilder().Append(strStyle);

        // Type 0 is handled as a paragraph style: its ParagraphFormat is rendered with a null
        // paragraph before the character formatting that all style types get.
        if (style.StyleType == 0)
        {
            ParagraphStyle pStyle = style as ParagraphStyle;
            DocumentBuilder().Append(BuildParagraphStyle(pStyle.ParagraphFormat, null));
        }
        if (style.StyleType == StyleType.CharacterStyle)
            DocumentBuilder().Append(Separator + BookmarkStart.b("", stringKey));

        DocumentBuilder().Append(BuildCharacterStyle(style.CharacterFormat));

        // A base style contributes only when it has a non-empty name that Aliases() knows; a base
        // without an alias is left out rather than written under its raw name.
        if (style.BaseStyle != null && !string.IsNullOrEmpty(style.BaseStyle.Name) && Aliases().ContainsKey(style.BaseStyle.Name))
        {
            strClass = Aliases()[style.BaseStyle.Name];
            DocumentBuilder().Append(Separator + BookmarkStart.b("", stringKey) + strClass);
        }

        if (!string.IsNullOrEmpty(style.LinkStyle) && Aliases().ContainsKey(style.LinkStyle))
        {
            string linkClass = Aliases()[style.LinkStyle];
            DocumentBuilder().Append(Separator + BookmarkStart.b("", stringKey) + linkClass);
        }

        DocumentBuilder().Append(Separator + BookmarkStart.b("", stringKey));
        styleName = ConvertNonEmpty(style.Name);
        // hasHeaders acts once: only the first style written while it is set gets the longer
        // prefix, and clearing it sends later styles to the short form at 76.
        if (hasHeaders)
        {
            TextBuilder builder = DocumentBuilder();
            builder.Append(string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                Separator,
                BookmarkStart.b("", stringKey),
                Separator,
                BookmarkStart.b("", stringKey),
                styleName,
                BookmarkStart.b("", stringKey)
            }));
            hasHeaders = false;
        }
        else
        {
            DocumentBuilder().Append(BookmarkStart.b("", stringKey) + styleName);
        }

        DocumentBuilder().Append(BookmarkStart.b("", stringKey));
        // Recording the name last marks the style as written only after all of its parts have been
        // appended.
        Replacements().Add(style.Name, strStyle);
    }

    /// <summary>
    /// Serializes the style.
    /// </summary>
    /// <param name="styleName">Name of the style.</param>
    private void WriteNamedStyle(string styleName)
    {
        Style lstStyle = document.Styles.FindByName(styleName);
        // A name with no matching style is ignored and nothing is written.
        if (lstStyle == null)
            return;
        WriteStyle(lstStyle);
    }

    private string FormatBorder(Border border)
    {
        const int stringKey = 12;
        // A border whose BorderType is 0 is skipped only when HasNoneStyle is false; with
        // HasNoneStyle set it is still written.
        if (border == null || (border.BorderType == 0 && !border.HasNoneStyle))
            return String.Empty;

        TextBuilder borderWriter = new TextBuilder();
        borderWriter.Append(Separator + BookmarkStart.b("", stringKey));
        borderWriter.Append(WriteBorder(border, false));
        return borderWriter.ToString();
    }

    private string FormatParagraphFormat(ParagraphFormat format)
    {
        const int stringKey = 1;
        // Non-frame paragraphs contribute nothing, so every fragment below applies only to framed
        // paragraphs.
        if (!format.IsFrame)
            return string.Empty;

        TextBuilder frameWriter = new TextBuilder();

        // Positions 0, 1 and 2 each add a fragment; any other value adds nothing for that axis.
        switch (format.FrameHorizontalPos)
        {
            case 0:
                frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
                break;
            case 1:
                frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
                break;
            case 2:
                frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
                break;
        }

        switch (format.FrameVerticalPos)
        {
            case 0:
                frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
                break;
            case 1:
                frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
                break;
            case 2:
                frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
                break;
        }

        // The listed offsets map to a fixed fragment with no number, and any other value has its
        // number appended; for example, FrameX 1440 yields the fragment followed by "1440".
        if (format.FrameX == -16)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else if (format.FrameX == -12)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else if (format.FrameX == -8)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else if (format.FrameX == -4)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else if (format.FrameX == 0)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey) + format.FrameX.ToString());

        if (format.FrameY == -20)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else if (format.FrameY == -16)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else if (format.FrameY == -12)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else if (format.FrameY == -8)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else if (format.FrameY == -4)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else if (format.FrameY == 0)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));
        else
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey) + format.FrameY.ToString());

        // A zero height writes nothing. A non-zero height is written only under the Exact or
        // AtLeast rule, and any other rule drops it.
        if (format.FrameHeight != 0)
        {
            if (format.FrameHeightRule == WelriTec.FrameSizeRule.Exact)
            {
                frameWriter.Append(Separator + BookmarkStart.b("", stringKey) + format.FrameHeight.ToString());
            }
            else if (format.FrameHeightRule == WelriTec.FrameSizeRule.AtLeast)
            {
                frameWriter.Append(Separator + BookmarkStart.b("", stringKey) + format.FrameHeight.ToString());
            }
        }

        // Width must be strictly positive, while the two distances below are written for any
        // non-zero value, negative ones included.
        if (format.FrameWidth > 0)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey) + format.FrameWidth.ToString());

        if (format.FrameAnchorLock)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));

        if (format.FrameHorizontalDistanceFromText != 0)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey) + format.FrameHorizontalDistanceFromText.ToString());

        if (format.FrameVerticalDistanceFromText != 0)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey) + format.FrameVerticalDistanceFromText.ToString());

        // Only the Around wrap type is written; other wrap types add nothing.
        if (format.FrameWrapType == WelriTec.FrameTextWrap.Around)
            frameWriter.Append(Separator + BookmarkStart.b("", stringKey));

        return frameWriter.ToString();
    }

    /// <summary>
    /// Returns the list part of a paragraph's markup. The list comes from the paragraph itself when
    /// it is in a list, and otherwise from the style that owns the format or is named by the owning
    /// paragraph. paragraph may be null when a style is being formatted; then only the level is
    /// written, not the level number.
    /// </summary>
    private string FormatListParagraph(Paragraph paragraph, ParagraphFormat paragraphFormat)
    {
        const int stringKey = 19;
        ParagraphStyle lstStyle;
        string strValue;
        int listLevel;

        var styleBookMarkStart = new TextBuilder();

        if (paragraphFormat.OwnerBase == null)
            return string.Empty;

        lstStyle = null;
        // -1 marks that no list was found. Real levels start at 1 because the StyleIndex()
        // position is offset by one, so index 0 gives level 1.
        listLevel = -1;
        if (paragraphFormat.OwnerBase is ParagraphStyle)
            lstStyle = paragraphFormat.OwnerBase as ParagraphStyle;
        else if (paragraphFormat.OwnerBase is Paragraph)
            lstStyle = document.Styles.FindByName((paragraphFormat.OwnerBase as Paragraph).StyleName) as ParagraphStyle;

        strValue = string.Empty;
        // The paragraph's own list takes precedence over the style's list.
        if (paragraph != null && paragraph.ListFormat.ListType != ListType.NoList
            && !string.IsNullOrEmpty(paragraph.ListFormat.CurrentListStyle.Name))
        {
            listLevel = StyleIndex()[paragraph.ListFormat.CurrentListStyle.Name] + 1;
            strValue = paragraph.ListFormat.LFOStyleName;
        }
        else if (lstStyle != null && lstStyle.ListFormat != null)
        {
            if (lstStyle.ListFormat.CurrentListStyle != null && !string.IsNullOrEmpty(lstStyle.ListFormat.CurrentListStyle.Name))
            {
                listLevel = StyleIndex()[lstStyle.ListFormat.CurrentListStyle.Name] + 1;
                strValue = lstStyle.ListFormat.LFOStyleName;
            }
        }

        // With no list found, the builder is still empty, so this returns an empty string.
        if (listLevel == -1)
            return styleBookMarkStart.ToString();

        styleBookMarkStart.Append(Separator + BookmarkStart.b("", stringKey));
        styleBookMarkStart.Append(listLevel);
        // ImageIds() keeps one name per level, and the first non-empty name wins. For example,
        // level 2 first seen with "" and later with "A" becomes "A", and a still later "B" leaves
        // it as "A".
        if (!ImageIds().ContainsKey(listLevel))
        {
            ImageIds().Add(listLevel, strValue);
        }
        else if (string.IsNullOrEmpty(ImageIds()[listLevel]) && !string.IsNullOrEmpty(strValue))
        {
            ImageIds()[listLevel] = strValue;
        }

        // The level number within the list is added only when an actual paragraph is given.
        if (paragraph != null)
        {
            styleBookMarkStart.Append(Separator + BookmarkStart.b("", stringKey));
            styleBookMarkStart.Append(paragraph.ListFormat.ListLevelNumber);
        }
        return styleBookMarkStart.ToString();
    }

    /// <summary>
    /// nestingDepth counts the active WriteTable calls, so WriteRow sees 1 for an outermost table
    /// and a higher value while another table is still being written. Each increment is matched by
    /// the decrement after the rows.
    /// </summary>
    private void WriteTable(WelriTec.Table table)
    {
        nestingDepth++;
        for (int row = 0; row < table.Rows.Count; row++)
        {
            WriteRow(table.Rows[row]);
        }
        nestingDepth--;
    }

    private void WriteRow(WelriTec.TableRow tableRow)
    {
        const int stringKey = 18;
        // Built once and reused: at depth 1 the same markup is appended both before and after the
        // cells.
        string strStyle = BuildRowMarkup(tableRow.RowFormat);

        if (nestingDepth == 1)
            HeaderBuilder().Append(strStyle.ToString());

        for (int cellIndex = 0; cellIndex < tableRow.Cells.Count; cellIndex++)
        {
            WelriTec.TableCell cell = tableRow.Cells[cellIndex];
            WriteCellItems(cell);
        }

        // Inner rows get nothing before their cells; their markup is wrapped in extra fragments
        // and appended only after the cells.
        if (nestingDepth != 1)
        {
            strStyle = string.Concat(new string[]
            {
                BookmarkStart.b("", stringKey),
                Separator,
                BookmarkStart.b("", stringKey),
                Separator,
                BookmarkStart.b("", stringKey),
                strStyle,
                Separator,
                BookmarkStart.b("", stringKey)
            });
        }

        HeaderBuilder().Append(strStyle.ToString());

        // When the owner of the table's owner is a TableRow, the enclosing row's markup is
        // appended again after this row and the closing fragment at 306 is skipped. Otherwise the
        // row ends with that closing fragment.
        if (tableRow.OwnerTable != null && tableRow.OwnerTable.Owner != null)
        {
            if (tableRow.OwnerTable.Owner.OwnerBase is WelriTec.TableRow)
            {
                WelriTec.TableRow wTableRow = tableRow.OwnerTable.Owner.OwnerBase as WelriTec.TableRow;
                HeaderBuilder().Append(BuildRowMarkup(wTableRow.RowFormat));
                return;
            }
        }
        HeaderBuilder().Append(BookmarkStart.b("", stringKey) + Separator + BookmarkStart.b("", stringKey));
    }
    #endregion
}
