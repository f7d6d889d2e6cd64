/*
 * Builds one XML part for a package. WritePackage opens a writer over a new memory stream, writes
 * a root element, then writes child entries in a fixed order, each chosen by document flags or
 * content, and finally hands the stream to the archive as a new part. WriteCustomProperties and
 * NormalizePartName serve that pass: they add one entry per stored item, and each entry's value is
 * a short label picked from the item's name prefix. The xmlWriter field is assigned at the start
 * of WritePackage and is only ended and flushed after every entry call, so the root element stays
 * open while all entries are written.
 */
using System;
using System.IO;
using WelriTec;

internal partial class DocxPropertiesWriter : IDisposable
{
    #region Methods...

    private void WritePackage()
    {
        // The same itemNumber goes with every literal passed to BookmarkStart.b in this method, so
        // each string here is always read together with 19.
        int itemNumber = 19;
        // This stream collects the whole part and is passed to CreatePart at the end.
        MemoryStream _stream = new MemoryStream();
        this.xmlWriter = CreateWriter(_stream);
        this.xmlWriter.WriteStartElement(BookmarkStart.b("閩閱閬閇閎閝閌閅閼開閁閐閬閎閲閉閌閳閳開闀閊閡閗閂開閌閞閟閽閅閔閅閝閍閰閱閶閇闂門閠閡閅閑閡閗閗閦閞閧閹閱閔閵閰閌閯閗閙閝閤閪閭閣間閧閚閭閙閝閂開閲閁閄閅閏閜閆閧閹閱閔閵閰閾閫闂閇閥閭閭閑閟閬閯閎闄閗閡閵關閘閖閠閎関閠閙閍閁閄閅閏閚閍間閑閩閎閬闂閩閱閬閇閎閝閌閅閽間閐閲閪閇閌閭閑閚閎閠閎閲閌閂開閩閲開閐閱閇閌閳閳間閱閚閍間閑閩閎閬閏閜閰閾間開關闖閁閅閑閡閰开閎関閳閏閜𓀂", itemNumber), BookmarkStart.b("閩閱閬閇閎閝閌閅閼開閁閐閬閎閲閉閌閳閳開闀閊閡閗閂開閌閞閟閽閅閔閅閝閍閰閱閶閇闂門閠閡閅閑閡閗閗閦閞閧閹閱閔閵閰閌閯閗閙閝閤閪閭閣間閧閚閭閙閝閂開閲閁閄閅閏閜閆閧閹閱閔閵閰閾閫闂閇閥閭閭閑閟閬閯閎闄閗閡閵關閘閖閠閎関閠閙閍閁閄閅閏閚閍間閑閩閎閬闂閩閱閬閇閎閝閌閅閽間閐閲閪閇閌閭閑閚閎閠閎閲閌閂開閩閲開閐閱閇閌閳閳間閱閚閍間閑閩閎閬閏閜閰閾間開關闖閁閅閑閡閰开閎関閳閏閜𓀂", itemNumber));
        WriteAttributeElement(_stream, BookmarkStart.b("閩閭閙", itemNumber), BookmarkStart.b("開閙閐閏閙閜閙閳闞閣開閙閔閳閑閘閰閰闂閞門閞間閶閳閁間閧閉間閙間閛閼間閙開閩閚閫間開閶間閔開間闃閹閛閘關閟閉閂閘閗間門闞閡閩閟閰間閩閯開閚開閄閏閅闀間閰開門開閙間間間間間間間關間關間間間間閩閲閭間開閭間間闀間開開閭間關閈閵間閩開閿間開閁間關間間閳閎開間閭間間閄開間間開間間關", itemNumber));
        WriteAttributeElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));

        // The four entries are written when any one of these holds. For example, a document whose
        // only such content is footnotes still gets all four.
        if (this.hasBitmapPicture || GetImageExtensions().Count > 0 || this.hasOleEmbedded || this.hasFootnotes)
        {
            WriteAttributeElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
            WriteAttributeElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
            WriteAttributeElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
            WriteAttributeElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        }

        // Both flags are required, so a document that contains macros but is not macro-enabled
        // skips this entry.
        if (this.document.IsContainMacro && this.document.IsMacroEnabled)
        {
            WriteAttributeElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        }

        if (this.hasOleEmbedded)
        {
            WriteCustomPropertyNames(_stream);
        }

        // Exactly one of the following entries is written in each case. A macro-enabled document
        // picks by whether the format is Dotm2010. Otherwise Dotm2010 and Dotx2010 share one
        // entry, and every other format gets the last one.
        if (this.document.IsMacroEnabled)
        {
            if (this.document.SaveFormatType == FileFormat.Dotm2010)
            {
                WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
            }
            else
            {
                WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
            }
            // This is nested so the extra entry appears only for macro-enabled documents that also
            // contain macros.
            if (this.document.IsContainMacro)
            {
                WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
            }
        }
        else if (this.document.SaveFormatType == FileFormat.Dotm2010 || this.document.SaveFormatType == FileFormat.Dotx2010)
        {
            WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        }
        else
        {
            WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        }

        if (this.document.CustomXMLContainer != null)
        {
            // Only container entries whose name starts with the prefix literal produce output;
            // entries that don't match are skipped silently.
            foreach (BookmarkEntry customXml in this.document.CustomXMLContainer.GetEntries().Values)
            {
                if (customXml.GetName().StartsWith(BookmarkStart.b("閁閐閙閐開閞閭開開開", itemNumber)))
                {
                    // The name is the prefix literal followed by the full entry name, which
                    // already starts with that prefix, so the prefix appears twice in the written
                    // name.
                    string name = BookmarkStart.b("閁閐閙閐開閞閭開開開", itemNumber) + customXml.GetName();
                    string value = NormalizePartName(customXml.GetName());
                    WriteEscapedElement(_stream, name, value);
                }
            }
        }

        if (HasGlossaryPart())
        {
            WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        }
        if (this.hasComments)
        {
            WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        }
        if (HasPeoplePart())
        {
            WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        }
        if (HasCommentsExtendedPart())
        {
            WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        }
        if (HasCommentsIdsPart())
        {
            WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        }
        // WriteCustomProperties checks hasDocumentProperties again itself, so this outer test only
        // avoids the call.
        if (this.hasDocumentProperties)
        {
            WriteCustomProperties(this.document.DocxPackage, _stream);
        }
        if (this.hasContentTypes)
        {
            WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        }

        WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
        WriteEscapedElement(_stream, BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));

        // A null collection and an empty one both skip this entry.
        if (this.document.CustomDocumentProperties != null)
        {
            if (this.document.CustomDocumentProperties.Count > 0)
            {
                WriteEscapedElement(_stream,
                BookmarkStart.b("閂閲開閕間閔閭閭開閁閐閫閘閯閳間閩閔閎閁閞間閘閎", itemNumber),
                BookmarkStart.b("閫閔閎閃開閎間開閙閔開閔閶間閱閉閲閂閭", itemNumber));
            }
        }

        // Header and footer entries go after the fixed entries and before the bookmark entries,
        // keeping that order in the part.
        WriteHeadersAndFooters(_stream);

        // Both conditions must hold. With bookmarkCount 3 the loop writes three entries whose
        // names carry 1, 2 and 3 between the prefix and suffix literals, all with the same value.
        if (this.bookmarkFound && this.bookmarkCount > 0)
        {
            string prefix = BookmarkStart.b("", itemNumber);
            for (int i = 1; i <= this.bookmarkCount; i++)
            {
                WriteEscapedElement(_stream, prefix + i.ToString() + BookmarkStart.b("", itemNumber), BookmarkStart.b("", itemNumber));
            }
        }

        // This one-argument overload runs last, while the root element is still open.
        WriteCustomProperties(_stream);
        // The root is closed and the writer flushed before CreatePart, so the stream holds the
        // complete XML when the part is created.
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.Flush();
        this.archive.CreatePart(BookmarkStart.b("閩閱閬閇閎閝閌閅門閝閇閂閚閑閳閭間開間間閨間開間間間間閭開間閂開閭閏閛閳閚閙間関閅関閧閏開閳閂関閼閲閑閘閚閳間関閳間閳開閭間關閏閧閩開問閏間閐開間関間間間間閏閈閳開閘閞開閵間開閭間閱開閄閺閂開閱開間閨閭", itemNumber), _stream, false, System.IO.FileAttributes.Archive);
    }

    /// <summary>
    /// Returns without writing when the flag is off or the collector has no matching folder.
    /// Otherwise it writes one entry per folder entry, named by the prefix literal plus the entry
    /// name, with its value taken from NormalizePartName.
    /// </summary>
    private void WriteCustomProperties(ItemCollector collector, MemoryStream stream)
    {
        int itemNumber = 10;
        if (!this.hasDocumentProperties)
        {
            return;
        }
        ContentFolder folder = collector.GetFolder(BookmarkStart.b("", itemNumber));
        if (folder == null)
        {
            return;
        }
        foreach (BookmarkEntry entry in folder.GetEntries().Values)
        {
            string name = BookmarkStart.b("", itemNumber) + entry.GetName();
            string value = NormalizePartName(entry.GetName());
            WriteEscapedElement(stream, name, value);
        }
    }

    /// <summary>
    /// Tests the prefixes in order and returns the first matching literal itself, so an earlier
    /// match wins over a later one. A name that matches none gets the final fallback literal.
    /// </summary>
    private string NormalizePartName(string bookmarkName)
    {
        int itemNumber = 15;
        if (bookmarkName.StartsWith(BookmarkStart.b("閕閭閳閗閍", itemNumber)))
        {
            return BookmarkStart.b("閕閭閳閗閍", itemNumber);
        }
        else if (bookmarkName.StartsWith(BookmarkStart.b("閆開閵間間", itemNumber)))
        {
            return BookmarkStart.b("閆開閵間間", itemNumber);
        }
        else if (bookmarkName.StartsWith(BookmarkStart.b("開閶閭閘開", itemNumber)))
        {
            return BookmarkStart.b("開閶閭閘開", itemNumber);
        }
        else if (bookmarkName.StartsWith(BookmarkStart.b("", itemNumber)))
        {
            return BookmarkStart.b("", itemNumber);
        }
        else
        {
            return BookmarkStart.b("閎開開開", itemNumber);
        }
    }
    #endregion
}
