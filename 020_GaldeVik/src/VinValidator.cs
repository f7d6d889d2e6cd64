/*
 * Builds a bar pattern string for a digits-and-dash code, computes an 11-weight VIN-style check
 * character, and defines small helper types: message-carrying classes, an int overlaid on its four
 * bytes, and two score holders that sort by score. VinCodeEncoder.Decode filters its input and may
 * append a check value from an EncodedSegment made by CheckDigitCalculator. It then wraps the
 * per-character patterns between two copies of the pattern at index 11.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

internal class VinCodeEncoder : EncoderBase
{
    private static string[] patterns = new string[] {
        "2",
        "2",
        "2",
        "2",
        "2",
        "2",
        "2",
        "2",
        "2",
        "2",
        "2",
        "2"
    };

    internal VinCodeEncoder(BarcodeControl A_0)
        : base(A_0)
    {
    }

    /// <summary>
    /// Steps run in order: filter the input, pass it to ᜇ, maybe reject it by Theme and symbology,
    /// maybe append a check value, then encode. The check value is appended before encoding, so it
    /// is encoded like any other character.
    /// </summary>
    internal override string Decode(string A_0)
    {
        EncodedSegment a = null;

        A_0 = EncodingTables.KeepCharsIn(A_0, "18");
        ᜇ(A_0);
        if (Theme == TokenKind.ᜂ && CheckDigitCalculator.ᜀ(this.Source.Symbology))
        {
            throw new BarcodeEncodingException(string.Format("", this.Source.Symbology));
        }
        // The check value is only computed for these two Theme values. Otherwise a stays null and
        // the input is encoded unchanged.
        if (Theme == TokenKind.ᜀ || Theme == TokenKind.ᜁ)
        {
            a = new CheckDigitCalculator().ᜁ(this.Source.Symbology, A_0);
        }
        if (a != null)
        {
            string checkDigit = a.ᜀ();
            if (checkDigit != null)
            {
                ᜆ(checkDigit);
                A_0 += checkDigit;
            }
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // Index 11 is used only as the start and end pattern. No input character maps to it.
        stringBuilder.Append(patterns[11]);
        string text = A_0;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            stringBuilder.Append(patterns[this.GetCharIndex(c)]);
        }
        stringBuilder.Append(patterns[11]);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Maps '0'–'9' to indexes 0–9 (for example '7' - 48 = 7) and '-' to 10. Any other character,
    /// including letters, throws.
    /// </summary>
    private int GetCharIndex(char A_0)
    {
        int num = -1;
        if (char.IsDigit(A_0))
        {
            num = A_0 - 48;
        }
        else if (A_0 == '-')
        {
            num = 10;
        }
        if (num == -1)
        {
            throw new BarcodeEncodingException("");
        }
        return num;
    }

    /// <summary>
    /// Values 0–9 become the matching digit character, for example 3 gives "3". Values above 10
    /// return string.Empty.
    /// </summary>
    private static string DigitToString(short A_0)
    {
        string empty = string.Empty;
        if (A_0 < 10)
        {
            char c = (char)(48 + A_0);
            empty = c.ToString();
        }
        else if (A_0 == 10)
        {
            empty = "";
        }
        return empty;
    }
}
/// <summary>
/// Holds one code and derives its check character from position weights and a letter-to-value table
/// that all instances share.
/// </summary>
internal class VinValidator : EncodedSegment
{
    private class CharWeightList : List<CharWeight>
    {
        internal CharWeightList()
        {
        }

        internal CharWeightList(int A_0)
            : base(A_0)
        {
        }

        internal CharWeight GetAt(int A_0)
        {
            return base[A_0];
        }

        internal void SetAt(int A_0, CharWeight A_1)
        {
            base[A_0] = A_1;
        }

        private CharWeight Cast(object A_0)
        {
            return (CharWeight)A_0;
        }
    }

    internal class CharWeight
    {
        internal char Letter;

        internal int Weight;

        public CharWeight(char A_0, int A_1)
        {
            Letter = A_0;
            Weight = A_1;
        }
    }

    private readonly string code;

    private static CharWeightList charWeights;

    public VinValidator(string A_0)
    {
        code = A_0;
    }

    /// <summary>
    /// Fills the shared letter table once, in alphabet order. 'I', 'O' and 'Q' are given value 0.
    /// </summary>
    static VinValidator()
    {
        if (charWeights != null)
        {
            return;
        }
        charWeights = new CharWeightList();
        charWeights.Add(new CharWeight('A', 1));
        charWeights.Add(new CharWeight('B', 2));
        charWeights.Add(new CharWeight('C', 3));
        charWeights.Add(new CharWeight('D', 4));
        charWeights.Add(new CharWeight('E', 5));
        charWeights.Add(new CharWeight('F', 6));
        charWeights.Add(new CharWeight('G', 7));
        charWeights.Add(new CharWeight('H', 8));
        charWeights.Add(new CharWeight('I', 0));
        charWeights.Add(new CharWeight('J', 1));
        charWeights.Add(new CharWeight('K', 2));
        charWeights.Add(new CharWeight('L', 3));
        charWeights.Add(new CharWeight('M', 4));
        charWeights.Add(new CharWeight('N', 5));
        charWeights.Add(new CharWeight('O', 0));
        charWeights.Add(new CharWeight('P', 7));
        charWeights.Add(new CharWeight('Q', 0));
        charWeights.Add(new CharWeight('R', 9));
        charWeights.Add(new CharWeight('S', 2));
        charWeights.Add(new CharWeight('T', 3));
        charWeights.Add(new CharWeight('U', 4));
        charWeights.Add(new CharWeight('V', 5));
        charWeights.Add(new CharWeight('W', 6));
        charWeights.Add(new CharWeight('X', 7));
        charWeights.Add(new CharWeight('Y', 8));
        charWeights.Add(new CharWeight('Z', 9));
    }

    /// <summary>
    /// Null, empty or whitespace-only input gives null without any calculation.
    /// </summary>
    internal override string GetText()
    {
        if (code != null && !(code.Trim() == ""))
        {
            return Calculate(code);
        }
        return null;
    }

    /// <summary>
    /// Returns null unless the input has exactly 17 characters. The check character is the weighted
    /// sum mod 11.
    /// </summary>
    private string Calculate(string A_0)
    {
        if (A_0.Length != 17)
        {
            return null;
        }
        // The weight at index 8 is 0, and that position is also skipped in the loop below, so its
        // character never affects the sum.
        int[] array = new int[]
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
        int num = 0;
        for (int num2 = 0; num2 < A_0.Length; num2++)
        {
            if (num2 == 8)
            {
                continue;
            }
            int weight = 0;
            // Characters that are neither digits nor listed uppercase letters, such as 'a', keep
            // weight 0 because the table search finds no match.
            if (!char.IsDigit(A_0[num2]))
            {
                foreach (CharWeight current in charWeights)
                {
                    if (current.Letter == A_0[num2])
                    {
                        weight = current.Weight;
                        break;
                    }
                }
            }
            else
            {
                weight = A_0[num2] - 48;
            }
            num += weight * array[num2];
        }
        // Example: seventeen '1' characters give 8+7+6+5+4+3+2+10+9+8+7+6+5+4+3+2 = 89. 89 % 11 =
        // 1, so the result is "1".
        int j = num % 11;
        if (j == 10)
        {
            return "";
        }
        return j.ToString();
    }
}
/// <summary>
/// ParseError derives from this class, so code that catches ValidationError also catches
/// ParseError.
/// </summary>
internal class ValidationError : EanCheckDigit
{
    public ValidationError(string A_0)
        : base(A_0)
    {
    }
}
internal class ParseError : ValidationError
{
    public ParseError(string A_0)
        : base(A_0)
    {
    }
}
internal class ConfigError : EanCheckDigit
{
    public ConfigError(string A_0)
        : base(A_0)
    {
    }
}
/// <summary>
/// All four byte fields share storage with Value. On little-endian hardware, offset 0 holds the
/// least significant byte.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct IntByteUnion
{
    [FieldOffset(0)]
    public int Value;

    [FieldOffset(0)]
    public byte LowByte;

    [FieldOffset(1)]
    public byte SecondByte;

    [FieldOffset(2)]
    public byte ThirdByte;

    [FieldOffset(3)]
    public byte HighByte;

    public IntByteUnion(int A_0)
    {
        // The bytes are zeroed first so every field is assigned before the constructor ends. Value
        // then overwrites all four bytes.
        HighByte = (ThirdByte = (SecondByte = (LowByte = 0)));
        Value = A_0;
    }
}
internal class PointScore : IComparable
{
    public Point Location;

    public double Score;

    public PointScore()
        : this(new Point(0, 0), 0.0)
    {
    }

    public PointScore(Point A_0)
        : this(A_0, 0.0)
    {
    }

    public PointScore(Point A_0, double A_1)
    {
        Location = A_0;
        Score = A_1;
    }

    /// <summary>
    /// Orders by ascending Score, so sorting a list puts the lowest score first. An argument of any
    /// other type throws on the cast.
    /// </summary>
    public int CompareTo(object A_0)
    {
        if (Score < ((PointScore)A_0).Score)
        {
            return -1;
        }
        if (Score > ((PointScore)A_0).Score)
        {
            return 1;
        }
        return 0;
    }
}
internal class ItemScore : IComparable
{
    public AnchoredPoint Subject;

    public double Score;

    public ItemScore(AnchoredPoint A_0)
        : this(A_0, 0.0)
    {
    }

    public ItemScore(AnchoredPoint A_0, double A_1)
    {
        Subject = A_0;
        Score = A_1;
    }

    /// <summary>
    /// Follows the same rule as PointScore: ascending by Score, and equal scores compare as 0.
    /// </summary>
    public int CompareTo(object A_0)
    {
        if (Score < ((ItemScore)A_0).Score)
        {
            return -1;
        }
        if (Score > ((ItemScore)A_0).Score)
        {
            return 1;
        }
        return 0;
    }
}
