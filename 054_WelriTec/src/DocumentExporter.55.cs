/*
 * Writes the paragraph properties of one ParagraphFormat through this.writer, as a fixed sequence
 * of checks whose order sets the order of the output. A style reference comes first, chosen from
 * the document's StyleNameIds map or from the style's own id or name. Next come a one-time cell
 * style, the keyed flags, frame data, alignment, list, border, shading, tab, spacing and indent
 * data, and the outline level. The method then writes the break character format and, at the end
 * of a non-final section, the section properties. Revision data and XML properties come last. It
 * reads and clears the shared hasPendingStyles flag and looks every element up in namespaceMap.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// isUseist picks where the style and list data come from: when true, from BaseFormat's owner
    /// and from the owning paragraph's list format revision; when false, from para itself.
    /// </summary>
    private void FormatParagraph(ParagraphFormat pHasFormat, Paragraph para, bool isUseist)
    {
        // style stays null when there is no paragraph and no usable base format, which skips the
        // style reference and passes null on to WriteParagraphJustification.
        IParagraphStyle style = null;
        if (para != null || (isUseist && pHasFormat.BaseFormat != null))
        {
            if (isUseist)
            {
                // The as-cast yields null when the owner is not an IParagraphStyle, so no style
                // reference is written in that case.
                style = pHasFormat.BaseFormat.OwnerBase as IParagraphStyle;
            }
            else
            {
                style = para.GetStyle();
            }
        }

        if (style != null && style.Name != BookmarkStart.b("", 6))
        {
            Dictionary<string, string> styleIds = this.document.StyleNameIds;
            // When the style name is a value in the map, the key found for it is written instead
            // of the style's own id; otherwise the else branch writes the id or name directly.
            if (styleIds.ContainsValue(style.Name))
            {
                foreach (string s in styleIds.Keys)
                {
                    // A key matches when its value equals the style name and the key equals
                    // StyleId, or the name with the substring removed equals StyleId; break keeps
                    // the output to at most one reference, and when no key matches nothing is
                    // written.
                    if (styleIds[s] == style.Name && (s == style.StyleId || styleIds[s].Replace(BookmarkStart.b("", 6), string.Empty) == style.StyleId))
                    {
                        this.writer.ᜃ(BookmarkStart.b("傞傠傓傕傍傏", 6), namespaceMap[BookmarkStart.b("傜傛傅傕傍", 6)]);
                        this.writer.ᜀ(BookmarkStart.b("備傢傤傈", 6), BookmarkStart.b("傦储傈", 6), namespaceMap[BookmarkStart.b("備傢傤傈", 6)], s);
                        this.writer.ᜁ();
                        break;
                    }
                }
            }
            else
            {
                this.writer.ᜃ(BookmarkStart.b("傦储傈", 6), namespaceMap[BookmarkStart.b("傦储傈", 6)]);
                // Falls back to Name when StyleId is null or empty; for example StyleId "" and
                // Name "Body" give "Body", which then has the substring removed before being
                // written.
                string styleName = !string.IsNullOrEmpty(style.StyleId) ? style.StyleId : style.Name;
                this.writer.ᜀ(BookmarkStart.b("備傢傤傈", 6), BookmarkStart.b("備傢傤傈", 6), namespaceMap[BookmarkStart.b("備傢傤傈", 6)], styleName.Replace(BookmarkStart.b("", 6), string.Empty));
                this.writer.ᜁ();
            }
        }

        // hasPendingStyles works once: it is cleared before WriteCellStyle, so only the first
        // paragraph in a cell after it was set writes the cell style.
        if (para != null && para.IsInCell && hasPendingStyles)
        {
            hasPendingStyles = false;
            WriteCellStyle(para);
        }

        // This block tests HasValue rather than HasKey and writes DivId as its decimal string.
        if (pHasFormat.HasValue(1461))
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], pHasFormat.DivId.ToString());
            this.writer.ᜁ();
        }

        // For this keyed flag the element is written whenever the key is present, and the extra ᜀ
        // call is added only when the value is false, so a true value is written as the bare
        // element.
        if (pHasFormat.HasKey(1050))
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            if (!pHasFormat.KeepFollow)
            {
                this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
            }
            this.writer.ᜁ();
        }

        if (pHasFormat.HasKey(1040))
        {
            this.writer.ᜃ(BookmarkStart.b("爧熯熱燸燞", 6), namespaceMap[BookmarkStart.b("爧熯熱燸燞", 6)]);
            if (!pHasFormat.KeepLines)
            {
                this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
            }
            this.writer.ᜁ();
        }

        // Unlike the blocks around it, nothing is written when OverflowPunc is true; the element
        // appears only for a present key with a false value.
        if (pHasFormat.HasKey(1090) && !pHasFormat.OverflowPunc)
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
            this.writer.ᜁ();
        }

        if (pHasFormat.HasKey(1060))
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            if (!pHasFormat.PageBreakBefore)
            {
                this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
            }
            this.writer.ᜁ();
        }

        // A non-default frame is always written. Otherwise the true overload is used only when the
        // paragraph's style is a frame but this format is not, and the paragraph sits in a cell of
        // a table that is not itself a frame.
        if (!pHasFormat.Frame.IsDefault)
        {
            WriteParagraphFormat(pHasFormat);
        }
        else if (para != null && para.ParaStyle != null && para.ParaStyle.ParagraphFormat != null
            && para.ParaStyle.ParagraphFormat.IsFrame && !pHasFormat.IsFrame && para.IsInCell
            && para.OwnerTextBody.Owner.Owner is Table && !(para.OwnerTextBody.Owner.Owner as Table).IsFrame)
        {
            WriteParagraphFormat(pHasFormat, true);
        }

        if (pHasFormat.HasKey(1080))
        {
            this.writer.ᜃ(BookmarkStart.b("爪爬爬爮欶歬歯歱", 6), namespaceMap[BookmarkStart.b("爪爬爬爮欶歬歯歱", 6)]);
            if (!pHasFormat.WordWrap)
            {
                this.writer.ᜀ(BookmarkStart.b("備傢傤傈", 6), BookmarkStart.b("備傢傤傈", 6), namespaceMap[BookmarkStart.b("備傢傤傈", 6)], BookmarkStart.b("傦储傈", 6));
            }
            this.writer.ᜁ();
        }

        // These three flags are written as an element with no ᜀ call, and only when the key is
        // present and the value is true; a false value writes nothing.
        if (pHasFormat.HasKey(1100) && pHasFormat.TopLinePunctuation)
        {
            this.writer.ᜃ(BookmarkStart.b("傇傉傅傆傈", 6), namespaceMap[BookmarkStart.b("傇傉傅傆傈", 6)]);
            this.writer.ᜁ();
        }

        if (pHasFormat.HasKey(1130) && pHasFormat.SuppressLineNumbers)
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            this.writer.ᜁ();
        }

        if (pHasFormat.HasKey(1660) && pHasFormat.FrameSuppressOverlap)
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            this.writer.ᜁ();
        }

        // Unlike the flags above, both values of this key produce an element, with one of two ᜀ
        // calls chosen by IsWidowControl.
        if (pHasFormat.HasKey(1470))
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            if (pHasFormat.IsWidowControl)
            {
                this.writer.ᜀ(BookmarkStart.b("澝激瀡瀣", 6), BookmarkStart.b("濝濟漡漣", 6), namespaceMap[BookmarkStart.b("澝激瀡瀣", 6)], BookmarkStart.b("潝漟漡漣", 6));
            }
            else
            {
                this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
            }
            this.writer.ᜁ();
        }

        if (pHasFormat.HasKey(1240))
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            if (pHasFormat.AutoSpaceDE)
            {
                this.writer.ᜀ(BookmarkStart.b("寝媟傏傐", 6), BookmarkStart.b("傒傔傈傐傎牿傒", 6), namespaceMap[BookmarkStart.b("寝媟傏傐", 6)], BookmarkStart.b("傚傆傐", 6));
            }
            else
            {
                this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
            }
            this.writer.ᜁ();
        }

        if (pHasFormat.HasKey(1250))
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            if (pHasFormat.AutoSpaceDN)
            {
                this.writer.ᜀ(BookmarkStart.b("寝媟傏傐", 6), BookmarkStart.b("傚傈傚傊傌傎", 6), namespaceMap[BookmarkStart.b("寝媟傏傐", 6)], BookmarkStart.b("傚傆傐", 6));
            }
            else
            {
                this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
            }
            this.writer.ᜁ();
        }

        if (pHasFormat.HasKey(1270))
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            if (pHasFormat.AdjustRightIndent)
            {
                this.writer.ᜀ(BookmarkStart.b("偝僟偡偣", 6), BookmarkStart.b("偭偯", 6), namespaceMap[BookmarkStart.b("偝僟偡偣", 6)], BookmarkStart.b("", 6));
            }
            else
            {
                this.writer.ᜀ(BookmarkStart.b("偝僟偡偣", 6), BookmarkStart.b("偭偯", 6), namespaceMap[BookmarkStart.b("偝僟偡偣", 6)], BookmarkStart.b("", 6));
            }
            this.writer.ᜁ();
        }

        if (pHasFormat.HasKey(1260))
        {
            this.writer.ᜃ(BookmarkStart.b("爠爢爦爨", 6), namespaceMap[BookmarkStart.b("爠爢爦爨", 6)]);
            if (pHasFormat.SnapToGrid)
            {
                this.writer.ᜀ(BookmarkStart.b("備傢傤傈", 6), BookmarkStart.b("備傢傤傈", 6), namespaceMap[BookmarkStart.b("備傢傤傈", 6)], BookmarkStart.b("傦储傈", 6));
            }
            else
            {
                this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
            }
            this.writer.ᜁ();
        }

        // Auto writes nothing; any other value is written as its EnumStringMaps name in lower
        // case.
        if (pHasFormat.TextAlignment != TextAlignment.Auto)
        {
            this.writer.ᜃ(BookmarkStart.b("偱偳偵偷", 6), namespaceMap[BookmarkStart.b("偱偳偵偷", 6)]);
            this.writer.ᜀ(BookmarkStart.b("偹偻偽偿傁", 6), BookmarkStart.b("傃傅偿傁", 6), namespaceMap[BookmarkStart.b("偹偻偽偿傁", 6)], EnumStringMaps.NameFromTextAlignment(pHasFormat.TextAlignment).ToLower());
            this.writer.ᜁ();
        }

        // List data is written only when the format belongs to a Paragraph, and in the isUseist
        // case the owner's list format revision is cast to ListFormat.
        if (pHasFormat.OwnerBase is Paragraph)
        {
            ListFormat listFormat;
            if (isUseist)
            {
                listFormat = (pHasFormat.OwnerBase as Paragraph).ListFormat.FormatRevision.ᜀ() as ListFormat;
            }
            else
            {
                listFormat = para.ListFormat;
            }
            WriteListInfo(listFormat, isUseist);
        }

        WriteBorders(pHasFormat, 8);
        WriteShading(pHasFormat);
        WriteTabs(pHasFormat);

        // The element is written for any present key, and IsBidi is added as "false" only when it
        // is false.
        if (pHasFormat.HasKey(1560))
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            if (!pHasFormat.IsBidi)
            {
                this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], pHasFormat.IsBidi.ToString().ToLower());
            }
            this.writer.ᜁ();
        }

        WriteSpacing(pHasFormat);
        WriteParagraphIndents(pHasFormat);

        if (pHasFormat.HasKey(1022))
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            if (!pHasFormat.IsContextualSpacing)
            {
                this.writer.ᜀ(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
            }
            this.writer.ᜁ();
        }

        WriteSuppressAutoHyphens(pHasFormat);
        WriteMirrorIndents(pHasFormat);
        WriteParagraphJustification(pHasFormat, style);

        // OutlineLevel is cast to int and written as a decimal string; an underlying value of 2
        // becomes "2".
        if (pHasFormat.HasKey(1280))
        {
            this.writer.ᜃ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
            this.writer.ᜁ(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], ((int)pHasFormat.OutlineLevel).ToString());
            this.writer.ᜁ();
        }

        // The break character format exists only for a real paragraph, so format-only calls skip
        // it.
        if (para != null)
        {
            WriteCharacterFormat2(para.BreakCharacterFormat);
        }

        // Section properties go inside the last paragraph of a section: para has no next sibling,
        // has an owner body, is at the end of a section and ali() returns null. They are also
        // written only when the section is followed by another one and the normalized text holds
        // no carriage return.
        if (para != null && para.NextSibling == null && para.OwnerTextBody != null && para.IsEndOfSection && para.ali() == null)
        {
            Section sel = para.ᝎ();
            if (sel != null && sel.NextSibling != null)
            {
                string text = NormalizeNewlines(para.Text);
                if (!text.Contains("\r"))
                {
                    WriteSection(sel);
                }
            }
        }

        // Revision data is written after all current properties, and WriteXmlProperties is always
        // the final step.
        if (pHasFormat.IsChangedFormat)
        {
            WriteParagraphFormatRevision(pHasFormat);
        }

        WriteXmlProperties(pHasFormat);
    }
}
