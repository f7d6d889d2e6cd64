/*
 * Computes one decimal check digit for a digit string. Digits are weighted 3 and 1 alternately
 * from the right, with the rightmost weighted 3, and the result is the amount that brings the
 * weighted sum to a multiple of 10. Null, empty or whitespace-only input yields null.
 */
using System;
using System.Linq;

internal class LuhnCheckDigit : ICheckDigitCalculator
{
    private readonly string code;

    public LuhnCheckDigit(string code)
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
        int tripledDigitSum = 0;
        int plainDigitSum = 0;
        string text = data;
        char[] array = text.ToCharArray();
        // Reversing lets index parity pick the weight: even indexes, starting at the rightmost
        // digit, are tripled.
        Array.Reverse(array);
        text = new string(array);
        for (int i = 0; i < text.Length; i++)
        {
            if (i % 2 == 0)
            {
                // int.Parse on each character throws for any non-digit.
                tripledDigitSum += int.Parse(text[i].ToString());
            }
            else
            {
                plainDigitSum += int.Parse(text[i].ToString());
            }
        }
        int sumRemainder = (3 * tripledDigitSum + plainDigitSum) % 10;
        // Example: "123" gives a tripled sum of 3+1=4 and a plain sum of 2, so 12+2=14, remainder
        // 4, check "6". The outer % 10 turns a remainder of 0 into "0" instead of "10".
        return ((10 - sumRemainder) % 10).ToString();
    }
}
