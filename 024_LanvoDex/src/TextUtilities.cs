/*
 * Static helpers for text and PDF objects: resolving file paths, coercing PdfObject2 values to
 * numbers or names with fallbacks, and decoding '#' escapes and hexadecimal code units. Multi-unit
 * hex decoding passes its result to NormalizeDelimiters. That method reverses matching text and
 * mirrors paired brackets and quotes, and it uses ReverseText both on the whole string and on
 * matched runs. CopyToMemory copies a stream's remaining bytes and puts the source back where it
 * was.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal class TextUtilities
{
    private const int HexUnitLength = 4;

    private const int MaxBufferSize = 81920;

    /// <summary>
    /// Private, so the class is used only through its static members.
    /// </summary>
    private TextUtilities()
    {
    }

    public static string GetExistingFullPath(string A_0)
    {
        int num = 13;
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
        }
        // Relative paths resolve against the current directory; the method throws when no file
        // exists at the result.
        string text = Path.GetFullPath(A_0);
        if (!File.Exists(text))
        {
            throw new FileNotFoundException(LanvoDex.Actions.PdfNamedAction.b("", num));
        }
        return text;
    }

    public static PdfNumber AsDocumentOrNew(PdfObject2 A_0)
    {
        PdfNumber result;
        if (A_0 is PdfNumber)
        {
            result = A_0 as PdfNumber;
        }
        else
        {
            if (A_0 is PdfReference)
            {
                // A reference resolves through amal(); if the target is not a PdfNumber, the
                // result is null rather than the zero fallback.
                result = ((PdfReference)A_0).amal() as PdfNumber;
            }
            else
            {
                // Any other object, null included, yields a new PdfNumber(0).
                result = new PdfNumber(0);
            }
        }
        return result;
    }

    public static string DecodeHexEscapes(string A_0)
    {
        int _ = 19;
        if (A_0 == null || !A_0.Contains(LanvoDex.Actions.PdfNamedAction.b("", _)))
        {
            return A_0;
        }
        string result = "";
        int num = 0;
        while (num < A_0.Length)
        {
            if (A_0[num] == '#')
            {
                // Reads the two characters after '#' as hex, so "A#20B" becomes "A B". A '#' with
                // fewer than two following characters makes Substring throw, and non-hex digits
                // make Convert throw.
                byte b = Convert.ToByte(A_0.Substring(num + 1, 2), 16);
                if (b <= 127)
                {
                    result = string.Concat(result, (char)b);
                    num += 3;
                }
                else
                {
                    // Escapes above 127 keep their three original characters, so non-ASCII bytes
                    // stay encoded.
                    result += A_0.Substring(num, 3);
                    num += 3;
                }
            }
            else
            {
                result = string.Concat(result, A_0[num]);
                num++;
            }
        }
        return result;
    }

    public static PdfName2 AsTextOrEmpty(PdfObject2 A_0)
    {
        PdfName2 result;
        if (A_0 is PdfName2)
        {
            result = A_0 as PdfName2;
        }
        else
        {
            if (A_0 is PdfReference)
            {
                // Same fallback rules as AsDocumentOrNew: a reference to a non-name gives null,
                // and any other object gives a new PdfName2 built from string.Empty.
                result = ((PdfReference)A_0).amal() as PdfName2;
            }
            else
            {
                result = new PdfName2(string.Empty);
            }
        }
        return result;
    }

    public static string ReverseText(string A_0)
    {
        if (A_0 == null)
        {
            return null;
        }
        string result = "";
        // Reverses by UTF-16 code unit, so "abc" gives "cba".
        int num = A_0.Length - 1;
        while (num >= 0)
        {
            result = string.Concat(result, A_0[num]);
            num--;
        }
        return result;
    }

    public static bool MatchesPattern(string A_0)
    {
        if (A_0 == null)
        {
            return false;
        }
        string pattern = LanvoDex.Actions.PdfNamedAction.b("", 12);
        if (Regex.IsMatch(A_0, pattern))
        {
            return true;
        }
        return false;
    }

    public static string ConvertHebrewText(string A_0)
    {
        StringBuilder builder = new StringBuilder();
        string s = A_0;
        // A null argument throws on s.Length; each character is converted on its own and the
        // results are concatenated.
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            builder.Append(LanvoDex.HebrewConvert.Instance.Convert(c));
        }
        return builder.ToString();
    }

    public static string NormalizeDelimiters(string A_0)
    {
        if (A_0 == null)
        {
            return null;
        }
        string a = LanvoDex.Actions.PdfNamedAction.b("", 3);
        if (!Regex.IsMatch(A_0, a))
        {
            return A_0;
        }
        // On a match the whole string is reversed, then each run matching the patterns is reversed
        // back so it keeps its original reading order inside the flipped text.
        string text = ReverseText(A_0);
        string pattern = LanvoDex.Actions.PdfNamedAction.b("", 3);
        MatchCollection matchCollection = Regex.Matches(text, pattern);
        if (matchCollection != null && matchCollection.Count > 0)
        {
            foreach (Match match in matchCollection)
            {
                string value = match.Value;
                string newValue = ReverseText(value);
                // Replace swaps every occurrence of the matched value, not only the position of
                // this match.
                text = text.Replace(value, newValue);
            }
        }

        string pattern2 = LanvoDex.Actions.PdfNamedAction.b("", 3);
        matchCollection = Regex.Matches(text, pattern2);
        if (matchCollection != null && matchCollection.Count > 0)
        {
            foreach (Match match2 in matchCollection)
            {
                string value2 = match2.Value;
                string newValue3 = ReverseText(value2);
                text = text.Replace(value2, newValue3);
            }
        }

        // Reversal leaves paired characters facing the wrong way, so each is swapped for its
        // partner: "[a]" reversed is "]a[", and mirroring restores "[a]". Remove followed by
        // Insert keeps the length, so i stays valid.
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            char newValue2;
            if (c == '“')
            {
                newValue2 = '”';
            }
            else if (c == '”')
            {
                newValue2 = '“';
            }
            else if (c == '[')
            {
                newValue2 = ']';
            }
            else if (c == ']')
            {
                newValue2 = '[';
            }
            else if (c == '{')
            {
                newValue2 = '}';
            }
            else if (c == '}')
            {
                newValue2 = '{';
            }
            else if (c == '<')
            {
                newValue2 = '>';
            }
            else if (c == '>')
            {
                newValue2 = '<';
            }
            else
            {
                continue;
            }
            text = text.Remove(i, 1).Insert(i, newValue2.ToString());
        }
        return text;
    }

    public static string DecodeHexUnits(string A_0)
    {
        string result = "";
        // Up to four digits form one code unit, so "0041" gives "A", and this path skips
        // NormalizeDelimiters.
        if (A_0.Length <= HexUnitLength)
        {
            char c2 = (char)long.Parse(A_0, NumberStyles.HexNumber);
            result = string.Concat(c2);
        }
        else
        {
            string remaining = A_0.Replace(LanvoDex.Actions.PdfNamedAction.b("", 16), "");
            string decoded = "";
            // Longer input is cut into four-digit groups, so "00410042" gives "AB"; fewer than
            // four leftover digits are dropped.
            int count = remaining.Length / HexUnitLength;
            for (int i = 0; i < count; i++)
            {
                char c = (char)long.Parse(remaining.Substring(0, HexUnitLength), NumberStyles.HexNumber);
                remaining = remaining.Substring(HexUnitLength);
                decoded += c.ToString();
            }
            result = NormalizeDelimiters(decoded);
        }
        return result;
    }

    public static MemoryStream CopyToMemory(Stream A_0)
    {
        // Copies from the current position to the end in 32 KB chunks, then rewinds the copy and
        // restores the source position, so the source must support seeking.
        long position = A_0.Position;
        MemoryStream memoryStream = new MemoryStream();
        byte[] array = new byte[32768];
        int count;
        while ((count = A_0.Read(array, 0, array.Length)) > 0)
        {
            memoryStream.Write(array, 0, count);
        }
        memoryStream.Position = 0L;
        A_0.Position = position;
        return memoryStream;
    }
}
