using System;
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// converts numbers, colors and versions to and from strings.
/// </summary>
internal class FormatConverter
{
    private static readonly char[] TrimChars;

    private FormatConverter()
    {
    }

    /// <summary>
    /// replaces the level placeholders in the specified input.
    /// </summary>
    /// <param name="input">the input.</param>
    /// <returns></returns>
    internal static string ReplaceLevelPlaceholders(string input)
    {
        int i = 0;

        while (true)
        {
            if (i >= 9)
            {
                break;
            }

            input = input.Replace(((char)i).ToString(), FormatLevelNumber(i));

            i++;
        }

        return input;
    }

    /// <summary>
    /// formats the level text of the specified value.
    /// </summary>
    /// <param name="value">the value.</param>
    /// <returns></returns>
    internal static string FormatLevelText(md value)
    {
        const int key = 12;

        string ident = value.ᜄ();
        int[] gt = value.ᜈ();
        ListPatternType[] sd = value.ᜂ();

        StringBuilder output = new StringBuilder();

        int sti = 0;
        int sdi = 0;

        while (true)
        {
            if (sti >= ident.Length)
            {
                break;
            }

            output.Append(FormatLevelNumber(ident[sti++]));
            output.Append(BookmarkStart.b("file", key));
            output.Append(sprẩ.ᜍ(gt[sdi]));
            output.Append(BookmarkStart.b("file", key));
            output.Append(sprẩ.ᜍ((int)sd[sdi]));
            output.Append(BookmarkStart.b("file", key));

            if (sti < ident.Length && ident[sti] > 8)
            {
                output.Append(ident[sti]);
                sti++;
            }

            sdi++;
        }

        return output.ToString();
    }

    /// <summary>
    /// numbers the index.
    /// </summary>
    /// <param name="index">the index.</param>
    /// <returns></returns>
    internal static string FormatLevelNumber(int index)
    {
        const int key = 2;

        return string.Format(BookmarkStart.b("file", key), index + 1);
    }

    /// <summary>
    /// numbers the path.
    /// </summary>
    /// <param name="path">the path.</param>
    /// <returns></returns>
    internal static string JoinNumbers(int[] path)
    {
        StringBuilder sb;
        int i;

        sb = new StringBuilder();
        i = 0;

        while (true)
        {
            if (i < path.Length)
            {
                sb.Append(sprẩ.ᜍ(path[i]));
                sb.Append(',');

                i++;

                continue;
            }

            if (sb.Length > 0)
            {
                sb.Length -= 1;
            }

            break;
        }

        return sb.ToString();
    }

    /// <summary>
    /// numbers the specified data.
    /// </summary>
    /// <param name="data">the data.</param>
    /// <param name="length">the length.</param>
    /// <returns></returns>
    internal static string ToHexString(byte[] data, int length)
    {
        return Utilities2.BytesToHex(data, length, 4, true);
    }

    /// <summary>
    /// numbers the specified number.
    /// </summary>
    /// <param name="number">the number.</param>
    /// <returns></returns>
    internal static string IntToHex(int number)
    {
        return sprẩ.ᜀ(number);
    }

    /// <summary>
    /// numbers the specified value.
    /// </summary>
    /// <param name="value">the value.</param>
    /// <returns></returns>
    internal static string ObjectToHex(object value)
    {
        if (value is int)
        {
            return sprẩ.ᜀ((int)value);
        }

        return null;
    }

    /// <summary>
    /// parses the specified token.
    /// </summary>
    /// <param name="token">the token.</param>
    /// <returns></returns>
    internal static int ParseToken(string token)
    {
        return sprẩ.ᜃ(token);
    }

    /// <summary>
    /// parses the specified hex string.
    /// </summary>
    /// <param name="str">the string.</param>
    /// <returns></returns>
    internal static int ParseHex(string str)
    {
        return sprẩ.ᜄ(str);
    }

    /// <summary>
    /// numbers the specified value.
    /// </summary>
    /// <param name="value">the value.</param>
    /// <returns></returns>
    internal static int ParseInt32Value(string value)
    {
        if (value.Length == 8)
        {
            return ParseHex(value);
        }

        if (Utilities2.ᜅ(value))
        {
            return (int)(sprẩ.ᜅ(value) & 0xffffffff);
        }

        return ParseHex(value);
    }

    /// <summary>
    /// forwards the specified value.
    /// </summary>
    /// <param name="value">the value.</param>
    /// <param name="buffer">the buffer.</param>
    /// <param name="offset">the offset.</param>
    internal static void HexToBytes(string value, byte[] buffer, int offset)
    {
        int i = 0;

        while (true)
        {
            if (i < value.Length)
            {
                buffer[offset++] = (byte)(sprẩ.ᜄ(value.Substring(i, 2)));
                i += 2;

                continue;
            }

            break;
        }
    }

    /// <summary>
    /// reverses the specified value.
    /// </summary>
    /// <param name="value">the value.</param>
    /// <param name="buffer">the buffer.</param>
    /// <param name="index">the index.</param>
    internal static void HexToBytesReversed(string value, byte[] buffer, int index)
    {
        index = index + value.Length / 2 - 1;

        int i = 0;

        while (true)
        {
            if (i < value.Length)
            {
                buffer[index--] = (byte)(sprẩ.ᜄ(value.Substring(i, 2)));
                i += 2;

                continue;
            }

            break;
        }
    }

    /// <summary>
    /// Hexes the specified color.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns></returns>
    internal static string ColorToHex(System.Drawing.Color color)
    {
        const int key = 13;

        if (color.IsEmpty)
        {
            return BookmarkStart.b("file", key);
        }

        return sprẩ.ᜀ(color.ToArgb()).Substring(2);
    }

    /// <summary>
    /// Parses the color from string.
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns></returns>
    internal static System.Drawing.Color ParseColor(string str)
    {
        const int key = 18;

        str = str.ToLower();

        if (str == BookmarkStart.b("file", key))
        {
            return System.Drawing.Color.Empty;
        }

        str = str.Trim(TrimChars);

        if (IsHexColor(str))
        {
            return ColorFromHex(str);
        }

        return System.Drawing.Color.FromName(str);
    }

    /// <summary>
    /// parses the color from number.
    /// </summary>
    /// <param name="number">the number.</param>
    /// <returns></returns>
    private static Color ColorFromHex(string number)
    {
        int value = ParseHex(number);
        int r, g, b;

        r = (value & 0x00FF0000) >> 16;
        g = (value & 0x0000FF00) >> 8;
        b = (value & 0x000000FF);

        return System.Drawing.Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// determines whether the specified number is hex number.
    /// </summary>
    /// <param name="number">the number.</param>
    /// <returns></returns>
    private static bool IsHexColor(string number)
    {
        if (number.Length != 6)
        {
            return false;
        }

        for (int i = 0; i < number.Length; i++)
        {
            if (!Utilities2.IsHexDigit(number[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// formats the specified version.
    /// </summary>
    /// <param name="version">the version.</param>
    /// <returns></returns>
    internal static string VersionToString(int version)
    {
        int r, g;
        string s;

        const int output = 4;

        r = (version >> 0x10);
        g = (version % 0x10000);
        s = sprẩ.ᜍ(r);
        s = string.Format(BookmarkStart.b("file", output), s, sprẩ.ᜉ(g));

        return s;
    }

    /// <summary>
    /// parses the version from the specified token.
    /// </summary>
    /// <param name="token">the token.</param>
    /// <returns></returns>
    internal static int ParseVersion(string token)
    {
        string[] elements;
        int k;
        int m;
        int i = 0;

        if (Utilities2.ᜋ(token))
        {
            elements = token.Split(new char[] { '.' });
            k = sprẩ.ᜑ(elements[0]);
            m = 0;

            if (elements.Length > 1)
            {
                m = sprẩ.ᜑ(elements[1]);
            }

            i = k << 0x10 | m;
        }

        return i;
    }

    /// <summary>
    /// numbers the specified data.
    /// </summary>
    /// <param name="data">the data.</param>
    /// <returns></returns>
    internal static string BytesToText(byte[] data)
    {
        const int output = 12;

        return kr.ᜀ(data, BookmarkStart.b("file", output));
    }

    /// <summary>
    /// parses the trailing digits of the specified number.
    /// </summary>
    /// <param name="number">the number.</param>
    /// <returns></returns>
    internal static int ParseTrailingNumber(string number)
    {
        int i;

        if (!Utilities2.ᜋ(number))
        {
            return int.MinValue;
        }

        i = number.Length - 1;

        while (i >= 0 && number[i] >= '0' && number[i] <= '9')
        {
            i--;
        }

        return sprẩ.ᜊ(number.Substring(i + 1));
    }

    /// <summary>
    /// Initializes the <see cref="FormatConverter"/> class.
    /// </summary>
    static FormatConverter()
    {
        TrimChars = new char[] { '#' };
    }
}
