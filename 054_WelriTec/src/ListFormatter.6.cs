/*
 * Handles text collected for the groups being parsed and applies it to fields, pictures and
 * document properties, selecting the action by the current key, marker and group state.
 * ApplyTextProperty passes text to the form field context, and CloseGroup merges text buffered for
 * the innermost HYPERLINK or PAGEREF group into parallel lists of entries and formats.
 * InsertPicture either stores a picture in those same lists, buffers it, or inserts it directly.
 * ApplyCustomProperty and ApplyBuiltinProperty write document properties. All of them read shared
 * fields such as currentKey, currentText and activeBlock, so those must already hold the current
 * group's values when they are called.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using PropertyType = Spire.CompoundFile.Doc.PropertyType;
using DocumentProperty = WelriTec.DocumentProperty;

internal partial class ListFormatter : IDisposable
{
    /// <summary>
    /// Passes the text to the field context according to the current key
    /// </summary>
    /// <param name="text"></param>
    private void ApplyTextProperty(string text)
    {
        // The trimmed value is stored back in currentText, while the value passed on below is the
        // text parameter as given.
        currentText = currentText.TrimStart();
        string key = currentKey;
        // A null key means no property is pending, so the text is dropped.
        if (key == null)
        {
            return;
        }
        // At most one branch runs, and a key matching none of the constants is ignored.
        if (key == BookmarkStart.b("宱攺乨搰攪喬椧漪氬䠮港⽭攭橬.氠搮⼦攭橬.", 4))
        {
            fieldContext.SetName(text);
        }
        else if (key == BookmarkStart.b("宱攺乨搰攪喬椧漪氬襮港⽭敭橬渮港⽭攭橬.氠搮⼦攭橬.", 4))
        {
            fieldContext.SetDefaultText(text);
        }
        else if (key == BookmarkStart.b("宱攺乨搰攪喬椧漪氬樮爯⽭攭橬.氠搮⼦攭橬.", 4))
        {
            fieldContext.SetFormat(text);
        }
        else if (key == BookmarkStart.b("宱攺乨搰攪喬椧漪氬䠮港⽭攭橬.", 4))
        {
            fieldContext.SetHelpText(text);
        }
        else if (key == BookmarkStart.b("宱攺乨搰攪喬椧漪氬樮爯⽭.", 4))
        {
            fieldContext.SetStatusText(text);
        }
        else if (key == BookmarkStart.b("漱攺乨搰攪喬椧漪氬刮漯休⽭.", 4))
        {
            fieldContext.SetEntryMacro(text);
        }
        else if (key == BookmarkStart.b("漱攺乨搰攪喬椧漪氬刮漯休⽭攭橬.氠搮⼦攭橬.", 4))
        {
            fieldContext.SetExitMacro(text);
        }
        else if (key == BookmarkStart.b("宱攺乨搰攪喬椧漪氬帮爯⽭攭橬.⁬愯洀݋‮", 4))
        {
            // Items.Add appends, so each call with this key adds one more item, duplicates
            // included.
            fieldContext.Items.Add(text);
        }
    }

    /// <summary>
    /// Closes the current group and stores its collected text
    /// </summary>
    private void CloseGroup()
    {
        // Peek leaves the group name on bookmarkNames2, and an empty stack or a null name makes
        // this a no-op.
        if (bookmarkNames2.Count <= 0)
        {
            return;
        }
        string name = bookmarkNames2.Peek();
        if (name == null)
        {
            return;
        }
        // Entries and formats are parallel lists kept at the same length. If entries is exactly
        // ["Click"] and pendingText is " here", the single entry becomes "Click here" and its
        // format is replaced by activeBlock. Otherwise a new entry/format pair is appended.
        if (name == "HYPERLINK")
        {
            if (!string.IsNullOrEmpty(pendingText))
            {
                if (fieldValues.GetEntries().Count == 1 && fieldValues.GetEntries()[0] is string)
                {
                    List<object> values = fieldValues.GetEntries();
                    values[0] = string.Concat(values[0], pendingText);
                    fieldValues.GetFormats()[0] = activeBlock;
                }
                else
                {
                    fieldValues.GetEntries().Add(pendingText);
                    fieldValues.GetFormats().Add(activeBlock);
                }
                pendingText = string.Empty;
            }
            // The pop runs even when no text was pending, so it restores the activeBlock saved for
            // this group in every HYPERLINK close.
            activeBlock = contextBackupStack.Pop();
        }
        else if (name == "PAGEREF")
        {
            // An empty buffer returns early, before the single-string merge below is considered.
            if (string.IsNullOrEmpty(accumulatedText))
            {
                return;
            }
            if (fieldState.GetEntries().Count == 1 && fieldState.GetEntries()[0] is string)
            {
                List<object> values = fieldState.GetEntries();
                values[0] = string.Concat(values[0], accumulatedText);
                // The value from activeBlock.wiz() is stored here instead of activeBlock itself,
                // unlike the HYPERLINK branch.
                fieldState.GetFormats()[0] = activeBlock.wiz();
            }
            else
            {
                fieldState.GetEntries().Add(accumulatedText);
                fieldState.GetFormats().Add(activeBlock.wiz());
            }
            accumulatedText = string.Empty;
        }
    }

    /// <summary>
    /// Inserts or buffers the picture of the current group
    /// </summary>
    private void InsertPicture()
    {
        // Inside inTable2, the picture goes to fieldValues when inBookmark is set, to fieldState
        // when inHyperlink is set, and is buffered otherwise. Outside it, the picture is inserted
        // directly unless IsSuppressed is set.
        if (inTable2)
        {
            if (inBookmark)
            {
                // The blank DocPicture remains only when CreatePicture is skipped.
                DocPicture picture = new DocPicture(document);
                if (currentKey == BookmarkStart.b("", 4))
                {
                    if (CurrentMarker == BookmarkStart.b("", 4))
                    {
                        picture = CreatePicture(currentText);
                    }
                }
                else
                {
                    picture = CreatePicture(currentText);
                }
                // Zero width or height makes the size check fail, so a blank or empty picture
                // never enters the lists.
                if (picture.Height > 0f && picture.Width > 0f)
                {
                    fieldValues.GetEntries().Add(picture);
                    fieldValues.GetFormats().Add(activeBlock);
                }
            }
            else if (inHyperlink)
            {
                DocPicture picture = new DocPicture(document);
                if (currentKey == BookmarkStart.b("", 4))
                {
                    if (CurrentMarker == BookmarkStart.b("", 4))
                    {
                        picture = CreatePicture(currentText);
                    }
                }
                else
                {
                    picture = CreatePicture(currentText);
                }
                if (picture.Width > 0f && picture.Height > 0f)
                {
                    fieldState.GetEntries().Add(picture);
                    fieldState.GetFormats().Add(activeBlock.wiz());
                }
            }
            else if (CurrentMarker == BookmarkStart.b("", 4))
            {
                // The hex text is decoded into imageBytes and kept in pendingPicture with
                // listState options. It is not added to any list here.
                imageBytes = HexToBytes(currentText);
                pendingPicture = new DocPicture(document);
                pendingPicture.LoadImage(imageBytes);
                ApplyPictureOptions(pendingPicture, listState);
            }
        }
        else if (!IsSuppressed)
        {
            if (currentKey == BookmarkStart.b("", 4))
            {
                if (CurrentMarker == BookmarkStart.b("", 4))
                {
                    // This calls the string overload, which receives the raw currentText.
                    InsertPicture(currentText);
                }
            }
            else
            {
                InsertPicture(currentText);
            }
        }
    }

    /// <summary>
    /// Extracts property name and value of a custom document property
    /// </summary>
    private void ApplyCustomProperty()
    {
        // The name must arrive before the value: if customPropertyName is still null when the
        // value comes, the value is converted and then discarded.
        string key = currentKey;
        if (key == null)
        {
            return;
        }
        if (key == BookmarkStart.b("", 9))
        {
            customPropertyName = currentText;
            return;
        }
        switch (key)
        {
            case "DOCPROP":
                // The conversion follows customPropertyType. Int16 text is also parsed by ToInt32,
                // and Double and DateTime parsing use the current culture. For Bool, "1" becomes
                // true and "0" becomes false, while text such as "true" throws a FormatException
                // from Convert.ToInt32.
                switch (customPropertyType)
                {
                    case PropertyType.Int16:
                    case PropertyType.Int32:
                    case PropertyType.Int:
                        customPropertyValue = Convert.ToInt32(currentText);
                        break;
                    case PropertyType.Double:
                        customPropertyValue = Convert.ToDouble(currentText);
                        break;
                    case PropertyType.Bool:
                        customPropertyValue = Convert.ToBoolean(Convert.ToInt32(currentText));
                        break;
                    case PropertyType.DateTime:
                        customPropertyValue = Convert.ToDateTime(currentText);
                        break;
                    default:
                        customPropertyValue = currentText;
                        break;
                }
                if (customPropertyName != null && customPropertyValue != null)
                {
                    // For an existing name, a new DocumentProperty is built from the name, the
                    // value and DocumentProperty.aqw of the value. Otherwise the value is added.
                    // Both paths then set PropertyType from customPropertyType.
                    if (document.CustomDocumentProperties.Contains(customPropertyName))
                    {
                        DocumentProperty property = new DocumentProperty(customPropertyName, customPropertyValue, DocumentProperty.aqw(customPropertyValue));
                        document.CustomDocumentProperties.Contains(customPropertyName, property);
                        document.CustomDocumentProperties[customPropertyName].PropertyType = customPropertyType;
                    }
                    else
                    {
                        document.CustomDocumentProperties.Add(customPropertyName, customPropertyValue);
                        document.CustomDocumentProperties[customPropertyName].PropertyType = customPropertyType;
                    }
                }
                // Both fields are cleared so the next name/value pair starts fresh, even when
                // nothing was stored.
                customPropertyName = null;
                customPropertyValue = null;
                break;
        }
    }

    /// <summary>
    /// Defines names for built-in properties
    /// </summary>
    private void ApplyBuiltinProperty()
    {
        // The match is exact and case-sensitive. An unknown key leaves the properties unchanged,
        // and each assignment overwrites the earlier value.
        switch (currentKey)
        {
            case "TITLE":
                document.BuiltinDocumentProperties.Title = currentText;
                break;
            case "CATEGORY":
                document.BuiltinDocumentProperties.Category = currentText;
                break;
            case "COMMENTS":
                document.BuiltinDocumentProperties.Comments = currentText;
                break;
            case "AUTHOR":
                document.BuiltinDocumentProperties.Author = currentText;
                break;
            case "MANAGER":
                document.BuiltinDocumentProperties.Manager = currentText;
                break;
            case "COMPANY":
                document.BuiltinDocumentProperties.Company = currentText;
                break;
            case "KEYWORDS":
                document.BuiltinDocumentProperties.Keywords = currentText;
                break;
            case "SUBJECT":
                document.BuiltinDocumentProperties.Subject = currentText;
                break;
        }
    }

    /// <summary>
    /// Returns the upper-cased text before the separator
    /// </summary>
    /// <param name="text"></param>
    private string GetUpperPrefix(string text)
    {
        string prefix;
        // Only the text before the first occurrence of the separator is kept. When the separator
        // is absent, the whole text is upper-cased.
        if (text.Contains(BookmarkStart.b("", 1)))
        {
            int index = text.IndexOf(BookmarkStart.b("", 1));
            prefix = text.Substring(0, index);
        }
        else
        {
            prefix = text;
        }
        // Invariant culture keeps the upper-casing the same under every current culture.
        return prefix.ToUpper(CultureInfo.InvariantCulture);
    }
}
