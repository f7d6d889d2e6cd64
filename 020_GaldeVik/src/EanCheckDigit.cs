/*
 * Computes a check digit for a digit string using alternating weights of 3 and 1. GetText returns
 * null for null or blank input and otherwise calls Calculate.
 */
using System;
using GaldeVik.WebUI;

internal class EanCheckDigit : EncodedSegment
{
    private readonly string digits;

    public EanCheckDigit(string digits)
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
        // Weights are set from the right, so the last digit always gets 3. For "12345" the weights
        // are 3,1,3,1,3, the sum is 33, the remainder is 3, and the check digit is 7.
        int[] weights = new int[text.Length];
        for (int i = weights.Length - 1; i >= 0; i--)
        {
            if (i == weights.Length - 1)
            {
                weights[i] = 3;
            }
            else
            {
                weights[i] = weights[i + 1] == 3 ? 1 : 3;
            }
        }

        int sum = 0;
        for (int i = 0; i < text.Length; i++)
        {
            // A non-digit character makes int.Parse throw here.
            int digit = int.Parse(text[i].ToString());
            sum += digit * weights[i];
        }

        int remainder = sum % 10;
        if (remainder == 0)
        {
            // When the remainder is zero, the result comes from this call rather than from 10 -
            // remainder.
            return BarCodeHtmlHelper.DecodeString("", 9);
        }
        int checkDigit = 10 - remainder;
        return checkDigit.ToString();
    }
}
