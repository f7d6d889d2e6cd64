/*
 * Fills one section's header or footer from markup read through the context. ApplyHeaderFooter
 * uses GetHeaderFooterType to pick one of the section's six header/footer slots. It then resolves
 * a reference object and copies section properties onto the section. Finally it walks child
 * elements, dispatching each by name through a shared table to a populator, inserter, content
 * copier or table-of-contents builder.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Creates header/footer content.
/// </summary>
internal static class HeaderFooterUpdater
{
    /// <summary>
    /// Starts creating headers/footers content.
    /// </summary>
    internal static void ApplyHeaderFooter(DocumentContext8 context, SectionInfo info, string elementName)
    {
        // The as cast yields null when the result is not a HeaderFooterRef, and the method returns
        // at the null check below, after choosing a slot but before changing anything.
        var headerFooterRef = context.wxb().dgz(info.Text, null, context.wxh(), true) as HeaderFooterRef;
        var type = GetHeaderFooterType(info, elementName);
        // Stays null when the type matches no case, and is passed unchanged to every handler in
        // the loop.
        WelriTec.HeaderFooter headerFooter = null;
        switch (type)
        {
            case WelriTec.Documents.HeaderFooterType.HeaderOdd:
                headerFooter = info.Section.HeadersFooters.OddHeader;
                break;
            case WelriTec.Documents.HeaderFooterType.HeaderEven:
                headerFooter = info.Section.HeadersFooters.EvenHeader;
                break;
            case WelriTec.Documents.HeaderFooterType.HeaderFirstPage:
                headerFooter = info.Section.HeadersFooters.FirstPageHeader;
                break;
            case WelriTec.Documents.HeaderFooterType.FooterOdd:
                headerFooter = info.Section.HeadersFooters.OddFooter;
                break;
            case WelriTec.Documents.HeaderFooterType.FooterEven:
                headerFooter = info.Section.HeadersFooters.EvenFooter;
                break;
            case WelriTec.Documents.HeaderFooterType.FooterFirstPage:
                headerFooter = info.Section.HeadersFooters.FirstPageFooter;
                break;
            default:
                break;
        }

        SectionProperties sectionProperties = null;
        if (headerFooterRef == null)
            return;

        // A prefix test on elementName chooses the dhx or dhy cursor; with no cursor,
        // sectionProperties stays null and the copy onto the section is skipped.
        NodeCursor cursor = elementName.StartsWith(WelriTec.BookmarkStart.b("ˤ˦˨˪ˬˮ˰˲", 15))
            ? headerFooterRef.dhx()
            : headerFooterRef.dhy();
        if (cursor != null)
            sectionProperties = cursor.pvo();

        // A suffix match sets the document-wide flag zhk to true; nothing here resets it.
        if (elementName.EndsWith(WelriTec.BookmarkStart.b("˴˶˸˺˼˾̀̂", 15)))
        {
            context.wwy().Settings.zhk = true;
        }

        if (sectionProperties != null)
            sectionProperties.dcn(info.Section.SectPr);

        // Each path through the body ends either in a handler call or in a parameterless jht call.
        while (context.wxa().jht(elementName))
        {
            var childName = context.wxa().jhl();
            if (childName == null)
            {
                context.wxa().jht();
                continue;
            }

            // Built once, on the first child of the first call, and kept in the static
            // LookupTables.ahun for later calls; its 11 names map to indexes 0 through 10, each
            // with a case below.
            if (LookupTables.ahun == null)
            {
                var table = new Dictionary<string, int>(11);
                table.Add(WelriTec.BookmarkStart.b("ĜĞĠĢĤĦȨȪȬȮȰȲ", 15), 0);
                table.Add(WelriTec.BookmarkStart.b("ȴȶȸȺȼȾɀɂɄɆɈɊ", 15), 1);
                table.Add(WelriTec.BookmarkStart.b("ɌɎɐɒɔɖɘɚɜɞɠɢ", 15), 2);
                table.Add(WelriTec.BookmarkStart.b("ɤɦɨɪɬɮɰɲɴɶɸɺ", 15), 3);
                table.Add(WelriTec.BookmarkStart.b("ɼɾʀʂʄʆʈʊʌʎʐʒ", 15), 4);
                table.Add(WelriTec.BookmarkStart.b("ʔʖʘʚʜʞʠʢʤʦʨʪ", 15), 5);
                table.Add(WelriTec.BookmarkStart.b("ʬʮʰʲʴʶʸʺʼʾˀ˂", 15), 6);
                table.Add(WelriTec.BookmarkStart.b("ˆˈˊˌˎːˑ˓˕˗˙", 15), 7);
                table.Add(WelriTec.BookmarkStart.b("˛˝ˠˢˤ˦˨˪ˬˮ˰˲", 15), 8);
                table.Add(WelriTec.BookmarkStart.b("˴˶˸˺˼˾̀̂̄̆̈̊", 15), 9);
                table.Add(WelriTec.BookmarkStart.b("̢̖̘̜̞̠̌̎̐̒̔̚", 15), 10);
                LookupTables.ahun = table;
            }

            int index;
            if (!LookupTables.ahun.TryGetValue(childName, out index))
            {
                context.wxa().jht();
                continue;
            }

            switch (index)
            {
                case 0:
                case 1:
                    // Indexes 0 and 1 share this handler, which gets the child name read again
                    // through jhl.
                    HeaderFooterPopulator.afbg(context, context.wxa().jhl(), headerFooter);
                    break;
                case 2:
                    ContentInserter.mgw(context, headerFooter, null);
                    break;
                case 3:
                    ContentBuilder.CopyContent(context, headerFooter);
                    break;
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    // Indexes 4 to 10 all go to the TOC builder; when it returns false, jht is
                    // called here instead.
                    if (!TocFieldBuilder.BuildTocSection(context, headerFooter, info))
                        context.wxa().jht();
                    break;
                default:
                    context.wxa().jht();
                    break;
            }
        }
    }

    /// <summary>
    /// The even-page suffix is tested before AltText, so an even match wins over first-page. For
    /// example, a name failing both the prefix and suffix tests, with AltText set, gives
    /// FooterFirstPage, and with AltText empty gives FooterOdd.
    /// </summary>
    private static WelriTec.Documents.HeaderFooterType GetHeaderFooterType(SectionInfo info, string elementName)
    {
        if (elementName.StartsWith(WelriTec.BookmarkStart.b("", 19)))
        {
            if (elementName.EndsWith(WelriTec.BookmarkStart.b("", 19)))
                return WelriTec.Documents.HeaderFooterType.HeaderEven;
            return Utilities.IsNonEmptyString(info.AltText) ? WelriTec.Documents.HeaderFooterType.HeaderFirstPage :
                WelriTec.Documents.HeaderFooterType.HeaderOdd;
        }

        if (elementName.EndsWith(WelriTec.BookmarkStart.b("˯˱˳˵˷˹˻˽˿ʁʃʅ", 19)))
            return WelriTec.Documents.HeaderFooterType.FooterEven;
        return Utilities.IsNonEmptyString(info.AltText) ? WelriTec.Documents.HeaderFooterType.FooterFirstPage :
            WelriTec.Documents.HeaderFooterType.FooterOdd;
    }
}
