/*
 * Holds four single-byte codes that are read and written in the same fixed order (format, level,
 * kind, flag), so a record written by WriteFields reads back unchanged through ReadFields. It also
 * formats those codes into a text label.
 */
using System.IO;
using LanvoDex.Actions;

internal class ByteFlagsRecord : RecordBase
{
    private byte formatCode;
    private byte levelCode;
    private byte kindCode;
    private byte flagCode;

    internal byte FormatCode
    {
        get { return this.formatCode; }
        set { this.formatCode = value; }
    }

    internal byte LevelCode
    {
        get { return this.levelCode; }
        set { this.levelCode = value; }
    }

    internal byte KindCode
    {
        get { return this.kindCode; }
        set { this.kindCode = value; }
    }

    internal byte FlagCode
    {
        get { return this.flagCode; }
        set { this.flagCode = value; }
    }

    /// <summary>
    /// Consumes exactly four bytes, so any change to this order needs the same change in
    /// WriteFields.
    /// </summary>
    protected override void ReadFields(BinaryReader reader)
    {
        this.FormatCode = reader.ReadByte();
        this.LevelCode = reader.ReadByte();
        this.KindCode = reader.ReadByte();
        this.FlagCode = reader.ReadByte();
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        writer.Write(this.FormatCode);
        writer.Write(this.LevelCode);
        writer.Write(this.KindCode);
        writer.Write(this.FlagCode);
    }

    /// <summary>
    /// Both forms take their format string from PdfNamedAction.b with key 6. The short form
    /// supplies only the first three codes and leaves out FlagCode.
    /// </summary>
    internal string BuildLabel(bool shortForm)
    {
        int key = 6;
        if (shortForm)
        {
            return string.Format(PdfNamedAction.b("", key), this.FormatCode, this.LevelCode, this.KindCode);
        }
        return string.Format(PdfNamedAction.b("", key), this.FormatCode, this.LevelCode, this.KindCode, this.FlagCode);
    }
}
