/*
 * Turns a string into a sequence of ten elements per character, built from 44 ten-bit patterns.
 * Decode validates the input and maps each character through the 128-entry CharacterSet table. It
 * wraps the result in '*' start and stop characters, optionally inserting a check text before the
 * stop character. Each resulting character picks a pattern through IndexOf, and every bit of that
 * pattern appends one fragment from DecodeString. The static constructor fills both tables before
 * any member runs, and ToChar maps a pattern index back to its character.
 */
using GaldeVik.WebUI;
using System;

internal class Code39Encoder2 : EncoderBase
{
    private static int[] Patterns;

    internal static string[] CharacterSet;

    /// <summary>
    /// One mask per bit of a ten-bit pattern, from bit 9 down to bit 0; Decode pairs entry i with
    /// entry i+5.
    /// </summary>
    private int[] BitMasks = new int[]
	{
		512,
		256,
		128,
		64,
		32,
		16,
		8,
		4,
		2,
		1
	};

    /// <summary>
    /// Both map to pattern index 39 through IndexOf.
    /// </summary>
    private char StartChar = '*';

    private char StopChar = '*';

    internal Code39Encoder2(BarcodeControl control) : base(control)
    {
    }

    private static string ToExtended(string value)
    {
        string text = "";
        string source = value;
        for (int i = 0; i < source.Length; i++)
        {
            char c = source[i];
            // Any character with code 128 or above lies outside the table and raises
            // BarcodeEncodingException rather than an index error.
            if (c >= CharacterSet.Length)
            {
                throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 17));
            }
            text += CharacterSet[((short)c)];
        }
        return text;
    }

    /// <summary>
    /// Inverse of IndexOf over 0-43: 0-9 give '0'-'9', 10-35 give 'A'-'Z' (e.g. 12 gives 65+2,
    /// 'C'), and 36-43 give the listed symbols; any other index keeps the default space.
    /// </summary>
    private static char ToChar(short index)
    {
        char c = ' ';
        if (index < 10)
        {
            c = (char)(48 + index);
        }
        else
        {
            if (index < 36)
            {
                c = (char)(65 + index - 10);
            }
            else
            {
                switch (index)
                {
                case 36:
                    c = '-';
                    break;
                case 37:
                    c = '%';
                    break;
                case 38:
                    c = '$';
                    break;
                case 39:
                    c = '*';
                    break;
                case 40:
                    c = '.';
                    break;
                case 41:
                    c = '+';
                    break;
                case 42:
                    c = ' ';
                    break;
                case 43:
                    c = '/';
                    break;
                }
            }
        }
        return c;
    }

    /// <summary>
    /// Digits map to 0-9, letters case-insensitively to 10-35 (e.g. 'c' is 99, minus 32 is 67,
    /// minus 65 plus 10 is 12), and space plus seven symbols to 36-43; any other character returns
    /// -1.
    /// </summary>
    private static int IndexOf(char value)
    {
        int index = -1;
        if (char.IsDigit(value))
        {
            index = (short)value - 48;
        }
        else
        {
            if (char.IsLetter(value))
            {
                index = (short)value;
                if (char.IsLower(value))
                {
                    index -= 32;
                }
                index = index - 65 + 10;
            }
            else
            {
                if (value == ' ')
                {
                    index = 42;
                }
                else
                {
                    switch (value)
                    {
                    case '$':
                        index = 38;
                        break;
                    case '%':
                        index = 37;
                        break;
                    case '*':
                        index = 39;
                        break;
                    case '+':
                        index = 41;
                        break;
                    case '-':
                        index = 36;
                        break;
                    case '.':
                        index = 40;
                        break;
                    case '/':
                        index = 43;
                        break;
                    }
                }
            }
        }
        return index;
    }

    internal override string Decode(string value)
    {
        int key = 12;
        this.CheckInput(value);
        string bars = "";
        string text = this.StartChar + Code39Encoder2.ToExtended(value);
        // The check text is computed from the raw value, not the table-mapped text, and lands
        // between the mapped data and the stop character.
        if (this.Theme == TokenKind.CheckDigit)
        {
            EncodedSegment segment = new CheckDigitCalculator().Calculate(this.Source.Symbology, value);
            if (segment != null)
            {
                string checkText = segment.GetValue();
                if (checkText != null)
                {
                    this.SetCheckText(checkText);
                    text += checkText;
                }
            }
        }
        text += this.StopChar;
        for (int i = 0; i < text.Length; i++)
        {
            // Every character, including start and stop, selects one of the 44 patterns.
            int pattern = Code39Encoder2.Patterns[Code39Encoder2.IndexOf(text[i])];
            // Five passes, each taking one element from the upper five bits and then one from the
            // lower five, give ten elements per character.
            for (int bit = 0; bit < 5; bit++)
            {
                // Shifting by 9 - bit moves the masked bit down to position 0 (e.g. bit 2 masks
                // 128 and shifts by 7), so the value is 0 or 1.
                switch ((this.BitMasks[bit] & pattern) >> 9 - bit)
                {
                case 0:
                case 2:
                    bars += BarCodeHtmlHelper.DecodeString("", key);
                    break;
                case 1:
                case 3:
                    bars += BarCodeHtmlHelper.DecodeString("", key);
                    break;
                }
                // Mask bit+5 covers bits 4 to 0, e.g. bit 0 masks 16 and shifts by 4.
                switch ((this.BitMasks[bit + 5] & pattern) >> 4 - bit)
                {
                case 0:
                case 2:
                    bars += BarCodeHtmlHelper.DecodeString("", key);
                    break;
                case 1:
                case 3:
                    bars += BarCodeHtmlHelper.DecodeString("", key);
                    break;
                }
            }
        }
        return bars;
    }

    static Code39Encoder2()
    {
        int key = 9;
        // Holds 44 entries, matching the indices 0-43 that IndexOf and ToChar use.
        Code39Encoder2.Patterns = new int[44];
        for (int i = 0; i < Code39Encoder2.Patterns.Length; i++)
        {
            // Each decoded string is parsed as base 2, so it must contain only 0 and 1 and fit in
            // an Int16.
            Code39Encoder2.Patterns[i] = Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", key), 2);
        }
        // Holds one entry per 7-bit character code, which ToExtended looks up.
        Code39Encoder2.CharacterSet = new string[128];
        for (int i = 0; i < Code39Encoder2.CharacterSet.Length; i++)
        {
            Code39Encoder2.CharacterSet[i] = BarCodeHtmlHelper.DecodeString("", key);
        }
    }
}
