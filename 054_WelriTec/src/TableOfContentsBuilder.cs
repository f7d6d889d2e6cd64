/*
 * Reads a table-of-contents or index field from a DocumentStreamReader into the document tree held
 * by a DocumentContext4. InsertTocField picks the field type from the current name and may push a
 * cloned section with no break. It then calls ReadFieldContent and ApplyFieldResult, and pops that
 * section at the end. ReadFieldContent walks the field's child elements and closes the field with
 * a FieldEnd mark. The methods pass values to one another through the context's www() object, so
 * the order of calls matters.
 */
using System.Collections.Generic;

class TableOfContentsBuilder
{
    private TableOfContentsBuilder()
    {
    }

    /// <summary>
    /// Returns false when the name is null or matches neither comparison; in both cases adie(true)
    /// is set and the field body is still read. Returns true after the full path.
    /// </summary>
    internal static bool InsertTocField(DocumentContext4 context, WelriTec.DocumentObject container, SectionHeaderFooter headerFooter)
    {
        context.wwa(new ContextState());
        context.www().adib(context.wwf().jgq());
        // adia is rebuilt by formatting its own previous value, so the name tested below is that
        // formatted result and not the raw one.
        context.www().adia(string.Format(WelriTec.BookmarkStart.b("", 12), context.www().adia()));

        string fieldName = context.www().adia();
        if (fieldName == null)
        {
            context.www().adie(true);
            ReadFieldContent(context, container);
            return false;
        }

        // The first comparison that matches wins and sets FieldTOC; the second sets FieldIndex.
        // Each branch also stores an adig value that ReadInstructionElement later compares element
        // names against.
        if (fieldName == WelriTec.BookmarkStart.b("", 12))
        {
            context.www().adie(WelriTec.FieldType.FieldTOC);
            context.www().adig(WelriTec.BookmarkStart.b("", 12));
        }
        else if (fieldName == WelriTec.BookmarkStart.b("", 12))
        {
            context.www().adie(WelriTec.FieldType.FieldIndex);
            context.www().adig(WelriTec.BookmarkStart.b("", 12));
        }
        else
        {
            context.www().adie(true);
            ReadFieldContent(context, container);
            return false;
        }

        DocumentStreamReader reader = context.wwf();
        context.www().adie(reader.jgr(WelriTec.BookmarkStart.b("", 12), (string)null));

        // When adid has text, a clone of the header/footer's section with a NoBreak break is
        // pushed on wwr and wwt(true) is set. The Pop at the end runs under a fresh HasText check
        // made after the content is read.
        if (SupportUtils.HasText(context.www().adid()))
        {
            WelriTec.Section section = headerFooter.Section().Clone();
            section.SectPr.aguz(WelriTec.Documents.SectionBreakType.NoBreak);
            FieldRange2 tocField = (FieldRange2)context.wwg().dgi(context.www().adid(), WelriTec.BookmarkStart.b("", 12), context.wwm());
            if (tocField != null && tocField.GetSource() != null)
            {
                SectionProperties properties = (SectionProperties)section.SectPr.Clone();
                properties.dbw((WelriTec.Formatting.FormatBase)section.SectPr);
            }

            context.wwr().Push(section);
            context.wwt(true);
        }

        ReadFieldContent(context, container);
        ApplyFieldResult(context);

        // ReadFieldContent reassigns only its own copy of container, so a null container here is
        // still null and falls back to the body of the document's last section.
        if (container == null)
        {
            container = context.wwd().LastSection.Body;
        }

        List<WelriTec.DocumentObject> paragraphs = container.GetChildElements(WelriTec.Documents.DocumentObjectType.Paragraph, false);
        if (paragraphs.Count == 0)
        {
            new WelriTec.Documents.Paragraph(context.wwd());
        }
        else
        {
            WelriTec.Documents.Paragraph lastParagraph = (WelriTec.Documents.Paragraph)paragraphs[paragraphs.Count - 1];
        }

        if (SupportUtils.HasText(context.www().adid()))
        {
            context.wwb(true);
            context.wwr().Pop();
        }

        return true;
    }

    /// <summary>
    /// Loops while jhb() returns true and skips null names. A name matching the first string sets
    /// adic from jgs(), a name matching the second sets adie from jgs(), and any other name is
    /// ignored.
    /// </summary>
    internal static void ApplyFieldResult(DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        while (reader.jhb())
        {
            string name = reader.jgq();
            if (name == null)
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", 16))
            {
                context.www().adic(reader.jgs());
            }
            else if (name == WelriTec.BookmarkStart.b("", 16))
            {
                context.www().adie(reader.jgs());
            }
        }
    }

    /// <summary>
    /// Repeats while jgy(adia()) returns true. The adii() name goes to ReadInstruction and one
    /// fixed name to WrapWithBookmarks; anything else is passed over with a plain jgy().
    /// </summary>
    private static void ReadFieldContent(DocumentContext4 context, WelriTec.DocumentObject container)
    {
        DocumentStreamReader reader = context.wwf();
        while (reader.jgy(context.www().adia()))
        {
            if (reader.jgq() == context.www().adii())
            {
                ReadInstruction(context, container);
            }
            else if (reader.jgq() == WelriTec.BookmarkStart.b("", 11))
            {
                SectionLayoutHelper.WrapWithBookmarks(context, WelriTec.BookmarkStart.b("", 11), container);
            }
            else
            {
                reader.jgy();
            }
        }

        context.wwc(context.wwf().jgr(WelriTec.BookmarkStart.b("", 11), WelriTec.BookmarkStart.b("", 11)));
        SectionHeaderFooter sectionInfo = SectionLayoutHelper.ResolveSectionProperties(context);
        // InsertSectionContent may return a different container, so the end mark is placed in
        // whichever container it returns.
        container = SectionLayoutHelper.InsertSectionContent(context, sectionInfo, container);
        // One FieldEnd mark is made per call. It is set as End on context.wvx when wvx is not
        // null, and is then appended to the last paragraph.
        WelriTec.Fields.FieldMark end = new WelriTec.Fields.FieldMark(context.wwd(), new WelriTec.Formatting.CharacterFormat(context.wwd()), WelriTec.Documents.FieldMarkType.FieldEnd);
        if (context.wvx != null)
        {
            context.wvx.End = end;
        }

        // If the last child is missing or is not a paragraph, a new empty paragraph is appended to
        // hold the end mark.
        WelriTec.Documents.Paragraph lastPara = container.LastChild as WelriTec.Documents.Paragraph;
        if (lastPara == null)
        {
            container.apf(new WelriTec.Documents.Paragraph(context.wwd()));
            lastPara = container.LastChild as WelriTec.Documents.Paragraph;
        }

        lastPara.apf(end);
    }

    /// <summary>
    /// Attributes are read first because ReadInstructionAttributes sets the adig value that
    /// ReadInstructionElement compares against.
    /// </summary>
    private static void ReadInstruction(DocumentContext4 context, WelriTec.DocumentObject container)
    {
        ReadInstructionAttributes(context);
        ReadInstructionElement(context, container);
    }

    private static void ReadInstructionAttributes(DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        while (reader.jhb())
        {
            string text = reader.jgq();
            if (text == null)
            {
                continue;
            }

            if (text == WelriTec.BookmarkStart.b("", 14))
            {
                context.www().adie(ValueConverter.adet(reader.jgs()));
                // adig is formatted from adif() and the raw jgs() value, while adie gets that same
                // value converted by ValueConverter.adet.
                context.www().adig(string.Format(WelriTec.BookmarkStart.b("", 14), context.www().adif(), reader.jgs()));
            }
        }
    }

    private static void ReadInstructionElement(DocumentContext4 context, WelriTec.DocumentObject container)
    {
        DocumentStreamReader reader = context.wwf();
        // Returns without reading when jgy(adii()) is false. Otherwise every branch, including the
        // fallback, makes a single jgy() call.
        if (!reader.jgy(context.www().adii()))
        {
            return;
        }

        if (reader.jgq() == WelriTec.BookmarkStart.b("", 9))
        {
            SkipMarkerElement(context, container);
        }
        else if (reader.jgq() == context.www().adig())
        {
            SkipResultElement(context, container);
        }
        else if (reader.jgq() == WelriTec.BookmarkStart.b("", 9))
        {
            SkipOtherElement(context, container);
        }
        else
        {
            reader.jgy();
        }
    }

    private static void SkipMarkerElement(DocumentContext4 context, WelriTec.DocumentObject container)
    {
        DocumentStreamReader reader = context.wwf();
        reader.jgy();
    }

    private static void SkipResultElement(DocumentContext4 context, WelriTec.DocumentObject container)
    {
        DocumentStreamReader reader = context.wwf();
        reader.jgy();
    }

    private static void SkipOtherElement(DocumentContext4 context, WelriTec.DocumentObject container)
    {
        DocumentStreamReader reader = context.wwf();
        reader.jgy();
    }
}
