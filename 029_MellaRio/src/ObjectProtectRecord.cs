/*
 * Holds an object-protection flag as one two-byte value in a record body that is always two bytes
 * long. ParseStructure fills the field from offset zero, and IsProtected and SetProtected read and
 * change it. InfillInternalData writes the field back and sets the stored length.
 */
using System;
using System.IO;

/// <summary>
/// Class for ObjectProtect record writing and parsing
/// </summary>

[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ObjectProtect)]
[System.CLSCompliant(false)]
internal class ObjectProtectRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    #region Const
    private const int DefaultRecordSize = 0x02;

    #endregion

    #region Fields
    
    /// <summary>
    /// Any nonzero value counts as protected. The offset and width in this attribute must match the
    /// read in ParseStructure and the write in InfillInternalData.
    /// </summary>
    [FieldLayout(0, 2)]
    private ushort m_LabelDataLength;

    #endregion

    #region Properties

    /// <summary>
    /// Gets value which indicates the attributes of the object lock.
    /// </summary>
    public bool IsProtected()
    {
        if (m_LabelDataLength != 0)
            return true;

        return false;
    }

    /// <summary>
    /// Sets value which indicates the attributes of the object lock.
    /// </summary>
    public void SetProtected(bool value)
    {
        // The value is normalised to 0 or 1, so a parsed value such as 5 reads as protected but
        // becomes 1 once it is set here.
        m_LabelDataLength = (value == true) ? (ushort)1 : (ushort)0;
    }

    #endregion

    #region Methods

    #region BiffRecordRaw members

    /// <summary>
    /// The minimum and maximum sizes both equal the default size of two, which makes the record
    /// body a fixed length.
    /// </summary>
    public override int MinimumRecordSize => ProtectRecordLength;
    public int ProtectRecordLength
    {
        get { return ObjectProtectRecord.DefaultRecordSize; }
    }

    public override int MaximumRecordSize => ProtectMaxLength;
    public int ProtectMaxLength
    {
        get { return ObjectProtectRecord.DefaultRecordSize; }
    }

    #endregion

    #region Constructors

    public ObjectProtectRecord()
        : base()
    {
    }

    public ObjectProtectRecord(System.IO.Stream iStream, out int iLength)
        : base(iStream, out iLength)
    {
    }

    public ObjectProtectRecord(int iLength)
        : base(iLength)
    {

    }

    #endregion

    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider iData, int iOffset, int iBiffLength,MellaRio.ExcelVersion version)
    {
        // Only the first two bytes are read, and iBiffLength is not consulted.
        m_LabelDataLength = iData.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider iData, int iOffset,MellaRio.ExcelVersion version)
    {
        iData.WriteUInt16(iOffset, m_LabelDataLength);

        // The length is set after the write so that it agrees with GetStoreSize.
        m_iLength = ObjectProtectRecord.DefaultRecordSize;
    }

    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return ObjectProtectRecord.DefaultRecordSize;
    }

    #endregion
}
