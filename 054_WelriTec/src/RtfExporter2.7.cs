/*
 * Builds RTF fragments for paragraph frames, list references, table borders and table rows, as one
 * part of RtfExporter2. Every control token comes from WelriTec.BookmarkStart.b with a fixed key
 * for each method, and this.separator comes before most tokens. WriteTable raises the shared
 * nestingDepth and passes each row to WriteRow. WriteRow writes row formats around
 * WriteCellContent calls into ColorBuffer(), and decides where to place them from that depth.
 * BuildListStyle resolves list data through NameCounts() and records override names in
 * BookmarkNames(), which later calls on this exporter read and extend.
 */
using System;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
    /// <summary>
    /// Returns a buffer of frame positioning text. A format that is not a frame gets a buffer
    /// holding only an empty string. Each token below uses key 0, and some tokens are followed by a
    /// decimal number.
    /// </summary>
    private ContentBuffer BuildFrameProperties(ParagraphFormat format)
    {
        int key = 0;
        ContentBuffer result = new ContentBuffer();

        if (!format.IsFrame)
        {
            result.AddText(string.Empty);
            return result;
        }

        // Horizontal and vertical positions each add at most one token. Values other than 0, 1 and
        // 2 add nothing.
        switch (format.FrameHorizontalPos)
        {
            case 0:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case 1:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case 2:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;
        }

        switch (format.FrameVerticalPos)
        {
            case 0:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case 1:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case 2:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;
        }

        short frameX = format.FrameX;

        // FrameX values of -16, -12, -8, -4 and 0 write a token with no number. Any other value
        // goes to the default branch, which appends FrameXEx rather than FrameX. For example, a
        // FrameX of 120 writes the token followed by FrameXEx's decimal text.
        switch (frameX)
        {
            case -16:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case -12:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case -8:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case -4:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case 0:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            default:
                short frameXEx = format.FrameXEx;

                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key) + frameXEx.ToString());
                break;
        }

        short frameY = format.FrameY;

        // Uses the same scheme as FrameX, with -20 as one more fixed value. Any other value writes
        // FrameYEx.
        switch (frameY)
        {
            case -20:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case -16:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case -12:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case -8:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case -4:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            case 0:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
                break;

            default:
                short frameYEx = format.FrameYEx;

                result.AddText(this.separator + WelriTec.BookmarkStart.b("", key) + frameYEx.ToString());
                break;
        }

        // Height is written only when it is nonzero and the rule is AtLeast or Exact. Any other
        // rule writes nothing, even for a nonzero height.
        if (format.FrameHeight != 0)
        {
            short frameHeight = format.FrameHeight;

            switch (format.FrameHeightRule)
            {
                case FrameHeightRule2.AtLeast:
                    result.AddText(this.separator + WelriTec.BookmarkStart.b("", key) + frameHeight.ToString());
                    break;

                case FrameHeightRule2.Exact:
                    result.AddText(this.separator + WelriTec.BookmarkStart.b("", key) + frameHeight.ToString());
                    break;
            }
        }

        // Width uses > 0, so a negative width is dropped. The two distances below use != 0, so
        // they can be written as negative numbers.
        if (format.FrameWidth > 0)
        {
            short frameWidth = format.FrameWidth;

            result.AddText(this.separator + WelriTec.BookmarkStart.b("", key) + frameWidth.ToString());
        }

        if (format.FrameAnchorLock)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
        }

        if (format.FrameHorizontalDistanceFromText != 0)
        {
            short horizontalDistance = format.FrameHorizontalDistanceFromText;

            result.AddText(this.separator + WelriTec.BookmarkStart.b("", key) + horizontalDistance.ToString());
        }

        if (format.FrameVerticalDistanceFromText != 0)
        {
            short verticalDistance = format.FrameVerticalDistanceFromText;

            result.AddText(this.separator + WelriTec.BookmarkStart.b("", key) + verticalDistance.ToString());
        }

        if (format.FrameWrapType == WrapType.Around)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", key));
        }

        return result;
    }

    /// <summary>
    /// Finds the list index and level for a paragraph, first from its own list format and then by
    /// walking its style's BaseStyle chain. Each value is taken from the first place that defines
    /// it. If no list is found, the builder comes back with nothing appended.
    /// </summary>
    private RtfBuilder BuildListStyle(Paragraph paragraph, ParagraphFormat format)
    {
        int key = 4;
        RtfBuilder result = new RtfBuilder();

        if (paragraph != null && paragraph.ListFormat.IsEmptyList)
        {
            return result;
        }

        // With no owner, the builder holds an empty string. The empty-list check above instead
        // returns a builder with nothing appended.
        if (format.OwnerBase == null)
        {
            result.AppendText(string.Empty);

            return result;
        }

        ParagraphStyle style = null;
        int listIndex = -1;
        int levelNumber = -1;

        // The style comes either from an owner that is itself a ParagraphStyle or from a
        // paragraph's StyleName looked up in the document's Styles. Any other owner type leaves
        // style null, so only the paragraph's own list data is used.
        if (format.OwnerBase is ParagraphStyle)
        {
            style = format.OwnerBase as ParagraphStyle;
        }
        else if (format.OwnerBase is Paragraph)
        {
            style = this.document.Styles.FindByName((format.OwnerBase as Paragraph).StyleName) as ParagraphStyle;
        }

        string overrideName = string.Empty;

        if (paragraph != null
            && paragraph.ListFormat.ListType != ListType.NoList
            && !string.IsNullOrEmpty(paragraph.ListFormat.CurrentListStyle.Name))
        {
            // The written index is the NameCounts() entry for the list style name plus one. For
            // example, an entry of 2 gives index 3.
            listIndex = this.NameCounts()[paragraph.ListFormat.CurrentListStyle.Name] + 1;
            overrideName = paragraph.ListFormat.LFOStyleName;

            // The paragraph's own level counts only when its list format has key 0. Otherwise the
            // style chain may supply the level.
            if (paragraph.ListFormat.HasKey(0))
            {
                levelNumber = paragraph.ListFormat.ListLevelNumber;
            }
        }

        // The checks against -1 mean the nearest definition wins: the paragraph first, then the
        // direct style, then its bases.
        while (style != null)
        {
            if (listIndex == -1
                && style.ListFormat.CurrentListStyle != null
                && !string.IsNullOrEmpty(style.ListFormat.CurrentListStyle.Name))
            {
                listIndex = this.NameCounts()[style.ListFormat.CurrentListStyle.Name] + 1;
                overrideName = style.ListFormat.LFOStyleName;
            }

            if (levelNumber == -1 && style.ListFormat.HasKey(0))
            {
                levelNumber = style.ListFormat.ListLevelNumber;
            }

            style = style.BaseStyle;
        }

        if (listIndex == -1)
        {
            return result;
        }

        result.AppendText(this.separator + WelriTec.BookmarkStart.b("", key));
        result.AppendInt(listIndex);

        // The first time a list index is seen, its override name is stored. Later calls only fill
        // an empty entry with a non-empty name, so a stored non-empty name is never replaced.
        if (this.BookmarkNames().ContainsKey(listIndex) == false)
        {
            this.BookmarkNames().Add(listIndex, overrideName);
        }
        else if (string.IsNullOrEmpty(this.BookmarkNames()[listIndex]) && !string.IsNullOrEmpty(overrideName))
        {
            this.BookmarkNames()[listIndex] = overrideName;
        }

        // A level of 9 or higher is left out, and only the list index is written.
        if (levelNumber != -1 && levelNumber < 9)
        {
            result.AppendText(this.separator + WelriTec.BookmarkStart.b("", key));
            result.AppendInt(levelNumber);
        }

        return result;
    }

    /// <summary>
    /// nestingDepth goes up before the rows and back down after them, so WriteRow can tell the
    /// outermost table (depth 1) from nested ones. ApplyStyle runs before any row is written.
    /// </summary>
    private void WriteTable(Table table)
    {
        this.nestingDepth++;

        table.ApplyStyle();

        for (int row = 0, count = table.Rows.Count; row < count; row++)
        {
            TableRow tableRow = table.Rows[row];

            this.WriteRow(tableRow);
        }

        this.nestingDepth--;
    }

    /// <summary>
    /// Returns an empty string for null borders. Otherwise it writes an opening token, the
    /// WriteBorders output for vnx() and vnz(), a token when vnu() is positive, and paddings when
    /// vny() is not default. It ends with exactly one alignment token. The builder is disposed by
    /// using once its text has been taken.
    /// </summary>
    private string BuildBorderStyle(CellBorders borders, Table table)
    {
        int key = 18;

        if (borders == null)
            return string.Empty;

        using (RtfBuilder builder = new RtfBuilder())
        {
            builder.AppendText(string.Concat(this.separator, WelriTec.BookmarkStart.b("", key)));

            Borders outerBorders = borders.vnx();
            builder.AppendText(this.WriteBorders(outerBorders));

            builder.AppendText(this.WriteBorders(borders.vnz()));

            if (borders.vnu() > 0f)
            {
                builder.AppendText(string.Concat(this.separator, WelriTec.BookmarkStart.b("", key)));
            }

            if (!borders.vny().IsDefault)
            {
                builder.AppendText(this.WritePaddings(borders.vny(), true));
            }

            // The alignment text is compared with four tokens in order, and the first match wins.
            // If none matches, the else branch writes a fallback token.
            string alignment = EnumTextMaps.FormatRowAlignment(borders.voa());

            if (alignment == WelriTec.BookmarkStart.b("", key))
            {
                builder.AppendText(string.Concat(this.separator, WelriTec.BookmarkStart.b("", key)));
            }
            else if (alignment == WelriTec.BookmarkStart.b("", key))
            {
                builder.AppendText(string.Concat(this.separator, WelriTec.BookmarkStart.b("", key)));
            }
            else if (alignment == WelriTec.BookmarkStart.b("", key))
            {
                builder.AppendText(string.Concat(this.separator, WelriTec.BookmarkStart.b("", key)));
            }
            else if (alignment == WelriTec.BookmarkStart.b("", key))
            {
                builder.AppendText(string.Concat(this.separator, WelriTec.BookmarkStart.b("", key)));
            }
            else
            {
                builder.AppendText(string.Concat(this.separator, WelriTec.BookmarkStart.b("", key)));
            }

            string style = builder.ToString();
            return style;
        }
    }

    private void WriteRow(TableRow row)
    {
        int key = 15;
        string rowFormat;

        rowFormat = this.BuildRowFormat(row.RowFormat);

        // At the outermost level, the row format is written both before and after the cells. A
        // nested row writes it only after its cells.
        if (this.nestingDepth == 1)
        {
            this.ColorBuffer().AddText(rowFormat);
        }

        int index = 0;

        for (int count = row.Cells.Count; index < count; index++)
        {
            TableCell cell = row.Cells[index];

            this.WriteCellContent(cell);
        }

        // For nested rows, the trailing format is wrapped between key-15 tokens and separators.
        if (this.nestingDepth != 1)
        {
            rowFormat = string.Concat(new string[]
            {
                WelriTec.BookmarkStart.b("", key),
                this.separator,
                WelriTec.BookmarkStart.b("", key),
                this.separator,
                WelriTec.BookmarkStart.b("", key),
                rowFormat,
                this.separator,
                WelriTec.BookmarkStart.b("", key)
            });
        }

        this.ColorBuffer().AddText(rowFormat);

        // When this row's table sits inside a cell of an outer TableRow, the outer row's format is
        // written next. The method then returns without the closing pair below.
        if ((row.OwnerTable != null) && (row.OwnerTable.Owner != null) && (row.OwnerTable.Owner.OwnerBase is TableRow))
        {
            TableRow parentRow = row.OwnerTable.Owner.OwnerBase as TableRow;

            this.ColorBuffer().AddText(this.BuildRowFormat(parentRow.RowFormat));

            return;
        }

        // Rows not nested in an outer row end with two tokens joined by the separator.
        this.ColorBuffer().AddText(WelriTec.BookmarkStart.b("", key) + this.separator + WelriTec.BookmarkStart.b("", key));
    }
}
