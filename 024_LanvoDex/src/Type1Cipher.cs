/// <summary>
/// A byte-by-byte XOR stream cipher with a 16-bit key state, seeded per Mode with 55665 for Eexec
/// and 4330 for Charstring. Encrypt and Decrypt both feed the plaintext byte into the state update,
/// so a fresh decryptor inverts a fresh encryptor of the same mode, byte for byte.
/// </summary>
internal class Type1Cipher {
    internal enum Mode
    {
        Eexec,
        Charstring
    }
    
    private const int Multiplier = 52845;
    private const int Increment = 22719;
    private int state;
    public Type1Cipher(Mode mode) 
    {
        switch (mode) 
        {
            case Mode.Eexec:
                this.state = 55665; 
                break;
            case Mode.Charstring:
                this.state = 4330; 
                break;
            }
    }
    
    public byte Encrypt(byte value) 
    {
        byte mask = (byte)(this.state >> 8); 
        byte result = (byte)(value ^ mask); 
        this.state = ((value + this.state) * 52845 + 22719) & ushort.MaxValue; 
        return result; 
    }
    
    public byte Decrypt(byte value) 
    {
        byte mask = (byte)(this.state >> 8); 
        byte result = (byte)(value ^ mask); 
        this.state = ((result + this.state) * 52845 + 22719) & ushort.MaxValue; 
        return result; 
    }
}
