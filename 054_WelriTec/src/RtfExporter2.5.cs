internal partial class RtfExporter2 : RtfWriterBase, System.IDisposable
{
    /// <summary>
    /// Builds the page-setup fragment for a section in a fixed order: header and footer distances,
    /// vertical alignment, character spacing, header/footer flags, page size, margins, gutter, tab
    /// width, numbering, line pitch, then borders and columns. Most size values are written only
    /// when they differ from a built-in value, so changing the order or a comparison value changes
    /// the output.
    /// </summary>
    private RtfExporter2.ContentBuffer WritePageSetup(WelriTec.PageSetup pageSetup)
    {
        RtfExporter2.ContentBuffer result = new RtfExporter2.ContentBuffer();
        // Distances of zero or less write nothing. AddFloat gets the scaled value unrounded, so
        // 36.5 becomes 730.
        if (pageSetup.HeaderDistance > 0f)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
            result.AddFloat(pageSetup.HeaderDistance * 20f);
        }
        if (pageSetup.FooterDistance > 0f)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
            result.AddFloat(pageSetup.FooterDistance * 20f);
        }
        // Each of the four listed alignments appends its own token; any other enum value appends
        // nothing.
        WelriTec.Documents.PageAlignment verticalAlignment = pageSetup.VerticalAlignment;
        switch (verticalAlignment)
        {
            case WelriTec.Documents.PageAlignment.Top:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
                break;

            case WelriTec.Documents.PageAlignment.Middle:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
                break;

            case WelriTec.Documents.PageAlignment.Justified:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
                break;

            case WelriTec.Documents.PageAlignment.Bottom:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
                break;
        }
        // Only the two listed spacing modes produce output; any other value is skipped.
        WelriTec.CharacterSpacing characterSpacingControl = pageSetup.CharacterSpacingControl;
        switch (characterSpacingControl)
        {
            case WelriTec.CharacterSpacing.doNotCompress:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
                break;

            case WelriTec.CharacterSpacing.compressPunctuation:
                result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
                break;
        }
        // The two header/footer flags are independent, so both, one or neither token may appear.
        if (pageSetup.DifferentFirstPageHeaderFooter)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
        }
        if (pageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
        }
        // Width is compared with 612 exactly as a float, so 612.0001 is still written. Width 595.3
        // gives 595.3 × 20 = 11906, and Math.Round turns that into an int; exact .5 midpoints
        // round to even.
        System.Drawing.SizeF size = pageSetup.PageSize;
        if (size.Width != 612f)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
            result.AddInt((int) System.Math.Round((double) (size.Width * 20f)));
        }
        System.Drawing.SizeF pageSize = pageSetup.PageSize;
        if (pageSize.Height != 792f)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
            result.AddInt((int) System.Math.Round((double) (pageSize.Height * 20f)));
        }
        // Each margin is written only when it differs from its own default: 90 for left and right,
        // 72 for top and bottom. A left margin of 54 writes 1080.
        if (pageSetup.Margins.Left != 90f)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
            result.AddInt((int) System.Math.Round((double) (pageSetup.Margins.Left * 20f)));
        }
        if (pageSetup.Margins.Right != 90f)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
            result.AddInt((int) System.Math.Round((double) (pageSetup.Margins.Right * 20f)));
        }
        if (pageSetup.Margins.Top != 72f)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
            result.AddInt((int) System.Math.Round((double) (pageSetup.Margins.Top * 20f)));
        }
        if (pageSetup.Margins.Bottom != 72f)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
            result.AddInt((int) System.Math.Round((double) (pageSetup.Margins.Bottom * 20f)));
        }
        // Gutter and default tab width are written unconditionally, even when zero. They are
        // rounded the same way as the margins.
        result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
        result.AddInt((int) System.Math.Round((double) (pageSetup.Margins.Gutter * 20f)));
        result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
        result.AddInt((int) System.Math.Round((double) (pageSetup.DefaultTabWidth * 20f)));
        if (pageSetup.GutterAtTop)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
        }
        // This token is appended on every call, whether or not GutterAtTop added one.
        result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
        // When numbering restarts, two tokens and the starting number are followed by the style
        // token from FormatPageNumberStyle. When it does not restart, the starting number and
        // style are not written at all.
        if (pageSetup.RestartPageNumbering)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
            result.AddInt(pageSetup.PageStartingNumber);
            result.AddText(this.FormatPageNumberStyle(pageSetup.PageNumberStyle));
        }
        // Line pitch is always written, unrounded; a pitch of 15.6 gives 312.
        result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
        result.AddFloat(pageSetup.LinePitch * 20f);
        if (pageSetup.PitchType == WelriTec.Documents.GridPitchType.LinesOnly)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 8));
        }
        // The section must own this page setup. The cast with as yields null for any other owner,
        // and reading Columns then throws NullReferenceException.
        result.AddRange(this.WriteBorders2(pageSetup.Borders));
        result.Add2(this.WriteColumns((pageSetup.OwnerBase as WelriTec.Section).Columns));
        return result;
    }

    /// <summary>
    /// Returns one token per style. RomanUpper, RomanLower, LetterUpper and LetterLower each have a
    /// case, and every other style falls through to the default branch, so the method never returns
    /// null.
    /// </summary>
    private string FormatPageNumberStyle(WelriTec.Documents.PageNumberStyle style)
    {
        switch (style)
        {
            case WelriTec.Documents.PageNumberStyle.RomanUpper:
                return this.separator + WelriTec.BookmarkStart.b("", 8);

            case WelriTec.Documents.PageNumberStyle.RomanLower:
                return this.separator + WelriTec.BookmarkStart.b("", 8);

            case WelriTec.Documents.PageNumberStyle.LetterUpper:
                return this.separator + WelriTec.BookmarkStart.b("", 8);

            case WelriTec.Documents.PageNumberStyle.LetterLower:
                return this.separator + WelriTec.BookmarkStart.b("", 8);

            default:
                return this.separator + WelriTec.BookmarkStart.b("", 8);
        }
    }

    /// <summary>
    /// Writes the column count and, for unequal widths, one index/width/space triple per column.
    /// For equal widths only the first column's spacing is written. The owning section's page setup
    /// decides which branch runs, so columns.OwnerSection must be set.
    /// </summary>
    private RtfExporter2.RtfBuilder WriteColumns(WelriTec.Collections.ColumnCollection columns)
    {
        RtfExporter2.RtfBuilder builder = new RtfExporter2.RtfBuilder();
        if (columns.Count > 0)
        {
            WelriTec.PageSetup pageSetup = columns.OwnerSection.PageSetup;
            builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 11));
            builder.AppendInt(columns.Count);
            // Reached with unequal widths and at least two columns, since a single column skips
            // both branches and writes only the count. Two columns of width 200 and space 36 give
            // index 1, 4000, 720, then index 2 and its own values.
            if (!pageSetup.EqualColumnWidth && columns.Count != 1)
            {
                int num = 0;
                int count = columns.Count;
                while (num < count)
                {
                    WelriTec.Column column = columns[num];
                    builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 11));
                    // The index is written 1-based while the collection is read 0-based.
                    builder.AppendInt(num + 1);
                    builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 11));
                    builder.AppendFloat(column.Width * 20f);
                    builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 11));
                    builder.AppendFloat(column.Space * 20f);
                    num++;
                }
            }
            else if (pageSetup.EqualColumnWidth && columns.Count > 1)
            {
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 11));
                builder.AppendFloat(columns[0].Space * 20f);
            }
            // The line-between token goes after all width data and only when at least one column
            // exists.
            if (pageSetup.ColumnsLineBetween)
            {
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 11));
            }
            return builder;
        }
        // An empty collection writes no tokens at all, not even the count or the line-between
        // flag.
        return builder.AppendText(string.Empty);
    }

    /// <summary>
    /// Appends into the caller's builder instead of returning a new one. Eleven styles, None
    /// included, each have a case; any style not listed appends nothing.
    /// </summary>
    private void WriteUnderline(WelriTec.Documents.UnderlineStyle style, RtfExporter2.RtfBuilder builder)
    {
        switch (style)
        {
            case WelriTec.Documents.UnderlineStyle.None:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;

            case WelriTec.Documents.UnderlineStyle.Single:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;

            case WelriTec.Documents.UnderlineStyle.Words:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;

            case WelriTec.Documents.UnderlineStyle.Double:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;

            case WelriTec.Documents.UnderlineStyle.Dotted:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;

            case WelriTec.Documents.UnderlineStyle.Thick:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;

            case WelriTec.Documents.UnderlineStyle.Dash:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;

            case WelriTec.Documents.UnderlineStyle.Wavy:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;

            case WelriTec.Documents.UnderlineStyle.WavyHeavy:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;

            case WelriTec.Documents.UnderlineStyle.DashLong:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;

            case WelriTec.Documents.UnderlineStyle.WavyDouble:
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 12));
                break;
        }
    }

    /// <summary>
    /// Each tab is written as an optional justification token, an optional leader token, then a
    /// position token with its value. The position token ends each tab, so the other two must come
    /// before it.
    /// </summary>
    private RtfExporter2.RtfBuilder WriteTabs(WelriTec.Collections.TabCollection tabs)
    {
        RtfExporter2.RtfBuilder builder = new RtfExporter2.RtfBuilder();
        if (tabs.Count > 0)
        {
            int num = 0;
            int count = tabs.Count;
            while (num < count)
            {
                WelriTec.Tab tab = tabs[num];
                // Only Centered, Right and Decimal produce a token; any other justification writes
                // nothing for this part.
                WelriTec.Documents.TabJustification justification = tab.Justification;
                switch (justification)
                {
                    case WelriTec.Documents.TabJustification.Centered:
                        builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 18));
                        break;

                    case WelriTec.Documents.TabJustification.Right:
                        builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 18));
                        break;

                    case WelriTec.Documents.TabJustification.Decimal:
                        builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 18));
                        break;
                }
                // Dotted, Hyphenated, Single and Heavy leaders each have a token; other leaders
                // write nothing.
                WelriTec.Documents.TabLeader tabLeader = tab.TabLeader;
                switch (tabLeader)
                {
                    case WelriTec.Documents.TabLeader.Dotted:
                        builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 18));
                        break;

                    case WelriTec.Documents.TabLeader.Hyphenated:
                        builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 18));
                        break;

                    case WelriTec.Documents.TabLeader.Single:
                        builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 18));
                        break;

                    case WelriTec.Documents.TabLeader.Heavy:
                        builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 18));
                        break;
                }
                builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 18));
                // The position is scaled by 20 but not rounded, so 72.5 becomes 1450. An empty
                // collection returns an empty builder.
                builder.AppendFloat(tab.Position * 20f);
                num++;
            }
        }
        return builder;
    }

    /// <summary>
    /// Writes paragraph borders, taking base values from the paragraph style when the format
    /// belongs to a Paragraph. Only sides that HasKey reports are written, in the order top, left,
    /// bottom, right.
    /// </summary>
    private RtfExporter2.ContentBuffer WriteParagraphFormat(WelriTec.Formatting.ParagraphFormat format)
    {
        RtfExporter2.ContentBuffer result = new RtfExporter2.ContentBuffer();
        WelriTec.Documents.Borders borders = format.Borders.airt();
        if (format.OwnerBase != null && format.OwnerBase is WelriTec.Documents.Paragraph)
        {
            // ApplyBase runs before the HasKey checks, so the checks see the merged result. For
            // owners that are not paragraphs, only the format's own borders count.
            borders.ApplyBase((format.OwnerBase as WelriTec.Documents.Paragraph).ParaStyle.ParagraphFormat.Borders);
        }
        // The keys map to sides as the code pairs them: 2 with Top, 1 with Left, 3 with Bottom and
        // 4 with Right.
        if (borders.HasKey(2))
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 2));
            result.AddText(this.WriteBorder(borders.Top, false));
        }
        if (borders.HasKey(1))
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 2));
            result.AddText(this.WriteBorder(borders.Left, false));
        }
        if (borders.HasKey(3))
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 2));
            result.AddText(this.WriteBorder(borders.Bottom, false));
        }
        if (borders.HasKey(4))
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 2));
            result.AddText(this.WriteBorder(borders.Right, false));
        }
        return result;
    }

    /// <summary>
    /// For a page border set, writes two leading tokens, then each side behind its own token in the
    /// order top, bottom, left, right. This order is not the one WriteParagraphFormat uses.
    /// </summary>
    private RtfExporter2.ContentBuffer WriteBorders2(WelriTec.Documents.Borders borders)
    {
        RtfExporter2.ContentBuffer result = new RtfExporter2.ContentBuffer();
        if (!borders.NoBorder)
        {
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 5));
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 5));
            result.AddText(this.WriteBorder(borders.Top, false));
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 5));
            result.AddText(this.WriteBorder(borders.Bottom, false));
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 5));
            result.AddText(this.WriteBorder(borders.Left, false));
            result.AddText(this.separator + WelriTec.BookmarkStart.b("", 5));
            result.AddText(this.WriteBorder(borders.Right, false));
            return result;
        }
        // When NoBorder is set, only an empty string is added, so the caller still gets a non-null
        // buffer.
        result.AddText(string.Empty);
        return result;
    }

    /// <summary>
    /// Width is scaled by 20 and cut to an int, not rounded: 0.76 × 20 = 15.2 gives 15. Space stays
    /// a float and is written only when positive.
    /// </summary>
    private string WriteBorder(WelriTec.Formatting.Border border, bool isTableBorder)
    {
        WelriTec.Documents.BorderStyle borderStyle = border.BorderType;
        int scale = 20;
        int lineWidth = (int) (border.LineWidth * scale);
        float space = border.Space * 20f;
        // A None border that is defined but lacks HasNoneStyle returns early with three tokens
        // wrapped in black. In this case the spacing step at the end is never reached.
        if (borderStyle == WelriTec.Documents.BorderStyle.None && !border.HasNoneStyle && border.IsBorderDefined)
        {
            return this.GetColorClass(System.Drawing.Color.Black, string.Concat(new string[]
            {
                this.separator,
                WelriTec.BookmarkStart.b("", 5),
                this.separator,
                WelriTec.BookmarkStart.b("", 5),
                this.separator,
                WelriTec.BookmarkStart.b("", 5)
            }));
        }
        RtfExporter2.RtfBuilder builder = new RtfExporter2.RtfBuilder();
        // A None border with an empty color writes a single token, then may still add spacing.
        if (borderStyle == WelriTec.Documents.BorderStyle.None && border.Color.IsEmpty)
        {
            builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 5));
        }
        else if (borderStyle != WelriTec.Documents.BorderStyle.Cleared
            && (borderStyle != WelriTec.Documents.BorderStyle.None || border.IsDefault))
        {
            builder.AppendText(this.GetBorderStyleName(borderStyle));
            builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 5));
            builder.AppendInt(lineWidth);
            builder.AppendText(this.GetColorClass(border.Color, this.separator + WelriTec.BookmarkStart.b("", 5)));
        }
        else
        {
            builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 5));
        }
        // A Space of 4 gives 80. Zero or negative spacing writes nothing.
        if (space > 0f)
        {
            builder.AppendText(this.separator + WelriTec.BookmarkStart.b("", 5));
            builder.AppendFloat(space);
        }
        return builder.ToString();
    }
}
