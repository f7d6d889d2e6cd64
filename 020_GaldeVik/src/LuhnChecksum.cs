using System;
using GaldeVik.WebUI;

/// <summary>
/// Represents a check digit built from the digit sums of weighted digits
/// </summary>
internal class LuhnChecksum : CheckDigitBase
{
    private readonly string data;

    /// <summary>
    /// Build a new instance
    /// </summary>
    /// <param name="data">The data</param>
    public LuhnChecksum(string data)
    {
        this.data = data;
    }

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

    private string Calculate(string value)
    {
        int[] weights = new int[value.Length];
        for (int i = 0; i < weights.Length; i++)
        {
            weights[i] = i % 2 == 0 ? 2 : 1;
        }

        int sum = 0;
        for (int i = 0; i < value.Length; i++)
        {
            int digit = int.Parse(value[i].ToString());
            int product = digit * weights[i];
            if (product < 10)
            {
                sum += product;
            }
            else
            {
                string text = product.ToString();
                for (int j = 0; j < text.Length; j++)
                {
                    sum += text[j] - 48;
                }
            }
        }

        int remainder = sum % 10;
        if (remainder == 0)
            return BarCodeHtmlHelper.DecodeString("", 17);
        return (10 - remainder).ToString();
    }
}
