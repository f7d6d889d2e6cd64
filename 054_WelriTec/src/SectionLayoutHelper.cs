/*
 * Reads elements from the context's stream reader and places their content into the document's
 * sections. WrapWithBookmarks loops over matching elements. For each one it resolves section
 * properties, lets InsertSectionContent choose or create the target container, and then lets
 * TryApplyBookmark dispatch on the current element name through a lookup table built on first use.
 * The static forceNewPageBreak flag is set by the "DATEPART" case and read later by
 * InsertSectionContent, so it carries over between calls; nothing in this class sets it back to
 * false.
 */
using System.Collections.Generic;

internal class SectionLayoutHelper
{
    /// <summary>
    /// Shared by all callers. Once set, it stays true for every later InsertSectionContent call.
    /// </summary>
    private static bool forceNewPageBreak;

    private SectionLayoutHelper()
    {
    }

    /// <summary>
    /// Convenience overload that passes no bookmark.
    /// </summary>
    internal static void WrapWithBookmarks(DocumentContext4 context, string elementName, WelriTec.DocumentObject container)
    {
        SectionLayoutHelper.WrapWithBookmarks(context, elementName, container, (BookmarkNode)null);
    }

    internal static void WrapWithBookmarks(
      DocumentContext4 context,
      string elementName,
      WelriTec.DocumentObject container,
      BookmarkNode bookmark)
    {
        // Each element matching elementName passes the reader's jgr result to wwc, then has its
        // content inserted. When no handler accepts the element, the parameterless jgy() is called
        // instead.
        DocumentStreamReader reader = context.wwf();
        while (reader.jgy(elementName))
        {
            context.wwc(reader.jgr("FILTERPRIVATEHIDDEN", "FILTERPRIVATEHIDDEN"));
            SectionHeaderFooter headerFooter = SectionLayoutHelper.ResolveSectionProperties(context);
            // The container is reassigned, so later elements go into whatever body
            // InsertSectionContent returned, such as a newly added section's body.
            container = SectionLayoutHelper.InsertSectionContent(context, headerFooter, container);
            if (!SectionLayoutHelper.TryApplyBookmark(context, container, bookmark, headerFooter))
                reader.jgy();
        }
    }

    internal static bool TryApplyBookmark(DocumentContext4 context, WelriTec.DocumentObject element, SectionHeaderFooter headerFooter)
    {
        return SectionLayoutHelper.TryApplyBookmark(context, element, (BookmarkNode)null, headerFooter);
    }

    private static bool TryApplyBookmark(
      DocumentContext4 context,
      WelriTec.DocumentObject element,
      BookmarkNode bookmark,
      SectionHeaderFooter headerFooter)
    {
        // DocumentContext4.wwa gets the first chance; if it returns true, the name-based dispatch
        // below is skipped.
        DocumentStreamReader reader = context.wwf();
        if (DocumentContext4.wwa(context, element, (WelriTec.Formatting.CharacterFormat)null, (WelriTec.Documents.Style)null))
            return true;
        string name;
        int index;
        if ((name = reader.jgq()) == null)
            return false;
        // The table is created once and cached in LookupTables.ahtq; later calls only look names
        // up.
        if (LookupTables.ahtq == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
            dictionary.Add("ADDRESSBLOCK", 0);
            dictionary.Add("ADVANCE", 1);
            dictionary.Add("ANALOGTEXTBOX", 2);
            dictionary.Add("ASK", 3);
            dictionary.Add("AUTOTEXT", 4);
            dictionary.Add("AUTOTEXTLIST", 5);
            dictionary.Add("BARCODE", 6);
            dictionary.Add("BIDIOUTLINE", 7);
            dictionary.Add("COMPARE", 8);
            dictionary.Add("COMPARISONBLOCK", 9);
            dictionary.Add("COMPARISONLIST", 10);
            dictionary.Add("CONTROL", 11);
            dictionary.Add("DATABASE", 12);
            dictionary.Add("DATE", 13);
            dictionary.Add("DATEPART", 14);
            LookupTables.ahtq = dictionary;
        }
        // Unknown names return false so the caller's loop handles the element. For example,
        // "DOCPROPERTY" counts as section-level in IsSectionLevelElement but is absent here, so it
        // yields false.
        if (!LookupTables.ahtq.TryGetValue(name, out index))
            return false;
        switch (index)
        {
            case 0:
            case 1:
                // reader.jgq() is read again at this point, after wwa and the lookup have run.
                ParagraphFormatter2.afaj(context, reader.jgq(), element);
                return true;
            case 2:
                ListStyleApplier.EnsureListStyle(context, element, null);
                return true;
            case 3:
                ContentReplacer.dgl(context, element, bookmark);
                return true;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
                // Seven names share one handler, and its result is passed through unchanged.
                return TableOfContentsBuilder.InsertTocField(context, element, headerFooter);
            case 11:
                // Recursive call: nested "ADDRESSBLOCK" elements are wrapped into the current
                // element without a bookmark.
                SectionLayoutHelper.WrapWithBookmarks(context, "ADDRESSBLOCK", element);
                return true;
            case 12:
                SectionBuilder.BuildSection(context, headerFooter);
                return true;
            case 13:
                BookmarkStyler.ApplyCharacterStyle(context, element, (WelriTec.Formatting.CharacterFormat)null, (WelriTec.Documents.Style)null);
                return true;
            case 14:
                // Has no immediate effect; it only enables the new-page break in
                // InsertSectionContent on a later section change.
                SectionLayoutHelper.forceNewPageBreak = true;
                return true;
            default:
                return false;
        }
    }

    internal static WelriTec.DocumentObject InsertSectionContent(
      DocumentContext4 context,
      SectionHeaderFooter headerFooter,
      WelriTec.DocumentObject container)
    {
        // Elements that are not section-level, or containers that are not a Body, only receive
        // pending paragraphs that have no owner. With a null container, null is returned and the
        // wwl list is left untouched.
        if (!SectionLayoutHelper.IsSectionLevelElement(context) || (container != null && !(container is WelriTec.Body)))
        {
            if (container == null)
                return container;
            foreach (WelriTec.Documents.Paragraph paragraph in context.wwl())
            {
                if (paragraph.Owner == null)
                    container.apf((WelriTec.Interface.IDocumentObject)paragraph);
            }
            return container;
        }
        // Cells, text boxes and header/footers keep their content where it is, and the pending
        // list is not cleared.
        if (container is WelriTec.TableCell || container is WelriTec.Fields.TextBox || container is WelriTec.HeaderFooter)
            return container;
        WelriTec.Section section = context.wwd().LastSection;
        bool sectionChanged = SectionLayoutHelper.HasSectionChanged(context, headerFooter);
        // A new section is needed on wwu, on wws, on a detected section change, or when the
        // document has no sections yet.
        bool needsSection = context.wwu() || context.wws() || sectionChanged || context.wwd().Sections.Count == 0;
        if (needsSection || (container == null && context.wwr().Count == 0))
        {
            // A stacked template section takes priority. Its clone receives the resolved SectPr
            // via dbw, then break settings from a copy of the template's SectPr.
            if (context.wwr().Count != 0)
            {
                WelriTec.Section template = (WelriTec.Section)context.wwr().Peek();
                section = template.Clone();
                headerFooter.Section().SectPr.dbw((WelriTec.Formatting.AttrCollection)section.SectPr);
                SectionLayoutHelper.CopyBreakSettings((SectionProperties)template.SectPr.Clone(), section.SectPr);
                context.wwd().Sections.Add(section);
            }
            else if (needsSection)
            {
                section = headerFooter.Section();
                context.wwd().Sections.Add(section);
            }
            // Indexing [0] relies on at least one section existing by now.
            WelriTec.Section firstSection = (WelriTec.Section)context.wwd().GetChildElements(WelriTec.Documents.DocumentObjectType.Section, true)[0];
            // A new-page break is applied only when all three hold: the section changed,
            // forceNewPageBreak is set, and www is null, adih is true, or the first section's body
            // already has content.
            if (sectionChanged
                && (context.www() == null || context.www().adih() || firstSection.Body.ChildObjects.Count != 0)
                && SectionLayoutHelper.forceNewPageBreak)
                section.SectPr.aguz(WelriTec.Documents.SectionBreakType.NewPage);
            ContainerNode node = context.wwg().dgi(context.wwj(), (string)null, context.wwm(), true);
            if (!(node is HeaderFooterBlock))
            {
                TextBase textNode = (TextBase)node;
                // With no text node, "ADDRESSBLOCK" is passed to wwb as the fallback.
                context.wwb(textNode != null ? textNode.SecondaryText : "ADDRESSBLOCK");
                context.wvz(context.wwj() != "ADDRESSBLOCK" && textNode != null && textNode is BoundsBase && SupportUtils.HasText(textNode.SecondaryText));
            }
        }
        // Runs on every section-level call, not only when a section was added.
        SectionLayoutHelper.InheritPageSetup(context.wwd());
        context.wwb(false);
        context.wwt(false);
        // Paragraphs already in the body are skipped so none is appended twice; the list is then
        // emptied.
        foreach (WelriTec.Documents.Paragraph paragraph in context.wwl())
        {
            if (paragraph.ParentObject != section.Body)
                section.Body.apf((WelriTec.Interface.IDocumentObject)paragraph);
        }
        context.wwl().Clear();
        return section.Body;
    }

    private static void CopyBreakSettings(SectionProperties source, SectionProperties target)
    {
        // A zero agwn result means there are no break settings, so the target keeps its own.
        if (source.agwn() == 0)
            return;
        target.agwa(source.agwn());
        target.aguz(source.agwq());
        target.agwd(source.agwo());
        target.agvi(source.agvh());
        target.agwj(source.agwp());
    }

    private static void InheritPageSetup(WelriTec.Document document)
    {
        WelriTec.PageSetup pageSetup = document.LastSection.PageSetup;
        // Only a last section with NoBreak, and with a predecessor, is adjusted. For example, with
        // three sections and the third set to NoBreak, the third copies page size and all four
        // margins from the second.
        if (document.LastSection.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak || document.Sections.Count <= 1)
            return;
        WelriTec.PageSetup previousPageSetup = ((WelriTec.Section)document.LastSection.PreviousSibling).PageSetup;
        pageSetup.PageSize = previousPageSetup.PageSize;
        pageSetup.Margins.Top = previousPageSetup.Margins.Top;
        pageSetup.Margins.Bottom = previousPageSetup.Margins.Bottom;
        pageSetup.Margins.Left = previousPageSetup.Margins.Left;
        pageSetup.Margins.Right = previousPageSetup.Margins.Right;
    }

    private static bool HasSectionChanged(DocumentContext4 context, SectionHeaderFooter headerFooter)
    {
        SectionHeaderFooter current = null;
        ContainerNode node = context.wwg().dgi(context.wwj(), (string)null, context.wwm(), true);
        if (!(node is HeaderFooterBlock))
            current = SectionLayoutHelper.FindSectionProperties(context, context.wwh(), context.wwq());
        // Without a text node carrying non-empty SecondaryText, no change is reported, whatever
        // else differs.
        bool hasText = node != null && !(node is HeaderFooterBlock) && SupportUtils.HasText(((TextBase)node).SecondaryText);
        // A null wwq never counts as a name change.
        bool nameChanged = headerFooter.dgr() != context.wwq() && context.wwq() != null;
        if (!hasText)
            return false;
        // Any of these counts as a change: a differing name, wwv, no properties found for the
        // current name, or unequal SectPr values.
        if (nameChanged || context.wwv() || current == null || !headerFooter.Section().SectPr.Equals(current.Section().SectPr))
            return true;
        return node is BoundsBase && ((BoundsBase)node).nrr();
    }

    private static bool IsSectionLevelElement(DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        string name = reader.jgq();
        string prefix = reader.jgp();
        // This list is broader than TryApplyBookmark's table, so some section-level names are
        // still rejected there.
        return UnitConverter4.ntc(reader)
            || (prefix == "ADDRESSBLOCK" && name == "ADVANCE")
            || name == "ANALOGTEXTBOX" || name == "ASK" || name == "AUTOTEXT" || name == "AUTOTEXTLIST"
            || name == "BARCODE" || name == "BIDIOUTLINE" || name == "COMPARE" || name == "COMPARISONBLOCK"
            || name == "COMPARISONLIST" || name == "CONTROL" || name == "DATABASE" || name == "DATE"
            || name == "DATEPART" || name == "DOCPROPERTY" || name == "DISPLAYBARCODE" || name == "DOCVARIABLE"
            || name == "EDITORDATE" || name == "EMBEDASCIIMATH" || name == "EMBEDFONTS" || name == "END-IF";
    }

    internal static SectionHeaderFooter ResolveSectionProperties(DocumentContext4 context)
    {
        ContainerNode node = context.wwg().dgi(context.wwj(), (string)null, context.wwm(), true);
        // A HeaderFooterBlock always resolves to the "MERGEFIELD" entry.
        if (node is HeaderFooterBlock)
            return context.wwh().FindByName("MERGEFIELD");
        TextBase textNode = (TextBase)node;
        string name = textNode != null ? textNode.SecondaryText : context.wwq();
        return SectionLayoutHelper.FindSectionProperties(context, context.wwh(), name);
    }

    internal static SectionHeaderFooter FindSectionProperties(DocumentContext4 context, NamedItemList2 items, string name)
    {
        // Falls back to the "MERGEFIELD" entry; null is returned when neither name is found.
        SectionHeaderFooter headerFooter = items.FindByName(name);
        if (headerFooter != null)
            return headerFooter;
        else
            return items.FindByName("MERGEFIELD");
    }
}
