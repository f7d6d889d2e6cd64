using System.IO;
using System.Text;
using WelriTec.Documents.Converters.BinaryDoc;

internal class SprmWriter : BinaryWriter
{
    internal SprmWriter(Stream stream)
        : base(stream, Encoding.Unicode)
    {
    }

    /// <summary>
    /// Writes a sprm with a byte value.
    /// </summary>
    /// <param name="code">Sprm code</param>
    /// <param name="value">byte value</param>
    internal void WriteByteSprm(SprmCode code, int value)
    {
        WriteSprmCode(code);
        Write((byte)value);
    }

    /// <summary>
    /// Writes a sprm with a short value.
    /// </summary>
    /// <param name="code">Sprm code</param>
    /// <param name="value">short value</param>
    internal void WriteShortSprm(SprmCode code, int value)
    {
        WriteSprmCode(code);
        Write((short)value);
    }

    /// <summary>
    /// Writes a sprm with an unsigned short value.
    /// </summary>
    /// <param name="code">Sprm code</param>
    /// <param name="value">ushort value</param>
    internal void WriteUShortSprm(SprmCode code, int value)
    {
        WriteSprmCode(code);
        Write((ushort)value);
    }

    /// <summary>
    /// Writes a sprm with an int value.
    /// </summary>
    /// <param name="code">Sprm code</param>
    /// <param name="value">int value</param>
    internal void WriteIntSprm(SprmCode code, int value)
    {
        WriteSprmCode(code);
        Write(value);
    }

    /// <summary>
    /// Writes a sprm with a bool value.
    /// </summary>
    /// <param name="code">Sprm code</param>
    /// <param name="value">bool value</param>
    internal void WriteBoolSprm(SprmCode code, bool value)
    {
        WriteByteSprm(code, value ? 1 : 0);
    }

    /// <summary>
    /// Writes the sprm code.
    /// </summary>
    /// <param name="code">Sprm code</param>
    internal void WriteSprmCode(SprmCode code)
    {
        Write((ushort)code);
    }
}
