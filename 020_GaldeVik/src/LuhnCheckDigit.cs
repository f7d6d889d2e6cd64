/*
 * Computes a Luhn-style check digit for a digit string. GetText returns null for null or blank
 * input. Calculate reverses the digits and splits them by position. It doubles the digits in even
 * positions, counted from the right, as one number, then adds the digit sums of that doubled
 * number and of the odd-position digits.
 */
using System;
using GaldeVik.WebUI;

internal class LuhnCheckDigit : EncodedSegment
{
    private readonly string digits;

    public LuhnCheckDigit(string digits)
    {
        this.digits = digits;
    }

    internal override string GetText()
    {
        if ((this.digits == null) || (this.digits.Trim() == ""))
        {
            return null;
        }
        return this.Calculate(this.digits);
    }

    private string Calculate(string text)
    {
        char[] chars = text.ToCharArray();
        Array.Reverse(chars);
        string reversed = new string(chars);

        string evenPositions = "";
        string oddPositions = "";
        for (int i = 0; i < reversed.Length; i++)
        {
            // Index 0 of the reversed string is the rightmost digit, so it goes into evenPositions
            // and is doubled.
            if (i % 2 != 0)
            {
                oddPositions = string.Concat(oddPositions, reversed[i]);
            }
            else
            {
                evenPositions = string.Concat(evenPositions, reversed[i]);
            }
        }

        // The even-position digits are parsed as one number, so they must fit in an int. For "12"
        // the even part is "2", which doubles to 4. Adding the odd digit 1 gives a total of 5, so
        // the check digit is 5.
        int doubled = int.Parse(evenPositions) * 2;
        evenPositions = doubled.ToString();
        int doubledSum = 0;
        foreach (char c in evenPositions)
        {
            doubledSum += c - '0';
        }

        int oddSum = 0;
        foreach (char c in oddPositions)
        {
            oddSum += c - '0';
        }

        int total = oddSum + doubledSum;
        if (total % 10 == 0)
        {
            // A total divisible by 10 returns this call's result instead of a computed digit.
            return BarCodeHtmlHelper.DecodeString("", 8);
        }
        int checkDigit = 10 - total % 10;
        return checkDigit.ToString();
    }
}
