/*
 * Turns field-character and field-code XML elements into field objects while a paragraph's items
 * are read. ProcessFieldChar either adds a run of code text to the open field on top of
 * FieldStack() or starts a new field. ReadBookmarkElement passes a field-character element to
 * BeginField, FinishTocField or EndField. FinishTocField switches currentFieldCharType to
 * Seperate, so that later text goes to the field result rather than its code, and it can replace a
 * TOC field with a TableOfContent. State on the reader carries information between these calls, so
 * they must run in document order: the field stack, characterFormat, pendingText2, isCollecting
 * and SkipPendingFlag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class CharacterFormatReader : IDisposable
{
    /// <summary>
    /// Maps a name to a FieldKind2 through a shared lookup table. A null or unknown name gives
    /// None, and the sixth entry (index 5) also falls to the default, None.
    /// </summary>
    private FieldKind2 ResolveFieldKind(string value)
    {
        if (value == null)
        {
            return FieldKind2.None;
        }

        // The table is built once, on first use, and kept in LookupTables, so later calls only do
        // a dictionary lookup.
        if (LookupTables.FieldKindNames == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(6);
            table.Add(BookmarkStart.b("", 6), 0);
            table.Add(BookmarkStart.b("", 6), 1);
            table.Add(BookmarkStart.b("", 6), 2);
            table.Add(BookmarkStart.b("", 6), 3);
            table.Add(BookmarkStart.b("", 6), 4);
            table.Add(BookmarkStart.b("", 6), 5);
            LookupTables.FieldKindNames = table;
        }

        int index;
        if (!LookupTables.FieldKindNames.TryGetValue(value, out index))
        {
            return FieldKind2.None;
        }

        // Indices 0 to 4 map in order to Kind1 to Kind5; for example, index 2 gives Kind3.
        switch (index)
        {
            case 0:
                return FieldKind2.Kind1;
            case 1:
                return FieldKind2.Kind2;
            case 2:
                return FieldKind2.Kind3;
            case 3:
                return FieldKind2.Kind4;
            case 4:
                return FieldKind2.Kind5;
            default:
                return FieldKind2.None;
        }
    }

    /// <summary>
    /// Walks the children of the current element until the reader reaches a node with the same
    /// local name, and passes each child with the matched name to ReadContent with the first flag
    /// set. An empty element has no end node, so the method returns at once.
    /// </summary>
    private void ReadParagraphElement(XmlReader reader, BlockProperties properties, ParagraphItemCollection items)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        // Moving past the start node first keeps the loop from stopping on the element's own
        // opening tag.
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.LocalName == BookmarkStart.b("", 7))
            {
                ReadContent(reader, items, true, false, properties);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Works the same way as ReadParagraphElement, but matches a different child name and calls
    /// ReadContent with the second flag set instead of the first.
    /// </summary>
    private void ReadBookmarkContent(XmlReader reader, BlockProperties properties, ParagraphItemCollection items)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.LocalName == BookmarkStart.b("", 2))
            {
                ReadContent(reader, items, false, true, properties);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Handles the text of a field-code element. The text extends the open field when one is on the
    /// stack and the text is not a repeat of the current form field. Otherwise it starts a new
    /// field.
    /// </summary>
    private void ProcessFieldChar(XmlReader reader, ParagraphItemCollection items)
    {
        string text = reader.ReadString();
        // Empty text adds nothing and leaves all state unchanged.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // Built up front so it can be compared with the current field, and used only when no open
        // field takes the text.
        Field field = CreateField(text);
        if (!SkipPendingFlag && CurrentField() != null && (!IsFormField() || field != CurrentField()))
        {
            ParagraphBase lastItem = items.LastItem as ParagraphBase;
            // Bookmarks after the open field are ignored. When nothing but bookmarks follows it,
            // the field itself counts as the last item and index records where the items end.
            IDocumentObject next = SkipBookmarks(CurrentField().NextSibling);
            int index = -1;
            if (next == null)
            {
                lastItem = CurrentField();
                // Example: with three items and the field at index 2 with no sibling, index is 2,
                // which equals Count - 1, so later code text may join this field.
                if (CurrentField().NextSibling == null)
                {
                    index = items.IndexOf(CurrentField());
                }
                else
                {
                    index = items.IndexOf(items.LastItem);
                }
            }

            // In the result part of a merge field the text becomes field text, not code.
            if ((currentFieldCharType == FieldCharType.Seperate || currentFieldCharType == FieldCharType.SimpleField)
                && lastItem is MergeField)
            {
                CurrentField().Text += text;
                if (characterFormat != null)
                {
                    CurrentField().ApplyCharacterFormat(characterFormat);
                }
                return;
            }

            // Code text joins the open field only when all of these hold: the field is the last
            // item or a form field, code is still being read, and the run's format matches or the
            // field is a merge, TOC or still code-less field.
            if (CurrentField() != null
                && ((index >= 0 && index == items.Count - 1) || IsFormField())
                && currentFieldCharType != FieldCharType.Seperate
                && ((characterFormat != null && CurrentField().CharacterFormat.IsSameAs(characterFormat))
                    || string.IsNullOrEmpty(CurrentField().Code)
                    || CurrentField().Type == FieldType.FieldMergeField
                    || CurrentField().Type == FieldType.FieldTOC))
            {
                CurrentField().Code += text;
                // A field whose type was not recognized from its first runs is recreated from the
                // code gathered so far, so its type can be recognized once more of the code is
                // known.
                if (CurrentField().Type == FieldType.FieldUnknown)
                {
                    Field replaced = FieldStack().Pop();
                    items.Remove(replaced);
                    replaced = CreateField(replaced.Code);
                    if (characterFormat != null)
                    {
                        replaced.ApplyCharacterFormat(characterFormat);
                    }
                    // isCollecting is a one-shot flag: the next field created takes it as
                    // IsLocked, and the flag is then cleared.
                    replaced.IsLocked = isCollecting;
                    isCollecting = false;
                    items.Add(replaced);
                    if (CurrentField() != replaced)
                    {
                        FieldStack().Push(replaced);
                    }
                }
                else if (IsFormField())
                {
                    items.Add(CurrentField());
                }
                return;
            }

            // The same recreation for an unknown field that is not the last item. The new field is
            // built from the full code text plus this run, keeps the old Code and format, and goes
            // back at the old position in its own paragraph.
            if (CurrentField() != null && currentFieldCharType != FieldCharType.Seperate)
            {
                Field previous = CurrentField();
                string code = previous.GetFieldCodeText() + text;
                if (CurrentField().Type == FieldType.FieldUnknown)
                {
                    Field rebuilt = FieldStack().Pop();
                    int position = rebuilt.GetIndexInOwner();
                    ParagraphItemCollection ownerItems = rebuilt.OwnerParagraph.Items;
                    ownerItems.Remove(rebuilt);
                    rebuilt = CreateField(code);
                    rebuilt.Code = previous.Code;
                    rebuilt.CharacterFormat = previous.CharacterFormat;
                    rebuilt.IsLocked = isCollecting;
                    isCollecting = false;
                    ownerItems.Insert(position, rebuilt);
                    if (CurrentField() != rebuilt)
                    {
                        FieldStack().Push(rebuilt);
                    }
                }
            }

            // For a merge field the run is added to the code, and the item right after the field,
            // if there is one, is removed.
            if (CurrentField().Type == FieldType.FieldMergeField)
            {
                CurrentField().Code += text;
                int fieldIndex = CurrentField().GetIndexInOwner();
                if (items.Count > fieldIndex + 1)
                {
                    items.RemoveAt(fieldIndex + 1);
                }
                return;
            }

            // Any other text for the open field is kept as a formatted text range.
            TextRange range = new TextRange(document);
            if (characterFormat != null)
            {
                range.ApplyCharacterFormat(characterFormat);
            }
            range.Text = text;
            AddParagraphItems(range, items);
            return;
        }

        // No open field takes the text, so a new field starts, and earlier pending text is
        // discarded.
        if (field.Type == FieldType.FieldMergeField)
        {
            pendingText2.Remove(0, pendingText2.Length);
            if (characterFormat != null)
            {
                field.ApplyCharacterFormat(characterFormat);
            }
            field.IsLocked = isCollecting;
            isCollecting = false;
            AddParagraphItems(field, items);
            FieldStack().Push(field);
            return;
        }

        field.Code = text;
        // When the last item is a form field of the same type with different code, the text is
        // appended to that field instead of adding a second one.
        if (items.LastItem is FormField)
        {
            FormField lastFormField = items.LastItem as FormField;
            if (lastFormField.Type == field.Type && lastFormField.Code != field.Code)
            {
                lastFormField.Code = lastFormField.Code + field.Code;
                return;
            }
        }

        pendingText2.Remove(0, pendingText2.Length);
        if (characterFormat != null)
        {
            field.ApplyCharacterFormat(characterFormat);
        }
        field.IsLocked = isCollecting;
        isCollecting = false;
        AddParagraphItems(field, items);
        AddToRange(field);
        // Form fields are not pushed, so they never become the open field for later runs.
        if (!(field is FormField))
        {
            FieldStack().Push(field);
        }
    }

    /// <summary>
    /// Returns the first item from item onward that is not a bookmark start or end, or null if only
    /// bookmarks remain.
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
    /// The lock value is used only when the type attribute matches one particular name; it then
    /// sets isCollecting for the next field.
    /// </summary>
    private void ReadBookmarkElement(XmlReader reader, ParagraphItemCollection items)
    {
        string fieldCharType = reader.GetAttribute(BookmarkStart.b("", 9), namespaceUris[BookmarkStart.b("", 9)]);
        string lockValue = reader.GetAttribute(BookmarkStart.b("", 9), namespaceUris[BookmarkStart.b("", 9)]);
        if (fieldCharType == BookmarkStart.b("", 9) && lockValue != null)
        {
            isCollecting = IsTableOptionName(lockValue);
        }

        // An element without a type attribute is ignored.
        if (fieldCharType == null)
        {
            return;
        }

        Stream content = ReadNodeToStream(reader);
        // If the element contains the looked-for child, it is read again as field data through
        // ReadFieldCharData instead of being treated as a field mark.
        if (ContainsTocElement(content))
        {
            XmlReader contentReader = XmlReaderFactory.Create(content);
            ReadFieldCharData(contentReader, items);
            return;
        }

        // The first matching name wins: it either ends the field, finishes the code part through
        // FinishTocField or begins a field.
        if (fieldCharType == BookmarkStart.b("", 9))
        {
            EndField();
        }
        else if (fieldCharType == BookmarkStart.b("", 9))
        {
            FinishTocField(items);
        }
        else if (fieldCharType == BookmarkStart.b("", 9))
        {
            BeginField(items);
        }
    }

    /// <summary>
    /// Returns true as soon as a node with the looked-for local name appears, or reads to the end
    /// of the stream and returns false.
    /// </summary>
    private bool ContainsTocElement(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.Create(stream);
        while (reader.Read())
        {
            if (reader.LocalName == BookmarkStart.b("", 17))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks the end of the current field's code, and setting the state to Seperate sends later
    /// runs to the field result.
    /// </summary>
    private void FinishTocField(ParagraphItemCollection items)
    {
        SkipPendingFlag = false;
        currentFieldCharType = FieldCharType.Seperate;
        ParagraphBase item = items.LastItem as ParagraphBase;
        if (CurrentField() != null)
        {
            item = CurrentField();
        }

        // Merge fields are handled by the branch below, while other fields and text ranges get a
        // separator mark.
        if ((item is Field || item is TextRange) && !(item is MergeField))
        {
            bool isToc = item is Field && (item as Field).Type == FieldType.FieldTOC;
            bool isTextRange = item is TextRange;
            string pendingText = pendingText2.ToString();
            if (isToc)
            {
                // A TOC field that is not yet in any collection is left alone and gets no
                // separator.
                if (item.Owner == null)
                {
                    return;
                }

                // The TOC field is replaced by a TableOfContent, which also becomes the document's
                // TOC. The owning paragraph is flagged as a TOC paragraph, whether the items
                // belong to a paragraph or to an item inside one.
                Field tocSource = item as Field;
                tocSource.ParseFieldCode(tocSource.GetFieldCodeText());
                TableOfContent toc = new TableOfContent(document, CurrentField().FormattingString);
                document.TOC = toc;
                toc.FormattingString = CurrentField().FormattingString;
                items.Remove(item);
                AddParagraphItems(toc, items);
                if (items.OwnerBase is Paragraph)
                {
                    (items.OwnerBase as Paragraph).IsTOCPara = true;
                }
                else
                {
                    (items.OwnerBase as ParagraphBase).OwnerParagraph.IsTOCPara = true;
                }
                // From here the separator is linked to the TOC's own field rather than to the
                // removed one.
                item = toc.TOCField;
            }
            else if (!isTextRange)
            {
                Field field = item as Field;
                // Pending text is appended to the formatting string only when that string already
                // contains it.
                if (field != null && field.FormattingString.Contains(pendingText))
                {
                    field.m_formattingString = field.m_formattingString + pendingText2.ToString();
                }
            }

            FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
            AppendParagraphItem(separator, items);
            // Only fields keep a link to their separator; for a text range the mark is just
            // appended.
            if (item is Field)
            {
                (item as Field).Separator = separator;
            }
            return;
        }

        // For a merge field, the code is parsed again with the pending text added, the earlier
        // field name is kept if there was one, and the pending text is then cleared.
        if (item is MergeField && pendingText2.Length > 0)
        {
            MergeField mergeField = item as MergeField;
            string fieldName = mergeField.FieldName;
            mergeField.ParseFieldCode(mergeField.Value + pendingText2.ToString());
            if (!string.IsNullOrEmpty(fieldName))
            {
                mergeField.FieldName = fieldName;
            }
            pendingText2.Remove(0, pendingText2.Length);
        }
    }
}
