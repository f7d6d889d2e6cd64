/*
 * Builds one XML listing of package parts in memory and adds it to the archive as a single entry.
 * WriteDocument wraps a MemoryStream in the class's writer, opens a root element, and emits
 * entries through WriteProperty and WriteTextProperty according to the document's flags and
 * containers. Helpers such as WriteCustomXmlParts write into the same stream, so they must run
 * between the root element's start and end. The writer is flushed before the stream is handed to
 * the archive.
 */
using WelriTec;
using System;
using System.IO;

internal partial class DocxPackageWriter : IDisposable
{
    private void WriteDocument()
    {
        // The map comes from the namespace tables' "" entry, and its own "" key supplies the root
        // element's namespace below.
        this.namespaceMap = this.document.DocxNameSpace.GetNamespaceTables()[""];
        MemoryStream stream = new MemoryStream();
        // Every later write goes through this writer field into the one stream, so it must be set
        // before any helper runs.
        this.writer = this.CreateWriter(stream);
        this.writer.WriteStartElement("", this.namespaceMap[""]);
        this.WriteProperty(stream, "", "");
        this.WriteProperty(stream, "rels/.rels", "");

        // One group of four entries is written once if any of these four conditions holds, so
        // overlapping flags add no duplicates.
        if (this.hasBitmap || this.GetImageParts().Count > 0 || this.hasCustomParts || this.hasExtraParts)
        {
            this.WriteProperty(stream, "", "");
            this.WriteProperty(stream, "", "");
            this.WriteProperty(stream, "", "");
            this.WriteProperty(stream, "", "");
        }

        if (this.hasEmbeddedFiles)
        {
            this.WriteProperty(stream, "", "");
        }

        // Both flags must be set here, while the later macro branch only needs IsMacroEnabled.
        if (this.document.IsContainMacro && this.document.IsMacroEnabled)
        {
            this.WriteProperty(stream, "", "");
        }

        if (this.hasCustomParts)
        {
            this.WriteCustomPartTypes(stream);
        }

        this.WritePendingProperties(stream);

        // Exactly one of the two template or non-template entries is written per branch, and the
        // extra macro entry appears only when macros are enabled and present.
        if (this.document.IsMacroEnabled)
        {
            if (this.document.IsSaveTemplate)
            {
                this.WriteTextProperty(stream, "", "");
            }
            else
            {
                this.WriteTextProperty(stream, "", "");
            }

            if (this.document.IsContainMacro)
            {
                this.WriteTextProperty(stream, "", "");
            }
        }
        else if (this.document.IsSaveTemplate)
        {
            this.WriteTextProperty(stream, "", "");
        }
        else
        {
            this.WriteTextProperty(stream, "", "");
        }

        if (this.document.CustomXMLContainer != null)
        {
            foreach (StreamHolder current in this.document.CustomXMLContainer.Files().Values)
            {
                // Only files whose label passes this prefix test are listed; the others are
                // skipped silently.
                if (current.Label().StartsWith(""))
                {
                    string str = "" + current.Label();
                    string str2 = this.GetContentType(current.Label());
                    this.WriteTextProperty(stream, str, str2);
                }
            }
        }

        // Glossary files are listed only when saving as a template, and every file in the
        // container is included.
        if (this.document.IsSaveTemplate && this.document.GlossaryContainer != null)
        {
            foreach (StreamHolder current in this.document.GlossaryContainer.Files().Values)
            {
                string str = "" + current.Label();
                string str2 = this.GetGlossaryContentType(current.Label());
                this.WriteTextProperty(stream, str, str2);
            }
        }

        if (this.HasNumbering())
        {
            this.WriteTextProperty(stream, "", "");
        }

        if (this.commentsAdded)
        {
            this.WriteTextProperty(stream, "", "");
        }

        if (this.hasStyles)
        {
            this.WriteTextProperty(stream, "", "");
        }

        if (this.HasFootnotes())
        {
            this.WriteTextProperty(stream, "", "");
        }

        if (this.HasEndnotes())
        {
            this.WriteTextProperty(stream, "", "");
        }

        if (this.HasTheme())
        {
            this.WriteTextProperty(stream, "", "");
        }

        if (this.hasFontTable)
        {
            this.WriteCustomXmlParts(this.document.DocxPackage, stream);
        }

        if (this.hasSettingsPart)
        {
            this.WriteTextProperty(stream, "", "");
        }

        this.WriteTextProperty(stream, "", "");
        this.WriteTextProperty(stream, "", "");
        this.WriteTextProperty(stream, "", "");
        this.WriteTextProperty(stream, "", "");
        this.WriteTextProperty(stream, "", "");

        if (this.document.CustomDocumentProperties != null && this.document.CustomDocumentProperties.Count > 0)
        {
            this.WriteTextProperty(stream, "", "");
        }

        // This runs after the fixed entries and before the numbered change entries and property
        // entries that follow.
        this.ProcessXmlStream(stream);

        if (this.hasChanges && this.changeCount > 0)
        {
            string prefix = "";
            // The loop counts from 1, so changeCount 3 writes three entries numbered 1, 2 and 3;
            // zero writes none because of the guard.
            for (int num = 1; num <= this.changeCount; num++)
            {
                this.WriteTextProperty(stream, prefix + num.ToString() + "", "");
            }
        }

        this.WriteAllProperties(stream);
        this.WriteCustomProperties(stream);
        this.writer.WriteEndElement();
        // Flushing pushes any buffered output into the stream before the archive takes it.
        this.writer.Flush();
        this.archive.AddEntry("", stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Lists each file in the resolved folder, with a content type looked up from that file's
    /// label.
    /// </summary>
    private void WriteCustomXmlParts(DirectoryNode package, MemoryStream stream)
    {
        // Repeats the caller's check, so the method writes nothing if it is called when the flag
        // is off.
        if (!this.hasFontTable)
        {
            return;
        }

        // A null result from ResolvePath means there is no folder, and the method returns without
        // writing.
        VirtualFolder folder = package.ResolvePath("");
        if (folder == null)
        {
            return;
        }

        foreach (StreamHolder current in folder.Files().Values)
        {
            string str = "" + current.Label();
            string str2 = this.GetContentType(current.Label());
            this.WriteTextProperty(stream, str, str2);
        }
    }
}
