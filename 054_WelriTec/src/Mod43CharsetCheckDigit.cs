/*
 * Computes one mod-43 check character by summing character values without weights. Digits count
 * 0-9, letters 10-35 with lower case counted like upper case, and the eight symbols "-%$*.+ /"
 * 36-43. Any other character is skipped. The remainder maps back to a digit, capital or symbol,
 * and null, empty or whitespace-only input yields null.
 */
using System;

internal class Mod43CharsetCheckDigit : ICheckDigitCalculator
{
    private readonly string code;

    public Mod43CharsetCheckDigit(string code)
    {
        this.code = code;
    }

    public string ComputeCheckDigits()
    {
        if (this.code != null && !(this.code.Trim() == ""))
        {
            return this.ComputeCheckDigit(this.code);
        }
        return null;
    }

    private string ComputeCheckDigit(string data)
    {
        int num = 0;
        for (int i = 0; i < data.Length; i++)
        {
            char c = data[i];
            if ("0123456789".IndexOf(c.ToString(), StringComparison.Ordinal) > -1)
            {
                num += "0123456789".IndexOf(c);
            }
            else if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(c.ToString(), StringComparison.Ordinal) > -1)
            {
                int num2 = c - 65 + "0123456789".Length;
                num += num2;
            }
            else if ("abcdefghijklmnopqrstuvwxyz".IndexOf(c.ToString(), StringComparison.Ordinal) > -1)
            {
                // Subtracting 32 moves a lower-case letter onto its capital, so "a" and "A" both
                // count 10.
                int num3 = (c - 32 - 65) + "0123456789".Length;
                num += num3;
            }
            else if ("-%$*.+ /".IndexOf(c.ToString(), StringComparison.Ordinal) > -1)
            {
                // Symbols take their index in this string plus 36, so "-" is 36 and "/" is 43,
                // which is 0 mod 43.
                num += "-%$*.+ /".IndexOf(c) + 36;
            }
        }
        // Example: "Z%" sums to 35+37=72, which is 29 mod 43 and maps to the capital "T";
        // remainders 36-42 pick from the symbol string.
        int num4 = num % 43;
        char ch;
        if (num4 < 10)
        {
            ch = (char)(48 + num4);
            return ch.ToString();
        }
        if (num4 < 36)
        {
            ch = (char)(65 + (num4 - 10));
            return ch.ToString();
        }
        ch = "-%$*.+ /"[num4 - 36];
        return ch.ToString();
    }
}
