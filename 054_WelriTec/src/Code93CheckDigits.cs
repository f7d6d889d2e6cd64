/*
 * Computes two Code 93-style check characters for a string, first parsing it into a DigitSequence
 * of symbol values and throwing CheckDigitException for anything it can't map. ComputeCheckDigits
 * runs ComputeCheckDigit over the code with weights cycling 1 to 20, then over the code plus that
 * first result with weights cycling 1 to 15, and concatenates the two. A result of 43 to 46 is
 * written as a three-character escape, which the second pass parses back into a single value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

//CODE93- CheckCode
internal class Code93CheckDigits : ICheckDigitCalculator
{
    private readonly string code;

    public Code93CheckDigits(string code)
    {
        this.code = code;
    }

    /// <summary>
    /// Returns null for null, empty or whitespace-only input. Otherwise it returns two results,
    /// each a single character or an escape triple, so the length is 2 to 6.
    /// </summary>
    public string ComputeCheckDigits()
    {
        if (this.code != null && !(this.code.Trim() == ""))
        {
            string a = this.ComputeCheckDigit(this.code, true);
            string b = this.ComputeCheckDigit(this.code + a, false);
            return string.Concat(a, b);
        }
        return null;
    }


    /// <summary>
    /// Example: "AB" gives values 10 and 11 with weights 2 and 1, a sum of 31 and the result "V".
    /// "ABV" then weights 10, 11 and 31 by 3, 2 and 1 for 83, which is 36 mod 47, so the result is
    /// "-" and the pair is "V-".
    /// </summary>
    private string ComputeCheckDigit(string data, bool isFirst)
    {
        int num = isFirst ? 20 : 15;
        DigitSequence values = new DigitSequence();
        string str = data;
        // Consumes the string from the front, one symbol per pass, until it is empty; each branch
        // must remove what it read or the loop would not end.
        while (str.Length > 0)
        {
            char c = str[0];
            if ("0123456789".IndexOf(c.ToString(), StringComparison.Ordinal) > -1)
            {
                int value = "0123456789".IndexOf(c);
                values.Add(value);
                str = str.Remove(0, 1);
            }
            else if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(c.ToString(), StringComparison.Ordinal) > -1)
            {
                int value = (int)c - 65 + "0123456789".Length;
                values.Add(value);
                str = str.Remove(0, 1);
            }
            else if ("-. $/+%".IndexOf(c.ToString(), StringComparison.Ordinal) > -1)
            {
                int value = "-. $/+%".IndexOf(c) + 36;
                values.Add(value);
                str = str.Remove(0, 1);
            }
            else
            {
                // Any character outside the three tables is rejected unless it opens an escape.
                if (c != '(')
                {
                    throw new CheckDigitException("Invalid character in codeCheck for code93.");
                }
                // Near the end fewer than three characters may remain; the shorter text then fails
                // every comparison below and throws.
                string text = str.Length >= 3 ? str.Substring(0, 3) : str;
                int value = 0;
                if (text == "($)")
                {
                    value = 43;
                }
                else if (text == "(%)")
                {
                    value = 44;
                }
                else if (text == "(/)")
                {
                    value = 45;
                }
                else if (text == "(+)")
                {
                    value = 46;
                }
                else
                {
                    throw new CheckDigitException("Invalid character for code93 bracket expression : " + text);
                }
                values.Add(value);
                // An escape consumes three characters but adds a single value, so it gets a single
                // weight.
                str = str.Remove(0, 3);
            }
        }
        int[] array = new int[values.Count];
        // Weights run from the right: the last symbol gets 1, then 2, 3 and so on, restarting at 1
        // once the limit is passed. With limit 15, the sixteenth symbol from the right gets 1.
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
        for (int j = 0; j < array.Length; j++)
        {
            // values and the weights line up by index because both have one entry per parsed
            // symbol.
            int num4 = values[j] * array[j];
            num3 += num4;
        }
        // A remainder of 0-9 maps to a digit, 10-35 to a capital, 36-42 to "-. $/+%" and 43-46 to
        // the escape strings.
        int num5 = num3 % 47;
        char ch;
        if (num5 < 10)
        {
            ch = (char)(48 + num5);
            return ch.ToString();
        }
        if (num5 < 36)
        {
            ch = (char)(65 + (num5 - 10));
            return ch.ToString();
        }
        if (num5 < 43)
        {
            ch = "-. $/+%"[num5 - 36];
            return ch.ToString();
        }
        switch (num5)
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

}
