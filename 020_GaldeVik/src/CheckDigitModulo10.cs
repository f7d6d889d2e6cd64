/*
 * Computes a modulo 10 check digit over a string of decimal digits, weighting them 3 and 1
 * alternately with 3 on the rightmost digit. Compute returns null for null or blank input and
 * otherwise passes the text to Calculate. Ean13Checksum reuses the same rule unchanged.
 */
using System;
using GaldeVik.WebUI;

/// <summary>
/// Represents a Modulo 10 check digit
/// </summary>
internal class Mod10Checksum : CheckDigitBase
{
    private readonly string data;

    /// <summary>
    /// Build a new instance
    /// </summary>
    /// <param name="data">The data</param>
    public Mod10Checksum(string data)
    {
        this.data = data;
    }

    #region CheckDigitBase Members

    /// <summary>
    /// Gets the parity character
    /// </summary>
    /// <returns>The parity character</returns>
    internal override string Compute()
    {
        if (data == null || data.Trim() == "")
            return null;
        return Calculate(data);
    }

    #endregion

    private string Calculate(string value)
    {
        int[] weights = new int[value.Length];
        // Weights are filled right to left so the last digit always gets 3; for "123" the weights
        // are 3, 1, 3.
        for (int i = weights.Length - 1; i >= 0; i--)
        {
            if (i == weights.Length - 1)
                weights[i] = 3;
            else
                weights[i] = weights[i + 1] == 3 ? 1 : 3;
        }

        int sum = 0;
        for (int i = 0; i < value.Length; i++)
        {
            // Any non-digit character makes int.Parse throw a FormatException.
            int digit = int.Parse(value[i].ToString());
            sum += digit * weights[i];
        }

        // For "123" the sum is 1*3 + 2*1 + 3*3 = 14, so the remainder is 4 and the result is "6".
        int remainder = sum % 10;
        // A remainder of 0 takes a separate result instead of producing "10".
        if (remainder == 0)
            return BarCodeHtmlHelper.DecodeString("", 5);
        return (10 - remainder).ToString();
    }
}

internal class Ean13Checksum : Mod10Checksum
{
    public Ean13Checksum(string data) : base(data)
    {
    }
}
