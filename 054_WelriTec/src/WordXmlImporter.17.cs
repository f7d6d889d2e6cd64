/*
 * Builds paragraph items from a Word XML reader, with most of the work in turning field-code text
 * into Field, FormField, MergeField, TableOfContent or TextRange items. ReadBody and ReadBlock
 * walk an element's children until the reader is back on an element with the same local name, and
 * pass matching children to ReadParagraphItems. ReadFieldRun and ReadTableOfContents share
 * importer state: the field stack reached through GetCurrentField and GetFieldStack, plus inField,
 * FieldState, HasFieldSeparator, TextBuilder and characterFormat. ReadBookmarkElement reads
 * attributes, then either re-reads the copied node through ReadFieldXml or starts a field, closes
 * its code with a separator mark, or calls ProcessItems.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Maps a name string to a ColorSpace value through a shared dictionary index and a switch. For
    /// example, "FieldTypeTime" gives index 1, which returns Time. A null name, an unlisted name,
    /// or an index that no case handles falls through to Unknown.
    /// </summary>
    private ColorSpace ParseKind(string name)
    {
        // The dictionary is built on the first call and kept in a static field, so later calls
        // reuse it.
        if (LookupTables.ahqv == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6) {
                { "FieldTypeAuthor", 0 },
                { "FieldTypeTime", 1 },
                { "FieldTypeFormTextInput", 2 },
                { "FieldTypeFormDropDown", 3 },
                { "FieldTypePrint", 4 },
                { "FieldTypePageRef", 5 }
            };
            LookupTables.ahqv = dictionary;
        }
        int num = 0;
        // The null test is needed because Dictionary.TryGetValue throws ArgumentNullException on a
        // null key.
        if ((name != null) && LookupTables.ahqv.TryGetValue(name, out num))
        {
            switch (num)
            {
                case 0:
                    return ColorSpace.Author;

                case 1:
                    return ColorSpace.Time;

                case 2:
                    return ColorSpace.FormTextInput;

                case 3:
                    return ColorSpace.FormDropDown;

                case 4:
                    return ColorSpace.Print;
            }
        }
        return ColorSpace.Unknown;
    }

    /// <summary>
    /// An empty element has no end tag, so the loop would never find a closing name; it returns
    /// first. Otherwise the loop runs until the reader again sits on an element with the starting
    /// local name. Matching children go to ReadParagraphItems with flags true, false.
    /// </summary>
    private void ReadBody(XmlReader reader, RubyAnnotation annotation, ParagraphItemCollection items)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        this.SkipToElement(reader);
        while (reader.LocalName != localName)
        {
            if (reader.LocalName == WelriTec.BookmarkStart.b("", 3))
            {
                this.ReadParagraphItems(reader, items, true, false, annotation);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Uses the same end-tag loop as ReadBody, but passes flags false, true to ReadParagraphItems.
    /// </summary>
    private void ReadBlock(XmlReader reader, RubyAnnotation annotation, ParagraphItemCollection items)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        this.SkipToElement(reader);
        while (reader.LocalName != localName)
        {
            if (reader.LocalName == WelriTec.BookmarkStart.b("", 11))
            {
                this.ReadParagraphItems(reader, items, false, true, annotation);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Turns one run of field text into items, choosing among three paths: start a new field,
    /// extend the field on top of the stack, or add plain text. An empty or missing string adds
    /// nothing.
    /// </summary>
    private void ReadFieldRun(XmlReader reader, ParagraphItemCollection items)
    {
        string text = reader.ReadString();
        if ((text == null) || (text == string.Empty))
        {
            return;
        }
        Field field = this.CreateField(text);
        // A new field is started when already in field code, when no field is current, or when the
        // current form field is the one just created.
        if (this.inField || (this.GetCurrentField() == null) || (this.HasFormField() && (field == this.GetCurrentField())))
        {
            if (field.Type == FieldType.FieldMergeField)
            {
                this.TextBuilder.Remove(0, this.TextBuilder.Length);
                if (this.characterFormat != null)
                {
                    field.ApplyCharacterFormat(this.characterFormat);
                }
                // The lock comes from a pending separator flag, which is then cleared so that it
                // applies to only one field.
                field.IsLocked = this.HasFieldSeparator;
                this.HasFieldSeparator = false;
                this.AddParagraphItem(field, items);
                this.GetFieldStack().Push(field);
                return;
            }
            field.Code = text;
            FormField formField = items.LastItem as FormField;
            // Consecutive runs of the same form-field type are merged. The text is appended to the
            // last form field's code instead of adding a second field.
            if ((formField != null) && (formField.Type == field.Type) && (formField.Code != field.Code))
            {
                formField.Code = formField.Code + field.Code;
                return;
            }
            this.TextBuilder.Remove(0, this.TextBuilder.Length);
            if (this.characterFormat != null)
            {
                field.ApplyCharacterFormat(this.characterFormat);
            }
            field.IsLocked = this.HasFieldSeparator;
            this.HasFieldSeparator = false;
            this.AddParagraphItem(field, items);
            this.ApplyCharacterRevision(field);
            // Form fields are added but never pushed, so they do not become the current field.
            if (!(field is FormField))
            {
                this.GetFieldStack().Push(field);
            }
            return;
        }

        ParagraphBase lastItem = items.LastItem as ParagraphBase;
        // Bookmarks after the current field are ignored. If nothing else follows it, the field is
        // treated as the last item, and index records its position.
        IDocumentObject nextItem = this.SkipBookmarks(this.GetCurrentField().NextSibling);
        int index = -1;
        if (nextItem == null)
        {
            lastItem = this.GetCurrentField();
            if (this.GetCurrentField().NextSibling == null)
            {
                index = items.IndexOf(this.GetCurrentField());
            }
            else
            {
                index = items.IndexOf(items.LastItem);
            }
        }

        // After a separator, or for a simple field, text following a MergeField becomes the
        // field's result text and not its code.
        if (((this.FieldState == FieldCharType.Seperate) || (this.FieldState == FieldCharType.SimpleField)) && (lastItem is MergeField))
        {
            Field item = this.GetCurrentField();
            item.Text = item.Text + text;
            if (this.characterFormat != null)
            {
                this.GetCurrentField().ApplyCharacterFormat(this.characterFormat);
            }
            return;
        }

        // For example, with 3 items and index 2 this is true. When index stays -1, atEnd is false.
        bool atEnd = (index >= 0) && (index == (items.Count - 1));
        // Text is added to the current field's code when that field is last or is a form field, no
        // separator has been seen, and the format differs, the code is empty, or the field is a
        // merge or TOC field.
        if ((this.GetCurrentField() != null) && (atEnd || this.HasFormField()) && (this.FieldState != FieldCharType.Seperate)
            && (((this.characterFormat != null) && this.GetCurrentField().CharacterFormat.ajne(this.characterFormat))
                || string.IsNullOrEmpty(this.GetCurrentField().Code)
                || (this.GetCurrentField().Type == FieldType.FieldMergeField)
                || (this.GetCurrentField().Type == FieldType.FieldTOC)))
        {
            Field codeField = this.GetCurrentField();
            codeField.Code = codeField.Code + text;
            // An Unknown field is rebuilt from its longer code, so its type is parsed again. It is
            // then swapped for the old item in the collection and on the stack.
            if (this.GetCurrentField().Type == FieldType.FieldUnknown)
            {
                Field unknownField = this.GetFieldStack().Pop();
                items.Remove(unknownField);
                unknownField = this.CreateField(unknownField.Code);
                if (this.characterFormat != null)
                {
                    unknownField.ApplyCharacterFormat(this.characterFormat);
                }
                unknownField.IsLocked = this.HasFieldSeparator;
                this.HasFieldSeparator = false;
                items.Add(unknownField);
                if (this.GetCurrentField() != unknownField)
                {
                    this.GetFieldStack().Push(unknownField);
                }
            }
            else if (this.HasFormField())
            {
                items.Add(this.GetCurrentField());
            }
            return;
        }

        // In this case the field is rebuilt from pm() plus the new text. It is reinserted at the
        // old position from apa() in its owning paragraph and keeps the earlier Code and
        // CharacterFormat.
        if ((this.GetCurrentField() != null) && (this.FieldState != FieldCharType.Seperate))
        {
            Field previousField = this.GetCurrentField();
            string code = previousField.pm() + text;
            if (this.GetCurrentField().Type == FieldType.FieldUnknown)
            {
                Field replacedField = this.GetFieldStack().Pop();
                int position = replacedField.apa();
                ParagraphItemCollection ownerItems = replacedField.OwnerParagraph.Items;
                ownerItems.Remove(replacedField);
                replacedField = this.CreateField(code);
                replacedField.Code = previousField.Code;
                replacedField.CharacterFormat = previousField.CharacterFormat;
                replacedField.IsLocked = this.HasFieldSeparator;
                this.HasFieldSeparator = false;
                ownerItems.Insert(position, replacedField);
                if (this.GetCurrentField() != replacedField)
                {
                    this.GetFieldStack().Push(replacedField);
                }
            }
        }

        // For a merge field the text goes into the code, and the item directly after the field, if
        // there is one, is removed.
        if (this.GetCurrentField().Type == FieldType.FieldMergeField)
        {
            this.GetCurrentField().Code += text;
            int fieldIndex = this.GetCurrentField().apa();
            if (items.Count > (fieldIndex + 1))
            {
                items.RemoveAt(fieldIndex + 1);
            }
            return;
        }

        // When no field path consumed the text, it becomes a plain TextRange in the current
        // character format.
        TextRange paragraphItem = new TextRange(this.document);
        if (this.characterFormat != null)
        {
            paragraphItem.ApplyCharacterFormat(this.characterFormat);
        }
        paragraphItem.Text = text;
        this.AddParagraphItem(paragraphItem, items);
    }

    /// <summary>
    /// Returns the first sibling that is neither a BookmarkStart nor a BookmarkEnd, or null if the
    /// chain runs out.
    /// </summary>
    private IDocumentObject SkipBookmarks(IDocumentObject item)
    {
        while ((item is BookmarkStart) || (item is BookmarkEnd))
        {
            item = item.NextSibling;
        }
        return item;
    }

    private void ReadBookmarkElement(XmlReader reader, ParagraphItemCollection items)
    {
        string content = reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), this.attributeNames[WelriTec.BookmarkStart.b("", 11)]);
        string strB = reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), this.attributeNames[WelriTec.BookmarkStart.b("", 11)]);
        // A pending separator flag is recorded here, before the null check, so it is set even when
        // the method then returns.
        if ((content == WelriTec.BookmarkStart.b("", 11)) && (strB != null))
        {
            this.HasFieldSeparator = this.IsKnownAttributeName(strB);
        }
        if (content == null)
        {
            return;
        }
        // The node is copied to a stream so that it can be scanned and, if needed, parsed again by
        // ReadFieldXml without the outer reader.
        Stream stream = this.CopyNodeToStream(reader);
        if (this.ContainsTocElement(stream))
        {
            XmlReader fieldReader = XmlReaderFactory.cmi(stream);
            this.ReadFieldXml(fieldReader, items);
            return;
        }
        if (content == WelriTec.BookmarkStart.b("", 11))
        {
            this.BeginField();
        }
        else if (content == WelriTec.BookmarkStart.b("", 11))
        {
            this.ReadTableOfContents(items);
        }
        else if (content == WelriTec.BookmarkStart.b("", 11))
        {
            this.ProcessItems(items);
        }
    }

    /// <summary>
    /// Reads to the end of the stream and returns true on the first element whose local name
    /// matches. If none matches, it returns false.
    /// </summary>
    private bool ContainsTocElement(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.cmi(stream);
        while (reader.Read())
        {
            if (reader.LocalName == WelriTec.BookmarkStart.b("", 0x12))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks the end of field code: it leaves code mode, sets FieldState to Seperate, and attaches
    /// a FieldSeparator mark to the current field or, if there is none, to the last item.
    /// </summary>
    private void ReadTableOfContents(ParagraphItemCollection items)
    {
        this.inField = false;
        this.FieldState = FieldCharType.Seperate;
        ParagraphBase lastItem = items.LastItem as ParagraphBase;
        if (this.GetCurrentField() != null)
        {
            lastItem = this.GetCurrentField();
        }
        // Merge fields and items that are neither fields nor text get no separator mark. A merge
        // field with pending text is parsed again from Value plus that text, and an earlier
        // non-empty FieldName is restored afterward.
        if ((!(lastItem is Field) && !(lastItem is TextRange)) || (lastItem is MergeField))
        {
            MergeField mergeField = lastItem as MergeField;
            if ((mergeField != null) && (this.TextBuilder.Length > 0))
            {
                string fieldName = mergeField.FieldName;
                mergeField.ParseFieldCode(mergeField.Value + this.TextBuilder.ToString());
                if (!string.IsNullOrEmpty(fieldName))
                {
                    mergeField.FieldName = fieldName;
                }
                this.TextBuilder.Remove(0, this.TextBuilder.Length);
            }
            return;
        }
        bool isToc = (lastItem is Field) && (((Field) lastItem).Type == FieldType.FieldTOC);
        bool isTextRange = lastItem is TextRange;
        string pending = this.TextBuilder.ToString();
        if (isToc)
        {
            // A TOC field that has no owner is left as it is, and no separator is added.
            if (lastItem.Owner == null)
            {
                return;
            }
            ((Field) lastItem).ParseFieldCode(((Field) lastItem).pm());
            // The TOC field is replaced by a TableOfContent, which is also stored on the document.
            // The owning paragraph, or the paragraph of the owning item, is then flagged as a TOC
            // paragraph.
            TableOfContent content = new TableOfContent(this.document, this.GetCurrentField().FormattingString);
            this.document.TOC = content;
            content.FormattingString = this.GetCurrentField().FormattingString;
            items.Remove(lastItem);
            this.AddParagraphItem(content, items);
            if (items.OwnerBase is Paragraph)
            {
                (items.OwnerBase as Paragraph).IsTOCPara = true;
            }
            else
            {
                (items.OwnerBase as ParagraphBase).OwnerParagraph.IsTOCPara = true;
            }
            // The separator is linked to the new TableOfContent's field, not to the removed one.
            lastItem = content.TOCField;
        }
        else if (!isTextRange)
        {
            Field field2 = lastItem as Field;
            if ((field2 != null) && field2.FormattingString.Contains(pending))
            {
                field2.m_formattingString = field2.m_formattingString + this.TextBuilder;
            }
        }
        // The separator mark is appended to the items and, for a field, stored as its Separator.
        FieldMark item = new FieldMark(this.document, FieldMarkType.FieldSeparator);
        this.AppendToCollection(item, items);
        if (lastItem is Field)
        {
            ((Field) lastItem).Separator = item;
        }
    }
}
