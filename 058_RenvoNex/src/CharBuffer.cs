/*
 * A growable char buffer kept in a struct. Append and AppendFrom add text and grow the array
 * through EnsureCapacity, which allocates 64 chars at first and doubles the array when it is full.
 * Each AppendFrom loop gets a fresh reader from its source on every pass and stops when that
 * reader returns 0 or when Length has reached maxLength, and it reports whether anything was
 * added. Because this is a mutable struct, calls must go through the stored variable and not a
 * copy, or the length and array updates are lost. Clear keeps the array for reuse, while Release
 * drops it.
 */
using System;

internal struct CharBuffer
{
    private char[] chars;
    private int length;

    public char[] Chars
    {
        get { return chars; }
    }

    public int Origin
    {
        get { return 0; }
    }

    public int Length
    {
        get { return length; }
        set { length = value; }
    }

    /// <summary>
    /// Before the first allocation this reports 64, the size EnsureCapacity will allocate.
    /// </summary>
    public int Capacity
    {
        get
        {
            if (chars != null)
            {
                return chars.Length;
            }
            return 64;
        }
    }

    public CharSegment Segment
    {
        get { return new CharSegment(chars, 0, length); }
    }

    /// <summary>
    /// The index is bounded by the array's size, not by Length.
    /// </summary>
    public char this[int index]
    {
        get { return chars[index]; }
        set { chars[index] = value; }
    }

    public CharSegment Slice(int start, int count)
    {
        return new CharSegment(chars, start, count);
    }

    public void Clear()
    {
        length = 0;
    }

    /// <summary>
    /// The count passed to each read is the free space left in the array, not maxLength minus
    /// Length. maxLength only decides whether another pass starts.
    /// </summary>
    public bool AppendFrom(ChunkDecoder decoder, int maxLength)
    {
        int total = 0;
        int count;
        while ((count = EnsureCapacity(maxLength)) != 0)
        {
            ChunkDecoder.CharReader reader = decoder.Reader();
            if ((count = reader.Read(chars, length, count)) == 0)
            {
                break;
            }
            length += count;
            total += count;
        }
        return total != 0;
    }

    public bool AppendFrom(TextNodeReader source, int maxLength)
    {
        int total = 0;
        int count;
        while ((count = EnsureCapacity(maxLength)) != 0)
        {
            TextNodeReader.TextCursorReader reader = source.Reader;
            if ((count = reader.Read(chars, length, count)) == 0)
            {
                break;
            }
            length += count;
            total += count;
        }
        return total != 0;
    }

    public bool AppendFrom(AttrCursor cursor, int maxLength)
    {
        int total = 0;
        int count;
        while ((count = EnsureCapacity(maxLength)) != 0)
        {
            Codec.AttributeHandle handle = cursor.Parts();
            if ((count = handle.Read(chars, length, count)) == 0)
            {
                break;
            }
            length += count;
            total += count;
        }
        return total != 0;
    }

    public bool AppendFrom(ItemView item, int maxLength)
    {
        int total = 0;
        int count;
        while ((count = EnsureCapacity(maxLength)) != 0)
        {
            PageTable.ValueAccessor accessor = item.Headers();
            if ((count = accessor.ReadValue(chars, length, count)) == 0)
            {
                break;
            }
            length += count;
            total += count;
        }
        return total != 0;
    }

    public int Append(char value, int maxLength)
    {
        if (EnsureCapacity(maxLength) == 0)
        {
            return 0;
        }
        chars[length++] = value;
        return 1;
    }

    /// <summary>
    /// Trace for an empty buffer, maxLength 100 and a 150-char string: 64 chars are copied, the
    /// array doubles to 128 and 64 more are copied, then Length 128 is at least 100, so the loop
    /// ends and returns 128.
    /// </summary>
    public int Append(string value, int maxLength)
    {
        int copied = 0;
        int count;
        while ((count = Math.Min(EnsureCapacity(maxLength), value.Length - copied)) != 0)
        {
            value.CopyTo(copied, chars, length, count);
            length += count;
            copied += count;
        }
        return copied;
    }

    public int Append(char[] source, int offset, int count, int maxLength)
    {
        int copied = 0;
        int chunk;
        while ((chunk = Math.Min(EnsureCapacity(maxLength), count)) != 0)
        {
            // Buffer.BlockCopy counts bytes, and a char is two bytes, so every position and count
            // is doubled.
            Buffer.BlockCopy(source, offset * 2, chars, length * 2, chunk * 2);
            length += chunk;
            offset += chunk;
            count -= chunk;
            copied += chunk;
        }
        return copied;
    }

    /// <summary>
    /// start and count are array positions and are not checked against Length.
    /// </summary>
    public string ToStringRange(int start, int count)
    {
        return new string(chars, start, count);
    }

    public void Release()
    {
        chars = null;
        length = 0;
    }

    /// <summary>
    /// Returns the number of free slots, or 0 once Length has reached maxLength. The array grows
    /// only when it is exactly full, so a full array of 64 becomes 128 and 64 is returned.
    /// </summary>
    private int EnsureCapacity(int maxLength)
    {
        if (length >= maxLength)
        {
            return 0;
        }
        if (chars == null)
        {
            chars = new char[64];
        }
        else if (chars.Length == length)
        {
            char[] grown = new char[chars.Length * 2];
            Buffer.BlockCopy(chars, 0, grown, 0, length * 2);
            chars = grown;
        }
        return chars.Length - length;
    }
}
