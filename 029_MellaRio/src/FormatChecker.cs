// Written from its callers: RowCollector.ReorderSegments and ReverseSegments shape each run of
// Hebrew and Arabic characters (U+0590..U+06FF) in logical order before reordering it, writing the shaped run at the
// write offset of the same array and advancing by the count returned (a lam-alef pair becomes one ligature, so a run
// can shape to fewer characters). The forms are those of the Unicode Arabic Presentation Forms blocks (isolated,
// final, initial, medial, in that order from the first code of each letter) and the joining types of the Unicode
// ArabicShaping data; the only option value the callers pass is 0 (letters only, digits left as they are).
using System;
using System.Globalization;

internal static class FormatChecker
{
    private const char Lam = '\u0644';
    private const char Tatweel = '\u0640';
    private const char ZeroWidthJoiner = '\u200D';

    // The first presentation form of each letter from U+0621 to U+064A, and how many forms it has (1: never joins,
    // 2: joins to the preceding letter only, 4: joins on both sides; 0: no presentation forms).
    private static readonly int[][] LetterForms = new int[][]
    {
        new int[] { 0xFE80, 1 }, new int[] { 0xFE81, 2 }, new int[] { 0xFE83, 2 }, new int[] { 0xFE85, 2 },
        new int[] { 0xFE87, 2 }, new int[] { 0xFE89, 4 }, new int[] { 0xFE8D, 2 }, new int[] { 0xFE8F, 4 },
        new int[] { 0xFE93, 2 }, new int[] { 0xFE95, 4 }, new int[] { 0xFE99, 4 }, new int[] { 0xFE9D, 4 },
        new int[] { 0xFEA1, 4 }, new int[] { 0xFEA5, 4 }, new int[] { 0xFEA9, 2 }, new int[] { 0xFEAB, 2 },
        new int[] { 0xFEAD, 2 }, new int[] { 0xFEAF, 2 }, new int[] { 0xFEB1, 4 }, new int[] { 0xFEB5, 4 },
        new int[] { 0xFEB9, 4 }, new int[] { 0xFEBD, 4 }, new int[] { 0xFEC1, 4 }, new int[] { 0xFEC5, 4 },
        new int[] { 0xFEC9, 4 }, new int[] { 0xFECD, 4 }, new int[] { 0, 0 }, new int[] { 0, 0 },
        new int[] { 0, 0 }, new int[] { 0, 0 }, new int[] { 0, 0 }, new int[] { 0, 0 },
        new int[] { 0xFED1, 4 }, new int[] { 0xFED5, 4 }, new int[] { 0xFED9, 4 }, new int[] { 0xFEDD, 4 },
        new int[] { 0xFEE1, 4 }, new int[] { 0xFEE5, 4 }, new int[] { 0xFEE9, 4 }, new int[] { 0xFEED, 2 },
        new int[] { 0xFEEF, 2 }, new int[] { 0xFEF1, 4 }
    };

    // Shapes length characters of source from start and writes them to dest from destStart, at most destSize of
    // them; returns how many were written. Source and dest may be the same array with destStart <= start.
    internal static int Shape(char[] source, int start, int length, char[] dest, int destStart, int destSize, int options)
    {
        char[] text = new char[length];
        Array.Copy(source, start, text, 0, length);
        char[] shaped = new char[length];
        int count = 0;
        for (int i = 0; i < length; i++)
        {
            char ch = text[i];
            int forms = FormCount(ch);
            if (forms == 0)
            {
                shaped[count++] = ch;
                continue;
            }
            int previous = FindJoiningNeighbour(text, i, -1);
            int next = FindJoiningNeighbour(text, i, 1);
            bool joinsPrevious = previous >= 0 && JoinsFollowing(text[previous]) && forms > 1;
            if (ch == Lam && next >= 0 && LamAlefForm(text[next]) != 0)
            {
                // Lam and the alef after it become one ligature (isolated or final); the marks between them follow it.
                shaped[count++] = (char)(LamAlefForm(text[next]) + (joinsPrevious ? 1 : 0));
                for (int k = i + 1; k < next; k++)
                {
                    shaped[count++] = text[k];
                }
                i = next;
                continue;
            }
            bool joinsNext = forms == 4 && next >= 0 && JoinsPreceding(text[next]);
            int form = 0;
            if (joinsPrevious && joinsNext)
            {
                form = 3;
            }
            else if (joinsNext)
            {
                form = 2;
            }
            else if (joinsPrevious)
            {
                form = 1;
            }
            shaped[count++] = (char)(FirstForm(ch) + form);
        }
        if (count > destSize)
        {
            count = destSize;
        }
        Array.Copy(shaped, 0, dest, destStart, count);
        return count;
    }

    // The nearest character before (step -1) or after (step 1) position that is not a transparent mark; -1: none.
    private static int FindJoiningNeighbour(char[] text, int position, int step)
    {
        for (int k = position + step; k >= 0 && k < text.Length; k += step)
        {
            if (!IsTransparent(text[k]))
            {
                return k;
            }
        }
        return -1;
    }

    private static bool IsTransparent(char ch)
    {
        UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory(ch);
        return category == UnicodeCategory.NonSpacingMark || category == UnicodeCategory.EnclosingMark;
    }

    // Whether ch joins to the letter after it (dual-joining letters and the join-causing tatweel and ZWJ).
    private static bool JoinsFollowing(char ch)
    {
        return ch == Tatweel || ch == ZeroWidthJoiner || FormCount(ch) == 4;
    }

    // Whether ch joins to the letter before it (dual- and right-joining letters, tatweel, ZWJ).
    private static bool JoinsPreceding(char ch)
    {
        return ch == Tatweel || ch == ZeroWidthJoiner || FormCount(ch) >= 2;
    }

    private static int FormCount(char ch)
    {
        if (ch >= '\u0621' && ch <= '\u064A')
        {
            return LetterForms[ch - 0x0621][1];
        }
        switch (ch)
        {
            case '\u067E':
            case '\u0686':
            case '\u06A9':
            case '\u06AF':
            case '\u06CC':
                return 4;
            case '\u0698':
                return 2;
        }
        return 0;
    }

    private static int FirstForm(char ch)
    {
        if (ch >= '\u0621' && ch <= '\u064A')
        {
            return LetterForms[ch - 0x0621][0];
        }
        switch (ch)
        {
            case '\u067E':
                return 0xFB56;
            case '\u0686':
                return 0xFB7A;
            case '\u0698':
                return 0xFB8A;
            case '\u06A9':
                return 0xFB8E;
            case '\u06AF':
                return 0xFB92;
            case '\u06CC':
                return 0xFBFC;
        }
        return ch;
    }

    // The isolated lam-alef ligature for an alef (the final form is the next code); 0: ch is no alef.
    private static int LamAlefForm(char ch)
    {
        switch (ch)
        {
            case '\u0622':
                return 0xFEF5;
            case '\u0623':
                return 0xFEF7;
            case '\u0625':
                return 0xFEF9;
            case '\u0627':
                return 0xFEFB;
        }
        return 0;
    }
}
