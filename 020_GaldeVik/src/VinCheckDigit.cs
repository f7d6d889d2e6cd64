/*
 * Computes the check character of a 17-character VIN. The static constructor fills a shared
 * letter-to-value table once. Digits count as their own value. Each position's value is multiplied
 * by a fixed weight, with index 8 skipped, and the sum is taken mod 11. Compute returns null for
 * null, blank or wrong-length input. Otherwise it returns the remainder as a string, except that
 * 10 is mapped through DecodeString.
 */
using System;
using System.Collections.Generic;

internal class VinCheckDigit : CheckDigitBase
{
    /// <summary>
    /// The table is shared by all instances and is only read after the static constructor fills it.
    /// </summary>
    private static VinCheckDigit.CharValueList values;
    private readonly string vin;

    static VinCheckDigit()
    {
        VinCheckDigit.values = new VinCheckDigit.CharValueList();
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('A', 1));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('B', 2));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('C', 3));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('D', 4));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('E', 5));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('F', 6));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('G', 7));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('H', 8));
        // I, O and Q map to 0, so they add nothing to the sum.
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('I', 0));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('J', 1));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('K', 2));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('L', 3));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('M', 4));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('N', 5));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('O', 0));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('P', 7));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('Q', 0));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('R', 9));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('S', 2));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('T', 3));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('U', 4));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('V', 5));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('W', 6));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('X', 7));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('Y', 8));
        VinCheckDigit.values.Add(new VinCheckDigit.CharValue('Z', 9));
    }

    public VinCheckDigit(string vin)
    {
        this.vin = vin;
    }

    internal override string Compute()
    {
        if (this.vin == null || this.vin.Trim() == "")
        {
            return null;
        }
        // The untrimmed text is passed on, so leading or trailing spaces make the length differ
        // from 17 and yield null.
        return this.ComputeCheckDigit(this.vin);
    }

    private string ComputeCheckDigit(string text)
    {
        if (text.Length != 17)
        {
            return null;
        }
        // There is one weight per position. Index 8 holds 0 and is skipped by the loop as well.
        int[] weights = new int[]
        {
            8,
            7,
            6,
            5,
            4,
            3,
            2,
            10,
            0,
            9,
            8,
            7,
            6,
            5,
            4,
            3,
            2
        };
        int sum = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (i == 8)
            {
                continue;
            }
            // Starting at 0 means a character not in the table, such as a lowercase letter, adds
            // nothing instead of throwing.
            int value = 0;
            if (char.IsDigit(text[i]))
            {
                value = (text[i] - '0');
            }
            else
            {
                // This is a linear search. Each uppercase letter appears once, so the first match
                // is the only one.
                foreach (VinCheckDigit.CharValue current in VinCheckDigit.values)
                {
                    if (current.Letter == text[i])
                    {
                        value = current.Weight;
                        break;
                    }
                }
            }
            sum += value * weights[i];
        }
        // Example: a sum of 100 gives 100 % 11 = 1, so the result is "1".
        int remainder = sum % 11;
        if (remainder == 10)
        {
            // A remainder of 10 has no single-digit form, so the result comes from DecodeString
            // instead of ToString.
            return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("⍺", 5);
        }
        return remainder.ToString();
    }

    /// <summary>
    /// A typed list of CharValue. Its indexer hides List's indexer, and the setter passes the value
    /// through Cast, which is a plain cast.
    /// </summary>
    private class CharValueList : System.Collections.Generic.List<VinCheckDigit.CharValue>
    {
        internal CharValueList()
        {
        }

        internal CharValueList(int capacity) : base(capacity)
        {
        }

        internal new VinCheckDigit.CharValue this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = this.Cast(value);
            }
        }

        private VinCheckDigit.CharValue Cast(object value)
        {
            return (VinCheckDigit.CharValue)value;
        }
    }

    /// <summary>
    /// Holds one letter and its numeric value. The positional weights are kept separately in
    /// ComputeCheckDigit's array.
    /// </summary>
    internal class CharValue
    {
        internal char Letter;

        internal int Weight;

        public CharValue(char letter, int weight)
        {
            this.Letter = letter;
            this.Weight = weight;
        }
    }
}
