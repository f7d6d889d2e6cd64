/*
 * Represents an InterfaceEnd record that carries no body data. Its default size and offset are
 * zero, and serializing it only resets the stored length.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.InterfaceEnd)]
internal class EndRecord : BiffRecordBase2
{
    #region Properties

    public override int DefaultRecordSize
    {
        get { return 0; }
    }

    public override int GetOffset
    {
        get { return 0; }
    }
    #endregion Properties

    #region Constructors

    public EndRecord()
        : base()
    {
    }

    public EndRecord(Stream stream, out int iRecordCode)
        : base(stream, out iRecordCode)
    {
    }

    public EndRecord(int code)
        : base(code)
    { }
    #endregion Constructors

    public override void Reset()
    {
        eof();
    }

    public override void Serialize(ExcelVersion version)
    {
        // The version is ignored, so the body length is zero for every version.
        m_iLength = 0;
    }
}
