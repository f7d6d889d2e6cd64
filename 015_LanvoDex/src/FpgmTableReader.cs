using System;
using System.IO;

internal class FpgmTableReader : FontTable
{
    /// <summary>
    /// Name of "Font Program" table.
    /// </summary>
    public const String FpgmTag = "fpgm";

    /// <summary>
    /// Tag of "Font Program" table.
    /// </summary>
    public const String FpgmTableTag = "fpgm";

    internal byte[] program;

    public FpgmTableReader(ActionCollection2 nativeFont) : base(nativeFont)
    {
    }

    /// <summary>
    /// Creates the table reader.
    /// </summary>
    /// <param name="nativeFont">Native Font</param>
    /// <param name="offset">Table Offset</param>
    /// <param name="length">Table Length</param>
    /// <param name="checkSum">Table Checksum</param>
    public FpgmTableReader(LinkedNode nativeFont, uint offset, uint length, uint checkSum)
        : base(nativeFont, offset, length, checkSum)
    {
    }

    internal override void ReadRawTable(out byte[] buffer, out uint length, out uint checkSum)
    {
        if (this.SourceOnly)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BigEndianWriter3 output = new BigEndianWriter3(stream, true);
                if (this.program != null)
                {
                    output.WriteBytes(this.program);
                }
                this.WriteTable(output, stream, out buffer, out length, out checkSum);
            }
        }
        else
        {
            base.ReadRawTable(out buffer, out length, out checkSum);
        }
    }
}
