/*
 * Reads a note start-number attribute from the current XML element and stores it in footnote or
 * endnote options. Depending on the flags, the target is either the document-wide options or those
 * of the last section. Inside a header or footer, the section's revision format is the target.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.FileFormat.Docx;
using WelriTec.FileFormat.Docx.ContentType;
using WelriTec.FileFormat.Escher;
using WelriTec.FileFormat.Packages;
using WelriTec.FileFormat.Escher.MsofbtCLSID;
using WelriTec.FileFormat.Escher.PropertiesTable;
using WelriTec.FileFormat.OleStorage.Ole10Native;

/// <summary>
/// Document.Reader
/// </summary>
internal partial class DocumentReader : IDisposable
{
    private void ReadNoteAttributes(XmlReader reader, bool isFootnote, bool isSection)
    {
        // Stays null when isSection is false, and it is only read on the section branches.
        SectionFormat sectionFormat = null;
        // XmlReader.GetAttribute(localName, namespaceURI) takes the namespace from attributeNames,
        // keyed by the same value.
        string text = reader.GetAttribute(ᜀ(0xac406 - 85 ^ 0xac35b), attributeNames[ᜀ(0xac406 - 85 ^ 0xac35b)]);
        if (string.IsNullOrEmpty(text))
        {
            // A missing or empty attribute leaves every option unchanged.
            return;
        }
        if (isSection)
        {
            if (inHeaderFooter)
            {
                sectionFormat = ((object)document.LastSection.SectPr.FormatRevision.GetFormat()) as SectionFormat;
            }
            else
            {
                sectionFormat = document.LastSection.SectPr;
            }
        }
        if (isFootnote)
        {
            if (isSection)
            {
                // int.Parse throws on non-numeric text.
                sectionFormat.FootnoteOptions.StartNumber = int.Parse(text);
            }
            else
            {
                document.FootnoteOptions.StartNumber = int.Parse(text);
            }
        }
        else if (isSection)
        {
            sectionFormat.EndnoteOptions.StartNumber = int.Parse(text);
        }
        else
        {
            document.EndnoteOptions.StartNumber = int.Parse(text);
        }
    }
}
