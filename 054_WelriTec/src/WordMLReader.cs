/*
 * Turns WordML field markup into paragraph items: field instruction text becomes fields, field
 * code or plain text ranges, and separators become field marks. ReadNestedFields and
 * ReadFieldChildren walk an element's children up to its end tag and pass each fldSimple or r
 * child to ReadRun. ProcessFieldCharacter and ProcessTocField share reader state: the field stack
 * read through CurrentField, hasPendingField, fieldCharType, fieldCodeBuffer, characterFormat and
 * hasFieldResult. ParseFieldElement sets hasFieldResult, and the next field created takes it as
 * IsLocked. ProcessTocField sets fieldCharType to Seperate, which makes later instruction text go
 * to the field result.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class WordMLReader : IDisposable
{
    /// <summary>
    /// Determine ruby align .
    /// </summary>
    private RubyAlign ParseRubyAlign(string name)
    {
        // Any name not listed, including null, takes the default branch and gives Center, so
        // "center" and unknown input map to the same value.
        switch (name) 
        {
            case "center":
                return RubyAlign.Center;
            case "distributeLetter":
                return RubyAlign.DistributeLetter;
            case "distributeSpace":
                return RubyAlign.DistributeSpace;
            case "left":
                return RubyAlign.Left;
            case "right":
                return RubyAlign.Right;
            case "rightVertical":
                return RubyAlign.RightVertical;
            default:
                return RubyAlign.Center;
        }
    }

    private void ReadNestedFields(XmlReader reader, ContentSpan span, ParagraphItemCollection items)
    {
        // An empty element has no end tag, so the loop below would never see a closing element
        // with this name.
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        // Moves past the start tag so the loop begins at the children and not at the element
        // itself.
        reader.Read();
        this.SkipToElement(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.LocalName == "fldSimple")
            {
                // ReadRun gets true, false here and false, true in ReadFieldChildren, so the two
                // callers only differ in these flags and in the child name they look for.
                this.ReadRun(reader, items, true, false, span);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Appends run.
    /// </summary>
    /// <param name="reader">XmlReader.</param>
    /// <param name="span">StTextFormat.</param>
    /// <param name="items">Paragraph items collection.</param>
    private void ReadFieldChildren(XmlReader reader, ContentSpan span, ParagraphItemCollection items)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        this.SkipToElement(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.LocalName == "r")
            {
                this.ReadRun(reader, items, false, true, span);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Parses field. 
    /// </summary>
    /// <param name="reader">XmlReader.</param>
    /// <param name="items">ParagraphItemCollection.</param>
    private void ProcessFieldCharacter(XmlReader reader, ParagraphItemCollection items)
    {
        // ReadString gives the element's text content; with no text there is no code to add, so
        // nothing changes.
        string code = reader.ReadString();
        if (code == null || code == string.Empty)
        {
            return;
        }
        Field field = this.CreateField(code);
        // Starts a new field when a field begin is pending, no field is open, or a form field is
        // open and CreateField returned that same field.
        if (this.hasPendingField || this.CurrentField() == null || (this.IsFormField() && field == this.CurrentField()))
        {
            // Merge fields clear the code buffer, copy the format and take the lock flag, which is
            // then reset so it applies to one field only. They are pushed without setting Code and
            // without revision marks.
            if (field.Type == FieldType.FieldMergeField)
            {
                this.fieldCodeBuffer.Remove(0, this.fieldCodeBuffer.Length);
                if (this.characterFormat != null)
                {
                    field.ApplyCharacterFormat(this.characterFormat);
                }
                field.IsLocked = this.hasFieldResult;
                this.hasFieldResult = false;
                this.AddItem(field, items);
                this.FieldStack().Push(field);
                return;
            }
            field.Code = code;
            FormField formField = items.LastItem as FormField;
            // A form field of the same type but with different code means the code is split across
            // elements, so it is joined onto the existing item: code "A" then "B" gives "AB", and
            // no new item is added.
            if (formField != null && formField.Type == field.Type && formField.Code != field.Code)
            {
                formField.Code = formField.Code + field.Code;
                return;
            }
            this.fieldCodeBuffer.Remove(0, this.fieldCodeBuffer.Length);
            if (this.characterFormat != null)
            {
                field.ApplyCharacterFormat(this.characterFormat);
            }
            field.IsLocked = this.hasFieldResult;
            this.hasFieldResult = false;
            this.AddItem(field, items);
            this.ApplyRevisionMarks(field);
            // Form fields are added but never pushed, so they do not become the open field on the
            // stack.
            if (!(field is FormField))
            {
                this.FieldStack().Push(field);
            }
            return;
        }

        // Here a field is already open, and the rest decides whether the text extends its code,
        // its result, or becomes plain text.
        ParagraphBase paragraphBase = items.LastItem as ParagraphBase;
        IDocumentObject nextItem = this.NextNonBookmarkSibling(this.CurrentField().NextSibling);
        int index = -1;
        // When only bookmarks follow the open field, the field becomes the reference item. The
        // index is its own position if it has no next sibling, and otherwise the position of the
        // last item.
        if (this.CurrentField() != null && nextItem == null)
        {
            paragraphBase = this.CurrentField();
            if (this.CurrentField().NextSibling == null)
            {
                index = items.IndexOf(this.CurrentField());
            }
            else
            {
                index = items.IndexOf(items.LastItem);
            }
        }

        // After a separator or in a simple field, text belongs to a merge field's result, so it
        // goes to Text instead of Code.
        if ((this.fieldCharType == FieldCharType.Seperate || this.fieldCharType == FieldCharType.SimpleField) && paragraphBase is MergeField)
        {
            Field field2 = this.CurrentField();
            field2.Text = field2.Text + code;
            if (this.characterFormat != null)
            {
                this.CurrentField().ApplyCharacterFormat(this.characterFormat);
            }
            return;
        }

        // True when the open field is the last item in the collection, or when it is a form field.
        bool isLastItem = this.CurrentField() != null && ((index >= 0 && index == items.Count - 1) || this.IsFormField());
        if (isLastItem && this.fieldCharType != FieldCharType.Seperate
            && ((this.characterFormat != null && this.CurrentField().CharacterFormat.ᜄ(this.characterFormat))
                || string.IsNullOrEmpty(this.CurrentField().Code)
                || this.CurrentField().Type == FieldType.FieldMergeField
                || this.CurrentField().Type == FieldType.FieldTOC))
        {
            // The text is still part of the field code, so it is appended. A known type ends here,
            // and a form field is added to the items again.
            Field field3 = this.CurrentField();
            field3.Code = field3.Code + code;
            if (this.CurrentField().Type != FieldType.FieldUnknown)
            {
                if (this.IsFormField())
                {
                    items.Add(this.CurrentField());
                }
                return;
            }
            // A field of unknown type is popped, removed and created again from its longer code,
            // so its type is decided on the fuller text. It is added at the end and pushed unless
            // CurrentField already returns it.
            Field unknownField = this.FieldStack().Pop();
            items.Remove(unknownField);
            unknownField = this.CreateField(unknownField.Code);
            if (this.characterFormat != null)
            {
                unknownField.ApplyCharacterFormat(this.characterFormat);
            }
            unknownField.IsLocked = this.hasFieldResult;
            this.hasFieldResult = false;
            items.Add(unknownField);
            if (this.CurrentField() != unknownField)
            {
                this.FieldStack().Push(unknownField);
            }
            return;
        }

        if (this.CurrentField() != null && this.fieldCharType != FieldCharType.Seperate)
        {
            Field previousField = this.CurrentField();
            string fieldCode = previousField.duc() + code;
            // Unlike the branch above, the replacement goes back at the old field's position in
            // its owner paragraph, taken from alv(). It gets the previous Code and format, so only
            // the created type changes.
            if (this.CurrentField().Type == FieldType.FieldUnknown)
            {
                Field replacedField = this.FieldStack().Pop();
                int position = replacedField.alv();
                ParagraphItemCollection ownerItems = replacedField.OwnerParagraph.Items;
                ownerItems.Remove(replacedField);
                replacedField = this.CreateField(fieldCode);
                replacedField.Code = previousField.Code;
                replacedField.CharacterFormat = previousField.CharacterFormat;
                replacedField.IsLocked = this.hasFieldResult;
                this.hasFieldResult = false;
                ownerItems.Insert(position, replacedField);
                if (this.CurrentField() != replacedField)
                {
                    this.FieldStack().Push(replacedField);
                }
            }
        }

        // For merge fields the text is appended to the code, and the item just after the field is
        // removed if there is one.
        if (this.CurrentField().Type == FieldType.FieldMergeField)
        {
            this.CurrentField().Code += code;
            int fieldIndex = this.CurrentField().alv();
            if (items.Count > fieldIndex + 1)
            {
                items.RemoveAt(fieldIndex + 1);
            }
            return;
        }
        // In every other case the text becomes a plain text range in the current character format.
        TextRange text = new TextRange(this.document);
        if (this.characterFormat != null)
        {
            text.ApplyCharacterFormat(this.characterFormat);
        }
        text.Text = code;
        this.AddItem(text, items);
    }

    private void ParseFieldElement(XmlReader reader, ParagraphItemCollection items)
    {
        // Both attributes are read in the namespaces stored in namespaceUris under the same keys.
        string attribute = reader.GetAttribute("ID", this.namespaceUris["ID"]);
        string attribute2 = reader.GetAttribute("Name", this.namespaceUris["Name"]);
        if (attribute == "_Toc" && attribute2 != null)
        {
            // The result is kept in hasFieldResult and becomes IsLocked on the next field created.
            this.hasFieldResult = this.IsTableElementName(attribute2);
        }
        if (attribute == null)
        {
            return;
        }
        // The element is copied to a stream so it can be scanned for bookmarks and then read
        // again.
        Stream stream = this.CopyNodeToStream(reader);
        if (this.HasFieldElement(stream))
        {
            // Content that holds a bookmarkStart is read as a whole by ReadFieldsFromXml into the
            // same items, and the ID branches below are skipped.
            XmlReader fmXmlReader = XmlReaderFactory.ᜀ(stream);
            this.ReadFieldsFromXml(fmXmlReader, items);
            return;
        }
        if (attribute == "_GoBack")
        {
            this.MarkFieldBegin();
        }
        else if (attribute == (this.namespaceUris["ID"] ?? ""))
        {
            this.ProcessTocField(items);
        }
        else if (attribute == (this.namespaceUris["ID"] ?? ""))
        {
            this.RebuildFields(items);
        }
    }

    private bool HasFieldElement(Stream stream)
    {
        // Scans to the end of the copied node and stops at the first bookmarkStart at any depth.
        XmlReader tocXmlReader = XmlReaderFactory.ᜀ(stream);
        while (tocXmlReader.Read())
        {
            if (tocXmlReader.LocalName == "bookmarkStart")
            {
                return true;
            }
        }
        return false;
    }

    private void ProcessTocField(ParagraphItemCollection items)
    {
        // A separator ends the pending field begin, and the Seperate type sends later text to the
        // result.
        this.hasPendingField = false;
        this.fieldCharType = FieldCharType.Seperate;
        ParagraphBase lastField = items.LastItem as ParagraphBase;
        if (this.CurrentField() != null)
        {
            lastField = this.CurrentField();
        }

        // The open field, if any, takes precedence over the last item. Merge fields and items that
        // are neither field nor text range return here without a separator mark.
        if ((!(lastField is Field) && !(lastField is TextRange)) || lastField is MergeField)
        {
            MergeField fldmerge = lastField as MergeField;
            if (fldmerge != null && this.fieldCodeBuffer.Length > 0)
            {
                string fieldName = fldmerge.FieldName;
                // The buffered code is added to the merge field's value and parsed again. A
                // non-empty FieldName from before the parse is put back afterwards.
                fldmerge.ParseFieldCode(fldmerge.Value + this.fieldCodeBuffer.ToString());
                if (!string.IsNullOrEmpty(fieldName))
                {
                    fldmerge.FieldName = fieldName;
                }
                this.fieldCodeBuffer.Remove(0, this.fieldCodeBuffer.Length);
            }
            return;
        }

        bool isLocatInTOC = lastField is Field && (lastField as Field).Type == FieldType.FieldTOC;
        bool isTextRange = lastField is TextRange;
        string code = this.fieldCodeBuffer.ToString();
        // A TOC field with no owner gets no separator. Otherwise it is parsed again and replaced
        // by a TableOfContent, which also becomes the document's TOC.
        if (isLocatInTOC)
        {
            if (lastField.Owner == null)
            {
                return;
            }
            Field tocField = lastField as Field;
            tocField.ParseFieldCode(tocField.duc());
            TableOfContent item2 = new TableOfContent(this.document, this.CurrentField().FormattingString);
            this.document.TOC = item2;
            item2.FormattingString = this.CurrentField().FormattingString;
            items.Remove(lastField);
            this.AddItem(item2, items);
            // The owner of the items is either a paragraph or a paragraph item, so the TOC flag is
            // set on the paragraph that contains them.
            if (items.OwnerBase is Paragraph)
            {
                (items.OwnerBase as Paragraph).IsTOCPara = true;
            }
            else
            {
                (items.OwnerBase as ParagraphBase).OwnerParagraph.IsTOCPara = true;
            }
            // The separator is linked to the table of contents' own field instead of the removed
            // one.
            lastField = item2.TOCField;
        }
        else if (!isTextRange)
        {
            Field field = lastField as Field;
            // For other fields, the buffered code is appended to the formatting string only when
            // that string already contains it.
            if (field != null && field.FormattingString.Contains(code))
            {
                field.m_formattingString += this.fieldCodeBuffer;
            }
        }

        // A text range still gets a separator mark, but only a field records it as its Separator.
        FieldMark item = new FieldMark(this.document, FieldMarkType.FieldSeparator);
        this.AppendItem(item, items);
        if (lastField is Field)
        {
            (lastField as Field).Separator = item;
        }
    }

    #region Methods.
    /// <summary>
    /// Gets the first item that is not a bookmark start or end.
    /// </summary>
    /// <param name="content">Paragraph item.</param>
    private IDocumentObject NextNonBookmarkSibling(IDocumentObject content)
    {
        // Skips any run of bookmark starts and ends. A null input, or a chain made only of
        // bookmarks, gives null.
        while (content is BookmarkStart || content is BookmarkEnd)
        {
            content = content.NextSibling;
        }
        return content;
    }
    #endregion
}
