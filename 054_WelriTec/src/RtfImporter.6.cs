/*
 * Turns values gathered by the importer into document content: buffered text and pictures become
 * value/format pairs in field or comment state, picture hex data becomes loaded images, and
 * keyword text becomes custom or built-in document properties. The methods take no arguments and
 * instead read the importer's current state (TextStack, CurrentKeyword, CurrentKeyword2,
 * TargetName and the footnote, header and comment flags), so each one is meaningful only after
 * that state has been set for the current token. Buffers and the pending custom property are
 * cleared after use, so the next token starts empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Fields;

internal partial class RtfImporter : IDisposable
{
    /// <summary>
    /// Moves buffered text into the value/format lists chosen by the destination on top of
    /// TextStack; an empty stack, a null destination or an empty buffer adds nothing.
    /// </summary>
    private void BuildFieldResults()
    {
        if (TextStack.Count <= 0)
        {
            return;
        }
        string destination = TextStack.Peek();
        if (destination == null)
        {
            return;
        }

        if (destination == ClipboardData.b("", 4))
        {
            if (string.IsNullOrEmpty(PendingRunText))
            {
                return;
            }
            // When the lists hold exactly one string, the text is appended to it and its format
            // entry is overwritten, so the run stays one entry. Otherwise a new value and format
            // pair is added, keeping Values() and Entries() the same length.
            if (CurrentFieldState.Values().Count == 1 && CurrentFieldState.Values()[0] is string)
            {
                List<object> values = CurrentFieldState.Values();
                values[0] = string.Concat(values[0], PendingRunText);
                CurrentFieldState.Entries()[0] = CurrentFormat;
            }
            else
            {
                CurrentFieldState.Values().Add(PendingRunText);
                CurrentFieldState.Entries().Add(CurrentFormat);
            }
            // Clearing the buffer stops the same text from being added again on the next call.
            PendingRunText = string.Empty;
        }
        else if (destination == ClipboardData.b("", 4))
        {
            if (string.IsNullOrEmpty(BodyText))
            {
                return;
            }
            // Same merge-or-append rule as above, but it targets FieldParser and stores
            // CurrentFormat.Clone2() instead of CurrentFormat.
            if (FieldParser.Values().Count == 1 && FieldParser.Values()[0] is string)
            {
                List<object> values = FieldParser.Values();
                values[0] = string.Concat(values[0], BodyText);
                FieldParser.Entries()[0] = CurrentFormat.Clone2();
            }
            else
            {
                FieldParser.Values().Add(BodyText);
                FieldParser.Entries().Add(CurrentFormat.Clone2());
            }
            // Clears BodyText so later calls do not add it twice.
            BodyText = string.Empty;
        }
    }

    /// <summary>
    /// Outside footnotes, the picture goes straight into the body unless the group is ignored.
    /// Inside footnotes it is routed by the header flag, then the comment flag, then TargetName.
    /// </summary>
    private void InsertPictures()
    {
        if (!IsInFootnote)
        {
            if (IsIgnoringGroup)
            {
                return;
            }
            // When CurrentKeyword2 matches the looked-up name, the picture is appended only if
            // TargetName also matches; any other keyword appends it unconditionally.
            if (CurrentKeyword2 == ClipboardData.b("", 9))
            {
                if (TargetName == ClipboardData.b("", 9))
                {
                    AppendPicture2(CurrentKeyword);
                }
            }
            else
            {
                AppendPicture2(CurrentKeyword);
            }
            return;
        }

        if (IsInHeader)
        {
            // This empty placeholder is kept when the keyword checks fail, and the size check
            // below then decides whether anything is stored.
            DocPicture picture = new DocPicture(document);
            if (CurrentKeyword2 == ClipboardData.b("", 9))
            {
                if (TargetName == ClipboardData.b("", 9))
                {
                    picture = CreateDocPicture(CurrentKeyword);
                }
            }
            else
            {
                picture = CreateDocPicture(CurrentKeyword);
            }
            // Only pictures whose width and height are both positive are added, so a failed or
            // empty load leaves the lists unchanged.
            if (picture.Height > 0f && picture.Width > 0f)
            {
                CurrentFieldState.Values().Add(picture);
                CurrentFieldState.Entries().Add(CurrentFormat);
            }
        }
        else if (IsInComment)
        {
            DocPicture picture = new DocPicture(document);
            if (CurrentKeyword2 == ClipboardData.b("", 9))
            {
                if (TargetName == ClipboardData.b("", 9))
                {
                    picture = CreateDocPicture(CurrentKeyword);
                }
            }
            else
            {
                picture = CreateDocPicture(CurrentKeyword);
            }
            if (picture.Width > 0f && picture.Height > 0f)
            {
                FieldParser.Values().Add(picture);
                FieldParser.Entries().Add(CurrentFormat.Clone2());
            }
        }
        else if (TargetName == ClipboardData.b("", 9))
        {
            // Decodes the hex text into bytes and loads it into a new picture. currentAnchor then
            // decides how the picture is formatted.
            pictureData = HexToBytes(CurrentKeyword);
            currentPicture2 = new DocPicture(document);
            currentPicture2.LoadImage(pictureData);
            ApplyPictureFormat(currentPicture2, currentAnchor);
        }
    }

    /// <summary>
    /// Handles one keyword of a custom property. A matching keyword stores CurrentKeyword as the
    /// property name; the rest of the method converts the value and writes the property.
    /// </summary>
    private void ApplyCustomProperty()
    {
        string keyword = CurrentKeyword2;
        if (keyword == null)
        {
            return;
        }
        if (keyword == ClipboardData.b("", 17))
        {
            customPropertyName = CurrentKeyword;
            return;
        }
        if (keyword != ClipboardData.b("", 17))
        {
            return;
        }

        switch (customPropertyType)
        {
            case PropertyType.Int16:
            case PropertyType.Int32:
            case PropertyType.Int:
                // Convert.ToInt32 throws FormatException for non-numeric text.
                customPropertyValue = Convert.ToInt32(CurrentKeyword);
                break;
            case PropertyType.Double:
                customPropertyValue = Convert.ToDouble(CurrentKeyword);
                break;
            case PropertyType.Bool:
                // The text is first read as an integer, so "1" becomes true and "0" becomes false.
                customPropertyValue = Convert.ToBoolean(Convert.ToInt32(CurrentKeyword));
                break;
            case PropertyType.DateTime:
                // Convert.ToDateTime parses using the current culture.
                customPropertyValue = Convert.ToDateTime(CurrentKeyword);
                break;
            default:
                customPropertyValue = CurrentKeyword;
                break;
        }

        if (customPropertyName != null && customPropertyValue != null)
        {
            // An existing property is replaced by one whose type is detected from the value. Its
            // PropertyType is then forced to customPropertyType, as it is for a newly added
            // property.
            if (document.CustomDocumentProperties.Contains(customPropertyName))
            {
                DocumentProperty property = new DocumentProperty(customPropertyName, customPropertyValue, DocumentProperty.DetectType(customPropertyValue));
                document.CustomDocumentProperties.Replace(customPropertyName, property);
                document.CustomDocumentProperties[customPropertyName].PropertyType = customPropertyType;
            }
            else
            {
                document.CustomDocumentProperties.Add(customPropertyName, customPropertyValue);
                document.CustomDocumentProperties[customPropertyName].PropertyType = customPropertyType;
            }
        }
        // Resetting both fields means a later value without a new name is not written.
        customPropertyName = null;
        customPropertyValue = null;
    }

    private void ApplyBuiltinProperties()
    {
        string keyword = CurrentKeyword2;
        if (keyword == null)
        {
            return;
        }
        // Builds the keyword-to-index map once and keeps it on AlignmentLookup, so later calls
        // only look it up; unknown keywords are ignored.
        if (AlignmentLookup.BuiltinPropertyIndex == null)
        {
            Dictionary<string, int> index = new Dictionary<string, int>(8);
            index.Add(ClipboardData.b("", 2), 0);
            index.Add(ClipboardData.b("", 2), 1);
            index.Add(ClipboardData.b("", 2), 2);
            index.Add(ClipboardData.b("", 2), 3);
            index.Add(ClipboardData.b("", 2), 4);
            index.Add(ClipboardData.b("", 2), 5);
            index.Add(ClipboardData.b("", 2), 6);
            index.Add(ClipboardData.b("", 2), 7);
            AlignmentLookup.BuiltinPropertyIndex = index;
        }

        int propertyIndex;
        if (!AlignmentLookup.BuiltinPropertyIndex.TryGetValue(keyword, out propertyIndex))
        {
            return;
        }
        // Each index from the map selects one built-in property, which receives CurrentKeyword.
        switch (propertyIndex)
        {
            case 0:
                document.BuiltinDocumentProperties.Title = CurrentKeyword;
                break;
            case 1:
                document.BuiltinDocumentProperties.Category = CurrentKeyword;
                break;
            case 2:
                document.BuiltinDocumentProperties.Comments = CurrentKeyword;
                break;
            case 3:
                document.BuiltinDocumentProperties.Author = CurrentKeyword;
                break;
            case 4:
                document.BuiltinDocumentProperties.Manager = CurrentKeyword;
                break;
            case 5:
                document.BuiltinDocumentProperties.Company = CurrentKeyword;
                break;
            case 6:
                document.BuiltinDocumentProperties.Keywords = CurrentKeyword;
                break;
            case 7:
                document.BuiltinDocumentProperties.Subject = CurrentKeyword;
                break;
        }
    }

    /// <summary>
    /// Returns the text before the first separator, uppercased with invariant culture, or the whole
    /// text uppercased if there is no separator. For example, a separator starting at index 3 keeps
    /// three characters. A null text throws.
    /// </summary>
    private string ExtractUpperPrefix(string text)
    {
        string prefix;
        if (text.Contains(ClipboardData.b("", 8)))
        {
            int index = text.IndexOf(ClipboardData.b("", 8));
            prefix = text.Substring(0, index);
        }
        else
        {
            prefix = text;
        }
        return prefix.ToUpper(CultureInfo.InvariantCulture);
    }
}
