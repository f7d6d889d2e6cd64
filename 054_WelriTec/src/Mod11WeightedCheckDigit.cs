/*
 * Computes one check digit from the first eight characters of a string, using fixed weights and a
 * mod-11 rule; null, empty or whitespace-only input yields null.
 */
using System;

internal class Mod11WeightedCheckDigit : ICheckDigitCalculator
{
    private readonly string code;

    public Mod11WeightedCheckDigit(string code)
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
   /// <summary>
   /// There is one weight per position, so the array's length fixes how many characters are read.
   /// Shorter input makes text[i] throw, and characters past the eighth are ignored.
   /// </summary>
   static readonly int[] Weights = new int[]
    {
        8,
        6,
        4,
        2,
        3,
        5,
        9,
        7
    };
    /// <summary>
    /// Example: "12345678" sums to 8+12+12+8+15+30+63+56=204; 204 mod 11 is 6, and 11-6 gives the
    /// check "5".
    /// </summary>
    private string ComputeCheckDigit(string data)
    {
        string text = data;
        int num = 0;
        for (int i = 0; i < Weights.Length; i++)
        {
            // Subtracting 48 ('0') turns a digit character into its value; other characters are
            // not checked.
            num += (text[i] - 48) * Weights[i];
        }
        // num3 ends as num mod 11 through integer division and is then subtracted from 11. A
        // remainder of 1 gives 10, mapped to 0, and a remainder of 0 gives 11, mapped to 5.
        int num2 = num / 11;
        int num3 = num - num2 * 11;
        num3 = 11 - num3;
        if (num3 == 10)
        {
            num3 = 0;
        }
        if (num3 == 11)
        {
            num3 = 5;
        }
        return num3.ToString();
    }
}
