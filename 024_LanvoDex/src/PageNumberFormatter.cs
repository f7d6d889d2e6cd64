/*
 * Turns a page number into text in the chosen PdfNumberStyle: plain decimal digits, Roman
 * numerals, letter sequences in upper or lower case, or an empty string. FormatNumber picks the
 * builder for the style. ToRoman passes the number by reference through RepeatSymbol from the
 * largest value down, so each call uses up what it writes. SplitLatinDigits breaks the number into
 * 1-based base-26 digits and pushes them least significant first, so when ToLatin pops them
 * AppendLatinLetter writes the most significant letter first.
 */
using LanvoDex;
using System;
using System.Collections.Generic;
using System.Text;
internal class PageNumberFormatter
{
    private const float LatinAlphabetLength = 26f;
    private const int LetterOffset = 64;
    /// <summary>
    /// The lower-case styles reuse the upper-case builders and then lower the result. None and any
    /// unlisted style value both give an empty string. The Latin styles throw for numbers below 1,
    /// while the Roman styles return an empty string for them.
    /// </summary>
    public static string FormatNumber(int A_0, PdfNumberStyle A_1)
    {
        string result;
        switch (A_1)
        {
        case PdfNumberStyle.None:
            result = string.Empty;
            break;
        case PdfNumberStyle.Numeric:
            result = A_0.ToString();
            break;
        case PdfNumberStyle.LowerLatin:
            result = PageNumberFormatter.ToLatin(A_0).ToLower();
            break;
        case PdfNumberStyle.LowerRoman:
            result = PageNumberFormatter.ToRoman(A_0).ToLower();
            break;
        case PdfNumberStyle.UpperLatin:
            result = PageNumberFormatter.ToLatin(A_0);
            break;
        case PdfNumberStyle.UpperRoman:
            result = PageNumberFormatter.ToRoman(A_0);
            break;
        default:
            result = string.Empty;
            break;
        }
        return result;
    }
    /// <summary>
    /// Example 1994: M leaves 994, CM leaves 94, XC leaves 4 and IV leaves 0, giving MCMXCIV. Each
    /// subtractive pair must sit between its neighbours in this descending order, or 900 would come
    /// out as DCCCC.
    /// </summary>
    private static string ToRoman(int A_0)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 1000, "M"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 900, "CM"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 500, "D"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 400, "CD"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 100, "C"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 90, "XC"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 50, "L"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 40, "XL"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 10, "X"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 9, "IX"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 5, "V"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 4, "IV"));
        stringBuilder.Append(PageNumberFormatter.RepeatSymbol(ref A_0, 1, "I"));
        return stringBuilder.ToString();
    }
    private static string ToLatin(int A_0)
    {
        Stack<int> stack = PageNumberFormatter.SplitLatinDigits((float)A_0);
        StringBuilder stringBuilder = new StringBuilder();
        while (stack.Count > 0)
        {
            int value = stack.Pop();
            PageNumberFormatter.AppendLatinLetter(stringBuilder, value);
        }
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Appends the symbol once for each whole multiple of A_1 and subtracts it from the caller's
    /// variable, so each later call sees only the remainder.
    /// </summary>
    private static string RepeatSymbol(ref int A_0, int A_1, string A_2)
    {
        StringBuilder stringBuilder = new StringBuilder();
        while (A_0 >= A_1)
        {
            A_0 -= A_1;
            stringBuilder.Append(A_2);
        }
        return stringBuilder.ToString();
    }
    /// <summary>
    /// A zero remainder stands for Z, so one is borrowed from the quotient. Example 52: the
    /// remainder 0 becomes 26 and A_0 becomes 1, then 1 is pushed, and popping gives AZ. Example
    /// 27: 1 is pushed, then A_0 is about 1.04 and (int) gives 1, so the result is AA. Values up to
    /// 26 skip the loop and give one letter. The division keeps its fraction in float, and only the
    /// casts drop it.
    /// </summary>
    private static Stack<int> SplitLatinDigits(float A_0)
    {
        if (A_0 <= 0f)
        {
            throw new ArgumentOutOfRangeException("value", "Value must be greater than zero.");
        }
        Stack<int> stack = new Stack<int>();
        while ((int)A_0 > 26)
        {
            int num = (int)(A_0 % 26f);
            if (num == 0)
            {
                A_0 = A_0 / 26f - 1f;
                num = 26;
            }
            else
            {
                A_0 /= 26f;
            }
            stack.Push(num);
        }
        if (A_0 > 0f)
        {
            stack.Push((int)A_0);
        }
        return stack;
    }
    private static void AppendLatinLetter(StringBuilder A_0, int A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("currentLine");
        }
        if (A_1 <= 0 || A_1 > 26)
        {
            throw new ArgumentOutOfRangeException("offset", "Offset must be between 1 and 26.");
        }
        // Adding 64 maps 1 to 'A' and 26 to 'Z' in character codes.
        char value = (char)(64 + A_1);
        A_0.Append(value);
    }
}
