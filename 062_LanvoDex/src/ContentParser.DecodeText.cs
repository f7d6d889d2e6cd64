/*
 * Extracts readable text from a content-stream byte array by sliding each byte through a
 * fixed-length character window and matching its tail against tokens from
 * PdfNamedAction.DecryptString. A font-selection match looks the font name up in fontNames,
 * resolves the paired fontReferences entry through writer and sets a font type that decides how
 * later string bytes are mapped. Flags track whether the scan is inside a text object, inside a
 * parenthesized string and just past a backslash. Any exception returns a DecryptString result
 * instead of partial text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;

internal partial class ContentParser
{
    /// <summary>
    /// fontNames and fontReferences are parallel: a name's index in fontNames selects its
    /// reference.
    /// </summary>
    internal static string DecodeText(byte[] data, List<PdfObject> fontReferences, List<sprិ> fontNames, PdfDocumentWriter2 writer)
    {
        // Declared outside the loop so the latest font match keeps applying to every later string
        // until another match changes it.
        string fontType = string.Empty;
        if (data == null || data.Length == 0)
        {
            return PdfNamedAction.DecryptString("", 8);
        }
        try
        {
            string text = string.Empty;
            bool inTextObject = false;
            bool escaped = false;
            int inString = 0;
            // Holds the previous position text so a line break is added only when the position
            // changes.
            string lastPosition = "";
            Encoding.Default.GetString(data);
            string position = "";
            // Starts as all spaces, so early comparisons see a padded window.
            char[] buffer = new char[bufferLength];
            for (int i = 0; i < bufferLength; i++)
            {
                buffer[i] = ' ';
            }
            for (int index = 0; index < data.Length; index++)
            {
                char current = (char)data[index];
                // Runs before current is shifted in, so the window holds only bytes already read.
                if (EndsWithAnyToken(new string[] { PdfNamedAction.DecryptString("", 8) }, buffer))
                {
                    int nameStart = 0;
                    int operatorEnd = 0;
                    // Keeps the last slash seen before the first 'T' followed by 'f'; in a window
                    // "/F1 12 Tf" the slash is at 0 and 'f' at 8.
                    for (int p = 0; p < buffer.Length; p++)
                    {
                        if (buffer[p] == '/')
                        {
                            nameStart = p;
                        }
                        else if (buffer[p] == 'f' && p > 0 && buffer[p - 1] == 'T')
                        {
                            operatorEnd = p;
                            break;
                        }
                    }
                    string line = new string(buffer);
                    // For that example this takes 7 characters from index 1, giving "F1 12 ", and
                    // the next step keeps "F1". With no space after the name, Substring throws and
                    // the catch ends the scan.
                    string operand = line.Substring(nameStart + 1, operatorEnd - 1 - nameStart);
                    int space = operand.IndexOf(' ');
                    string fontName = operand.Substring(0, space);
                    if (fontNames.Contains((sprិ)fontName))
                    {
                        spr᳸ fontReference = fontReferences[fontNames.IndexOf((sprិ)fontName)] as spr᳸;
                        PdfDictionary fontDictionary = writer.ResolveObject(fontReference) as PdfDictionary;
                        fontDictionary.ᜈ(PdfNamedAction.DecryptString("", 8)).ToString();
                        // The same entry is compared with three tokens in turn; an unmatched value
                        // leaves fontType unchanged.
                        if (fontDictionary.ᜈ(PdfNamedAction.DecryptString("", 8)).ToString() == PdfNamedAction.DecryptString("", 8))
                        {
                            fontType = PdfNamedAction.DecryptString("", 8);
                        }
                        else if (fontDictionary.ᜈ(PdfNamedAction.DecryptString("", 8)).ToString() == PdfNamedAction.DecryptString("", 8))
                        {
                            fontType = PdfNamedAction.DecryptString("", 8);
                        }
                        else if (fontDictionary.ᜈ(PdfNamedAction.DecryptString("", 8)).ToString() == PdfNamedAction.DecryptString("", 8))
                        {
                            fontType = PdfNamedAction.DecryptString("", 8);
                        }
                    }
                }
                if (inTextObject)
                {
                    if (inString == 0)
                    {
                        if (EndsWithAnyToken(new string[] { PdfNamedAction.DecryptString("", 8), PdfNamedAction.DecryptString("", 8) }, buffer))
                        {
                            string window = new string(buffer);
                            int first = window.IndexOf(' ');
                            int last = window.LastIndexOf(' ');
                            // The position is the window text between its first and last spaces.
                            position = window.Substring(first, last - first);
                            if (position != lastPosition)
                            {
                                text += Environment.NewLine;
                            }
                            lastPosition = position;
                        }
                        else if (data[index - 1] != 10)
                        {
                            if (EndsWithAnyToken(new string[] { PdfNamedAction.DecryptString("", 8), PdfNamedAction.DecryptString("", 8), PdfNamedAction.DecryptString("", 8) }, buffer))
                            {
                                text += Environment.NewLine;
                            }
                            else if (EndsWithAnyToken(new string[] { PdfNamedAction.DecryptString("", 8) }, buffer))
                            {
                                text += string.Empty;
                            }
                        }
                    }
                    // Ending a text object takes priority over the parenthesis checks for this
                    // byte.
                    if (inString == 0 && EndsWithAnyToken(new string[] { PdfNamedAction.DecryptString("", 8) }, buffer))
                    {
                        inTextObject = false;
                        text += PdfNamedAction.DecryptString("", 8);
                    }
                    else if (current == '(' && inString == 0 && !escaped)
                    {
                        // An unescaped '(' opens a string and is not itself appended.
                        inString = 1;
                    }
                    else if (current == ')' && inString == 1 && !escaped)
                    {
                        inString = 0;
                    }
                    else if (inString == 1)
                    {
                        // A backslash is dropped and the next byte is appended through the
                        // branches below, even a parenthesis or backslash.
                        if (current == '\\' && !escaped)
                        {
                            escaped = true;
                        }
                        else
                        {
                            if (fontType == PdfNamedAction.DecryptString("", 8))
                            {
                                text += current.ToString();
                            }
                            else if ((current >= 3 && current <= 'a') || (current >= 'c' && current < 226))
                            {
                                // Byte 36 becomes 65, 'A'. Bytes outside both ranges are not
                                // shifted.
                                current = (char)(current + 29);
                                text += current.ToString();
                            }
                            else if (buffer[bufferLength - 1] == '\0')
                            {
                                text += PdfNamedAction.DecryptString("", 8);
                            }
                            // An escape therefore covers exactly one byte.
                            escaped = false;
                        }
                    }
                }
                for (int shift = 0; shift < bufferLength - 1; shift++)
                {
                    buffer[shift] = buffer[shift + 1];
                }
                buffer[bufferLength - 1] = current;
                // Checked after the shift, so the byte completing the start token is not read as
                // text; extraction begins with the next byte.
                if (!inTextObject && EndsWithAnyToken(new string[] { PdfNamedAction.DecryptString("", 8) }, buffer))
                {
                    inTextObject = true;
                }
            }
            return text;
        }
        catch
        {
            // A failure anywhere, such as a font entry not resolving to a PdfDictionary, discards
            // the collected text.
            return PdfNamedAction.DecryptString("", 8);
        }
    }
}
