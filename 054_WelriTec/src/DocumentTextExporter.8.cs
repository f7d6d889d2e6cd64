internal partial class DocumentTextExporter : LayoutConstants, System.IDisposable
{
    private string FormatBorder(WelriTec.Formatting.Border border, bool compact)
    {
        WelriTec.Documents.BorderStyle bordertype = border.BorderType;
        // The width is scaled by 20 and truncated to an int, so a LineWidth of 0.75 gives 15 and
        // 0.06 gives 1 (1.2 truncated). Spacing is scaled the same way but stays a float.
        int lineWidth = (int)(border.LineWidth * 20f);
        float spacing = border.Space * 20f;

        // A border with no type that is still marked as defined, and has no explicit none style,
        // returns here. It gets three separator-and-text pairs coloured black through
        // GetColorClass. Its own width, color and spacing are never written, because this return
        // comes before the spacing step.
        if (bordertype == WelriTec.Documents.BorderStyle.None && !border.HasNoneStyle && border.IsBorderDefined)
        {
            System.Drawing.Color color = System.Drawing.Color.Black;
            string[] array = new string[6];
            array[0] = this.separator;
            array[1] = WelriTec.BookmarkStart.b("", 8);
            array[2] = this.separator;
            array[3] = WelriTec.BookmarkStart.b("", 8);
            array[4] = this.separator;
            array[5] = WelriTec.BookmarkStart.b("", 8);
            return this.GetColorClass(color, string.Concat(array));
        }

        DocumentTextExporter.OutputBuffer htmlStringBuilder = new DocumentTextExporter.OutputBuffer();
        // The three branches below are tested in order. A None border with an empty color takes
        // this first branch even when it is not default. Only a single separator segment is
        // written, with no style, width or color.
        if (bordertype == WelriTec.Documents.BorderStyle.None && border.Color.IsEmpty)
        {
            htmlStringBuilder.Append(this.separator + WelriTec.BookmarkStart.b("", 8));
        }
        else if (bordertype == WelriTec.Documents.BorderStyle.Cleared
            || (bordertype == WelriTec.Documents.BorderStyle.None && !border.IsDefault))
        {
            // A Cleared border, or a None border that has a color and is not default, also gets
            // only the single segment. Its width and color are dropped.
            htmlStringBuilder.Append(this.separator + WelriTec.BookmarkStart.b("", 8));
        }
        else
        {
            // The order here is the style text, then a segment, then the integer width, then the
            // color through GetColorClass with another segment as its suffix. With LineWidth 1.5,
            // the width written is 30.
            htmlStringBuilder.Append(this.FormatBorderStyle(bordertype));
            htmlStringBuilder.Append(this.separator + WelriTec.BookmarkStart.b("", 8));
            htmlStringBuilder.Append(lineWidth);
            htmlStringBuilder.Append(this.GetColorClass(border.Color, this.separator + WelriTec.BookmarkStart.b("", 8)));
        }

        // Spacing is written only when it is positive, so zero or negative Space adds nothing. For
        // example, Space 0.5 appends a segment followed by 10.
        if (spacing > 0f)
        {
            htmlStringBuilder.Append(this.separator + WelriTec.BookmarkStart.b("", 8));
            htmlStringBuilder.Append(spacing);
        }
        return htmlStringBuilder.ToString();
    }

    /// <summary>
    /// Maps a border style to the separator followed by a looked-up text. Single, Thick and any
    /// value not listed all fall to the default branch.
    /// </summary>
    private string FormatBorderStyle(WelriTec.Documents.BorderStyle borderStyle)
    {
        switch (borderStyle)
        {
            case WelriTec.Documents.BorderStyle.None:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.Double:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.Hairline:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.Dot:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.DashLargeGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.DotDash:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.DotDotDash:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.Triple:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.Wave:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.DoubleWave:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.DashSmallGap:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.DashDotStroker:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.Emboss3D:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.Engrave3D:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.Outset:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.Inset:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
            case WelriTec.Documents.BorderStyle.Single:
            case WelriTec.Documents.BorderStyle.Thick:
            default:
                return this.separator + WelriTec.BookmarkStart.b("", 7);
        }
    }

    /// <summary>
    /// Runs in two passes, and the second pass depends on the first being complete. The first pass
    /// gives each distinct StyleId a sequential number in ReverseEscapeMap, starting at 1 in
    /// document order. A repeated id keeps its first number and does not use up a number, so ids A,
    /// B, A give A=1 and B=2.
    /// </summary>
    private void MapStyleIds()
    {
        int styleNumber = 1;
        foreach (WelriTec.Documents.Style style in this.document.Styles)
        {
            if (!this.ReverseEscapeMap().ContainsKey(style.StyleId))
            {
                this.ReverseEscapeMap().Add(style.StyleId, styleNumber.ToString());
                styleNumber++;
            }
        }

        // The second pass turns each numbered id into a reference through GetStyleReference. It
        // caches only non-empty results in TranslationMap and never overwrites an entry that
        // already exists.
        foreach (WelriTec.Documents.Style style2 in this.document.Styles)
        {
            string text = this.GetStyleReference(style2);
            if (!string.IsNullOrEmpty(text) && !this.TranslationMap().ContainsKey(style2.StyleId))
            {
                this.TranslationMap().Add(style2.StyleId, text);
            }
        }
    }

    /// <summary>
    /// Returns an empty string for a null style, for a type other than paragraph, character or
    /// table, or for an id that has no number yet. Otherwise it returns the separator, a text and
    /// the id's number from ReverseEscapeMap. Those numbers only exist after MapStyleIds has run.
    /// </summary>
    private string GetStyleReference(WelriTec.Documents.Style style)
    {
        if (style == null)
        {
            return string.Empty;
        }
        string value = string.Empty;
        if (style.StyleType == WelriTec.Documents.StyleType.ParagraphStyle)
        {
            if (this.ReverseEscapeMap().ContainsKey(style.StyleId))
            {
                value = this.separator + WelriTec.BookmarkStart.b("", 8) + this.ReverseEscapeMap()[style.StyleId];
            }
        }
        else if (style.StyleType == WelriTec.Documents.StyleType.CharacterStyle)
        {
            if (this.ReverseEscapeMap().ContainsKey(style.StyleId))
            {
                value = this.separator + WelriTec.BookmarkStart.b("", 8) + this.ReverseEscapeMap()[style.StyleId];
            }
        }
        else if (style.StyleType == WelriTec.Documents.StyleType.TableStyle)
        {
            if (this.ReverseEscapeMap().ContainsKey(style.StyleId))
            {
                value = this.separator + WelriTec.BookmarkStart.b("", 8) + this.ReverseEscapeMap()[style.StyleId];
            }
        }
        return value;
    }

    private void WriteAllStyles()
    {
        // Writes every style in document order. WriteStyle skips any id that has already been
        // written, so duplicate ids produce one entry.
        foreach (WelriTec.Documents.Style style in this.document.Styles)
        {
            this.WriteStyle(style);
        }
    }

    /// <summary>
    /// Appends one style's entry to the header buffer. EscapeMap records each StyleId once it is
    /// written, so later calls for the same id do nothing.
    /// </summary>
    private void WriteStyle(WelriTec.Documents.Style style)
    {
        // The field is tested directly on entry, before this method calls HeaderBuffer(). The
        // opening prefix is therefore added only while the field is still null.
        if (this.headerBuffer == null)
        {
            this.HeaderBuffer().Append(WelriTec.BookmarkStart.b("", 6) + this.separator + WelriTec.BookmarkStart.b("", 6));
        }
        if (this.EscapeMap().ContainsKey(style.StyleId))
        {
            return;
        }

        string text = string.Empty;
        // Reuses the cached reference when one exists. Otherwise it computes and caches it, which
        // can cache an empty string for an unnumbered style. That empty value is then written as
        // the style's reference.
        if (!this.TranslationMap().ContainsKey(style.StyleId))
        {
            text = this.GetStyleReference(style);
            this.TranslationMap().Add(style.StyleId, text);
        }
        else
        {
            text = this.TranslationMap()[style.StyleId];
        }
        this.HeaderBuffer().Append(WelriTec.BookmarkStart.b("", 6));

        // Character and table styles get an extra segment before the reference, while paragraph
        // styles do not.
        if (style.StyleType == WelriTec.Documents.StyleType.CharacterStyle
            || style.StyleType == WelriTec.Documents.StyleType.TableStyle)
        {
            this.HeaderBuffer().Append(this.separator + WelriTec.BookmarkStart.b("", 6));
        }
        this.HeaderBuffer().Append(text);

        if (style.StyleType == WelriTec.Documents.StyleType.TableStyle)
        {
            TableStyleDefinition tableStyle = style as TableStyleDefinition;
            // The table format is rendered with null as the second argument, the same way the
            // paragraph format is rendered below.
            this.HeaderBuffer().Append(this.BuildTableStyle(tableStyle.GetTableFormat(), null));
        }
        if (style.StyleType == WelriTec.Documents.StyleType.ParagraphStyle)
        {
            WelriTec.Documents.ParagraphStyle paragraphStyle = style as WelriTec.Documents.ParagraphStyle;
            this.HeaderBuffer().Append(this.BuildParagraphCss(paragraphStyle.ParagraphFormat, null));
        }
        if (style.StyleType == WelriTec.Documents.StyleType.CharacterStyle)
        {
            this.HeaderBuffer().Append(this.separator + WelriTec.BookmarkStart.b("", 6));
        }
        // The character format is appended for every style type, after any paragraph or table
        // formatting.
        this.HeaderBuffer().Append(this.WriteCharacterFormat(style.CharacterFormat));

        // Base, next and linked styles are written only when their id already has a number in
        // ReverseEscapeMap; otherwise they are silently left out. The base style is looked up
        // through its object's StyleId, while the next and linked styles are looked up by the
        // stored id string directly.
        if (style.BaseStyle != null
            && !string.IsNullOrEmpty(style.BaseStyle.StyleId)
            && this.ReverseEscapeMap().ContainsKey(style.BaseStyle.StyleId))
        {
            string value = this.ReverseEscapeMap()[style.BaseStyle.StyleId];
            this.HeaderBuffer().Append(this.separator + WelriTec.BookmarkStart.b("", 6) + value + WelriTec.BookmarkStart.b("", 6));
        }
        if (!string.IsNullOrEmpty(style.NextStyle) && this.ReverseEscapeMap().ContainsKey(style.NextStyle))
        {
            string value = this.ReverseEscapeMap()[style.NextStyle];
            this.HeaderBuffer().Append(this.separator + WelriTec.BookmarkStart.b("", 6) + value + WelriTec.BookmarkStart.b("", 6));
        }
        if (!string.IsNullOrEmpty(style.LinkStyle) && this.ReverseEscapeMap().ContainsKey(style.LinkStyle))
        {
            string value2 = this.ReverseEscapeMap()[style.LinkStyle];
            this.HeaderBuffer().Append(this.separator + WelriTec.BookmarkStart.b("", 6) + value2 + WelriTec.BookmarkStart.b("", 6));
        }

        this.HeaderBuffer().Append(this.separator + WelriTec.BookmarkStart.b("", 6));
        // The style name is escaped before it is appended. When hasPendingStyle is set, the name
        // gets extra separator wrapping, and the flag is then cleared so only the next written
        // style receives it.
        string str = this.EscapeText(style.Name);
        if (this.hasPendingStyle)
        {
            string[] array = new string[7];
            array[0] = WelriTec.BookmarkStart.b("", 6);
            array[1] = this.separator;
            array[2] = WelriTec.BookmarkStart.b("", 6);
            array[3] = this.separator;
            array[4] = WelriTec.BookmarkStart.b("", 6);
            array[5] = str;
            array[6] = WelriTec.BookmarkStart.b("", 6);
            this.HeaderBuffer().Append(string.Concat(array));
            this.hasPendingStyle = false;
        }
        else
        {
            this.HeaderBuffer().Append(WelriTec.BookmarkStart.b("", 6) + str);
        }

        this.HeaderBuffer().Append(WelriTec.BookmarkStart.b("", 6));
        // The style is recorded as written only after all of its text has been appended. If
        // appending fails partway, the id is not recorded and a later call will write it again.
        this.EscapeMap().Add(style.StyleId, text);
    }

    private void WriteStyleByName(string styleName)
    {
        // If no style has this name, nothing is written.
        WelriTec.Documents.Style style = this.document.Styles.FindByName(styleName);
        if (style != null)
        {
            this.WriteStyle(style);
        }
    }

    /// <summary>
    /// Returns an empty buffer for a null border, or for a None border without an explicit none
    /// style. Otherwise it writes a prefix segment and then FormatBorder's text. Because of this
    /// guard, FormatBorder's early black branch, which needs a None type without a none style, is
    /// never reached through this method.
    /// </summary>
    private DocumentTextExporter.OutputBuffer BuildBorder(WelriTec.Formatting.Border border)
    {
        DocumentTextExporter.OutputBuffer result = new DocumentTextExporter.OutputBuffer();
        if (border == null)
        {
            return result.Append(string.Empty);
        }
        if (border.BorderType == WelriTec.Documents.BorderStyle.None && !border.HasNoneStyle)
        {
            return result.Append(string.Empty);
        }
        result.Append(this.separator + WelriTec.BookmarkStart.b("", 19));
        result.Append(this.FormatBorder(border, false));
        return result;
    }
}
