/*
 * Computes one mod-43 check character by summing each character's position in a 43-character table
 * of digits, capitals and "-. $/+%" without weights. It returns the table entry at the sum mod 43;
 * null, empty or whitespace-only input yields null.
 */
using System;

//code39-checkCode
internal class Mod43SimpleCheckDigit : ICheckDigitCalculator
{
    private readonly string code;

    public Mod43SimpleCheckDigit(string code)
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
            num += "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%".IndexOf(data[i]);
        }
        // Example: "AB" sums to 10+11=21, and table position 21 is "L".
        return "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%".Substring(num % 43, 1);
    }
}
