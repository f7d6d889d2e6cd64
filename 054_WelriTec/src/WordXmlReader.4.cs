/*
 * Finishes, rebuilds and creates field objects while Word XML is read into paragraph item
 * collections. When a field closes, RebuildFields appends an end mark, adding a separator and
 * empty result for page-number fields first. It then replaces an unknown field with one built by
 * CreateField from its code text, or splits an include-picture field's code into merge fields and
 * text runs. MarkFieldBegin and RebuildFields share the hasPendingField and fieldCharType flags,
 * and characterFormat is cleared once it has been applied. ReadFieldsFromXml loads each matching
 * form-field element from a copied stream, pushes it on the field stack and adds it to a
 * paragraph.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Closes the field being read. The target is the current field if there is one, otherwise the
    /// last item in the collection.
    /// </summary>
    private void RebuildFields(ParagraphItemCollection paraItems)
    {
        int stringKey = 1;
        // The pending flag is cleared here, and fieldCharType ends as Unknown once the method
        // finishes.
        hasPendingField = false;
        fieldCharType = FieldCharType.End;

        ParagraphBase pb = paraItems.LastItem as ParagraphBase;
        if (CurrentField() != null)
            pb = CurrentField();

        // A merge field target gets no end mark here, but the field stack is still popped below.
        if (!(pb is MergeField))
        {
            // A PAGE or NUMPAGES field that is still the last item has nothing after it. A
            // separator and an empty run in the field's character format are added so it gets a
            // begin, separator, result and end layout.
            if (CurrentField() != null && paraItems.Count > 0
                && (object)CurrentField() == (object)paraItems.LastItem
                && (CurrentField().Type == FieldType.FieldNumPages || CurrentField().Type == FieldType.FieldPage))
            {
                FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
                AppendItem(separator, paraItems);
                if (pb is Field)
                    ((Field)pb).Separator = separator;

                TextRange emptyText = new TextRange(document);
                emptyText.Text = string.Empty;
                emptyText.ApplyCharacterFormat(CurrentField().CharacterFormat);
                AppendItem(emptyText, paraItems);
            }

            FieldMark endFldMark = new FieldMark(document, FieldMarkType.FieldEnd);
            AppendItem(endFldMark, paraItems);

            if (pb is Field)
            {
                Field field = (Field)pb;
                field.End = endFldMark;

                // An unknown field is rebuilt as a typed field from the code text that ᜃ gathers
                // from the owning paragraph, keeping its character format and lock state.
                if (field.Type == FieldType.FieldUnknown)
                {
                    Paragraph paragraph = pb.OwnerParagraph;
                    if (paragraph != null)
                    {
                        string fldCode = field.ᜃ(paragraph);
                        Field newField = CreateField(fldCode);
                        newField.CharacterFormat.ᜂ(field.CharacterFormat);
                        newField.IsLocked = field.IsLocked;
                        // The old field's index is taken before any items are removed, so the new
                        // field can be inserted at that same position below.
                        int fieldIndex = paragraph.Items.IndexOf(field);

                        // Every item after the field up to and including the end mark is removed,
                        // except bookmark starts and ends. Text runs after the separator become
                        // the merge field's display text. For example, field, code run, separator,
                        // run "Name", end gives resultText "Name", and the other four items are
                        // removed.
                        if (newField is MergeField)
                        {
                            newField.ParseFieldCode(fldCode);
                            int endIndex = paragraph.Items.IndexOf(endFldMark);
                            string resultText = string.Empty;
                            bool inResult = false;
                            List<DocumentObject> splitFldObjs = new List<DocumentObject>();

                            for (int index = fieldIndex + 1; index <= endIndex; index++)
                            {
                                DocumentObject currentDocObj = paragraph.Items[index];
                                if (currentDocObj.DocumentObjectType != DocumentObjectType.BookmarkEnd
                                    && currentDocObj.DocumentObjectType != DocumentObjectType.BookmarkStart)
                                    splitFldObjs.Add(currentDocObj);

                                if (currentDocObj is FieldMark)
                                    inResult = (currentDocObj as FieldMark).Type == FieldMarkType.FieldSeparator;

                                if (currentDocObj is TextRange && inResult)
                                    resultText += (currentDocObj as TextRange).Text;
                            }

                            foreach (DocumentObject item in splitFldObjs)
                            {
                                // Nested Field items go through ᜀ, and all other items through
                                // Remove.
                                if (item is Field)
                                    paragraph.Items.ᜀ((IDocumentObject)item);
                                else
                                    paragraph.Items.Remove(item);
                            }

                            if (!string.IsNullOrEmpty(resultText))
                                (newField as MergeField).Text = resultText;

                            splitFldObjs.Clear();
                        }
                        else
                        {
                            // Non-merge replacements take over the old code and the existing end
                            // and separator marks, so those marks stay in the paragraph and belong
                            // to the new field.
                            newField.Code = field.Code;
                            newField.End = field.End;
                            if (field.Separator != null)
                                newField.Separator = field.Separator;
                        }

                        paragraph.Items.ᜀ(fieldIndex);
                        paragraph.Items.Insert(fieldIndex, newField);
                    }
                }
                else if (field.Type == FieldType.FieldIncludePicture)
                {
                    // The document's ass flag is cleared only while ᜦ builds the URL, then
                    // restored to its prior value.
                    bool isLinkProperty = document.ass;
                    document.ass = false;
                    string url = field.ᜦ();
                    document.ass = isLinkProperty;

                    Regex reBook = new Regex(BookmarkStart.b("", stringKey));
                    string path = string.Empty;
                    int startPos = paraItems.IndexOf(field) + 1;

                    foreach (Match me in reBook.Matches(url))
                    {
                        // The text before the first match becomes the field's own code at the end
                        // of each pass.
                        if (string.IsNullOrEmpty(path))
                            path = url.Substring(0, me.Index);

                        // The match becomes a merge field whose code drops the outer braces, is
                        // cut at the first backslash and is trimmed. For example "{ Img \\x }"
                        // gives "Img". It is inserted right after the field and the insertion
                        // point advances.
                        if (me.Value.Contains(BookmarkStart.b("", stringKey)))
                        {
                            MergeField mergeField = new MergeField(document);
                            mergeField.Type = FieldType.FieldMergeField;
                            mergeField.Code = me.Value.TrimStart(new char[] { '{' }).TrimEnd(new char[] { '}' }).Split(new char[] { '\\' })[0].Trim();
                            mergeField.ParseFieldCode(mergeField.Code);
                            paraItems.Insert(startPos, mergeField);
                            startPos++;
                        }

                        // The text after the match becomes a run unless it still holds the pattern
                        // text.
                        TextRange tr = new TextRange(document);
                        tr.Text = url.Substring(me.Index + me.Length);
                        if (!tr.Text.Contains(BookmarkStart.b("", stringKey)))
                        {
                            paraItems.Insert(startPos, tr);
                            startPos++;
                        }

                        field.Code = path;

                        // Text runs just past the insertion point are removed and other items
                        // stepped over, stopping at a field separator.
                        for (int i = startPos + 1; i < paraItems.Count; i++)
                        {
                            if (paraItems[startPos + 1] is TextRange)
                            {
                                paraItems.Remove(paraItems[startPos + 1]);
                            }
                            else if (paraItems[startPos + 1] is FieldMark
                                && (paraItems[startPos + 1] as FieldMark).Type == FieldMarkType.FieldSeparator)
                            {
                                break;
                            }
                            else
                            {
                                startPos++;
                            }
                        }
                    }
                }
            }

            // The pending character format is cleared so it is not applied to later items.
            characterFormat = null;
        }

        if (fieldStack != null && fieldStack.Count > 0)
        {
            // The top field on the stack is reparsed from duc(), and DATE and TIME fields are also
            // passed to ᜰ.
            Field field = fieldStack.Pop();
            field.ParseFieldCode(field.duc());
            if (field.Type == FieldType.FieldDate || field.Type == FieldType.FieldTime)
                field.ᜰ();
        }

        fieldCharType = FieldCharType.Unknown;
    }

    /// <summary>
    /// Marks that a field has begun. RebuildFields later resets both values.
    /// </summary>
    private void MarkFieldBegin()
    {
        hasPendingField = true;
        fieldCharType = FieldCharType.Begin;
    }

    /// <summary>
    /// Builds a field object from its code text, taking the type from spr᷶.ᜀ of the trimmed text.
    /// Form-field types reuse the current field when there is one; otherwise the class is chosen
    /// from the upper-cased name.
    /// </summary>
    private Field CreateField(string fldType)
    {
        int stringKey = 11;
        Field result = null;
        string mergeFldName = fldType.Trim();
        FieldType mergeFldType = spr᷶.ᜀ(mergeFldName);

        switch (mergeFldType)
        {
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
                if (CurrentField() != null)
                {
                    result = CurrentField();
                }
                else
                {
                    string upperName = mergeFldName.ToUpper();
                    if (upperName == BookmarkStart.b("", stringKey) || upperName == BookmarkStart.b("", stringKey))
                        result = new TextFormField(document);
                    else if (upperName == BookmarkStart.b("", stringKey) || upperName == BookmarkStart.b("", stringKey))
                        result = new DropDownFormField(document);
                    else if (upperName == BookmarkStart.b("", stringKey) || upperName == BookmarkStart.b("", stringKey))
                        result = new CheckBoxFormField(document);
                }
                break;
            case FieldType.FieldMergeField:
                result = new MergeField(document);
                break;
            case FieldType.FieldIf:
                result = new IfField(document);
                break;
            default:
                result = new Field(document);
                break;
        }

        // The untrimmed text is appended to Code. Form fields keep their own Type, and all others
        // take the parsed one.
        result.Code += fldType;
        if (!(result is FormField))
            result.Type = mergeFldType;

        return result;
    }

    /// <summary>
    /// When the item before pBase is a field mark, an end mark is appended and linked to the item
    /// three places before the old end of the collection. For example, with five items, index 2 is
    /// linked.
    /// </summary>
    private void EnsureFieldEnd(ParagraphBase pBase, ParagraphItemCollection paraItems)
    {
        int itemCount = paraItems.Count;
        if (pBase.PreviousSibling is FieldMark)
        {
            FieldMark endMark = new FieldMark(document, FieldMarkType.FieldEnd);
            AddItem(endMark, paraItems);
            (paraItems[itemCount - 3] as Field).End = endMark;
        }
    }

    /// <summary>
    /// Reads child elements until the reader returns to an element with the wrapper's local name.
    /// An empty wrapper returns at once.
    /// </summary>
    private void ReadFieldsFromXml(XmlReader xmlReader, ParagraphItemCollection paraItems)
    {
        int stringKey = 14;
        if (xmlReader.IsEmptyElement)
            return;

        xmlReader.MoveToContent();
        string waItems = xmlReader.LocalName;
        xmlReader.Read();
        SkipToElement(xmlReader);

        while (xmlReader.LocalName != waItems)
        {
            if (xmlReader.NodeType == XmlNodeType.Element
                && xmlReader.LocalName == BookmarkStart.b("", stringKey)
                && !xmlReader.IsEmptyElement)
            {
                // The matching element is copied to a stream that is read twice: once by
                // LoadFormField and, after rewinding to position 0, by a new reader for
                // ReadFormField.
                Stream memStream = CopyNodeToStream(xmlReader);
                FormField specialField = LoadFormField(memStream);
                FieldStack().Push(specialField);
                memStream.Position = 0;
                XmlReader reader = XmlReaderFactory.ᜀ(memStream);
                ReadFormField(reader, specialField);

                // Any pending character format is applied to the form field and then cleared.
                if (characterFormat != null)
                    specialField.ApplyCharacterFormat(characterFormat);
                characterFormat = null;

                // The field is always pushed on the stack, but it is added to the items only when
                // they belong to a Paragraph.
                if (paraItems.OwnerBase is Paragraph)
                    AddItem(specialField, paraItems);
            }

            // Whitespace nodes are skipped so the loop's checks land on elements.
            if (xmlReader.NodeType == XmlNodeType.Whitespace)
                SkipToElement(xmlReader);
        }
    }
}
