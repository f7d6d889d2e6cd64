/*
 * Serializes Word structured document tags (content controls) as WordprocessingML through the
 * shared xmlWriter. Block and inline tags follow one sequence: open w:sdt, write the sdtPr
 * properties, add an optional sdtEndPr holding the break character's run formatting, write the
 * content, then close. Property writers emit a child element only when its source value is set, so
 * defaults leave no trace in the output. Each method closes every element it opens, so the output
 * stays balanced when these writers nest inside one another.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class WordXmlWriter : IDisposable
{
    /// <summary>
    /// Writes the inline form, whose content is a paragraph item collection rather than a body.
    /// sdtPr has to be written before sdtEndPr and the content because xmlWriter only appends in
    /// order.
    /// </summary>
    private void WriteInlineStructureTag(StructureDocumentTagInline A_0) {
        this.xmlWriter.WriteStartElement("sdt", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        this.WriteSdtProperties2(A_0.SDTProperties);
        // Without a break format, sdtEndPr is left out entirely rather than written empty.
        if (A_0.BreakCharacterFormat != null)
        {
            this.xmlWriter.WriteStartElement("sdtEndPr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            this.WriteRunProperties(A_0.BreakCharacterFormat);
            this.xmlWriter.WriteEndElement();
        }
        this.WriteParagraphItems2(A_0.SDTContent.Items);
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Wraps the items in a VML textbox element and writes each one with WriteParagraph2 in index
    /// order. An empty collection still produces an empty textbox element.
    /// </summary>
    private void WriteParagraphItems2(ParagraphItemCollection A_0) {
        this.xmlWriter.WriteStartElement("textbox", "urn:schemas-microsoft-com:vml");
        for (int i = 0; i < A_0.Count; i++)
        {
            WriteParagraph2(A_0[i]);
        }
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the block-level form, which matches the inline form except that WriteBody writes the
    /// content.
    /// </summary>
    private void WriteStructureTag(StructureDocumentTag A_0)
    {
        this.xmlWriter.WriteStartElement("sdt", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        this.WriteSdtProperties2(A_0.SDTProperties);
        if (A_0.BreakCharacterFormat != null)
        {
            this.xmlWriter.WriteStartElement("sdtEndPr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            this.WriteRunProperties(A_0.BreakCharacterFormat);
            this.xmlWriter.WriteEndElement();
        }
        this.WriteBody(A_0.SDTContent);
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Always opens sdtPr and writes CharacterFormat's run properties first, then the optional
    /// children in a fixed order. The type-specific part comes from WriteSdtProperties and is
    /// written only when SDTType is non-zero.
    /// </summary>
    private void WriteSdtProperties2(SDTProperties A_0) {
        decimal id;

        xmlWriter.WriteStartElement("sdtPr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        this.WriteRunProperties(A_0.CharacterFormat);
        if (A_0.SDTType != 0)
        {
            this.WriteSdtProperties(A_0);
        }
        // An Id of zero counts as absent. For example, an Id of 5 is written as an id element
        // whose w:val is "5".
        if (A_0.Id != 0)
        {
            xmlWriter.WriteStartElement("id", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            id = A_0.Id;
            xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", id.ToString());
            xmlWriter.WriteEndElement();
        }
        // Null and empty aliases are both skipped, the same rule that IsNullOrEmpty applies to Tag
        // below.
        if (A_0.Alias != null)
        {
            if (A_0.Alias != string.Empty)
            {
                xmlWriter.WriteStartElement("alias", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", A_0.Alias);
                xmlWriter.WriteEndElement();
            }
        }
        if (!string.IsNullOrEmpty(A_0.Tag))
        {
            xmlWriter.WriteStartElement("tag", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", A_0.Tag);
            xmlWriter.WriteEndElement();
        }
        // These flags are written as empty marker elements, and only when true.
        if (A_0.IsShowingPlaceHolder)
        {
            xmlWriter.WriteStartElement("showingPlcHdr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement();
        }
        if (A_0.Bibliograph)
        {
            xmlWriter.WriteStartElement("bibliograph", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement();
        }
        if (A_0.Citation)
        {
            xmlWriter.WriteStartElement("citation", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement();
        }
        // A LockSettings value of zero means no lock element is written.
        if (A_0.LockSettings != 0)
        {
            this.WriteLockSettings(A_0.LockSettings);
        }
        // Data binding is left out for rich text controls even when one is set.
        if (A_0.DataBinding != null && A_0.SDTType != SdtType.RichText)
        {
            this.WriteValueAttributes(A_0.DataBinding);
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes type, category and unique straight into whatever element is currently open, without a
    /// wrapper, so the caller must open the parent first. The attributes pass a namespace but no
    /// prefix, so XmlWriter resolves the prefix from the bindings already in scope.
    /// </summary>
    private void WriteDocPartProperties(SdtDocPart A_0) {
        if (!string.IsNullOrEmpty(A_0.BuildingBlockType))
        {
            xmlWriter.WriteStartElement("type", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteAttributeString("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", A_0.BuildingBlockType);
            xmlWriter.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(A_0.BuildingBlockCategory))
        {
            xmlWriter.WriteStartElement("category", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteAttributeString("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", A_0.BuildingBlockCategory);
            xmlWriter.WriteEndElement();
        }
        if (A_0.IsUnique)
        {
            xmlWriter.WriteStartElement("unique", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// The dataBinding element is always written, and each attribute is added only when its getter
    /// returns a non-empty string. If all three are empty, the element is written with no
    /// attributes.
    /// </summary>
    private void WriteValueAttributes(AttributeValueSource A_0) {
        this.xmlWriter.WriteStartElement("dataBinding", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        if (!string.IsNullOrEmpty(A_0.GetXPath()))
        {
            this.xmlWriter.WriteAttributeString("w", "xpath", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", A_0.GetXPath());
        }
        if (A_0.GetStoreItemId() != null)
        {
            if (A_0.GetStoreItemId() != string.Empty)
            {
                this.xmlWriter.WriteAttributeString("w", "storeItemID", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", A_0.GetStoreItemId());
            }
        }
        if (!string.IsNullOrEmpty(A_0.GetPrefixMappings()))
        {
            this.xmlWriter.WriteAttributeString("w", "prefixMappings", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", A_0.GetPrefixMappings());
        }
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Maps each of the three lock kinds to the matching w:val string inside one lock element.
    /// </summary>
    private void WriteLockSettings(LockSettingsType A_0)
    {
        this.xmlWriter.WriteStartElement("lock", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        switch (A_0)
        {
            case LockSettingsType.ContentLocked:
                {
                    this.xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "contentLocked");
                    break;
                }
            case LockSettingsType.SDTContentLocked:
                {
                    this.xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "sdtContentLocked");
                    break;
                }
            case LockSettingsType.SDTLocked:
                {
                    this.xmlWriter.WriteAttributeString("w", "val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main", "sdtLocked");
                    break;
                }
        }
        this.xmlWriter.WriteEndElement();
    }
}
