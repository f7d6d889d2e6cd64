/*
 * Wraps a 2-byte record holding one 16-bit flag, reported as a bool. The minimum and maximum sizes
 * are both 2, and parsing and writing copy the raw value unchanged.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;


[RecordType(TBIFFRecord.ScenProtect)]
[CLSCompliant(false)]
internal class ScenProtectRecord : BiffRecordRaw, IRecordStorage
{
    #region Const
    const int iRecLength = 2;
    #endregion
    #region Fields
    [FieldLayout(0, 2)]
    private ushort m_usProtect;
    #endregion
    #region Properties
    public bool ScenarioProtected
    {
        get {
            // Any nonzero value counts as protected, so a parsed 5 reads as true.
            if (m_usProtect != 0)
            {
                return true;
            }
            return false; }
        set {
            // Normalizes to 1 or 0. A parsed raw value such as 5 is written back as it is unless
            // this setter runs.
            m_usProtect = (value == true) ? (ushort)1 : (ushort)0; }
    }
    #endregion
    #region Methods
    public override int MinimumRecordSize => FixedSize;
    public int FixedSize
    {
        get
        {
            return iRecLength;
        }
    }
    public override int MaximumRecordSize => DataSize;
    public int DataSize
    {
        get
        {
            return iRecLength; }
    }

    public ScenProtectRecord()
        :base()
    {
    }

    public ScenProtectRecord(Stream stream, out int iLength)
        : base(stream, out iLength)
    {
    }
    public ScenProtectRecord(int iSize)
        : base(iSize)
    {
    }

    public override void ParseStructure(DataProvider storage, int iOffset, int iLengthMayBe, ExcelVersion version)
    {
        // Reads only the first two bytes; the length argument is not checked.
        m_usProtect = storage.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider storage, int iOffset, ExcelVersion version)
    {
        storage.WriteUInt16(iOffset, m_usProtect);
        // A fixed length of 2, the same as FixedSize, DataSize and GetStoreSize.
        m_iLength = 2;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 2; }

    #endregion
}
