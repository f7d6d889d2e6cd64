/*
 * Holds a character buffer and an optional array of packed insertion markers, and expands those
 * markers into display text. Each marker int packs three fields: a marked bit in bit 31, a 15-bit
 * insertion position in bits 16–30 and a 16-bit character in bits 0–15. Pack builds a marker, and
 * the per-field accessors read or patch one. FormatText walks the markers from last to first,
 * splicing literal characters into the buffer and widening one marked marker into a run of fill
 * characters. StartWithChar sets up an empty buffer with a single marked marker at position 0, and
 * Reset clears everything back to the unknown kind.
 */
using System;
using System.Drawing;

internal class MarkedTextBuffer
{
    private Color tint = Color.Empty;

    /// <summary>
    /// Zero-length buffer shared by every instance and assigned by SetEmptyState.
    /// </summary>
    private static readonly char[] EmptyChars;

    /// <summary>
    /// Single marked marker at position 0 carrying '#'. The same array instance is handed to every
    /// buffer started with '#', so in-place setters on it reach all of them.
    /// </summary>
    private static readonly int[] DefaultFlags;

    /// <summary>
    /// Text that markers are spliced into; marker positions index into this array.
    /// </summary>
    private char[] chars;

    private int[] flags;

    private ValueKind6 kind;

    private bool started;

    internal void Reset()
    {
        kind = ValueKind6.Unknown;
        chars = null;
        flags = null;
        tint = Color.Empty;
        started = false;
    }

    static MarkedTextBuffer()
    {
        EmptyChars = new char[0];
        DefaultFlags = new int[1] { Pack(true, 0, '#') };
    }

    internal void SetKindAndText(ValueKind6 valueKind, string text)
    {
        kind = valueKind;
        chars = text.ToCharArray();
    }

    internal void SetKindAndChars(ValueKind6 valueKind, char[] buffer)
    {
        kind = valueKind;
        // Keeps the caller's array itself, so later changes to it show through Buffer, Text and
        // FormatText.
        chars = buffer;
    }

    internal void SetEmptyState()
    {
        kind = ValueKind6.Inline;
        chars = EmptyChars;
    }

    internal void StartWithChar(char c)
    {
        started = true;
        SetEmptyState();
        // For '#' the shared default array is reused instead of allocating a new one-element
        // array.
        if (c == '#')
        {
            flags = DefaultFlags;
            return;
        }
        flags = new int[1] { Pack(true, 0, c) };
    }

    public bool IsStarted
    {
        get
        {
            return started;
        }
    }

    public ValueKind6 Kind
    {
        get
        {
            return kind;
        }
    }

    public char[] Buffer
    {
        get
        {
            return chars;
        }
    }

    public string Text
    {
        get
        {
            // Null chars, as after Reset or before any setter, yields an empty string rather than
            // null.
            if (chars != null)
            {
                return new string(chars);
            }
            return "";
        }
    }

    public string FormatText(int fillCount, bool blankLiterals)
    {
        // Without markers the text is returned unchanged.
        if (flags == null)
        {
            return Text;
        }
        if (fillCount < 0)
        {
            fillCount = 0;
        }
        int markedCount = 0;
        for (int index = 0; index < flags.Length; index++)
        {
            if (IsMarked(index))
            {
                markedCount++;
            }
        }
        // Each unmarked marker adds one character, and all marked ones together add fillCount
        // because only one of them is widened. Example: chars "1234" with markers [unmarked at 0
        // '$', marked at 1 '#'] and fillCount 2 gives length 4+1+2=7 and the result "$1##234".
        int extra = markedCount > 0 ? flags.Length - markedCount + fillCount : flags.Length;
        char[] result = new char[chars.Length + extra];
        int target = result.Length;
        int sourceEnd = chars.Length;
        // Only the last marked marker by index, the first one met walking backwards, is widened.
        // pendingFill drops to 0 after it, so the others are skipped, and with fillCount 0 every
        // marked marker is skipped.
        int pendingFill = fillCount >= 1 ? markedCount : 0;
        for (int i = flags.Length - 1; i > -1; i--)
        {
            bool fill = false;
            if (IsMarked(i))
            {
                if (pendingFill < 1)
                {
                    continue;
                }
                pendingFill = 0;
                fill = true;
            }
            int position = GetHighBits(i);
            // Copies the characters from this marker's position up to the previous cut into the
            // tail of result. Positions are expected to be non-decreasing by index; the count > 0
            // guard only skips empty copies.
            int count = sourceEnd - position;
            if (count > 0)
            {
                Array.Copy(chars, position, result, target - count, count);
            }
            sourceEnd = position;
            target -= count;
            if (fill)
            {
                char fillChar = GetCharAt(i);
                for (int repeat = 0; repeat < fillCount; repeat++)
                {
                    result[--target] = fillChar;
                }
            }
            else
            {
                // With blankLiterals each unmarked character becomes a space, which keeps the same
                // output length.
                result[--target] = blankLiterals ? ' ' : GetCharAt(i);
            }
        }
        // Text before the first marker's position goes to the front unchanged.
        if (sourceEnd > 0)
        {
            Array.Copy(chars, 0, result, 0, sourceEnd);
        }
        return new string(result);
    }

    internal void SetTint(Color color)
    {
        tint = color;
    }

    public Color Tint
    {
        get
        {
            return tint;
        }
    }

    internal void SetFlags(int[] values)
    {
        flags = values;
    }

    internal int[] Flags
    {
        get
        {
            return flags;
        }
    }

    internal bool HasMarked
    {
        get
        {
            if (flags == null)
            {
                return false;
            }
            if (flags.Length < 1)
            {
                return false;
            }
            foreach (int flag in flags)
            {
                if ((flag & int.MinValue) != 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Counts markers, not characters of Text.
    /// </summary>
    public int Length
    {
        get
        {
            if (flags != null)
            {
                return flags.Length;
            }
            return 0;
        }
    }

    public bool IsMarked(int index)
    {
        // These accessors index flags directly, so they need markers set and an index below
        // Length.
        return (flags[index] & int.MinValue) != 0;
    }

    public void SetMarked(int index, bool marked)
    {
        if (!marked)
        {
            flags[index] &= int.MaxValue;
            return;
        }
        flags[index] |= int.MinValue;
    }

    public int GetHighBits(int index)
    {
        // Masking off the marked bit before shifting keeps the result in 0–32767.
        return (flags[index] & 0x7FFF0000) >> 16;
    }

    internal void SetHighBits(int index, int value)
    {
        // -2147418113 is 0x8000FFFF: keeps the marked bit and character and clears the position.
        // value is expected to fit in 15 bits.
        flags[index] &= -2147418113;
        flags[index] |= value << 16;
    }

    public char GetCharAt(int index)
    {
        return (char)(flags[index] & 0xFFFF);
    }

    internal void SetCharAt(int index, char c)
    {
        // -65536 is 0xFFFF0000, which clears only the character before the new one is OR-ed in.
        flags[index] &= -65536;
        flags[index] |= c;
    }

    internal static int Pack(bool marked, int position, char c)
    {
        // int.MinValue sets bit 31 alone, which is the marked bit.
        int result = marked ? int.MinValue : 0;
        result |= position << 16;
        result |= c;
        return result;
    }
}
