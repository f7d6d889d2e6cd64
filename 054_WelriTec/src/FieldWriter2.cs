/*
 * Turns field-character markup read from the context's DocFieldReader into field objects and marks
 * in the document. WriteField reads the attributes of one element and sends the begin, separator
 * and end cases to their handlers. It then reads child elements for base64 data, which it pushes
 * onto the reader's binary data stack at a begin and pops at an end. The reader's CharTypeStack
 * records Begin and Seperate markers for open fields, and FieldStack holds the fields created when
 * a separator follows a begin. WriteFieldEnd uses both stacks to link the end mark, finish form
 * fields and parse the field code.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class FieldWriter2
{
    /// <summary>
    /// Holds the last type pushed by WriteFieldBegin or WriteFieldSeparator; being static, it is
    /// shared by every call and every context.
    /// </summary>
    private static FieldCharType fieldCharType;
    private FieldWriter2() { }
    internal static void WriteField(DocumentContext3 context, CharacterFormat format)
    {
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        // The flags are needed after the loops: isFieldEnd delays WriteFieldEnd until all
        // attributes are read, and both flags decide whether the collected data is pushed or
        // popped.
        bool isFieldEnd = false;
        bool isFieldBegin = false;

        while (reader.jgo())
        {
            string elementName = reader.jgd();
            if (elementName == null)
            {
                continue;
            }

            if (elementName == BookmarkStart.b("", 17))
            {
                string charType = reader.jgf();
                if (charType == null)
                {
                    continue;
                }

                // The three branches compare against the same helper call, so the first match wins
                // and a value taken as begin never reaches the separator or end branch.
                if (charType == BookmarkStart.b("", 17))
                {
                    WriteFieldBegin(context, format);
                    isFieldBegin = true;
                }
                else if (charType == BookmarkStart.b("", 17))
                {
                    WriteFieldSeparator(context, format);
                }
                else if (charType == BookmarkStart.b("", 17))
                {
                    isFieldEnd = true;
                }
                continue;
            }

            if (elementName == BookmarkStart.b("", 17))
            {
                continue;
            }

            if (elementName == BookmarkStart.b("", 17))
            {
                reader.SetHasPendingField(reader.ReadNextFlag());
            }
        }

        // Running the end handler after the loop means every attribute of the element has been
        // consumed before the end mark is added.
        if (isFieldEnd)
        {
            WriteFieldEnd(context, format);
        }

        // Stays null when no base64 child appears, and in that case null is what gets pushed for a
        // begin.
        byte[] data = null;
        while (reader.jgl(BookmarkStart.b("", 17)))
        {
            string childName = reader.jgd();
            if (childName == BookmarkStart.b("", 17))
            {
                // FormatException from malformed base64 ends the whole call; when several such
                // children appear, the last one wins.
                data = Convert.FromBase64String(reader.jgp());
                continue;
            }
            if (childName == BookmarkStart.b("", 17))
            {
                continue;
            }
            reader.jgl();
        }

        // A begin pushes and returns at once, so an element flagged as both begin and end pushes
        // but does not pop.
        if (isFieldBegin)
        {
            reader.BinaryDataStack().Push(data);
            return;
        }

        if (isFieldEnd)
        {
            // The pop comes after WriteFieldEnd, so ApplyFormFieldData still sees this field's
            // data through PeekBinaryData while the end is handled.
            reader.BinaryDataStack().Pop();
        }
    }

    /// <summary>
    /// Parse the field begin
    /// </summary>
    private static void WriteFieldBegin(DocumentContext3 context, CharacterFormat format)
    {
        // The Begin marker pushed here is what WriteFieldSeparator checks to decide whether to
        // create a new Field.
        context.__nb17ef6d19c7a5b1ee83b907c().IsMarked = true;
        fieldCharType = FieldCharType.Begin;
        context.__nb17ef6d19c7a5b1ee83b907c().CharTypeStack().Push(fieldCharType);
    }

    /// <summary>
    /// Parse the field separator
    /// </summary>
    private static void WriteFieldSeparator(DocumentContext3 context, CharacterFormat format)
    {
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        // A separator arriving while the top marker is already Seperate is ignored, so repeated
        // separators push only one marker.
        if (reader.CharTypeStack().Count > 0 && reader.CurrentFieldCharType() == FieldCharType.Seperate)
        {
            return;
        }

        // Must be read before the push below, because after it the top is always Seperate.
        bool afterBegin = reader.CurrentFieldCharType() == FieldCharType.Begin;
        fieldCharType = FieldCharType.Seperate;
        reader.CharTypeStack().Push(fieldCharType);

        // Target order: the reader's current field first, otherwise a new Field when a Begin was
        // just seen (pushed on FieldStack and added to the context), otherwise the paragraph's
        // last child.
        ParagraphBase item = context.__n785f3ec7eb32f30b90cd0fcf().LastChild as ParagraphBase;
        if (reader.CurrentField() != null)
        {
            item = reader.CurrentField();
        }
        else if (afterBegin)
        {
            item = new Field(context.__n5feceb66ffc86f38d952786c());
            reader.FieldStack().Push(item as Field);
            context.nvi(item);
        }

        // Items that are neither fields nor text ranges, and merge fields, return before any
        // separator mark is added.
        if (!(item is Field) && !(item is TextRange))
        {
            return;
        }

        if (item is MergeField)
        {
            return;
        }

        // A TOC field with an owner is replaced: its code is parsed, a TableOfContent becomes the
        // document's TOC, the field is removed from the paragraph, the TOC is added, and the
        // paragraph or its owner paragraph is flagged as a TOC paragraph.
        if (item is Field && (item as Field).Type == FieldType.FieldTOC)
        {
            if (item.Owner == null)
            {
                return;
            }

            (item as Field).ParseFieldCode((item as Field).Code);
            TableOfContent toc = new TableOfContent(context.__n5feceb66ffc86f38d952786c(), reader.CurrentField().FormattingString);
            context.__n5feceb66ffc86f38d952786c().TOC = toc;
            toc.FormattingString = reader.CurrentField().FormattingString;
            context.__n785f3ec7eb32f30b90cd0fcf().ChildObjects.Remove(item);
            context.nvi(toc);

            if (context.__n785f3ec7eb32f30b90cd0fcf() is Paragraph)
            {
                (context.__n785f3ec7eb32f30b90cd0fcf() as Paragraph).IsTOCPara = true;
            }
            else
            {
                (context.__n785f3ec7eb32f30b90cd0fcf() as ParagraphBase).OwnerParagraph.IsTOCPara = true;
            }

            // From here on, the separator is attached to the TOC's own field.
            item = toc.TOCField;
        }

        FieldMark separator = new FieldMark(context.__n5feceb66ffc86f38d952786c(), format, FieldMarkType.FieldSeparator);
        context.nvi(separator);

        if (item is Field)
        {
            (item as Field).Separator = separator;
        }
    }

    /// <summary>
    /// Parse the field end
    /// </summary>
    private static void WriteFieldEnd(DocumentContext3 context, CharacterFormat format)
    {
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        // The FieldStack pop at the bottom is skipped when either early return below is taken.
        if (!(reader.CurrentField() is MergeField) && reader.CurrentField() != null)
        {
            FieldMark endMark = new FieldMark(context.__n5feceb66ffc86f38d952786c(), format, FieldMarkType.FieldEnd);
            context.nvi(endMark);

            // With no open markers, the end mark is added but linked to no field.
            if (reader.CharTypeStack().Count == 0)
            {
                return;
            }

            Field field = reader.CurrentField();
            field.End = endMark;

            // Trace: [Begin, Seperate] pops here, then the count is 1, so the Begin is popped
            // below and FinishFieldResult runs; [Seperate] alone pops to empty and takes the aph
            // branch.
            if (reader.CharTypeStack().Count > 0 && reader.CurrentFieldCharType() == FieldCharType.Seperate)
            {
                reader.CharTypeStack().Pop();
            }

            if (reader.CharTypeStack().Count == 0)
            {
                field.aph();
                return;
            }

            reader.CharTypeStack().Pop();
            FinishFieldResult(context, field);
        }

        // Guards allow an end with no pending field; the popped field gets its code parsed, and
        // date and time fields also get a pf call.
        if (reader.FieldStack() != null && reader.FieldStack().Count > 0)
        {
            Field finished = reader.FieldStack().Pop();
            finished.ParseFieldCode(finished.Code);
            if (finished.Type == FieldType.FieldDate || finished.Type == FieldType.FieldTime)
            {
                finished.pf();
            }
        }
    }

    private static void FinishFieldResult(DocumentContext3 context, Field field)
    {
        // Only the three form-field types are processed further; other types leave the switch
        // without effect.
        switch (field.Type)
        {
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
                ApplyFormFieldData(context, field);
                break;
        }
    }

    private static void ApplyFormFieldData(DocumentContext3 context, Field field)
    {
        // Returns only when there is neither peeked data nor a pending flag; a pending flag alone
        // passes this check but applies nothing, since data goes only to a FormField and only when
        // non-null.
        bool hasPending = context.nvg();
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        if (reader.PeekBinaryData() == null && !hasPending)
        {
            return;
        }

        if (field is FormField && reader.PeekBinaryData() != null)
        {
            (field as FormField).afe(reader.PeekBinaryData());
        }
    }
}
