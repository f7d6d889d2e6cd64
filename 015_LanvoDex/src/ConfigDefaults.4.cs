/*
 * Extracts text from a PDF content stream by looking at the fonts the stream uses. It picks a
 * decoding routine from the font dictionaries that it resolves through the page document's cross
 * table. The first ExtractText overload rebuilds the static keyedGroups map from each font's
 * encoding dictionary. It then walks the fonts again and returns the result of ParseContent,
 * DecodeText, DecodeEscapedBytes or the second overload for the first font that meets one of its
 * checks. The second overload scans the raw bytes through a sliding character window of bufferSize
 * slots, using MatchesTerminator to spot operators. It collects the characters found inside
 * parenthesised strings and switches mode whenever a font-selection operator names a known font.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;

internal partial class ConfigDefaults
{
    /// <summary>
    /// Length of the sliding window in the byte scanner. The window holds the most recent bytes,
    /// with the newest one in the last slot.
    /// </summary>
    private static int bufferSize;
    /// <summary>
    /// Rebuilt on every call of the first overload. It maps a font name, with slashes trimmed, to
    /// the strings read from an array in that font's encoding dictionary. Dictionary.Add throws if
    /// two names trim to the same key.
    /// </summary>
    private static Dictionary<string, List<string>> keyedGroups;

    /// <summary>
    /// fontNames and fontReferences are indexed in parallel, so fontReferences needs at least
    /// fontNames.Count items. A null fontNames returns null at once.
    /// </summary>
    public static string ExtractText(byte[] content, PdfPageBase page, List<PdfName> fontNames, List<IEnabledState> fontReferences)
    {
        // This key is passed to every PdfNamedAction.GetString lookup in this method.
        int stringKey = 5;
        if (fontNames == null)
        {
            return null;
        }
        string result = null;
        // A fresh writer is used when page is null. Otherwise the cross table comes from the
        // page's document, and widget pages are read through their own typed Document property.
        PdfFileWriter crossTable = new PdfFileWriter();
        if (page is PdfPageWidget)
        {
            crossTable = ((PdfPageWidget)page).Document.CrossTable;
        }
        else if (page != null)
        {
            crossTable = page.Document.CrossTable;
        }

        // The map is replaced, not cleared, so entries from earlier calls never carry over.
        keyedGroups = new Dictionary<string, List<string>>();
        for (int index = 0; index < fontNames.Count; index++)
        {
            // Only indirect references can be resolved through the cross table, so direct entries
            // are skipped in both passes.
            if (!(fontReferences[index] is IndirectObjectEntry))
            {
                continue;
            }
            IndirectObjectEntry fontReference = fontReferences[index] as IndirectObjectEntry;
            // The result is used without a null check, so a reference that does not resolve to a
            // dictionary raises an exception out of this method.
            PdfObjectDictionary font = crossTable.WriteObject((IEnabledState)fontReference) as PdfObjectDictionary;
            List<string> values = new List<string>();
            // Fonts whose looked-up entry equals the compared name, or that lack the key, get no
            // entry in keyedGroups.
            if (font.GetValue(PdfNamedAction.GetString("", stringKey)).ToString() == PdfNamedAction.GetString("", stringKey))
            {
                continue;
            }
            if (!font.ContainsName(PdfNamedAction.GetString("", stringKey)))
            {
                continue;
            }
            IndirectObjectEntry encodingReference = font.GetValue(PdfNamedAction.GetString("", stringKey)) as IndirectObjectEntry;
            // The encoding reference is resolved the same way. A target that is not a dictionary
            // skips the font.
            PdfObjectDictionary encoding = crossTable.WriteObject((IEnabledState)encodingReference) as PdfObjectDictionary;
            if (encoding == null)
            {
                continue;
            }
            if (!encoding.ContainsName(PdfNamedAction.GetString("", stringKey)))
            {
                continue;
            }
            encoding.GetEntries();
            // Only entries whose encoded key equals the looked-up name contribute. Each such value
            // is resolved to an array and flattened into values.
            foreach (KeyValuePair<PdfName, IEnabledState> entry in encoding.GetEntries())
            {
                if (!entry.Key.Encoded().Equals(PdfNamedAction.GetString("", stringKey)))
                {
                    continue;
                }
                PdfArray2 items = crossTable.WriteObject(entry.Value) as PdfArray2;
                int count = items.ItemCount();
                for (int position = 0; position < count; position++)
                {
                    string value;
                    // Numbers become decimal text, so 32 becomes "32". Other items are turned into
                    // strings, trimmed of slashes at both ends, and passed to DecodeName.
                    if (items.GetItem(position) is PdfNumber)
                    {
                        PdfNumber number = items.GetItem(position) as PdfNumber;
                        int intValue = number.IntValue();
                        value = intValue.ToString();
                    }
                    else
                    {
                        value = DecodeName(items.GetItem(position).ToString().Trim(new char[] { '/' }));
                    }
                    values.Add(value);
                }
            }
            // A font is added even when no entry matched, in which case its list is empty.
            keyedGroups.Add(fontNames[index].ToString().Trim(new char[] { '/' }), values);
        }

        // The second pass returns on the first font that meets a branch. Fonts that meet none fall
        // through to the next one, and if every font falls through, null is returned.
        for (int index = 0; index < fontNames.Count; index++)
        {
            if (!(fontReferences[index] is IndirectObjectEntry))
            {
                continue;
            }
            IndirectObjectEntry fontReference = fontReferences[index] as IndirectObjectEntry;
            PdfObjectDictionary font = crossTable.WriteObject((IEnabledState)fontReference) as PdfObjectDictionary;
            // Stays empty when the font lacks the key, so none of the name comparisons below can
            // match.
            string encodingName = string.Empty;
            if (font.ContainsName(PdfNamedAction.GetString("", stringKey)))
            {
                encodingName = font.GetValue(PdfNamedAction.GetString("", stringKey)).ToString();
            }
            else if (font.ContainsName(PdfNamedAction.GetString("", stringKey)))
            {
                encodingName = font.GetValue(PdfNamedAction.GetString("", stringKey)).ToString();
            }

            // For this font kind, the presence and value of a second entry choose between
            // ParseContent and DecodeText.
            if (font.GetValue(PdfNamedAction.GetString("", stringKey)).ToString() == PdfNamedAction.GetString("", stringKey))
            {
                if (!font.ContainsName(PdfNamedAction.GetString("", stringKey)))
                {
                    return ParseContent(content, fontReferences, fontNames, crossTable);
                }
                if (font.GetValue(PdfNamedAction.GetString("", stringKey)).ToString() == PdfNamedAction.GetString("", stringKey))
                {
                    return ParseContent(content, fontReferences, fontNames, crossTable);
                }
                return DecodeText(content, page, fontNames, fontReferences);
            }

            // A font without the key decodes the whole stream with DecodeEscapedBytes.
            if (!font.ContainsName(PdfNamedAction.GetString("", stringKey)))
            {
                return DecodeEscapedBytes(content);
            }
            // Any of these encoding names also sends the whole stream to DecodeEscapedBytes.
            if (encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey))
                || encodingName.Equals(PdfNamedAction.GetString("", stringKey)))
            {
                return DecodeEscapedBytes(content);
            }

            if (font.ContainsName(PdfNamedAction.GetString("", stringKey)))
            {
                // A non-null descendant reference hands off to DecodeText. Otherwise the subtype
                // chooses between DecodeEscapedBytes and the byte scanner overload.
                IndirectObjectEntry descendant = font.GetValue(PdfNamedAction.GetString("", stringKey)) as IndirectObjectEntry;
                if (!IndirectObjectEntry.AreEqual(descendant, null))
                {
                    return DecodeText(content, page, fontNames, fontReferences);
                }
                string subtype = font.GetValue(PdfNamedAction.GetString("", stringKey)).ToString();
                if (subtype == PdfNamedAction.GetString("", stringKey))
                {
                    return DecodeEscapedBytes(content);
                }
                return ExtractText(content, fontReferences, fontNames, crossTable);
            }
            if (font.ContainsName(PdfNamedAction.GetString("", stringKey)))
            {
                return DecodeText(content, page, fontNames, fontReferences);
            }
        }
        return result;
    }

    /// <summary>
    /// Builds text by walking the content one byte at a time. It appends characters that sit inside
    /// parentheses in text mode, plus marker strings and line breaks.
    /// </summary>
    internal static string ExtractText(byte[] content, List<IEnabledState> fontReferences, List<PdfName> fontNames, PdfFileWriter crossTable)
    {
        int stringKey = 10;
        string fontMode = string.Empty;
        // Null or empty content returns the looked-up string rather than null.
        if (content == null || content.Length == 0)
        {
            return PdfNamedAction.GetString("", stringKey);
        }

        string text;
        try
        {
            string result = string.Empty;
            bool inText = false;
            bool escaped = false;
            int depth = 0;
            string lastLine = "";
            Encoding.Default.GetString(content);
            string currentLine = "";
            // The window starts filled with spaces so that comparisons made before it fills see
            // spaces and not NUL characters.
            char[] buffer = new char[bufferSize];
            for (int i = 0; i < bufferSize; i++)
            {
                buffer[i] = ' ';
            }

            for (int position = 0; position < content.Length; position++)
            {
                // Each byte is cast straight to a char, so bytes 0–255 map to U+0000–U+00FF with
                // no code page.
                char current = (char)content[position];

                if (MatchesTerminator(new string[] { PdfNamedAction.GetString("", stringKey) }, buffer))
                {
                    int nameStart = 0;
                    int nameEnd = 0;
                    // nameStart tracks the last '/' seen, and the loop stops at the first "Tf".
                    // For a window ending "/F1 12 Tf", operands is "F1 12 " and fontName is "F1".
                    for (int p = 0; p < buffer.Length; p++)
                    {
                        if (buffer[p] == '/')
                        {
                            nameStart = p;
                        }
                        else if (buffer[p] == 'f' && buffer[p - 1] == 'T')
                        {
                            nameEnd = p;
                            break;
                        }
                    }
                    string buffered = new string(buffer);
                    string operands = buffered.Substring(nameStart + 1, nameEnd - 1 - nameStart);
                    int space = operands.IndexOf(' ');
                    string fontName = operands.Substring(0, space);
                    // Names that are not in fontNames leave fontMode as it was, so the previous
                    // mode carries on.
                    if (fontNames.Contains(PdfName.FromString(fontName)))
                    {
                        IndirectObjectEntry fontReference = fontReferences[fontNames.IndexOf(PdfName.FromString(fontName))] as IndirectObjectEntry;
                        PdfObjectDictionary font = crossTable.WriteObject((IEnabledState)fontReference) as PdfObjectDictionary;
                        font.GetValue(PdfNamedAction.GetString("", stringKey)).ToString();
                        if (font.GetValue(PdfNamedAction.GetString("", stringKey)).ToString() == PdfNamedAction.GetString("", stringKey))
                        {
                            fontMode = PdfNamedAction.GetString("", stringKey);
                        }
                        else if (font.GetValue(PdfNamedAction.GetString("", stringKey)).ToString() == PdfNamedAction.GetString("", stringKey))
                        {
                            fontMode = PdfNamedAction.GetString("", stringKey);
                        }
                        else if (font.GetValue(PdfNamedAction.GetString("", stringKey)).ToString() == PdfNamedAction.GetString("", stringKey))
                        {
                            fontMode = PdfNamedAction.GetString("", stringKey);
                        }
                    }
                }

                // inText is only set at the end of an iteration, so text mode takes effect from
                // the byte after the marker.
                if (inText)
                {
                    if (depth == 0)
                    {
                        if (MatchesTerminator(new string[] { PdfNamedAction.GetString("", stringKey), PdfNamedAction.GetString("", stringKey) }, buffer))
                        {
                            string buffered = new string(buffer);
                            // The text between the window's first and last spaces serves as a line
                            // key. A newline is appended whenever it differs from the previous
                            // key.
                            int first = buffered.IndexOf(' ');
                            int last = buffered.LastIndexOf(' ');
                            currentLine = buffered.Substring(first, last - first);
                            if (currentLine != lastLine)
                            {
                                result += Environment.NewLine;
                            }
                            lastLine = currentLine;
                        }
                        else if (content[position - 1] != 10)
                        {
                            if (MatchesTerminator(new string[] { PdfNamedAction.GetString("", stringKey), PdfNamedAction.GetString("", stringKey), PdfNamedAction.GetString("", stringKey) }, buffer))
                            {
                                result += Environment.NewLine;
                            }
                            else if (MatchesTerminator(new string[] { PdfNamedAction.GetString("", stringKey) }, buffer))
                            {
                                result += string.Empty;
                            }
                        }
                    }

                    // The end marker leaves text mode and appends the looked-up string.
                    if (depth == 0 && MatchesTerminator(new string[] { PdfNamedAction.GetString("", stringKey) }, buffer))
                    {
                        inText = false;
                        result += PdfNamedAction.GetString("", stringKey);
                    }
                    else if (current == '(' && depth == 0 && !escaped)
                    {
                        depth = 1;
                    }
                    else if (current == ')' && depth == 1 && !escaped)
                    {
                        depth = 0;
                    }
                    else if (depth == 1)
                    {
                        // A backslash only sets the flag. The next character is then handled as
                        // ordinary text, so "\n" yields the letter n and not a newline.
                        if (current == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            if (fontMode == PdfNamedAction.GetString("", stringKey))
                            {
                                result += current.ToString();
                            }
                            else if ((current >= 3 && current <= 'a') || (current >= 'c' && current < 226))
                            {
                                current = (char)(current + 29);
                                result += current.ToString();
                            }
                            else if (buffer[bufferSize - 1] == 0)
                            {
                                result += PdfNamedAction.GetString("", stringKey);
                            }
                            // The escape flag is cleared even when the character is dropped.
                            escaped = false;
                        }
                    }
                }

                // This shifts the window left by one, dropping the oldest character and putting
                // the current one last. That keeps the window in step with the bytes read so far.
                for (int i = 0; i < bufferSize - 1; i++)
                {
                    buffer[i] = buffer[i + 1];
                }
                buffer[bufferSize - 1] = current;
                // Text mode is entered only after the window includes the current byte, so the
                // marker's final character is never appended as text.
                if (!inText && MatchesTerminator(new string[] { PdfNamedAction.GetString("", stringKey) }, buffer))
                {
                    inText = true;
                }
            }
            text = result;
        }
        catch
        {
            text = PdfNamedAction.GetString("", stringKey);
        }
        return text;
    }
}
