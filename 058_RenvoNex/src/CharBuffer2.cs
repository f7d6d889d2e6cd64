/*
 * Collects characters in a growable char array capped at size characters, writing a '\0' after
 * each append, and hands the content out through the BufferedReaderBase overrides. SetValue or the
 * name constructors load a string, and the Append methods add to it through Encode, which clips
 * each request to the remaining room and grows the array. TryGetChars hands over the whole array
 * and then marks the reader closed. Reset rewinds position so the array can be reused without
 * reallocating it.
 */
using System;
using System.Runtime;

internal class CharBuffer2 : BufferedReaderBase, ContainerReference, IDisposable
{
    private string name;
    private char[] buff;
    /// <summary>
    /// Upper bound on characters held; Encode clips every append so appends never carry position
    /// past it.
    /// </summary>
    int size;

    public CharBuffer2() 
        : this(32768)
    {
    }

    public CharBuffer2(int size) 
    {
        this.size = size;
    }
    
    public CharBuffer2(string name) : this(32768, name)
    {
    }

    public CharBuffer2(int size, string name)
    {
        this.size = size;
        this.name = name;

        // The array is sized to the name plus one terminator slot, not to size; later appends grow
        // it through Encode.
        buff = new char[name.Length + 1];
        name.CopyTo(0, buff, 0, name.Length);
        buff[name.Length] = '\0';

        position = name.Length;
    }

    protected override void OnDispose()
    {
        buff = null;
        base.OnDispose();
    }

    public void SetValue(string name)
    {
        // Reloads only when the name differs or the buffer no longer holds it, for example after
        // Reset set position to 0; isClosed is cleared either way so the content can be read
        // again.
        if (this.name != name || (name != null && (buff == null || new string(buff, 0, position) != name)))
        {
            this.name = name;
            buff = new char[name.Length + 1];
            name.CopyTo(0, buff, 0, name.Length);
            buff[name.Length] = '\0';
            position = name.Length;
        }
        isClosed = false;
    }

    /// <summary>
    /// Returns how many of count characters fit, after making room for them plus the terminator.
    /// Example: size 32768, position 10, buff.Length 15, count 5 gives 15 &lt;= 15, so the array
    /// grows to (10+5)*2 = 30 plus one slot and the 10 existing characters are copied. A result of
    /// 0 or less means nothing may be written.
    /// </summary>
    private int Encode(int count)
    {
        char[] buf;
        int len;

        if ((position + count) > size)
        {
            count = size - position;
        }
        if (count <= 0)
        {
            return count;
        }
        if (buff == null)
        {
            buff = new char[count + 1];
            return count;
        }
        if (buff.Length <= (position + count))
        {
            buf = buff;
            len = (position + count) * 2;
            if (len > size)
            {
                len = size;
            }
            buff = new char[len + 1];
            if (position > 0)
            {
                // BlockCopy counts bytes, so char offsets and lengths are doubled.
                System.Buffer.BlockCopy(buf, 0, buff, 0, position * 2);
            }
        }

        return count;
    }

    public override bool TryGetChars(ref char[] buffer, ref int offset, ref int index, ref int count)
    {
        // With a null buffer the caller receives the internal array from 0 to position; any other
        // call, or an empty buffer, only marks the reader closed, and both paths return true.
        if (buffer == null)
        {
            buffer = buff;
            offset = 0;
            count = position;
            index = 0;
            if (count != 0)
            {
                return true;
            }
        }
        isClosed = true;
        return true;
    }

    public override int TerminateAt(int index, int count)
    {
        // Truncates the visible text by writing the terminator at index; position is left
        // unchanged.
        buff[index] = '\0';
        return index;
    }

    public override void SetCapacity(int capacity)
    {
    }

    public void Reset()
    {
        position = 0;
        isClosed = false;
    }

    public void Append(int i)
    {
        int count;

        // Values above 65535 need a surrogate pair; when Encode cannot grant both slots nothing is
        // written, so a pair is never split.
        if (i > 65535)
        {
            count = Encode(2);
            if (count >= 2)
            {
                buff[position] = CharClass.GetHighSurrogate(i);
                buff[position + 1] = CharClass.GetLowSurrogate(i);
                position += count;
                buff[position] = '\0';
            }
            return;
        }

        if (Encode(1) > 0)
        {
            buff[position++] = (char)i;
            buff[position] = '\0';
        }
    }

    public void AppendString(string string1)
    {
        int count1;
        count1 = Encode(string1.Length);
        if (count1 <= 0)
            return;
        string1.CopyTo(0, buff, position, count1);
        position += count1;
        buff[position] = '\0';
    }

    public void AppendChars(char[] array, int start, int count)
    {
        count = Encode(count);
        if (count <= 0)
            return;

        System.Buffer.BlockCopy(array, start * 2, buff, position * 2, count * 2);
        position += count;
        buff[position] = '\0';
    }

    public bool IsEmpty
    {
        get
        {
            return position == 0;
        }
    }

    public bool BufferFull
    {
        get
        {
            // True once position reaches the cap, after which appends write nothing.
            return position >= size;
        }
    }
}
