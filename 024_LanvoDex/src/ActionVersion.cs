/*
 * Reads and writes a 20-byte block of five 32-bit integers. Only the second integer, Version,
 * varies. The others must be 0, 64, 0 and 10, and Read throws on the first constant that differs.
 */
using System;
using System.IO;

internal class ActionVersion : RecordBase
{
    internal int Version
    {
        get { return this.version; }
        set { this.version = value; }
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        // The version is stored only after the leading zero checks out, but a later mismatch still
        // leaves it changed.
        if (BinaryHelper.ReadInt32(reader) != 0)
        {
            throw new System.Exception("");
        }
        this.version = BinaryHelper.ReadInt32(reader);
        if (BinaryHelper.ReadInt32(reader) != 64)
        {
            throw new System.Exception("");
        }
        if (BinaryHelper.ReadInt32(reader) != 0)
        {
            throw new System.Exception("");
        }
        if (BinaryHelper.ReadInt32(reader) != 10)
        {
            throw new System.Exception("");
        }
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        BinaryHelper.WriteInt32(writer, 0);
        BinaryHelper.WriteInt32(writer, this.version);
        BinaryHelper.WriteInt32(writer, 64);
        BinaryHelper.WriteInt32(writer, 0);
        BinaryHelper.WriteInt32(writer, 10);
    }
    #region 字段

    private int version;

    #endregion 字段


    public ActionVersion()
    {
    }
}
