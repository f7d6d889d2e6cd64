using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// End subrecord
/// </summary>
[CLSCompliant(false)]
internal class EndSubRecord : ObjSubRecord
{
    #region Constants

    private const int iSize = 4;

    #endregion

    #region Constructors

    public EndSubRecord() :
        base(TObjSubRecordType.ftEnd)
    {}
    /// <summary>
    /// Creates instance of a not empty Sub Object Record.
    /// </summary>
    /// <param name="recordType">Type of the record.</param>
    /// <param name="length">Length of the record in data structure.</param>
    /// <param name="iData">Not parsed data array.</param>
    public EndSubRecord(TObjSubRecordType recordType,
        UInt16 length, byte[] iData)
        : base(recordType, length, iData)
    { }
    #endregion

    #region Override Methods

    protected override void ParseBits(byte[] iData)
    {
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return iSize;
    }

    #endregion
}
