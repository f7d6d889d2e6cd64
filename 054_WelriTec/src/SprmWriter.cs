/*
 * Writes property modifiers as a 16-bit code followed by a 1-, 2- or 4-byte operand; WriteSprmFlag
 * stores true as 1 and false as 0 in a byte.
 */
using System.IO;
using System.Text;
using WelriTec.Documents.Converters.BinaryDoc;

/// <summary>
/// BinaryWriter для записи модификаторов свойств.
/// </summary>
internal partial class SprmWriter : BinaryWriter
{
    internal SprmWriter( Stream stream ) : base(stream, Encoding.Unicode)
    {
    }

    /// <summary>
    /// The cast keeps only the low 8 bits, so 300 is written as 44.
    /// </summary>
    internal void WriteSprmByte( SprmCode code, int value )
    {
        WriteSprmCode(code);
        Write((byte)value);
    }

    internal void WriteSprmShort( SprmCode code, int value )
    {
        WriteSprmCode(code);
        Write((short)value);
    }

    internal void WriteSprmUShort( SprmCode code, int value )
    {
        WriteSprmCode(code);
        Write((ushort)value);
    }

    internal void WriteSprmInt( SprmCode code, int value )
    {
        WriteSprmCode(code);
        Write(value);
    }

    internal void WriteSprmFlag( SprmCode code, bool value )
    {
        WriteSprmByte(code, value ? 1 : 0);
    }

    internal void WriteSprmCode( SprmCode code )
    {
        Write((ushort)code);
    }
}
