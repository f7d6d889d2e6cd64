/*
 * Turns parsed RTF field groups into document objects inside the reader's current paragraph.
 * CreateField inserts a field object, its marks and its display text at a given index.
 * ConvertFieldTokens calls CreateField, then places the field's code parts before the separator
 * and its result items before the end mark, recursing for nested fields. BuildIfField appends
 * everything at the paragraph end instead and reuses ConvertFieldTokens for nested fields. All
 * positions are paragraph item indexes, so each insertion shifts the later items and the running
 * index has to follow.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfDocumentReader
{
    private IField ConvertFieldTokens(FieldCode code, int start)
    {
        IField field = null;
        string strRight = string.Empty;
        bool bField = false;
        BlockBuffer result = null;
        if (code.GetResultParts().Count > 0)
        {
            result = code.GetResultParts()[0] as BlockBuffer;
        }
        // Only the first result part is read. When its first item is text, that text becomes the
        // field's displayed value, and bField makes the result loop below skip it so it is not
        // inserted twice.
        if (result != null && result.GetItems()[0] is string)
        {
            bField = true;
            strRight = result.GetItems()[0].ToString();
        }
        field = CreateField(strRight, code.GetFieldType(), start);
        (field as Field).Code = code.GetCode();
        // Inserting at the separator's index puts each code part just before the separator and
        // pushes the separator right, so start1 must advance after every insertion to keep the
        // parts in order.
        int start1 = GetCurrentParagraph().Items.IndexOf((field as Field).Separator);
        // Code part 0 is never inserted; copying starts at index 1.
        int start2 = 1;
        while (start2 < code.GetCodeParts().Count)
        {
            if (code.GetCodeParts()[start2] is string)
            {
                TextRange text = new TextRange(document);
                text.Text = code.GetCodeParts()[start2].ToString();
                InsertObject(start1, text);
            }
            else if (code.GetCodeParts()[start2] is FieldCode)
            {
                int lstart1 = GetCurrentParagraph().Items.Count;
                ConvertFieldTokens(code.GetCodeParts()[start2] as FieldCode, start1);
                // The recursive call may insert several items. Here start1 moves by that count
                // minus one, and the increment below adds the last one. For example, 4 nested
                // items with start1 at 5 give 8, then 9.
                start1 += (GetCurrentParagraph().Items.Count - lstart1) - 1;
            }
            else
            {
                InsertObject(start1, code.GetCodeParts()[start2] as IDocumentObject);
            }

            start1++;
            start2++;
        }
        // Result items go just before the end mark, so they follow the display text that
        // CreateField inserted.
        start1 = GetCurrentParagraph().Items.IndexOf((field as Field).End);
        int temp1 = 0;
        while (result != null && temp1 < result.GetItems().Count)
        {
            if (bField)
            {
                bField = false;
            }
            else
            {
                if (result.GetItems()[temp1] is string)
                {
                    TextRange text = new TextRange(document);
                    text.Text = result.GetItems()[temp1].ToString();
                    InsertObject(start1, text);
                }
                else
                {
                    InsertObject(start1, result.GetItems()[temp1] as IDocumentObject);
                }
                start1++;
            }
            temp1++;
        }
        return field;
    }

    /// <summary>
    /// Unlike ConvertFieldTokens, every object is appended to the paragraph end. That is why nested
    /// fields are converted at the current item count.
    /// </summary>
    private IField BuildIfField(FieldCode code)
    {
        IField field = null;
        field = new IfField(document);
        (field as Field).Code = code.GetCode();
        (field as Field).Type = code.GetFieldType();
        AppendObject(field);
        int indexRow = 1;
        while (indexRow < code.GetCodeParts().Count)
        {
            if (code.GetCodeParts()[indexRow] is string)
            {
                TextRange text = new TextRange(document);
                text.Text = code.GetCodeParts()[indexRow].ToString();
                AppendObject(text);
            }
            else if (code.GetCodeParts()[indexRow] is FieldCode)
            {
                ConvertFieldTokens(code.GetCodeParts()[indexRow] as FieldCode, GetCurrentParagraph().Items.Count);
            }
            else
            {
                AppendObject(code.GetCodeParts()[indexRow] as IDocumentObject);
            }
            indexRow++;
        }
        int temp = 0;
        while (temp < code.GetResultParts().Count)
        {
            // One separator is appended before the first result part. If there are no result
            // parts, the field gets no separator.
            if (temp == 0)
            {
                FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
                AppendObject(separator);
                (field as Field).Separator = separator;
            }
            BlockBuffer second = code.GetResultParts()[temp] as BlockBuffer;
            // A result part that is not a BlockBuffer is treated as a nested field code.
            if (second == null)
            {
                ConvertFieldTokens(code.GetResultParts()[temp] as FieldCode, GetCurrentParagraph().Items.Count);
            }
            else
            {
                int num3 = 0;
                while (num3 < second.GetItems().Count)
                {
                    if (second.GetItems()[num3] is string)
                    {
                        TextRange range2 = new TextRange(document);
                        range2.Text = second.GetItems()[num3].ToString();
                        AppendObject(range2);
                    }
                    else
                    {
                        AppendObject(second.GetItems()[num3] as IDocumentObject);
                    }
                    num3++;
                }
            }
            temp++;
        }
        // The end mark is appended last, after every code and result object.
        FieldMark mark2 = new FieldMark(document, FieldMarkType.FieldEnd);
        AppendObject(mark2);
        (field as Field).End = mark2;
        return field;
    }

    private IField CreateField(string str, FieldType type, int start)
    {
        IField field = null;
        int start1 = start;
        // A null value is rejected before any object is created or inserted.
        if (null == str)
        {
            throw new ArgumentNullException("");
        }
        switch (type)
        {
            case FieldType.FieldMergeField:
                MergeField field2 = new MergeField(document);
                field2.FieldName = str;
                field = field2;
                break;
            case FieldType.FieldSequence:
                field = new SequenceField(document);
                break;
            default:
                field = new Field(document);
                break;
        }
        field.Type = type;
        if (field.Type == FieldType.FieldFormula)
        {
            // For formula fields the control characters "\a", "\b" and "\f" are removed from the
            // value. The cleaned text is also what gets displayed.
            str = str.Replace("\a", string.Empty);
            str = str.Replace("\b", string.Empty);
            str = str.Replace("\f", string.Empty);

        }
        // Values containing a space are stored wrapped between "\a" and "\b", except for index
        // fields, which keep the raw text.
        if (str.IndexOf(' ') == -1 || field.Type == FieldType.FieldIndex)
        {
            (field as Field).m_fieldValue = str;
        }
        else
        {
            (field as Field).m_fieldValue = "\a" + str + "\b";
        }
        if (type == FieldType.FieldDocVariable)
        {
            (field as Field).m_formattingString = "\f";
        }
        // With start at 3, a hyperlink field ends up at 3, its separator at 4, its text at 5 and
        // its end mark at 6. A sequence field ends up at 3, 4 and 5 because it has no text.
        InsertObject(start1++, field);
        if (field.Type != FieldType.FieldMergeField && field.Type != FieldType.FieldNext)
        {
            FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
            InsertObject(start1++, separator);
            (field as Field).Separator = separator;
        }
        // Merge and next fields return with only the field object inserted: no separator, text or
        // end mark.
        if (type == FieldType.FieldMergeField || type == FieldType.FieldNext)
        {
            return field;
        }
        // Sequence fields get no display text range.
        if (type != FieldType.FieldSequence)
        {
            TextRange range = new TextRange(document);
            range.Text = str;
            InsertObject(start1++, range);
            if (type == FieldType.FieldHyperlink)
            {
                // Hyperlink display text is coloured blue and given a single underline.
                range.CharacterFormat.TextColor = Color.Blue;
                range.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
            }
        }
        FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
        InsertObject(start1++, end);
        (field as Field).End = end;
        return field;
    }
}
