/*
 * Turns the document's sections into XML through the shared xmlWriter, reading content from msg.
 * WriteSections rejects an empty section list and passes each section to WriteSection2.
 * WriteSection2 may add a trailing paragraph to a section before it is written, then hands its
 * body regions to WriteRegion. WriteRegion sends each region by its type to the paragraph, table
 * or structured document tag writer. Both tag writers emit a properties element through
 * WriteSdtProperties2 before their content, and every start element is closed by a matching end
 * element.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using ClipboardData = Spire.CompoundFile.Doc.ClipboardData;

internal partial class DocumentXmlWriter
    : IDisposable
{
    /// <summary>
    /// Writes sections
    /// </summary>
    private void WriteSections()
    {
        // The empty check runs before any element is opened, so a document with no sections throws
        // without writing partial output.
        if (msg.Sections.Count == 0)
            throw new Exception(ClipboardData.b("", 1));
        // This wrapper stays open while every section is written and is closed only after the
        // loop, so each section's output nests inside it.
        xmlWriter.WriteStartElement(ClipboardData.b("", 1), ClipboardData.b("", 1));
        foreach (Section section in msg.Sections)
            WriteSection2(section);
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Writes section
    /// </summary>
    /// <param name="section">Section object</param>
    private void WriteSection2(Section section)
    {
        // A section counts as last only when it has no next sibling, and this flag decides both
        // the padding below and the final WriteSection call.
        bool isLastSection = false;
        if (section.NextSibling == null)
            isLastSection = true;
        // Only sections that are not last are padded, and the paragraph is added to the document
        // model itself, not just to the output.
        if (section.Body.ChildObjects.Count == 0 && !isLastSection)
            section.AddParagraph();
        // This check runs after the empty-body check. An empty section gains one paragraph above,
        // so its last item is no longer a table. A section whose body is [Paragraph, Table]
        // becomes [Paragraph, Table, Paragraph].
        if (section.Body.ChildObjects.LastItem is Table && !isLastSection)
            section.AddParagraph();
        WriteRegions(section.Body.Items, isLastSection);
        // WriteSection runs after the regions, so its output follows the last section's body
        // content.
        if (isLastSection)
            WriteSection(section);
    }
    /// <summary>
    /// Writes body regions
    /// </summary>
    /// <param name="bodyRegions">body regions</param>
    /// <param name="isLastSection">Indicates whether the regions belong to the last section.</param>
    private void WriteRegions(BodyRegionCollection bodyRegions,
        bool isLastSection)
    {
        for (int i = 0; i < bodyRegions.Count; ++i)
        {
            // Each region gets the same isLastSection flag, but WriteRegion passes it on only to
            // paragraphs.
            WriteRegion(bodyRegions[i], isLastSection);
        }
    }
    /// <summary>
    /// Writes body region
    /// </summary>
    /// <param name="bodyRegion">Body region</param>
    /// <param name="isLastSection">Indicates whether the region belongs to the last section.</param>
    private void WriteRegion(BodyRegion bodyRegion,
        bool isLastSection)
    {
        DocumentObjectType type;
        // A null region throws here, so the switch never reads a type from null.
        if (bodyRegion == null)
            throw new ArgumentException(ClipboardData.b("", 6));
        type = bodyRegion.DocumentObjectType;
        // The 'as' casts depend on DocumentObjectType matching the runtime class, because a
        // mismatched object would reach the writer as null.
        switch (type)
        {
            case DocumentObjectType.Paragraph:
                WriteParagraph(bodyRegion as Paragraph,
                    isLastSection);
                return;
            case DocumentObjectType.Table:
                WriteTable(bodyRegion as Table);
                return;
            case DocumentObjectType.StructureDocumentTag:
                WriteStructureDocumentTag(bodyRegion as
                    StructureDocumentTag);
                return;
            // Any other region type writes nothing and is skipped without an error.
            default:
                return;
        }
    }
    // SDT paragraph-level content element in an XML document
    // [Note: This content consists of runs (for standard text), sub-paragraph
    // content elements for arbitrary content, etc. end note]
    private void WriteInlineStructureDocumentTag(StructureDocumentTagInline sdt)
    {
        // The inline tag writes its properties, then the break format if there is one, and then
        // its paragraph items, all inside this element.
        xmlWriter.WriteStartElement(ClipboardData.b("", 13), ClipboardData.b("", 13));
        WriteSdtProperties2(sdt.SDTProperties);
        // The break character format gets its own child element only when it is set.
        if (sdt.BreakCharacterFormat != null)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 13), ClipboardData.b("", 13));
            WriteCharacterFormat3(sdt.BreakCharacterFormat);
            xmlWriter.WriteEndElement();
        }
        WriteParagraphItems2(sdt.SDTContent.Items);
        xmlWriter.WriteEndElement();
    }

    private void WriteParagraphItems2(ParagraphItemCollection items)
    {
        // All items share one wrapping element and are written in collection order, so an empty
        // collection gives an empty element.
        xmlWriter.WriteStartElement(ClipboardData.b("", 11), ClipboardData.b("", 11));
        for (int j = 0; j < items.Count; ++j)
        {
            WriteParagraph(items[j]);
        }
        xmlWriter.WriteEndElement();
    }

    // SDT content element for block-level content in an XML document
    // [Note: This content consists of paragraphs, tables, etc. end note]
    private void WriteStructureDocumentTag(StructureDocumentTag sdt)
    {
        // The block-level tag follows the same order as the inline one, but its content is written
        // as a Body. The cast throws if SDTContent is not a Body.
        xmlWriter.WriteStartElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
        WriteSdtProperties2(sdt.SDTProperties);
        if (sdt.BreakCharacterFormat != null)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
            WriteCharacterFormat3(sdt.BreakCharacterFormat);
            xmlWriter.WriteEndElement();
        }
        WriteBody((Body)sdt.SDTContent);
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// The character format is always written first, and the optional children then follow in a
    /// fixed order.
    /// </summary>
    void WriteSdtProperties2(SDTProperties sdtPr)
    {
        xmlWriter.WriteStartElement(ClipboardData.b("", 2), ClipboardData.b("", 2));
        WriteCharacterFormat3(sdtPr.CharacterFormat);
        // Type-specific properties are written only when the tag has a type other than None.
        if (sdtPr.SDTType != SdtType.None)
        {
            WriteSdtProperties(sdtPr);
        }
        // An Id of zero is treated as unset and writes no element.
        if (sdtPr.Id != 0)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 2), ClipboardData.b("", 2));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 2), ClipboardData.b("", 2), ClipboardData.b("", 2), sdtPr.Id.ToString());
            xmlWriter.WriteEndElement();
        }
        // This null-or-empty test skips an Alias in the same cases that IsNullOrEmpty skips a Tag.
        if (sdtPr.Alias != null && sdtPr.Alias != string.Empty)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 2), ClipboardData.b("", 2));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 2), ClipboardData.b("", 2), ClipboardData.b("", 2), sdtPr.Alias);
            xmlWriter.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(sdtPr.Tag))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 2), ClipboardData.b("", 2));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 2), ClipboardData.b("", 2), ClipboardData.b("", 2), sdtPr.Tag);
            xmlWriter.WriteEndElement();
        }
        // Each of these boolean flags is written as an empty element, so its presence means true
        // and its absence means false.
        if (sdtPr.IsShowingPlaceHolder)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 2), ClipboardData.b("", 2));
            xmlWriter.WriteEndElement();
        }
        if (sdtPr.Bibliograph)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 2), ClipboardData.b("", 2));
            xmlWriter.WriteEndElement();
        }
        if (sdtPr.Citation)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 2), ClipboardData.b("", 2));
            xmlWriter.WriteEndElement();
        }
        if (sdtPr.LockSettings != LockSettingsType.None)
        {
            WriteLockSettings(sdtPr.LockSettings);
        }
        // The data binding is left out for RichText tags even when one is set.
        if (sdtPr.DataBinding != null && sdtPr.SDTType != SdtType.RichText)
        {
            WriteDataBinding(sdtPr.DataBinding);
        }
        xmlWriter.WriteEndElement();
    }
    void WriteDocPart(SdtDocPart part)
    {
        // No wrapper element is opened here, so the caller must already have a parent open. This
        // method adds up to three children to it.
        if (!string.IsNullOrEmpty(part.BuildingBlockType))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 9), ClipboardData.b("", 9));
            // This overload takes a local name, a namespace and a value, with no explicit prefix.
            xmlWriter.WriteAttributeString(ClipboardData.b("", 9), ClipboardData.b("", 9), part.BuildingBlockType);
            xmlWriter.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(part.BuildingBlockCategory))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 9), ClipboardData.b("", 9));
            xmlWriter.WriteAttributeString(ClipboardData.b("", 9), ClipboardData.b("", 9), part.BuildingBlockCategory);
            xmlWriter.WriteEndElement();
        }
        // IsUnique is written as an empty element only when it is true.
        if (part.IsUnique)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", 9), ClipboardData.b("", 9));
            xmlWriter.WriteEndElement();
        }
    }
}
