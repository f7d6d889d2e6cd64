/*
 * Splits text into runs flagged right-to-left or not. ContainsRtl checks characters against fixed
 * code point ranges. ReorderBidi applies it to the whole text and then to each space-separated
 * word, reversing the characters of qualifying words and stacking consecutive ones so JoinStack
 * emits them as one run in reverse word order.
 */
using System;
using System.Collections;
using System.Text;

internal class BidiReorderer
{
    public static bool ContainsRtl(string text)
    {
        for (var index = 0; index < text.Length; index++)
        {
            var ch = text[index];
            // Ranges are inclusive. The first matching character ends the scan, and an empty
            // string returns false.
            if ((ch >= 1536 && ch <= 1791)
                || (ch >= 1872 && ch <= 1919)
                || (ch >= 1424 && ch <= 1535)
                || (ch >= 65136 && ch <= 65279)
                || (ch >= 64336 && ch <= 65023))
            {
                return true;
            }
        }

        return false;
    }

    private static string JoinStack(Stack stack)
    {
        var builder = new StringBuilder();
        // Popping empties the stack, so later calls start clean and entries come out last-pushed
        // first.
        while (stack.Count > 0)
        {
            builder.Append(stack.Pop());
        }

        return builder.ToString();
    }

    internal static ArrayList ReorderBidi(string text)
    {
        var stringKey = 13;
        var arrayList = new ArrayList();
        // With no qualifying character anywhere, an empty string included, the whole text becomes
        // one run with IsRtl false.
        if (!ContainsRtl(text))
        {
            arrayList.Add(new BidiRun(text, false));
            return arrayList;
        }

        var stack = new Stack();
        var words = text.Split(' ');
        for (var index = 0; index < words.Length; index++)
        {
            var builder = new StringBuilder();
            if (ContainsRtl(words[index]))
            {
                // The separator from Pdf3DActivation.b goes before a reversed word but after a
                // plain one, and the last word gets none.
                if (index != words.Length - 1)
                {
                    builder.Append(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                }

                for (var position = words[index].Length - 1; position >= 0; position--)
                {
                    builder.Append(words[index][position]);
                }

                stack.Push(builder.ToString());
            }
            else
            {
                builder.Append(words[index]);
                if (index != words.Length - 1)
                {
                    builder.Append(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                }

                // A plain word first flushes pending reversed words. Example: words x, ab, cd, y,
                // with ab and cd qualifying and S the separator, give runs xS, then SdcSba flagged
                // RTL, then y.
                if (stack.Count > 0)
                {
                    arrayList.Add(new BidiRun(JoinStack(stack), true));
                }

                arrayList.Add(new BidiRun(builder.ToString(), false));
            }
        }

        // Reversed words ending the text have no later plain word to flush them.
        if (stack.Count > 0)
        {
            arrayList.Add(new BidiRun(JoinStack(stack), true));
        }

        return arrayList;
    }

    internal class BidiRun
    {
        string text;
        bool isRtl;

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

        internal BidiRun(string text, bool isRtl)
        {
            this.text = text;
            this.isRtl = isRtl;
        }
    }
}
