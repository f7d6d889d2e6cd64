/*
 * Sorts characters into opening punctuation, closing punctuation or other, using two fixed lists.
 * It also scores the run of punctuation on both sides of a position in a string. Every lookup is a
 * linear search of a list.
 */
using System;
using System.Collections.Generic;

internal static class TextPunctuation
{
    /// <summary>
    /// '·' and '．' appear in both lists. GetCharClass checks this list first, so it classes them as
    /// Opening, while IsClosingPunctuation still returns true for them.
    /// </summary>
    internal static List<char> OpeningPunctuation = new List<char>
    {
        '$',
        '(',
        '[',
        '{',
        '£',
        '¥',
        '«',
        '·',
        '‘',
        '“',
        '〈',
        '《',
        '「',
        '『',
        '【',
        '〔',
        '〖',
        '〝',
        '﹙',
        '﹛',
        '﹝',
        '＄',
        '（',
        '．',
        '［',
        '｛',
        '￡',
        '￥'
    };

    internal static List<char> ClosingPunctuation = new List<char>
    {
        '!',
        '%',
        ')',
        ',',
        '.',
        ':',
        ';',
        '>',
        ';',
        '?',
        ']',
        '}',
        '¢',
        '¨',
        '°',
        '·',
        '»',
        'ˇ',
        'ˉ',
        '―',
        '‖',
        '’',
        '”',
        '…',
        '‰',
        '′',
        '″',
        '›',
        '℃',
        '∶',
        '、',
        '。',
        '〃',
        '〉',
        '》',
        '」',
        '』',
        '】',
        '〕',
        '〗',
        '〞',
        '︶',
        '︺',
        '︾',
        '﹀',
        '﹄',
        '﹚',
        '﹜',
        '﹞',
        '！',
        '＂',
        '％',
        '＇',
        '）',
        '，',
        '．',
        '：',
        '；',
        '？',
        '］',
        '｀',
        '｜',
        '｝',
        '～',
        '￠'
    };

    internal static CharClass GetCharClass(char A_0)
    {
        CharClass result = CharClass.Other;
        if (OpeningPunctuation.Contains(A_0))
        {
            result = CharClass.Opening;
        }
        else if (ClosingPunctuation.Contains(A_0))
        {
            result = CharClass.Closing;
        }
        return result;
    }

    internal static bool IsPunctuation(char A_0)
    {
        if (ClosingPunctuation.Contains(A_0))
        {
            return true;
        }
        return OpeningPunctuation.Contains(A_0);
    }

    internal static bool IsOpeningPunctuation(char A_0)
    {
        return OpeningPunctuation.Contains(A_0);
    }

    internal static bool IsClosingPunctuation(char A_0)
    {
        return ClosingPunctuation.Contains(A_0);
    }

    /// <summary>
    /// Returns the number of closing marks that run rightward from A_1, minus the number of opening
    /// marks that run leftward just before it, so the result can be negative. Example: for "ab.,c"
    /// at 2, 'b' stops the left scan and '.' ',' give 2. A null string, or an A_1 at or past the
    /// end, returns 0.
    /// </summary>
    internal static int ScanPunctuationRun(string A_0, int A_1)
    {
        if (A_0 == null)
        {
            return 0;
        }
        if (A_0.Length <= A_1)
        {
            return 0;
        }
        char[] array = A_0.ToCharArray();
        int shift = 0;
        for (int num = A_1; num > 0; num--)
        {
            CharClass left = GetCharClass(array[num - 1]);
            if (left == CharClass.Other || left == CharClass.Closing)
            {
                break;
            }
            // The shift + A_1 > 1 test caps the left-side decrements at A_1 - 1. For "((." at 2
            // the '(' at index 1 takes shift to -1, but the one at index 0 is not counted. The
            // closing '.' then brings the result to 0.
            if (left == CharClass.Opening && shift + A_1 > 1)
            {
                shift--;
            }
        }
        // Counting starts at A_1 itself and stops at the first character classed as Other or
        // Opening.
        for (int num2 = A_1; num2 < array.Length; num2++)
        {
            CharClass right = GetCharClass(array[num2]);
            if (right == CharClass.Other || right == CharClass.Opening)
            {
                break;
            }
            if (right == CharClass.Closing)
            {
                shift++;
            }
        }
        return shift;
    }
}
