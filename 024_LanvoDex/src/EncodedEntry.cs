/*
 * Pairs a name with a string of hexadecimal digits and decodes that string into integer codes of
 * four digits each. The pair comes either from one semicolon-separated line or from two separate
 * arguments. The codes are computed on first access and cached, and FirstCode and ToString both
 * read that cached array.
 */
using System;
using System.Globalization;

internal class EncodedEntry
{
    private string name;
    private string text;
    private int[] codes;

    public EncodedEntry(string line)
    {
        int key = 13;

        string[] parts = line.Split(new char[1]
        {
            ';'
        });

        // Exactly one ';' is required, so a line with no separator or with two or more separators
        // throws.
        if (parts.Length != 2)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        Name = parts[0];

        // Every occurrence of the string returned by PdfNamedAction.b is removed from the value
        // before it is stored.
        Value = parts[1].Replace(LanvoDex.Actions.PdfNamedAction.b("", key), "");
    }

    public EncodedEntry(string name, string value)
    {
        Name = name;
        Value = value;
    }

    /// <summary>
    /// True once the value holds more than one four-digit group; for example, "00410301" has length
    /// 8.
    /// </summary>
    public bool HasLongValue
    {
        get
        {
            return Value.Length > 4;
        }
    }

    public int[] Codes
    {
        get
        {
            if (codes == null)
            {
                // Integer division drops digits that do not fill a group. For example, a value of
                // length 10 yields 2 codes and the last two digits are ignored, while "0041"
                // yields the single code 65.
                int count = Value.Length / 4;
                codes = new int[count];
                for (int i = 0; i < codes.Length; i++)
                {
                    // int.Parse with HexNumber throws FormatException on any non-hexadecimal
                    // character.
                    codes[i] = int.Parse(Value.Substring(i * 4, 4), NumberStyles.HexNumber);
                }
            }
            return codes;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        private set
        {
            name = value;
        }
    }

    public string Value
    {
        get
        {
            return text;
        }
        private set
        {
            text = value;
        }
    }

    public int FirstCode
    {
        get
        {
            // Codes is empty when Value has fewer than four characters, so indexing [0] throws
            // there.
            return Codes[0];
        }
    }

    public override string ToString()
    {
        // The first code is shown as a character; for example, Name "A" and Value "0041" give
        // "A;0041(A)".
        return Name + ';' + Value + '(' + (char)FirstCode + ')';
    }
}
