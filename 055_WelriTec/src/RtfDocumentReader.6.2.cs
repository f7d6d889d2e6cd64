/*
 * Helpers for an RTF reader that move text and picture data gathered during parsing into document
 * content, and write document properties from the parsed keys. Each method acts on shared reader
 * state set elsewhere: currentKey and currentSource hold the current key and its raw text, and
 * accumulatedText and accumulatedText2 hold pending text. Items go into one of two containers,
 * ParseState or FormatState. Each container keeps a list of items and a parallel list of formats,
 * and both lists have to grow together. Which container is used depends on the top of
 * PendingTextStack or on the isFlagged and isEscaped flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Collections;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Types;
using WelriTec.Formatting;
using WelriTec.Documents;
using System.ComponentModel;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Flushes pending text into the container chosen by the string on top of PendingTextStack. The
    /// stack is only peeked, never popped, so the caller keeps ownership of its nesting. An empty
    /// stack, a null top or an empty buffer leaves everything as it was.
    /// </summary>
    private void ProcessNameStack()
    {
        if (PendingTextStack.Count <= 0)
        {
            return;
        }
        string text = PendingTextStack.Peek();
        if (text == null)
        {
            return;
        }
        if (text == BookmarkStart.b("", 2))
        {
            if (string.IsNullOrEmpty(accumulatedText))
            {
                return;
            }
            List<object> items = ParseState.GetItems();
            // When the container holds exactly one string, the new text is joined onto it and its
            // format is replaced by the current one. For example, "ab" plus "cd" becomes the
            // single item "abcd", keeping the items and formats lists at length one.
            if (items.Count == 1 && items[0] is string)
            {
                items[0] = string.Concat(items[0], accumulatedText);
                ParseState.GetFormats()[0] = currentFormat;
            }
            else
            {
                items.Add(accumulatedText);
                ParseState.GetFormats().Add(currentFormat);
            }
            // The buffer is cleared so that a later flush cannot add the same text twice.
            accumulatedText = string.Empty;
        }
        else if (text == BookmarkStart.b("", 2))
        {
            if (string.IsNullOrEmpty(accumulatedText2))
            {
                return;
            }
            List<object> items = FormatState.GetItems();
            if (items.Count == 1 && items[0] is string)
            {
                items[0] = string.Concat(items[0], accumulatedText2);
                // This container stores Clone2() of the current format, while the other branch
                // stores currentFormat itself.
                FormatState.GetFormats()[0] = currentFormat.Clone2();
            }
            else
            {
                items.Add(accumulatedText2);
                FormatState.GetFormats().Add(currentFormat.Clone2());
            }
            accumulatedText2 = string.Empty;
        }
    }

    /// <summary>
    /// Handles picture source text in one of two ways. If isFieldOpen2 is false, the picture is
    /// appended directly through AppendPicture2, unless forceVisible is set. Otherwise it is loaded
    /// and queued into ParseState or FormatState, or decoded into pendingPicture.
    /// </summary>
    private void ProcessPictureField()
    {
        if (!isFieldOpen2)
        {
            if (forceVisible)
            {
                return;
            }
            // When currentKey matches this marker, the picture is taken only if altKey matches as
            // well; any other key always takes it.
            if (currentKey == BookmarkStart.b("", 12))
            {
                if (altKey == BookmarkStart.b("", 12))
                {
                    AppendPicture2(currentSource);
                }
                return;
            }
            AppendPicture2(currentSource);
            return;
        }

        if (isFlagged)
        {
            // This empty picture remains the result when the key matches but altKey does not,
            // because LoadPicture is never called in that case.
            DocPicture docPicture = new DocPicture(document);
            if (currentKey == BookmarkStart.b("", 12))
            {
                if (altKey == BookmarkStart.b("", 12))
                {
                    docPicture = LoadPicture(currentSource);
                }
            }
            else
            {
                docPicture = LoadPicture(currentSource);
            }
            // A picture is added only if both its height and width are positive. Otherwise nothing
            // is added, so the items and formats lists stay the same length.
            if (docPicture.Height > 0f && docPicture.Width > 0f)
            {
                ParseState.GetItems().Add(docPicture);
                ParseState.GetFormats().Add(currentFormat);
            }
        }
        else if (isEscaped)
        {
            DocPicture docPicture2 = new DocPicture(document);
            if (currentKey == BookmarkStart.b("", 12))
            {
                if (altKey == BookmarkStart.b("", 12))
                {
                    docPicture2 = LoadPicture(currentSource);
                }
            }
            else
            {
                docPicture2 = LoadPicture(currentSource);
            }
            if (docPicture2.Width > 0f && docPicture2.Height > 0f)
            {
                FormatState.GetItems().Add(docPicture2);
                FormatState.GetFormats().Add(currentFormat.Clone2());
            }
        }
        else if (altKey == BookmarkStart.b("", 12))
        {
            // The source is treated as hex text, decoded into bytes, loaded into a new pending
            // picture and then given the current layout. The bytes also stay in imageData.
            imageData = HexToBytes(currentSource);
            pendingPicture = new DocPicture(document);
            pendingPicture.LoadImage(imageData);
            ApplyPictureFormat(pendingPicture, imageLayout);
        }
    }

    /// <summary>
    /// Writes a custom document property over two calls. A key matching the name marker stores the
    /// property name and returns. A later value key converts the text according to
    /// customPropertyType and saves the property under that stored name.
    /// </summary>
    private void WriteCustomProperty()
    {
        string text = currentKey;
        if (text == null)
        {
            return;
        }
        if (text == BookmarkStart.b("", 6))
        {
            customPropertyName = currentSource;
            return;
        }
        if (text != BookmarkStart.b("", 6))
        {
            return;
        }

        switch (customPropertyType)
        {
            case PropertyType.Int16:
            case PropertyType.Int32:
            case PropertyType.Int:
                // All three integer kinds are stored as Int32. A non-numeric source makes Convert
                // throw, which leaves the stored name in place.
                customPropertyValue = Convert.ToInt32(currentSource);
                break;
            case PropertyType.Double:
                customPropertyValue = Convert.ToDouble(currentSource);
                break;
            case PropertyType.Bool:
                // The source is read as an integer first, so "0" gives false and any other number,
                // such as "1", gives true.
                customPropertyValue = Convert.ToBoolean(Convert.ToInt32(currentSource));
                break;
            case PropertyType.DateTime:
                customPropertyValue = Convert.ToDateTime(currentSource);
                break;
            default:
                customPropertyValue = currentSource;
                break;
        }

        if (customPropertyName != null && customPropertyValue != null)
        {
            // An existing property is replaced by a new one whose type is inferred from the value.
            // The type is then set back to the declared customPropertyType, so both branches end
            // up with the same type.
            if (document.CustomDocumentProperties.Contains(customPropertyName))
            {
                DocumentProperty property = new DocumentProperty(customPropertyName, customPropertyValue, DocumentProperty.GetPropertyType(customPropertyValue));
                document.CustomDocumentProperties.SetItem(customPropertyName, property);
                document.CustomDocumentProperties[customPropertyName].PropertyType = customPropertyType;
            }
            else
            {
                document.CustomDocumentProperties.Add(customPropertyName, customPropertyValue);
                document.CustomDocumentProperties[customPropertyName].PropertyType = customPropertyType;
            }
        }

        // The name and value are both reset, so every value needs its own preceding name key.
        customPropertyName = null;
        customPropertyValue = null;
    }

    /// <summary>
    /// Copies currentSource into one of eight built-in properties (title, author, company and so
    /// on), chosen by currentKey. The lookup goes through a key-to-index dictionary, and keys that
    /// are not found are ignored.
    /// </summary>
    private void ApplyBuiltinProperties()
    {
        string text = currentKey;
        if (text == null)
        {
            return;
        }
        // The key table is built on the first call and kept in StyleTables, so every later call
        // reuses it.
        if (StyleTables.BuiltinPropertyKeys == null)
        {
            Dictionary<string, int> keys = new Dictionary<string, int>(8);
            keys.Add(BookmarkStart.b("", 9), 0);
            keys.Add(BookmarkStart.b("", 9), 1);
            keys.Add(BookmarkStart.b("", 9), 2);
            keys.Add(BookmarkStart.b("", 9), 3);
            keys.Add(BookmarkStart.b("", 9), 4);
            keys.Add(BookmarkStart.b("", 9), 5);
            keys.Add(BookmarkStart.b("", 9), 6);
            keys.Add(BookmarkStart.b("", 9), 7);
            StyleTables.BuiltinPropertyKeys = keys;
        }
        int num;
        if (!StyleTables.BuiltinPropertyKeys.TryGetValue(text, out num))
        {
            return;
        }

        switch (num)
        {
            case 0:
                document.BuiltinDocumentProperties.Title = currentSource;
                break;
            case 1:
                document.BuiltinDocumentProperties.Category = currentSource;
                break;
            case 2:
                document.BuiltinDocumentProperties.Comments = currentSource;
                break;
            case 3:
                document.BuiltinDocumentProperties.Author = currentSource;
                break;
            case 4:
                document.BuiltinDocumentProperties.Manager = currentSource;
                break;
            case 5:
                document.BuiltinDocumentProperties.Company = currentSource;
                break;
            case 6:
                document.BuiltinDocumentProperties.Keywords = currentSource;
                break;
            case 7:
                document.BuiltinDocumentProperties.Subject = currentSource;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the part of the name before the first occurrence of the marker, or the whole name if
    /// the marker is absent, converted to upper case with the invariant culture. The invariant
    /// culture keeps the result the same whatever the current locale is.
    /// </summary>
    private string ToUpperBaseName(string name)
    {
        string text;
        if (name.Contains(BookmarkStart.b("", 18)))
        {
            int num = name.IndexOf(BookmarkStart.b("", 18));
            text = name.Substring(0, num);
        }
        else
        {
            text = name;
        }
        return text.ToUpper(CultureInfo.InvariantCulture);
    }
}
