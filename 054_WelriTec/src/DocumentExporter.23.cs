/*
 * Writes form fields as markup through the shared writer and namespaceMap: three start writers for
 * drop-down, check-box and text fields, and one writer for a text field's visible result. Each
 * start writer pushes its field onto the PendingFields() stack, then emits two sibling elements
 * that both carry the field's character format from WriteCharacterFormat2. The first holds an
 * attribute, an optional locked attribute and, when HasFFData is set, form data from
 * WriteFormField; the second wraps a fixed string. The result writer may replace the text range's
 * text before writing it, and finally sets currentObject to field.End.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Unlike the other start writers, the drop-down's form-data block also holds a nested list
    /// with the default value, the selected index and the item texts.
    /// </summary>
    private void WriteDropDownFormField(DropDownFormField field)
    {
        const int seed = 15;
        // The field goes onto the pending stack before any markup is written; this method does not
        // pop it.
        PendingFields().Push(field);
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.WriteCharacterFormat2(field.CharacterFormat);
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        // The attribute parts are gathered into locals and then written in one call on the same
        // writer, which has the same effect as the single-call form used for the locked attribute.
        MarkupWriter attributeWriter = writer;
        string key = BookmarkStart.Decrypt("", seed);
        string value = BookmarkStart.Decrypt("", seed);
        string ida = this.namespaceMap[BookmarkStart.Decrypt("", seed)];
        string attributeValue = BookmarkStart.Decrypt("", seed);
        attributeWriter.WriteAttributeString(key, value, ida, attributeValue);
        // Only locked fields get this attribute; an unlocked field gets no attribute at all rather
        // than a false value.
        if (field.IsLocked)
        {
            this.writer.WriteAttributeString(BookmarkStart.Decrypt("", seed), BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)], BookmarkStart.Decrypt("", seed));
        }
        // Without form data, the two outer elements close straight away, so no default value,
        // index or item list is written.
        if (field.HasFFData)
        {
            this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
            this.WriteFormField((FormField)field);
            // Two more elements open here. The inner one closes after the default value, and the
            // outer one stays open for the index and items.
            this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
            this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
            MarkupWriter defaultWriter = writer;
            string key1 = BookmarkStart.Decrypt("", seed);
            string value1 = BookmarkStart.Decrypt("", seed);
            string id = this.namespaceMap[BookmarkStart.Decrypt("", seed)];
            // The default is written as its decimal string, so 2 becomes "2".
            int defaultDropDownValue = field.DefaultDropDownValue;
            defaultWriter.WriteAttributeString(key1, value1, id, defaultDropDownValue.ToString());
            this.writer.WriteEndElement();

            // An index of 0 or below is skipped. For example, index 3 writes "3" and index 0
            // writes nothing.
            if (field.DropDownSelectedIndex > 0)
            {
                this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
                int selectedIndex = field.DropDownSelectedIndex;
                this.writer.WriteAttributeString(BookmarkStart.Decrypt("", seed), BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)], selectedIndex.ToString());
                this.writer.WriteEndElement();
            }
            // One element is written per item in list order, and each holds only the item's Text.
            // An empty list writes no item elements.
            foreach (DropDownItem item in field.DropDownItems)
            {
                this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
                this.writer.WriteAttribute(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)], item.Text);
                this.writer.WriteEndElement();
            }
            this.writer.WriteEndElement();
            this.writer.WriteEndElement();
        }
        // These close the first two elements opened in this method, returning the writer to its
        // entry depth before the second sibling starts.
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
        // The second sibling repeats the character format and wraps a single fixed string.
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.WriteCharacterFormat2(field.CharacterFormat);
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.writer.WriteString(BookmarkStart.Decrypt("", seed));
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// This has the same shape as the drop-down writer, but its form-data element holds only what
    /// WriteFormField writes.
    /// </summary>
    private void WriteCheckBoxFormField(CheckBoxFormField field)
    {
        const int seed = 7;
        PendingFields().Push(field);
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.WriteCharacterFormat2(field.CharacterFormat);
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.writer.WriteAttributeString(BookmarkStart.Decrypt("", seed), BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)], BookmarkStart.Decrypt("", seed));
        if (field.IsLocked)
        {
            this.writer.WriteAttributeString(BookmarkStart.Decrypt("", seed), BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)], BookmarkStart.Decrypt("", seed));
        }
        if (field.HasFFData)
        {
            this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
            this.WriteFormField((FormField)field);
            this.writer.WriteEndElement();
        }
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.WriteCharacterFormat2(field.CharacterFormat);
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.writer.WriteString(BookmarkStart.Decrypt("", seed));
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// This matches the check-box writer step for step; only the seed passed to
    /// BookmarkStart.Decrypt differs.
    /// </summary>
    private void WriteTextFormFieldStart(TextFormField field)
    {
        const int seed = 17;
        PendingFields().Push(field);
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.WriteCharacterFormat2(field.CharacterFormat);
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.writer.WriteAttributeString(BookmarkStart.Decrypt("", seed), BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)], BookmarkStart.Decrypt("", seed));
        if (field.IsLocked)
        {
            this.writer.WriteAttributeString(BookmarkStart.Decrypt("", seed), BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)], BookmarkStart.Decrypt("", seed));
        }
        if (field.HasFFData)
        {
            this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
            this.WriteFormField((FormField)field);
            this.writer.WriteEndElement();
        }
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.WriteCharacterFormat2(field.CharacterFormat);
        this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
        this.writer.WriteString(BookmarkStart.Decrypt("", seed));
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the visible result of a text field and may overwrite field.TextRange.Text in the
    /// document model as it goes.
    /// </summary>
    private void WriteTextFormFieldResult(TextFormField field)
    {
        string str = string.Empty;
        bool flag = false;
        const int seed = 13;
        // The default branch applies when the range is empty or still marked as default text, and
        // flag records that choice for the writing step.
        if (field.TextRange.Text.Length == 0 || field.IsDefaultText)
        {
            // With an empty DefaultText the range keeps its current text, so an empty range stays
            // empty and nothing is written below.
            if (field.DefaultText.Length > 0)
            {
                // Only regular text passes through ApplyTextFormat; other field types take the
                // default text unchanged.
                if (field.TextFieldType == TextFormFieldType.RegularText)
                {
                    field.TextRange.Text = FormField.ApplyTextFormat(field.TextFormat, field.DefaultText);
                }
                else
                {
                    field.TextRange.Text = field.DefaultText;
                }
            }
            flag = true;
        }
        else if (field.TextFieldType == TextFormFieldType.RegularText)
        {
            // Entered regular text is also reformatted in place, so after this call TextRange.Text
            // holds the formatted value.
            field.TextRange.Text = FormField.ApplyTextFormat(field.TextFormat, field.TextRange.Text);
        }

        // Default text is written one character per element, each using the field's own character
        // format. For example, "ab" gives two elements holding "a" and "b".
        if (flag)
        {
            str = field.TextRange.Text;
            int totalLength = str.Length;
            for (int len = 0; len < totalLength; len++)
            {
                this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
                this.WriteCharacterFormat2(field.CharacterFormat);
                string text = str.Substring(len, 1);
                this.WriteText(text, false);
                this.writer.WriteEndElement();
            }
        }
        else
        {
            // Entered text goes into a single element formatted with the range's character format,
            // and an empty string leaves that element without text.
            this.writer.WriteStartElement(BookmarkStart.Decrypt("", seed), this.namespaceMap[BookmarkStart.Decrypt("", seed)]);
            this.WriteCharacterFormat2(field.TextRange.CharacterFormat);
            if (field.TextRange.Text != string.Empty)
            {
                this.WriteText(field.TextRange.Text, false);
            }
            this.writer.WriteEndElement();
        }
        // This is set even when nothing was written.
        this.currentObject = field.End;
    }
}
