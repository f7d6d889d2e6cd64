/*
 * Produces one or two check characters for digit text in which '-' counts as 10. The first pass
 * weights characters from the right as 1 to 10, repeating, and takes the sum mod 11. Input of ten
 * or more characters gets a second digit, computed over the input plus the first digit with
 * weights 1 to 9 and mod 9.
 */
using System;
using GaldeVik.WebUI;

internal class ChecksumBarcode : EncodedSegment
{
    private readonly string data;

    public ChecksumBarcode(string value)
    {
        data = value;
    }

    internal override string GetText()
    {
        if (data == null)
        {
            return null;
        }
        if (data.Trim() == "")
        {
            return null;
        }
        string text = ComputeCheckDigit(data, true);
        if (data.Length < 10)
        {
            return text;
        }
        string text2 = ComputeCheckDigit(data + text, false);
        return text + text2;
    }

    private string ComputeCheckDigit(string value, bool isFirst)
    {
        int maxWeight = isFirst ? 10 : 9;
        int[] weights = new int[value.Length];
        for (int position = weights.Length - 1; position >= 0; position--)
        {
            int weight = weights.Length - position;
            if (weight == 0)
            {
                weight = maxWeight;
            }
            while (weight > maxWeight)
            {
                weight -= maxWeight;
            }
            weights[position] = weight;
        }

        int sum = 0;
        for (int index = 0; index < weights.Length; index++)
        {
            char c = value[index];
            // Any character other than a digit or '-' makes int.Parse throw a FormatException.
            int digit = c == '-' ? 10 : int.Parse(c.ToString());
            sum += digit * weights[index];
        }

        int modulus = isFirst ? 11 : 9;
        // For "12" the weights are 2 and 1, so the sum is 4 and the result is "4"; only the mod 11
        // pass can reach 10.
        int check = sum % modulus;
        if (check == 10)
        {
            return BarCodeHtmlHelper.DecodeString("", 9);
        }
        return check.ToString();
    }
}
