/*
 * Computes a mod-11 check value for a string of digits, returning null for null or blank input.
 */
using System;

internal class Mod11CheckDigit3 : CheckDigitBase
{
    private readonly string data;
    public Mod11CheckDigit3(string data)
    {
        this.data = data;
    }
    internal override string Compute()
    {
        if (data != null && !(data.Trim() == ""))
        {
            return CalculateMod11(data);
        }
        return null;
    }
    private string CalculateMod11(string text)
    {
        int sum = 0;
        int index = 0;
        while (index < text.Length)
        {
            char c = text[index];
            int digit = int.Parse(c.ToString());
            // Weights start at 2 for the first character: "123" sums 2+6+12 = 20, which gives "9".
            // Results run from "0" to "10", and a non-digit makes int.Parse throw.
            sum += digit * (index + 2);
            index++;
        }
        return (sum % 11).ToString();
    }
}
