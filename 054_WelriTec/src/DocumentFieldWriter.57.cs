/*
 * Builds an XML listing of default and override entries in a memory stream and stores it in the
 * archive. SavePackage2 opens one root element and writes default entries, some fixed and some
 * enabled by flags. It then writes overrides chosen from document settings, custom XML and
 * glossary parts, headers and footers, and numbered parts. Finally it closes the element and hands
 * the stream on. WriteParts adds one override for each part found in a named container of the
 * package. Both methods read state shared through fields such as the has-flags, namedPartCount and
 * document.
 */
using System;
using System.IO;

internal partial class DocumentFieldWriter : System.IDisposable
{
    private void SavePackage2()
    {
        // The namespace map has to be ready here, because the root element opened just below takes
        // its namespace from it.
        namespaceMap = document.DocxNameSpace.xjj()[""];
        System.IO.MemoryStream footerStream = new System.IO.MemoryStream();
        writer = CreateXmlWriter(footerStream);
        writer.StartElementInNamespace("", namespaceMap[""]);

        WriteDefault(footerStream, "", "");
        WriteDefault(footerStream, "", "");

        // This group of four defaults is written once when any of the four conditions holds, not
        // once for each condition.
        if (HasWatermark || GetPictures().Count > 0 || hasEmbeddedOle || hasFootnoteParts)
        {
            WriteDefault(footerStream, "", "");
            WriteDefault(footerStream, "", "");
            WriteDefault(footerStream, "", "");
            WriteDefault(footerStream, "", "");
        }

        if (hasNamedParts)
        {
            WriteDefault(footerStream, "", "");
        }

        if (document.IsContainMacro && document.IsMacroEnabled)
        {
            WriteDefault(footerStream, "", "");
        }

        if (hasEmbeddedOle)
        {
            WriteDocumentEntries(footerStream);
        }

        WriteAdditionalOverrides(footerStream);

        // Exactly one main override comes from the macro and template flags, across four
        // combinations. A macro-enabled document that also contains macros gets a second override.
        // For example, a macro-enabled template with macros writes two overrides here.
        if (document.IsMacroEnabled)
        {
            if (document.IsSaveTemplate)
            {
                WriteOverride(footerStream, "", "");
            }
            else
            {
                WriteOverride(footerStream, "", "");
            }
            if (document.IsContainMacro)
            {
                WriteOverride(footerStream, "", "");
            }
        }
        else
        {
            if (document.IsSaveTemplate)
            {
                WriteOverride(footerStream, "", "");
            }
            else
            {
                WriteOverride(footerStream, "", "");
            }
        }

        if (document.CustomXMLContainer != null)
        {
            foreach (DocumentPart customXmlPart in document.CustomXMLContainer.ahar().Values)
            {
                // Only parts whose fbt() value starts with the prefix get an entry. Other custom
                // XML parts are skipped.
                if (customXmlPart.fbt().StartsWith(""))
                {
                    string entryPath = "" + customXmlPart.fbt();
                    string value = ResolveHeaderKey(customXmlPart.fbt());
                    WriteOverride(footerStream, entryPath, value);
                }
            }
        }

        // Glossary parts are listed only when saving a template. Their keys are resolved ignoring
        // case, unlike the custom XML parts above.
        if (document.IsSaveTemplate && document.GlossaryContainer != null)
        {
            foreach (DocumentPart glossaryItemPart in document.GlossaryContainer.ahar().Values)
            {
                string entryPath = "" + glossaryItemPart.fbt();
                string value = ResolveHeaderKeyIgnoreCase(glossaryItemPart.fbt());
                WriteOverride(footerStream, entryPath, value);
            }
        }

        if (NeedsPrimaryOverride())
        {
            WriteOverride(footerStream, "", "");
        }

        if (hasCustomXml)
        {
            WriteOverride(footerStream, "", "");
        }

        if (hasPackageRelations)
        {
            WriteOverride(footerStream, "", "");
        }

        if (NeedsSecondaryOverride())
        {
            WriteOverride(footerStream, "", "");
        }

        if (NeedsTertiaryOverride())
        {
            WriteOverride(footerStream, "", "");
        }

        if (NeedsQuaternaryOverride())
        {
            WriteOverride(footerStream, "", "");
        }

        if (hasHeaders)
        {
            WriteParts(document.DocxPackage, footerStream);
        }

        if (hasCustomProperties)
        {
            WriteOverride(footerStream, "", "");
        }

        WriteOverride(footerStream, "", "");
        WriteOverride(footerStream, "", "");
        WriteOverride(footerStream, "", "");
        WriteOverride(footerStream, "", "");
        WriteOverride(footerStream, "", "");

        if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0)
        {
            WriteOverride(footerStream, "", "");
        }

        WriteAllHeaderFooters(footerStream);

        if (hasBookmarks && namedPartCount > 0)
        {
            string prefix = "";
            // Counts from 1 through namedPartCount inclusive. For example, namedPartCount 3 writes
            // three overrides whose names carry 1, 2 and 3 between the prefix and the suffix.
            for (int index = 1; index <= namedPartCount; index++)
            {
                WriteOverride(footerStream, prefix + index.ToString() + "", "");
            }
        }

        WriteRemainingOverrides(footerStream);
        WriteRemainingDefaults(footerStream);
        // The element is closed and the writer flushed before the stream goes to the archive, so
        // all buffered XML is in the stream.
        writer.EndElement();
        writer.Flush();
        archive.tjb("", footerStream, false, System.IO.FileAttributes.Archive);
    }

    private void WriteParts(OpcPackage streamWriter, System.IO.MemoryStream footerStream)
    {
        // Returns without writing anything when hasHeaders is false, even if the method is called
        // from elsewhere.
        if (!hasHeaders)
        {
            return;
        }
        // If the package has no container under this name, nothing is written.
        PartContainer part = streamWriter.ahay("vbaProject.bin");
        if (part == null)
        {
            return;
        }
        foreach (DocumentPart customXmlPart in part.ahar().Values)
        {
            // Each path gets the customXml/ prefix, and its key is resolved with ResolveHeaderKey
            // rather than the ignore-case variant.
            string entryPath = "customXml/" + customXmlPart.fbt();
            string value = ResolveHeaderKey(customXmlPart.fbt());
            WriteOverride(footerStream, entryPath, value);
        }
    }
}
