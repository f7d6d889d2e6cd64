/*
 * Builds headers from the current element's children, then shares headers and footers between
 * sections that name each other. Every pending section whose secondary text names another section
 * receives that section's odd and even headers and footers. It also has different odd/even pages
 * switched on. Linking runs only after all children are read, so a section can refer to one
 * defined later.
 */
using WelriTec;
using WelriTec.Documents;

internal class HeaderFooterCopier
{
    private HeaderFooterCopier()
    {
    }

    internal static void CopyHeadersFooters(DocumentWriter writer)
    {
        StreamContentReader reader = writer.CurrentTokenizer;

        while (reader.ReadChild(""))
        {
            string name = reader.GetName();
            if (name != null && name == "")
            {
                HeaderBuilder.Build(writer);
            }
            else
            {
                reader.Skip();
            }
        }

        CopyAllSections(writer.PendingObjects);
    }

    internal static void CopyAllSections(NamedElements sections)
    {
        foreach (SectionContainer target in sections)
        {
            // Sections with no secondary text keep their own headers and footers.
            if (!StringHelper.HasText(target.SecondaryText))
            {
                continue;
            }

            SectionContainer source = sections.Find(target.SecondaryText);
            // A name that matches no pending section is ignored silently.
            if (source == null)
            {
                continue;
            }

            CopyHeaderFooter(target, source, HeaderFooterType.HeaderOdd);
            CopyHeaderFooter(target, source, HeaderFooterType.FooterOdd);
            CopyHeaderFooter(target, source, HeaderFooterType.HeaderEven);
            CopyHeaderFooter(target, source, HeaderFooterType.FooterEven);
            // The flag is set even when the source lacks even-page headers or footers.
            target.Section.SectPr.SetDifferentOddEven(true);
        }
    }

    internal static void CopyHeaderFooter(SectionContainer target, SectionContainer source, HeaderFooterType type)
    {
        // The source's header/footer object itself is assigned to the target, so both sections
        // refer to the same instance.
        HeaderFooter headerFooter = source.Section.HeadersFooters[type];

        // Only the six listed header/footer types are copied; any other type value leaves the
        // target unchanged.
        switch (type)
        {
            case HeaderFooterType.HeaderOdd:
            case HeaderFooterType.FooterOdd:
            case HeaderFooterType.HeaderEven:
            case HeaderFooterType.FooterEven:
            case HeaderFooterType.HeaderFirstPage:
            case HeaderFooterType.FooterFirstPage:
                target.Section.HeadersFooters[type] = headerFooter;
                break;
        }
    }
}
