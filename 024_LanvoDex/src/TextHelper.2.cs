/*
 * Static helpers that cannot be instantiated: validating a file path, copying a stream into
 * memory, resolving PDF primitives or references to numbers and names, undoing two-digit hex
 * escapes, reversing strings, regex matching, per-character Hebrew mapping and repairing reversed
 * text. NormalizeQuotes reverses a string with ReverseString, restores the order of regex-matched
 * runs and swaps mirrored quote and bracket pairs. DecodeHexUnicode passes its multi-character
 * results through NormalizeQuotes. Patterns and marker strings come from S3B4viAPVBk5dqfaabl.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

internal partial class TextHelper
{
    private const int HexCharCount = 4;
    private const int BufferSize = 81920;

    private TextHelper()
    {
    }
    /// <summary>
    /// Resolves path against the current directory with Path.GetFullPath. A null path throws
    /// ArgumentNullException and a missing file throws FileNotFoundException, so a returned value
    /// is an absolute path to a file that existed at the check.
    /// </summary>
    public static string GetExistingFilePath(string path)
    {
        string ret = null;
        if (path == null)
        {
            throw new ArgumentNullException(S3B4viAPVBk5dqfaabl(0x75Ac3223 ^ 0x75Ac3276));
        }

        ret = Path.GetFullPath(path);

        if (!File.Exists(ret))
        {
            throw new FileNotFoundException(S3B4viAPVBk5dqfaabl(0x122B4A7C ^ 0x122B4A38));
        }

        return ret;
    }

    /// <summary>
    /// Copies from the stream's current position to its end, not from the start, then restores that
    /// position so the source looks unread; setting Position requires a seekable stream. The copy
    /// is returned at position 0 and is the caller's to dispose.
    /// </summary>
    public static MemoryStream CopyToMemoryStream(Stream fs)
    {
        long currentPosition = fs.Position;
        MemoryStream mems = new MemoryStream();
        Byte[] buffer = new Byte[32768];

        int copyed = 0;


        while ((copyed = fs.Read(buffer, 0, buffer.Length)) > 0)
            mems.Write(buffer, 0, copyed);

        mems.Position = 0;
        fs.Position = currentPosition;

        return mems;

    }
    /// <summary>
    /// Anything other than a number or a reference yields a new PdfNumber of 0; a reference whose
    /// algn() result is not a PdfNumber yields null because of the as cast.
    /// </summary>
    public static PdfNumber ToPdfNumber(IPdfPrimitive primitive)
    {
        PdfNumber ret = new PdfNumber(0);
        if (primitive is PdfNumber)
        {
            ret = primitive as PdfNumber;
        }
        else if (primitive is PdfReference)
        {
            ret = (primitive as PdfReference).algn() as PdfNumber;
        }
        return ret;
    }

    /// <summary>
    /// Each '#' plus two hex digits is decoded: values up to 127 become that ASCII character, and
    /// higher values keep their three-character escape. For example, A#20B becomes A B while #E9
    /// stays #E9. Non-hex digits make Convert.ToByte throw, and fewer than two characters after a
    /// '#' make Substring throw.
    /// </summary>
    public static string UnescapeHex(string path)
    {
        if (path == null)
        {
            return path;
        }

        // Strings lacking this marker are returned as given, skipping the rebuild.
        if (!path.Contains(S3B4viAPVBk5dqfaabl(0x6692FD3A ^ 0x6692FD2E)))
        {
            return path;
        }

        string ret = "";
        int index = 0;
        while (index < path.Length)
        {
            if (path[index] == '#')
            {
                byte buf = Convert.ToByte(path.Substring(index + 1, 2), 16);
                if (buf <= 127)
                {
                    ret = ret + (char)buf;
                }
                else
                {
                    ret = ret + path.Substring(index, 3);
                }
                index += 3;
            }
            else
            {
                ret = ret + path[index];
                index++;
            }
        }
        return ret;
    }
    public static string ReverseString(string str)
    {
        if (str == null)
            return null;
        string ret = "";
        // Works on UTF-16 code units one at a time, from last to first.
        for (int i = str.Length - 1; i >= 0; i--)
        {
            ret = ret + str[i];
        }
        return ret;
    }

    public static bool IsMatchPattern(string EmailAddress)
    {
        if (EmailAddress == null)
        {
            return false;
        }
        // Returns exactly what Regex.IsMatch reports for this pattern; a null address has already
        // returned false before any matching.
        string regexEmail = S3B4viAPVBk5dqfaabl(0x041D399 ^ 0x041D3B3);
        {
            if ((System.Text.RegularExpressions.Regex.IsMatch(EmailAddress, regexEmail)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public static string ConvertHebrewText(string str)
    {
        // Each character is converted on its own and the results are appended in order; a null str
        // throws at ToCharArray.
        StringBuilder str2 = new StringBuilder();

        char[] str1 = str.ToCharArray();
        for (int i = 0; i < str1.Length; i++)
        {
            str2.Append(LanvoDex.HebrewConvert.Instance.Convert(str1[i]));
        }
        return str2.ToString();
    }

    public static string NormalizeQuotes(String str)
    {
        if (str == null)
        {
            return null;
        }

        String regexString = S3B4viAPVBk5dqfaabl(0x14F7BD68 ^ 0x14F7BD42);
        if (!Regex.IsMatch(str, regexString))
        {
            return str;
        }

        // The whole string is reversed, then each regex match in the reversed text is reversed
        // back, so matched runs read in their original order; Replace changes every copy of a
        // matched run, not only the matched position.
        string result = ReverseString(str);
        MatchCollection matchs = Regex.Matches(result, regexString);

        if (matchs != null && matchs.Count > 0)
        {
            foreach (Match m in matchs)
            {
                string tempString = m.Value;
                string newString = ReverseString(tempString);
                result = result.Replace(tempString, newString);
            }
        }

        // The pattern runs again on the string the first pass produced, and the same
        // reverse-and-replace is applied to those matches.
        matchs = Regex.Matches(result, regexString);

        if (matchs != null && matchs.Count > 0)
        {
            foreach (Match m in matchs)
            {
                string tempString = m.Value;
                string newString = ReverseString(tempString);
                result = result.Replace(tempString, newString);
            }
        }

        char ch, tempch;

        // A hit on either half of a mirrored pair replaces every occurrence of that character in
        // the whole string with its partner, so later positions see text that is already swapped;
        // for example a“b becomes a”b.
        for (int x = 0; x < result.Length; x++)
        {
            char current = result[x];

            ch = '“';
            tempch = '”';
            if (current == ch)
            {
                result = result.Replace(ch, tempch);
                continue;
            }
            if (current == tempch)
            {
                result = result.Replace(tempch, ch);
                continue;
            }

            ch = '[';
            tempch = ']';
            if (current == ch)
            {
                result = result.Replace(ch, tempch);
                continue;
            }
            if (current == tempch)
            {
                result = result.Replace(tempch, ch);
                continue;
            }

            ch = '{';
            tempch = '}';
            if (current == ch)
            {
                result = result.Replace(ch, tempch);
                continue;
            }
            if (current == tempch)
            {
                result = result.Replace(tempch, ch);
                continue;
            }

            ch = '<';
            tempch = '>';
            // The angle-bracket pair is checked last, so no continue is needed after it.
            if (current == ch)
            {
                result = result.Replace(ch, tempch);
            }
            else if (current == tempch)
            {
                result = result.Replace(tempch, ch);
            }
        }

        return result;
    }

    public static string DecodeHexUnicode(string str)
    {
        string ret = "";
        // Up to four characters are read as one hex code, so 41 becomes A; empty input makes
        // long.Parse throw.
        if (str.Length <= HexCharCount)
        {
            char ch = (char)long.Parse(str, NumberStyles.HexNumber);
            ret = ch.ToString();
        }
        else
        {
            // Longer input has the string from PdfNamedAction.b removed and is then read four hex
            // digits per character. count rounds down, so leftover digits are dropped: 00410042
            // becomes AB before NormalizeQuotes runs, when the removed string does not occur.
            string hex = str.Replace(LanvoDex.Actions.PdfNamedAction.b("", 4), "");
            string text = "";
            int count = hex.Length / HexCharCount;
            for (int i = 0; i < count; i++)
            {
                char ch = (char)long.Parse(hex.Substring(0, HexCharCount), NumberStyles.HexNumber);
                hex = hex.Substring(HexCharCount);
                text += ch.ToString();
            }
            ret = NormalizeQuotes(text);
        }
        return ret;
    }


    /// <summary>
    /// Returns a PdfName: a primitive that is neither a name nor a reference gives an empty
    /// PdfName, and a reference resolving to something other than a PdfName gives null.
    /// </summary>
    public static PdfName ToPdfString(IPdfPrimitive primitive)
    {
        if (primitive is PdfName)
        {
            return primitive as PdfName;
        }
        else if (primitive is PdfReference)
        {
            return (primitive as PdfReference).algn() as PdfName;
        }
        return new PdfName(string.Empty);
    }
}
