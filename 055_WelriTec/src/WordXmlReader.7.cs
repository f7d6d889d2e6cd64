/*
 * Walks parts of a word-processing XML stream with an XmlReader and turns them into builder
 * settings, paragraph items and fields. The element readers share one loop shape: return on an
 * empty element, step inside, then consume nodes until the reader is back on an element with the
 * starting local name, acting on each child by its name. The field methods share instance state
 * (the field stack, fieldCharState, isFieldOpen, isSkipping, characterFormat and codeBuilder), so
 * ReadFieldElement and ReadField must see field markup in document order. ReadField either extends
 * the current field or its text, or creates and pushes a new field.
 */
#region using

using System;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
#endregion

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Each attribute is looked up by local name and the namespace URI that attributeDefaults holds
    /// under the same key; a missing or empty value leaves the builder untouched, and unrecognised
    /// children are passed over by the Read at the bottom of the loop.
    /// </summary>
    private void ReadColumnLayout(XmlReader reader, DocumentBuilder builder)
    {
        // An empty element has no end tag, so the loop below would never meet the closing name;
        // returning here keeps it from reading into following siblings.
        if (reader.IsEmptyElement)
            return;
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        // Stops on the closing tag, whose local name equals the start tag's; each pass advances
        // one node.
        while (reader.LocalName != elementName)
        {
            string localName = reader.LocalName;
            if (localName != null)
            {
                if (localName == ColumnCollection.b("", 6))
                {
                    string align = reader.GetAttribute(ColumnCollection.b("", 6), attributeDefaults[ColumnCollection.b("", 6)]);
                    if (!string.IsNullOrEmpty(align))
                        builder.ᜁ(ParseRubyAlign(align));
                }
                else if (localName == ColumnCollection.b("", 6))
                {
                    string size = reader.GetAttribute(ColumnCollection.b("", 6), attributeDefaults[ColumnCollection.b("", 6)]);
                    // Values are parsed with the invariant culture so a decimal point reads the
                    // same on any machine, then halved: "24" becomes 12f and "7" becomes 3.5f. A
                    // non-numeric value makes float.Parse throw.
                    if (!string.IsNullOrEmpty(size))
                        builder.ᜀ(float.Parse(size, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                }
                else if (localName == ColumnCollection.b("", 6))
                {
                    string raise = reader.GetAttribute(ColumnCollection.b("", 6), attributeDefaults[ColumnCollection.b("", 6)]);
                    if (!string.IsNullOrEmpty(raise))
                        builder.ᜂ(float.Parse(raise, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                }
                else if (localName == ColumnCollection.b("", 6))
                {
                    string baseSize = reader.GetAttribute(ColumnCollection.b("", 6), attributeDefaults[ColumnCollection.b("", 6)]);
                    if (!string.IsNullOrEmpty(baseSize))
                        builder.ᜁ(float.Parse(baseSize, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                }
                else if (localName == ColumnCollection.b("", 6))
                {
                    builder.ᜀ(ReadFlagElement(reader));
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Maps a one-letter code to a RubyAlign; any other string falls through to Center.
    /// </summary>
    private WelriTec.Documents.RubyAlign ParseRubyAlign(string value)
    {
        switch (value)
        {
            case "d":
                return RubyAlign.DistributeLetter;
            case "j":
                return RubyAlign.DistributeSpace;
            case "l":
                return RubyAlign.Left;
            case "h":
                return RubyAlign.Right;
            case "r":
                return RubyAlign.RightVertical;
        }
        return RubyAlign.Center;
    }

    /// <summary>
    /// Hands each matching child to ReadParagraphContent with the flags true, false. ReadRubyText
    /// differs only in the child name it checks and the reversed flags, and both add into the same
    /// items collection.
    /// </summary>
    private void ReadRubyBase(XmlReader reader, DocumentBuilder builder, ParagraphItemCollection items)
    {
        if (reader.IsEmptyElement)
            return;
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.LocalName == ColumnCollection.b("", 11))
            {
                this.ReadParagraphContent(reader, items, true, false, builder);
            }
            reader.Read();
        }
    }

    private void ReadRubyText(XmlReader reader, DocumentBuilder builder, ParagraphItemCollection items)
    {
        if (reader.IsEmptyElement)
            return;
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.LocalName == ColumnCollection.b("", 13))
            {
                this.ReadParagraphContent(reader, items, false, true, builder);
            }
            reader.Read();
        }
    }

    private void ReadField(XmlReader reader, ParagraphItemCollection items)
    {
        // ReadString collects the element's text as field code; empty or absent code adds nothing.
        string code = reader.ReadString();
        if (string.IsNullOrEmpty(code))
            return;

        Field field = this.CreateFieldFromCode(code);
        // Takes the continuation path when no field is marked open but one is current; otherwise
        // the code starts a new field further down.
        if (!this.isFieldOpen && this.CurrentField() != null && (!this.IsFormField() || field != this.CurrentField()))
        {
            ParagraphBase lastItem = items.LastItem as ParagraphBase;
            int index = -1;
            // When the current field has no next sibling, its index is recorded so the check below
            // can tell whether it is still the final item.
            if (this.CurrentField() != null && this.CurrentField().NextSibling == null)
            {
                lastItem = this.CurrentField();
                index = items.IndexOf(this.CurrentField());
            }

            // While a merge field is in the separate or simple state, more code is appended to its
            // Text rather than its Code, and formatting is reapplied.
            if ((this.fieldCharState == WelriTec.Documents.FieldCharType.Seperate
                || this.fieldCharState == WelriTec.Documents.FieldCharType.SimpleField)
                && lastItem is MergeField)
            {
                Field mergeField = this.CurrentField();
                mergeField.Text = mergeField.Text + code;
                if (this.characterFormat != null)
                    this.CurrentField().ApplyCharacterFormat(this.characterFormat);
                return;
            }

            // Code joins the current field's Code when that field is still the last item or is a
            // form field, but not in the separate state. With five items, a current field at index
            // 4 qualifies; one at index 2 qualifies only as a form field.
            if (this.CurrentField() != null
                && ((index >= 0 && index == items.Count - 1) || this.IsFormField())
                && this.fieldCharState != WelriTec.Documents.FieldCharType.Seperate)
            {
                Field currentField = this.CurrentField();
                currentField.Code = currentField.Code + code;
                // A field of unknown type may resolve once more code arrives, so it is popped,
                // removed, rebuilt from its longer Code and added again; it is pushed back only if
                // it is not already current.
                if (this.CurrentField().Type == WelriTec.FieldType.FieldUnknown)
                {
                    Field replacement = this.FieldStack().Pop();
                    items.Remove(replacement);
                    replacement = this.CreateFieldFromCode(replacement.Code);
                    if (this.characterFormat != null)
                        replacement.ApplyCharacterFormat(this.characterFormat);
                    // isSkipping acts once: it sets IsLocked on the next field made and is cleared
                    // straight after.
                    replacement.IsLocked = this.isSkipping;
                    this.isSkipping = false;
                    items.Add(replacement);
                    if (this.CurrentField() != replacement)
                        this.FieldStack().Push(replacement);
                }
                else if (this.IsFormField())
                {
                    items.Add(this.CurrentField());
                }
                return;
            }

            // When neither case applies, the code becomes a plain TextRange with the current
            // character format.
            TextRange textRange = new TextRange(this.document);
            if (this.characterFormat != null)
                textRange.ApplyCharacterFormat(this.characterFormat);
            textRange.Text = code;
            this.AddItem(textRange, items);
            return;
        }

        // A merge field is added and pushed without its Code being set to the text read here.
        if (field.Type == WelriTec.FieldType.FieldMergeField)
        {
            this.codeBuilder.Remove(0, this.codeBuilder.Length);
            if (this.characterFormat != null)
                field.ApplyCharacterFormat(this.characterFormat);
            field.IsLocked = this.isSkipping;
            this.isSkipping = false;
            this.AddItem(field, items);
            this.FieldStack().Push(field);
            return;
        }

        field.Code = code;
        // Consecutive form fields of the same type with different code are merged by appending to
        // the earlier one instead of adding a new item.
        if (items.LastItem is FormField)
        {
            FormField formField = items.LastItem as FormField;
            if (formField.Type == field.Type && formField.Code != field.Code)
            {
                formField.Code = formField.Code + field.Code;
                return;
            }
        }

        // codeBuilder is emptied before each new field so earlier code does not carry over into
        // it.
        this.codeBuilder.Remove(0, this.codeBuilder.Length);
        if (this.characterFormat != null)
            field.ApplyCharacterFormat(this.characterFormat);
        field.IsLocked = this.isSkipping;
        this.isSkipping = false;
        this.AddItem(field, items);
        this.ApplyRevisionMarks(field);
        // Form fields are added but not pushed, so this path never makes them the current field.
        if (!(field is FormField))
            this.FieldStack().Push(field);
    }

    private void ReadFieldElement(XmlReader reader, ParagraphItemCollection items)
    {
        // Both attributes use the namespace URI from attributeDefaults; when the first has a given
        // value and the second is present, isSkipping is set for the next field ReadField creates.
        string charType = reader.GetAttribute(ColumnCollection.b("", 17), this.attributeDefaults[ColumnCollection.b("", 17)]);
        string attribute = reader.GetAttribute(ColumnCollection.b("", 17), this.attributeDefaults[ColumnCollection.b("", 17)]);
        if (charType == ColumnCollection.b("", 17) && attribute != null)
        {
            this.isSkipping = this.IsKnownAttribute(attribute);
        }
        if (charType == null)
            return;

        // The node is copied to a stream so FindNamedElement can scan it and, on a match, it can
        // be read as paragraph content through a new reader.
        Stream stream = this.CopyNodeToStream(reader);
        if (this.FindNamedElement(stream))
        {
            XmlReader fieldReader = XmlReaderFactory.ᜀ(stream);
            this.ReadParagraphContent(fieldReader, items);
            return;
        }

        // Otherwise the char type selects one of three handlers; any other value does nothing.
        if (charType == ColumnCollection.b("", 17))
        {
            this.MarkFieldBegin();
        }
        else if (charType == ColumnCollection.b("", 17))
        {
            this.ReplaceTocField(items);
        }
        else if (charType == ColumnCollection.b("", 17))
        {
            this.ProcessFieldRuns(items);
        }
    }

    /// <summary>
    /// Reads the stream forward, returning true at the first node with a given local name and false
    /// if the end is reached without one.
    /// </summary>
    private bool FindNamedElement(Stream stream)
    {
        XmlReader reader = XmlReaderFactory.ᜀ(stream);
        while (reader.Read())
        {
            if (reader.LocalName == ColumnCollection.b("", 3))
                return true;
        }
        return false;
    }
}
