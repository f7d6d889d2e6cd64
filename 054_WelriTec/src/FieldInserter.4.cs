/*
 * Turns the current field-code element into a field in the context. It reads the code text, builds
 * a typed field, parses the code and appends the field. It then pushes the field on the reader's
 * field stack and reads the nested elements. Separator and end marks come around that content, and
 * merge fields get neither mark.
 */
#pragma warning disable 1591, 108
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class FieldInserter
{
    private FieldInserter()
    {
    }

    internal static void InsertFieldCodes(DocumentContext3 context)
    {
        DocFieldReader fieldReader = context.__nb17ef6d19c7a5b1ee83b907c();
        context.__n5feceb66ffc86f38d952786c();
        string code = fieldReader.jge(BookmarkStart.b("", 11), "");
        Field field =
            CreateField(code,
                context.__n5feceb66ffc86f38d952786c());
        // field.Code is the untrimmed code that CreateField appended, so parsing sees the text as
        // it was read.
        field.ParseFieldCode(field.Code);
        context.nvi(field);
        // The push comes before ReadAllElements, so this field is on top of the reader's stack
        // while its content is read; the check at the end pops it again.
        fieldReader.FieldStack().Push(field);
        if (!(field is MergeField))
        {
            // The separator goes in before the nested content, so the content read next falls
            // between the separator and the end mark.
            FieldMark separator =
                new FieldMark(context.__n5feceb66ffc86f38d952786c(),
                    FieldMarkType.FieldSeparator);
            field.Separator = separator;
            context.nvi(separator);
        }
        DocumentReader.ReadAllElements(context);
        if (!(field is MergeField))
        {
            ParagraphBase lastItem =
                context.__n785f3ec7eb32f30b90cd0fcf().LastChild as ParagraphBase;
            if (lastItem == null || lastItem.CharacterFormat.HasDeleteRevision)
            {
                new CharacterFormat(context.__n5feceb66ffc86f38d952786c());
            }
            else
            {
                lastItem.CharacterFormat.Clone();
            }
            // The end mark is appended after everything ReadAllElements added to the context.
            FieldMark end =
                new FieldMark(context.__n5feceb66ffc86f38d952786c(),
                    FieldMarkType.FieldEnd);
            context.nvi(end);
            field.End = end;
        }
        // The pop happens only while this field is still on top. If the nested read emptied the
        // stack or left another field on top, the stack stays as it is.
        if (fieldReader.FieldStack().Count > 0 &&
            fieldReader.FieldStack().Peek() == field)
        {
            fieldReader.FieldStack().Pop();
        }
    }

    /// <summary>
    /// The field type comes from the trimmed code. The three form-field types are told apart by
    /// comparing the upper-cased trimmed code with fixed strings, and every other type besides IF
    /// and MERGEFIELD gets a plain Field.
    /// </summary>
    private static Field CreateField(string code,
        Document document)
    {
        Field field = null;
        string trimmedCode = code.Trim();
        FieldType fieldType =
            FieldTypeParser.vjb(trimmedCode);
        switch (fieldType)
        {
            case FieldType.FieldIf:
                field = new IfField(document);
                break;
            case FieldType.FieldMergeField:
                field = new MergeField(document);
                break;
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
                string upperCode = trimmedCode.ToUpper();
                if (upperCode == BookmarkStart.b("", 5) ||
                    upperCode == BookmarkStart.b("", 5))
                {
                    field = new TextFormField(document);
                }
                else if (upperCode == BookmarkStart.b("", 5) ||
                    upperCode == BookmarkStart.b("", 5))
                {
                    field = new DropDownFormField(document);
                }
                else if (upperCode == BookmarkStart.b("", 5) ||
                    upperCode == BookmarkStart.b("", 5))
                {
                    field = new CheckBoxFormField(document);
                }
                (field as FormField).HasFFData = false;
                break;
            default:
                field = new Field(document);
                break;
        }
        // The raw code, surrounding whitespace included, is appended to whatever Code the new
        // field already holds.
        field.Code += code;
        // Form fields do not get Type from the parsed field type.
        if (!(field is FormField))
        {
            field.Type = fieldType;
        }
        return field;
    }
}
