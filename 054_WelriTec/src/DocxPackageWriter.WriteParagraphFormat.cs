/*
 * Writes a paragraph's formatting through the shared writer as property groups in a fixed order.
 * The style reference comes first. It is resolved from the paragraph or, for revisions, from the
 * base format's owner, then matched against the document's style-name map. Most flag-like
 * properties are written only when their key is set on the format. Frame, list, border, shading,
 * tab, spacing, indent, hyphenation, layout and alignment output is handed to sibling Write
 * methods, followed by the paragraph mark's character properties, an optional section block,
 * revision data and WriteXmlProps. The method reads and clears the isStyleOpen field and relies on
 * document, writer and namespaceMap being ready.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// format is dereferenced throughout and must not be null; paragraph may be null, which skips
    /// the paragraph-based style lookup, cell handling, character properties and section output,
    /// while isRevision switches both the style source and the list format to revision data.
    /// </summary>
    private void WriteParagraphFormat(ParagraphFormat format, Paragraph paragraph, bool isRevision)
    {
        IParagraphStyle paragraphStyle = null;
        // A style needs a source: either a paragraph, or a revision whose format has a BaseFormat;
        // otherwise no style reference is written and paragraphStyle stays null.
        if (paragraph != null || (isRevision && format.BaseFormat != null))
        {
            if (isRevision)
            {
                // The as-cast yields null when the base format's owner is not an IParagraphStyle,
                // and then nothing is written for the style.
                paragraphStyle = format.BaseFormat.OwnerBase as IParagraphStyle;
            }
            else
            {
                paragraphStyle = paragraph.GetStyle();
            }
            if (paragraphStyle != null && paragraphStyle.Name != spr11981.z16)
            {
                Dictionary<string, string> styleNameIds = this.document.StyleNameIds;
                // The map is keyed by id with names as values, so the name is searched among
                // values and the matching key is what gets written.
                if (styleNameIds.ContainsValue(paragraphStyle.Name))
                {
                    // Several keys can share one name; the first key that equals StyleId, or whose
                    // mapped name with spr11981.z16 removed equals StyleId, is written and the
                    // loop stops, and if none qualify no style reference appears.
                    foreach (string key in styleNameIds.Keys)
                    {
                        if (styleNameIds[key] != paragraphStyle.Name)
                        {
                            continue;
                        }
                        if (key == paragraphStyle.StyleId
                            || styleNameIds[key].Replace(spr11981.z16, string.Empty) == paragraphStyle.StyleId)
                        {
                            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
                            this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], key);
                            this.writer.aexs();
                            break;
                        }
                    }
                }
                else
                {
                    this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
                    // StyleId is preferred, and Name is used only when StyleId is null or empty;
                    // either way spr11981.z16 text is stripped before writing.
                    string styleName = !string.IsNullOrEmpty(paragraphStyle.StyleId) ? paragraphStyle.StyleId : paragraphStyle.Name;
                    this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], styleName.Replace(spr11981.z16, string.Empty));
                    this.writer.aexs();
                }
            }
        }
        // Clearing isStyleOpen before GetOwnerContainer means later cell paragraphs skip this step
        // until the flag is set again elsewhere.
        if (paragraph != null && paragraph.IsInCell && this.isStyleOpen)
        {
            this.isStyleOpen = false;
            this.GetOwnerContainer(paragraph);
        }
        // DivId is checked with HasValue rather than HasKey, and its integer is written as a
        // decimal string.
        if (format.HasValue(1461))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            int divId = format.DivId;
            this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], divId.ToString());
            this.writer.aexs();
        }
        // KeepFollow, KeepLines, PageBreakBefore, WordWrap and contextual spacing share one
        // pattern: the element is written whenever the key is present, and the four-argument aexs
        // call is made only when the value is false.
        if (format.HasKey(1050))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (!format.KeepFollow)
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            this.writer.aexs();
        }
        if (format.HasKey(1040))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (!format.KeepLines)
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            this.writer.aexs();
        }
        // Unlike the groups around it, overflow punctuation is written only when the key is set
        // and the value is false; a true value emits nothing.
        if (format.HasKey(1090) && !format.OverflowPunc)
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            this.writer.aexs();
        }
        if (format.HasKey(1060))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (!format.PageBreakBefore)
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            this.writer.aexs();
        }
        // A non-default frame on the format is written directly; otherwise a cell paragraph, in a
        // table that is not itself a frame, whose style has a frame the format lacks, goes through
        // WriteFrame with true.
        if (!format.Frame.IsDefault)
        {
            this.WriteFrame(format);
        }
        else if (paragraph != null
            && paragraph.ParaStyle != null
            && paragraph.ParaStyle.ParagraphFormat != null
            && paragraph.ParaStyle.ParagraphFormat.IsFrame
            && !format.IsFrame
            && paragraph.IsInCell
            && paragraph.OwnerTextBody.Owner.Owner is Table
            && !(paragraph.OwnerTextBody.Owner.Owner as Table).IsFrame)
        {
            this.WriteFrame(format, true);
        }
        if (format.HasKey(1080))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (!format.WordWrap)
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            this.writer.aexs();
        }
        // TopLinePunctuation, SuppressLineNumbers and FrameSuppressOverlap each need both the key
        // and a true value, and then get aexu followed by aexs with no arguments.
        if (format.HasKey(1100) && format.TopLinePunctuation)
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            this.writer.aexs();
        }
        if (format.HasKey(1130) && format.SuppressLineNumbers)
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            this.writer.aexs();
        }
        if (format.HasKey(1660) && format.FrameSuppressOverlap)
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            this.writer.aexs();
        }
        // Widow control, AutoSpaceDE, AutoSpaceDN, AdjustRightIndent and SnapToGrid always make
        // the four-argument aexs call when their key is set, with the branch chosen by the
        // boolean.
        if (format.HasKey(1470))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (format.IsWidowControl)
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            else
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            this.writer.aexs();
        }
        if (format.HasKey(1240))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (format.AutoSpaceDE)
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            else
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            this.writer.aexs();
        }
        if (format.HasKey(1250))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (format.AutoSpaceDN)
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            else
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            this.writer.aexs();
        }
        if (format.HasKey(1270))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (format.AdjustRightIndent)
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            else
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            this.writer.aexs();
        }
        if (format.HasKey(1260))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (format.SnapToGrid)
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            else
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            this.writer.aexs();
        }
        // Auto alignment is skipped; any other value is written as its enum member name in lower
        // case.
        if (format.TextAlignment != TextAlignment.Auto)
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], format.TextAlignment.ToString().ToLower());
            this.writer.aexs();
        }
        // List output needs the format's owner to be a Paragraph. A revision takes the list from
        // the owner's revision data via abui, and the as-cast gives null if that is not a
        // ListFormat. The non-revision branch reads the paragraph argument, so that argument must
        // be non-null here.
        if (format.OwnerBase is Paragraph)
        {
            ListFormat listFormat;
            if (isRevision)
            {
                listFormat = (format.OwnerBase as Paragraph).ListFormat.FormatRevision.abui() as ListFormat;
            }
            else
            {
                listFormat = paragraph.ListFormat;
            }
            this.WriteList(listFormat, isRevision);
        }
        // Borders, shading and tabs are called for every format, with no key check at this level.
        this.WriteParagraphBorders(format, 8);
        this.WriteShading(format);
        this.WriteTabs(format);
        // With the key set, the value attribute is added only when IsBidi is false, so the written
        // text is always the lower-cased string "false".
        if (format.HasKey(1560))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (!format.IsBidi)
            {
                bool isBidi = format.IsBidi;
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], isBidi.ToString().ToLower());
            }
            this.writer.aexs();
        }
        this.WriteSpacing(format);
        this.WriteParagraphIndents(format);
        if (format.HasKey(1022))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            if (!format.IsContextualSpacing)
            {
                this.writer.aexs(spr11981.z16, spr11981.z16, this.namespaceMap[spr11981.z16], spr11981.z16);
            }
            this.writer.aexs();
        }
        this.WriteHyphenation(format);
        this.WriteParagraphLayout(format);
        // WriteAlignment also receives the resolved style, which is null when no style source
        // existed or the lookup cast failed.
        this.WriteAlignment(format, paragraphStyle);
        if (format.HasKey(1280))
        {
            this.writer.aexu(spr11981.z16, this.namespaceMap[spr11981.z16]);
            // The cast to byte runs in the default unchecked context, so a level outside 0 to 255
            // wraps, e.g. 256 becomes 0 and 257 becomes 1.
            byte outlineLevel = (byte)format.OutlineLevel;
            this.writer.aexr(spr11981.z16, this.namespaceMap[spr11981.z16], outlineLevel.ToString());
            this.writer.aexs();
        }
        // The paragraph mark's character formatting comes from the paragraph itself, so it is
        // written only when one is passed.
        if (paragraph != null)
        {
            this.WriteCharacterProperties(paragraph.BreakCharacterFormat);
        }
        // Section properties go on the last paragraph of a text body that ends a section outside
        // any header or footer.
        if (paragraph != null
            && paragraph.NextSibling == null
            && paragraph.OwnerTextBody != null
            && paragraph.IsEndOfSection
            && paragraph.GetOwnerHeaderFooter() == null)
        {
            Section section = paragraph.GetOwnerSection();
            // Only a section with a following sibling is written here, so the last section never
            // gets a section block from this method.
            if (section != null && section.NextSibling != null)
            {
                string text = this.NormalizeLineBreaks(paragraph.Text);
                // After NormalizeLineBreaks, any remaining carriage return in the paragraph text
                // suppresses the section output.
                if (!text.Contains("\r"))
                {
                    this.WriteSection(section);
                }
            }
        }
        // Revision properties are written only for changed formats, and WriteXmlProps runs last
        // for every format.
        if (format.IsChangedFormat)
        {
            this.WriteParagraphFormatRevision(format);
        }
        this.WriteXmlProps(format);
    }
}
