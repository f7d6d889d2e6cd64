/*
 * Takes values and text collected while parsing and stores them in the reader's list format, the
 * font and color tables, pictures, and the document's custom and built-in properties. Each method
 * dispatches on `currentName`, `controlWord` or the top of `valueStack`. They read shared reader
 * state (`currentText`, `currentContext`, the `inHyperlink`/`inList`/`inPicture` flags) and write
 * results back into the same fields or into `document`. Two key tables live in `LookupTables`;
 * each is built on the first call that needs it and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Spire.CompoundFile.Doc;
using PropertyType = Spire.CompoundFile.Doc.PropertyType;
using DocumentProperty = WelriTec.DocumentProperty;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Maps `currentName` through a fixed key table to one list-format setter and passes the
    /// `value` argument, not `currentText`, to it. Unknown or null names are ignored. Keys 0–6 each
    /// go to a single setter. Key 7 appends to `Items`, so repeated occurrences build a list of
    /// entries.
    /// </summary>
    private void ApplyCharacterProperty(string value)
    {
        // Leading whitespace is dropped from the shared text even when the name is later unmatched
        // and the method returns early.
        this.currentText = this.currentText.TrimStart();
        string key = this.currentName;
        if (key == null)
        {
            return;
        }
        if (LookupTables.CharacterPropertyKeys == null)
        {
            Dictionary<string, int> keys = new Dictionary<string, int>(8);
            keys.Add(BookmarkStart.DecodeString("", 16), 0);
            keys.Add(BookmarkStart.DecodeString("", 16), 1);
            keys.Add(BookmarkStart.DecodeString("", 16), 2);
            keys.Add(BookmarkStart.DecodeString("", 16), 3);
            keys.Add(BookmarkStart.DecodeString("", 16), 4);
            keys.Add(BookmarkStart.DecodeString("", 16), 5);
            keys.Add(BookmarkStart.DecodeString("", 16), 6);
            keys.Add(BookmarkStart.DecodeString("", 16), 7);
            LookupTables.CharacterPropertyKeys = keys;
        }
        int num;
        // The lookup uses the dictionary's default ordinal, case-sensitive comparer, so a name
        // differing only in case does not match.
        if (!LookupTables.CharacterPropertyKeys.TryGetValue(key, out num))
        {
            return;
        }
        switch (num)
        {
            case 0:
                this.listFormat.SetName(value);
                return;

            case 1:
                this.listFormat.SetDefaultText(value);
                return;

            case 2:
                this.listFormat.SetFormat(value);
                return;

            case 3:
                this.listFormat.SetHelpText(value);
                return;

            case 4:
                this.listFormat.SetStatusText(value);
                return;

            case 5:
                this.listFormat.SetEntryMacro(value);
                return;

            case 6:
                this.listFormat.SetExitMacro(value);
                return;

            case 7:
                this.listFormat.Items.Add(value);
                return;
        }
    }

    /// <summary>
    /// Flushes pending text for the element on top of `valueStack` without popping it. If one
    /// single string entry already exists in the target table, the new text is appended to it;
    /// otherwise a new entry is added. For example, entries `["ab"]` plus pending `"cd"` become
    /// `["abcd"]`, with format 0 replaced by the current context.
    /// </summary>
    private void CloseElement()
    {
        if (this.valueStack.Count <= 0)
        {
            return;
        }
        string key = this.valueStack.Peek();
        if (key == null)
        {
            return;
        }
        if (key == BookmarkStart.DecodeString("", 19))
        {
            if (!string.IsNullOrEmpty(this.pendingFieldCode))
            {
                // Entries and formats are parallel lists, so every change to one is mirrored at
                // the same index in the other.
                if ((this.fontTable.GetEntries().Count == 1) && (this.fontTable.GetEntries()[0] is string))
                {
                    List<object> entries = this.fontTable.GetEntries();
                    entries[0] = string.Concat(entries[0], this.pendingFieldCode);
                    this.fontTable.GetFormats()[0] = this.currentContext;
                }
                else
                {
                    this.fontTable.GetEntries().Add(this.pendingFieldCode);
                    this.fontTable.GetFormats().Add(this.currentContext);
                }
                this.pendingFieldCode = string.Empty;
            }
            // Restores the enclosing character context; this needs a matching earlier push on
            // `contextStack2`, or `Pop` throws on an empty stack.
            this.currentContext = this.contextStack2.Pop();
        }
        else if (key == BookmarkStart.DecodeString("", 19))
        {
            if (string.IsNullOrEmpty(this.pendingHeaderText))
            {
                return;
            }
            if ((this.colorTable.GetEntries().Count == 1) && (this.colorTable.GetEntries()[0] is string))
            {
                List<object> entries = this.colorTable.GetEntries();
                entries[0] = string.Concat(entries[0], this.pendingHeaderText);
                // This branch stores the result of `Clone()`, while the font-table branch above
                // stores `currentContext` itself.
                this.colorTable.GetFormats()[0] = this.currentContext.Clone();
            }
            else
            {
                this.colorTable.GetEntries().Add(this.pendingHeaderText);
                this.colorTable.GetFormats().Add(this.currentContext.Clone());
            }
            this.pendingHeaderText = string.Empty;
        }
    }

    /// <summary>
    /// Routes picture data by parsing state. Inside a hyperlink, it goes to the font table when
    /// `inList` is set, to the color table when `inPicture` is set, or otherwise into
    /// `currentPicture`. Outside a hyperlink, it is inserted directly unless `flagSet` is set.
    /// </summary>
    private void ProcessPicture()
    {
        if (this.inHyperlink)
        {
            if (this.inList)
            {
                // Starts from an empty picture, which is kept only if the name/control-word check
                // below replaces it with a created one that has a positive size.
                DocPicture picture = new DocPicture(this.document);
                if (this.currentName == BookmarkStart.DecodeString("", 5))
                {
                    if (this.controlWord == BookmarkStart.DecodeString("", 5))
                    {
                        picture = this.CreatePicture(this.currentText);
                    }
                }
                else
                {
                    picture = this.CreatePicture(this.currentText);
                }
                // Pictures with zero width or height are skipped, so a failed or skipped creation
                // adds nothing to the table.
                if ((picture.Height > 0f) && (picture.Width > 0f))
                {
                    this.fontTable.GetEntries().Add(picture);
                    this.fontTable.GetFormats().Add(this.currentContext);
                }
            }
            else if (this.inPicture)
            {
                DocPicture picture = new DocPicture(this.document);
                if (this.currentName == BookmarkStart.DecodeString("", 5))
                {
                    if (this.controlWord == BookmarkStart.DecodeString("", 5))
                    {
                        picture = this.CreatePicture(this.currentText);
                    }
                }
                else
                {
                    picture = this.CreatePicture(this.currentText);
                }
                if ((picture.Width > 0f) && (picture.Height > 0f))
                {
                    this.colorTable.GetEntries().Add(picture);
                    this.colorTable.GetFormats().Add(this.currentContext.Clone());
                }
            }
            else if (this.controlWord == BookmarkStart.DecodeString("", 5))
            {
                // Decodes hex text to bytes and keeps both the bytes and the loaded picture in
                // fields for later steps, after applying the current layout.
                this.imageBytes = this.DecodeHexToBytes(this.currentText);
                this.currentPicture = new DocPicture(this.document);
                this.currentPicture.LoadImage(this.imageBytes);
                this.ApplyLayout(this.currentPicture, this.layout);
            }
        }
        else if (!this.flagSet)
        {
            if (this.currentName == BookmarkStart.DecodeString("", 5))
            {
                if (this.controlWord == BookmarkStart.DecodeString("", 5))
                {
                    this.InsertPicture(this.currentText);
                }
            }
            else
            {
                this.InsertPicture(this.currentText);
            }
        }
    }

    /// <summary>
    /// Handles custom property records in two steps: `NAME` stores the pending name, and
    /// `STATICVAL` converts the text according to `customPropertyType` and commits it. Because both
    /// pending fields are cleared after every `STATICVAL`, a value that arrives before its name is
    /// discarded.
    /// </summary>
    private void ApplyCustomProperty()
    {
        string key = this.currentName;
        if (key == null)
        {
            return;
        }
        if (key == "NAME")
        {
            this.customPropertyName = this.currentText;
            return;
        }
        if (key != "STATICVAL")
        {
            return;
        }
        PropertyType type = this.customPropertyType;
        if ((type == PropertyType.Int16) || (type == PropertyType.Int32) || (type == PropertyType.Int))
        {
            // `Convert.ToInt32` throws `FormatException` on non-numeric text. Null text yields 0.
            this.customPropertyValue = Convert.ToInt32(this.currentText);
        }
        else if (type == PropertyType.Double)
        {
            this.customPropertyValue = Convert.ToDouble(this.currentText);
        }
        else if (type == PropertyType.Bool)
        {
            // Booleans arrive as integers, so `"1"` becomes true, `"0"` becomes false, and any
            // non-zero number becomes true.
            this.customPropertyValue = Convert.ToBoolean(Convert.ToInt32(this.currentText));
        }
        else if (type == PropertyType.DateTime)
        {
            this.customPropertyValue = Convert.ToDateTime(this.currentText);
        }
        else
        {
            this.customPropertyValue = this.currentText;
        }
        if ((this.customPropertyName != null) && (this.customPropertyValue != null))
        {
            if (this.document.CustomDocumentProperties.Contains(this.customPropertyName))
            {
                // An existing property of the same name is replaced by a new one whose type is
                // inferred from the converted value.
                DocumentProperty prop = new DocumentProperty(this.customPropertyName, this.customPropertyValue, DocumentProperty.GetCorrespondTypeByValue(this.customPropertyValue));
                this.document.CustomDocumentProperties.SetProperty(this.customPropertyName, prop);
            }
            else
            {
                this.document.CustomDocumentProperties.Add(this.customPropertyName, this.customPropertyValue);
            }
            // Overrides the inferred type with the declared one, so an `Int16` declaration is kept
            // even though the value is stored as an `int`.
            this.document.CustomDocumentProperties[this.customPropertyName].PropertyType = this.customPropertyType;
        }
        this.customPropertyName = null;
        this.customPropertyValue = null;
    }

    /// <summary>
    /// Copies `currentText` into the built-in property whose exact, case-sensitive name matches
    /// `currentName`. Unknown or null names change nothing. A second occurrence of the same name
    /// overwrites the first.
    /// </summary>
    private void ApplyBuiltinProperty()
    {
        string key = this.currentName;
        if (key != null)
        {
            if (LookupTables.BuiltinPropertyKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(8);
                keys.Add("Title", 0);
                keys.Add("Subject", 1);
                keys.Add("Author", 2);
                keys.Add("Manager", 3);
                keys.Add("Comments", 4);
                keys.Add("Company", 5);
                keys.Add("Keywords", 6);
                keys.Add("Category", 7);
                LookupTables.BuiltinPropertyKeys = keys;
            }
            int num;
            if (!LookupTables.BuiltinPropertyKeys.TryGetValue(key, out num))
            {
                return;
            }
            switch (num)
            {
                case 0:
                    this.document.BuiltinDocumentProperties.Title = this.currentText;
                    return;

                case 1:
                    this.document.BuiltinDocumentProperties.Subject = this.currentText;
                    return;

                case 2:
                    this.document.BuiltinDocumentProperties.Author = this.currentText;
                    return;

                case 3:
                    this.document.BuiltinDocumentProperties.Manager = this.currentText;
                    return;

                case 4:
                    this.document.BuiltinDocumentProperties.Comments = this.currentText;
                    return;

                case 5:
                    this.document.BuiltinDocumentProperties.Company = this.currentText;
                    return;

                case 6:
                    this.document.BuiltinDocumentProperties.Keywords = this.currentText;
                    return;

                case 7:
                    this.document.BuiltinDocumentProperties.Category = this.currentText;
                    return;
            }
        }
    }

    /// <summary>
    /// Returns the text before the first space, upper-cased with invariant culture. For example,
    /// `"ab cd"` becomes `"AB"`, and a leading space gives an empty string. A null argument throws.
    /// </summary>
    private string NormalizeKey(string A_0)
    {
        if (A_0.Contains(" "))
        {
            int index = A_0.IndexOf(" ");
            string keyWord = A_0.Substring(0, index);
            return keyWord.ToUpper(CultureInfo.InvariantCulture);
        }
        return A_0.ToUpper(CultureInfo.InvariantCulture);
    }
}
