/*
 * Writes a section's footnote and endnote settings as XML elements through the shared writer, and
 * records header/footer parts by type and name. WriteFootnoteSettings and WriteEndnoteSettings
 * each open a container element and write number-format, restart and start-number children in a
 * fixed order. Each child goes through WriteFootnoteEntry as an empty element with one namespaced
 * attribute that holds the value. WriteFootEndnoteOptions writes at most one entry through
 * WriteEndnoteEntry. AddHeaderFooter fills a two-level map keyed by type, then by name.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentExporter : IDisposable
{
    private void WriteFootEndnoteOptions(WelriTec.FootEndnoteOptions options)
    {
        int key = 5;

        // A null options object, or one where HasValue(2) is false, writes nothing.
        if (options == null || !options.HasValue(2))
        {
            return;
        }

        // The two page-level positions write only for the Footnote type, and the two end positions
        // write only for the Endnote type. Any other pairing, or a position without a case, writes
        // nothing.
        switch (options.Position)
        {
            case FootnotePosition.PrintAtBottomOfPage:
                if (options.OptionsType == FootnoteType.Footnote)
                {
                    WriteEndnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
                }
                break;

            case FootnotePosition.PrintImmediatelyBeneathText:
                if (options.OptionsType == FootnoteType.Footnote)
                {
                    WriteEndnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
                }
                break;

            case FootnotePosition.PrintAsEndOfSection:
                if (options.OptionsType == FootnoteType.Endnote)
                {
                    WriteEndnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
                }
                break;

            case FootnotePosition.PrintAsEndOfDocument:
                if (options.OptionsType == FootnoteType.Endnote)
                {
                    WriteEndnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
                }
                break;
        }
    }

    /// <summary>
    /// Writes an empty element named name whose single attribute holds value. The element and
    /// attribute namespaces come from namespaceMap under the string that BookmarkStart.b gives for
    /// key 11.
    /// </summary>
    private void WriteEndnoteEntry(string name, string value)
    {
        int key = 11;
        writer.WriteStartElement(name, namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key),
                BookmarkStart.b("", key),
                namespaceMap[BookmarkStart.b("", key)], value);
        writer.WriteEndElement();
    }

    private void WriteEndnoteSettings(WelriTec.Section section)
    {
        int key = 8;
        // The element opened here is closed at the end of the method, so every entry written in
        // between becomes its child.
        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        WriteNoteNumberFormat(section, false);

        // Only RestartSection writes a restart entry. Any other rule leaves it out.
        if (section.Document.EndnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
        {
            WriteFootnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        string name = BookmarkStart.b("", key);
        // The start number is written as its decimal text, so a StartNumber of 3 gives the value
        // "3".
        WriteFootnoteEntry(name, section.Document.EndnoteOptions.StartNumber.ToString());
        writer.WriteEndElement();
    }

    private void WriteFootnoteSettings(WelriTec.Section section)
    {
        int key = 18;
        // Children are written in this order: number format, the output of WriteFootnoteOptions,
        // an optional restart entry, then the start number.
        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        WriteNoteNumberFormat(section, true);
        WriteFootnoteOptions();

        // RestartPage and RestartSection each write one restart entry. Any other rule writes none.
        if (section.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartPage)
        {
            WriteFootnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        else if (section.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
        {
            WriteFootnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        string name = BookmarkStart.b("", key);
        WriteFootnoteEntry(name, section.Document.FootnoteOptions.StartNumber.ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same element shape as WriteEndnoteEntry, but the namespace lookup uses the string for key
    /// 10.
    /// </summary>
    private void WriteFootnoteEntry(string name, string value)
    {
        int key = 10;
        writer.WriteStartElement(name, namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key),
                BookmarkStart.b("", key),
                namespaceMap[BookmarkStart.b("", key)], value);
        writer.WriteEndElement();
    }

    private void WriteNoteNumberFormat(WelriTec.Section section, bool isFootnote)
    {
        int key = 8;
        // isFootnote chooses which document-level options supply the format, so one method serves
        // both settings writers.
        FootnoteNumberFormat fnNumFormat = isFootnote
            ? section.Document.FootnoteOptions.NumberFormat
            : section.Document.EndnoteOptions.NumberFormat;

        // Each of the five listed formats writes one entry. A format without a case writes no
        // number-format child.
        switch (fnNumFormat)
        {
            case FootnoteNumberFormat.Arabic:
                WriteFootnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;

            case FootnoteNumberFormat.UpperCaseRoman:
                WriteFootnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;

            case FootnoteNumberFormat.LowerCaseRoman:
                WriteFootnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;

            case FootnoteNumberFormat.UpperCaseLetter:
                WriteFootnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;

            case FootnoteNumberFormat.LowerCaseLetter:
                WriteFootnoteEntry(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
        }
    }

    private void AddHeaderFooter(WelriTec.HeaderFooter headerFooter, WelriTec.Documents.HeaderFooterType type,
                            string name)
    {
        Dictionary<string, WelriTec.HeaderFooter> headerFooters;

        // The inner dictionary for a type is created the first time that type is seen.
        if (!HeaderFooterMap().ContainsKey(type))
        {
            headerFooters = new Dictionary<string, WelriTec.HeaderFooter>();
            HeaderFooterMap().Add(type, headerFooters);
        }

        // Dictionary.Add throws ArgumentException when the same name is added twice for one type.
        HeaderFooterMap()[type].Add(name, headerFooter);
    }
}
