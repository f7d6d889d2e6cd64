/*
 * Computes a weighted sum of a digit string mod 11, with weights 2, 3, 4 and so on from the left,
 * and returns the remainder as text; null, empty or whitespace-only input yields null.
 */
using System;

internal class Mod11CheckDigit : ICheckDigitCalculator
{
    private readonly string code;

    public Mod11CheckDigit(string code)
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
            int num2 = int.Parse(data[i].ToString());
            num += num2 * (i + 2);
        }
        // The result is the raw remainder, so it can be two characters: "5" gives 5*2=10 and
        // returns "10", while "123" gives 2+6+12=20 and returns "9".
        return (num % 11).ToString();
    }
}
