/*
 * Turns document styles and borders into control text for the exporter. BuildStyleIdMap should run
 * before the writers: it numbers each distinct style id and caches each style's reference, and
 * GetStyleReference, WriteStyle and the base, next and link lookups all read those numbers, so
 * without it every reference comes out empty. WriteAllStyles and WriteStyleByName feed styles to
 * WriteStyle, which appends to the buffer from GetFontTableBuffer and records each written id so
 * that a style is written only once. BuildBorder and BuildBorderCss turn a Border into style,
 * width, color and spacing text, and GetBorderStyleName supplies the per-style prefix.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    string BuildBorderCss(Border border, bool A_1)
    {
        BufferedTextWriter writer;
        BorderStyle borderType;
        int factor;
        int lineWidth;
        float space;
        int grand = 4;
        borderType = border.BorderType;
        factor = 20;
        // Width and spacing are both scaled by 20, but only the width is truncated to int:
        // LineWidth 0.75 gives 15, LineWidth 0.74 gives 14 (14.8 truncated), and Space 1.5 stays
        // the float 30.
        lineWidth = (int)(border.LineWidth * factor);
        space = border.Space * 20f;
        // A None border that is defined but lacks HasNoneStyle returns early with a black color
        // reference, so its spacing is never written.
        if (borderType == BorderStyle.None && !border.HasNoneStyle && border.IsBorderDefined)
        {
            Color black = Color.Black;
            return ColorReference(black, controlPrefix + BookmarkStart.b("", grand) + controlPrefix + BookmarkStart.b("", grand) + controlPrefix + BookmarkStart.b("", grand));
        }
        writer = new BufferedTextWriter();
        // Branch order matters here: None with an empty color is tested before the Cleared and
        // non-default test, so a None border with an empty color takes this path even when it is
        // not default.
        if (borderType == BorderStyle.None && border.Color.IsEmpty)
        {
            writer.Append(controlPrefix + BookmarkStart.b("", grand));
        }
        else if (borderType == BorderStyle.Cleared || (borderType == BorderStyle.None && !border.IsDefault))
        {
            writer.Append(controlPrefix + BookmarkStart.b("", grand));
        }
        else
        {
            // Real styles, and None borders that have a color and default settings, reach this
            // branch: the style prefix, then the integer width, then the border color reference.
            writer.Append(GetBorderStyleName(borderType));
            writer.Append(controlPrefix + BookmarkStart.b("", grand));
            writer.Append(lineWidth);
            writer.Append(ColorReference(border.Color, controlPrefix + BookmarkStart.b("", grand)));
        }
        // Spacing is appended only when it is positive, so a zero or negative Space adds nothing.
        if (space > 0f)
        {
            writer.Append(controlPrefix + BookmarkStart.b("", grand));
            writer.Append(space);
        }
        return writer.ToString();
    }

    string GetBorderStyleName(BorderStyle style)
    {
        int xx = 7;
        // Single, Thick and any value not listed share the default case, so an unlisted enum value
        // falls through to it instead of failing.
        switch (style)
        {
            case BorderStyle.None:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.Double:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.Hairline:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.Dot:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.DashLargeGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.DotDash:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.DotDotDash:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.Triple:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.ThinThickSmallGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.ThickThinSmallGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.ThinThickThinSmallGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.ThinThickMediumGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.ThickThinMediumGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.ThinThickThinMediumGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.ThinThickLargeGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.ThickThinLargeGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.ThinThickThinLargeGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.Wave:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.DoubleWave:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.DashSmallGap:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.DashDotStroker:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.Emboss3D:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.Engrave3D:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.Outset:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.Inset:
                return controlPrefix + BookmarkStart.b("", xx);
            case BorderStyle.Single:
            case BorderStyle.Thick:
            default:
                return controlPrefix + BookmarkStart.b("", xx);
        }
    }

    void BuildStyleIdMap()
    {
        // Numbers start at 1 and advance only for ids not yet in the map, so a repeated StyleId
        // keeps its first number and leaves no gap: ids A, B, A, C become 1, 2, 3.
        int i = 1;
        foreach (WelriTec.Documents.Style style in document.Styles)
        {
            if (GetStyleNames().ContainsKey(style.StyleId))
                continue;
            GetStyleNames().Add(style.StyleId, i.ToString());
            i++;
        }
        // This second pass depends on the numbers from the first, because GetStyleReference looks
        // them up. Styles whose reference is empty are not cached, and an id that is already
        // present keeps its first entry.
        foreach (WelriTec.Documents.Style s in document.Styles)
        {
            string ele = this.GetStyleReference(s);
            if (string.IsNullOrEmpty(ele))
                continue;
            if (GetColorNames().ContainsKey(s.StyleId))
                continue;
            GetColorNames().Add(s.StyleId, ele);
        }
    }

    string GetStyleReference(WelriTec.Documents.Style style)
    {
        string s1;
        int xx = 10;
        // Null styles, styles of any type other than paragraph, character or table, and styles
        // whose id was never numbered all yield an empty string.
        if (style == null)
        {
            return string.Empty;
        }
        s1 = string.Empty;
        if (style.StyleType == StyleType.ParagraphStyle)
        {
            if (GetStyleNames().ContainsKey(style.StyleId))
            {
                s1 = controlPrefix + BookmarkStart.b("", xx) + GetStyleNames()[style.StyleId];
            }
        }
        else if (style.StyleType == StyleType.CharacterStyle)
        {
            if (GetStyleNames().ContainsKey(style.StyleId))
            {
                s1 = controlPrefix + BookmarkStart.b("", xx) + GetStyleNames()[style.StyleId];
            }
        }
        else if (style.StyleType == StyleType.TableStyle)
        {
            if (GetStyleNames().ContainsKey(style.StyleId))
            {
                s1 = controlPrefix + BookmarkStart.b("", xx) + GetStyleNames()[style.StyleId];
            }
        }
        return s1;
    }

    void WriteAllStyles()
    {
        // Styles are written in the order of document.Styles, and repeated ids are skipped inside
        // WriteStyle.
        foreach (WelriTec.Documents.Style style in document.Styles)
        {
            WriteStyle(style);
        }
    }

    void WriteStyle(WelriTec.Documents.Style style)
    {
        string reference, baseId, nextId, linkId, name;
        int xx = 8;
        // This prefix is appended before the already-written check, so it is added on every call
        // while currentOutput is null, including calls that then return early.
        if (currentOutput == null)
        {
            GetFontTableBuffer().AppendText(string.Concat(BookmarkStart.b("", xx), controlPrefix, BookmarkStart.b("", xx)));
        }
        // The id is recorded at the end of an earlier call, and that record stops a second write
        // of the same style.
        if (GetFontNames().ContainsKey(style.StyleId))
        {
            return;
        }
        reference = string.Empty;
        // The reference cached by BuildStyleIdMap is reused when present. Otherwise it is computed
        // now and cached even when empty, so later calls take the first branch.
        if (GetColorNames().ContainsKey(style.StyleId))
        {
            reference = GetColorNames()[style.StyleId];
        }
        else
        {
            reference = this.GetStyleReference(style);
            GetColorNames().Add(style.StyleId, reference);
        }
        GetFontTableBuffer().AppendText(BookmarkStart.b("", xx));
        // The output order is fixed: a type marker for character and table styles, the reference,
        // table borders or paragraph formatting, a character marker, the character formatting,
        // then the base, next and link ids, then the name.
        if (style.StyleType == StyleType.CharacterStyle || style.StyleType == StyleType.TableStyle)
        {
            GetFontTableBuffer().AppendText(string.Concat(controlPrefix, BookmarkStart.b("", xx)));
        }
        GetFontTableBuffer().AppendText(reference);
        if (style.StyleType == StyleType.TableStyle)
        {
            TableStyle2 tableStyle = style as TableStyle2;
            GetFontTableBuffer().AppendText(BuildBorderStyle(tableStyle.GetTableFormat(), null));
        }
        if (style.StyleType == StyleType.ParagraphStyle)
        {
            ParagraphStyle paragraphStyle = style as ParagraphStyle;
            GetFontTableBuffer().AppendText(BuildParagraphCss(paragraphStyle.ParagraphFormat, null));
        }
        if (style.StyleType == StyleType.CharacterStyle)
        {
            GetFontTableBuffer().AppendText(string.Concat(controlPrefix, BookmarkStart.b("", xx)));
        }
        GetFontTableBuffer().AppendText(CharacterFormatToRtf(style.CharacterFormat));
        // Base, next and link entries are written only when the referenced id was numbered, so
        // unknown or empty ids are left out without any error.
        if (style.BaseStyle != null
            && !string.IsNullOrEmpty(style.BaseStyle.StyleId)
            && GetStyleNames().ContainsKey(style.BaseStyle.StyleId))
        {
            baseId = GetStyleNames()[style.BaseStyle.StyleId];
            GetFontTableBuffer().AppendText(string.Concat(controlPrefix, BookmarkStart.b("", xx), baseId, BookmarkStart.b("", xx)));
        }
        if (!string.IsNullOrEmpty(style.NextStyle) && GetStyleNames().ContainsKey(style.NextStyle))
        {
            nextId = GetStyleNames()[style.NextStyle];
            GetFontTableBuffer().AppendText(string.Concat(controlPrefix, BookmarkStart.b("", xx), nextId, BookmarkStart.b("", xx)));
        }
        if (!string.IsNullOrEmpty(style.LinkStyle) && GetStyleNames().ContainsKey(style.LinkStyle))
        {
            linkId = GetStyleNames()[style.LinkStyle];
            GetFontTableBuffer().AppendText(string.Concat(controlPrefix, BookmarkStart.b("", xx), linkId, BookmarkStart.b("", xx)));
        }
        GetFontTableBuffer().AppendText(string.Concat(controlPrefix, BookmarkStart.b("", xx)));
        name = this.EscapeText(style.Name);
        // hasHeader is cleared after use, so only the first style written while it is set gets the
        // longer lead-in before its name.
        if (hasHeader)
        {
            RtfBuffer buffer = GetFontTableBuffer();
            string[] parts = new string[7];
            parts[0] = BookmarkStart.b("", xx);
            parts[1] = controlPrefix;
            parts[2] = BookmarkStart.b("", xx);
            parts[3] = controlPrefix;
            parts[4] = BookmarkStart.b("", xx);
            parts[5] = name;
            parts[6] = BookmarkStart.b("", xx);
            buffer.AppendText(string.Concat(parts));
            hasHeader = false;
        }
        else
        {
            GetFontTableBuffer().AppendText(string.Concat(BookmarkStart.b("", xx), name));
        }
        GetFontTableBuffer().AppendText(BookmarkStart.b("", xx));
        // Recording the id here is what makes later calls return early. Add would throw on a
        // duplicate key, and the check at the top of the method prevents that.
        GetFontNames().Add(style.StyleId, reference);
    }

    void WriteStyleByName(string name)
    {
        // A name that FindByName does not resolve writes nothing.
        WelriTec.Documents.Style s = document.Styles.FindByName(name);
        if (s != null)
        {
            WriteStyle(s);
        }
    }

    BufferedTextWriter BuildBorder(Border border)
    {
        BufferedTextWriter a;
        int xx = 8;
        a = new BufferedTextWriter();
        // A null border, and a None border that lacks HasNoneStyle, each give a writer holding
        // only an empty string.
        if (border == null)
            return a.Append(string.Empty);
        if (border.BorderType == BorderStyle.None && !border.HasNoneStyle)
            return a.Append(string.Empty);
        a.Append(controlPrefix + BookmarkStart.b("", xx));
        // Because those None borders return above, a BuildBorderCss call made from here never
        // takes its early black-color branch.
        a.Append(BuildBorderCss(border, false));
        return a;
    }
}
