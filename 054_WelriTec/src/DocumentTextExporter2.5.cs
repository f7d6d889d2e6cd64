internal partial class DocumentTextExporter2 : ExporterBase, System.IDisposable
{
    /// <summary>
    /// Maps a page-number style to a string: newLine followed by the text that ClipboardData.b
    /// returns for key 8. Only RomanUpper, RomanLower, LetterUpper and LetterLower have their own
    /// case; every other style, including any value added to the enum later, takes the default
    /// branch.
    /// </summary>
    private string ToRtfPageNumberStyle(WelriTec.Documents.PageNumberStyle style)
    {
        int key = 8;
        switch (style)
        {
            case WelriTec.Documents.PageNumberStyle.RomanUpper:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.PageNumberStyle.RomanLower:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.PageNumberStyle.LetterUpper:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.PageNumberStyle.LetterLower:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            default:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
        }
    }

    /// <summary>
    /// Builds the column-layout text for a section. It returns string.Empty when Count is 0 or
    /// less, so callers can append the result without checking first. Otherwise it writes a header,
    /// the column count, optional per-column details and an optional separator flag.
    /// </summary>
    private string WriteColumns(WelriTec.Collections.ColumnCollection columns)
    {
        int key = 3;
        if (columns.Count <= 0)
        {
            return string.Empty;
        }
        // The return inside the using block runs buffer.ToString() before Dispose, so the string
        // is taken from the buffer while it is still live.
        using (TextBuffer buffer = new TextBuffer())
        {
            // Both the equal-width flag and the line-between flag come from the owning section's
            // PageSetup, not from the collection. The collection must therefore have a non-null
            // OwnerSection.
            WelriTec.PageSetup pageSetup = columns.OwnerSection.PageSetup;
            buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
            buffer.Append(columns.Count);
            // Per-column entries are written only when widths are unequal and there are two or
            // more columns. A single column, or equal widths, writes just the count. For example,
            // two columns of width 200 and 250, each with space 36, write 1, 4000, 720, then 2,
            // 5000, 720.
            if (!pageSetup.EqualColumnWidth && columns.Count != 1)
            {
                int count = columns.Count;
                for (int i = 0; i < count; i++)
                {
                    WelriTec.Column column = columns[i];
                    buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                    // The column index written is 1-based, so the first column is numbered 1 and
                    // not 0.
                    buffer.Append(i + 1);
                    buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                    // Width and space are multiplied by 20 as floats and appended as floats. A
                    // width of 36 becomes 720.
                    buffer.Append(column.Width * 20f);
                    buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                    buffer.Append(column.Space * 20f);
                }
            }
            // The separator flag is appended after all per-column data, so it always ends the
            // string.
            if (pageSetup.ColumnsLineBetween)
            {
                buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
            }
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Unlike its sibling helpers, this appends straight into the caller's buffer and returns
    /// nothing. Each listed UnderlineStyle appends newLine plus a key-18 lookup. A style with no
    /// case appends nothing at all.
    /// </summary>
    private void WriteUnderline(WelriTec.Documents.UnderlineStyle style, TextBuffer buffer)
    {
        int key = 18;
        switch (style)
        {
            case WelriTec.Documents.UnderlineStyle.None:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
            case WelriTec.Documents.UnderlineStyle.Single:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
            case WelriTec.Documents.UnderlineStyle.Words:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
            case WelriTec.Documents.UnderlineStyle.Double:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
            case WelriTec.Documents.UnderlineStyle.Dotted:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
            case WelriTec.Documents.UnderlineStyle.Thick:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
            case WelriTec.Documents.UnderlineStyle.Dash:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
            case WelriTec.Documents.UnderlineStyle.Wavy:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
            case WelriTec.Documents.UnderlineStyle.WavyHeavy:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
            case WelriTec.Documents.UnderlineStyle.DashLong:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
            case WelriTec.Documents.UnderlineStyle.WavyDouble:
                buffer.Append(newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key));
                break;
        }
    }

    /// <summary>
    /// Writes each tab in collection order: an optional justification piece, an optional leader
    /// piece, then a position piece and its value. An empty collection gives an empty string.
    /// </summary>
    private string WriteTabs(WelriTec.Collections.TabCollection tabs)
    {
        int key = 3;
        using (TextBuffer buffer = new TextBuffer())
        {
            int count = tabs.Count;
            for (int i = 0; i < count; i++)
            {
                WelriTec.Tab tab = tabs[i];
                // Only Centered, Right and Decimal add a justification piece. Any other
                // justification adds nothing here, so only the position is written for that tab.
                switch (tab.Justification)
                {
                    case WelriTec.Documents.TabJustification.Centered:
                        buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                        break;
                    case WelriTec.Documents.TabJustification.Right:
                        buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                        break;
                    case WelriTec.Documents.TabJustification.Decimal:
                        buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                        break;
                }
                // Only the Dotted, Hyphenated, Single and Heavy leaders add text. Any other leader
                // value adds nothing.
                switch (tab.TabLeader)
                {
                    case WelriTec.Documents.TabLeader.Dotted:
                        buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                        break;
                    case WelriTec.Documents.TabLeader.Hyphenated:
                        buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                        break;
                    case WelriTec.Documents.TabLeader.Single:
                        buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                        break;
                    case WelriTec.Documents.TabLeader.Heavy:
                        buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                        break;
                }
                buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                // The position is scaled by 20 as a float, so a tab at 72 is written as 1440.
                buffer.Append(tab.Position * 20f);
            }
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Writes a border for each side whose format values are set, in the order top, left, bottom,
    /// right. Each side is triggered by either of two HasValue keys. A side with neither key set is
    /// skipped completely, even if the Borders object holds data for it. When no side is set, the
    /// result is empty.
    /// </summary>
    private string WriteParagraphFormat(WelriTec.Formatting.ParagraphFormat format)
    {
        int key = 2;
        using (TextBuffer buffer = new TextBuffer())
        {
            WelriTec.Documents.Borders borders = format.Borders;
            // Either key of the pair 59/63 is enough to emit the top border. The left side uses
            // 57/61, the bottom 60/64 and the right 58/62.
            if (format.HasValue(59) || format.HasValue(63))
            {
                buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                buffer.Append(this.WriteBorder(borders.Top, false));
            }
            if (format.HasValue(57) || format.HasValue(61))
            {
                buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                buffer.Append(this.WriteBorder(borders.Left, false));
            }
            if (format.HasValue(60) || format.HasValue(64))
            {
                buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                buffer.Append(this.WriteBorder(borders.Bottom, false));
            }
            if (format.HasValue(58) || format.HasValue(62))
            {
                buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                buffer.Append(this.WriteBorder(borders.Right, false));
            }
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Returns string.Empty when NoBorder is true. Otherwise it always writes two leading pieces,
    /// then all four sides in the order top, bottom, left, right. This order differs from
    /// WriteParagraphFormat's top, left, bottom, right, so the two methods must not be merged
    /// carelessly.
    /// </summary>
    private string WriteBorders2(WelriTec.Documents.Borders borders)
    {
        int key = 12;
        if (borders.NoBorder)
        {
            return string.Empty;
        }
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
            buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
            buffer.Append(this.WriteBorder(borders.Top, false));
            buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
            buffer.Append(this.WriteBorder(borders.Bottom, false));
            buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
            buffer.Append(this.WriteBorder(borders.Left, false));
            buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
            buffer.Append(this.WriteBorder(borders.Right, false));
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Produces the text for one border side. The line width and spacing are scaled by 20. The
    /// option argument is not read in this body.
    /// </summary>
    private string WriteBorder(WelriTec.Formatting.Border border, bool option)
    {
        int key = 2;
        WelriTec.Documents.BorderStyle style = border.BorderType;
        int twipsPerPoint = 20;
        // The product is cast to int, which drops any fraction. A LineWidth of 0.75 gives 15, and
        // about 15.2 (from 0.76) also gives 15.
        int width = (int)(float)(border.LineWidth * twipsPerPoint);
        float space = border.Space * 20f;
        // A border whose type is None, but which is defined and not marked as explicitly none,
        // takes a separate path. Three key-2 pieces are joined and passed to GetColorRef together
        // with Color.Black. Its result is returned directly, skipping the style, width and space
        // output below.
        if (style == WelriTec.Documents.BorderStyle.None && !border.HasNoneStyle && border.IsBorderDefined)
        {
            string[] parts = new string[6];
            parts[0] = newLine;
            parts[1] = Spire.CompoundFile.Doc.ClipboardData.b("", key);
            parts[2] = newLine;
            parts[3] = Spire.CompoundFile.Doc.ClipboardData.b("", key);
            parts[4] = newLine;
            parts[5] = Spire.CompoundFile.Doc.ClipboardData.b("", key);
            return this.GetColorRef(System.Drawing.Color.Black, string.Concat(parts));
        }
        using (TextBuffer buffer = new TextBuffer())
        {
            // The order in the normal path is style text, width piece with integer width, colour
            // reference, then optional spacing.
            buffer.Append(this.ToRtfBorderStyle(style));
            buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
            buffer.Append(width);
            // The border's own colour and the width-related label are passed to GetColorRef. What
            // it returns is appended as is.
            buffer.Append(this.GetColorRef(border.Color, string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key))));
            // Spacing is written only when positive. A zero or negative Space writes no spacing
            // piece, so such borders end after the colour reference.
            if (space > 0f)
            {
                buffer.Append(string.Concat(newLine, Spire.CompoundFile.Doc.ClipboardData.b("", key)));
                buffer.Append(space);
            }
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Maps a border style to newLine plus a key-5 lookup. Single, Thick, ThinThinSmallGap and
    /// ThickThickThinMediumGap are grouped with default. Any style not named here therefore shares
    /// one output.
    /// </summary>
    private string ToRtfBorderStyle(WelriTec.Documents.BorderStyle style)
    {
        int key = 5;
        switch (style)
        {
            case WelriTec.Documents.BorderStyle.None:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.Double:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.Hairline:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.Dot:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.DashLargeGap:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.DotDash:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.DotDotDash:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.Triple:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.Wave:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.DoubleWave:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.DashSmallGap:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.DashDotStroker:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.Emboss3D:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.Engrave3D:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.Outset:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            case WelriTec.Documents.BorderStyle.Inset:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
            // These four labels have no branch of their own and fall through to the default return
            // together with unlisted values.
            case WelriTec.Documents.BorderStyle.Single:
            case WelriTec.Documents.BorderStyle.Thick:
            case WelriTec.Documents.BorderStyle.ThinThinSmallGap:
            case WelriTec.Documents.BorderStyle.ThickThickThinMediumGap:
            default:
                return newLine + Spire.CompoundFile.Doc.ClipboardData.b("", key);
        }
    }
}
