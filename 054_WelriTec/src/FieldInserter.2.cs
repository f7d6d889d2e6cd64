/*
 * Turns a field code read from attributes into a field node and appends its marks through the
 * document builder. InsertFields has CreateField choose the field class from the parsed type. It
 * then appends the field start, a separator, whatever ParagraphHelper2.kgz adds, and an end mark;
 * merge fields get only the start. The field sits on the reader's jju() stack during this and is
 * popped only if it is still on top.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class FieldInserter
{
    private FieldInserter()
    {
    }

    internal static void InsertFields(
        DocumentBuilder builder)
    {
        AttributeReader reader = builder.__nb17ef6d19c7a5b1ee83b907c();
        builder.__n5feceb66ffc86f38d952786c();
        string fldstr = reader.jgr(WelriTec.BookmarkStart.b("", 18), "");
        Field field = CreateField(fldstr, builder.__n5feceb66ffc86f38d952786c());
        field.ParseFieldCode(field.Code);
        builder.nwi(field);
        // Pushed before kgz runs, so the field stays on the stack throughout that call.
        reader.jju().Push(field);

        if (!(field is MergeField))
        {
            FieldMark separator = new FieldMark(builder.__n5feceb66ffc86f38d952786c(), FieldMarkType.FieldSeparator);
            field.Separator = separator;
            builder.nwi(separator);
        }

        ParagraphHelper2.kgz(builder);

        if (!(field is MergeField))
        {
            ParagraphBase lastItem = builder.__n785f3ec7eb32f30b90cd0fcf().LastChild as ParagraphBase;
            if (lastItem == null || lastItem.CharacterFormat.HasDeleteRevision)
            {
                new CharacterFormat(builder.__n5feceb66ffc86f38d952786c());
            }
            else
            {
                lastItem.CharacterFormat.Clone();
            }

            FieldMark end = new FieldMark(builder.__n5feceb66ffc86f38d952786c(), FieldMarkType.FieldEnd);
            builder.nwi(end);
            field.End = end;
        }

        // Count keeps Peek off an empty stack, and the identity test leaves the stack untouched if
        // this field is no longer on top.
        if (reader.jju().Count > 0 && reader.jju().Peek() == field)
        {
            reader.jju().Pop();
        }
    }

    private static Field CreateField(
        string fldstr,
        Document doc)
    {
        Field fld = null;
        string code = fldstr.Trim();
        FieldType fldtype = FieldTypeNames.vkb(code);

        // Relies on enum order: any type with a value above FieldMergeField lands here. The three
        // form types get their own classes and the rest get a plain Field.
        if (fldtype > FieldType.FieldMergeField)
        {
            if (fldtype == FieldType.FieldFormTextInput
                || fldtype == FieldType.FieldFormCheckBox
                || fldtype == FieldType.FieldFormDropDown)
            {
                string text = code.ToUpper();
                if (text == WelriTec.BookmarkStart.b("", 4) || text == WelriTec.BookmarkStart.b("", 4))
                {
                    fld = new TextFormField(doc);
                }
                else if (text == WelriTec.BookmarkStart.b("", 4) || text == WelriTec.BookmarkStart.b("", 4))
                {
                    fld = new DropDownFormField(doc);
                }
                else if (text == WelriTec.BookmarkStart.b("", 4) || text == WelriTec.BookmarkStart.b("", 4))
                {
                    fld = new CheckBoxFormField(doc);
                }
                (fld as FormField).HasFFData = false;
            }
            else
            {
                fld = new Field(doc);
            }
        }
        else if (fldtype == FieldType.FieldIf)
        {
            fld = new IfField(doc);
        }
        else if (fldtype == FieldType.FieldMergeField)
        {
            fld = new MergeField(doc);
        }
        else
        {
            fld = new Field(doc);
        }

        // Appends the untrimmed text, since only the type lookup used the trimmed copy. Form
        // fields keep whatever Type their own classes set.
        fld.Code += fldstr;
        if (!(fld is FormField))
        {
            fld.Type = fldtype;
        }
        return fld;
    }
}
