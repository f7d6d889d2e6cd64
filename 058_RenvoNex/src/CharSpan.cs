/// <summary>
/// Describes a region of a char array without copying it, and answers index, trimming and
/// comparison queries relative to that region. The default Empty value has a null array, which
/// ToString reports as null rather than as an empty string.
/// </summary>
internal struct CharSpan
{
    private char[] array;
    private int offset;
    private int count;

    public static readonly CharSpan Empty = default(CharSpan);

    public CharSpan(char[] data, int start, int length)
    {
        array = data;
        offset = start;
        count = length;
    }

    public void Set(char[] data, int start, int length)
    {
        array = data;
        offset = start;
        count = length;
    }

    public char this[int position]
    {
        get { return array[offset + position]; }
    }

    public char[] Array
    {
        get { return array; }
    }

    public int Offset
    {
        get { return offset; }
    }

    public int Count
    {
        get { return count; }
    }

    public CharSpan Slice(int start, int length)
    {
        return new CharSpan(array, offset + start, length);
    }

    /// <summary>
    /// Unlike Slice, this changes the span in place: start moves the offset relative to the current
    /// one, while length replaces the count outright.
    /// </summary>
    public void Narrow(int start, int length)
    {
        offset += start;
        count = length;
    }

    public void TrimWhitespace()
    {
        while (count != 0 && CharClassifier.IsFlagValue4Char(array[offset]))
        {
            offset++;
            count--;
        }

        if (count == 0)
        {
            return;
        }

        // After the leading loop the first character fails the test, so this backward scan stops
        // at that character at the latest and cannot run before offset.
        int last = offset + count - 1;
        while (CharClassifier.IsFlagValue4Char(array[last--]))
        {
            count--;
        }
    }

    public bool EqualsString(string value)
    {
        if (count != value.Length)
        {
            return false;
        }
        for (int i = 0; i < value.Length; i++)
        {
            // Only the array side is passed through ToLowerAscii, so the expected string must
            // already be lowercase to match.
            if (CharClassifier.ToLowerAscii(array[offset + i]) != value[i])
            {
                return false;
            }
        }
        return true;
    }

    public bool StartsWith(string value)
    {
        if (count < value.Length)
        {
            return false;
        }
        for (int i = 0; i < value.Length; i++)
        {
            if (CharClassifier.ToLowerAscii(array[offset + i]) != value[i])
            {
                return false;
            }
        }
        return true;
    }

    public override string ToString()
    {
        if (array == null)
        {
            return null;
        }
        if (count == 0)
        {
            return string.Empty;
        }
        return new string(array, offset, count);
    }
}
