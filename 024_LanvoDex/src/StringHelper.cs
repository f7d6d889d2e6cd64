/*
 * Static helpers for string comparison and editing; the private constructor prevents instances.
 * MatchesIgnoreCase and StartsWithIgnoreCase share one core loop that differs only by a length
 * cap. The insert and remove helpers check their arguments before calling the framework methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Actions;

class StringHelper
{
    private StringHelper()
    {
    }

    public static bool CompareRange(string strA, int indexA, string strB, int indexB, int length)
    {
        // String.Compare with indices compares under the current culture, not ordinally, and only
        // the given number of characters.
        return String.Compare(strA, indexA, strB, indexB, length) == 0;
    }

    public static bool EqualsIgnoreCase(string strA, string strB)
    {
        // The ignoreCase overload is also current-culture based.
        return String.Compare(strA, strB, true) == 0;
    }

    public static bool MatchesIgnoreCase(string strA, string strB)
    {
        // A cap of int.MaxValue leaves both full lengths in play, so strings of different length
        // never match.
        return EqualsIgnoreCaseCore(strA, strB, int.MaxValue);
    }

    public static bool StartsWithIgnoreCase(string strA, string strB)
    {
        // Both lengths are capped at strB.Length, so "Hello" against "he" compares two characters
        // and returns true. A strA shorter than strB gives unequal capped lengths and false. A
        // null strB throws here, before the core's null checks run.
        return EqualsIgnoreCaseCore(strA, strB, strB.Length);
    }

    private static bool EqualsIgnoreCaseCore(string strA, string strB, int length)
    {
        // The same reference, including two nulls, matches; exactly one null does not.
        if (Object.ReferenceEquals(strA, strB))
        {
            return true;
        }
        if (strA == null)
        {
            return false;
        }
        if (strB == null)
        {
            return false;
        }
        // With a cap of 2, "Hello" and "he" both yield 2 and the loop compares two characters.
        int lengthA = Math.Min(strA.Length, length);
        int lengthB = Math.Min(strB.Length, length);
        if (lengthA != lengthB)
        {
            return false;
        }
        int num = 0, num2 = 0, charA, charB;
        while (num < lengthA && num2 < lengthB)
        {
            charA = strA[num];
            charB = strB[num2];
            // The OR exceeds 127 whenever either character is non-ASCII. Those characters are
            // tried under invariant upper-case and then lower-case mapping, and are unequal only
            // if both mappings differ.
            if ((charA | charB) > 127)
            {
                if (charA != charB)
                {
                    charA = CharCaseUtil.ToUpperInvariant((char)charA);
                    charB = CharCaseUtil.ToUpperInvariant((char)charB);
                    if (charA != charB)
                    {
                        charA = CharCaseUtil.ToLowerInvariant((char)charA);
                        charB = CharCaseUtil.ToLowerInvariant((char)charB);
                        if (charA != charB)
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                // 97–122 are 'a'–'z', and XOR with 0x20 turns them into 'A'–'Z': 'b' (98) becomes
                // 'B' (66). Other ASCII characters are compared unchanged.
                if (charA >= 97 && charA <= 122)
                {
                    charA ^= 0x20;
                }
                if (charB >= 97 && charB <= 122)
                {
                    charB ^= 0x20;
                }
                if (charA != charB)
                {
                    return false;
                }
            }
            num++;
            num2++;
        }
        return true;
    }

    public static int CompareCulture(string strA, string strB)
    {
        CompareInfo compareInfo = CultureInfo.CurrentCulture.CompareInfo;
        // StringSort places hyphens, apostrophes and other non-alphanumeric symbols before
        // alphanumeric characters instead of giving them little weight.
        return compareInfo.Compare(strA, strB, CompareOptions.StringSort);
    }

    public static string InsertAt(string str, string value, int index)
    {
        if (str == null)
        {
            throw new NullReferenceException(PdfNamedAction.b("掩惸扲䷍编䷏撑暓㙕橗㩙晛杝㽟摡朣晥执啩", 2));
        }
        if (value == null)
        {
            throw new NullReferenceException(
                PdfNamedAction.b("䤶嬸附䰺唼栾∀是找ɂఄ崦㈨吪䴬琮⭰䬲怴䌶挸㱺渼⵾㉀搂映桌琎⥐䬒昔", 2));
        }
        // The index may equal str.Length to append: InsertAt("ab", "X", 2) gives "abX".
        if (index < 0 || index > str.Length)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("挠㍢㕤杦㝨∪敬戮㡰㙲水◶晸㍺包砲⁴", 2));
        }
        return str.Insert(index, value);
    }

    public static string RemoveRange(string str, int startIndex, int count)
    {
        if (str == null)
        {
            throw new NullReferenceException(PdfNamedAction.b("掩惸扲䷍编䷏撑暓㙕橗㩙晛杝㽟摡朣晥执啩ᙫ", 4));
        }
        if (startIndex < 0 || startIndex > str.Length)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("攠搢㥤敦楨昪敬戮∰ᜠ湢⩤搦⹨", 4));
        }
        // A count of zero is allowed, and the range must end within the string.
        // RemoveRange("abcd", 1, 2) gives "ad", while ("abcd", 3, 2) throws.
        if (count < 0 || startIndex + count > str.Length)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("搠熢⩤潦͎晨灪敬", 4));
        }
        return str.Remove(startIndex, count);
    }
}
