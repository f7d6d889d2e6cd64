/*
 * Pulls text out of a content-stream byte array by scanning it one byte at a time while keeping a
 * fixed-size sliding window of the most recent characters. IFindZoneEndOrStart matches that window
 * against short whitespace-delimited tokens to spot font selection, text-zone start and end, and
 * line breaks. On a font selection the font name is looked up in the parallel names and objs lists
 * and its dictionary is resolved through the resolver to pick an encoding mode. Inside a zone,
 * bytes between unescaped parentheses are appended according to that mode, and any exception
 * yields an empty string.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Security;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Lists;
using LanvoDex.Graphics;
using LanvoDex.Parsing;
using Spire.License;
using LanvoDex.Xmp;

internal partial class CMapDecoder
{
    /// <summary>
    /// Size of the sliding window used by DecodeCMapText and by IFindZoneEndOrStart, which reads
    /// its last four slots, so it must be at least 4.
    /// </summary>
    private static int checkBufferLength;

    #region Functions

    internal static string DecodeCMapText(byte[] data, List<PdfObject2> objs, List<PdfName2> names, ObjectResolver resolver)
    {
        // Holds the encoding mode chosen by the most recent matching font and carries over to
        // later strings until another matching font replaces it.
        string fontEncoding = string.Empty;
        if (data == null)
        {
            return string.Empty;
        }
        if (data.Length == 0)
        {
            return string.Empty;
        }
        try
        {
            string retValue = string.Empty;
            int pos = 0;
            char ch;
            string text = string.Empty;
            bool actionZoneDetect = false;
            bool escapeDetect = false;
            int stringState = 0;
            bool toUnicodeMissing = false;
            // The window starts filled with spaces so that a token at the very start of data still
            // has the whitespace boundary the matcher requires.
            char[] checkbuTes = new char[checkBufferLength];
            for (int i = 0; i < checkBufferLength; i++)
            {
                checkbuTes[i] = ' ';
            }
            while (pos < data.Length)
            {
                ch = (char)data[pos];
                // The font check runs on the window before the current byte is shifted in, so it
                // sees the token that just ended.
                if (IFindZoneEndOrStart(new string[] { "" }, checkbuTes))
                {
                    int nameStart = 0;
                    int nameEnd = 0;
                    // Takes the last '/' seen before the first "Tf" pair as the name start, for
                    // example a window holding "/F1 12 Tf" gives nameStart at '/' and nameEnd at
                    // 'f'.
                    for (int p = 0; p < checkbuTes.Length; p++)
                    {
                        if (checkbuTes[p] == '/')
                        {
                            nameStart = p;
                        }
                        else if (p > 0 && checkbuTes[p] == 'f' && checkbuTes[p - 1] == 'T')
                        {
                            nameEnd = p;
                            break;
                        }
                    }
                    string buffer = new string(checkbuTes);
                    // With the example above this yields "F1 12 T", and cutting at the first space
                    // gives "F1"; with no space IndexOf returns -1, Substring throws and the catch
                    // returns an empty string.
                    string fontEntry = buffer.Substring(nameStart + 1, nameEnd - 1 - nameStart);
                    int spaceIndex = fontEntry.IndexOf(' ');
                    string fontName = fontEntry.Substring(0, spaceIndex);
                    if (names.Contains((PdfName2)fontName))
                    {
                        // names and objs are parallel lists, so the name's index selects its
                        // object, which is expected to be a reference to the font dictionary.
                        PdfReference reference = objs[names.IndexOf((PdfName2)fontName)] as PdfReference;
                        PdfDictionary fontDictionary = resolver.Resolve(reference) as PdfDictionary;
                        fontDictionary.GetValue("").ToString();
                        if (fontDictionary.GetValue("").ToString() == "")
                        {
                            fontEncoding = "";
                            if (fontDictionary.HasKey(""))
                            {
                                PdfName2 encoding = fontDictionary.GetValue("") as PdfName2;
                                if (encoding != null && (encoding.GetName() == "" || encoding.GetName() == ""))
                                {
                                    toUnicodeMissing = true;
                                }
                            }
                            if (fontDictionary.HasKey(""))
                            {
                                PdfReference toUnicode = fontDictionary.GetValue("") as PdfReference;
                                // A ToUnicode reference clears the flag again, so raw bytes are
                                // kept only when the encoding matches and no such reference
                                // exists.
                                if (toUnicode != null && toUnicodeMissing)
                                {
                                    toUnicodeMissing = false;
                                }
                            }
                        }
                        else if (fontDictionary.GetValue("").ToString() == "")
                        {
                            fontEncoding = "";
                        }
                    }
                }

                if (actionZoneDetect)
                {
                    if (stringState == 0)
                    {
                        if (IFindZoneEndOrStart(new string[] { "" }, checkbuTes))
                        {
                            text += System.Environment.NewLine;
                        }
                        else if (data[pos - 1] == 10 && ch == '-')
                        {
                            if (!text.EndsWith(System.Environment.NewLine))
                            {
                                text += System.Environment.NewLine;
                            }
                        }
                        else if (IFindZoneEndOrStart(new string[] { "", "", "" }, checkbuTes))
                        {
                            text += System.Environment.NewLine;
                        }
                    }

                    // The end of a zone is recognised only outside a string, so the same token
                    // inside parentheses is kept as text.
                    if (stringState == 0 && IFindZoneEndOrStart(new string[] { "" }, checkbuTes))
                    {
                        actionZoneDetect = false;
                        text += "";
                    }
                    else if (ch == '(' && stringState == 0 && !escapeDetect)
                    {
                        stringState = 1;
                    }
                    else if (ch == ')' && stringState == 1 && !escapeDetect)
                    {
                        stringState = 0;
                    }
                    else if (stringState == 1)
                    {
                        if (ch == '\\' && !escapeDetect)
                        {
                            escapeDetect = true;
                            char[] code = new char[4];
                            // Reads four bytes starting at the backslash when they are available;
                            // on a match all four are skipped and the window shift is bypassed, so
                            // they never enter the window.
                            if (data.Length >= pos + 4)
                            {
                                Array.Copy(data, pos, code, 0, 4);
                                string codeText = new string(code);
                                if (codeText == "")
                                {
                                    pos += 3;
                                    pos++;
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // After a backslash, the escaped byte lands here and is appended,
                            // which also keeps an escaped ')' from closing the string.
                            if (fontEncoding == "" && ((ch >= ' ' && ch <= '~') || (ch >= 128 && ch < 255)))
                            {
                                text += ch.ToString();
                            }
                            else if (fontEncoding == "" && toUnicodeMissing)
                            {
                                text += ch.ToString();
                            }
                            else if (fontEncoding == "" && ((ch >= 3 && ch <= 'a') || (ch >= 'c' && ch < 226)))
                            {
                                int shifted = ch;
                                shifted += 29;
                                ch = (char)shifted;
                                text += ch.ToString();
                            }
                            else if (checkbuTes[checkBufferLength - 1] == 0)
                            {
                                text += "";
                            }
                            escapeDetect = false;
                        }
                    }
                }

                // Shifts the window left by one and puts the current byte in the last slot,
                // keeping it as the most recent characters of data.
                for (int index = 0; index < checkBufferLength - 1; index++)
                {
                    checkbuTes[index] = checkbuTes[index + 1];
                }
                checkbuTes[checkBufferLength - 1] = ch;
                // Checked after the shift so the current byte counts toward the start token, and
                // only while outside a zone.
                if (!actionZoneDetect && IFindZoneEndOrStart(new string[] { "" }, checkbuTes))
                {
                    actionZoneDetect = true;
                }
                pos++;
            }
            retValue = text;
            return retValue;
        }
        catch
        {
            return "";
        }

    }

    /// <summary>
    /// Returns true when any token in ENDZone has its first character in the third-to-last slot
    /// and, if it has a second, that one in the second-to-last slot, with a space, CR or LF in both
    /// the last and fourth-to-last slots; for example " Tf " matches "Tf".
    /// </summary>
    private static bool IFindZoneEndOrStart(string[] ENDZone, char[] checkbuTes)
    {
        bool fendZone = false;
        string checkStr;
        int ind = 0;
        while (ind < ENDZone.Length)
        {
            checkStr = ENDZone[ind];
            ind++;

            // Indexes checkStr[0], so every token must have at least one character or the lookup
            // throws.
            if (checkbuTes[checkBufferLength - 3] != checkStr[0])
            {
                continue;
            }
            if (checkStr.Length > 1 && checkbuTes[checkBufferLength - 2] != checkStr[1])
            {
                continue;
            }
            char last = checkbuTes[checkBufferLength - 1];
            if (last != ' ' && last != '\r' && last != '\n')
            {
                continue;
            }
            char before = checkbuTes[checkBufferLength - 4];
            if (before != ' ' && before != '\r' && before != '\n')
            {
                continue;
            }
            fendZone = true;
            break;
        }
        return fendZone;
    }
    #endregion
}
