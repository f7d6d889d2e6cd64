/*
 * Rebuilds parsed RTF field nodes as field objects inside the current paragraph of the document
 * being read. The (FieldNode, int) overload takes a name from the node's first result entry. It
 * then has the string overload place a start item, separator, default text and end mark at an
 * index, and inserts the node's other formatting items before the separator and its result items
 * before the end mark. The IfField overload appends everything in reading order instead, recursing
 * for nested nodes. All positions are found by searching the current paragraph's item list after
 * earlier insertions have shifted it.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Returns the new field, whose start item is placed at index in the current paragraph; nested
    /// field nodes found among the formattings recurse through this same overload.
    /// </summary>
    private IField CreateField(FieldNode bookmk, int index)
    {
        FieldResult code = null;
        int fieldEndIndex = 0, strIndex = 0, codeIndex = 0;
        IField field = null;
        string fldName = String.Empty;
        bool bSeparator = false;
        TextRange tr;
        int iPar;
        TextRange range2;
        if (bookmk.GetTexts().Count > 0)
        {
            // code stays null unless the first entry is a FieldResult, in which case the result
            // loop below inserts nothing.
            code = bookmk.GetTexts()[0] as FieldResult;
        }
        // A leading string becomes the field name, and bSeparator makes the result loop skip that
        // entry so it is not inserted a second time.
        if (code != null && code.GetTexts()[0] is string)
        {
            bSeparator = true;
            fldName = code.GetTexts()[0].ToString();
        }
        field = CreateField(fldName, bookmk.GetFieldType(), index);
        ((Field)field).Code = bookmk.GetCode();
        // Formatting items go just before the separator; each insert at this index pushes the
        // separator one place right, so advancing the index keeps the items in order.
        fieldEndIndex = this.GetCurrentParagraph().Items.IndexOf(((Field)field).Separator);
        // Entry 0 of the formattings is never inserted here.
        for (strIndex = 1; strIndex < bookmk.GetFormattings().Count; strIndex++)
        {
            if (bookmk.GetFormattings()[strIndex] is string)
            {
                tr = new TextRange(document);
                tr.Text = bookmk.GetFormattings()[strIndex].ToString();
                this.InsertItem(fieldEndIndex, tr);
            }
            else if (bookmk.GetFormattings()[strIndex] is FieldNode)
            {
                iPar = this.GetCurrentParagraph().Items.Count;
                this.CreateField(bookmk.GetFormattings()[strIndex] as FieldNode, fieldEndIndex);
                // The nested call adds some number of items; this moves past all but one of them,
                // and the increment below covers the last. A nested field adding four items moves
                // the index by 3 here and 1 more below.
                fieldEndIndex = fieldEndIndex + (this.GetCurrentParagraph().Items.Count - iPar - 1);
            }
            else
            {
                this.InsertItem(fieldEndIndex, bookmk.GetFormattings()[strIndex] as IDocumentObject);
            }
            fieldEndIndex++;
        }
        // Looked up only after the formattings are in, because they shift the end mark.
        codeIndex = this.GetCurrentParagraph().Items.IndexOf(((Field)field).End);
        for (strIndex = 0; code != null && strIndex < code.GetTexts().Count; strIndex++)
        {
            // Only the first iteration can be skipped, since the flag is cleared at once.
            if (bSeparator)
            {
                bSeparator = false;
                continue;
            }
            if (code.GetTexts()[strIndex] is string)
            {
                range2 = new TextRange(document);
                range2.Text = code.GetTexts()[strIndex].ToString();
                this.InsertItem(codeIndex, range2);
            }
            else
            {
                this.InsertItem(codeIndex, code.GetTexts()[strIndex] as IDocumentObject);
            }
            codeIndex++;
        }
        return field;
    }

    /// <summary>
    /// The IfField is appended at the paragraph end, not inserted at an index, followed by its
    /// formattings from entry 1 onward.
    /// </summary>
    private IField CreateField(FieldNode conditions)
    {
        IField field = new IfField(document);

        ((Field)field).Code = conditions.GetCode();
        ((Field)field).Type = conditions.GetFieldType();
        this.AppendItem((IDocumentObject)field);

        for (int i = 1; i < conditions.GetFormattings().Count; i++)
        {
            if (conditions.GetFormattings()[i] is string)
            {
                TextRange tr = new TextRange(document);
                tr.Text = conditions.GetFormattings()[i].ToString();
                this.AppendItem(tr);
            }
            else if (conditions.GetFormattings()[i] is FieldNode)
            {
                // Passing the current item count places the nested field after everything appended
                // so far.
                this.CreateField(conditions.GetFormattings()[i] as FieldNode, this.GetCurrentParagraph().Items.Count);
            }
            else
            {
                this.AppendItem(conditions.GetFormattings()[i] as IDocumentObject);
            }
        }
        // The separator is added once, before the first result entry; a node with no results ends
        // up as start, formattings, end with no separator.
        for (int ct = 0; ct < conditions.GetTexts().Count; ct++)
        {
            if (ct == 0)
            {
                FieldMark fieldMark = new FieldMark(this.document, FieldMarkType.FieldSeparator);
                this.AppendItem(fieldMark);
                ((Field)field).Separator = fieldMark;
            }
            FieldResult iftext = conditions.GetTexts()[ct] as FieldResult;
            // Entries that are not FieldResult are built as nested field nodes.
            if (iftext == null)
            {
                this.CreateField(conditions.GetTexts()[ct] as FieldNode, this.GetCurrentParagraph().Items.Count);
            }
            else
            {
                for (int j = 0; j < iftext.GetTexts().Count; j++)
                {
                    if (iftext.GetTexts()[j] is string)
                    {
                        TextRange range = new TextRange(document);
                        range.Text = iftext.GetTexts()[j].ToString();
                        this.AppendItem(range);
                    }
                    else
                    {
                        this.AppendItem(iftext.GetTexts()[j] as IDocumentObject);
                    }
                }
            }
        }
        // The end mark closes the field after all results, nested fields included.
        FieldMark elseEnd = new FieldMark(this.document, FieldMarkType.FieldEnd);
        this.AppendItem(elseEnd);
        ((Field)field).End = elseEnd;
        return field;
    }

    /// <summary>
    /// Inserts the items from index onward, advancing index after each one. A hyperlink at index 5
    /// gets its start at 5, separator at 6, text at 7 and end at 8.
    /// </summary>
    private IField CreateField(string fieldContent, FieldType type, int index)
    {
        IField fld = null;
        // A null content throws, while an empty string is accepted.
        if (fieldContent == null)
        {
            throw new ArgumentNullException(Converter.PUnpackByNestedLoops("RAAACGMBAwAaHAUXBBsaBBweAwYSIxAGFyINGyYl"));
        }
        if (type == FieldType.FieldMergeField)
        {
            WelriTec.Fields.MergeField merge = new MergeField(document);
            merge.FieldName = fieldContent;
            fld = merge;
        }
        else if (type == FieldType.FieldSequence)
        {
            fld = new SequenceField(document);
        }
        else
        {
            fld = new Field(document);
        }
        fld.Type = type;

        // For formula fields an encoded substring is stripped before the content is stored and
        // shown.
        if (fld.Type == FieldType.FieldFormula)
        {
            fieldContent = fieldContent.Replace(Converter.PUnpackByNestedLoops("RBAGADwmGwU="), string.Empty);
            fieldContent = fieldContent.Replace(Converter.PUnpackByNestedLoops("RBAGADwmGwU="), string.Empty);
            fieldContent = fieldContent.Replace(Converter.PUnpackByNestedLoops("RBAGADwmGwU="), string.Empty);
        }

        // Content without a space, or any index field, is stored as is; otherwise it is wrapped
        // between two encoded strings.
        if (fieldContent.IndexOf(' ') == -1 || fld.Type == FieldType.FieldIndex)
        {
            ((Field)fld).m_fieldValue = fieldContent;
        }
        else
        {
            ((Field)fld).m_fieldValue = (Converter.PUnpackByNestedLoops("RAABAyw5Mg==") + fieldContent + Converter.PUnpackByNestedLoops("RAABAyw5KQ=="));
        }

        if (type == FieldType.FieldDocVariable)
        {
            ((Field)fld).m_formattingString = Converter.PUnpackByNestedLoops("RAABAyw5Mg==").ToString();
        }

        this.InsertItem(index++, (IDocumentObject)fld);

        // Merge and next fields get no separator.
        if (fld.Type != FieldType.FieldMergeField && fld.Type != FieldType.FieldNext)
        {
            FieldMark fieldmk = new FieldMark(this.document, FieldMarkType.FieldSeparator);
            this.InsertItem(index++, (IDocumentObject)fieldmk);
            ((Field)fld).Separator = fieldmk;
        }

        // These return with only their start item, so their Separator and End stay unset.
        if (type == FieldType.FieldMergeField || type == FieldType.FieldNext)
        {
            return fld;
        }

        // Sequence fields get a separator and end mark but no result text.
        if (type != FieldType.FieldSequence)
        {
            TextRange tr = new TextRange(document);
            tr.Text = fieldContent;
            this.InsertItem(index++, (IDocumentObject)tr);
            if (type == FieldType.FieldHyperlink)
            {
                // Hyperlink result text is shown blue with a single underline.
                tr.CharacterFormat.TextColor = Color.Blue;
                tr.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
            }
        }

        FieldMark endField = new FieldMark(this.document, FieldMarkType.FieldEnd);
        this.InsertItem(index++, (IDocumentObject)endField);
        ((Field)fld).End = endField;
        return fld;
    }
}
