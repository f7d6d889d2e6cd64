/*
 * Turns text into a string of bar and space width symbols. Decode filters the input, wraps it in
 * start and stop characters and, when enabled, appends a check value. It then looks up each
 * character's 10-bit pattern in the static charPatterns table through CharToValue and emits five
 * bar and space pairs per character. The pattern table is built once, in the static constructor,
 * before any instance uses it.
 */
using System;
using System.Drawing.Printing;
using GaldeVik.WebUI;

internal class Code93Encoder3 : EncoderBase
{
    /// <summary>
    /// Holds 44 bit patterns, one for each value from 0 to 43 that CharToValue can return. Any
    /// character that maps to -1 or to a larger value makes the lookup throw
    /// IndexOutOfRangeException.
    /// </summary>
    private static int[] charPatterns;
    /// <summary>
    /// Holds one mask per bit of a 10-bit pattern, highest bit first. Entries 0 to 4 select the bar
    /// bits and entries 5 to 9 select the space bits.
    /// </summary>
    private int[] bitMasks = new int[10] { 512, 256, 128, 64, 32, 16, 8, 4, 2, 1 };
    private string startPattern = BarCodeHtmlHelper.DecodeString("", 1);
    private string stopPattern = BarCodeHtmlHelper.DecodeString("", 1);

    internal Code93Encoder3(BarcodeControl control) : base(control)
    {
    }

    /// <summary>
    /// Parses each table string as a base-2 number with Convert.ToInt16. A string that is not
    /// binary or does not fit in 16 bits fails here, during type initialization.
    /// </summary>
    static Code93Encoder3()
    {
        int length = 16;
        charPatterns = new int[]
        {
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2),
            Convert.ToInt16(BarCodeHtmlHelper.DecodeString("", length), 2)
        };
    }

    /// <summary>
    /// Sets the display text to the unfiltered input before filtering it. The start pattern is
    /// prepended before the optional check value, and the stop pattern is appended after it.
    /// </summary>
    internal override string Decode(string text)
    {
        SetDisplayText(text);
        string result = "";
        string content = EncodingTables.KeepCharsIn(text, BarCodeHtmlHelper.DecodeString("", 0));
        string encoded = startPattern + content;

        // Adds a check value only when Theme is Enable and the symbology is not Code32. A null
        // segment or a null checksum string leaves the encoding without one.
        if (Theme == TokenKind.Enable && Source.Symbology != CodeValue.Code32)
        {
            EncodedSegment segment = new CheckDigitCalculator().Calculate(Source.Symbology, content);
            if (segment != null)
            {
                string checkSum = segment.ToSelfString();
                if (checkSum != null)
                {
                    SetCheckSumText(checkSum);
                    encoded += checkSum;
                }
            }
        }

        encoded += stopPattern;

        // Each character adds ten symbols, alternating bar and space, so the result length is ten
        // times encoded.Length.
        for (int i = 0; i < encoded.Length; i++)
        {
            int pattern = charPatterns[CharToValue(encoded[i])];
            for (int j = 0; j < 5; j++)
            {
                // Shift binds looser than subtraction, so the masked bit 9-j moves down to
                // position 0 and gives 0 or 1. For example, with pattern 528 (binary 1000010000)
                // and j = 0, the bar bit is 1 and yields '2', while j = 1 to 4 give '1'.
                int bar = (bitMasks[j] & pattern) >> 9 - j;
                switch (bar)
                {
                    case 0:
                    case 2:
                        result += '1';
                        break;
                    case 1:
                    case 3:
                        result += '2';
                        break;
                }

                // Mask j+5 selects bit 4-j, and shifting by 4-j reduces it to 0 or 1. For pattern
                // 528, j = 0 gives '*' and the other four give '0', so the character yields
                // 2*10101010.
                int space = (bitMasks[j + 5] & pattern) >> 4 - j;
                switch (space)
                {
                    case 0:
                    case 2:
                        result += '0';
                        break;
                    case 1:
                    case 3:
                        result += '*';
                        break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Maps 0 to 9 onto '0' to '9' and 10 to 35 onto 'A' to 'Z'. The values 36 to 43 map to fixed
    /// symbols, and every other value maps to a space. A negative value falls into the first
    /// branch, so -1 gives (char)47.
    /// </summary>
    private static char ValueToChar(short value)
    {
        if (value < 10)
        {
            return (char)(48 + value);
        }

        if (value < 36)
        {
            return (char)(65 + value - 10);
        }

        switch (value)
        {
            case 36:
                return '-';
            case 37:
                return '%';
            case 38:
                return '$';
            case 39:
                return '*';
            case 40:
                return '.';
            case 41:
                return '+';
            case 42:
                return ' ';
            case 43:
                return '/';
            default:
                return ' ';
        }
    }

    /// <summary>
    /// Maps digits to 0 to 9 and letters to 10 to 35, ignoring case. For example, 'c' is 99, minus
    /// 32 gives 67, and 67 - 65 + 10 gives 12. The listed symbols map to 36 to 43, and anything
    /// else maps to -1. char.IsDigit and char.IsLetter also accept non-ASCII Unicode digits and
    /// letters, for which this arithmetic gives values outside 0 to 43.
    /// </summary>
    private static int CharToValue(char value)
    {
        if (char.IsDigit(value))
        {
            return (short)value - 48;
        }

        if (char.IsLetter(value))
        {
            int result = (short)value;
            if (char.IsLower(value))
            {
                result -= 32;
            }

            return result - 65 + 10;
        }

        switch (value)
        {
            case ' ':
                return 42;
            case '$':
                return 38;
            case '%':
                return 37;
            case '*':
                return 39;
            case '+':
                return 41;
            case '-':
                return 36;
            case '.':
                return 40;
            case '/':
                return 43;
            default:
                return -1;
        }
    }
}
