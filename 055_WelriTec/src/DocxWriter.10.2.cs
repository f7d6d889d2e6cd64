/*
 * Writes pieces of a document's settings and list data as XML through the shared xmlWriter field,
 * reading values from the document field. Each settings writer emits at most a small element, and
 * only when an option holds a particular value. WriteFootnoteProperties can hand off to
 * WriteEndnoteProperties. SavePackage points xmlWriter at a fresh MemoryStream, writes a root
 * element with list content, flushes it and passes the stream to archive. Any writer called after
 * SavePackage writes into that stream until xmlWriter is replaced again.
 */
using System;
using System.IO;
using WelriTec;

internal partial class DocxWriter : IDisposable
{
    private void WriteProtection(WelriTec.ProtectionType protectionType)
    {
        // Stays empty for any protection type that none of the four cases match, and the check
        // below then returns without writing an element.
        string editMode = string.Empty;

        switch (protectionType)
        {
            case WelriTec.ProtectionType.AllowOnlyRevisions:
                editMode = BookmarkStart.b("", 0);
                break;
            case WelriTec.ProtectionType.AllowOnlyComments:
                editMode = BookmarkStart.b("", 0);
                break;
            case WelriTec.ProtectionType.AllowOnlyFormFields:
                editMode = BookmarkStart.b("", 0);
                break;
            case WelriTec.ProtectionType.AllowOnlyReading:
                editMode = BookmarkStart.b("", 0);
                break;
        }

        if (editMode == string.Empty)
        {
            return;
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), editMode);
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));

        // A nonzero value from gtt() adds the hash attributes. At zero, the element carries only
        // the edit mode and the attribute written just above.
        if (document.DOP.gtt() != 0U)
        {
            KeyDeriver deriver = new KeyDeriver();
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), 4.ToString());
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), 100000.ToString());
            // The salt is made first because the hash is computed from it and the same gtt()
            // value. Both are written Base64-encoded, hash before salt. For example, 16 salt bytes
            // encode to a 24-character Base64 string.
            byte[] salt = deriver.ᜀ(16);
            byte[] hash = deriver.ᜀ(salt, document.DOP.gtt());
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), Convert.ToBase64String(hash));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), Convert.ToBase64String(salt));
        }

        // Closes the element in both paths, so any attribute added to it must be written before
        // this line.
        xmlWriter.WriteEndElement();
    }

    private void WriteVariables(WelriTec.VariableCollection variables)
    {
        // An empty collection still yields this outer element, with no children.
        xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
        string value = string.Empty;

        foreach (string name in variables.Items.Keys)
        {
            if (variables.Items.ContainsKey(name))
            {
                value = variables.Items[name];
            }

            // One child element per entry, holding the key and its value as attributes.
            xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), name);
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), value);
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
    }

    private void WriteDefaultSection()
    {
        WriteSectionFootnotes(null, false);
    }

    private void WriteEndnoteProperties()
    {
        // Writes only when the endnote position equals the enum's default value. Any other
        // position writes nothing here.
        if (document.EndnoteOptions.Position == default(WelriTec.EndnotePosition))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), BookmarkStart.b("", 8));
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteFootnoteProperties()
    {
        // This position writes its own element and returns, so the endnote path below is skipped.
        if (document.FootnoteOptions.Position == WelriTec.FootnotePosition.PrintImmediatelyBeneathText)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1));
            xmlWriter.WriteEndElement();
            return;
        }

        // With the footnote position at its default, the output depends on the endnote position,
        // because WriteEndnoteProperties writes only if that is also at its default. Other
        // footnote positions write nothing.
        if (document.FootnoteOptions.Position == default(WelriTec.FootnotePosition))
        {
            WriteEndnoteProperties();
        }
    }

    /// <summary>
    /// Writes one element whose single attribute is value in text form, so -5 becomes "-5".
    /// </summary>
    private void WriteIntElement(bool useAlternateName, int value)
    {
        string elementName;
        if (useAlternateName)
        {
            elementName = BookmarkStart.b("", 7);
        }
        else
        {
            elementName = BookmarkStart.b("", 7);
        }

        xmlWriter.WriteStartElement(elementName, BookmarkStart.b("", 7));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), value.ToString());
        xmlWriter.WriteEndElement();
    }

    private void SavePackage()
    {
        // Returns without touching xmlWriter or archive when there are neither list styles nor
        // overrides.
        if (document.ListStyles.Count == 0 && document.ListOverrides.Count == 0)
        {
            return;
        }

        MemoryStream stream = new MemoryStream();
        // Replaces the shared writer, so output from here on goes to this stream instead of to any
        // earlier target.
        xmlWriter = CreateXmlWriter(stream);
        ᜆ(true);
        xmlWriter.WriteStartElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        // Sixteen attributes follow, each given as prefix, local name, a null namespace and a
        // value. All of them are placed on the root element before any child is written.
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));

        // If only overrides exist, the root is written with no children. Overrides are written
        // only alongside list styles, after the abstract lists, the abstract numbers and the ids.
        if (document.ListStyles.Count > 0)
        {
            WriteAbstractLists(document.ListStyles);
            WriteAbstractNums(document.ListStyles);
            WriteNumIds(document.ListStyles);
            WriteListOverrides(document.ListOverrides);
        }

        xmlWriter.WriteEndElement();
        // Pushes buffered XML into the stream before it is handed to archive. Without this step
        // the stream could be incomplete.
        xmlWriter.Flush();
        // The stream goes to archive as it is, with the Archive file attribute and false as the
        // third argument.
        archive.ᜁ(BookmarkStart.b("", 5), stream, false, FileAttributes.Archive);
    }
}
