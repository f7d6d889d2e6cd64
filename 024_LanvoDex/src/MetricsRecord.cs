/*
 * Reads and writes a metrics record as four fields in one order: prefixCode, a 32-bit version,
 * widthCode and heightCode. ReadContent and WriteContent must keep that order matched, or the
 * fields shift.
 */
using System;
using System.IO;

internal partial class MetricsRecord : RecordBase
{
    internal int Version()
    {
        return this.version;
    }

    internal void Version(int value)
    {
        this.version = value;
    }

    protected override void ReadContent(BinaryReader reader)
    {
        this.prefixCode = BinaryHelper.iqj(reader);
        this.Version(reader.ReadInt32());
        this.widthCode = BinaryHelper.iqj(reader);
        this.heightCode = BinaryHelper.iqi(reader);
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        BinaryHelper.iqh(writer, this.prefixCode);
        writer.Write(this.Version());
        BinaryHelper.iqh(writer, this.widthCode);
        BinaryHelper.iqh(writer, this.heightCode);
    }
}
