/// <summary>
/// Implements Type 1 font encryption with its standard constants, using starting key 55665 for
/// eexec and 4330 for charstrings; any other mode starts at 0. The key changes after every byte and
/// is always fed the ciphertext byte, so bytes must be processed in order, one stream per instance.
/// </summary>
internal class Type1Cipher
{
    private const int Multiplier = 52845;

    private const int Increment = 22719;

    private int key;

    public Type1Cipher(Mode mode)
    {
        switch (mode)
        {
            case Mode.Eexec:
                key = 55665;
                break;
            default:
                break;
            case Mode.Charstring:
                key = 4330;
                break;
        }
    }

    public byte DecryptByte(byte value)
    {
        byte mask = (byte)(key >> 8);
        byte result = (byte)(value ^ mask);
        key = ((value + key) * Multiplier + Increment) & 65535;
        return result;
    }

    public byte EncryptByte(byte value)
    {
        byte mask = (byte)(key >> 8);
        byte result = (byte)(value ^ mask);
        key = ((result + key) * Multiplier + Increment) & 65535;
        return result;
    }

    internal enum Mode
    {
        Eexec,
        Charstring
    }
}
