/*
 * Writes header and footer entries through writer. Each entry is opened as
 * headerFooterElementInfo, given two string attributes, then closed. WriteAllHeaderFooters walks
 * six HeaderFooterType values in a fixed order. WriteSections writes footer references from admk()
 * and then header references from admj(). WriteDocumentHeaders writes one FontCollection entry per
 * string from adna(). Two helpers map the leading text of a key to an ordinal word.
 */
using System;
using System.IO;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Tests the first characters of key against 1 to 4 in turn, so "12" matches "first" before "2"
    /// is tried. Any other key, including an empty one, also yields "first".
    /// </summary>
    private string MatchHeaderKey(string key)
    {
        if (key.StartsWith("1"))
        {
            return "first";
        }
        if (key.StartsWith("2"))
        {
            return "second";
        }
        if (key.StartsWith("3"))
        {
            return "third";
        }
        if (key.StartsWith("4"))
        {
            return "fourth";
        }
        return "first";
    }

    /// <summary>
    /// Lower-cases key before each prefix test, so "FIRSTPAGE" yields "First". Results are
    /// capitalised, unlike MatchHeaderKey, and an unmatched key yields String.Empty rather than a
    /// default.
    /// </summary>
    private string MatchHeaderKeyIgnoreCase(string key)
    {
        if (key.ToLower().StartsWith("first"))
        {
            return "First";
        }
        if (key.ToLower().StartsWith("second"))
        {
            return "Second";
        }
        if (key.ToLower().StartsWith("third"))
        {
            return "Third";
        }
        if (key.ToLower().StartsWith("fourth"))
        {
            return "Fourth";
        }
        if (key.ToLower().StartsWith("fifth"))
        {
            return "Fifth";
        }
        if (key.ToLower().StartsWith("sixth"))
        {
            return "Sixth";
        }
        return String.Empty;
    }

    private void WriteDocumentHeaders(MemoryStream stream)
    {
        // Every case, default included, makes the same WriteEntry call, so the entry depends only
        // on the string itself, which is passed as referenceKind.
        foreach (string item in adna())
        {
            switch (item)
            {
            case "first":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "second":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "third":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "fourth":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "fifth":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "sixth":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "seventh":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "eighth":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "ninth":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "minor":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "major":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "minorBidi":
                WriteEntry(stream, "FontCollection", item);
                break;
            case "majorBidi":
                WriteEntry(stream, "FontCollection", item);
                break;
            default:
                WriteEntry(stream, "FontCollection", item);
                break;
            }
        }
    }

    private void WriteAllHeaderFooters(MemoryStream stream)
    {
        // Output follows this sequence: even, then first page, then odd, with the footer before
        // the header in each pair.
        WriteHeaderFooterType(HeaderFooterType.FooterEven, stream);
        WriteHeaderFooterType(HeaderFooterType.HeaderEven, stream);
        WriteHeaderFooterType(HeaderFooterType.FooterFirstPage, stream);
        WriteHeaderFooterType(HeaderFooterType.HeaderFirstPage, stream);
        WriteHeaderFooterType(HeaderFooterType.FooterOdd, stream);
        WriteHeaderFooterType(HeaderFooterType.HeaderOdd, stream);
    }

    private void WriteHeaderFooterType(HeaderFooterType type, MemoryStream stream)
    {
        string reference;
        string text;
        // Types that are absent from admi() produce no output; otherwise one entry is written per
        // key of the map stored for that type.
        if (!admi().ContainsKey(type))
        {
            return;
        }
        foreach (string item in admi()[type].Keys)
        {
            if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.HeaderFirstPage || type == HeaderFooterType.HeaderOdd)
            {
                // Removes any "w:" from the key and wraps it as an empty element, so the key
                // "w:hdr1" becomes "<w:hdr1/>".
                text = "<w:" + item.Replace("w:", "") + "/>";
                reference = "w:headerReference";
            }
            else
            {
                text = "<w:" + item.Replace("w:", "") + "/>";
                reference = "w:footerReference";
            }
            // WriteEscapedEntry removes "w:" again and then prefixes it, so for the key "hdr1" the
            // elementName written is "w:<hdr1/>".
            WriteEscapedEntry(stream, text, reference);
        }
    }

    private void WriteSections(MemoryStream stream)
    {
        if (admk().Count > 0)
        {
            // The footer marker entry is written unless hasBodyRefs is set and adna() holds
            // "<w:footerReference/>". After it comes one escaped entry per admk() item, in list
            // order.
            if (!hasBodyRefs || !adna().Contains("<w:footerReference/>"))
            {
                WriteEntry(stream, "w:footerReference", "w:footerReference");
            }
            int count = admk().Count;
            for (int num = 0; num < count; num++)
            {
                WriteEscapedEntry(stream, admk()[num], "w:footerReference");
            }
        }
        // With an empty header list nothing more is written, so the IsContainMacro check below is
        // not reached.
        if (admj().Count <= 0)
        {
            return;
        }
        // The header marker entry is skipped when adit.IsContainMacro is true.
        if (!adit.IsContainMacro)
        {
            WriteEntry(stream, "w:headerReference", "w:headerReference");
        }
        int headerCount = admj().Count;
        for (int j = 0; j < headerCount; j++)
        {
            // Both branches write the same entry, so an item ending in "<w:headerReference/>" is
            // written like any other.
            if (!admj()[j].EndsWith("<w:headerReference/>"))
            {
                WriteEscapedEntry(stream, admj()[j], "w:headerReference");
                continue;
            }
            WriteEscapedEntry(stream, admj()[j], "w:headerReference");
        }
    }

    /// <summary>
    /// Writes elementName and referenceKind unchanged, between the vcr call that opens the entry
    /// and the vcq call that closes it.
    /// </summary>
    private void WriteEntry(MemoryStream stream, string elementName, string referenceKind)
    {
        writer.vcr("headerFooterElementInfo");
        writer.vco("elementName", elementName);
        writer.vco("referenceKind", referenceKind);
        writer.vcq();
    }

    /// <summary>
    /// Strips every "w:" from elementName before adding one in front, so both "w:ftr" and "ftr"
    /// become "w:ftr". This entry's second attribute is referenceId, where WriteEntry writes
    /// referenceKind.
    /// </summary>
    private void WriteEscapedEntry(MemoryStream stream, string elementName, string referenceId)
    {
        writer.vcr("headerFooterElementInfo");
        writer.vco("elementName", "w:" + elementName.Replace("w:", ""));
        writer.vco("referenceId", referenceId);
        writer.vcq();
    }
}
