/*
 * Reads the ruby (phonetic guide) parts and the field markup of a paragraph from an XmlReader and
 * turns them into items of a ParagraphItemCollection. The ruby readers walk the children of one
 * element and hand matching child runs to ReadTextRun, with flags that tell base runs from ruby
 * text runs. The field code path shares reader state with the rest of DocxReader: CurrentField,
 * FieldStack, fieldBegun, fieldCharType, isFieldEnd, characterFormat and fieldCodeBuffer.
 * ReadFieldInstruction sets isFieldEnd and dispatches on a field character type, and
 * ProcessFieldContent later uses that state to start a field, extend its code, or emit plain text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Returns at once for an empty element, leaving the reader on it. Otherwise it loops until the
    /// reader comes back to a node with the starting element's local name. Each child is compared
    /// against names from BookmarkStart.b and copied onto the ruby. Numeric values are halved
    /// before they are stored: "24" becomes 12f. float.Parse throws on text that is not a number.
    /// </summary>
    private void ReadRubyProperties(XmlReader reader, RubyAnnotation ruby)
    {
        int key = 13;
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != elementName)
        {
            string localName = reader.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", key))
                {
                    string alignValue = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    if (!string.IsNullOrEmpty(alignValue))
                    {
                        ruby.SetAlignment(ParseRubyAlign(alignValue));
                    }
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    string fontSizeValue = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    if (!string.IsNullOrEmpty(fontSizeValue))
                    {
                        ruby.SetFontSize(float.Parse(fontSizeValue, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                    }
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    string raiseValue = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    if (!string.IsNullOrEmpty(raiseValue))
                    {
                        ruby.SetRubyOffset(float.Parse(raiseValue, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                    }
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    string baseSizeValue = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    if (!string.IsNullOrEmpty(baseSizeValue))
                    {
                        ruby.SetBaseFontSize(float.Parse(baseSizeValue, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                    }
                }
                else if (localName == BookmarkStart.b("", key))
                {
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    // ParseBoolValue reads its value from the reader's current element, not from
                    // an attribute fetched here.
                    ruby.SetIsMarked(ParseBoolValue(reader));
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Builds the shared lookup in AttributeLookup.mac the first time it is needed and reuses it
    /// after that. The lookup uses the default case-sensitive comparer, so "Right" is not found and
    /// falls back to Center, while "right" maps to 3 and then to RubyAlign.Right. "center" maps to
    /// 5, which has no case, so it also reaches the final return, as do null and any unknown value.
    /// </summary>
    private RubyAlign ParseRubyAlign(string value)
    {
        if (value != null)
        {
            if (AttributeLookup.mac == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add("left", 0);
                dictionary.Add("distributeLetter", 1);
                dictionary.Add("distributeSpace", 2);
                dictionary.Add("right", 3);
                dictionary.Add("rightVertical", 4);
                dictionary.Add("center", 5);
                AttributeLookup.mac = dictionary;
            }
            int num;
            if (AttributeLookup.mac.TryGetValue(value, out num))
            {
                switch (num)
                {
                    case 0:
                        return RubyAlign.Left;
                    case 1:
                        return RubyAlign.DistributeLetter;
                    case 2:
                        return RubyAlign.DistributeSpace;
                    case 3:
                        return RubyAlign.Right;
                    case 4:
                        return RubyAlign.RightVertical;
                }
            }
        }
        return RubyAlign.Center;
    }

    /// <summary>
    /// Passes each child whose name matches to ReadTextRun with flags true, false, which
    /// ReadRubyText reverses. Other children are stepped over, and the loop ends when the reader
    /// returns to a node with the container's own name.
    /// </summary>
    private void ReadRubyContainer(XmlReader reader, RubyAnnotation ruby, ParagraphItemCollection items)
    {
        int key = 16;
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.LocalName == BookmarkStart.b("", key))
            {
                ReadTextRun(reader, items, ruby, true, false);
            }
            reader.Read();
        }
    }

    private void ReadRubyText(XmlReader reader, RubyAnnotation ruby, ParagraphItemCollection items)
    {
        int key = 11;
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.LocalName == BookmarkStart.b("", key))
            {
                ReadTextRun(reader, items, ruby, false, true);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Takes the element's text and decides whether it starts a new field, extends the code or
    /// result of CurrentField, rebuilds an unrecognised field, or becomes a plain TextRange. An
    /// empty or null string adds nothing.
    /// </summary>
    private void ProcessFieldContent(XmlReader reader, ParagraphItemCollection items)
    {
        string text = reader.ReadString();
        if (text == null || text == string.Empty)
        {
            return;
        }
        // The candidate field is built from the text before the branch is chosen, because its Type
        // drives the merge-field and form-field checks.
        Field field = CreateField(text);
        // This branch runs after a field begin, when no field is open, or when a form field meets
        // itself again. Any later code therefore runs with a non-null CurrentField.
        if (fieldBegun || CurrentField == null || (IsFormField() && field == CurrentField))
        {
            if (field.Type != FieldType.FieldMergeField)
            {
                field.Code = text;
                if (items.LastItem is FormField)
                {
                    FormField lastFormField = items.LastItem as FormField;
                    // Code split across several elements of the same form field type is appended
                    // to the existing form field, and the new candidate is dropped.
                    if (lastFormField.Type == field.Type && lastFormField.Code != field.Code)
                    {
                        lastFormField.Code = lastFormField.Code + field.Code;
                        return;
                    }
                }
                fieldCodeBuffer.Remove(0, fieldCodeBuffer.Length);
                if (characterFormat != null)
                {
                    field.ApplyCharacterFormat(characterFormat);
                }
                // isFieldEnd is used once as the lock state and then cleared, so it applies only
                // to the next field created.
                field.IsLocked = isFieldEnd;
                isFieldEnd = false;
                AddItem(field, items);
                ApplyRevisionMarks(field);
                if (!(field is FormField))
                {
                    // Form fields are added to the paragraph but kept off FieldStack. Every other
                    // new field becomes the open field.
                    FieldStack.Push(field);
                }
                return;
            }
            fieldCodeBuffer.Remove(0, fieldCodeBuffer.Length);
            if (characterFormat != null)
            {
                field.ApplyCharacterFormat(characterFormat);
            }
            field.IsLocked = isFieldEnd;
            isFieldEnd = false;
            AddItem(field, items);
            FieldStack.Push(field);
            return;
        }

        ParagraphBase lastItem = items.LastItem as ParagraphBase;
        // Looks past bookmarks to tell whether anything real follows the open field. When nothing
        // does, index points at the field, or at the collection's last item if bookmarks trail it.
        IDocumentObject nextItem = SkipBookmarks(CurrentField.NextSibling);
        int index = -1;
        if (CurrentField != null && nextItem == null)
        {
            lastItem = CurrentField;
            if (CurrentField.NextSibling == null)
            {
                index = items.IndexOf(CurrentField);
            }
            else
            {
                index = items.IndexOf(items.LastItem);
            }
        }

        // In a separate or simple-field state after a merge field, the text is treated as the
        // field's displayed result and appended to Text rather than Code.
        if ((fieldCharType == FieldCharType.Seperate || fieldCharType == FieldCharType.SimpleField) && lastItem is MergeField)
        {
            Field current = CurrentField;
            current.Text = current.Text + text;
            if (characterFormat != null)
            {
                CurrentField.ApplyCharacterFormat(characterFormat);
            }
            return;
        }

        // Text is appended to the code only when the open field is the last item (or a form
        // field), no separator has been seen, and the format matches or the field is empty, a
        // merge field or a TOC field.
        if (CurrentField != null && ((index >= 0 && index == items.Count - 1) || IsFormField())
            && fieldCharType != FieldCharType.Seperate
            && ((characterFormat != null && CurrentField.CharacterFormat.IsSameAs(characterFormat))
                || string.IsNullOrEmpty(CurrentField.Code)
                || CurrentField.Type == FieldType.FieldMergeField
                || CurrentField.Type == FieldType.FieldTOC))
        {
            Field current = CurrentField;
            current.Code = current.Code + text;
            // An unknown field is popped, removed and recreated from the code gathered so far, so
            // the longer code can resolve to a known type. It is then added back at the end.
            if (CurrentField.Type == FieldType.FieldUnknown)
            {
                Field replaced = FieldStack.Pop();
                items.Remove(replaced);
                replaced = CreateField(replaced.Code);
                if (characterFormat != null)
                {
                    replaced.ApplyCharacterFormat(characterFormat);
                }
                replaced.IsLocked = isFieldEnd;
                isFieldEnd = false;
                items.Add(replaced);
                if (CurrentField != replaced)
                {
                    FieldStack.Push(replaced);
                }
                return;
            }
            if (IsFormField())
            {
                items.Add(CurrentField);
            }
            return;
        }

        // Here the code was not appended in place. An unknown field is rebuilt from its old code
        // plus this text, but it keeps the old Code and format and goes back at its original
        // position. The method does not return, so the text then goes on to the merge-field check
        // or becomes a text range.
        if (CurrentField != null && fieldCharType != FieldCharType.Seperate)
        {
            Field previous = CurrentField;
            string code = previous.Code + text;
            if (CurrentField.Type == FieldType.FieldUnknown)
            {
                Field replaced = FieldStack.Pop();
                int position = replaced.Index;
                ParagraphItemCollection ownerItems = replaced.OwnerParagraph.Items;
                ownerItems.Remove(replaced);
                replaced = CreateField(code);
                replaced.Code = previous.Code;
                replaced.ApplyCharacterFormat(previous.CharacterFormat);
                replaced.IsLocked = isFieldEnd;
                isFieldEnd = false;
                ownerItems.Insert(position, replaced);
                if (CurrentField != replaced)
                {
                    FieldStack.Push(replaced);
                }
            }
        }

        // For a merge field, the text joins its code and the item just after the field is removed,
        // if there is one.
        if (CurrentField.Type == FieldType.FieldMergeField)
        {
            CurrentField.Code += text;
            int position = CurrentField.Index;
            if (items.Count > position + 1)
            {
                items.RemoveAt(position + 1);
            }
            return;
        }

        // In every other case the text is added as an ordinary run that carries the current
        // character format.
        TextRange textRange = new TextRange(document);
        if (characterFormat != null)
        {
            textRange.ApplyCharacterFormat(characterFormat);
        }
        textRange.Text = text;
        AddItem(textRange, items);
    }

    /// <summary>
    /// Follows NextSibling past any run of bookmark starts and ends. It returns the first other
    /// object, or null when the chain ends or the input is null.
    /// </summary>
    private IDocumentObject SkipBookmarks(IDocumentObject item)
    {
        while (item is BookmarkStart || item is BookmarkEnd)
        {
            item = item.NextSibling;
        }
        return item;
    }

    /// <summary>
    /// Reads a type attribute and a lock attribute. The lock value sets isFieldEnd only for one
    /// specific type, and a missing type ends the method.
    /// </summary>
    private void ReadFieldInstruction(XmlReader reader, ParagraphItemCollection items)
    {
        int key = 7;
        string charType = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
        string lockValue = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
        if (charType == BookmarkStart.b("", key) && lockValue != null)
        {
            isFieldEnd = IsTableAttribute(lockValue);
        }
        if (charType == null)
        {
            return;
        }
        // The node is buffered so it can be scanned first. If it contains a matching element, it
        // is read again as paragraph content instead of being handled as a field character.
        Stream content = CaptureNodeToStream(reader);
        if (HasDocumentElement(content))
        {
            XmlReader contentReader = XmlReaderFactory.Create(content);
            ReadParagraphContent2(contentReader, items);
            return;
        }
        // Dispatches to field completion, field start or TOC handling. A type that matches none of
        // the three names has no further effect.
        if (charType == BookmarkStart.b("", key))
        {
            ProcessFields(items);
        }
        else if (charType == BookmarkStart.b("", key))
        {
            BeginField();
        }
        else if (charType == BookmarkStart.b("", key))
        {
            ProcessTocField(items);
        }
    }

    /// <summary>
    /// Scans every node in the stream and returns true at the first local name that matches. It
    /// returns false if the stream ends without one.
    /// </summary>
    private bool HasDocumentElement(Stream stream)
    {
        int key = 13;
        XmlReader reader = XmlReaderFactory.Create(stream);
        while (reader.Read())
        {
            if (reader.LocalName == BookmarkStart.b("", key))
            {
                return true;
            }
        }
        return false;
    }
}
