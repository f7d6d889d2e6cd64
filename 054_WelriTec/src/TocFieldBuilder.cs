/*
 * Reads one field from the stream reader of a DocumentContext8 token by token, writes its content
 * into a document body and closes it with a field-end mark. BuildTocSection fills the field state
 * reached through context.wxr(): code, prefix, kind and switches. It then calls AppendFieldContent
 * and ApplyFieldOptions, which keep reading from the same reader. AppendFieldContent and
 * ProcessFieldSwitch compare tokens against the stored FieldCode and Prefix, so those must be set
 * before either runs. NamedItemList is an ArrayList that adds a lookup by name.
 */
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Interface;

internal class TocFieldBuilder
{
    /// <summary>
    /// The constructor is private and every member is static, so the class is used only through its
    /// static methods.
    /// </summary>
    private TocFieldBuilder()
    {
    }

    /// <summary>
    /// Returns false when the field code is null or not one of the accepted strings, and true
    /// otherwise. A null body is replaced by the body of the document's last section once the
    /// content has been read.
    /// </summary>
    internal static bool BuildTocSection(DocumentContext8 context, DocumentObject body, SectionInfo sectionInfo)
    {
        Section section = null;
        BookmarkElement field = null;
        List<DocumentObject> lst = null;
        // A new FieldData2 is handed to the context before any of the wxr() setters below run.
        context.wwv(new FieldData2());
        context.wxr().FieldCode(context.wxa().jhl());
        // The Prefix is the field code formatted into a fixed pattern. Later loops match tokens
        // against it to find where arguments start.
        context.wxr().Prefix(string.Format(BookmarkStart.b("", 13), context.wxr().FieldCode()));
        string fieldCode = context.wxr().FieldCode();
        // An unaccepted code still goes through AppendFieldContent, so the reader moves past the
        // field's content and a field end is still added; the field is only marked as locked.
        if (fieldCode == null || (fieldCode != BookmarkStart.b("", 13) && fieldCode != BookmarkStart.b("", 13)))
        {
            context.wxr().IsLocked(true);
            AppendFieldContent(context, body);
            return false;
        }
        if (fieldCode == BookmarkStart.b("", 13))
        {
            context.wxr().FieldKind(FieldType.FieldTOC);
            context.wxr().FieldName(BookmarkStart.b("", 13));
        }
        else
        {
            context.wxr().FieldKind(FieldType.FieldIndex);
            context.wxr().FieldName(BookmarkStart.b("", 13));
        }
        StreamDocumentReader reader = context.wxa();
        context.wxr().FieldSwitches(reader.jhm(BookmarkStart.b("", 13), (string)null));
        // Only a non-empty switch string pushes a cloned section onto the wxm() stack. The clone
        // gets a NoBreak break type, so its content continues without a new section break.
        if (Utilities.IsNonEmptyString(context.wxr().FieldSwitches()))
        {
            section = sectionInfo.Section().Clone();
            section.SectPr.agvw(SectionBreakType.NoBreak);
            // The dgz result is cast to BookmarkElement and may be null; the null checks guard the
            // hvk() call.
            field = (BookmarkElement)context.wxb().dgz(context.wxr().FieldSwitches(), BookmarkStart.b("", 13), context.wxh());
            if (field != null && field.hvk() != null)
            {
                SectionProperties pageSetup = (SectionProperties)section.SectPr.Clone();
                pageSetup.dcn((AttrCollection)section.SectPr);
            }
            context.wxm().Push(section);
            context.wxo(true);
        }
        // Content is appended before the remaining field options are read, so ApplyFieldOptions
        // sees the reader where AppendFieldContent stopped.
        AppendFieldContent(context, body);
        ApplyFieldOptions(context);
        if (body == null)
        {
            body = context.wwy().LastSection.Body;
        }
        lst = body.GetChildElements(DocumentObjectType.Paragraph, false);
        if (lst.Count == 0)
        {
            new Paragraph(context.wwy());
        }
        else
        {
            Paragraph lastParagraph = (Paragraph)lst[lst.Count - 1];
        }
        // The matching Pop is guarded by the same non-empty test on FieldSwitches, read again
        // after ApplyFieldOptions.
        if (Utilities.IsNonEmptyString(context.wxr().FieldSwitches()))
        {
            context.www(true);
            context.wxm().Pop();
        }
        return true;
    }

    /// <summary>
    /// Loops while jhw() is true and stores the value from jhn() as FieldResult or FieldSwitches
    /// when the current token matches one of two fixed strings. Null tokens are skipped.
    /// </summary>
    internal static void ApplyFieldOptions(DocumentContext8 context)
    {
        StreamDocumentReader reader = context.wxa();
        while (reader.jhw())
        {
            string token = reader.jhl();
            if (token == null)
            {
                continue;
            }
            if (token == BookmarkStart.b("", 4))
            {
                context.wxr().FieldResult(reader.jhn());
            }
            else if (token == BookmarkStart.b("", 4))
            {
                context.wxr().FieldSwitches(reader.jhn());
            }
        }
    }

    private static void AppendFieldContent(DocumentContext8 context, DocumentObject body)
    {
        StreamDocumentReader reader = context.wxa();
        // Each pass either dispatches on the current token or calls jht() to advance, and stops
        // when jht(FieldCode) returns false.
        while (reader.jht(context.wxr().FieldCode()))
        {
            if (reader.jhl() == context.wxr().Prefix())
            {
                ParseFieldArguments(context, body);
            }
            else if (reader.jhl() == BookmarkStart.b("", 2))
            {
                BodyWriter.ntb(context, BookmarkStart.b("", 2), body);
            }
            else
            {
                reader.jht();
            }
        }
        context.wwx(context.wxa().jhm(BookmarkStart.b("", 2), BookmarkStart.b("", 2)));
        SectionInfo sectionInfo = BodyWriter.ntb(context);
        // Assigning body here changes only this method's local copy. The caller keeps its own
        // reference.
        body = BodyWriter.ntb(context, sectionInfo, body);
        FieldMark fieldEnd = new FieldMark((IDocument)context.wwy(), new CharacterFormat((IDocument)context.wwy()), FieldMarkType.FieldEnd);
        // The end mark is recorded on wws only when wws exists. It is always appended to the body.
        if (context.wws != null)
        {
            context.wws.End = fieldEnd;
        }
        Paragraph paragraph = null;
        // If the body's last child is not a Paragraph, a new Paragraph is appended first, so the
        // field end always goes into the final paragraph.
        if (body.LastChild is Paragraph)
        {
            paragraph = body.LastChild as Paragraph;
        }
        else
        {
            body.apl((IDocumentObject)new Paragraph(context.wwy()));
            paragraph = body.LastChild as Paragraph;
        }
        paragraph.apl((IDocumentObject)fieldEnd);
    }

    /// <summary>
    /// Name options are read before the switch is processed, both from the same reader position.
    /// </summary>
    private static void ParseFieldArguments(DocumentContext8 context, DocumentObject body)
    {
        ReadFieldNameOptions(context);
        ProcessFieldSwitch(context, body);
    }

    private static void ReadFieldNameOptions(DocumentContext8 context)
    {
        StreamDocumentReader reader = context.wxa();
        while (reader.jhw())
        {
            string token = reader.jhl();
            if (token == null)
            {
                continue;
            }
            if (token == BookmarkStart.b("", 18))
            {
                // The token from jhn() is parsed as a number for Position and is also formatted
                // with the current FieldName into the new name.
                context.wxr().Position(NumberParser.adfn(reader.jhn()));
                context.wxr().FieldName(string.Format(BookmarkStart.b("", 18), context.wxr().FieldName(), reader.jhn()));
            }
        }
    }

    private static void ProcessFieldSwitch(DocumentContext8 context, DocumentObject body)
    {
        StreamDocumentReader reader = context.wxa();
        // If jht(Prefix) returns false, no token is consumed here and control goes back to the
        // loop in AppendFieldContent.
        if (!reader.jht(context.wxr().Prefix()))
        {
            return;
        }
        if (reader.jhl() == BookmarkStart.b("", 1))
        {
            SkipEntryContent(context, body);
        }
        else if (reader.jhl() == context.wxr().Suffix())
        {
            SkipSuffixContent(context, body);
        }
        else if (reader.jhl() == BookmarkStart.b("", 1))
        {
            SkipGroupContent(context, body);
        }
        else
        {
            reader.jht();
        }
    }

    /// <summary>
    /// Consumes one token through jht() and ignores body, as SkipSuffixContent and SkipGroupContent
    /// also do.
    /// </summary>
    private static void SkipEntryContent(DocumentContext8 context, DocumentObject body)
    {
        StreamDocumentReader reader = context.wxa();
        reader.jht();
    }

    private static void SkipSuffixContent(DocumentContext8 context, DocumentObject body)
    {
        StreamDocumentReader reader = context.wxa();
        reader.jht();
    }

    private static void SkipGroupContent(DocumentContext8 context, DocumentObject body)
    {
        StreamDocumentReader reader = context.wxa();
        reader.jht();
    }
}

/// <summary>
/// The DefaultMember attribute names Item as the default member, which is the inherited ArrayList
/// indexer.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class NamedItemList : System.Collections.ArrayList
{
    public NamedItemList()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal BookmarkRange FindByName(string name)
    {
        foreach (BookmarkRange e in this)
        {
            if (e.abud() == name)
            {
                return e;
            }
        }

        return null;
    }
}
