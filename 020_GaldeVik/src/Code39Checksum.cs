/*
 * Computes a modulo 43 check character for text. Each character found in a lookup string adds a
 * value to a running sum, and the sum's remainder is mapped back to a character. Null or blank
 * input gives null, and characters that match no branch add nothing.
 */
using System;
using GaldeVik.WebUI;

internal class Code39Checksum : CheckDigitBase
{
    private readonly string data;

    public Code39Checksum(string data)
    {
        this.data = data;
    }

    internal override string Compute()
    {
        if (data == null || data.Trim() == "")
            return null;
        return Calculate(data);
    }

    private string Calculate(string value)
    {
        int sum = 0;
        for (int i = 0; i < value.Length; i++)
        {
            char c = value[i];
            if (BarCodeHtmlHelper.DecodeString("", 8).IndexOf(c.ToString()) > -1)
            {
                // The character's position in the lookup string is added to the sum.
                sum += BarCodeHtmlHelper.DecodeString("", 8).IndexOf(c);
            }
            else if (BarCodeHtmlHelper.DecodeString("", 8).IndexOf(c.ToString()) > -1)
            {
                // Subtracting 65 offsets the character from 'A', and the result is shifted by the
                // length of the lookup string.
                sum += c - 65 + BarCodeHtmlHelper.DecodeString("", 8).Length;
            }
            else if (BarCodeHtmlHelper.DecodeString("", 8).IndexOf(c.ToString()) > -1)
            {
                sum += c - 32 - 65 + BarCodeHtmlHelper.DecodeString("", 8).Length;
            }
            else if (BarCodeHtmlHelper.DecodeString("", 8).IndexOf(c.ToString()) > -1)
            {
                sum += BarCodeHtmlHelper.DecodeString("", 8).IndexOf(c) + 36;
            }
        }

        // Remainders 0 to 9 map to '0' to '9' (48 is '0'), 10 to 35 map to 'A' to 'Z' (65 is 'A'),
        // and 36 to 42 index the lookup string; a sum of 100 gives remainder 14 and 'E'.
        int remainder = sum % 43;
        if (remainder < 10)
            return ((char)(48 + remainder)).ToString();
        if (remainder < 36)
            return ((char)(65 + remainder - 10)).ToString();
        return BarCodeHtmlHelper.DecodeString("", 8)[remainder - 36].ToString();
    }
}
