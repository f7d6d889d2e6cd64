/*
 * Turns the document's styles into a numbered style table in the header buffer and builds border
 * fragments. BuildStyleIdMap gives each StyleId a sequential number in FontAliases() and caches a
 * reference string per style in EscapeMap(). WriteStyle then reads both maps to emit each style
 * once, with its formatting and its base, next and link references, and records the style in
 * StyleNames(). Call BuildStyleIdMap before WriteAllStyles or WriteStyleByName: a style whose id
 * has no number gets an empty reference, and its base, next and link references are left out.
 * BuildBorder wraps WriteBorder behind a prefix, or returns nothing for a missing or empty border.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
    private string GetBorderStyleName(BorderStyle A_0)
    {
        // Each case, the default included, returns the separator followed by a decoded token.
        switch (A_0)
        {
            case BorderStyle.None:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.Double:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.Hairline:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.Dot:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.DashLargeGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.DotDash:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.DotDotDash:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.Triple:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.ThinThickSmallGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.ThickThinSmallGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.ThinThickThinSmallGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.ThinThickMediumGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.ThickThinMediumGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.ThinThickThinMediumGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.ThinThickLargeGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.ThickThinLargeGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.ThinThickThinLargeGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.Wave:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.DoubleWave:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.DashSmallGap:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.DashDotStroker:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.Emboss3D:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.Engrave3D:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.Outset:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            case BorderStyle.Inset:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
            default:
                return separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 17);
        }
    }

    /// <summary>
    /// Fills FontAliases() and EscapeMap() ahead of any style writing, so that references to styles
    /// later in the collection already resolve.
    /// </summary>
    private void BuildStyleIdMap()
    {
        // Numbering starts at 1 and follows collection order. For styles with ids A, B, A, A gets
        // "1" and B gets "2", and the second A is skipped by the ContainsKey check.
        int index = 1;

        foreach (Style style1 in this.document.Styles)
        {
            if (FontAliases().ContainsKey(style1.StyleId))
            {
                continue;
            }
            FontAliases().Add(style1.StyleId, index.ToString());
            index++;
        }

        // This second pass runs only after every id has a number, so GetStyleReference can resolve
        // all of them. Empty references are not cached here, and an entry that already exists is
        // left unchanged.
        foreach (Style style1 in this.document.Styles)
        {
            string styleName = this.GetStyleReference(style1);
            if (string.IsNullOrEmpty(styleName))
            {
                continue;
            }
            if (!EscapeMap().ContainsKey(style1.StyleId))
            {
                EscapeMap().Add(style1.StyleId, styleName);
            }
        }
    }

    /// <summary>
    /// Returns an empty string for null, for style types other than paragraph, character and table,
    /// and for ids that have no number. Otherwise it returns the separator, a token and the style's
    /// number from FontAliases(), for example the token followed by "2".
    /// </summary>
    private string GetStyleReference(Style A_0)
    {
        if (A_0 == null)
        {
            return string.Empty;
        }
        string str = string.Empty;
        if (A_0.StyleType == StyleType.ParagraphStyle)
        {
            if (FontAliases().ContainsKey(A_0.StyleId))
            {
                str = this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 13) + this.FontAliases()[A_0.StyleId];
            }
        }
        else if (A_0.StyleType == StyleType.CharacterStyle)
        {
            if (FontAliases().ContainsKey(A_0.StyleId))
            {
                str = this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 13) + this.FontAliases()[A_0.StyleId];
            }
        }
        else if (A_0.StyleType == StyleType.TableStyle)
        {
            if (FontAliases().ContainsKey(A_0.StyleId))
            {
                str = this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 13) + this.FontAliases()[A_0.StyleId];
            }
        }
        return str;
    }

    private void WriteAllStyles()
    {
        foreach (Style style in document.Styles)
        {
            this.WriteStyle(style);
        }
    }

    private void WriteStyle(Style A_0)
    {
        // Adds a leading text to the header the first time a style is written while the
        // headerBuffer field is still unset.
        if (this.headerBuffer == null)
        {
            this.HeaderBuffer().AddText(BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11) + this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11));
        }
        // StyleNames() records the styles already written, so a repeated call for the same id adds
        // nothing.
        if (this.StyleNames().ContainsKey(A_0.StyleId))
        {
            return;
        }
        string str = string.Empty;
        // Uses the reference cached by BuildStyleIdMap if there is one. Otherwise it computes the
        // reference and caches it, even when it is empty, so that later calls reuse the same
        // value.
        if (this.EscapeMap().ContainsKey(A_0.StyleId))
        {
            str = this.EscapeMap()[A_0.StyleId];
        }
        else
        {
            str = this.GetStyleReference(A_0);
            this.EscapeMap().Add(A_0.StyleId, str);
        }
        this.HeaderBuffer().AddText(BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11));
        // Character and table styles get an extra marker written before their reference. Paragraph
        // styles get none.
        if (A_0.StyleType == StyleType.CharacterStyle || A_0.StyleType == StyleType.TableStyle)
        {
            this.HeaderBuffer().AddText(this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11));
        }
        this.HeaderBuffer().AddText(str);
        if (A_0.StyleType == StyleType.TableStyle)
        {
            TableStyle2 tableStyle = A_0 as TableStyle2;
            // A table style adds its table-format borders, a paragraph style adds its paragraph
            // formatting, and every style then adds its character formatting.
            this.HeaderBuffer().Add2(this.BuildBorderStyle(tableStyle.GetTableFormat(), null));
        }
        if (A_0.StyleType == StyleType.ParagraphStyle)
        {
            ParagraphStyle paraStyle = A_0 as ParagraphStyle;
            this.HeaderBuffer().Add2(BuildParagraphCss(paraStyle.ParagraphFormat, null));
        }
        if (A_0.StyleType == StyleType.CharacterStyle)
        {
            this.HeaderBuffer().AddText(this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11));
        }
        this.HeaderBuffer().Add2(this.BuildRunProperties(A_0.CharacterFormat));
        if (A_0.BaseStyle != null)
        {
            // The base, next and link references are written as numbers from FontAliases(), and
            // each one is written only when its id was numbered. An unknown id is dropped
            // silently.
            if (!string.IsNullOrEmpty(A_0.BaseStyle.StyleId) && this.FontAliases().ContainsKey(A_0.BaseStyle.StyleId))
            {
                string styleKey = this.FontAliases()[A_0.BaseStyle.StyleId];
                this.HeaderBuffer().AddText(this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11) + styleKey + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11));
            }
        }
        if (!string.IsNullOrEmpty(A_0.NextStyle))
        {
            if (this.FontAliases().ContainsKey(A_0.NextStyle))
            {
                this.HeaderBuffer().AddText(this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11) + this.FontAliases()[A_0.NextStyle] + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11));
            }
        }
        if (!string.IsNullOrEmpty(A_0.LinkStyle))
        {
            if (this.FontAliases().ContainsKey(A_0.LinkStyle))
            {
                var styleKey = this.FontAliases()[A_0.LinkStyle];
                this.HeaderBuffer().AddText(this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11) + styleKey + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11));
            }
        }
        this.HeaderBuffer().AddText(this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11));
        string name = EscapeTextOrNull(A_0.Name);
        // While hasSections is set, the next style written gets an extended prefix before its
        // escaped name. The flag is then cleared, so only that one style gets the prefix.
        if (this.hasSections)
        {
            this.HeaderBuffer().AddText(BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11) + this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11) + this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11) + name + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11));
            this.hasSections = false;
        }
        else
        {
            this.HeaderBuffer().AddText(BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11) + name);
        }
        this.HeaderBuffer().AddText(BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 11));
        // Recording the id only at the end means an early return above leaves the style unmarked.
        StyleNames().Add(A_0.StyleId, str);
    }

    /// <summary>
    /// Writes the first style that FindByName returns for the name. If no style is found, nothing
    /// is written.
    /// </summary>
    private void WriteStyleByName(string A_0)
    {
        Style style;
        if ((style = document.Styles.FindByName(A_0)) != null)
        {
            this.WriteStyle(style);
        }
    }

    private RtfBuilder BuildBorder(Border A_0)
    {
        RtfBuilder builder = new RtfBuilder();
        // A border set to None is still written when HasNoneStyle is true. This keeps an explicit
        // "no border" distinct from an absent border, which returns an empty builder.
        if (A_0 == null || (A_0.BorderType == BorderStyle.None && !A_0.HasNoneStyle))
        {
            return builder.AppendText(string.Empty);
        }
        builder.AppendText(this.separator + BookmarkStart.DecodeString("ūꫜ柟߶ꊾ", 15));
        // Passes false as the second argument to WriteBorder and appends its output after the
        // prefix.
        builder.AppendBuilder(WriteBorder(A_0, false));
        return builder;
    }
}
