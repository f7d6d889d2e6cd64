/*
 * Builds a field object from the reader's current element and adds it to the document being read.
 * InsertMergeField reads the field code from an attribute, and CreateField chooses the Field
 * subclass from the parsed field type. The new field is appended to the current container and
 * pushed onto the reader's field stack before DocumentTraverser reads the content that follows it.
 * Fields other than merge fields are then closed with a separator mark and an end mark.
 */
using System;

internal class EndHandler
{
    private EndHandler() { }
    #region MergeField
    /// <summary>
    /// [Internal] Creates MergeField.
    /// </summary>
    internal static void InsertMergeField(DocumentReaderState fieldValueGetter)
    {
        WelriTec.Fields.ParagraphBase lastParaBase = null;
        SourceReader flags = fieldValueGetter.Source();
        fieldValueGetter.GetDocument();
        // The attribute name is an encoded string, and the empty default means an absent attribute
        // gives an empty field code.
        string bookmarkName = flags.GetAttribute(WelriTec.BookmarkStart.DecodeString("", 11),"");
        // Add field object
        WelriTec.Fields.Field field = CreateField(bookmarkName, fieldValueGetter.GetDocument());
        field.UpdateFieldCode(field.Code);
        WelriTec.FieldType type = field.Type;
        // Insert merge field code
        fieldValueGetter.AppendChild(field);
        // The push happens before any traversal, so the field is on top of the stack while its
        // nested content is read.
        flags.FieldStack().Push(field);

        if (field is WelriTec.Fields.MergeField)
        {
            // Merge fields get no separator or end mark here; only the content that follows is
            // read.
            DocumentTraverser.ReadDocument(fieldValueGetter);
        }
        else
        {
            // Insert field separator
            WelriTec.Fields.FieldMark separate = new WelriTec.Fields.FieldMark(fieldValueGetter.GetDocument(), WelriTec.Documents.FieldMarkType.FieldSeparator);
            // The separator is linked to the field and appended before the value is read, so the
            // value content lands after it.
            field.Separator = separate;
            fieldValueGetter.AppendChild(separate);

            // Insert field value
            DocumentTraverser.ReadDocument(fieldValueGetter);
            // After the value is read, the last child of the current container is inspected, and
            // only if it is a ParagraphBase.
            lastParaBase = fieldValueGetter.CurrentObject().LastChild as WelriTec.Fields.ParagraphBase;
            if (lastParaBase != null && !lastParaBase.CharacterFormat.HasDeleteRevision)
            {
                // Get character format of the last paragraph member
                WelriTec.Formatting.CharacterFormat format = lastParaBase.CharacterFormat.Clone() as WelriTec.Formatting.CharacterFormat;
            }
            else
            {
                WelriTec.Formatting.CharacterFormat format = new WelriTec.Formatting.CharacterFormat(fieldValueGetter.GetDocument());
            }

            // Insert FieldEnd object
            WelriTec.Fields.FieldMark end = new WelriTec.Fields.FieldMark(fieldValueGetter.GetDocument(), WelriTec.Documents.FieldMarkType.FieldEnd);
            fieldValueGetter.AppendChild(end);
            field.End = end;
        }
        // Pops only when this field is still on top, which leaves the stack alone if nested
        // reading already removed it or left another field above it.
        if (flags.FieldStack().Count > 0 && flags.FieldStack().Peek() == field)
        {
            flags.FieldStack().Pop();
        }
    }

    private static WelriTec.Fields.Field CreateField(string fieldCode, WelriTec.Document doc)
    {
        WelriTec.Fields.Field fld = null;

        // Create field
        string upperCode = fieldCode.Trim();
        // The trimmed code decides the type; the untrimmed code is what gets stored later.
        WelriTec.FieldType fldType = FieldTypeNames.Parse(upperCode);

        switch (fldType)
        {
            case WelriTec.FieldType.FieldMergeField:
                fld = new WelriTec.Fields.MergeField(doc);
                break;
            case WelriTec.FieldType.FieldIf:
                fld = new WelriTec.Fields.IfField(doc);
                break;
            case WelriTec.FieldType.FieldFormTextInput:
            case WelriTec.FieldType.FieldFormDropDown:
            case WelriTec.FieldType.FieldFormCheckBox:
                {
                    // Upper-casing makes the comparisons below case-insensitive; each comparison
                    // string is encoded.
                    string formCode = upperCode.ToUpper();
                    if (formCode == WelriTec.BookmarkStart.DecodeString("", 2) || formCode == WelriTec.BookmarkStart.DecodeString("", 2))
                    {
                        fld = new WelriTec.Fields.TextFormField(doc);
                    }
                    else if (formCode == WelriTec.BookmarkStart.DecodeString("", 2) || formCode == WelriTec.BookmarkStart.DecodeString("", 2))
                    {
                        fld = new WelriTec.Fields.DropDownFormField(doc);
                    }
                    else if (formCode == WelriTec.BookmarkStart.DecodeString("", 2) || formCode == WelriTec.BookmarkStart.DecodeString("", 2))
                    {
                        fld = new WelriTec.Fields.CheckBoxFormField(doc);
                    }
                    (fld as WelriTec.Fields.FormField).HasFFData = false;
                }
                break;
            default:
                {
                    fld = new WelriTec.Fields.Field(doc);
                }
                break;
        }
        // Appended with +=, so the field's own starting Code value, if any, stays in front.
        fld.Code += fieldCode;
        // Form fields keep the type their own class sets; every other field takes the parsed type.
        if (!(fld is WelriTec.Fields.FormField))
        {
            fld.Type = fldType;
        }
        return fld;
    }
    #endregion
}
