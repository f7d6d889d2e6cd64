/*
 * Turns a document's borders and styles into control-word text by joining controlPrefix with
 * tokens from ClipboardData.b. CollectStyleIds must run first: it gives each distinct StyleId a
 * number in GetBookmarks and caches each style's reference string in GetProperties. WriteStyle
 * reads both maps to append one entry per style to the header buffer, and GetStyles records which
 * styles are already written. Border output nests: BordersToRtf and WrapBorderRtf call
 * BorderToRtf, which calls BorderStyleToRtf and ResolveColorIndex.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.CompoundFile.Doc;
using WelriTec.Formatting;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{

    #region Borders and styles

    /// <summary>
    /// Returns an empty string when the set has no border. Otherwise it writes two prefixed tokens
    /// and then the four sides in the order top, bottom, left, right, each side preceded by its own
    /// prefixed token.
    /// </summary>
    string BordersToRtf(Borders borders)
    {
        if (borders.NoBorder)
        {
            return string.Empty;
        }
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(controlPrefix + ClipboardData.b("", 16));
            buffer.AppendText(controlPrefix + ClipboardData.b("", 16));
            buffer.AppendText(this.BorderToRtf(borders.Top, false));
            buffer.AppendText(controlPrefix + ClipboardData.b("", 16));
            buffer.AppendText(this.BorderToRtf(borders.Bottom, false));
            buffer.AppendText(controlPrefix + ClipboardData.b("", 16));
            buffer.AppendText(this.BorderToRtf(borders.Left, false));
            buffer.AppendText(controlPrefix + ClipboardData.b("", 16));
            buffer.AppendText(this.BorderToRtf(borders.Right, false));
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Line width is converted from points to twips and truncated to an int, so 0.75 pt gives 15
    /// and 0.77 pt gives 15 (15.4 truncated). Space is scaled by the same factor of 20 but stays a
    /// float, so 1.5 gives 30.
    /// </summary>
    string BorderToRtf(WelriTec.Formatting.Border border, bool flag)
    {
        WelriTec.Documents.BorderStyle borderType = border.BorderType;
        const int twipsPerPoint = 20;
        int last = (int)(border.LineWidth * twipsPerPoint);
        float num = border.Space * 20;
        // The full description is written when the type is not None, when HasNoneStyle is set, or
        // when the border is not defined. Only a defined border of type None without HasNoneStyle
        // falls through to the fixed fallback below.
        if (borderType != BorderStyle.None || border.HasNoneStyle || !border.IsBorderDefined)
        {
            using (TextBuffer buffer = new TextBuffer())
            {
                buffer.AppendText(this.BorderStyleToRtf(borderType));
                buffer.AppendText(controlPrefix + ClipboardData.b("", 6));
                buffer.AppendInt(last);
                // ResolveColorIndex receives the border color together with the prefixed token
                // that should come before the resulting color reference.
                buffer.AppendText(this.ResolveColorIndex(border.Color, controlPrefix + ClipboardData.b("", 6)));
                // The spacing part is left out entirely when the space is zero or negative.
                if (num > 0)
                {
                    buffer.AppendText(controlPrefix + ClipboardData.b("", 6));
                    buffer.AppendFloat(num);
                }
                return buffer.ToString();
            }
        }
        // The fallback uses three fixed prefixed tokens and black as the color, whatever color the
        // border itself carries.
        return this.ResolveColorIndex(Color.Black, controlPrefix + ClipboardData.b("", 6) + controlPrefix + ClipboardData.b("", 6) + controlPrefix + ClipboardData.b("", 6));
    }

    /// <summary>
    /// Maps each listed border style to its prefixed token. Single, Thick, ThinThinSmallGap and
    /// ThickThickThinMediumGap share one branch, and any value not listed gets the default token
    /// after the switch.
    /// </summary>
    string BorderStyleToRtf(BorderStyle style)
    {
        BorderStyle obj = style;
        switch (obj)
        {
            case BorderStyle.None:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.Single:
            case BorderStyle.Thick:
            case BorderStyle.ThinThinSmallGap:
            case BorderStyle.ThickThickThinMediumGap:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.Double:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.Hairline:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.Dot:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.DashSmallGap:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.DotDash:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.DotDotDash:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.Triple:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.ThinThickSmallGap:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.ThickThinMediumGap:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.ThinThickThinSmallGap:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.ThinThickMediumGap:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.ThinThickLargeGap:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.ThinThickThinLargeGap:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.ThickThinLargeGap:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.Wave:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.DoubleWave:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.DashLargeGap:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.DashDotStroker:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.Emboss3D:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.Engrave3D:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.Outset:
                return controlPrefix + ClipboardData.b("", 2);
            case BorderStyle.Inset:
                return controlPrefix + ClipboardData.b("", 2);
        }
        return controlPrefix + ClipboardData.b("", 2);
    }

    /// <summary>
    /// Numbers are consecutive from 1 in collection order and skip repeated StyleIds, so styles A,
    /// B, A, C get A=1, B=2 and C=3. A key already present in GetBookmarks keeps its earlier value.
    /// </summary>
    void CollectStyleIds()
    {
        int num = 1;
        foreach (Style style in this.document.Styles)
        {
            if (!GetBookmarks().ContainsKey(style.StyleId))
            {
                GetBookmarks().Add(style.StyleId, num.ToString());
                num++;
            }
        }
        // This second pass runs only after every style has been numbered, because
        // GetStyleReference looks each StyleId up in GetBookmarks. Empty references are not
        // cached, and the first reference stored for a StyleId wins.
        foreach (Style style in this.document.Styles)
        {
            string value = this.GetStyleReference(style);
            if (!string.IsNullOrEmpty(value))
            {
                if (!GetProperties().ContainsKey(style.StyleId))
                {
                    GetProperties().Add(style.StyleId, value);
                }
            }
        }
    }

    /// <summary>
    /// Builds a prefixed token followed by the style's number. This works only for character, table
    /// and paragraph styles that CollectStyleIds has numbered. A null style, any other style type,
    /// or a style with no number gives an empty string.
    /// </summary>
    string GetStyleReference(Style style)
    {
        if (style == null)
        {
            return string.Empty;
        }
        string styleId;
        if (style.StyleType == StyleType.CharacterStyle)
        {
            if (GetBookmarks().ContainsKey(style.StyleId))
            {
                styleId = controlPrefix + ClipboardData.b("", 17) + this.GetBookmarks()[style.StyleId];
                return styleId;
            }
        }
        else if (style.StyleType == StyleType.TableStyle)
        {
            if (GetBookmarks().ContainsKey(style.StyleId))
            {
                styleId = controlPrefix + ClipboardData.b("", 17) + this.GetBookmarks()[style.StyleId];
                return styleId;
            }
        }
        else if (style.StyleType == StyleType.ParagraphStyle)
        {
            if (GetBookmarks().ContainsKey(style.StyleId))
            {
                styleId = controlPrefix + ClipboardData.b("", 17) + this.GetBookmarks()[style.StyleId];
                return styleId;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Writes every style in collection order. WriteStyle skips a StyleId that is already in
    /// GetStyles, so repeated ids are written once.
    /// </summary>
    void WriteAllStyles()
    {
        foreach (Style obj in this.document.Styles)
        {
            this.WriteStyle(obj);
        }
    }

    /// <summary>
    /// Appends one style entry to the header buffer. Base, next and linked styles are referenced by
    /// number and are written only when that number exists in GetBookmarks.
    /// </summary>
    void WriteStyle(Style style)
    {
        // The opening fragment is appended through GetHeaderBuffer only while HeaderBuffer is
        // still null, before this style's own entry.
        if (this.HeaderBuffer == null)
        {
            this.GetHeaderBuffer().AppendText(ClipboardData.b("", 10) + controlPrefix + ClipboardData.b("", 10));
        }
        // GetStyles records the StyleIds already written, so a second call for the same style adds
        // nothing.
        if (GetStyles().ContainsKey(style.StyleId))
        {
            return;
        }
        string text;
        // The cached reference from CollectStyleIds is used when present. Otherwise the reference
        // is computed and cached here, even when it is empty.
        if (GetProperties().ContainsKey(style.StyleId))
        {
            text = this.GetProperties()[style.StyleId];
        }
        else
        {
            text = this.GetStyleReference(style);
            GetProperties().Add(style.StyleId, text);
        }
        this.GetHeaderBuffer().AppendText(ClipboardData.b("", 10));
        if (style.StyleType == StyleType.CharacterStyle || style.StyleType == StyleType.TableStyle)
        {
            this.GetHeaderBuffer().AppendText(controlPrefix + ClipboardData.b("", 10));
        }
        this.GetHeaderBuffer().AppendText(text);
        // Only paragraph styles get paragraph formatting, which comes from WriteParagraph with a
        // null second argument. Every style type gets its character formatting afterwards.
        if (style.StyleType == StyleType.ParagraphStyle)
        {
            ParagraphStyle paragraphStyle = style as ParagraphStyle;
            this.GetHeaderBuffer().AppendText(this.WriteParagraph(paragraphStyle.ParagraphFormat, null));
        }
        if (style.StyleType == StyleType.CharacterStyle)
        {
            this.GetHeaderBuffer().AppendText(controlPrefix + ClipboardData.b("", 10));
        }
        this.GetHeaderBuffer().AppendText(this.BuildCharacterStyle(style.CharacterFormat));
        if (style.BaseStyle != null && !string.IsNullOrEmpty(style.BaseStyle.StyleId))
        {
            if (GetBookmarks().ContainsKey(style.BaseStyle.StyleId))
            {
                string baseId = this.GetBookmarks()[style.BaseStyle.StyleId];
                this.GetHeaderBuffer().AppendText(controlPrefix + ClipboardData.b("", 10) + baseId + ClipboardData.b("", 10));
            }
        }
        if (!string.IsNullOrEmpty(style.NextStyle))
        {
            if (GetBookmarks().ContainsKey(style.NextStyle))
            {
                string nextId = this.GetBookmarks()[style.NextStyle];
                this.GetHeaderBuffer().AppendText(controlPrefix + ClipboardData.b("", 10) + nextId + ClipboardData.b("", 10));
            }
        }
        if (!string.IsNullOrEmpty(style.LinkStyle))
        {
            if (this.GetBookmarks().ContainsKey(style.LinkStyle))
            {
                string linkId = this.GetBookmarks()[style.LinkStyle];
                this.GetHeaderBuffer().AppendText(controlPrefix + ClipboardData.b("", 10) + linkId + ClipboardData.b("", 10));
            }
        }
        this.GetHeaderBuffer().AppendText(controlPrefix + ClipboardData.b("", 10));
        string name = this.EncodeText(style.Name);
        // IsInTable wraps the encoded name in extra prefixed tokens and is cleared at once, so it
        // affects only the next style written.
        if (IsInTable)
        {
            this.GetHeaderBuffer().AppendText(ClipboardData.b("", 10) + controlPrefix + ClipboardData.b("", 10) + controlPrefix + ClipboardData.b("", 10) + name + ClipboardData.b("", 10));
            this.IsInTable = false;
        }
        else
        {
            this.GetHeaderBuffer().AppendText(ClipboardData.b("", 10) + name);
        }
        this.GetHeaderBuffer().AppendText(ClipboardData.b("", 10));
        // The StyleId is recorded only after the whole entry has been appended to the header
        // buffer.
        GetStyles().Add(style.StyleId, text);
    }

    /// <summary>
    /// A name that FindByName does not resolve is ignored, and nothing is written.
    /// </summary>
    void WriteStyleByName(string name)
    {
        Style style = document.Styles.FindByName(name);
        if (style != null)
        {
            this.WriteStyle(style);
        }
    }

    /// <summary>
    /// Returns an empty string for a null border, and for a border of type None unless HasNoneStyle
    /// is set. Otherwise it puts one prefixed token in front of the BorderToRtf output.
    /// </summary>
    string WrapBorderRtf(WelriTec.Formatting.Border border)
    {
        if (border == null)
        {
            return string.Empty;
        }
        if (border.BorderType == BorderStyle.None && !border.HasNoneStyle)
        {
            return string.Empty;
        }
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(controlPrefix + ClipboardData.b("", 7));
            buffer.AppendText(this.BorderToRtf(border, false));
            return buffer.ToString();
        }
    }
    #endregion

}
