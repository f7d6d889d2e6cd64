/*
 * Builds the byte image of a font table whose contents are the raw fontData bytes. The two tag
 * constants hold the same value.
 */
using System.IO;

class FontProgramTable : FontTable3
{
    public const string ProgramTag = "fpgm";
    public const string ProgramTableTag = "fpgm";

    internal byte[] fontData;

    public FontProgramTable(Font font)
        : base(font)
    {

    }

    public FontProgramTable(ChainLink link, uint sort, uint offset, uint length)
        : base(link, sort, offset, length)
    {

    }

    internal override void GetTableData(out byte[] buffer, out uint checkSum, out uint length)
    {
        // Tables not marked complete come from the base class. Otherwise fontData is written as it
        // is, or nothing is written when it is null, and WriteTable derives the buffer, checksum
        // and length from the stream.
        if (!IsComplete)
        {
            base.GetTableData(out buffer, out checkSum, out length);
            return;
        }

        using (MemoryStream stream = new MemoryStream())
        {
            using (BigEndianWriter2 writer = new BigEndianWriter2((Stream)stream, true))
            {
                if (fontData != null)
                {
                    writer.Write(fontData);
                }

                WriteTable(writer, stream, out buffer, out checkSum, out length);
            }
        }
    }
}
