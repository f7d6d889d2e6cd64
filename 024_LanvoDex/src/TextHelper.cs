using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal class TextHelper
{
    private const int HexCharLength = 4;

    private const int DefaultBufferSize = 81920;

    private TextHelper()
    {
    }

    internal static string ResolveFilePath(string fileName)
    {
        string fullPath;

        if (fileName == null)
        {
            throw new ArgumentNullException("Filename");
        }

        // The relative name is resolved against the current directory before the existence check,
        // so callers always get an absolute path back.
        fullPath = Path.GetFullPath(fileName);
        if (!File.Exists(fullPath))
        {
            throw new FileNotFoundException("File not found");
        }

        return fullPath;
    }

    /// <summary>
    /// Returns a zero PdfNumber for any other object type; a reference that resolves to something
    /// other than a number yields null through the as cast.
    /// </summary>
    public static PdfNumber ResolveInteger(PdfObject2 value)
    {
        PdfNumber number = new PdfNumber(0);
        if (value is PdfNumber)
        {
            number = value as PdfNumber;
        }
        else if (value is PdfReference)
        {
            number = (value as PdfReference).ambg() as PdfNumber;
        }

        return number;
    }

    public static string DecodeHexEscapes(string name)
    {
        if (name == null || !name.Contains(""))
        {
            return name;
        }

        string result = "";
        int index = 0;
        while (index < name.Length)
        {
            // A '#' must be followed by two hex digits; otherwise Substring or Convert.ToByte
            // throws.
            if (name[index] == '#')
            {
                byte code = Convert.ToByte(name.Substring(index + 1, 2), 16);
                // Codes above 127 are kept as their original three characters, so "#41" becomes
                // "A" while "#E9" stays "#E9".
                if (code > 127)
                {
                    result += name.Substring(index, 3);
                }
                else
                {
                    result += ((char)code).ToString();
                }

                index += 3;
            }
            else
            {
                result += name[index].ToString();
                index++;
            }
        }

        return result;
    }

    public static PdfName ResolveText(PdfObject2 value)
    {
        // Defaults to an empty name for other object types; a reference to a non-name yields null.
        PdfName name = new PdfName(string.Empty);
        if (value is PdfName)
        {
            name = value as PdfName;
        }
        else if (value is PdfReference)
        {
            name = (value as PdfReference).ambg() as PdfName;
        }

        return name;
    }

    public static string ReverseString(string text)
    {
        if (text == null)
        {
            return null;
        }

        string result = "";
        for (int i = text.Length - 1; i >= 0; i--)
        {
            result += text[i].ToString();
        }

        return result;
    }

    public static bool IsValidPattern(string text)
    {
        if (text == null)
        {
            return false;
        }

        string pattern = "";
        return Regex.IsMatch(text, pattern);
    }

    /// <summary>
    /// Maps each character on its own through the shared HebrewConvert instance and joins the
    /// results in order.
    /// </summary>
    internal static string ConvertHebrew(string text)
    {
        StringBuilder builder = new StringBuilder();
        foreach (char c in text)
        {
            builder.Append(LanvoDex.HebrewConvert.Instance.Convert(c));
        }

        return builder.ToString();
    }

    public static string NormalizeQuotes(string text)
    {
        if (text == null)
        {
            return null;
        }

        // Text with no Hebrew letters is returned unchanged.
        if (!Regex.IsMatch(text, "\\p{IsHebrew}+"))
        {
            return text;
        }

        // The whole string is reversed, then each Hebrew run is reversed back, so runs keep their
        // own letter order while their sequence is flipped; in "ab CD", with C and D Hebrew, the
        // result is "CD ba".
        string input = ReverseString(text);
        MatchCollection matchCollection = Regex.Matches(input, "\\p{IsHebrew}+");
        foreach (Match item in matchCollection)
        {
            string value = item.Value;
            input = input.Replace(value, ReverseString(value));
        }

        matchCollection = Regex.Matches(input, "\\p{IsHebrewPresentationFormsB}+");
        foreach (Match item2 in matchCollection)
        {
            string value2 = item2.Value;
            input = input.Replace(value2, ReverseString(value2));
        }

        // Each Replace acts on the whole string, so every occurrence of a bracket or quote is
        // mirrored to its partner to suit the reversed reading direction.
        for (int i = 0; i < input.Length; i++)
        {
            char c = input[i];
            if (c == '“')
            {
                input = input.Replace('“', '”');
            }
            else if (c == '”')
            {
                input = input.Replace('”', '“');
            }
            else if (c == '[')
            {
                input = input.Replace('[', ']');
            }
            else if (c == ']')
            {
                input = input.Replace(']', '[');
            }
            else if (c == '{')
            {
                input = input.Replace('{', '}');
            }
            else if (c == '}')
            {
                input = input.Replace('}', '{');
            }
            else if (c == '<')
            {
                input = input.Replace('<', '>');
            }
            else if (c == '>')
            {
                input = input.Replace('>', '<');
            }
        }

        return input;
    }

    public static string ParseHexString(string hex)
    {
        string result = "";
        if (hex.Length <= HexCharLength)
        {
            char c = (char)long.Parse(hex, NumberStyles.HexNumber);
            result = c.ToString();
        }
        else
        {
            // After each two-backslash-u sequence is removed, the digits are read four at a time,
            // and any leftover of fewer than four digits is dropped; "00410042" becomes "AB".
            string digits = hex.Replace("\\\\u", "");
            string text = "";
            int count = digits.Length / HexCharLength;
            for (int i = 0; i < count; i++)
            {
                char c2 = (char)long.Parse(digits.Substring(0, HexCharLength), NumberStyles.HexNumber);
                digits = digits.Substring(HexCharLength);
                text += c2.ToString();
            }

            result = NormalizeQuotes(text);
        }

        return result;
    }

    public static MemoryStream CopyToMemory(Stream stream)
    {
        // Copies from the current position to the end and then restores that position, so the
        // source stream must support seeking.
        long position = stream.Position;
        MemoryStream memoryStream = new MemoryStream();
        byte[] buffer = new byte[32768];
        int read;
        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
            memoryStream.Write(buffer, 0, read);
        }

        // The copy is rewound so callers can read it from the start.
        memoryStream.Position = 0L;
        stream.Position = position;
        return memoryStream;
    }
}
