/*
 * Builds one XML part in memory and adds it to the archive. WritePackage puts a fresh MemoryStream
 * behind the shared xmlWriter field and opens a root element. It then writes a fixed sequence of
 * entries, some gated by serializer flags and document state (macros, save format, custom XML,
 * custom properties, numbered parts). Finally it closes the root, flushes and passes the stream to
 * archive. WriteCustomXmlParts and the custom XML loop add one entry per package part, turning
 * each part's path into a value through NormalizePartName.
 */
using System.IO;
using WelriTec;

internal partial class DocxSerializer : System.IDisposable
{
    private void WritePackage()
    {
        MemoryStream memoryStream = new MemoryStream();
        // xmlWriter is a field, so it is replaced here, and entries written through it in this
        // call land in this stream.
        xmlWriter = CreateXmlWriter(memoryStream);
        xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        WriteNamedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        WriteNamedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        // These four entries are written if any one of the VBA flag, a nonzero count from ᝁ(), the
        // custom XML flag or the custom properties flag holds.
        if (emitVbaProject || ᝁ().Count > 0 || emitCustomXml || emitCustomProperties)
        {
            WriteNamedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            WriteNamedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            WriteNamedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            WriteNamedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        if (document.IsContainMacro && document.IsMacroEnabled)
        {
            WriteNamedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        if (emitCustomXml)
        {
            WriteNamedEntries(memoryStream);
        }
        // Exactly one format entry comes out of this if/else chain: one of two chosen by Dotm2010
        // when macros are enabled, otherwise one for the Dotm2010/Dotx2010 templates and another
        // for every other format.
        if (document.IsMacroEnabled)
        {
            if (document.SaveFormatType == FileFormat.Dotm2010)
            {
                WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            }
            else
            {
                WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            }
            // A further entry is added only when the document is both macro-enabled and contains
            // macros.
            if (document.IsContainMacro)
            {
                WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            }
        }
        else if (document.SaveFormatType == FileFormat.Dotm2010 || document.SaveFormatType == FileFormat.Dotx2010)
        {
            WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        else
        {
            WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        if (document.CustomXMLContainer != null)
        {
            foreach (PackagePart part in document.CustomXMLContainer.ᜂ().Values)
            {
                // Only parts whose path starts with this prefix get an entry, named from a fixed
                // prefix plus the part's path.
                if (part.ᜂ().StartsWith(BookmarkStart.b("", 0)))
                {
                    string name = BookmarkStart.b("", 0) + part.ᜂ();
                    string value = NormalizePartName(part.ᜂ());
                    WriteEscapedElement(memoryStream, name, value);
                }
            }
        }
        if (ᝇ())
        {
            WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        if (emitRelations)
        {
            WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        if (dom())
        {
            WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        if (dol())
        {
            WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        if (dok())
        {
            WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        if (emitDocumentProperties)
        {
            // WriteCustomXmlParts checks emitDocumentProperties again itself, so it writes nothing
            // if the flag is off whatever the caller does.
            WriteCustomXmlParts(document.DocxPackage, memoryStream);
        }
        if (emitContentTypes)
        {
            WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0)
        {
            WriteEscapedElement(memoryStream, BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        WriteHeaderFooters(memoryStream);
        if (emitSettings && partCount > 0)
        {
            string prefix = BookmarkStart.b("", 0);
            // The index runs from 1 to partCount inclusive, so partCount 3 writes three entries
            // with 1, 2 and 3 between the prefix and the suffix.
            for (int index = 1; index <= partCount; index++)
            {
                WriteEscapedElement(memoryStream, prefix + index.ToString() + BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            }
        }
        WriteDocumentItems(memoryStream);
        // The root is closed and flushed before the stream goes to the archive, so all buffered
        // output is in memoryStream when the archive reads it.
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        archive.ᜁ(BookmarkStart.b("", 0), memoryStream, false, FileAttributes.Archive);
    }

    private void WriteCustomXmlParts(CustomXmlStore store, MemoryStream memoryStream)
    {
        if (!emitDocumentProperties)
        {
            return;
        }
        // A missing custom part is not an error; the method just returns without writing.
        CustomXmlPart customPart = store.ᜁ(BookmarkStart.b("", 14));
        if (customPart == null)
        {
            return;
        }
        foreach (PackagePart part in customPart.ᜂ().Values)
        {
            string name = BookmarkStart.b("", 14) + part.ᜂ();
            string value = NormalizePartName(part.ᜂ());
            WriteEscapedElement(memoryStream, name, value);
        }
    }

    private string NormalizePartName(string path)
    {
        // Prefixes are tested in order and the first match wins, so reordering these checks can
        // change the result when one prefix also begins another path. A path that matches none
        // gets the final default value.
        if (path.StartsWith(BookmarkStart.b("", 0)))
        {
            return BookmarkStart.b("", 0);
        }
        if (path.StartsWith(BookmarkStart.b("", 0)))
        {
            return BookmarkStart.b("", 0);
        }
        if (path.StartsWith(BookmarkStart.b("", 0)))
        {
            return BookmarkStart.b("", 0);
        }
        if (path.StartsWith(BookmarkStart.b("", 0)))
        {
            return BookmarkStart.b("", 0);
        }
        return BookmarkStart.b("", 0);
    }
}
