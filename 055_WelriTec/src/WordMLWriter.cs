/*
 * Writes structured document tags (content controls) and their property elements to the shared
 * xmlWriter field. Block and inline tags follow the same sequence: open the tag element, write its
 * properties through WriteSdtProperties2, optionally write a nested element holding the run
 * formatting of BreakCharacterFormat, write the content, then close the tag element. Inline tags
 * write their content as one wrapped sequence of paragraph items, while block tags pass their
 * content to WriteBody. Each method here pairs every start element it opens with an end element.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class WordMLWriter : IDisposable
{
    /// <summary>
    /// The property element is written before the optional break formatting and the content, so the
    /// children of the tag element appear in that order.
    /// </summary>
    private void WriteInlineDocumentTag(StructureDocumentTagInline bhm)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        WriteSdtProperties2(bhm.SDTProperties);
        // A null BreakCharacterFormat writes no formatting element at all, rather than an empty
        // one.
        if (bhm.BreakCharacterFormat != null)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            WriteRunProperties(bhm.BreakCharacterFormat);
            xmlWriter.WriteEndElement();
        }
        WriteParagraphItems2(bhm.SDTContent.Items);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// All items go inside one wrapper element in index order, each through WriteParagraph, and an
    /// empty collection still produces the wrapper with no children.
    /// </summary>
    private void WriteParagraphItems2(ParagraphItemCollection A_0)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        for (int i = 0; i < A_0.Count; i++)
        {
            WriteParagraph(A_0[i]);
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// This has the same sequence as WriteInlineDocumentTag, but the content is written through
    /// WriteBody instead of the paragraph-item wrapper.
    /// </summary>
    private void WriteDocumentTag(StructureDocumentTag A_0)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        WriteSdtProperties2(A_0.SDTProperties);
        if (A_0.BreakCharacterFormat != null)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
            WriteRunProperties(A_0.BreakCharacterFormat);
            xmlWriter.WriteEndElement();
        }
        WriteBody(A_0.SDTContent);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The character format is always written first. The other parts follow in a fixed order
    /// (type-specific properties, id, alias, tag, flags, locking, data binding), and each is
    /// written only when it is set.
    /// </summary>
    private void WriteSdtProperties2(SDTProperties A_0)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        WriteRunProperties(A_0.CharacterFormat);
        if (A_0.SDTType != SdtType.None)
        {
            WriteSdtProperties(A_0);
        }
        // An Id of 0 counts as unset and is skipped. Any other value is written as its ToString
        // text.
        if (A_0.Id != 0)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), A_0.Id.ToString());
            xmlWriter.WriteEndElement();
        }
        // Null and empty strings are treated alike here and for Tag below: both skip the element.
        if (!string.IsNullOrEmpty(A_0.Alias))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), A_0.Alias);
            xmlWriter.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(A_0.Tag))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 15), BookmarkStart.b("", 15), BookmarkStart.b("", 15), A_0.Tag);
            xmlWriter.WriteEndElement();
        }
        // This flag and the two after it are written as empty marker elements. A false flag writes
        // nothing.
        if (A_0.IsShowingPlaceHolder)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            xmlWriter.WriteEndElement();
        }
        if (A_0.Bibliograph)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            xmlWriter.WriteEndElement();
        }
        if (A_0.Citation)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
            xmlWriter.WriteEndElement();
        }
        // The default enum value means no locking and writes nothing. A non-default value that
        // WriteLockSettings does not match still produces an empty lock element.
        if (A_0.LockSettings != default(LockSettingsType))
        {
            WriteLockSettings(A_0.LockSettings);
        }
        // Data binding is left out for rich text tags, even when a binding is present.
        if (A_0.DataBinding != null && A_0.SDTType != SdtType.RichText)
        {
            WriteDataBindingAttributes(A_0.DataBinding);
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Each of the three parts is optional, so a part with no building block type, no category and
    /// IsUnique false writes nothing.
    /// </summary>
    private void WriteDocPartProperties(SdtDocPart A_0)
    {
        if (!string.IsNullOrEmpty(A_0.BuildingBlockType))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3), A_0.BuildingBlockType);
            xmlWriter.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(A_0.BuildingBlockCategory))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 3), BookmarkStart.b("", 3), A_0.BuildingBlockCategory);
            xmlWriter.WriteEndElement();
        }
        if (A_0.IsUnique)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Each of the three values becomes an attribute only when it is non-empty. If all are empty,
    /// the element is still written, with no attributes.
    /// </summary>
    private void WriteDataBindingAttributes(DataBinding A_0)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        if (!string.IsNullOrEmpty(A_0.ᜁ()))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1), A_0.ᜁ());
        }
        if (!string.IsNullOrEmpty(A_0.ᜂ()))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1), A_0.ᜂ());
        }
        if (!string.IsNullOrEmpty(A_0.ᜀ()))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1), A_0.ᜀ());
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Each handled lock kind writes exactly one attribute. Any other value leaves the element
    /// empty but still written.
    /// </summary>
    private void WriteLockSettings(LockSettingsType A_0)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
        switch (A_0)
        {
            case LockSettingsType.ContentLocked:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), BookmarkStart.b("", 16), BookmarkStart.b("", 16));
                break;
            case LockSettingsType.SDTContentLocked:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), BookmarkStart.b("", 16), BookmarkStart.b("", 16));
                break;
            case LockSettingsType.SDTLocked:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), BookmarkStart.b("", 16), BookmarkStart.b("", 16));
                break;
        }
        xmlWriter.WriteEndElement();
    }
}
