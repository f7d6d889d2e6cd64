/*
 * Reads header/footer entries from the document stream, then links sections in the list that wwh
 * returns. When a section's FooterText names another section in that list, the section takes over
 * the named section's odd and even headers and footers. CopyHeadersFooters runs the stream loop
 * and calls spr8132.ahfp on matching entries, then calls CopySections. CopySections calls
 * CopyHeaderFooter once for each of the four types.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Collections;

internal class HeaderFooterCopier
{
    private HeaderFooterCopier()
    {
    }

    internal static void CopyHeadersFooters(DocumentContext4 obj)
    {
        DocumentStreamReader fieldStartObj = obj.wwf();
        // Entries whose jgq name does not match the key are skipped with jgy, so the loop keeps
        // moving through the stream.
        while (fieldStartObj.jgy(BookmarkStart.b("", 17)))
        {
            String primarybookMark = fieldStartObj.jgq();
            if (primarybookMark != null && primarybookMark == BookmarkStart.b("", 17))
                spr8132.ahfp(obj);
            else
                fieldStartObj.jgy();
        }
        CopySections(obj.wwh());
    }

    internal static void CopySections(NamedItemList2 clone)
    {
        foreach (SectionHeaderFooter sectionObj in clone)
        {
            // A section is left unchanged if its FooterText has no text or names no section in the
            // list.
            if (SupportUtils.HasText(sectionObj.FooterText))
            {
                SectionHeaderFooter section = clone.FindByName(sectionObj.FooterText);
                if (section != null)
                {
                    CopyHeaderFooter(sectionObj, section, WelriTec.Documents.HeaderFooterType.HeaderOdd);
                    CopyHeaderFooter(sectionObj, section, WelriTec.Documents.HeaderFooterType.FooterOdd);
                    CopyHeaderFooter(sectionObj, section, WelriTec.Documents.HeaderFooterType.HeaderEven);
                    CopyHeaderFooter(sectionObj, section, WelriTec.Documents.HeaderFooterType.FooterEven);
                    // agve(true) runs only after all four types have been copied, and only for
                    // sections that found a match.
                    sectionObj.Section.SectPr.agve(true);
                }
            }
        }
    }

    internal static void CopyHeaderFooter(SectionHeaderFooter source_section, SectionHeaderFooter des_section, WelriTec.Documents.HeaderFooterType hType)
    {
        // The entry is read from des_section before the switch and assigned into source_section
        // under the same type, so data flows from the named section into the section that names
        // it. The first-page cases are handled here, although CopySections never passes them. Any
        // other type leaves source_section untouched.
        HeaderFooter hftemp = des_section.Section.HeadersFooters[hType];
        switch (hType)
        {
            case WelriTec.Documents.HeaderFooterType.FooterOdd:
                source_section.Section.HeadersFooters[WelriTec.Documents.HeaderFooterType.FooterOdd]
                    = hftemp;
                break;
            case WelriTec.Documents.HeaderFooterType.HeaderOdd:
                source_section.Section.HeadersFooters[WelriTec.Documents.HeaderFooterType.HeaderOdd]
                    = hftemp;
                break;
            case WelriTec.Documents.HeaderFooterType.HeaderFirstPage:
                source_section.Section.HeadersFooters[WelriTec.Documents.HeaderFooterType.HeaderFirstPage]
                    = hftemp;
                break;
            case WelriTec.Documents.HeaderFooterType.HeaderEven:
                source_section.Section.HeadersFooters[WelriTec.Documents.HeaderFooterType.HeaderEven]
                    = hftemp;
                break;
            case WelriTec.Documents.HeaderFooterType.FooterEven:
                source_section.Section.HeadersFooters[WelriTec.Documents.HeaderFooterType.FooterEven]
                    = hftemp;
                break;
            case WelriTec.Documents.HeaderFooterType.FooterFirstPage:
                source_section.Section.HeadersFooters[WelriTec.Documents.HeaderFooterType.FooterFirstPage]
                    = hftemp;
                break;
        }
    }
}
