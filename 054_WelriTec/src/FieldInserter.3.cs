/*
 * Turns the field code held in the reader's state into a field, appends the field, its separator
 * and end marks to the document being read, and has FieldProcessor read the nested content in
 * between. While that content is read, the field sits on a stack in the state and is popped
 * afterwards. GetSyncFieldType picks the Field subclass from the type that sprᷯ.ᜀ returns for the
 * trimmed code.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class FieldInserter
{
    private FieldInserter()
    {
    }

    internal static void InsertField(sprΰ reader)
    {
        spr᳢ state = reader.ᜏ();
        Document document = reader.__n72e339a6c48df2d7f70e5ceb();
        // When the state has no value for this key, an empty string is used as the field code.
        string fieldCode = state.ᜀ(BookmarkStart.b(string.Empty, 14), string.Empty);
        Field field = GetSyncFieldType(fieldCode, document);
        // field.Code already holds the untrimmed field code, because GetSyncFieldType appended it.
        field.ParseFieldCode(field.Code);
        reader.ᜃ(field);
        // Pushing before ProcessDocument keeps this field on top of the stack while its nested
        // content is read.
        state.dyn().Push(field);

        // Merge fields get neither a separator nor an end mark from this method.
        if (!(field is MergeField))
        {
            FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
            field.Separator = separator;
            reader.ᜃ(separator);
        }

        // This runs after the separator is appended and before the end mark, so its output lands
        // between them.
        FieldProcessor.ProcessDocument(reader);

        if (!(field is MergeField))
        {
            ParagraphBase paragraphBase = reader.fob().LastChild as ParagraphBase;
            CharacterFormat cf;
            if (paragraphBase == null || paragraphBase.CharacterFormat.HasDeleteRevision)
            {
                cf = new CharacterFormat(document);
            }
            else
            {
                cf = (paragraphBase.CharacterFormat.Clone()) as CharacterFormat;
            }

            FieldMark paragraphBase1 = new FieldMark(document, FieldMarkType.FieldEnd);
            reader.ᜃ(paragraphBase1);
            field.End = paragraphBase1;
        }

        // The field is popped only if it is still on top, so the stack is left as it is when
        // nested processing has already removed it.
        if (state.dyn().Count > 0 && state.dyn().Peek() == field)
        {
            state.dyn().Pop();
        }
    }

    static Field GetSyncFieldType(string fieldStr, Document document)
    {
        Field field = null;
        string trimmedStr = fieldStr.Trim();
        FieldType type = sprᷯ.ᜀ(trimmedStr);
        switch (type)
        {
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
                string upperStr = trimmedStr.ToUpper();
                if (upperStr == BookmarkStart.b(string.Empty, 4) || upperStr == BookmarkStart.b(string.Empty, 4))
                {
                    field = new TextFormField(document);
                }
                else if (upperStr == BookmarkStart.b(string.Empty, 4) || upperStr == BookmarkStart.b(string.Empty, 4))
                {
                    field = new DropDownFormField(document);
                }
                else if (upperStr == BookmarkStart.b(string.Empty, 4) || upperStr == BookmarkStart.b(string.Empty, 4))
                {
                    field = new CheckBoxFormField(document);
                }
                (field as FormField).HasFFData = false;
                break;
            case FieldType.FieldIf:
                field = new IfField(document);
                break;
            case FieldType.FieldMergeField:
                field = new MergeField(document);
                break;
            default:
                field = new Field(document);
                break;
        }
        field.Code = field.Code + fieldStr;
        // Form fields do not get their Type set from the classified type.
        if (!(field is FormField))
        {
            field.Type = type;
        }
        return field;
    }
}
