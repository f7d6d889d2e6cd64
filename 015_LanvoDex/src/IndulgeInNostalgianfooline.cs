/*
 * Decodes the bytes of Type 1 charstrings and applies the Type 1 font encryption cipher.
 * Type1Operand looks at the byte at the current position and classifies it: bytes 0 to 31 are read
 * as names and all higher bytes as integers. Type1OperandHandler creates these readers and sends
 * each decoded name to the current target or each integer to a number stack. Type1Cipher keeps a
 * 16-bit running state, so its bytes must be passed through one at a time, in stream order.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class Type1Operand : ByteReader
{
    public Type1Operand(SegmentedByteBuffer buffer)
        : base(buffer)
    {
    }

    /// <summary>
    /// Only inspects the current byte and does not advance Position, so ReadInt or ReadName can
    /// read the same byte afterwards.
    /// </summary>
    public PSObjectTypeEnum ReadObjectType()
    {
        byte code = Source.GetByte(Position);
        if (code <= 31)
        {
            return PSObjectTypeEnum.Name;
        }
        return PSObjectTypeEnum.Int;
    }

    public int ReadInt()
    {
        byte code = Source.GetByte(Position);
        if (code <= 31)
        {
            throw new ObjectFormatException(PdfNamedAction.b("", 13));
        }
        // Codes 32 to 246 are one-byte values from -107 to 107: for example, 139 gives 0 and 246
        // gives 107.
        if (code <= 246)
        {
            return code - 139;
        }
        // Codes 247 to 250 use a second byte for the values 108 to 1131: for example, 247 followed
        // by 0 gives 108, and 250 followed by 255 gives 3*256+255+108 = 1131.
        if (code <= 250)
        {
            // If the second byte is missing, the method returns 0 and leaves Position where it
            // was.
            if (Position + 1 >= Source.CurrentLength)
            {
                return 0;
            }
            int next = Source.GetByte(++Position);
            return (code - 247) * 256 + next + 108;
        }
        // Codes 251 to 254 mirror the previous range and give -108 to -1131.
        if (code <= 254)
        {
            if (Position + 1 >= Source.CurrentLength)
            {
                return 0;
            }
            int next = Source.GetByte(++Position);
            return -((code - 251) * 256) - next - 108;
        }
        // Code 255 is followed by a big-endian 32-bit two's-complement value, which needs four
        // more bytes.
        if (Position + 4 >= Source.CurrentLength)
        {
            return 0;
        }
        int b1 = Source.GetByte(++Position);
        int b2 = Source.GetByte(++Position);
        int b3 = Source.GetByte(++Position);
        int b4 = Source.GetByte(++Position);
        // Position is left on the last byte that was consumed.
        return b1 << 24 | b2 << 16 | b3 << 8 | b4;
    }

    public double ReadReal()
    {
        return 0d;
    }

    public string ReadName()
    {
        byte code = Source.GetByte(Position);
        if (code > 31)
        {
            throw new ObjectFormatException(PdfNamedAction.b("", 19));
        }

        switch (code)
        {
            case 1:
                return PdfNamedAction.b("", 19);
            case 3:
                return PdfNamedAction.b("", 19);
            case 4:
                return PdfNamedAction.b("", 19);
            case 5:
                return PdfNamedAction.b("", 19);
            case 6:
                return PdfNamedAction.b("", 19);
            case 7:
                return PdfNamedAction.b("", 19);
            case 8:
                return PdfNamedAction.b("", 19);
            case 9:
                return PdfNamedAction.b("", 19);
            case 10:
                return PdfNamedAction.b("", 19);
            case 11:
                return PdfNamedAction.b("", 19);
            // Code 12 is a two-byte escape: the byte after it chooses the result, and Position
            // moves onto that byte.
            case 12:
                if (Position + 1 >= Source.CurrentLength)
                {
                    return PdfNamedAction.b("", 19);
                }
                Position++;
                int escape = Source.GetByte(Position);
                switch (escape)
                {
                    case 0:
                        return PdfNamedAction.b("", 19);
                    case 1:
                        return PdfNamedAction.b("", 19);
                    case 2:
                        return PdfNamedAction.b("", 19);
                    case 6:
                        return PdfNamedAction.b("", 19);
                    case 7:
                        return PdfNamedAction.b("", 19);
                    case 12:
                        return PdfNamedAction.b("", 19);
                    case 16:
                        return PdfNamedAction.b("", 19);
                    case 17:
                        return PdfNamedAction.b("", 19);
                    case 33:
                        return PdfNamedAction.b("", 19);
                    default:
                        return PdfNamedAction.b("", 19);
                }
            case 13:
                return PdfNamedAction.b("", 19);
            case 14:
                return PdfNamedAction.b("", 19);
            case 21:
                return PdfNamedAction.b("", 19);
            case 22:
                return PdfNamedAction.b("", 19);
            case 30:
                return PdfNamedAction.b("", 19);
            case 31:
                return PdfNamedAction.b("", 19);
            default:
                return PdfNamedAction.b("", 19);
        }
    }
}

internal class Type1OperandHandler : ObjectLoaderBase
{
    public Type1OperandHandler()
    {
    }

    public Type1OperandHandler(ResourceList2 resources)
        : base(resources)
    {
    }

    protected override void ProcessObject(ByteReader reader)
    {
        // The cast works because CreateObject below creates only Type1Operand readers.
        Type1Operand operand = (Type1Operand)reader;
        switch (operand.ReadObjectType())
        {
            case PSObjectTypeEnum.Name:
                string name = operand.ReadName();
                if (name != null)
                {
                    CurrentTarget().Transform(name);
                }
                else
                {
                    RegisterName(name);
                }
                return;
            case PSObjectTypeEnum.Int:
                // Integers are not applied right away; they are pushed for later name handling to
                // use.
                numberStack.Push(operand.ReadInt());
                return;
            case PSObjectTypeEnum.Real:
                numberStack.Push(operand.ReadReal());
                return;
        }
    }

    protected override ByteReader CreateObject(SegmentedByteBuffer buffer)
    {
        return new Type1Operand(buffer);
    }
}

/// <summary>
/// Implements the Type 1 font encryption: each output byte is the input XOR the high byte of the
/// state.
/// </summary>
internal class Type1Cipher
{
    private const int Multiplier = 52845;
    private const int Increment = 22719;
    private int state;

    public Type1Cipher(Type1Cipher.Mode mode)
    {
        switch (mode)
        {
            case Mode.Eexec:
                // Uses the standard initial key for eexec sections. Any other mode leaves the
                // state at 0.
                state = 55665;
                return;
            case Mode.Charstring:
                state = 4330;
                return;
            default:
                return;
        }
    }

    public byte Encrypt(byte plain)
    {
        // For example, the eexec start state of 55665 gives the key 55665 >> 8 = 217.
        byte key = (byte)(state >> 8);
        byte cipher = (byte)(plain ^ key);
        // Encryption and decryption both feed the cipher byte back into the state, which keeps the
        // two directions symmetric. The product can overflow an int, but the & 65535 (applied last
        // because of operator precedence) keeps only the low 16 bits. Those bits are unaffected by
        // the unchecked wraparound.
        state = (cipher + state) * Multiplier + Increment & 65535;
        return cipher;
    }

    public byte Decrypt(byte cipher)
    {
        byte key = (byte)(state >> 8);
        byte plain = (byte)(cipher ^ key);
        state = (cipher + state) * Multiplier + Increment & 65535;
        return plain;
    }

    internal enum Mode
    {
        Eexec = 0,
        Charstring = 1,
    }
}
