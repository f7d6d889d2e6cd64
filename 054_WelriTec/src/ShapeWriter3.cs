/*
 * A BinaryWriter that emits property entries as a UInt16 code followed by a fixed-width value,
 * with strings encoded as UTF-16. For example, WriteShortFlag(code, 5) produces four bytes: two
 * for the code and two for the value.
 */
using System.Text;
using System.IO;

// ReSharper disable CheckNamespace
internal class ShapeWriter3 : System.IO.BinaryWriter
{
    internal ShapeWriter3(System.IO.Stream stream)
        : base(stream, System.Text.Encoding.Unicode)
    { }

    /// <summary>
    /// The value is truncated to its low byte, so 300 is written as 44.
    /// </summary>
    internal void WriteByteFlag(SprmCode code, int value)
    {
        this.WriteFlagKind(code);
        this.Write((byte)value);
    }

    internal void WriteShortFlag(SprmCode code, int value)
    {
        this.WriteFlagKind(code);
        this.Write((short)value);
    }

    internal void WriteUShortFlag(SprmCode code, int value)
    {
        this.WriteFlagKind(code);
        this.Write((ushort)value);
    }

    internal void WriteIntFlag(SprmCode code, int value)
    {
        this.WriteFlagKind(code);
        this.Write((int)value);
    }

    /// <summary>
    /// True is written as byte 1 and false as 0.
    /// </summary>
    internal void WriteBoolFlag(SprmCode code, bool value)
    {
        this.WriteByteFlag(code, value ? 1 : 0);
    }

    internal void WriteFlagKind(SprmCode code)
    {
        // Codes are cast to UInt16, so only their low 16 bits are kept.
        this.Write((ushort)((int)code));
    }
}
