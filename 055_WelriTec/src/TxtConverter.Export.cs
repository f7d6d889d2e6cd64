/*
 * Writes a document's properties and its section headers and footers into a memory stream through
 * WriteDocumentProperty and WriteHeaderFooter. ExportDocumentPropeties gives each name from
 * GetDocumentProperties a numeric index string before writing it. ExportHeadersFooters walks six
 * header/footer kinds in a fixed order. For each kind, ExportHeaderFooter reads that kind's
 * section dictionary from GetSectionsHeadersFooters and writes one code string per section.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.IO;

internal partial class TxtConverter : IDisposable
{
    #region 辅助函数
    /// <summary>
    /// Matches by prefix, first hit wins, so "Title2" returns "0"; any name without a listed prefix
    /// returns "4".
    /// </summary>
    private string Get_Index(string documentProperty)
    {
        if (documentProperty.StartsWith("Title"))
        {
            return "0";
        }
        if (documentProperty.StartsWith("Author"))
        {
            return "1";
        }
        if (documentProperty.StartsWith("Subject"))
        {
            return "2";
        }
        if (documentProperty.StartsWith("Keywords"))
        {
            return "3";
        }
        return "4";
    }
    /// <summary>
    /// Lowercases the input and compares prefixes; the trailing "True" marks a header and "False" a
    /// footer, e.g. "HeaderOdd" gives "wdHeaderFooterPrimary, True", and unmatched input gives an
    /// empty string.
    /// </summary>
    private string GetHeaderFooterType(string tablPos)
    {
        if (tablPos.ToLower().StartsWith("footereven"))
        {
            return "wdHeaderFooterEvenPages, False";
        }
        if (tablPos.ToLower().StartsWith("footerfirstpage"))
        {
            return "wdHeaderFooterFirstPage, False";
        }
        if (tablPos.ToLower().StartsWith("footerodd"))
        {
            return "wdHeaderFooterPrimary, False";
        }
        if (tablPos.ToLower().StartsWith("headereven"))
        {
            return "wdHeaderFooterEvenPages, True";
        }
        if (tablPos.ToLower().StartsWith("headerfirstpage"))
        {
            return "wdHeaderFooterFirstPage, True";
        }
        if (tablPos.ToLower().StartsWith("headerodd"))
        {
            return "wdHeaderFooterPrimary, True";
        }
        return string.Empty;
    }
    #endregion
    private void ExportDocumentPropeties(MemoryStream stream)
    {
        foreach (string item in GetDocumentProperties())
        {
            string index;

            // Exact, case-sensitive match, so "title" falls to the default.
            switch (item)
            {
                case "Title":
                    index = "0";
                    break;
                case "Author":
                    index = "1";
                    break;
                case "Subject":
                    index = "2";
                    break;
                case "Keywords":
                    index = "3";
                    break;
                case "Comments":
                    index = "4";
                    break;
                case "Template":
                    index = "5";
                    break;
                case "LastAuthor":
                    index = "6";
                    break;
                case "Revision number":
                    index = "7";
                    break;
                case "Application name":
                    index = "8";
                    break;
                case "Creation date-time":
                    index = "9";
                    break;
                case "Last save date-time":
                    index = "10";
                    break;
                case "Last print date-time":
                    index = "11";
                    break;
                case "Number of bytes":
                    index = "12";
                    break;
                default:
                    // Unknown names are still written, with an empty index.
                    index = string.Empty;
                    break;
            }

            WriteDocumentProperty(stream, index, item);
        }
    }

    /// <summary>
    /// The call order sets the output order: footer then header for even pages, then first page,
    /// then odd.
    /// </summary>
    private void ExportHeadersFooters(MemoryStream stream)
    {
        ExportHeaderFooter(HeaderFooterType.FooterEven, stream);
        ExportHeaderFooter(HeaderFooterType.HeaderEven, stream);
        ExportHeaderFooter(HeaderFooterType.FooterFirstPage, stream);
        ExportHeaderFooter(HeaderFooterType.HeaderFirstPage, stream);
        ExportHeaderFooter(HeaderFooterType.FooterOdd, stream);
        ExportHeaderFooter(HeaderFooterType.HeaderOdd, stream);
    }

    private void ExportHeaderFooter(HeaderFooterType tablPos, MemoryStream stream)
    {
        string hid;
        string code;

        // Kinds with no entry write nothing, and this check keeps the indexer below from throwing
        // KeyNotFoundException.
        if (!GetSectionsHeadersFooters().ContainsKey(tablPos))
        {
            return;
        }

        Dictionary<string, HeaderFooter> candeleteheaderfooter = GetSectionsHeadersFooters()[tablPos];

        // Keys are section names, e.g. "Section3" becomes "Me.document.Sections(3).Headers" once
        // "Section" is stripped.
        foreach (string item in candeleteheaderfooter.Keys)
        {
            // Only these three kinds target Headers; every other kind targets Footers.
            if (tablPos == HeaderFooterType.HeaderEven
                || tablPos == HeaderFooterType.HeaderFirstPage
                || tablPos == HeaderFooterType.HeaderOdd)
            {
                code = "Me.document.Sections(" + item.Replace("Section", "") + ").Headers";
                // Within each branch hid is the same for every section, and only its True/False
                // part depends on header versus footer.
                hid = "wdHeaderFooterPrimary, True";
            }
            else
            {
                code = "Me.document.Sections(" + item.Replace("Section", "") + ").Footers";
                hid = "wdHeaderFooterPrimary, False";
            }

            WriteHeaderFooter(stream, code, hid);
        }
    }
}
