/*
 * Builds a field from field code text and appends it, with its marks, to the context being filled.
 * InsertFieldSequence reads the code through the parser stack, has CreateField choose a Field
 * subclass from the type classified from the trimmed code, and parses that code. The field stays
 * pushed on the stack's dzf collection while MergeFieldHelper.ᜆ runs. Merge fields get no
 * separator or end mark here.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;

internal class FieldFactory
{

    private FieldFactory()
    {
    }

    internal static void InsertFieldSequence(sprῥ context)
    {
        ParagraphBase paragraphBase;
        spr᳢ parserStack = context.ᜏ();
        context.__n72e339a6c48df2d7f70e5ceb();
        string text = BookmarkStart.b("", 10);
        string fieldCodeText = parserStack.ᜀ(text, "");
        // Every field and mark created here uses the document returned by this same context call.
        Field field = CreateField(fieldCodeText, context.__n72e339a6c48df2d7f70e5ceb());
        field.ParseFieldCode(field.Code);
        FieldType type = field.Type;
        context.ᜃ(field);
        // Pushing before the separator and the helper call keeps the field on top of dzf during
        // that call.
        parserStack.dzf().Push(field);
        // For non-merge fields the sequence is field, separator, helper output, then end mark.
        if (!(field is MergeField))
        {
            FieldMark fieldMark = new FieldMark(context.__n72e339a6c48df2d7f70e5ceb(), FieldMarkType.FieldSeparator);
            field.Separator = fieldMark;
            context.ᜃ(fieldMark);
        }
        MergeFieldHelper.ᜆ(context);
        if (!(field is MergeField))
        {
            paragraphBase = (context.fou().LastChild as ParagraphBase);
            if (paragraphBase == null || paragraphBase.CharacterFormat.HasDeleteRevision)
            {
                CharacterFormat characterFormat = new CharacterFormat(context.__n72e339a6c48df2d7f70e5ceb());
            }
            else
            {
                CharacterFormat characterFormat2 = (CharacterFormat)paragraphBase.CharacterFormat.Clone();
            }
            FieldMark fieldMark2 = new FieldMark(context.__n72e339a6c48df2d7f70e5ceb(), FieldMarkType.FieldEnd);
            context.ᜃ(fieldMark2);
            field.End = fieldMark2;
        }
        // The pop happens only if the field is still on top, so entries left above it keep it on
        // the stack.
        if (parserStack.dzf().Count > 0 && parserStack.dzf().Peek() == field)
        {
            parserStack.dzf().Pop();
        }
    }

    private static Field CreateField(string fieldCode, Document document)
    {
        Field field = null;
        string text = fieldCode.Trim();
        FieldType fieldType = sprᷱ.ᜀ(text);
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
                // Uppercasing makes the following comparisons case-insensitive.
                text = text.ToUpper();
                if (text == BookmarkStart.b("", 14) || text == BookmarkStart.b("", 14))
                {
                    field = new TextFormField(document);
                }
                else if (text == BookmarkStart.b("", 14) || text == BookmarkStart.b("", 14))
                {
                    field = new DropDownFormField(document);
                }
                else if (text == BookmarkStart.b("", 14) || text == BookmarkStart.b("", 14))
                {
                    field = new CheckBoxFormField(document);
                }
                ((field as FormField)).HasFFData = false;
                break;
            default:
                field = new Field(document);
                break;
        }
        // Using += appends to any Code the new field already holds.
        field.Code += fieldCode;
        // Form fields skip this assignment and keep the Type their own class gives them.
        if (!(field is FormField))
        {
            field.Type = fieldType;
        }
        return field;
    }
}
