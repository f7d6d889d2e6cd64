/// <summary>
/// XORs each byte with the high byte of a 16-bit key, then sets key = (plaintext + key) · 52845 +
/// 22719, masked to 16 bits. Eexec starts from 55665 and Charstring from 4330; any other Mode
/// leaves the key at 0. Both directions feed the plaintext back into the key, so bytes must pass in
/// stream order through one instance.
/// </summary>
internal class Type1Cipher
{
    internal enum Mode
    {
        Eexec,
        Charstring
    }

    private const int KeyMultiplier = 52845;

    private const int KeyIncrement = 22719;

    private int key;

    public Type1Cipher(Type1Cipher.Mode mode)
    {
        if (mode == Type1Cipher.Mode.Eexec)
        {
            this.key = 55665;
            return;
        }
        if (mode != Type1Cipher.Mode.Charstring)
        {
            return;
        }
        this.key = 4330;
    }

    public byte Encrypt(byte value)
    {
        byte result = (byte)(value ^ (byte)(this.key >> 8));
        this.key = ((int)(value + this.key) * 52845 + 22719 & 65535);
        return result;
    }

    public byte Decrypt(byte value)
    {
        byte result = (byte)(value ^ (byte)(this.key >> 8));
        this.key = ((int)(result + this.key) * 52845 + 22719 & 65535);
        return result;
    }
}
