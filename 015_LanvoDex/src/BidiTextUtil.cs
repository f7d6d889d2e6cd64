/*
 * Splits a string into runs of left-to-right and right-to-left text. ContainsRtlChars checks
 * whether a string holds any character from five fixed code-point ranges. SplitRuns applies it
 * first to the whole text and then to each space-separated word. Right-to-left words are reversed
 * character by character and stacked, and PopAll drains the stack into one segment when a
 * left-to-right word or the end of input is reached, so consecutive right-to-left words come out
 * in reverse order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

class BidiTextUtil
{
    public static bool ContainsRtlChars(string text)
    {
        // Each UTF-16 code unit is tested on its own against inclusive ranges, and the method
        // returns on the first match; an empty string returns false.
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if ((ch >= 0x600) && (ch <= 0x6ff))
            {
                return true;
            }
            if ((ch >= 0x750) && (ch <= 0x77f))
            {
                return true;
            }
            if ((ch >= 0x590) && (ch <= 0x5ff))
            {
                return true;
            }
            if (ch >= 0xfe70 && ch <= 0xfeff)
            {
                return true;
            }
            if (ch >= 0xfb50 && ch <= 0xfdff)
            {
                return true;
            }
        }

        return false;
    }

    private static string PopAll(System.Collections.Stack stack)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Pops until empty, so the last word pushed comes first and the stack is left empty for
        // the next run.
        while (stack.Count > 0)
        {
            sb.Append(stack.Pop());
        }
        return sb.ToString();
    }

    internal static ArrayList SplitRuns(string text)
    {

        // Characters ranges -
        // http://en.wikibooks.org/wiki/Unicode/Character_reference/0000-0FFF
        // http://en.wikibooks.org/wiki/Unicode/Character_reference/0600-06FF

        bool isReverse = false;
        ArrayList mixed_set = new ArrayList();

        // Text with no match stays a single left-to-right segment and is never split.
        if (!ContainsRtlChars(text))
        {
            mixed_set.Add(new TextSegment(text, false));
            return mixed_set;
        }

        Stack reverse_set = new Stack();

        // Splitting on single spaces yields empty words for repeated spaces, and those test as
        // left-to-right.
        string[] words = text.Split(' ');

        for (int i = 0; i < words.Length; i++)
        {
            StringBuilder word = new StringBuilder();
            // checks if the word has arabic and saves a boolean flag
            if (ContainsRtlChars(words[i]))
            {
                isReverse = true;
                if (i != words.Length - 1)
                {
                    word.Append(' ');
                }
                for (int j = words[i].Length - 1; j >= 0; j--)
                {
                    word.Append((words[i])[j]);
                }

                reverse_set.Push(word.ToString());
            }
            else
            {
                word.Append(words[i]);
                if (i != words.Length - 1)
                {
                    word.Append(' ');
                }
                isReverse = false;
            }

            // Example: words "ab", R1, R2, "cd" with R1 and R2 right-to-left give the segment "ab
            // ", then " R2' R1'" flagged true (primes marking reversed characters), then "cd".
            if (!isReverse)
            {
                if (reverse_set.Count > 0)
                {
                    mixed_set.Add(new TextSegment(PopAll(reverse_set), true));
                }
                mixed_set.Add(new TextSegment(word.ToString(), false));
            }
        }
        // Flushes right-to-left words that end the text.
        if (reverse_set.Count > 0)
        {
            mixed_set.Add(new TextSegment(PopAll(reverse_set), true));
        }
        return mixed_set;
    }

    internal class TextSegment
    {
        private string text;
        private bool isRtl;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;

            }
        }

        public bool IsRtl
        {
            get
            {
                return isRtl;
            }
            set
            {
                isRtl = value;
            }
        }

        internal TextSegment(string text, bool isRtl)
        {
            this.text = text;
            this.isRtl = isRtl;
        }
    }
}
