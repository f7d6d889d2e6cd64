/*
 * Converts between bytes and strings and searches byte arrays; ArraysEqual and ContainsSequence
 * both test candidate positions through MatchesAt.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Text.RegularExpressions;

class ByteUtilities
{
    #region 
    public static string DecodeAscii(byte[] data)
    {
        // ASCII decoding turns each byte above 127 into '?'. The three replacements after it each
        // work on the output of the step before, so their order matters.
        string str = Encoding.ASCII.GetString(data);
        str = str.Replace(spr166.b(new long[] { -711486339405933222L, 2052006 }, 0x1ee64888, 2127083), spr166.b(new long[] { -1731516349114331752L, 0x6c6ba90000000L }, 0x1e7245aa, -1906393822));
        str = Regex.Replace(str, spr166.b(new long[] { 250879419983237833L, -5473112399177027817L }, 0x1e7245aa, -1906375704), spr166.b(new long[] { 250879419983237833L, -1212265242509239169L }, 0x1e7245aa, -1906375704));
        return Regex.Replace(str, spr166.b(new long[] { 2328015091238523611L, -3697561995714867458L }, 0x5bd0a51, -1874430898), spr166.b(new long[] { 147112726997119L, 8027347821635609179L }, 0x1e7245aa, -1906375704));
    }

    public static string BytesToString(byte[] data)
    {
        char[] chArray = new char[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            // Each byte maps to the char with the same code, 0 to 255, so StringToBytes undoes it.
            chArray[i] = (char)data[i];
        }
        return new string(chArray);
    }

    public static byte[] StringToBytes(string text)
    {
        byte[] buffer = new byte[text.Length];
        for (int i = 0; i < text.Length; i++)
        {
            // The cast keeps only the low 8 bits, so 0x141 becomes 0x41.
            buffer[i] = (byte)text[i];
        }
        return buffer;
    }

    public static bool ArraysEqual(byte[] first, byte[] second)
    {
        // With equal lengths, MatchesAt can only succeed at i = 0, so this amounts to a full
        // element-wise comparison. Two empty arrays give false.
        if (first.Length != second.Length)
        {
            return false;
        }
        for (int i = 0; i < first.Length; i++)
        {
            if (MatchesAt(first, i, second))
            {
                return true;
            }
        }
        return false;
    }

    public static bool ContainsSequence(byte[] data, byte[] sequence)
    {
        // Empty data skips the loop and gives false.
        int num = 0;
        while (num < data.Length)
        {
            if (MatchesAt(data, num, sequence))
            {
                return true;
            }
            num++;
        }
        return false;
    }

    public static bool MatchesAt(byte[] data, int start, byte[] sequence)
    {
        // With data length 5 and a 3-byte sequence, starts 0 to 2 are compared and start 3 returns
        // false.
        if ((start + sequence.Length) > data.Length)
        {
            return false;
        }
        for (int i = start; i < (start + sequence.Length); i++)
        {
            if (data[i] != sequence[i - start])
            {
                return false;
            }
        }
        return true;
    }
    #endregion
}
