/*
 * Collects field results and picture data met while parsing RTF, either into pending run buffers
 * or straight into the document, and stores custom and built-in document properties. Text and
 * pictures go into paired lists that hold content and character styles side by side, and each add
 * touches both lists so their indexes stay aligned. Which buffer receives data depends on the top
 * of bookmarkNames for text and on the isFootnote and isHeaderPart flags for pictures. Custom
 * properties need the name keyword to arrive before the value keyword, because the value step
 * commits the pair and then clears both.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Globalization;

internal partial class RtfDocumentReader
: IDisposable
{
    #region SimpleFields
    /// <summary>
    /// Moves pending text into the content and style lists chosen by the top entry of
    /// bookmarkNames, leaving everything unchanged when the stack is empty, its top is null or the
    /// selected text is empty.
    /// </summary>
    private void FlushFieldResult()
    {
        if (bookmarkNames.Count > 0)
        {
            string keyWork = bookmarkNames.Peek();
            if (keyWork == null)
                return;

            if (keyWork == ColumnCollection.b(null, 14))
            {
                if (string.IsNullOrEmpty(paragraphText))
                    return;

                // When the list holds exactly one string, the new text is joined onto it and its
                // style is replaced, so "Ab" followed by "cd" leaves a single entry "Abcd" with
                // the latest style; any other contents get a new entry plus a matching style.
                if (listInfo.ᜂ().Count == 1 && listInfo.ᜂ()[0] is string)
                {
                    List<object> items = listInfo.ᜂ();
                    items[0] = string.Concat(items[0], paragraphText);
                    // Stores characterStyle itself, whereas the other branch stores the result of
                    // Clone2.
                    listInfo.ᜄ()[0] = characterStyle;
                }
                else
                {
                    listInfo.ᜂ().Add(paragraphText);
                    listInfo.ᜄ().Add(characterStyle);
                }
                // Clearing the text stops the next flush from appending the same characters again.
                paragraphText = string.Empty;
            }
            else if (keyWork == ColumnCollection.b(null, 14))
            {
                if (string.IsNullOrEmpty(bodyText))
                    return;

                if (blockBuffer.ᜀ().Count == 1 && blockBuffer.ᜀ()[0] is string)
                {
                    List<object> items = blockBuffer.ᜀ();
                    items[0] = string.Concat(items[0], bodyText);
                    blockBuffer.ᜁ()[0] = characterStyle.Clone2();
                }
                else
                {
                    blockBuffer.ᜀ().Add(bodyText);
                    blockBuffer.ᜁ().Add(characterStyle.Clone2());
                }
                bodyText = string.Empty;
            }
        }
    }

    /// <summary>
    /// Turns currentKeyword into a picture; the flags are tested in a fixed order, so isFootnote
    /// takes precedence over isHeaderPart, and outside an open document a picture is inserted only
    /// when isInfoBlock is false.
    /// </summary>
    private void ProcessFieldCode()
    {
        if (isDocumentOpen)
        {
            if (isFootnote)
            {
                DocPicture pic = new DocPicture(document);
                // When the style name matches the key, a picture is created only if currentTag
                // matches as well; for any other style name it is always created from
                // currentKeyword.
                if (CurrentStyleName == ColumnCollection.b(null, 12))
                {
                    if (currentTag == ColumnCollection.b(null, 12))
                        pic = CreatePicture(currentKeyword);
                }
                else
                {
                    pic = CreatePicture(currentKeyword);
                }

                // Pictures whose width or height is not positive are not buffered, so their style
                // is not added either.
                if (pic.Height > 0f && pic.Width > 0f)
                {
                    listInfo.ᜂ().Add(pic);
                    listInfo.ᜄ().Add(characterStyle);
                }
            }
            else if (isHeaderPart)
            {
                DocPicture pic = new DocPicture(document);
                if (CurrentStyleName == ColumnCollection.b(null, 12))
                {
                    if (currentTag == ColumnCollection.b(null, 12))
                        pic = CreatePicture(currentKeyword);
                }
                else
                {
                    pic = CreatePicture(currentKeyword);
                }

                if (pic.Width > 0f && pic.Height > 0f)
                {
                    blockBuffer.ᜀ().Add(pic);
                    blockBuffer.ᜁ().Add(characterStyle.Clone2());
                }
            }
            else if (currentTag == ColumnCollection.b(null, 12))
            {
                // The decoded bytes and the loaded picture are kept in the imageBytes and picture2
                // fields rather than added to a buffer, and currentPicture's properties are
                // applied only after the image is loaded.
                imageBytes = HexToBytes(currentKeyword);
                picture2 = new DocPicture(document);
                picture2.LoadImage(imageBytes);
                ApplyPictureProperties(picture2, currentPicture);
            }
        }
        else if (!isInfoBlock)
        {
            if (CurrentStyleName == ColumnCollection.b(null, 12))
            {
                if (currentTag == ColumnCollection.b(null, 12))
                    InsertPicture(currentKeyword);
            }
            else
            {
                InsertPicture(currentKeyword);
            }
        }
    }
    #endregion

    #region DocProperty

    /// <summary>
    /// The "Name" keyword only records the name; the "Anything" keyword converts the value
    /// according to propertyType and commits the pair.
    /// </summary>
    private void WriteCustomProperty()
    {
        switch (CurrentStyleName)
        {
            case "Name":
                propertyName = currentKeyword;
                break;
            case "Anything":
                switch (propertyType)
                {
                    case Spire.CompoundFile.Doc.PropertyType.Int16:
                    case Spire.CompoundFile.Doc.PropertyType.Int32:
                    case Spire.CompoundFile.Doc.PropertyType.Int:
                        // Convert throws FormatException for text that does not parse as the
                        // chosen type.
                        propertyValue = Convert.ToInt32(currentKeyword);
                        break;
                    case Spire.CompoundFile.Doc.PropertyType.Double:
                        propertyValue = Convert.ToDouble(currentKeyword);
                        break;
                    case Spire.CompoundFile.Doc.PropertyType.DateTime:
                        propertyValue = Convert.ToDateTime(currentKeyword);
                        break;
                    case Spire.CompoundFile.Doc.PropertyType.Bool:
                        // The flag arrives as an integer, so "1" becomes true and "0" becomes
                        // false.
                        propertyValue = Convert.ToBoolean(Convert.ToInt32(currentKeyword));
                        break;
                    default:
                        propertyValue = currentKeyword;
                        break;
                }

                if (propertyName != null && propertyValue != null)
                {
                    if (document.CustomDocumentProperties.ᜁ(propertyName))
                    {
                        DocumentProperty property = new DocumentProperty(propertyName, propertyValue, DocumentProperty.ᜀ(propertyValue));
                        document.CustomDocumentProperties.ᜀ(propertyName, property);
                    }
                    else
                    {
                        document.CustomDocumentProperties.Add(propertyName, propertyValue);
                    }
                    // The stored type is overwritten with propertyType on both paths, after the
                    // entry exists under propertyName.
                    document.CustomDocumentProperties[propertyName].PropertyType = propertyType;
                }
                // Both fields are reset after every value keyword, even when nothing was
                // committed, so a value with no preceding name is dropped and the next pair starts
                // clean.
                propertyName = null;
                propertyValue = null;
                break;
        }
    }

    #endregion

    #region Status

    /// <summary>
    /// Writes currentKeyword into a built-in document property chosen by CurrentStyleName; names
    /// missing from the table leave the document unchanged.
    /// </summary>
    private void WriteBuiltinProperty()
    {
        if (CurrentStyleName == null)
            return;

        // The lookup table is built on the first call and kept in the shared KeywordTable.lmp
        // field, so later calls reuse it; matching uses the default case-sensitive string
        // comparer.
        if (KeywordTable.lmp == null)
        {
            Dictionary<string, int> dic = new Dictionary<string, int>(8)
            {
                { "Title", 0 },
                { "Subject", 1 },
                { "CreateTime", 2 },
                { "LastSavedBy", 3 },
                { "LastSavedTime", 4 },
                { "TotalEditingTime", 5 },
                { "LastEditor", 6 },
                { "SaveTimes", 7 }
            };
            KeywordTable.lmp = dic;
        }
        int index;
        if (KeywordTable.lmp.TryGetValue(CurrentStyleName, out index))
        {
            // For example "LastSavedBy" maps to 3, which assigns currentKeyword to Author.
            switch (index)
            {
                case 0:
                    document.BuiltinDocumentProperties.Title = currentKeyword;
                    break;
                case 1:
                    document.BuiltinDocumentProperties.Category = currentKeyword;
                    break;
                case 2:
                    document.BuiltinDocumentProperties.Comments = currentKeyword;
                    break;
                case 3:
                    document.BuiltinDocumentProperties.Author = currentKeyword;
                    break;
                case 4:
                    document.BuiltinDocumentProperties.Manager = currentKeyword;
                    break;
                case 5:
                    document.BuiltinDocumentProperties.Company = currentKeyword;
                    break;
                case 6:
                    document.BuiltinDocumentProperties.Keywords = currentKeyword;
                    break;
                case 7:
                    document.BuiltinDocumentProperties.Subject = currentKeyword;
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the text before the first occurrence of the separator, or the whole string when
    /// there is none, upper-cased with the invariant culture so results do not vary with locale; a
    /// null argument throws NullReferenceException.
    /// </summary>
    private string GetUpperKeyPrefix(string A_0)
    {
        string prefix;
        if (A_0.Contains(ColumnCollection.b(null, 13)))
        {
            int index = A_0.IndexOf(ColumnCollection.b(null, 13));
            prefix = A_0.Substring(0, index);
        }
        else
        {
            prefix = A_0;
        }
        return prefix.ToUpper(CultureInfo.InvariantCulture);
    }
    #endregion
}
