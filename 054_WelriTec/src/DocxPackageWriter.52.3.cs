/*
 * Writes a paragraph's formatting as a sequence of child elements through the shared forward-only
 * XML writer, taking namespace URIs from namespaceMap and resolving style ids through
 * adit.StyleNameIds. WriteParagraph first writes a style reference, taken from the paragraph's own
 * style or, when isBase is set, from the owner of the base format. It then writes each flag or
 * value whose key is present on the format. Borders, shading, tabs, spacing, indents, frames,
 * section properties and revisions are handed to other methods of the class. Because the writer
 * cannot go back, the order of the statements below is the order of the elements in the output.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : System.IDisposable
{
    /// <summary>
    /// Writes the properties of a paragraph format, following its base style when requested.
    /// </summary>
    private void WriteParagraph(ParagraphFormat paragraphFormat, Paragraph paragraph, bool isBase)
    {
        // Declared outside the branch because WriteParagraphAlignment receives it near the end; it
        // stays null when there is no paragraph and no base format is asked for.
        IParagraphStyle paragraphStyle = null;
        if (paragraph != null || (isBase && paragraphFormat.BaseFormat != null))
        {
            // isBase takes priority: when it is true the style comes from BaseFormat.OwnerBase
            // even if a paragraph was passed, and the cast leaves null when that owner is not an
            // IParagraphStyle.
            if (isBase)
                paragraphStyle = paragraphFormat.BaseFormat.OwnerBase as IParagraphStyle;
            else
                paragraphStyle = paragraph.GetStyle();

            // The reference is written only when a style was found and its Name differs from one
            // fixed string, so a style with that name produces no element at all.
            if (paragraphStyle != null && paragraphStyle.Name != ColumnCollection.b("", 10))
            {
                writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
                Dictionary<string, string> styleNameIds = adit.StyleNameIds;
                // StyleNameIds maps style id to style name, so ContainsValue asks whether any
                // known id carries this style's name before the keys are scanned.
                if (styleNameIds.ContainsValue(paragraphStyle.Name))
                {
                    foreach (string styleId in styleNameIds.Keys)
                    {
                        // A key matches when its name equals the style's Name and either the key
                        // itself equals StyleId or the name, with a fixed substring removed,
                        // equals StyleId; the first match is written and the loop stops, and if no
                        // key matches, the element is closed without the attribute.
                        if (styleNameIds[styleId] == paragraphStyle.Name
                            && (styleId == paragraphStyle.StyleId
                                || styleNameIds[styleId].Replace(ColumnCollection.b("", 10), string.Empty) == paragraphStyle.StyleId))
                        {
                            writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], styleId);
                            break;
                        }
                    }
                }
                else
                {
                    // Fallback for names not in the map: StyleId is preferred, and Name is used
                    // only when StyleId is null or empty.
                    string styleName;
                    if (!string.IsNullOrEmpty(paragraphStyle.StyleId))
                        styleName = paragraphStyle.StyleId;
                    else
                        styleName = paragraphStyle.Name;
                    writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], styleName.Replace(ColumnCollection.b("", 10), string.Empty));
                }
                writer.WriteEndElement();
            }
        }

        // adks is cleared before the export, so ExportParagraphStyle runs for the first in-cell
        // paragraph seen while the flag is true, and later in-cell paragraphs skip it as long as
        // it stays false.
        if (paragraph != null && paragraph.IsInCell && adks)
        {
            adks = false;
            this.ExportParagraphStyle(paragraph);
        }

        // This check uses HasValue rather than HasKey like the others; DivId is written in its
        // ToString form.
        if (paragraphFormat.HasValue(1461))
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], paragraphFormat.DivId.ToString());
            writer.WriteEndElement();
        }

        // For this element and the next three, the element is written whenever the key is present,
        // and the fixed attribute is added only when the property is false, so a bare element
        // stands for true.
        if (paragraphFormat.HasKey(1050))
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            if (!paragraphFormat.KeepFollow)
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            writer.WriteEndElement();
        }

        if (paragraphFormat.HasKey(1040))
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            if (!paragraphFormat.KeepLines)
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            writer.WriteEndElement();
        }

        // This one differs: the element appears only when OverflowPunc is false, and nothing is
        // written when it is true.
        if (paragraphFormat.HasKey(1090) && !paragraphFormat.OverflowPunc)
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            writer.WriteEndElement();
        }

        if (paragraphFormat.HasKey(1060))
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            if (!paragraphFormat.PageBreakBefore)
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            writer.WriteEndElement();
        }

        // A frame defined on the format itself takes precedence; otherwise a paragraph in a cell
        // whose style is a frame is written with the second argument true, but only when the
        // owning table is not itself a frame.
        if (paragraphFormat.IsFrame)
        {
            this.WriteFrame(paragraphFormat);
        }
        else if (paragraph != null
            && paragraph.ParaStyle != null
            && paragraph.ParaStyle.ParagraphFormat != null
            && paragraph.ParaStyle.ParagraphFormat.IsFrame
            && paragraph.IsInCell
            && paragraph.OwnerTextBody.Owner.Owner is Table
            && !(paragraph.OwnerTextBody.Owner.Owner as Table).IsFrame)
        {
            this.WriteFrame(paragraphFormat, true);
        }

        // These four are empty marker elements, written only when the key is present and the
        // property is true.
        if (paragraphFormat.HasKey(1080) && paragraphFormat.WordWrap)
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            writer.WriteEndElement();
        }

        if (paragraphFormat.HasKey(1100) && paragraphFormat.TopLinePunctuation)
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            writer.WriteEndElement();
        }

        if (paragraphFormat.HasKey(1130) && paragraphFormat.SuppressLineNumbers)
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            writer.WriteEndElement();
        }

        if (paragraphFormat.HasKey(1660) && paragraphFormat.FrameSuppressOverlap)
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            writer.WriteEndElement();
        }

        // For this element and the next three, the element is always written when the key is
        // present, and the attribute value is one of two fixed strings chosen by the property.
        if (paragraphFormat.HasKey(1470))
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            if (paragraphFormat.IsWidowControl)
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            else
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            writer.WriteEndElement();
        }

        if (paragraphFormat.HasKey(1240))
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            if (paragraphFormat.AutoSpaceDE)
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            else
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            writer.WriteEndElement();
        }

        if (paragraphFormat.HasKey(1250))
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            if (paragraphFormat.AutoSpaceDN)
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            else
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            writer.WriteEndElement();
        }

        if (paragraphFormat.HasKey(1270))
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            if (paragraphFormat.AdjustRightIndent)
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            else
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            writer.WriteEndElement();
        }

        if (paragraphFormat.HasKey(1260))
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            if (paragraphFormat.SnapToGrid)
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            else
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], ColumnCollection.b("", 10));
            writer.WriteEndElement();
        }

        // Auto is left out; any other alignment is written as the member's name in lower case.
        if (paragraphFormat.TextAlignment != TextAlignment.Auto)
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], paragraphFormat.TextAlignment.ToString().ToLower());
            writer.WriteEndElement();
        }

        // The calls from here on are made in the order their output must appear, so moving one
        // changes the element order in the written properties.
        this.IsPageFieldResult(paragraph);
        this.WriteBorders(paragraphFormat, 8);
        this.WriteParagraphShading(paragraphFormat);
        this.WriteTabs(paragraphFormat);

        // The attribute appears only when IsBidi is false, and then bool.ToString().ToLower()
        // gives "false"; a true value is written as a bare element.
        if (paragraphFormat.HasKey(1560))
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            if (!paragraphFormat.IsBidi)
                writer.WriteAttributeString(ColumnCollection.b("", 10), ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], paragraphFormat.IsBidi.ToString().ToLower());
            writer.WriteEndElement();
        }

        this.WriteSpacing(paragraphFormat);
        this.WriteParagraphIndents(paragraphFormat);

        if (paragraphFormat.HasKey(1022) && paragraphFormat.IsContextualSpacing)
        {
            writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            writer.WriteEndElement();
        }

        // paragraphStyle may still be null here when no style was resolved above.
        this.WriteAutoHyphenSuppression(paragraphFormat);
        this.WriteMirrorIndents(paragraphFormat);
        this.WriteParagraphAlignment(paragraphFormat, paragraphStyle);

        if (paragraphFormat.HasKey(1280))
        {
            // The cast to byte keeps only the low eight bits, and only levels 0 to 8 are written;
            // a level of 9 or more produces no element, so 3 gives "3" and 9 is skipped.
            byte outlineLevel = (byte)paragraphFormat.OutlineLevel;
            if (outlineLevel < 9)
            {
                writer.WriteStartElement(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
                // Unlike the other attributes, this one uses the overload with no prefix argument:
                // local name, namespace and value.
                writer.WriteAttributeString(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)], outlineLevel.ToString());
                writer.WriteEndElement();
            }
        }

        // The paragraph's break character format is written inside the paragraph properties; a
        // style or base format with no paragraph skips it.
        if (paragraph != null)
            this.WriteCharacterFormat(paragraph.BreakCharacterFormat);

        // Section properties are attached here only to the last paragraph of a top-level body that
        // ends a section.
        if (paragraph != null
            && paragraph.NextSibling == null
            && paragraph.OwnerTextBody != null
            && paragraph.IsEndOfSection
            && paragraph.GetNestingOwner() == null)
        {
            Section section = paragraph.GetOwnerSection();
            // Nothing is written for the document's final section, which has no NextSibling.
            if (section != null && section.NextSibling != null)
            {
                string text = this.NormalizeNewlines(paragraph.Text);
                // After NormalizeNewlines, the section is written only when the text holds no
                // carriage return.
                if (!text.Contains('\r'.ToString()))
                    this.WriteSection2(section);
            }
        }

        // The revision record for a changed format is written after all current properties.
        if (paragraphFormat.IsChangedFormat)
            this.WriteFormatRevision(paragraphFormat);

        // Extra XML properties stored on the format base are written last.
        this.WriteXmlProperties((FormatBase)paragraphFormat);
    }
}
