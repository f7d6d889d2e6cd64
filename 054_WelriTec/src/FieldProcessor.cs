/*
 * Turns field-character markers from the document reader into field objects in the document tree.
 * ParseFieldSequence scans the element's attributes, calling BeginField and SeparateField as soon
 * as they are seen but holding EndField until every attribute is read; it then reads child
 * elements, decoding base64 text into a byte array. Nesting is tracked on the reader:
 * FieldCharStack holds begin/separate states, FieldStack holds open Field objects, and ByteStack
 * holds the decoded data pushed at begin and popped at end. The static lastFieldCharType is shared
 * by every call.
 */
using System;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

internal class FieldProcessor
{
    private static FieldCharType lastFieldCharType;

    private FieldProcessor()
    {
    }

    internal static void ParseFieldSequence(DocumentContext4 context, CharacterFormat format)
    {
        DocumentReader reader = context.GetReader();
        bool isEnd = false;
        bool isBegin = false;
        while (reader.MoveToNextAttribute())
        {
            string attributeName = reader.LocalName();
            if (attributeName == BookmarkStart.b("", 11))
            {
                string attributeValue = reader.Value();
                if (attributeValue == BookmarkStart.b("", 11))
                {
                    BeginField(context, format);
                    isBegin = true;
                }
                else if (attributeValue == BookmarkStart.b("", 11))
                {
                    SeparateField(context, format);
                }
                else if (attributeValue == BookmarkStart.b("", 11))
                {
                    isEnd = true;
                }
            }
            else if (attributeName == BookmarkStart.b("", 11))
            {
                reader.SetFlagged(reader.ReadShadowFlag());
            }
        }
        if (isEnd)
        {
            EndField(context, format);
        }
        // Stays null when no child matches; null is still pushed at begin, which keeps the begin
        // pushes and end pops paired.
        byte[] data = null;
        while (reader.ReadToChildElement(BookmarkStart.b("", 11)))
        {
            string elementName = reader.LocalName();
            if (elementName == BookmarkStart.b("", 11))
            {
                data = Convert.FromBase64String(reader.ReadElementText());
            }
            else if (elementName != BookmarkStart.b("", 11))
            {
                // Other children are skipped so the reader moves past them.
                reader.SkipElement();
            }
        }
        // The pop comes after EndField has run, so CompleteField and ApplyFormFieldData still find
        // the bytes pushed at the matching begin on top.
        if (isBegin)
        {
            reader.ByteStack().Push(data);
            return;
        }
        if (isEnd)
        {
            reader.ByteStack().Pop();
        }
    }

    private static void BeginField(DocumentContext4 context, CharacterFormat format)
    {
        context.GetReader().isMarked = true;
        lastFieldCharType = FieldCharType.Begin;
        context.GetReader().FieldCharStack().Push(lastFieldCharType);
    }

    private static void SeparateField(DocumentContext4 context, CharacterFormat format)
    {
        DocumentReader reader = context.GetReader();
        // A second separator while the top state is already Seperate is ignored, so no extra state
        // or mark is added.
        if (reader.FieldCharStack().Count > 0 && reader.CurrentFieldCharType() == FieldCharType.Seperate)
        {
            return;
        }
        // Read before the push below, which puts Seperate on top.
        bool wasBegin = reader.CurrentFieldCharType() == FieldCharType.Begin;
        lastFieldCharType = FieldCharType.Seperate;
        reader.FieldCharStack().Push(lastFieldCharType);
        // Defaults to the container's last child; it is replaced by the reader's current field, or
        // by a new Field when the previous marker was a begin and no field is open.
        ParagraphBase item = context.GetCurrentContainer().LastChild as ParagraphBase;
        if (reader.CurrentField() != null)
        {
            item = reader.CurrentField();
        }
        else if (wasBegin)
        {
            item = new Field(context.GetDocument());
            reader.FieldStack().Push(item as Field);
            context.AppendChild(item);
        }
        // Only fields and text ranges get a separator mark; merge fields also return here.
        if (!(item is Field) && !(item is TextRange))
        {
            return;
        }
        if (item is MergeField)
        {
            return;
        }
        // A TOC field is re-parsed and replaced in its container by a TableOfContent, whose
        // paragraph is flagged; item then becomes the TOC's own field so the separator links to
        // it.
        bool isToc = item is Field && (item as Field).Type == FieldType.FieldTOC;
        if (isToc)
        {
            if (item.Owner == null)
            {
                return;
            }
            (item as Field).ParseFieldCode((item as Field).Code);
            TableOfContent toc = new TableOfContent(context.GetDocument(), reader.CurrentField().FormattingString);
            context.GetDocument().TOC = toc;
            toc.FormattingString = reader.CurrentField().FormattingString;
            context.GetCurrentContainer().ChildObjects.Remove(item);
            context.AppendChild(toc);
            if (context.GetCurrentContainer() is Paragraph)
            {
                (context.GetCurrentContainer() as Paragraph).IsTOCPara = true;
            }
            else
            {
                (context.GetCurrentContainer() as ParagraphBase).OwnerParagraph.IsTOCPara = true;
            }
            item = toc.TOCField;
        }
        // The mark goes after the field in the current container and becomes the field's
        // Separator.
        FieldMark separatorMark = new FieldMark(context.GetDocument(), format, FieldMarkType.FieldSeparator);
        context.AppendChild(separatorMark);
        if (item is Field)
        {
            (item as Field).Separator = separatorMark;
        }
    }

    private static void EndField(DocumentContext4 context, CharacterFormat format)
    {
        DocumentReader reader = context.GetReader();
        // The end mark is appended before the stack checks, so it stays even when FieldCharStack
        // is empty.
        if (!(reader.CurrentField() is MergeField) && reader.CurrentField() != null)
        {
            FieldMark endMark = new FieldMark(context.GetDocument(), format, FieldMarkType.FieldEnd);
            context.AppendChild(endMark);
            if (reader.FieldCharStack().Count == 0)
            {
                return;
            }
            Field field = reader.CurrentField();
            field.End = endMark;
            // Example: [Begin, Seperate] pops to [Begin], then to [] and the field is completed;
            // [Seperate] alone pops to empty, so the field is removed.
            if (reader.FieldCharStack().Count > 0 && reader.CurrentFieldCharType() == FieldCharType.Seperate)
            {
                reader.FieldCharStack().Pop();
            }
            if (reader.FieldCharStack().Count == 0)
            {
                field.RemoveSelf();
                return;
            }
            reader.FieldCharStack().Pop();
            CompleteField(context, field);
        }
        // Runs when no usable current field was open or after CompleteField; the newest field on
        // FieldStack is parsed, and date/time fields get their result refreshed.
        if (reader.FieldStack() != null && reader.FieldStack().Count > 0)
        {
            Field lastField = reader.FieldStack().Pop();
            lastField.ParseFieldCode(lastField.Code);
            if (lastField.Type == FieldType.FieldDate || lastField.Type == FieldType.FieldTime)
            {
                lastField.UpdateResult();
            }
        }
    }

    private static void CompleteField(DocumentContext4 context, Field field)
    {
        // Only the three form-field types have extra data to load.
        switch (field.Type)
        {
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
                ApplyFormFieldData(context, field);
                break;
        }
    }

    private static void ApplyFormFieldData(DocumentContext4 context, Field field)
    {
        bool hasPending = context.HasPendingContent();
        DocumentReader reader = context.GetReader();
        // Returns when there are no bytes and no pending content; data is loaded only into a
        // FormField and only when bytes exist.
        if (reader.TopBytes() == null && !hasPending)
        {
            return;
        }
        if (field is FormField && reader.TopBytes() != null)
        {
            (field as FormField).LoadFormData(reader.TopBytes());
        }
    }

    private static void WrapResultShape(DocumentContext4 context, Field field)
    {
        ShapeObject shape = null;
        // The node right after the separator decides where the result shape comes from.
        DocumentObject current = field.Separator.NextSibling as DocumentObject;
        DocumentObjectType type = current.DocumentObjectType;
        // An end mark right after the separator means an empty result, so a 1×1 inline shape is
        // inserted before the separator.
        if (type == DocumentObjectType.FieldMark)
        {
            shape = new ShapeObject(context.GetDocument());
            shape.Width = 1d;
            shape.Height = 1d;
            shape.TextWrappingStyle = TextWrappingStyle.Inline;
            context.InsertBefore(field.Separator.ParentObject, shape, field.Separator);
        }
        else if (type == DocumentObjectType.BookmarkStart)
        {
            // After a bookmark start, the walk goes forward to the node just before the first
            // DocPicture.
            while (current != null && !(current.NextSibling is DocPicture))
            {
                current = current.NextSibling as DocumentObject;
            }
            shape = current.NextSibling as DocPicture;
        }
        else if (type == DocumentObjectType.Shape)
        {
            shape = current as ShapeObject;
        }
        else if (type == DocumentObjectType.ShapeGroup)
        {
            shape = current.NextSibling as ShapeObject;
        }
        else
        {
            return;
        }
        shape.TextWrappingStyle = TextWrappingStyle.Inline;
        RemoveFieldResult(field);
    }

    private static void RemoveFieldResult(Field field)
    {
        // The walk covers the separator through the end mark; next is saved before RemoveSelf
        // detaches current.
        DocumentObject current = field.Separator;
        while ((object)current != field.End.NextSibling)
        {
            DocumentObject next = current.NextSibling as DocumentObject;
            DocumentObjectType type = current.DocumentObjectType;
            if (type != DocumentObjectType.Shape && type != DocumentObjectType.ShapeGroup)
            {
                current.RemoveSelf();
            }
            current = next;
        }
    }
}
