/*
 * Computes one decimal check digit for a digit string. Digits are weighted 4, 9, 4, 9 and so on
 * from the left, and the result is the amount that brings the sum up to a multiple of 10. Null,
 * empty or whitespace-only input yields null.
 */
using System;

internal class Mod10Weights49CheckDigit : ICheckDigitCalculator
{
    private readonly string code;

    public Mod10Weights49CheckDigit(string code)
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
        int[] array = new int[data.Length];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = ((i % 2 == 0) ? 4 : 9);
        }
        int num = 0;
        for (int j = 0; j < data.Length; j++)
        {
            char c = data[j];
            // int.Parse throws for any non-digit character.
            int num2 = int.Parse(c.ToString()) * array[j];
            num += num2;
        }
        // Example: "12" gives 1*4+2*9=22, remainder 2, check "8"; a remainder of 0 returns "0"
        // instead of "10".
        int num3 = num % 10;
        if (num3 != 0)
        {
            int value = 10 - num3;
            return value.ToString();
        }
        return "0";
    }
}
