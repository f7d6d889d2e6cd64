/*
 * Computes two Code 93-style check characters for a string, scanning it by index and treating each
 * three-character escape such as "($)" as one symbol. ComputeCheckDigits calls ComputeCheckDigit
 * twice. The first pass runs over the code with weights cycling 1 to 20 from the right. The second
 * runs over the code plus the first result with weights cycling 1 to 15, and the two results are
 * joined. Characters outside the digits, capitals and "-. $/+%" add zero to the sum instead of
 * raising an error.
 */
using System;
using System.Linq;

//code93-CalCheckDigit
internal class Code93AlternateCheckDigits : ICheckDigitCalculator
{
    private readonly string code;

    public Code93AlternateCheckDigits(string code)
    {
        this.code = code;
    }

    public string ComputeCheckDigits()
    {
        // Null, empty or whitespace-only input yields null instead of check characters.
        if (this.code != null && !(this.code.Trim() == ""))
        {
            string a = this.ComputeCheckDigit(this.code, true);
            // The second check is taken over the data plus the first check's text. An escape
            // result counts as a single symbol with a single weight.
            string b = this.ComputeCheckDigit(this.code + a, false);
            return string.Concat(a, b);
        }
        return null;
    }

    /// <summary>
    /// Example: "A" has one symbol with weight 1 and value 10, so the sum is 10 and the result is
    /// "A". The second pass over "AA" weights the two symbols 2 and 1, giving 30, which maps to
    /// "U", so the pair is "AU".
    /// </summary>
    private string ComputeCheckDigit(string data, bool isFirst)
    {
        // The weight limit is 20 for the first check and 15 for the second; weights restart at 1
        // once they pass it.
        int num = isFirst ? 20 : 15;
        // There is one slot per symbol, so an escape triple takes one weight, not three.
        int[] array = new int[CountSymbols(data)];
        // Weights are assigned from the right: the last symbol gets 1, the one before it 2, and so
        // on. With 21 symbols and limit 20, the first symbol wraps from 21 back to 1.
        for (int i = array.Length - 1; i >= 0; i--)
        {
            int num2 = array.Length - i;
            if (num2 == 0)
            {
                num2 = num;
            }
            else
            {
                while (num2 > num)
                {
                    num2 -= num;
                }
            }
            array[i] = num2;
        }
        int num3 = 0;
        // p walks the string by character while j walks symbols; the two drift apart after each
        // escape triple.
        int p = 0;
        for (int j = 0; j < array.Length; j++)
        {
            int num4 = 0;
            char c = data[p];
            // An escape gets a value of 43 to 46 from its middle character. p skips the two extra
            // characters here and one more below. The opening '(' matches none of the tables
            // below, so this value survives.
            if (IsEscapeAt(data, p))
            {
                num4 = "$%/+".IndexOf(data[p + 1]) + 43;
                p += 2;
            }
            p++;
            // Digits count 0-9, capitals 10-35 and "-. $/+%" 36-42; any other character keeps the
            // value 0.
            if ("0123456789".IndexOf(c.ToString(), StringComparison.Ordinal) > -1)
            {
                num4 = "0123456789".IndexOf(c);
            }
            if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(c.ToString(), StringComparison.Ordinal) > -1)
            {
                num4 = c - 65 + "0123456789".Length;
            }
            if ("-. $/+%".IndexOf(c.ToString(), StringComparison.Ordinal) > -1)
            {
                num4 = "-. $/+%".IndexOf(c) + 36;
            }
            int num5 = num4 * array[j];
            num3 += num5;
        }
        // The remainder 0-46 maps back to a symbol: a digit, a capital, one of "-. $/+%", or one
        // of the four escape strings. An escape string then counts as one symbol in the second
        // pass.
        int num6 = num3 % 47;
        char ch;
        if (num6 < 10)
        {
            ch = (char)(48 + num6);
            return ch.ToString();
        }
        if (num6 < 36)
        {
            ch = (char)(65 + (num6 - 10));
            return ch.ToString();
        }
        if (num6 < 43)
        {
            ch = "-. $/+%"[num6 - 36];
            return ch.ToString();
        }
        switch (num6)
        {
            case 43:
                return "($)";
            case 44:
                return "(%)";
            case 45:
                return "(/)";
            case 46:
                return "(+)";
            default:
                throw new CheckDigitException("Invalid character in codeCheck for code93.");
        }
    }

    /// <summary>
    /// Returns true only when a complete "(x)" triple with x in "$%/+" starts at p; the length test
    /// stops reads past the end.
    /// </summary>
    private static bool IsEscapeAt(string data, int p)
    {
        return p + 2 < data.Length && data[p] == '(' && data[p + 2] == ')' && "$%/+".IndexOf(data[p + 1]) > -1;
    }

    /// <summary>
    /// Counts symbols by stepping three characters over each escape triple and one otherwise,
    /// matching how the sum loop advances p.
    /// </summary>
    private static int CountSymbols(string data)
    {
        int n = 0;
        for (int p = 0; p < data.Length; p += IsEscapeAt(data, p) ? 3 : 1)
        {
            n++;
        }
        return n;
    }

}
