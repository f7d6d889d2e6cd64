/*
 * Computes two checksums from 0 to 106 over a string's UTF-16 character codes, with weights rising
 * by one per position. ComputeCheckDigits takes the first over the code with weights starting at
 * 2, turns that number into a character and appends it. It then takes the second over the extended
 * string with weights starting at 1. Both numbers are returned as decimal text joined by ";".
 */
using System;

class Mod107WeightedCheckDigits : ICheckDigitCalculator
{
    private readonly string code;

    public Mod107WeightedCheckDigits(string code)
    {
        this.code = code;
    }

    public string ComputeCheckDigits()
    {
        string checkCode, checkCode2;
        if (this.code != null && this.code.Trim() != "")
        {
            checkCode = this.CalculateChecksum(this.code, true);
            string str = this.code;
            // The first checksum is parsed back from text and used as a character code, so the
            // second sum weights it like any other character.
            char ch = (char)int.Parse(checkCode);
            checkCode2 = this.CalculateChecksum(str + ch.ToString(), false);

            return checkCode + ";" + checkCode2;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Example: "A" (code 65) gives 65*2=130, which is 23 mod 107. The second pass over "A" plus
    /// char 23 gives 65*1+23*2=111, which is 4 mod 107, so the result is "23;4".
    /// </summary>
    private string CalculateChecksum(string s, bool isFirst)
    {
        int startWeight = isFirst ? 2 : 1;
        int[] array = new int[s.Length];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = startWeight + i;
        }
        int num = 0;
        for (int j = 0; j < array.Length; j++)
        {
            int num2 = s[j] * array[j];
            num += num2;
        }
        int num3 = num % 107;
        return num3.ToString();
    }
}
