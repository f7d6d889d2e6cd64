/// <summary>
/// Holds a character, an integer and a byte array, set either all at once through the
/// three-argument constructor or one at a time through the setters, and read back through the
/// matching getters. No values are checked, and the array is kept by reference rather than copied.
/// </summary>
internal class CharSlot
{
    private char code;

    private int size;

    private byte[] payload;

    [System.Runtime.CompilerServices.SpecialName]
    public char Code2()
    {
        return code;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCode(char value)
    {
        code = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Size2()
    {
        return size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSize(int value)
    {
        size = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Payload2()
    {
        return payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPayload(byte[] value)
    {
        payload = value;
    }

    public CharSlot()
    {
    }

    public CharSlot(char id, int offset, byte[] dict)
    {
        code = id;
        size = offset;
        payload = dict;
    }
}
