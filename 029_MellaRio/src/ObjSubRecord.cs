using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// This abstract class describes object records structure of excel file.
/// This class can be treated as base class for other types of object records.
/// </summary>
internal abstract class ObjSubRecord : ICloneable
{
    #region Const Fields

    protected const int HeaderSize = 4;

    #endregion

    #region Fields

    private TObjSubRecordType m_recordType;
    private UInt16 m_length;

    #endregion

    #region Abstract Methods
    /// <summary>
    /// parses object record bits
    /// </summary>
    /// <param name="data">data bytes</param>
    protected abstract void ParseBits (byte[] data);
    /// <summary>
    /// Gets size of the current object
    /// </summary>
    /// <returns>Size of the current object in bytes</returns>
    public abstract int GetStoreSize(ExcelVersion version);
    #endregion

    #region Properties
    public TObjSubRecordType SubRecordType
    {
        get { return m_recordType; }
    }
    public UInt16 DataSize
    {
        get { return m_length; }
        protected set { m_length = value; }
    }
    #endregion //Properties

    #region Constructors

    private ObjSubRecord() { }

    protected ObjSubRecord(TObjSubRecordType recordType)
    {
        m_recordType = recordType;
    }

    [CLSCompliant(false)]
    protected ObjSubRecord(TObjSubRecordType recordType, UInt16 length, byte[] iData)
    {
        m_recordType = recordType;
        m_length = length;
        ParseBits(iData);
    }

    #endregion

    #region Virtual methods

    /// <summary>
    /// Fills added data to array with datas of this record in file format.
    /// </summary>
    /// <param name="iStreamData">Source stream data to save records to</param>
    /// <param name="iOffset">Offset to save</param>
    public virtual void SaveData(DataProvider iStreamData, int iOffset)
    {
        iStreamData.WriteInt16(iOffset, (Int16)SubRecordType);
        iOffset += 2;
        UInt16 dataLength = (UInt16)(GetStoreSize(ExcelVersion.Version97to2003) - 4);
        iStreamData.WriteUInt16(iOffset, dataLength);
        iOffset += 2;
        WriteBody(iStreamData, iOffset);
    }

    /// <summary>
    /// Saves record additional data (not record ID, not size).
    /// </summary>
    /// <param name="iStreamData">Stream data to save additional bytes.</param>
    /// <param name="iOffset">Offset to save.</param>
    public virtual void WriteBody(DataProvider iStreamData, int iOffset) { }

    public virtual Object Clone()
    {
        return this.MemberwiseClone();
    }
    #endregion
}
