using System;

/// <summary>
/// Computes a modulus-11 check digit from the first eight characters, which are multiplied by fixed
/// weights.
/// </summary>
internal class Mod11CheckDigit2 : EncodedSegment
{
    private readonly string digits;

    public Mod11CheckDigit2(string digits)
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
        int[] weights = new int[] { 8, 6, 4, 2, 3, 5, 9, 7 };
        int sum = 0;
        // Only eight characters are read. Shorter input throws IndexOutOfRangeException, and extra
        // characters are ignored.
        for (int i = 0; i < weights.Length; i++)
        {
            sum += (text[i] - '0') * weights[i];
        }
        // For "00000001" the sum is 7 and the result is 4. A remainder of 1 gives 10, which maps
        // to 0, and a remainder of 0 gives 11, which maps to 5.
        int checkDigit = 11 - (sum % 11);
        if (checkDigit == 10)
        {
            checkDigit = 0;
        }
        if (checkDigit == 11)
        {
            checkDigit = 5;
        }
        return checkDigit.ToString();
    }
}
