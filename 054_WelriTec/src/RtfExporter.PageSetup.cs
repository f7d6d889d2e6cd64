/*
 * Builds the RTF control-word text for a section's page setup and for several paragraph and
 * character properties: page size and margins, page numbering, columns, underline, tab stops, and
 * paragraph and page borders. WritePageSetup is the main path here: it fills a fresh RtfBuffer
 * with its own words, then adds the page borders from WriteBorders2 and the columns from
 * WriteColumns, in that order. Every method starts a new buffer or writer, and each word begins
 * with the shared controlPrefix field. Lengths are multiplied by 20 before they are written, so a
 * value of 36 becomes 720.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Builds the control words for the page setup of a section.
    /// </summary>
    /// <param name="pageSetup">page setup to export</param>
    /// <returns>page setup control words</returns>
    private RtfBuffer WritePageSetup(PageSetup pageSetup)
    {
        // Header and footer distances are written only when positive; a zero or negative distance
        // adds nothing. AppendFloat writes the scaled value without rounding.
        RtfBuffer buffer = new RtfBuffer();
        if (pageSetup.HeaderDistance > 0f)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
            buffer.AppendFloat(pageSetup.HeaderDistance * 20f);
        }
        if (pageSetup.FooterDistance > 0f)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
            buffer.AppendFloat(pageSetup.FooterDistance * 20f);
        }

        // At most one vertical alignment word is written, and a value not listed in the switch
        // adds nothing.
        switch (pageSetup.VerticalAlignment)
        {
            case PageAlignment.Top:
                buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
                break;
            case PageAlignment.Middle:
                buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
                break;
            case PageAlignment.Justified:
                buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
                break;
            case PageAlignment.Bottom:
                buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
                break;
        }

        // Only the two listed spacing modes produce output; any other value is skipped.
        switch (pageSetup.CharacterSpacingControl)
        {
            case WelriTec.CharacterSpacing.doNotCompress:
                buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
                break;
            case WelriTec.CharacterSpacing.compressPunctuation:
                buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
                break;
        }

        if (pageSetup.DifferentFirstPageHeaderFooter)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
        }
        if (pageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
        }

        // Width and height are each written only when they differ from 612 and 792. The comparison
        // is exact, so 612.0001 is written and becomes Math.Round(12240.002) = 12240.
        SizeF pageSize = pageSetup.PageSize;
        if (pageSize.Width != 612f)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
            buffer.AppendInt((int)Math.Round(pageSetup.PageSize.Width * 20f));
        }
        pageSize = pageSetup.PageSize;
        if (pageSize.Height != 792f)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
            buffer.AppendInt((int)Math.Round(pageSetup.PageSize.Height * 20f));
        }

        // Each margin is written only when it differs from its fixed value (90 for left and right,
        // 72 for top and bottom). For example, a left margin of 100.4 gives Math.Round(2008.0) =
        // 2008.
        if (pageSetup.Margins.Left != 90f)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
            buffer.AppendInt((int)Math.Round(pageSetup.Margins.Left * 20f));
        }
        if (pageSetup.Margins.Right != 90f)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
            buffer.AppendInt((int)Math.Round(pageSetup.Margins.Right * 20f));
        }
        if (pageSetup.Margins.Top != 72f)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
            buffer.AppendInt((int)Math.Round(pageSetup.Margins.Top * 20f));
        }
        if (pageSetup.Margins.Bottom != 72f)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
            buffer.AppendInt((int)Math.Round(pageSetup.Margins.Bottom * 20f));
        }

        // Unlike the margins, the gutter and the default tab width are always written, even when
        // zero.
        buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
        buffer.AppendInt((int)Math.Round(pageSetup.Margins.Gutter * 20f));
        buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
        buffer.AppendInt((int)Math.Round(pageSetup.DefaultTabWidth * 20f));

        if (pageSetup.GutterAtTop)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
        }

        // This word is written on every call. The starting number and the number format follow
        // only when numbering restarts, so without a restart PageStartingNumber and
        // PageNumberStyle are ignored.
        buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
        if (pageSetup.RestartPageNumbering)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
            buffer.AppendInt(pageSetup.PageStartingNumber);
            buffer.AppendText(PageNumberFormat(pageSetup.PageNumberStyle));
        }

        // Line pitch is always written, scaled but not rounded. The extra word that follows
        // appears only for GridPitchType.LinesOnly.
        buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
        buffer.AppendFloat(pageSetup.LinePitch * 20f);
        if (pageSetup.PitchType == GridPitchType.LinesOnly)
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 14));
        }

        // Page borders come before the columns. OwnerBase must be a Section: if the cast gives
        // null, reading Columns throws.
        buffer.AppendAll(WriteBorders2(pageSetup.Borders));
        buffer.Append(WriteColumns((pageSetup.OwnerBase as Section).Columns));
        return buffer;
    }

    /// <summary>
    /// Gets the control word for a page number style.
    /// </summary>
    /// <param name="style">page number style</param>
    /// <returns>page number format control word</returns>
    private string PageNumberFormat(PageNumberStyle style)
    {
        // Every branch returns controlPrefix joined to a looked-up word. Any style not listed,
        // including plain numbers, uses the default branch, so each call returns a non-empty
        // string.
        switch (style)
        {
            case PageNumberStyle.RomanUpper:
                return controlPrefix + BookmarkStart.b("", 4);
            case PageNumberStyle.RomanLower:
                return controlPrefix + BookmarkStart.b("", 4);
            case PageNumberStyle.LetterUpper:
                return controlPrefix + BookmarkStart.b("", 4);
            case PageNumberStyle.LetterLower:
                return controlPrefix + BookmarkStart.b("", 4);
            default:
                return controlPrefix + BookmarkStart.b("", 4);
        }
    }

    /// <summary>
    /// Builds the control words for the columns of a section.
    /// </summary>
    /// <param name="columns">column collection</param>
    /// <returns>columns control words</returns>
    private BufferedTextWriter WriteColumns(ColumnCollection columns)
    {
        // Reads the page setup from the columns' own owning section, not from a caller's
        // PageSetup. The first word carries the column count.
        BufferedTextWriter writer = new BufferedTextWriter();
        if (columns.Count > 0)
        {
            PageSetup pageSetup = columns.OwnerSection.PageSetup;
            writer.Append(controlPrefix + BookmarkStart.b("", 12));
            writer.Append(columns.Count);
            // Three cases follow. With equal widths and more than one column, only the first
            // column's spacing is written. With a single column, only the count is written.
            // Otherwise every column gets its 1-based index, then its width, then its spacing, so
            // three columns give nine words, each followed by a number.
            if (pageSetup.EqualColumnWidth || columns.Count == 1)
            {
                if (pageSetup.EqualColumnWidth && columns.Count > 1)
                {
                    writer.Append(controlPrefix + BookmarkStart.b("", 12));
                    writer.Append(columns[0].Space * 20f);
                }
            }
            else
            {
                int count = columns.Count;
                for (int i = 0; i < count; i++)
                {
                    Column column = columns[i];
                    writer.Append(controlPrefix + BookmarkStart.b("", 12));
                    writer.Append(i + 1);
                    writer.Append(controlPrefix + BookmarkStart.b("", 12));
                    writer.Append(column.Width * 20f);
                    writer.Append(controlPrefix + BookmarkStart.b("", 12));
                    writer.Append(column.Space * 20f);
                }
            }
            // The separator-line word comes after all the column data, and only when columns
            // exist.
            if (pageSetup.ColumnsLineBetween)
            {
                writer.Append(controlPrefix + BookmarkStart.b("", 12));
            }
            return writer;
        }
        // With no columns, the result is a writer holding only an empty string, so the caller
        // appends nothing.
        return writer.Append(string.Empty);
    }

    /// <summary>
    /// Writes the control word for an underline style.
    /// </summary>
    /// <param name="style">underline style</param>
    /// <param name="writer">target writer</param>
    private void WriteUnderline(UnderlineStyle style, BufferedTextWriter writer)
    {
        // Appends at most one word to the caller's writer. DotDash and DotDotDash fall through to
        // a plain return and write nothing, as does any style not listed.
        switch (style)
        {
            case UnderlineStyle.None:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
            case UnderlineStyle.Single:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
            case UnderlineStyle.Words:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
            case UnderlineStyle.Double:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
            case UnderlineStyle.Dotted:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
            case UnderlineStyle.Thick:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
            case UnderlineStyle.Dash:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
            case UnderlineStyle.DotDash:
            case UnderlineStyle.DotDotDash:
                return;
            case UnderlineStyle.Wavy:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
            case UnderlineStyle.WavyHeavy:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
            case UnderlineStyle.DashLong:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
            case UnderlineStyle.WavyDouble:
                writer.Append(controlPrefix + BookmarkStart.b("", 11));
                return;
        }
    }

    /// <summary>
    /// Builds the control words for a tab stop collection.
    /// </summary>
    /// <param name="tabs">tab stop collection</param>
    /// <returns>tab stop control words</returns>
    private BufferedTextWriter WriteTabs(TabCollection tabs)
    {
        // An empty collection returns an empty writer. Otherwise each tab adds, in order, its
        // justification word, its leader word and its position.
        BufferedTextWriter writer = new BufferedTextWriter();
        if (tabs.Count <= 0)
        {
            return writer;
        }

        int count = tabs.Count;
        for (int i = 0; i < count; i++)
        {
            Tab tab = tabs[i];
            // Only centered, right and decimal tabs get a justification word; any other value
            // writes none, and only the position marks that tab.
            switch (tab.Justification)
            {
                case TabJustification.Centered:
                    writer.Append(controlPrefix + BookmarkStart.b("", 19));
                    break;
                case TabJustification.Right:
                    writer.Append(controlPrefix + BookmarkStart.b("", 19));
                    break;
                case TabJustification.Decimal:
                    writer.Append(controlPrefix + BookmarkStart.b("", 19));
                    break;
            }

            // The outer check skips NoLeader. Inside, a leader value that is not listed also
            // writes nothing.
            if (tab.TabLeader != TabLeader.NoLeader)
            {
                switch (tab.TabLeader)
                {
                    case TabLeader.Dotted:
                        writer.Append(controlPrefix + BookmarkStart.b("", 19));
                        break;
                    case TabLeader.Hyphenated:
                        writer.Append(controlPrefix + BookmarkStart.b("", 19));
                        break;
                    case TabLeader.Single:
                        writer.Append(controlPrefix + BookmarkStart.b("", 19));
                        break;
                    case TabLeader.Heavy:
                        writer.Append(controlPrefix + BookmarkStart.b("", 19));
                        break;
                }
            }

            // The position is always written last for each tab, scaled by 20 without rounding, so
            // 72.5 becomes 1450.
            writer.Append(controlPrefix + BookmarkStart.b("", 19));
            writer.Append(tab.Position * 20f);
        }
        return writer;
    }

    /// <summary>
    /// Builds the control words for the borders of a paragraph, including those inherited from its style.
    /// </summary>
    /// <param name="format">paragraph format</param>
    /// <returns>paragraph border control words</returns>
    private RtfBuffer WriteParagraphBorders(ParagraphFormat format)
    {
        // ApplyBase is called on the clone, not on format.Borders. When the format belongs to a
        // Paragraph, the borders of its paragraph style are passed in before any side is checked.
        RtfBuffer buffer = new RtfBuffer();
        Borders borders = (Borders)format.Borders.Clone();
        if (format.OwnerBase != null && format.OwnerBase is Paragraph)
        {
            borders.ApplyBase((format.OwnerBase as Paragraph).ParaStyle.ParagraphFormat.Borders);
        }
        // Each side is written only when the merged borders report its key. The order is top,
        // left, bottom, right, and each side's word is followed by the BuildBorderCss output for
        // that border.
        if (borders.HasKey(2))
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 1));
            buffer.Append(BuildBorderCss(borders.Top, false));
        }
        if (borders.HasKey(1))
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 1));
            buffer.Append(BuildBorderCss(borders.Left, false));
        }
        if (borders.HasKey(3))
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 1));
            buffer.Append(BuildBorderCss(borders.Bottom, false));
        }
        if (borders.HasKey(4))
        {
            buffer.AppendText(controlPrefix + BookmarkStart.b("", 1));
            buffer.Append(BuildBorderCss(borders.Right, false));
        }
        return buffer;
    }

    /// <summary>
    /// Builds the control words for page borders.
    /// </summary>
    /// <param name="borders">page borders</param>
    /// <returns>page border control words</returns>
    private RtfBuffer WriteBorders2(Borders borders)
    {
        // When NoBorder is set, the buffer holds only an empty string and nothing else is written.
        RtfBuffer buffer = new RtfBuffer();
        if (borders.NoBorder)
        {
            buffer.AppendText(string.Empty);
            return buffer;
        }
        // Two words precede the sides. All four sides are then written unconditionally, in the
        // order top, bottom, left, right, which differs from the paragraph border order.
        buffer.AppendText(controlPrefix + BookmarkStart.b("", 1));
        buffer.AppendText(controlPrefix + BookmarkStart.b("", 1));
        buffer.Append(BuildBorderCss(borders.Top, false));
        buffer.AppendText(controlPrefix + BookmarkStart.b("", 1));
        buffer.Append(BuildBorderCss(borders.Bottom, false));
        buffer.AppendText(controlPrefix + BookmarkStart.b("", 1));
        buffer.Append(BuildBorderCss(borders.Left, false));
        buffer.AppendText(controlPrefix + BookmarkStart.b("", 1));
        buffer.Append(BuildBorderCss(borders.Right, false));
        return buffer;
    }
}
